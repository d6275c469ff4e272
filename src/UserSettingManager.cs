/*
 * Keeps the graphics quality tier and the feature flags and pool sizes derived from it. Init
 * restores the saved tier from PlayerPrefs, using High when the key is missing or holds an unknown
 * value, and applies it without saving. SetGraphicsQuality maps a tier onto every flag and pool
 * size and stores it only when asked to. The object survives scene loads, so one setting serves
 * every scene.
 */
using UnityEngine;

/// <summary>
/// 그래픽 품질 설정. 품질 단계에 따라 효과, 그림자, 배경 표시와 풀 크기를 정하고 PlayerPrefs에 남긴다.
/// </summary>
public class UserSettingManager : SingletonMonoBehaviour<UserSettingManager>
{
	public enum GraphicsQuality
	{
		Low,
		Medium,
		High,
	}

	private const string GraphicsQualityKey = "GraphicsQuality";

	public GraphicsQuality graphicsQuality = GraphicsQuality.High;

	public bool highQualShader = true;
	public bool showShadow = true;
	public bool showCharacterEffect = true;
	public bool showDestroyNPCEffect = true;
	public bool showBGEffect = true;
	public bool showDecoMesh = true;
	public bool showWater = true;
	public bool showNPCInOtherSector = true;
	public bool useLowQualityEffect = false;

	// 아바타 무기를 보여줄지 (품질과 무관)
	public bool showWeaponAvatar = true;

	public int visualEffectPoolSize = 5;
	public int damageUIPoolSize = 20;
	public int expGoldUIPoolSize = 10;

	public override void Init()
	{
		DontDestroyOnLoad(this.gameObject);

		GraphicsQuality saved = GraphicsQuality.High;
		if (PlayerPrefs.HasKey(GraphicsQualityKey))
		{
			int value = PlayerPrefs.GetInt(GraphicsQualityKey);
			// A stored int outside the enum's values (0 to 2) falls back to High.
			if (System.Enum.IsDefined(typeof(GraphicsQuality), value))
			{
				saved = (GraphicsQuality)value;
			}
		}
		SetGraphicsQuality(saved, false);
	}

	/// <summary>
	/// 품질 단계를 적용한다. save이면 다음 실행에도 쓰도록 저장한다.
	/// </summary>
	public void SetGraphicsQuality(GraphicsQuality quality, bool save)
	{
		graphicsQuality = quality;

		// High turns everything on. Medium keeps shadows, character and NPC destroy effects and
		// deco meshes, but drops high-quality shaders, background effects, water and NPCs in other
		// sectors. Low turns all of these off and switches on low-quality effects.
		bool high = quality == GraphicsQuality.High;
		bool notLow = quality != GraphicsQuality.Low;

		highQualShader = high;
		showShadow = notLow;
		showCharacterEffect = notLow;
		showDestroyNPCEffect = notLow;
		showBGEffect = high;
		showDecoMesh = notLow;
		showWater = high;
		showNPCInOtherSector = high;
		useLowQualityEffect = !notLow;

		// Pool sizes for High/Medium/Low: visual effects 5/3/1, damage labels 20/15/10, exp/gold
		// labels 10/8/5.
		visualEffectPoolSize = high ? 5 : (notLow ? 3 : 1);
		damageUIPoolSize = high ? 20 : (notLow ? 15 : 10);
		expGoldUIPoolSize = high ? 10 : (notLow ? 8 : 5);

		if (save)
		{
			// Stored as the enum's int, which Init reads back.
			PlayerPrefs.SetInt(GraphicsQualityKey, (int)quality);
			PlayerPrefs.Save();
		}
	}
}
