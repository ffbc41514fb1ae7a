/*
 * Converts between JSON text and objects, using LitJson for lists and Unity's JsonUtility for
 * single objects, so the two paths may serialize the same type differently.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public static class ServerUtils
{
	public static List<T> JsonToList<T>(string jsonArray)
	{
		List<T> dataList = new List<T>();

		// The text is parsed as an array of T, and its elements are then copied into the list in
		// order.
		T[] data = JsonMapper.ToObject<T[]> (jsonArray);
		foreach (var item in data) 
		{
			dataList.Add (item);
		}

		return dataList;
	}

    public static string ListToJson<T>(List<T> list)
    {
        return JsonMapper.ToJson(list);
    }

	public static string ToJson<T>( T dataObject)
	{
		return JsonUtility.ToJson (dataObject);
	}

	public static T FromJon<T>(string jsonString)
	{
		return JsonUtility.FromJson<T> (jsonString);
	}
}
