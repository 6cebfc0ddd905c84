// The scene's shop and stats menus: filled by its own part of the scene builder.
public partial class SceneBuilder {
	void BuildShops() {}
}
