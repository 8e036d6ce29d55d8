// Stand-in for UnityEngine's AndroidJavaObject, AndroidJavaClass and AndroidJavaRunnable (Unity engine, Android bridge): a
// small plain Android: UnityPlayer.currentActivity; the activity's package manager, which knows the packages listed in
// PLAYER_INSTALLED_PACKAGES; startActivity and runOnUiThread; the audio service (PLAYER_MUSIC_PLAYING "1": other music
// plays); and the consent plugin, which answers setContext and Load_ConsentForm by sending Recv_ConsentStatus
// ("STATUS,isEEA") to the AdmobConsent object. Anything else answers with a plain object or nothing.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public partial class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        // For an intent: the package it launches.
        internal readonly string package;

        internal AndroidJavaObject(string className, string package = null)
        {
            this.className = className;
            this.package = package;
        }

        static T As<T>(object value)
        {
            return value is T t ? t : default(T);
        }

        static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object value = null;
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                value = new AndroidJavaObject("android.app.Activity");
            }
            else if (typeof(FieldType) == typeof(AndroidJavaObject))
            {
                // A static field of any other class reads as a new plain object, or as the type's
                // default, here, while Unity throws when the Java field does not exist.
                value = new AndroidJavaObject("java.lang.Object");
            }
            return As<FieldType>(value);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object value = null;
            if (className.EndsWith(ConsentPlugin) && methodName == "Instance")
            {
                value = new AndroidJavaObject(className);
            }
            else if (typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                value = new AndroidJavaObject("java.lang.Object");
            }
            return As<ReturnType>(value);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(Invoke(methodName, args, typeof(ReturnType) == typeof(AndroidJavaObject)));
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args, false);
        }

        object Invoke(string methodName, object[] args, bool wantsObject)
        {
            switch ((className.EndsWith(ConsentPlugin) ? ConsentPlugin : className) + "." + methodName)
            {
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.app.Activity.getSystemService":
                    return args.Length > 0 && (args[0] as string) == "audio" ? new AndroidJavaObject("android.media.AudioManager") : null;
                case "android.app.Activity.startActivity":
                    AndroidJavaObject intent = args.Length > 0 ? args[0] as AndroidJavaObject : null;
                    Engine.Out.WriteLine("startActivity: " + (intent != null && intent.package != null ? intent.package : "intent"));
                    return null;
                // The runnable runs at once on the calling thread in this stub, while Unity hands
                // it to Android's UI thread, where it may run later.
                case "android.app.Activity.runOnUiThread":
                    (args.Length > 0 ? args[0] as AndroidJavaRunnable : null)?.Invoke();
                    return null;
                case "android.content.pm.PackageManager.getLaunchIntentForPackage":
                    string pkg = args.Length > 0 ? args[0] as string : null;
                    return pkg != null && Array.Exists(Env("PLAYER_INSTALLED_PACKAGES", "").Split(','), p => p.Trim() == pkg)
                        ? new AndroidJavaObject("android.content.Intent", pkg) : null;
                case "android.media.AudioManager.isMusicActive":
                    return Env("PLAYER_MUSIC_PLAYING", "0") == "1";
                case ConsentPlugin + ".setContext":
                    SendConsent(Env("PLAYER_CONSENT_STATUS", "UNKNOWN"));
                    return null;
                case ConsentPlugin + ".Load_ConsentForm":
                    SendConsent(Env("PLAYER_CONSENT_CHOICE", "PERSONALIZED"));
                    return null;
            }
            // A method not listed above gives a plain object or nothing, and never throws, unlike
            // a missing Java method in Unity.
            return wantsObject ? new AndroidJavaObject("java.lang.Object") : null;
        }

        // The consent plugin that AdmobConsent names, known by its class name in whatever package.
        const string ConsentPlugin = "PluginAdmobConsent";

        static void SendConsent(string status)
        {
            bool eea = Env("PLAYER_CONSENT_EEA", "false").Trim().ToLowerInvariant() is "true" or "1";
            Engine.SendMessage("AdmobConsent", "Recv_ConsentStatus", status + "," + (eea ? "true" : "false"));
        }

        /// <summary>
        /// No Java reference is held here, so disposing does nothing, while Unity's Dispose
        /// releases the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
