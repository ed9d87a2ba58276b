// Engine stand-in: headless replacement for Unity's Camera (see README)
using System;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public bool orthographic;
		public float orthographicSize = 5f, nearClipPlane = 0.3f, fieldOfView = 60f;

		public static Camera[] allCameras { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		/// <summary>
		/// Unity's Camera.aspect is public and can be set; this stub keeps it private and always
		/// derives it from rect and the screen size.
		/// </summary>
		float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float fHalfY = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector3((rect.x + (p.x / (fHalfY * aspect) + 1f) / 2f * rect.width) * Screen.width,
				(rect.y + (p.y / fHalfY + 1f) / 2f * rect.height) * Screen.height, p.z);
		}
	}
}
