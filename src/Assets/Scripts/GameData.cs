/*
 * Holds three lists of AI opponents, grouped as local, regional and country.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : MonoBehaviour
{
    
    public List<eOpponent> theLocalAIBoxers;
	public List<eOpponent> theRegionalAIBoxers;
	public List<eOpponent> theCountryAIBoxers;

}
