using UnityEngine;

//This script attaches to special items
public class TrophyObject : MonoBehaviour 
{
	/// <summary>
	/// Rank this trophy item stands for, set per object.
	/// </summary>
	public eRank theRankForTrophy;
}
