/*
 * Wraps a localization key that converts implicitly from a string and back into the translated
 * text. It also provides static helpers that detect the device country and language through
 * Android Java calls and cache them in static fields. Lookups go through the LocaleManager
 * singleton, which returns the key itself when no translation exists. GetFormattedNumber reads the
 * cached language field directly, so its Portuguese branch only applies once CurrentLanguage has
 * filled that field.
 */
using StaticData;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

namespace Locale
{
    [System.Serializable]
	public class Locale
    {
        public const string MCC_KR = "450";
        public const string MCC_US = "310";
        public const string MCC_JP = "440";
        public const string MCC_CN = "460";
        public const string MCC_HK = "454";
        public const string MCC_TW = "466";
        public const string MCC_MC = "455";
        public const string MCC_FR = "208";
        public const string MCC_MY = "502";
        public const string MCC_ID = "510";
        public const string MCC_PH = "515";
        public const string MCC_TH = "520";
        public const string MCC_VN = "452";
        public const string MCC_SG = "525";

        public const string COUNTRY_KR = "kr";
        public const string COUNTRY_US = "us";
        public const string COUNTRY_JP = "jp";
        public const string COUNTRY_CN = "cn";
        public const string COUNTRY_HK = "hk";
        public const string COUNTRY_TW = "tw";
        public const string COUNTRY_MC = "mo";
        public const string COUNTRY_FR = "fr";
        public const string COUNTRY_RU = "ru";
        public const string COUNTRY_PT = "pt";
        public const string COUNTRY_DE = "de";
        public const string COUNTRY_ES = "es";
        public const string COUNTRY_PH = "ph";
        public const string COUNTRY_TH = "th";
        public const string COUNTRY_VN = "vn";
        public const string COUNTRY_SG = "sg";
        public const string COUNTRY_MY = "my";
        public const string COUNTRY_ID = "id";

        public const string CURRENCY_IDR = "idr";
        public const string CURRENCY_MYR = "myr";
        public const string CURRENCY_THB = "thb";
        public const string CURRENCY_VND = "vnd";
        public const string CURRENCY_PHP = "php";
        /// <summary>
        /// Unlike the other currency codes this value is upper case, and C# string equality is
        /// case-sensitive by default, so callers must match it exactly.
        /// </summary>
        public const string CURRENCY_RUB = "RUB";

        /// <summary>
        /// XmlText makes the key serialize as the element's text content, so a serialized Locale is
        /// just its key string.
        /// </summary>
        [XmlTextAttribute]
        public string keyString;

        /// <summary>
        /// Process-wide caches shared by every caller. CurrentCountry and CurrentLanguage fill them
        /// on first use, and nothing here clears them.
        /// </summary>
        private static string country;
        private static string language;

        /// <summary>
        /// Both constructors are private, so outside code creates instances through the implicit
        /// conversion from string.
        /// </summary>
        Locale()
        {
        }

        Locale(string _keyString)
        {
            keyString = _keyString;
        }

        /// <summary>
        /// A null keyString makes the dictionary lookup throw. A missing key comes back unchanged
        /// as the displayed text.
        /// </summary>
        public string Localize()
        {
            string localizedValue = SingletonMonoBehaviour<LocaleManager>.Instance.Get(keyString);
            // Turns the two-character sequence backslash-n stored in translation text into a real
            // newline, e.g. the characters A, \, n, B become "A" newline "B".
            localizedValue = localizedValue.Replace(@"\n", "\n");
            return localizedValue;
        }

        public static string Localize(string keyStr)
        {
            string localizedValue = SingletonMonoBehaviour<LocaleManager>.Instance.Get(keyStr);
            localizedValue = localizedValue.Replace(@"\n", "\n");
            return localizedValue;
        }

        /// <summary>
        /// Asks the Java GetMCC method, passing the current activity. The value is cached only when
        /// non-empty, so an empty result repeats the Java call on the next request.
        /// </summary>
        public static string CurrentCountry()
        {
            if (string.IsNullOrEmpty(country))
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    AndroidJavaClass m = new AndroidJavaClass("com.fenberix.kritikamobile.AndroidMCC");
                    country = m.CallStatic<string>("GetMCC", jo);
                }
            }

            // A null from Java becomes empty so that ToLower cannot throw; an empty value does not
            // count as cached.
            if (country == null)
                country = string.Empty;

            return country.ToLower();
        }

        /// <summary>
        /// Takes the default Java locale's language. Chinese is split by the full locale string:
        /// "zh_CN" yields "zh", and any other zh locale (e.g. "zh_TW") yields "tw". A value missing
        /// from LANGUAGE_NAME returns "en", but the field keeps the raw value.
        /// </summary>
        public static string CurrentLanguage()
        {
            if (string.IsNullOrEmpty(language))
            {
                // If a Java call below throws, the exception propagates while the field keeps
                // "ko", so later calls skip detection.
                language = "ko";
                using (var aj = new AndroidJavaClass("java/util/Locale"))
                using (var jo = aj.CallStatic<AndroidJavaObject>("getDefault"))
                {
                    language = jo.Call<string>("getLanguage");
                    if (language == "zh")
                    {
                        language = jo.Call<string>("toString");
                        if(language.Contains("zh_CN"))
                        {
                            language = "zh";
                        } else
                        {
                            language = Locale.COUNTRY_TW;
                        }
                        
                    }
                }
            }

            bool isSupport = false;
            // Equals is ordinal and the language is lowercased first, so entries in LANGUAGE_NAME
            // must be lower case to match.
            foreach (string value in StaticdataConstants.LANGUAGE_NAME)
            {
                if (value.Equals(language.ToLower()))
                {
                    isSupport = true;
                    break;
                }
            }
            return isSupport ? language.ToLower() : "en";
        }

        /// <summary>
        /// LocaleManager.Load sets this to null when no bundled asset was found, in which case
        /// ToLower throws.
        /// </summary>
        public static string CurrentServiceLanguage()
        {
            return SingletonMonoBehaviour<LocaleManager>.Instance.currentServiceLocale.ToLower();
        }

        /// <summary>
        /// The long is widened to double, so values above 2^53 can be rounded before formatting.
        /// </summary>
        public static string GetFormattedNumber(long number)
        {
            return GetFormattedNumber((double)number, "N0");
        }

        public static string GetFormattedNumber(double number, string format)
        {
            // Reads the cached field rather than calling CurrentLanguage, so before detection runs
            // the field is null and this branch is skipped. For "pt", .NET pt-BR formatting is
            // used, e.g. 1234567 with "N0" gives "1.234.567".
            if (language == COUNTRY_PT)
            {
                var culture = new CultureInfo("pt-BR");
                return number.ToString(format, culture.NumberFormat);
            }

            // Otherwise Java's default-locale NumberFormat is used, and the format string matters
            // only when it is exactly "N". With at most two fraction digits, 1234.5 gives
            // "1,234.5" in a US locale, while "N" forces two digits and gives "1,234.50".
            using (var cls = new AndroidJavaClass("java.text.NumberFormat"))
            using (var numberFormat = cls.CallStatic<AndroidJavaObject>("getInstance"))
            {
                numberFormat.Call("setMaximumFractionDigits", 2);
                if(format == "N")                    
                {
                    numberFormat.Call("setMinimumFractionDigits", 2);
                }    
                return numberFormat.Call<string>("format", number);
            }
        }

        /// <summary>
        /// Lets fields of type Locale be assigned a key string directly.
        /// </summary>
        public static implicit operator Locale(string s)
        {
            return new Locale(s);
        }

        /// <summary>
        /// Translation happens at each conversion, so the result reflects whichever dictionary
        /// LocaleManager holds at that moment. A null Locale throws here.
        /// </summary>
        public static implicit operator string(Locale l)
        {
            return l.Localize();
        }
    }
}
