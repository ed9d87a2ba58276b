/*
 * On start, stores this transform in slot 0 of Gui.Forms, hides FadePic, then calls
 * Gui.ShiftRenderQueue with 5 and true.
 */
using UnityEngine;

public class FormFade :  MonoBehaviour 
{
    public Transform FadePic;

    void Start()
    {
        Gui.Forms[0] = transform;

        Gui.SetVisible(FadePic, false);
        
        Gui.ShiftRenderQueue(transform, 5, true);
    }
}
