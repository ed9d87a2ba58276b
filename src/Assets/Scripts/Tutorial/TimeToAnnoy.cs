/*
 * Scrolls the mesh's main texture diagonally by 0.01 per physics step, snapping back to zero once
 * x reaches -10, which takes 1000 steps.
 */
using UnityEngine;


public class TimeToAnnoy : MonoBehaviour
{
    private MeshRenderer theRenderer;
   private void Start()
   {
       theRenderer = gameObject.GetComponent<MeshRenderer>();
   }
    private void FixedUpdate()
    {
        Vector2 v = theRenderer.material.mainTextureOffset;

        v.x -= 0.01f;
        v.y -= 0.01f;

        if (v.x <= -10)
        {
            v.x = 0;
            v.y = 0;
        }
        theRenderer.material.SetTextureOffset("_MainTex", v);
    }
}
