// The scene's world: filled by its own part of the scene builder.
public partial class SceneBuilder {
	void BuildWorld() {}
}
