using UnityEngine;
using System.Collections;
using System.Text;

namespace Obderex.NetUtils {
	
	public class PushNotification : MonoBehaviour {
		private static string API_URL { get { return WebAPI.sServerUrl + "api/"; } }
		
		public static bool suppressDuplicates = true;
		
#region Token savings public methods
		public static void SaveToken(string deviceToken, 
		                             string version,
		                             string data,
		                             HttpRequest.VoidCallback onSuccess,
		                             HttpRequest.ErrorCallback onError) {
			bool saved = TokenSaved(version, deviceToken);
			Debug.Log ("Saved already: " + saved);
			if(saved || Platform == null) {
				if(onSuccess != null)
					onSuccess();
				return;
			}
			// request which occurs only once when we get the token for this session
			HttpRequest request = CreatePushRequest("device/set");
			request.data.Add("platform", Platform);
			request.data.Add("token", deviceToken);
			request.data.Add("version", version);
			if(data != null)
				request.data.Add("data", data);
			request.Send(onSuccess, onError);	
		}
		public static void SaveToken(string deviceToken, 
		                             string version,
		                             HttpRequest.VoidCallback onSuccess,
		                             HttpRequest.ErrorCallback onError) {
			SaveToken(deviceToken, version, null, onSuccess, onError);
		}
		public static void SaveToken(string deviceToken, 
		                             string version,
		                             string data) {
			SaveToken(deviceToken, version, data, null, null);
		}
		public static void SaveToken(string deviceToken, 
		                             string version) {
			SaveToken(deviceToken, version, null, null, null);
		}
		public static void TestSaveToken(string bundleId) {
			HttpRequest request = HttpRequest.CreateRequest<PushNotificationHttpRequest>(API_URL + "device/set");
			request.data.Add("auth_bundle_id", bundleId);
			request.data.Add("auth_device_id", "FAKE_DEVICE");
			request.data.Add("auth_key", CreateDeviceAuthKey("FAKE_DEVICE", bundleId));
			request.data.Add("platform", "ANDROID");
			request.data.Add("token", "FAKE_DEVICE_TOKEN");
			request.data.Add("version", "TEST");
			request.Send(TestSaveSuccess, TestSaveError);	
		}
		
		static void TestSaveSuccess() {
			Debug.Log("Test push notification token saved successfully!");
		}
		static void TestSaveError(HttpError error) {
			Debug.LogError("Error save test push notification token: " + error.message);
		}
		
#endregion
#region Token saving utility methods
		static string CreateDeviceAuthKey(string deviceId, string bundleId) {
			return Crypto.Sha1(Crypto.Sha1(deviceId) + bundleId);
		}
		
		internal const string CACHED_TOKEN_KEY = "cached_token_key";
		static HttpRequest CreatePushRequest(string path) {
			string bundleId = Obderex.App.bundleIdentifier;
			string deviceId = Obderex.Device.uuid;
			HttpRequest request = HttpRequest.CreateRequest<PushNotificationHttpRequest>(API_URL + path);
			request.data.Add("auth_bundle_id", bundleId);
			request.data.Add("auth_device_id", deviceId);
			request.data.Add("auth_key", CreateDeviceAuthKey(deviceId, bundleId));
			return request;
		}
		
		static string Platform {
			get {
#if UNITY_IPHONE
                return "IPHONE";
#elif UNITY_ANDROID
                return "ANDROID";
#else
				return null;
#endif
			}
		}
		
		static bool TokenSaved(string version, string token) {
			return PlayerPrefs.GetString(CACHED_TOKEN_KEY) == (version + token);
		}
#endregion
	}
	
	public class PushNotifcationVersion {
		public const string PRODUCTION = "PRODUCTION";
		public const string TEST = "TEST";
		public const string DEVELOPMENT = "DEVELOPMENT";
	}
	
	public class PushNotificationHttpRequest : HttpRequest 
	{
		HttpRequest.VoidCallback onSuccess;
		string token;
		string version;
		
		protected override HttpError CheckForError(string response) 
		{
			Hashtable responseDict = TryParseJson<Hashtable>(response);
			
			if(responseDict != null) {
				if(responseDict.ContainsKey("error")) {
					return new HttpError(responseDict["error"].ToString(), int.Parse(responseDict["code"].ToString()));
				} else {
					return null;
				}
			}
			
			return null;
		}
				
		public override void Send (HttpRequest.VoidCallback voidCallback, ErrorCallback errorCallback) 
		{
			token = data["token"].ToString ();
			version = data["version"].ToString ();
			onSuccess = voidCallback;
			base.Send(TokenSaved, errorCallback);
		}
		
		void TokenSaved()
		{
			PlayerPrefs.SetString(PushNotification.CACHED_TOKEN_KEY, version + token);
			PlayerPrefs.Save();
			
			if(onSuccess != null)
				onSuccess();
		}
	}
	
}
