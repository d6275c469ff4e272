/*
 * Holds the list of FriendMaxData rows, which starts out empty on construction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace StaticData
{
	[Serializable]
	public class FriendData
	{	
		// methods
		public FriendData()
		{

		}

		// attributes
		public List<FriendMaxData> FriendMaxDataList= new List<FriendMaxData>();
	}
}
