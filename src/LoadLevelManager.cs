/*
 * Adds nothing to LevelManager; the constructor only forwards the game.
 */
using UnityEngine;

public class LoadLevelManager : LevelManager
{
    public LoadLevelManager(Game theGame) : base(theGame)
    {
    }
}
