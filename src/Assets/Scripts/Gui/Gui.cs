/*
 * Static helpers for the GUI: enabling the camera above each Gui, showing or hiding renderers, and
 * shifting material render queues.
 */
using UnityEngine;

public class Gui : MonoBehaviour
{
	public static Transform[] Forms = new Transform[1];

	public static void PlayClickSound()
	{
		Sound.PlaySound( Sound.eSoundID.eClick );
	}

	public static void SetGuiCamsEnabled( bool bEnabled )
	{
		foreach ( Gui theGui in FindObjectsOfType( typeof( Gui ) ) )
		{
			// Each Gui is expected to sit under a parent that carries a Camera.
			theGui.transform.parent.camera.enabled = bEnabled;
		}
	}

	public static void SetVisible( Transform theObject, bool bVisible )
	{
		foreach ( Renderer theRenderer in theObject.GetComponentsInChildren<Renderer>() )
		{
			theRenderer.enabled = bVisible;
		}
	}

	public static void ShiftRenderQueue( Transform theObject, int nShift, bool bChildren )
	{
		// With bChildren false, only the object's own renderer is shifted. Renderer.materials
		// gives that renderer its own material instances.
		Renderer[] theRenderers = bChildren ? theObject.GetComponentsInChildren<Renderer>() : new Renderer[] { theObject.renderer };
		foreach ( Renderer theRenderer in theRenderers )
		{
			foreach ( Material theMaterial in theRenderer.materials )
			{
				// Shifts add up: two calls with 10 raise a queue of 3000 to 3020.
				theMaterial.renderQueue += nShift;
			}
		}
	}
}
