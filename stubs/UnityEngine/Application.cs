// Engine stand-in: headless replacement for Unity's Application (see README)
namespace UnityEngine
{
	public sealed class Application
	{
		internal static string sLevel = "";

		public static string loadedLevelName { get { return sLevel; } }

		public static void LoadLevel(string name) { EngineHost.sPendingLevel = name; }
	}
}
