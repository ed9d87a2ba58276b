// Stand-in for the game's servers, which can't be had: the account server (user/register, user/login) and the
// push-notification server (api/device/set), as one small HTTP server on 127.0.0.1 at a free port. The start
// program and the tests start it and point the game's server setting (WebAPI.sServerUrl) at its Url.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class LocalServer
{
	public string Url;
	public HashSet<string> apps = new HashSet<string>();
	public Dictionary<string, string> users = new Dictionary<string, string>();
	public List<NameValueCollection> tokens = new List<NameValueCollection>();
	HttpListener theListener = new HttpListener();

	public static LocalServer Start(params string[] theBundleIds)
	{
		TcpListener theProbe = new TcpListener(IPAddress.Loopback, 0);
		theProbe.Start();
		int nPort = ((IPEndPoint)theProbe.LocalEndpoint).Port;
		theProbe.Stop();
		LocalServer theServer = new LocalServer { Url = "http://127.0.0.1:" + nPort + "/" };
		theServer.apps.UnionWith(theBundleIds);
		theServer.theListener.Prefixes.Add(theServer.Url);
		theServer.theListener.Start();
		new Thread(theServer.Serve) { IsBackground = true }.Start();
		return theServer;
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext c = theListener.GetContext();
			NameValueCollection f = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
			object theAnswer = Answer(c.Request.Url.AbsolutePath, f);
			object nCode;
			c.Response.StatusCode = theAnswer is Dictionary<string, object> && ((Dictionary<string, object>)theAnswer).TryGetValue("code", out nCode) ? (int)nCode : 200;
			byte[] theBytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(theAnswer));
			c.Response.ContentType = "application/json";
			c.Response.ContentLength64 = theBytes.Length;
			c.Response.OutputStream.Write(theBytes, 0, theBytes.Length);
			c.Response.Close();
		}
	}

	object Answer(string sPath, NameValueCollection f)
	{
		switch (sPath)
		{
			case "/user/register":
				if (string.IsNullOrEmpty(f["username"]) || string.IsNullOrEmpty(f["password"])) return Error("User name and password are required", 400);
				if (users.ContainsKey(f["username"])) return Error("User name already taken", 409);
				users[f["username"]] = f["password"];
				return new { username = f["username"], email = f["email"] };
			case "/user/login":
				string sPassword;
				if (!users.TryGetValue(f["username"] ?? "", out sPassword) || sPassword != f["password"]) return Error("Wrong user name or password", 401);
				return new { username = f["username"], session = Guid.NewGuid().ToString("N") };
			case "/api/device/set":
				if (!apps.Contains(f["auth_bundle_id"] ?? "")) return Error("Unknown app", 404);
				if (f["auth_key"] != Sha1(Sha1(f["auth_device_id"]) + f["auth_bundle_id"])) return Error("Bad auth key", 403);
				tokens.Add(f);
				return new { status = "saved" };
		}
		return Error("Not found", 404);
	}

	static Dictionary<string, object> Error(string sMessage, int nCode)
	{
		return new Dictionary<string, object> { { "error", sMessage }, { "code", nCode } };
	}

	static string Sha1(string s) { return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(s ?? ""))); }
}
