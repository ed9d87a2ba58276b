/*
 * Handles a GameStart message by forwarding it to the battle level manager.
 */
using UnityEngine;

public class CutSceneReceiver : MonoBehaviour 
{
  private void GameStart() {
    ((BattleLevelManager)Game.Instance.GetLevelManager).GameStart();
  }
}
