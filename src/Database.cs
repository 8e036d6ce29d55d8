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
		// A second instance keeps the first one and loads nothing.
		if (Database.Instance != null)
		{
			Debug.LogError(base.name + " duplicate");
			return;
		}
		Database.Instance = this;
		this.m_CityCon = Manager_File.ReadEncryptJsonFromResources<Data_City_Container>("city");
		foreach (Data_City data_City in this.m_CityCon.List_City)
		{
			// IDs are packed in decimal: city*10000 + level*1000 + stage. Example: city 2, level
			// 3, stage 7 gives 23007. Keys stay distinct only while level < 10 and stage < 1000.
			// Dictionary.Add throws on a duplicate key.
			data_City.ID = data_City.Index * 10000;
			this.DB_City.Add(data_City.ID, data_City);
			this.List_City.Add(data_City);
			foreach (Data_City_Level data_City_Level in data_City.List_Levels)
			{
				data_City_Level.CityID = data_City.ID;
				data_City_Level.Parents = data_City.Index;
				data_City_Level.ID = data_City.Index * 10000 + data_City_Level.Index * 1000;
				this.DB_Level.Add(data_City_Level.ID, data_City_Level);
				foreach (Data_Stage data_Stage in data_City_Level.List_Stage)
				{
					data_Stage.ID = data_City_Level.ID + data_Stage.Index;
					data_Stage.Parents = data_City_Level.Index;
					data_Stage.LevelID = data_City_Level.ID;
					this.DB_Stage.Add(data_Stage.ID, data_Stage);
				}
			}
		}
	}

	/// <summary>
	/// An unknown LevelID throws KeyNotFoundException. Get_City(int) returns null instead.
	/// </summary>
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
