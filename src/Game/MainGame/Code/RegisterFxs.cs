/*
 * Registers its GameObject with Fx under Group on Start and unregisters it on destroy; Fx calls
 * PlayFx when that group plays. PlayFx moves the effect to the boxer's glove, head or body and can
 * parent it there. It skips playback when its side filter disagrees, restarts the effect by
 * toggling activation, and schedules Hide after Duration.
 */
using UnityEngine;

public class RegisterFxs : MonoBehaviour {
    public Fx.eGroup Group;
    public bool DisableOnStart;
    public Fx.ePosition Position;
    public bool Attach;
    public Fx.eSideFilter SideFilter;
    /// <summary>
    /// Zero or below means the effect is never hidden automatically.
    /// </summary>
    public float Duration = -1;

    void Start(){

        Fx.RegisterFx(this, Group);

		if (DisableOnStart) {
			gameObject.SetActiveRecursively(false);
	    } 
    }

    void OnDestroy(){

        Fx.UnregisterFx(this, Group);        
    }

    public void PlayFx(Fx.FxInfo inFxInfo) {
        bool bPlay = true;
        
        if (inFxInfo != null) {
            if (Position != Fx.ePosition.None) {
                Transform t = null;
                switch (Position) {
                    case Fx.ePosition.Glove:
                        // If the FxInfo carries no side, t stays null and a glove effect is not
                        // moved.
                        if(inFxInfo.SideFilter == Fx.eSideFilter.Left){
                            t = inFxInfo.BoxerAnimEvent.HandLeft;
                        }
                        else if(inFxInfo.SideFilter == Fx.eSideFilter.Right){
                            t = inFxInfo.BoxerAnimEvent.HandRight;
                        } 

						if (t && (Group == Fx.eGroup.PunchActivated || Group == Fx.eGroup.PunchActivatedLeft || Group == Fx.eGroup.FierceHighlight || Group == Fx.eGroup.FierceHighlightLeft)) {

							Vector3 cachedPos = t.position;

							Debug.Log(t.position + " " + t.name);

							t.position = cachedPos;

						}
                        break;
                    case Fx.ePosition.Head:
                        t = inFxInfo.BoxerAnimEvent.Head;
                        break;
                    case Fx.ePosition.Body:
                        t = inFxInfo.BoxerAnimEvent.Body;
                        break;
                }
                
                if(t){
                    transform.position = t.position;
                    
                    if (Attach) {
                        transform.parent = t;
                    }
                }
            }

            // The positioning above still happens when this filter blocks playback; a None filter
            // plays for either side.
            if (SideFilter != Fx.eSideFilter.None) {
                if (SideFilter != inFxInfo.SideFilter) {
                    bPlay = false;
                }
            }
        }

        if (bPlay) {
		    // Deactivating first makes an already active effect start over.
		    gameObject.SetActiveRecursively(false);
            gameObject.SetActiveRecursively(true);
            if (Duration > 0) {
                // Replaying restarts the hide timer rather than keeping the earlier one.
                CancelInvoke("Hide");
                Invoke("Hide", Duration);
            }
        }
    }

    public void Hide()
    {
        ParticleSystem particleSystem = gameObject.GetComponent<ParticleSystem>();
        if (null != particleSystem) {
            // Clears live particles before the object is deactivated.
            particleSystem.Clear();
        }
        gameObject.SetActiveRecursively(false);
    }
}
