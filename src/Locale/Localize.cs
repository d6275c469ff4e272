/*
 * Sets the text of each UILabel on its GameObject from a localization key, on Start and on every
 * later enable. An empty key is taken from the label's current text, so the key can be typed into
 * the label itself. With parameters, the translated text is used as a format string whose
 * arguments are themselves translated keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Locale
{
    [RequireComponent(typeof(UIWidget))]
    public class Localize : MonoBehaviour
    {
        public string key;
        public List<string> param;

        /// <summary>
        /// OnEnable runs before Start on first activation, so this flag delays the first
        /// localization to Start. Later re-enables refresh the text.
        /// </summary>
        bool mStarted;

        private void OnEnable ()
        {
            if (mStarted)
                Do();
        }

        private void Start ()
        {
            mStarted = true;
            Do();
        }

	    public void Do ()
        {
            UIWidget[] widgets = GetComponents<UIWidget>();
		
		    foreach (UIWidget widget in widgets)
            {
			    UILabel lbl = widget as UILabel;
			
			    // The key is captured from the label only while empty. Afterwards the translated
			    // label text is never reused as a key.
			    if (string.IsNullOrEmpty(key) && lbl != null)
                    key = lbl.text;

                // With parameters, e.g. text "{0} wins" and a param key translated to "Knight",
                // the result is "Knight wins".
                string val = string.IsNullOrEmpty(key) ? 
                    string.Empty :
                    (param.IsNullOrEmpty() ?
                    LocaleManager.Instance.Get(key) : string.Format(LocaleManager.Instance.Get(key), GetLocalizedString(param.ToArray())));

                val = val.Replace(@"\n", "\n");

                if (lbl != null)
                {
                    lbl.text = val;

                    // If this is an input field, also set the default text
                    UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
                    if (input != null && input.label == lbl) input.defaultText = val;
                }
            }
	    }

        /// <summary>
        /// Overwrites the array it is given. Do passes a ToArray copy, so the param list keeps its
        /// keys.
        /// </summary>
        string[] GetLocalizedString(string[] param)
        {
            for (int i = 0; i < param.Length; i++)
            {
                param[i] = LocaleManager.Instance.Get(param[i]);
            }
            return param;
        }
    }
}
