/*
 * Copies any enumerable into a new array by way of a List.
 */
using System.Collections.Generic;

public static class DB
{
	public static T[] ConvertToArray<T>(IEnumerable<T> list)
	{
		return new List<T>(list).ToArray();
	}
}
