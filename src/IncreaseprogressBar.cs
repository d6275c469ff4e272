/*
 * Drives an NGUI slider gauge with an optional label and light sprite. The OnSetGauege overloads
 * set the slider and text at once, either as a percent or as value/max, and record the shown value
 * in prevValue. OnUpdateGaugeValue animates instead: it compares the new target with prevValue and
 * starts a coroutine, by name, that steps the percent one unit at a time toward updateValue.
 * OnSetGaugeType and OnSetGaugeImage only swap sprites, and bossGaugeEffect shakes the bar and
 * tweens the light's width.
 */
using Locale;
using UnityEngine;
using System.Collections;
using System.Text;

public class IncreaseprogressBar : MonoBehaviour 
{
    public UILabel label;
    public UISlider slider;
    public UISprite sliderLight;

    private int startPercent;
    private int earnedPercent;
    private int currentPercent;

    /// <summary>
    /// Both start at 100, so the gauge is treated as full until a value is set.
    /// </summary>
    private long prevValue = 100;
    private int updateValue = 100;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnSetGaugeType(string _type)
    {
        UISprite gaugeBackSpr = gameObject.GetComponent<UISlider>().backgroundWidget.GetComponent<UISprite>();
        UISprite gaugeForeSpr = gameObject.GetComponent<UISlider>().foregroundWidget.GetComponent<UISprite>();
        if( _type == "Boss" )
        {
            // String and int concatenation gives the sprite name gauge_Boss1.
            gaugeForeSpr.spriteName = "gauge_Boss" + 1;
            gaugeBackSpr.spriteName = "bg_boss_gauge01";
            gaugeBackSpr.transform.localPosition = new Vector3(-45, 2);
        }
        else if( _type == "Champion" )
        {
            gaugeForeSpr.spriteName = "gauge_Champion";
            gaugeBackSpr.spriteName = "bg_middleboss_gauge01";
            gaugeBackSpr.transform.localPosition = new Vector3(-24, 0);
        }
        else
        {
            // The shared buffer is cleared before use, and its text is copied out with ToString
            // before anything else can reuse it.
            StringBuilder s = UIStringBuilder.Instance.buffer;
            s.Length = 0;
            s.Append("gauge_");
            s.Append(_type);
            gaugeForeSpr.spriteName = s.ToString();
            gaugeBackSpr.spriteName = "monstergauge_bg";
            gaugeBackSpr.transform.localPosition = Vector3.zero;
        }

        // MakePixelPerfect resizes each widget to its new sprite's native size.
        gaugeBackSpr.MakePixelPerfect();
        gaugeForeSpr.MakePixelPerfect();
    }

    public void OnSetGaugeImage(string imgPath)
    {
        UISprite gaugeForeSpr = gameObject.GetComponent<UISlider>().foregroundWidget.GetComponent<UISprite>();
        gaugeForeSpr.spriteName = imgPath;
    }

    public void OnInitGaugeValue(float _value)
    {
        OnSetGaugeValue(_value);

        // Negative values are clamped to 0 for the light only; 40 scales its x to 0.4.
        _value = _value <= 0f ? 0f : _value;
        sliderLight.gameObject.transform.localScale = new Vector3(_value / 100, sliderLight.gameObject.transform.localScale.y, sliderLight.gameObject.transform.localScale.z);
    }

    public void OnSetGaugeValue(float _value)
    {
        OnSetGauege((int)_value);
    }

    public void OnUpdateGaugeValue(float _value)
    {
        updateValue = (int)_value;

        // Equal values start nothing, and each direction uses its own coroutine.
        if (updateValue < prevValue)
        {
            StartDecreaseLevelPercent();
        }

        if (updateValue > prevValue)
        {
            StartIncreaseLevelPercent();
        }
    }

    public void OnSetGauege(int _value)
    {
        StringBuilder s = UIStringBuilder.Instance.buffer;
        s.Length = 0;
        s.Append(_value);
        s.Append("%");

        if (label != null)
        {
            label.text = s.ToString();
        }

        if (slider != null)
        {
            // 45 gives a slider value of 0.45.
            slider.value = _value / (float)100;
        }
        prevValue = _value;
    }

    /// <summary>
    /// The long overload serves the coroutines and the animation start, because prevValue is a
    /// long.
    /// </summary>
    private void OnSetGauege(long _value)
    {
        StringBuilder s = UIStringBuilder.Instance.buffer;
        s.Length = 0;
        s.Append(_value);
        s.Append("%");

        if (label != null)
        {
            label.text = s.ToString();
        }

        if (slider != null)
        {
            slider.value = _value / (float)100;
        }
        prevValue = _value;
    }

    public void OnSetGauege(int _value , int _max)
    {
        StringBuilder s = UIStringBuilder.Instance.buffer;
        s.Length = 0;
        s.Append(_value);
        s.Append("/");
        s.Append(_max);

        if (label != null)
        {
            label.text = s.ToString();
        }

        if (slider != null)
        {
            // 30 of 120 gives 0.25. Float division by a max of 0 yields infinity, or NaN when the
            // value is also 0.
            slider.value = _value / (float)_max;
        }
        // Stores the raw value, not a percent, although OnUpdateGaugeValue compares prevValue with
        // percents.
        prevValue = _value;
    }

    public void OnSetGauege(long _value , long _max)
    {
        OnSetGauege(_value, _max, false);
    }

    public void OnSetGauege(long _value, long _max, bool useNumberFormat)
    {
        StringBuilder s = UIStringBuilder.Instance.buffer;
        s.Length = 0;
        s.Append(useNumberFormat ? Locale.Locale.GetFormattedNumber(_value) : _value.ToString());
        s.Append("/");
        s.Append(useNumberFormat ? Locale.Locale.GetFormattedNumber(_max) : _max.ToString());

        if (label != null)
        {
            label.text = s.ToString();
        }

        if (slider != null)
        {
            slider.value = _value / (float)_max;
        }
        prevValue = _value;
    }

    public void bossGaugeEffect( float ratio )
    {
        if(ratio< 0f)
        {
            ratio = 0;
        }

        iTween.ShakePosition(gameObject, Vector3.one*0.05f, 0.1f);

        // Tweens the light's x scale to ratio over 0.5 seconds, so the ratio is a fraction of full
        // width.
        TweenScale.Begin( sliderLight.gameObject, 0.5f, new Vector3( ratio, 1 ) ); 
    }

    //---------------------------------------------------------------------------------
    //퍼센트 감소
    public void StartDecreaseLevelPercent()
    {
        OnSetGauege(prevValue);

        // A coroutine started by name can only be stopped by name, so this restarts the animation
        // instead of running two copies.
        StopCoroutine("decrease");
        StartCoroutine("decrease");
    }

    IEnumerator decrease()
    {
        // Inclusive on both ends: going from 80 to 75 shows 80, 79, 78, 77, 76 and 75. The tiny
        // wait means about one step per frame.
        for (long i = prevValue; i >= updateValue; i--)
        {
            yield return new WaitForSeconds(0.00033333333f);
            OnSetGauege(i);
            prevValue = i;
        }
    }

    //---------------------------------------------------------------------------------
    //퍼센트 증가
    public void StartIncreaseLevelPercent()
    {
        OnSetGauege(prevValue);

        StopCoroutine("increase");
        StartCoroutine("increase");
    }

    IEnumerator increase()
    {
        for (long i = prevValue; i <= updateValue; i++)
        {
            yield return new WaitForSeconds(0.00033333333f);
            OnSetGauege(i);
            prevValue = i;
        }
    }
}
