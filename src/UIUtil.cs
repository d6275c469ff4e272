/*
 * Builds an opaque Color from channel values from 0 to 255, so 255 maps to 1.
 */
using UnityEngine;


public class UIUtil {
	
	
	
	
	
	
	
	
	
	
	
	
	
	public static Color GetColor(float r , float g , float b)
	{
		return new Color (r/255f , g/255f , b/255f);
	}
}
