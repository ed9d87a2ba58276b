/*
 * Posts form data from a GameObject of its own. CreateRequest makes the object and the component,
 * the caller fills data, and Send starts Post. Post waits for the WWW reply, keeps its text,
 * destroys the object, and then calls at most one callback, either the error callback or the
 * success callback, whichever applies and is not null.
 */
using UnityEngine;
using System.Collections;

namespace Obderex.NetUtils {

	public class HttpRequest : MonoBehaviour {
		public delegate void VoidCallback();
		public delegate void ErrorCallback(HttpError error);

		public Hashtable data = new Hashtable();
		public string text;
		protected string url;

		public static T CreateRequest<T>(string url) where T : HttpRequest {
			T request = new GameObject("HttpRequest").AddComponent<T>();
			request.url = url;
			return request;
		}

		public virtual void Send(VoidCallback voidCallback, ErrorCallback errorCallback) {
			StartCoroutine(Post(voidCallback, errorCallback));
		}

		/// <summary>
		/// Subclasses override this to turn a reply body into an error; this base version accepts
		/// every body.
		/// </summary>
		protected virtual HttpError CheckForError(string response) {
			return null;
		}

		protected static T TryParseJson<T>(string json) where T : class {
			return MiniJSON.JsonDecode(json) as T;
		}

		IEnumerator Post(VoidCallback voidCallback, ErrorCallback errorCallback) {
			WWWForm form = new WWWForm();
			foreach (DictionaryEntry entry in data)
				form.AddField(entry.Key.ToString(), entry.Value.ToString());
			WWW www = new WWW(url, form);
			yield return www;
			text = www.text;
			HttpError error = CheckForError(text);
			// A transport error uses the reply body as its message when the body is not empty, and
			// otherwise uses the WWW error text.
			if (error == null && www.error != null)
				error = new HttpError(text != "" ? text : www.error, 0);
			Destroy(gameObject);
			if (error != null) {
				if (errorCallback != null)
					errorCallback(error);
			} else if (voidCallback != null)
				voidCallback();
		}
	}

	public class HttpError {
		public string message;

		public HttpError(string message, int code) {
			this.message = message;
		}
	}
}
