// Engine stand-in: headless replacement for Unity's Screen, SystemInfo, Debug, Android bridge and attributes (see README)
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum ScreenOrientation { LandscapeLeft = 3, AutoRotation = 5 }

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		/// <summary>
		/// Width and height are fixed at 960 by 640 here, unlike Unity, which reports the size of
		/// the actual screen or window.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }

		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public sealed class Debug
	{
		static void Write(string sKind, object message)
		{
			// Output appears only when the UNITY_LOG environment variable is "1", and then goes to
			// standard error, unlike Unity, which always records log messages.
			if (Environment.GetEnvironmentVariable("UNITY_LOG") == "1") Console.Error.WriteLine(sKind + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void Break() { Write("Break", ""); }
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { throw NotAndroid(); }

		internal static Exception NotAndroid() { return new PlatformNotSupportedException("AndroidJavaObject: not running on Android"); }

		public FieldType GetStatic<FieldType>(string fieldName) { throw NotAndroid(); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw NotAndroid(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Internal
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
	public sealed class ExcludeFromDocsAttribute : Attribute { }
}
