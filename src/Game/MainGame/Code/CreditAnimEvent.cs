using UnityEngine;

public class CreditAnimEvent : MonoBehaviour {
    public Player thePlayer; 
	
	public void TriggerPunch()
	{
		Animation a =  GameObject.Find("PlayerMale").GetComponent<Animation>();
		if (null!=a)
		{
			a.Stop();
			a.Play("JabHighRight");
		}
	}
	
    public void DestroyMe(){
        Object.Destroy(gameObject);
    }
    
}
