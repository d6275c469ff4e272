/*
 * Fills a weapon info card from localized strings. Start picks one random index. For each assigned
 * label or sprite, it builds a key from UI.LoadingImage2.WeaponInfo, the index and a field suffix,
 * then localizes that key. The shared UIStringBuilder buffer is cleared before every key. The
 * localized grade is used twice: inside a second key for the grade label, and as a sprite name
 * suffix for iconGrade.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public class LoadingPageWeaponInfo : MonoBehaviour
{
	private void Start()
	{
		// The upper bound is exclusive, so index runs from 0 to MaxCont-1.
		int index = UnityEngine.Random.Range(0, this.MaxCont);
		System.Text.StringBuilder buffer = SingletonMonoBehaviour<UIStringBuilder>.Instance.buffer;
		// A separate builder is needed because the second key is built from the localized result
		// of the first, which comes from buffer.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if(this.label_name != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".Name");
			this.label_name.text = Locale.Locale.Localize(buffer.ToString());
		}
		if(this.label_grade != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".Grade");
			stringBuilder.Length = 0;
			// For index 2, the key UI.LoadingImage2.WeaponInfo2.Grade is localized, and its result
			// is prefixed with UI.ItemGrade. and localized again for the label text.
			stringBuilder.Append("UI.ItemGrade.");
			stringBuilder.Append(Locale.Locale.Localize(buffer.ToString()));
			this.label_grade.text = Locale.Locale.Localize(stringBuilder.ToString());
		}
		if(this.label_level != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".LimitLevel");
			this.label_level.text = Locale.Locale.Localize(buffer.ToString());
		}
		if(this.label_power != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".AttackPower");
			this.label_power.text = Locale.Locale.Localize(buffer.ToString());
		}
		if(this.label_enhance_power != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".EnhanceAttackPower");
			this.label_enhance_power.text = Locale.Locale.Localize(buffer.ToString());
		}
		if(this.icon != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".IconPath");
			this.icon.spriteName = Locale.Locale.Localize(buffer.ToString());
		}
		// Both icon and image take the same IconPath value as their sprite name.
		if(this.image != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".IconPath");
			this.image.spriteName = Locale.Locale.Localize(buffer.ToString());
		}
		if(this.iconGrade != null)
		{
			buffer.Length = 0;
			buffer.Append("UI.LoadingImage2.WeaponInfo");
			buffer.Append(index);
			buffer.Append(".Grade");
			stringBuilder.Length = 0;
			// Unlike the label, the sprite name is the prefix plus the localized grade, with no
			// second localization.
			stringBuilder.Append("itemgrade_");
			stringBuilder.Append(Locale.Locale.Localize(buffer.ToString()));
			this.iconGrade.spriteName = stringBuilder.ToString();
		}
		// For these three indices, the image is resized to its native pixel size, unrotated and
		// scaled to 1.2.
		if(index == 3 || index == 7 || index == 11)
		{
			this.image.MakePixelPerfect();
			this.image.gameObject.transform.localEulerAngles = new Vector3(0f,0f, 0f);
			this.image.gameObject.transform.localScale = new Vector3(1.2f,1.2f, 1.2f);
		}
	}

	public UILabel label_name;

	public UILabel label_grade;

	public UILabel label_level;

	public UILabel label_power;

	public UILabel label_enhance_power;

	public UISprite icon;

	public UISprite image;

	public UISprite iconGrade;

	public int MaxCont;
}
