/*
 * Declares an empty class whose constructor takes no arguments and does nothing.
 */
using UnityEngine;
using System.Xml.Serialization;

public class EffectEditorManager
{
	public EffectEditorManager()
	{
	}
}
