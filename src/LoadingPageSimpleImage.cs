/*
 * On Awake, picks one resource path at random from images and loads it as the texture's main
 * texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingPageSimpleImage : MonoBehaviour
{
	private void Awake()
	{
		int index = UnityEngine.Random.Range(0, this.images.Count);
		this.texture.mainTexture = (Resources.Load(this.images[index]) as Texture);
	}

	public List<string> images;

	public UITexture texture;
}
