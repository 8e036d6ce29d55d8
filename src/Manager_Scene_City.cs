using UnityEngine;
using UnityEditor.Events;

/// <summary>
/// The city in the MainMenu scene's world: one Control_CityObject per city of the data, the fence
/// prefabs, lamps, tower, fireworks, banner, clock, clouds, the completion button and DeviceChange.
/// </summary>
public partial class Manager_Scene
{
	// City 0's group buildings as level * 10000 + last stage, their footprints (one fence prefab
	// each) and places.
	static readonly int[] BuildingLeveling = new int[] { 5, 10, 10005, 10010 };
	static readonly Point[] BuildingSizes = new Point[] { new Point(1, 1), new Point(2, 1), new Point(2, 2), new Point(3, 3) };
	static readonly Vector3[] BuildingPlaces = new Vector3[] { new Vector3(-6, 0, -6), new Vector3(6, 0, -6), new Vector3(-6, 0, 6), new Vector3(6, 0, 6) };

	static void Build_City(Control_3DWorld world, Manager_World manager, Transform prefabs)
	{
		Transform root3D = world.Obj_Root_World3D.transform;
		foreach (Point size in BuildingSizes)
		{
			manager.List_Prefab_Fences.Add(Child("Fence_" + size.X + "x" + size.Y, prefabs).AddComponent<Control_SimpleAnimation>());
		}

		for (int i = 0; i < Database.Instance.List_City.Count; i++)
		{
			world.List_CityObjects.Add(Make_City(i, root3D));
		}
		Transform city = world.List_CityObjects[0].transform;

		// Street lamps: the point lights that night turns on.
		for (int i = 0; i < 3; i++)
		{
			Light lamp = Child("Lamp_" + i, city).AddComponent<Light>();
			lamp.transform.localPosition = new Vector3(-4 + i * 4, 2, 0);
		}

		world.Control_SkyTree = Child("Control_SkyTree", city).AddComponent<Control_Skytree>();
		world.Control_SkyTree.transform.localPosition = new Vector3(0, 0, -12);
		world.Control_SkyTree.Render_Light = new MeshRenderer[3];
		world.Control_SkyTree.Mat_SkyTree_Light = new Material[3];
		for (int i = 0; i < 3; i++)
		{
			world.Control_SkyTree.Render_Light[i] = Child("Light_" + i, world.Control_SkyTree.transform).AddComponent<MeshRenderer>();
			world.Control_SkyTree.Mat_SkyTree_Light[i] = Make_Material("Mat_SkyTree_Light_" + i);
		}
		world.Control_SkyTree.Mat_SkyTree_Off = Make_Material("Mat_SkyTree_Off");

		ParticleSound fireworks = Child("Particle_FireWorks", root3D).AddComponent<ParticleSound>();
		fireworks.Particle = fireworks.gameObject.AddComponent<ParticleSystem>();
		fireworks.AudioSource = AudioClip.Create("FireWorks_Shot", 44100, 1, 44100, false);
		fireworks.AudioSource2 = AudioClip.Create("FireWorks_Burst", 44100, 1, 44100, false);
		world.Particle_FireWorks = fireworks;

		// The billboard whose tap opens the banner view; both banner cameras look at it.
		GameObject banner = Make_Billboard("Billboard_Banner", city, new Vector3(-12, 0, 12), 4);
		banner.transform.tag = "Banner";
		world.Banner_Camera = Make_BannerCamera("Banner_Camera", root3D, banner.transform.position, Quaternion.Euler(30, 45, 0));
		world.Banner_Camera_Full = Make_BannerCamera("Banner_Camera_Full", root3D, banner.transform.position, Quaternion.Euler(30, 45, 90));
		Make_Button("Button_Banner_Back", world.RectTrans_Banner, new Vector2(0, 0.5f), new Vector2(0, 0.5f), new Vector2(160, 0), new Vector2(260, 120), "Back", world.OnClick_Banner);

		GameObject clock = Child("Control_Clock", city);
		clock.transform.localPosition = new Vector3(12, 6, -12);
		Control_Clock controlClock = clock.AddComponent<Control_Clock>();
		controlClock.Obj_Hour = Child("Obj_Hour", clock.transform).transform;
		controlClock.Obj_Minute = Child("Obj_Minute", clock.transform).transform;

		GameObject clouds = Child("Control_Clound", root3D);
		for (int i = 0; i < 2; i++)
		{
			Child("Cloud_" + i, clouds.transform).transform.localPosition = new Vector3(-20 + i * 30, 20, i * 10);
		}
		clouds.AddComponent<Control_Clound>();

		// Shown six seconds into a building's completion; its click ends the show.
		world.Button_CloseBuilding = Make_Button("Button_CloseBuilding", world.Rect_Fill.transform, Bottom, Bottom, new Vector2(0, 120), new Vector2(300, 120), "OK", world.End_CompleteBuidling);
		world.Button_CloseBuilding.onClick.AddListener(() => world.Button_CloseBuilding.gameObject.SetActive(false));
		world.Button_CloseBuilding.gameObject.SetActive(false);

		// The icons follow their building through the camera the map's rays use; their clicks are
		// inspector listeners, so each clone calls its own.
		world.Prefab_BuildingInfo.CameraWorld = world.Prefab_NewBuilding.CameraWorld = world.Camera_Animation;
		UnityEventTools.AddPersistentListener(world.Prefab_BuildingInfo.MyButton.onClick, world.Prefab_BuildingInfo.OnClick);
		UnityEventTools.AddPersistentListener(world.Prefab_NewBuilding.MyButton.onClick, world.Prefab_NewBuilding.OnClick_New);

		new GameObject("DeviceChange").AddComponent<DeviceChange>();
	}

	/// <summary>
	/// A disabled camera the banner view moves the map to: 500 units back from the billboard at
	/// target along rotation, drawing the map's viewport.
	/// </summary>
	static Camera Make_BannerCamera(string name, Transform parent, Vector3 target, Quaternion rotation)
	{
		Camera camera = Make_Camera(name, parent, 6, 0);
		camera.transform.rotation = rotation;
		camera.transform.position = target + rotation * new Vector3(0, 0, -500);
		camera.rect = new Rect(0, 0.75f, 1, 0.25f);
		camera.enabled = false;
		return camera;
	}

	/// <summary>
	/// A city 100 units east of the previous one: its group buildings (city 0's, from
	/// BuildingLeveling), its reward buildings (1 from quest 1, 2 from a video once building 0 is
	/// built) and the video button whose parent name ends in the city's two digits.
	/// </summary>
	static Control_CityObject Make_City(int nCity, Transform parent)
	{
		GameObject obj = Child(string.Format("City_{0:00}", nCity), parent);
		obj.transform.localPosition = new Vector3(nCity * 100, 0, 0);
		Control_CityObject city = obj.AddComponent<Control_CityObject>();
		city.CityIndex = nCity;
		city.Mat_SharedMaterial = Make_Material(string.Format("Mat_City_{0:00}", nCity));
		city.Root_Group = Child("Root_Group", obj.transform);
		city.Root_Reward = Child("Root_Reward", obj.transform);

		if (nCity == 0)
		{
			city.List_BuildingLeveling.AddRange(BuildingLeveling);
			for (int i = 0; i < BuildingLeveling.Length; i++)
			{
				Control_GroupBuilding building = Make_Building<Control_GroupBuilding>("Building_" + i, city, city.Root_Group, BuildingPlaces[i], i);
				building.Size = BuildingSizes[i];
			}
			Make_Building<Control_RewardBuilding>("Reward_1", city, city.Root_Reward, new Vector3(0, 0, 10), 1).RewardBuildingType = eRewardBuilding_Type.Quest;
			Make_Building<Control_RewardBuilding>("Reward_2", city, city.Root_Reward, new Vector3(10, 0, 0), 2).ActiveID = 0;
		}

		city.Button3D_RewardVideo = Child(string.Format("Button3D_RewardVideo_{0:00}", nCity), obj.transform);
		Make_Billboard("Collider_Reward", city.Button3D_RewardVideo.transform, Vector3.zero, 3).transform.tag = "Reward";
		return city;
	}

	static T Make_Building<T>(string name, Control_CityObject city, GameObject root, Vector3 pos, int nIndex) where T : Control_Building
	{
		GameObject obj = Child(name, root.transform);
		obj.transform.localPosition = pos;
		obj.AddComponent<MeshRenderer>().sharedMaterial = city.Mat_SharedMaterial;
		T building = obj.AddComponent<T>();
		building.Index = nIndex;
		return building;
	}

	/// <summary>
	/// A blank sprite facing the map cameras, fSize units square, with a box collider for taps.
	/// </summary>
	static GameObject Make_Billboard(string name, Transform parent, Vector3 pos, float fSize)
	{
		GameObject obj = Child(name, parent);
		obj.transform.localPosition = pos;
		obj.transform.rotation = Quaternion.Euler(30, 45, 0);
		obj.transform.localScale = Vector3.one * fSize;
		obj.AddComponent<SpriteRenderer>().sprite = BlankSprite();
		obj.AddComponent<BoxCollider>();
		return obj;
	}
}
