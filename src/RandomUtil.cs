/*
 * Draws distinct random items, either from an inclusive integer range or from a given list, using
 * one shared Random instance.
 */
using System;
using System.Collections.Generic;


public class RandomUtil  {
	
	private static readonly Random sharedRandom = new Random();
	
	
	public static List<int> PickRandomNumberInLinear(int from, int to, int count)
	{
		var list = new List<int>();
		// Both bounds are inclusive, so (1, 5, 2) picks two different values from 1 to 5.
		for (int i = from; i < to + 1; i++) {
			list.Add(i);
		}
		return PickRandomFromList(list, count);
	}
	
	
	public static List<int> PickRandomNumberInLinear(int from , int to , int count , int except )
	{
		var list = new List<int>();
		for (int i=from; i<to+1; i++) {
			if (i != except)
			list.Add(i);
		}
		return PickRandomFromList(list, count);
	}
	
	/// <summary>
	/// Each picked item is removed from the list passed in, so the caller's list comes back
	/// shorter. Asking for more items than the list holds returns all of them in random order.
	/// </summary>
	public static List<T> PickRandomFromList<T>(List<T> copy , int count)
	{
		if (copy == null) return null;
		int index = 0;
		Random random = sharedRandom;
		List<T> ret = new List<T>();
		for (int i=0; i<count; i++) {
			if (copy.Count == 0) break;
			index = random.Next(copy.Count);
			ret.Add(copy[index]);
			copy.RemoveAt(index);
		}
		return ret;
	}
	
	
	
	
	
}
