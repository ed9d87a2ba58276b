/*
 * At round end, switches the AI and test player to damage textures.
 */
using UnityEngine;

public class EndofRoundTriangles : MonoBehaviour
{
    void CallRoundEnd()
    {
        // Does nothing without a live game instance or battle manager.
        if (Game.Instance && Game.Instance.GetBattleLevelManager != null)
        {
            Game.Instance.GetBattleLevelManager.myAI.SetDamageTexture();
            Game.Instance.GetBattleLevelManager.myTestPlayer.SetDamageTexture();
        }
    }
}
