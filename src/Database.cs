/*
 * Loads the city table once, in Awake, from an encrypted JSON resource and indexes every city,
 * level and stage into dictionaries keyed by derived integer IDs. The static getters read through
 * the single Instance, so Awake must run before any of them is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Database : MonoBehaviour
{
	public static Database Instance = null;

	private Data_City_Container m_CityCon;

	public Dictionary<int, Data_City> DB_City = new Dictionary<int, Data_City>();

	public Dictionary<int, Data_City_Level> DB_Level = new Dictionary<int, Data_City_Level>();

	public Dictionary<int, Data_Stage> DB_Stage = new Dictionary<int, Data_Stage>();

	public List<Data_City> List_City = new List<Data_City>();

	private void Awake()
	{
		// A second copy only logs an error; Instance keeps the first one, and this copy's
		// dictionaries stay empty.
		if (Database.Instance != null)
		{
			Debug.LogError(base.name + " duplicate");
			return;
		}
		Database.Instance = this;
		this.m_CityCon = Manager_File.ReadEncryptJsonFromResources<Data_City_Container>("city");
		foreach (Data_City city in this.m_CityCon.List_City)
		{
			// IDs nest by place value: city 2, level 3, stage 5 give 20000, 23000 and 23005.
			// Dictionary.Add throws on a repeated ID, so level indices must stay below 10 and
			// stage indices below 1000 to keep IDs distinct.
			city.ID = city.Index * 10000;
			this.DB_City.Add(city.ID, city);
			this.List_City.Add(city);
			foreach (Data_City_Level level in city.List_Levels)
			{
				level.CityID = city.ID;
				level.Parents = city.Index;
				level.ID = city.Index * 10000 + level.Index * 1000;
				this.DB_Level.Add(level.ID, level);
				foreach (Data_Stage stage in level.List_Stage)
				{
					stage.ID = level.ID + stage.Index;
					stage.Parents = level.Index;
					stage.LevelID = level.ID;
					this.DB_Stage.Add(stage.ID, stage);
				}
			}
		}
	}

	public static Data_City_Level Get_Level(Data_Stage stage)
	{
		return Database.Instance.DB_Level[stage.LevelID];
	}

	public static Data_City Get_City(Data_Stage stage)
	{
		return Database.Instance.DB_City[Database.Instance.DB_Level[stage.LevelID].CityID];
	}

	public static Data_City Get_City(int nCityIndex)
	{
		// A missing city gives null and a warning, whereas Get_Level and Get_CityLevel index
		// directly and throw KeyNotFoundException.
		int key = nCityIndex * 10000;
		if (Database.Instance.DB_City.ContainsKey(key))
		{
			return Database.Instance.DB_City[key];
		}
		Debug.LogWarning("into here");
		return null;
	}

	public static Data_City_Level Get_CityLevel(int nCityIndex, int nLevelIndex)
	{
		return Database.Instance.DB_Level[nCityIndex * 10000 + nLevelIndex * 1000];
	}

	public static Data_City_Container DataCity
	{
		get
		{
			return Database.Instance.m_CityCon;
		}
	}
}
