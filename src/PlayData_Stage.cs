/*
 * Serializable record of one stage's play: hints used and gained, moves and time.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayData_Stage
{
	public Data_Stage DataStage;

	public int UseHintCount;

	public int GetHintCount;

	public int MoveCount;

	public float PlayTime;
}
