// Stand-in for the Unity engine (UnityEngine): the JNI bridge (AndroidJavaClass / AndroidJavaObject). No Android device here:
// the few Java classes the game asks for answer as a device would (locale en_US, number formatting, Google Play not signed in);
// every other call does nothing and answers default(T).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        readonly JavaPeer peer;

        /// <summary>
        /// Unity builds a Java instance from these arguments, but here they are ignored and no peer
        /// is attached, so each Call on such an object answers default(T).
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        internal AndroidJavaObject(string className, JavaPeer peer) { this.className = className; this.peer = peer; }

        public void Call(string methodName, params object[] args) { if (peer != null) peer.Call(methodName, args); }
        public T Call<T>(string methodName, params object[] args) => peer != null ? Cast<T>(peer.Call(methodName, args)) : default;
        /// <summary>
        /// Unity reads and writes the Java field, but these give default(T) and drop the written
        /// value.
        /// </summary>
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public void CallStatic(string methodName, params object[] args) { JavaClasses.CallStatic(className, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) => Cast<T>(JavaClasses.CallStatic(className, methodName, args));
        public T GetStatic<T>(string fieldName) => Cast<T>(JavaClasses.GetStatic(className, fieldName));
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }

        static T Cast<T>(object value) => value is T t ? t : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    internal abstract class JavaPeer
    {
        public abstract object Call(string method, object[] args);
    }

    internal static class JavaClasses
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject("android.app.Activity");
        static readonly GooglePlayService googlePlay = new GooglePlayService();

        public static object CallStatic(string className, string method, object[] args)
        {
            switch (className.Replace('/', '.') + "." + method)
            {
                case "java.util.Locale.getDefault": return new AndroidJavaObject("java.util.Locale", new JavaLocale());
                case "java.text.NumberFormat.getInstance": return new AndroidJavaObject("java.text.NumberFormat", new NumberFormat());
                case "com.ralratia.kritikamobile.android.google.global.normal.GooglePlayServicePlugin.getInstance":
                    return new AndroidJavaObject(className, googlePlay);
            }
            return null;
        }

        public static object GetStatic(string className, string field)
        {
            return className.Replace('/', '.') == "com.unity3d.player.UnityPlayer" && field == "currentActivity" ? activity : null;
        }

        // 기기 로케일: en_US.
        sealed class JavaLocale : JavaPeer
        {
            public override object Call(string method, object[] args)
            {
                return method == "getLanguage" ? "en" : method == "getCountry" ? "US" : method == "toString" ? "en_US" : null;
            }
        }

        // java.text.NumberFormat (en_US): 세 자리마다 ",", 소수점 ".", 최소~최대 소수 자리, HALF_EVEN 반올림.
        sealed class NumberFormat : JavaPeer
        {
            int minFraction = 0;
            int maxFraction = 3;

            public override object Call(string method, object[] args)
            {
                switch (method)
                {
                    case "setMaximumFractionDigits": maxFraction = Convert.ToInt32(args[0]); if (minFraction > maxFraction) minFraction = maxFraction; return null;
                    case "setMinimumFractionDigits": minFraction = Convert.ToInt32(args[0]); if (maxFraction < minFraction) maxFraction = minFraction; return null;
                    case "format":
                        // Java's NumberFormat prints NaN and infinity and clamps negative digit
                        // counts to zero, but here NaN, infinity or a number outside the decimal
                        // range throws OverflowException, and a negative digit count throws too.
                        decimal value = Math.Round(Convert.ToDecimal(args[0], CultureInfo.InvariantCulture), maxFraction, MidpointRounding.ToEven);
                        string text = value.ToString("#,0." + new string('0', minFraction) + new string('#', maxFraction - minFraction), CultureInfo.InvariantCulture);
                        return text.EndsWith(".") ? text.TrimEnd('.') : text;
                }
                return null;
            }
        }

        // Google Play 게임 서비스: 구글 계정이 없으니 로그인은 곧바로 실패하고, 시도한 뒤에는 알린 것으로 친다.
        sealed class GooglePlayService : JavaPeer
        {
            bool notified;

            public override object Call(string method, object[] args)
            {
                switch (method)
                {
                    case "setGooglePlayServiceConnect": notified = true; return null;
                    case "isNotifyed": return notified;
                    case "getGooglePlayServiceSigned":
                    case "isConnecting":
                    case "getVideoOverlayStatus": return false;
                }
                return null;
            }
        }
    }
}
