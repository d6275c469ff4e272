/*
 * Holds a color for a material-color state, loaded from the XML element Color, and builds
 * Stage.State.SetMaterialColor from it. The binary form stores the base fields, then the r, g, b
 * and a components one at a time.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System;

using Stage.State;

namespace StaticData
{
	[Serializable]
	public class SetMaterialColor : StateBase
	{
		[XmlElement("Color")] public ColorData MaterialColor = new ColorData();

		public SetMaterialColor() : base ()
		{
		}
		
		public override IState CreateIState(GameObject gameObject, string actionId)
		{
			return new Stage.State.SetMaterialColor(gameObject, actionId, this);
		}
		
		public new static void Serialize(DataStream.StaticDataStream stream, StateBase _state)
		{
			SetMaterialColor state = _state as SetMaterialColor;
			StateBase.Serialize(stream, state);
			stream.Write(state.MaterialColor.r);
			stream.Write(state.MaterialColor.g);
			stream.Write(state.MaterialColor.b);
			stream.Write(state.MaterialColor.a);
		}
		
		public new static StateBase Deserialize(DataStream.StaticDataStream stream)
		{
			SetMaterialColor state = new SetMaterialColor();
			StateBase.Deserialize(stream, state);
			// Components are read into the MaterialColor instance created by the field
			// initializer, in the same r, g, b, a order that Serialize used.
			stream.Read(ref state.MaterialColor.r);
			stream.Read(ref state.MaterialColor.g);
			stream.Read(ref state.MaterialColor.b);
			stream.Read(ref state.MaterialColor.a);
			return state;
		}
	}
}
