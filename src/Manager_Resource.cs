/*
 * Holds materials and sprite and texture lists assigned in the scene, behind a static Instance set
 * in Awake; a second copy logs an error and then takes over. GetColorBlock_Sprite returns null for
 * an index at or past the end of its list.
 */
using DG.Tweening;
using UnityEngine;

public class Manager_Resource : MonoBehaviour
{
	public static Manager_Resource Instance;

	public Material Mat_GrayScale;
	public Material Mat_DefaultSprite;

	public System.Collections.Generic.List<Sprite> List_ColorBlock_Sprites = new System.Collections.Generic.List<Sprite>();
	public System.Collections.Generic.List<Texture> List_CityTextures = new System.Collections.Generic.List<Texture>();
	public System.Collections.Generic.List<Sprite> List_CityFlagSprites = new System.Collections.Generic.List<Sprite>();

	private void Awake()
	{
		if (Instance != null)
			Debug.LogError($"{this.name} Duplicate");

		Instance = this;
	}

	public static Sprite GetColorBlock_Sprite(int nIndex)
	{
		if (nIndex >= Instance.List_ColorBlock_Sprites.Count)
			return null;

		return Instance.List_ColorBlock_Sprites[nIndex];
	}
}
