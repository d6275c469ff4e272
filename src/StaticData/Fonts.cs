/*
 * Holds a serializable list of FontData entries, which starts out empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	public class Fonts
	{	
		// methods
		public Fonts()
		{

		}

		// attributes
		public List<FontData> FontList = new List<FontData>();
	}
}
