/*
 * Serializable row that pairs a Level with a Max value.
 */
using UnityEngine;
using System;

namespace StaticData
{
	[Serializable]
	
	public class FriendMaxData
	{	
		// methods
		public FriendMaxData()
		{

		}

		// attributes
		public int Level;
		public int Max;
	}
}
