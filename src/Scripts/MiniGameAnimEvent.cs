/*
 * Forwards jump-rope and punch-hit animation events to Listener as named messages.
 */
using UnityEngine;

public class MiniGameAnimEvent : AnimEvents
{
	/// <summary>
	/// Both handlers send their messages to this transform's GameObject.
	/// </summary>
	public Transform Listener;

	private void JumpRopeStart()
	{
		Listener.SendMessage( "DoJumpLoop" );
	}

    private void PunchHitEvent()
    {
        Listener.SendMessage( "DoPunchHitEvent" );
    }
}
