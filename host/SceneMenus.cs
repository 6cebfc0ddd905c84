// The scene's menus: filled by its own part of the scene builder.
public partial class SceneBuilder {
	void BuildMenus() {}
}
