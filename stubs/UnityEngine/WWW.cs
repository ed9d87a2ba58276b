// Engine stand-in: headless replacement for Unity's WWW and WWWForm; a WWW does the real HTTP POST (see README)
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> theFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { theFields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// A coroutine that yields a WWW resumes once the answer is in.
	public sealed class WWW
	{
		static readonly HttpClient theClient = new HttpClient();
		readonly Task theAnswer;
		string sText = "", sError;

		/// <summary>
		/// Only form POSTs here; Unity's WWW also takes a bare URL for a GET.
		/// </summary>
		public WWW(string url, WWWForm form) { theAnswer = Post(url, form); }

		public bool isDone { get { return theAnswer.IsCompleted; } }
		public string text { get { return sText; } }
		public string error { get { return sError; } }

		async Task Post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage theResponse = await theClient.PostAsync(url, new FormUrlEncodedContent(form.theFields));
				sText = await theResponse.Content.ReadAsStringAsync();
				if (!theResponse.IsSuccessStatusCode) sError = (int)theResponse.StatusCode + " " + theResponse.ReasonPhrase;
			}
			catch (Exception e) { sError = e.GetBaseException().Message; }
		}
	}
}
