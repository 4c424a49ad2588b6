/*
 * Serializable holders for one round's remaining time and win flag, and for tallied wins, losses,
 * remaining time and total score.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;


// 플레이 통계
[System.Serializable]
public class Mission_Statistics
{
	public float fplayLeftTime;

	public bool winGame;

}
[System.Serializable]
public class Mission_ResultStatistics
{
	public float fplayLeftTime;

	public int winGame;  // 이긴판수
	public int loseGame; // 진판수
	public float fTotScore;

}
