using UnityEngine;

/// <summary>
/// This script demonstrates how to adjust shader quality based on graphics quality settings.
/// </summary>

[AddComponentMenu("NGUI/Examples/Shader Quality")]
[ExecuteInEditMode]
public class ShaderQuality : MonoBehaviour
{
	int mCurrent = 600;

	void Update ()
	{
		// Quality level 0 gives max LOD 100 and level 5 gives 600.
		int val = (QualitySettings.GetQualityLevel() + 1) * 100;

		// The global is written only when the level changes, not every frame.
		if (mCurrent != val)
		{
			mCurrent = val;
			Shader.globalMaximumLOD = mCurrent;
		}
	}
}
