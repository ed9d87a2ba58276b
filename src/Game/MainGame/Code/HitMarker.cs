/*
 * Keeps a marker beside a target transform without parenting it to that target. Init supplies the
 * target, an offset and a roll angle. Whenever the target moves, LateUpdate places the marker to
 * the camera's side of the target and turns it to face the main camera.
 */
using UnityEngine;

public class HitMarker : MonoBehaviour
{

		private float fRotatationRadians;
        public MeshRenderer childMesh;
        public Animation theAnimation;

        private Transform thePlayerCam;
        private Transform theFakeParent;

        private Vector3 theOffset;

        private Vector3 pos;
        /// <summary>
        /// Starts at zero, so a target resting exactly at the origin is not placed until it moves.
        /// </summary>
        private Vector3 cachedPos = Vector3.zero;

        void Awake()
        {
            if (thePlayerCam == null) {
        
                thePlayerCam = Camera.mainCamera.transform;

                childMesh = transform.GetChild(0).GetComponent<MeshRenderer>();
                theAnimation = transform.GetChild(0).animation;
            }
        }

        /// <summary>
        /// Must run before the first LateUpdate, which reads theFakeParent.
        /// </summary>
        public void Init(Transform fakeParent, Vector3 offset, float fAngleRads)
		{
            theFakeParent = fakeParent;
            theOffset = offset;
			fRotatationRadians = fAngleRads;
        }

        void LateUpdate()
        {
            if (cachedPos != theFakeParent.position) {
            
                //set the direction that this has to be set in
                pos = theFakeParent.position - thePlayerCam.position;
                pos.Normalize();
            
                //adjust the offset
                pos = theOffset.x * pos;
                pos.y = theOffset.y;
            
                //adjust the direction
                Quaternion rot = Quaternion.AngleAxis(-90.0f, Vector3.up);
                // Example: camera at the origin, target at (0,0,10), offset (2,1,0). The direction
                // (0,0,1) scales to (0,0,2), y becomes 1, and the rotation gives (-2,1,0), so the
                // marker lands at (-2,1,10).
                pos =  rot * pos;
            
                //set the position in the world
                transform.position = pos + theFakeParent.position;
            
                //point in the direction of the player
                transform.LookAt(thePlayerCam);

				transform.RotateAroundLocal(transform.forward, fRotatationRadians);

                //cache the last position
                cachedPos = theFakeParent.position;
            }
        }
}
