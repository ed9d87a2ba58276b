/*
 * Turns an animation event into an alert on the boxer, which it treats as Lenny.
 */
using UnityEngine;

public class LennyEvents : BoxerAnimEvent
{
	public LennyEvents()
	{
		
	}
	
	public void DodgeOnWayBack()
	{
		((Lenny)myBoxer).AlertTrigger();
	}
	
}
