/*
 * Holds one ClassData.Status enhancement value for each item enhance level.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	public class ItemEnhanceTable
	{
		public List<ClassData.Status> EnhanceValuePerLevel;
	}
}
