using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Obderex.NetUtils {

	public class HttpRequest : MonoBehaviour {
		public delegate void VoidCallback();
		public delegate void ErrorCallback(HttpError error);

		static readonly HttpClient theClient = new HttpClient();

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

		protected virtual HttpError CheckForError(string response) {
			return null;
		}

		protected static T TryParseJson<T>(string json) where T : class {
			return MiniJSON.JsonDecode(json) as T;
		}

		IEnumerator Post(VoidCallback voidCallback, ErrorCallback errorCallback) {
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (DictionaryEntry entry in data)
				fields[entry.Key.ToString()] = entry.Value.ToString();
			Task<HttpResponseMessage> answer = Task.Run(async () => {
				HttpResponseMessage response = await theClient.PostAsync(url, new FormUrlEncodedContent(fields));
				text = await response.Content.ReadAsStringAsync();
				return response;
			});
			while (!answer.IsCompleted)
				yield return null;
			HttpError error = answer.IsFaulted ? new HttpError(answer.Exception.GetBaseException().Message, 0) : CheckForError(text);
			if (error == null && !answer.Result.IsSuccessStatusCode)
				error = new HttpError(text, (int)answer.Result.StatusCode);
			Destroy(gameObject);
			if (error != null)
				errorCallback(error);
			else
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
