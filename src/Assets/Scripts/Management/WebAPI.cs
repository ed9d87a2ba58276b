/*
 * Sends account requests to the server at sServerUrl. Each public call builds an HttpRequest that
 * posts the username and password (plus the email when registering) to a path under that address.
 * Send then decodes the reply text as JSON for the success callback, or passes the error message
 * to the error callback.
 */
using UnityEngine;
using Obderex.NetUtils;

public class WebAPI
{
	#region Delegates
	public delegate void JSONCallback(object jsonObject);
	public delegate void ErrorCallback(string sResponse);
	#endregion

	#region Public Variables
	// The server's address: a host setting that the game's own data clearing does not reach.
	public static string sServerUrl = "https://push.example/";
	#endregion

	#region Private Variables
	private static WebAPI theInstance;
	#endregion

	#region Public Methods
	public static WebAPI Instance
	{
		get
		{
			if (theInstance == null)
			{
				theInstance = new WebAPI();
			}
			return theInstance;
		}
	}

	public void RegisterUser(string sUserName, string sPassword, string sEmail, JSONCallback theSuccess, ErrorCallback theError)
	{
		HttpRequest theRequest = CreateRequest("user/register", sUserName, sPassword);
		theRequest.data.Add("email", sEmail);
		Send(theRequest, theSuccess, theError);
	}

	public void LoginUser(string sUserName, string sPassword, JSONCallback theSuccess, ErrorCallback theError)
	{
		Send(CreateRequest("user/login", sUserName, sPassword), theSuccess, theError);
	}
	#endregion

	#region Private Methods
	private HttpRequest CreateRequest(string sPath, string sUserName, string sPassword)
	{
		HttpRequest theRequest = HttpRequest.CreateRequest<HttpRequest>(sServerUrl + sPath);
		theRequest.data.Add("username", sUserName);
		theRequest.data.Add("password", sPassword);
		return theRequest;
	}

	private void Send(HttpRequest theRequest, JSONCallback theSuccess, ErrorCallback theError)
	{
		// Both callbacks are invoked without a null check, so callers must pass real delegates.
		// The success delegate reads the text that Post stored on the request.
		theRequest.Send(delegate { theSuccess(MiniJSON.JsonDecode(theRequest.text)); }, delegate(HttpError theHttpError) { theError(theHttpError.message); });
	}
	#endregion
}
