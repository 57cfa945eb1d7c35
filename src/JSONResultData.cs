using System;
using UnityEngine;

/// <summary>
/// The shared items list as the items URL serves it: {"items": [{"bundle": ..., "type": 1, ...}]}.
/// </summary>
[Serializable]
public class JSONResultData
{
	public JSONItemData[] items;

	public static JSONResultData CreateFromJSON(string jsonString)
	{
		return JsonUtility.FromJson<JSONResultData>(jsonString);
	}
}

[Serializable]
public class JSONItemData
{
	public string bundle;
	public string title;
	public string subtitle;
	public string iconImage;
	public int type;
	public int sort;
	public string attr;
	public string appid;
}
