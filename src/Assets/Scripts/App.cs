/*
 * Reads the app's bundle identifier on Android by passing Unity's current activity to a static
 * Java GetBundleID method; each using block disposes its Java handle after the call.
 */
using UnityEngine;
namespace Obderex {
    public class App {
        public static string bundleIdentifier {
            get {
                using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                    using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
                        using (AndroidJavaClass cls = new AndroidJavaClass("com.aldaza.GCMRegister.RegisterActivity")) {
                            return cls.CallStatic<string>("GetBundleID", activity);
                        }
                    }
                }
            }
        }
    }
}
