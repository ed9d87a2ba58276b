/*
 * Animation-event handlers: TriggerPunch replays a high right jab on PlayerMale's Animation, and
 * DestroyMe destroys this object.
 */
using UnityEngine;

public class CreditAnimEvent : MonoBehaviour {
    public Player thePlayer; 
	
	public void TriggerPunch()
	{
		Animation theAnim =  GameObject.Find("PlayerMale").GetComponent<Animation>();
		if (null!=theAnim)
		{
			theAnim.Stop();
			theAnim.Play("JabHighRight");
		}
	}
	
    public void DestroyMe(){
        Object.Destroy(gameObject);
    }
    
}
