/*
 * Rewrites the attached UILabel's text as a localized formatted number on Start and on every later
 * enable. The first run with an empty value copies the label text into value, so later runs
 * reformat that stored value rather than the current text. Text that fails long parsing becomes 0.
 */
using UnityEngine;

using Locale;

[RequireComponent(typeof(UIWidget))]
public class NumberFormatLabel : MonoBehaviour {
  public string value;
  private bool mStarted = false;

  private void OnEnable() {
    // Unity calls OnEnable before Start, so this guard keeps the first activation from formatting
    // twice.
    if (mStarted) Do();
  }

  private void Start() {
    mStarted = true;
    Do();
  }

  public void Do() {
    var widget = GetComponent<UIWidget>();
    var label = widget as UILabel;

    if (string.IsNullOrEmpty(value) && label != null) {
      value = label.text;
    }

    var number = (string.IsNullOrEmpty(value)) ? string.Empty : Locale.Locale.GetFormattedNumber(GetStringToInt(value));

    if (label != null) label.text = number;
  }

  private long GetStringToInt(string str) {
    long parsed = 0;
    long.TryParse(str, out parsed);
    return parsed;
  }
}
