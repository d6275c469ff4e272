using UnityEngine;
using System.Xml.Serialization;


namespace StaticData
{
	[XmlRoot("SoundRuntimeEffect")]
	[System.Serializable]
	public class SoundRuntimeEffect : IStaticData
	{
		public string DefaultEffectPath;
		public string CriticalEffectPath;
		public float Volume;
		public float StartTime;
		/// <summary>
		/// Defaults to float.MaxValue so the sound has no end time unless the data sets one.
		/// </summary>
		public float EndTime = float.MaxValue;

		public SoundRuntimeEffect()
		{

		}

		public override void Postprocess()
		{

		}
	}

	[System.Serializable]
	public class VisualEffect : IStaticData
	{
		public string Path;
		public float StartTime;
		public float PlayTime;

		public string BoneNameToAttach;
		public bool StayInFirstPlace;
		public bool IsLocalOffsetPosition;		// If this value is true, PositionOffset will be calculated like that. localPosition = boneParentGO.transform.localPosition + positionOffset;
		/// <summary>
		/// Freeze values apply only when StayInFirstPlace is true. They use no bone parent, so
		/// shared effects can use them.
		/// </summary>
		public bool IsFreezePositionLocal;		// !!!!Caution!!!! This value can be work correctly only when StayInFirstPlace value was true;

		public Vector3Data PositionOffset = new Vector3Data();
		public Vector3Data RotationOffset = new Vector3Data();

		public Vector3Data FreezePosition = new Vector3Data(); // StayInFirstPlace만 되는 것으니까 BoneParentGO를 안잡아도됨(첫번째로 실행된 캐릭터의 본 트랜스폼을 찾을텐데 공용이펙트는 찾을 수가없다)
		public Vector3Data FreezeRotation = new Vector3Data(); // StayInFirstPlace만 되는 것으니까 BoneParentGO를 안잡아도됨(첫번째로 실행된 캐릭터의 본 트랜스폼을 찾을텐데 공용이펙트는 찾을 수가없다)

		public VisualEffect()
		{
		}

		public override void Postprocess()
		{
		}
	}
}
