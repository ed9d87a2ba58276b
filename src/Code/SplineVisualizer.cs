/*
 * In the editor, draws gizmos for the path built from this object's children. The points are
 * rebuilt on Reset and whenever the child count changes.
 */
using UnityEngine;

/*
 * simple gizmo path visualization for iTween paths, useful for Cams
 */
[ExecuteInEditMode]
public class SplineVisualizer : MonoBehaviour 
{
  private Transform[] Pts;
  private int nChildCountLast;

  void OnDrawGizmos() 
  {
    int nChildren = transform.childCount;
    // Moving children without adding or removing any does not trigger a rebuild.
    if ( nChildCountLast != nChildren ) 
    {
      RebuildSpline();
      nChildCountLast = nChildren;
    }
 
    if ( Pts != null ) 
    {
      iTween.DrawPathGizmos(Pts);
    }
  }

  void Reset() 
  {
    RebuildSpline();
  }

  void RebuildSpline() 
  {
      Pts = Cam.GetPathFromParent(transform);
  }
}
