/*
 * Saves and restores the enabled state of ActiveZone children as two parallel lists keyed by
 * object name. OnSerialize fills them from the current children, and OnDeserialize, run at Start,
 * applies each value back to the child found by that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActiveZonesParent : MonoBehaviour
{

	public List<string> ActiveZone_Keys;
	public List<bool> ActiveZone_Values;
	// Use this for initialization
	void Start()
	{
		OnDeserialize();
	}

	void OnSerialize()
	{
		ActiveZone_Keys.Clear();
		ActiveZone_Values.Clear();
		var az = GetComponentsInChildren<ActiveZone>();
		foreach (var item in az)
		{
			ActiveZone_Keys.Add(item.gameObject.name);
			ActiveZone_Values.Add(item.IsEnabled);
		}
	}

	void OnDeserialize()
	{
		int i = 0;
		// Values are matched by position, so both lists must stay the same length and in the same
		// order.
		foreach (var item in ActiveZone_Keys)
		{
			var az = transform.Find(item).GetComponent<ActiveZone>();
			az.SetCollisionEnabled(ActiveZone_Values[i]);
			i++;
		}
	}

	void Update()
	{

	}
}
