// Stand-in for the NGUI library: UIBasicSprite, UISprite, UIAtlas (sprite names and sizes only; no texture) and UITexture.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public Flip flip = Flip.Nothing;
	public bool invert = false;
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in spriteList) if (sd != null && sd.name == name) return sd;
		return null;
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }

	// Takes the size of the sprite as the atlas holds it.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sd = GetAtlasSprite();
		// Only Simple and Filled sprites are resized; NGUI also resizes sprites of other types
		// that have no border, and it adds the sprite's padding.
		if (sd != null && (type == Type.Simple || type == Type.Filled)) SetDimensions(sd.width, sd.height);
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null && (type == Type.Simple || type == Type.Filled)) SetDimensions(mainTexture.width, mainTexture.height);
	}
}
