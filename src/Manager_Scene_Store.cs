using UnityEngine;

/// <summary>
/// The store links of the MainMenu scene: the more-games button in the top bar.
/// </summary>
public partial class Manager_Scene
{
	static void Build_Store(Manager_MainMenu menu, Transform top)
	{
		Vector2 corner = new Vector2(1, 1);
		Make_Button("Button_MoreGames", top, corner, corner, new Vector2(-130, -60), new Vector2(220, 100), "More games", menu.OnClick_MoreGames);
	}
}
