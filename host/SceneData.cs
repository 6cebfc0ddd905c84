// The scene's data: filled by its own part of the scene builder.
public partial class SceneBuilder {
	void BuildData() {}
}
