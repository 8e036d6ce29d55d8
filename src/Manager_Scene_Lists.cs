/*
 * Builds the list parts of the four menu pages. For each page's list adapter it makes a Content
 * under the ScrollView and an entry prefab under the inactive prefabs root, then adds the entry's
 * widgets. Clicks are wired as persistent listeners, so the calls are stored in the events
 * themselves and not in code run at start-up. Make_Content and Make_Entry give the lists one
 * geometry, and Bind_Entry gives the city, level and quest entries their button, background and
 * title. The stage prefab is a plain row holding five stage buttons instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;

/// <summary>
/// The menu lists: each page's ScrollView gets a Content and its adapter the entry
/// prefab (city, level, a row of five stage buttons, quest).
/// </summary>
public partial class Manager_Scene
{
	static void Build_Lists(ControlMenu_City cityPage, ControlMenu_Level levelPage, ControlMenu_Stage stagePage, ControlMenu_Quest questPage, Transform prefabs)
	{
		// The city and quest adapters are not stored on their pages, so they are found under them;
		// Build_Menu must already have added them to each page's ScrollView.
		var city = cityPage.GetComponentInChildren<Your.Namespace.Here18Feb19022002803.Lists.ListSRIACity>();
		city.Parents = cityPage;
		city.Content = Make_Content(city.transform);
		city.Prefab_Item = Make_Entry("Item_City", prefabs, 320).AddComponent<ControlMenuItem_City>();
		Transform item = city.Prefab_Item.transform;
		Bind_Entry(city.Prefab_Item, item.GetComponent<UI_Button>());
		// Anchored at the left middle, 160 in and 260 wide, the map picture spans 30 to 290 from
		// the entry's left edge.
		city.Prefab_Item.Image_Map = Add_RawImage(UI("Image_Map", item, new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(160, 0), new Vector2(260, 260)));
		city.Prefab_Item.Image_Flag = Add_Image(UI("Image_Flag", item, new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(370, 60), new Vector2(100, 70)), Color.white);
		city.Prefab_Item.Text_Chapter = Add_TMP(UI("Text_Chapter", item, Center, Center, new Vector2(60, 60), new Vector2(500, 80)), string.Empty);
		city.Prefab_Item.Button_Up = Make_Button("Button_Up", item, new Vector2(1, 1), new Vector2(1, 1), new Vector2(-80, -80), new Vector2(120, 120), "Up", null);
		city.Prefab_Item.Button_Down = Make_Button("Button_Down", item, new Vector2(1, 0), new Vector2(1, 0), new Vector2(-80, 80), new Vector2(120, 120), "Down", null);
		// A persistent listener is written into the UnityEvent itself, so instances of the prefab
		// keep the call; Make_Button was given no callback here.
		UnityEventTools.AddPersistentListener(city.Prefab_Item.MyButton.onClick, city.Prefab_Item.OnClick);
		UnityEventTools.AddPersistentListener(city.Prefab_Item.Button_Up.onClick, city.Prefab_Item.OnClick_Up);
		UnityEventTools.AddPersistentListener(city.Prefab_Item.Button_Down.onClick, city.Prefab_Item.OnClick_Down);

		var level = levelPage.ListSria;
		level.Parents = levelPage;
		level.Content = Make_Content(level.transform);
		level.Prefab_Item = Make_Entry("Item_Level", prefabs, 200).AddComponent<ControlMenuItem_Level>();
		Bind_Entry(level.Prefab_Item, level.Prefab_Item.GetComponent<UI_Button>());
		level.Prefab_Item.Text_Chapter = Add_TMP(UI("Text_Chapter", level.Prefab_Item.transform, new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(150, 0), new Vector2(200, 80)), string.Empty);
		level.Prefab_Item.Image_Selected = Add_Image(UI("Image_Selected", level.Prefab_Item.transform, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(-80, 0), new Vector2(60, 60)), Color.white);
		UnityEventTools.AddPersistentListener(level.Prefab_Item.MyButton.onClick, level.Prefab_Item.OnClick);

		var stage = stagePage.ScrollSria;
		stage.Content = Make_Content(stage.transform);
		// Edge and not Make_Entry, so the row has no button or panel colour of its own; only its
		// five children react to clicks.
		GameObject row = Edge("Item_StageGroup", prefabs, true, 280);
		stage.Prefab_Item = row.AddComponent<ControlMenuItem_StageGroup>();
		stage.Prefab_Item.Root_ItemGroup = Stretch("Root_ItemGroup", row.transform);
		for (int i = 0; i < 5; i++)
		{
			// The anchors' x is 0.1 + i * 0.2, giving 0.1, 0.3, 0.5, 0.7 and 0.9, so each button
			// is centred in its fifth of the row.
			UI_Button button = Make_Button("Button_Stage", stage.Prefab_Item.Root_ItemGroup.transform, new Vector2(0.1f + i * 0.2f, 0.5f), new Vector2(0.1f + i * 0.2f, 0.5f), Vector2.zero, new Vector2(180, 180), null, null);
			ControlMenuItem_ButtonStage stageItem = button.gameObject.AddComponent<ControlMenuItem_ButtonStage>();
			stageItem.MyButton = button;
			stageItem.Image_BG = button.image;
			stageItem.Text_Stage = Add_TMP(Stretch("Text_Stage", button.transform), string.Empty);
			stageItem.Image_Lock = Add_Image(UI("Image_Lock", button.transform, Center, Center, Vector2.zero, new Vector2(80, 80)), Color.white);
			// Anchored to the button's top and raised by 30, the marker sits half above the
			// button's upper edge.
			stageItem.Image_Current = Add_Image(UI("Image_Current", button.transform, Top, Top, new Vector2(0, 30), new Vector2(60, 60)), Color.white).transform;
			stage.Prefab_Item.List_StageItem.Add(stageItem);
		}

		var quest = questPage.GetComponentInChildren<Your.Namespace.Here18Mar14031740099.Lists.ListSRIAQuest>();
		quest.Parents = questPage;
		quest.Content = Make_Content(quest.transform);
		quest.Prefab_Item = Make_Entry("Item_Quest", prefabs, 300).AddComponent<ControlMenuItem_Quest>();
		item = quest.Prefab_Item.transform;
		Bind_Entry(quest.Prefab_Item, item.GetComponent<UI_Button>());
		// Bind_Entry centred the title at (60, 0); here it moves up and left to make room for the
		// description at 10, the slider at -80 and the reward column on the right.
		Rect(quest.Prefab_Item.Text_Title.gameObject).anchoredPosition = new Vector2(-60, 90);
		quest.Prefab_Item.Text_Desc = Add_TMP(UI("Text_QuestDesc", item, Center, Center, new Vector2(-60, 10), new Vector2(700, 80)), string.Empty);
		quest.Prefab_Item.Slider = Make_Slider("Slider", item, Center, Center, new Vector2(-60, -80), new Vector2(700, 40), 100);
		// The slider only shows progress, so the player cannot drag it.
		quest.Prefab_Item.Slider.interactable = false;
		quest.Prefab_Item.Text_Progress = Add_TMP(UI("Text_Progress", quest.Prefab_Item.Slider.transform, Center, Center, Vector2.zero, new Vector2(300, 60)), string.Empty);
		quest.Prefab_Item.Icon_Reward = Add_Image(UI("Icon_Reward", item, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(-120, 20), new Vector2(120, 120)), Color.white);
		quest.Prefab_Item.Text_RewardCount = Add_TMP(UI("Text_RewardCount", item, new Vector2(1, 0.5f), new Vector2(1, 0.5f), new Vector2(-120, -80), new Vector2(160, 60)), string.Empty);
		// One off and one on sprite per eReward_Type member, in enum order, so both lists can be
		// indexed by a reward type's position.
		for (int i = 0; i < Count_Enum(typeof(eReward_Type)); i++)
		{
			quest.Prefab_Item.List_RewardOff.Add(Named_Sprite("Sprite_RewardOff_" + Name_Enum(typeof(eReward_Type), i)));
			quest.Prefab_Item.List_RewardOn.Add(Named_Sprite("Sprite_RewardOn_" + Name_Enum(typeof(eReward_Type), i)));
		}
	}

	/// <summary>
	/// The list's content, along the top of its ScrollView; the adapter sets its height.
	/// </summary>
	static RectTransform Make_Content(Transform scroll)
	{
		RectTransform content = Rect(Edge("Content", scroll, true, 0));
		// Without this the ScrollRect would have nothing to move; GetComponent gives null when the
		// ScrollView has no ScrollRect, and the assignment then throws.
		scroll.GetComponent<ScrollRect>().content = content;
		return content;
	}

	/// <summary>
	/// An entry prefab: a button across the top of its parent, fHeight high.
	/// </summary>
	static GameObject Make_Entry(string name, Transform prefabs, float fHeight)
	{
		// The anchors stretch across the parent's top edge, and a width delta of -40 leaves 20 on
		// each side: under a parent 1080 wide the entry is 1040 wide.
		GameObject obj = Make_Button(name, prefabs, new Vector2(0, 1), new Vector2(1, 1), Vector2.zero, new Vector2(-40, fHeight), null, null).gameObject;
		// A top pivot makes fHeight grow downward from the top edge.
		Rect(obj).pivot = Top;
		((Image)obj.GetComponent<UI_Button>().targetGraphic).color = Color_Panel;
		return obj;
	}

	/// <summary>
	/// Shared by the city, level and quest entries; the title it adds is centred 60 right of middle
	/// and may be moved afterwards, as for the quest entry.
	/// </summary>
	static void Bind_Entry(ControlMenuItem entry, UI_Button button)
	{
		entry.MyButton = button;
		entry.Image_BG = button.image;
		entry.Text_Title = Add_TMP(UI("Text_Name", entry.transform, Center, Center, new Vector2(60, 0), new Vector2(500, 100)), string.Empty);
	}

	static Sprite Named_Sprite(string name)
	{
		// Each call makes its own 4 by 4 texture, so no two named sprites share one.
		Sprite sprite = Sprite.Create(new Texture2D(4, 4, TextureFormat.RGB24, false), new Rect(0, 0, 4, 4), Center);
		sprite.name = name;
		return sprite;
	}
}
