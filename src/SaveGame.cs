/*
 * The quick save: for each object of the level's scene, what its scripts hold in fields that may
 * be saved, and the hero's transform. A field may be saved when the formatter can write it:
 * primitives, enums, strings, the types SaveLoad has surrogates for, lists and arrays of them, and
 * [Serializable] types made of them; [NonSerialized] fields stay out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class SaveGame
{
	public string savegameName = "QuickSave";

	/// <summary>
	/// Keyed by object path, script type and its index among scripts of that type.
	/// </summary>
	public Dictionary<string, Dictionary<string, object>> components = new Dictionary<string, Dictionary<string, object>>();

	public Vector3 heroPosition;
	public Quaternion heroRotation;
	public Vector3 heroScale;

	const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	static readonly Type[] surrogateTypes = { typeof(Vector3), typeof(Quaternion), typeof(Color), typeof(Texture2D), typeof(GameObject), typeof(Transform) };

	public void Capture(IEnumerable<GameObject> roots, Transform hero)
	{
		foreach (var pair in Scripts(roots))
		{
			var fields = new Dictionary<string, object>();
			foreach (FieldInfo field in SavedFields(pair.Value.GetType()))
			{
				fields[field.DeclaringType.Name + "." + field.Name] = field.GetValue(pair.Value);
			}
			components[pair.Key] = fields;
		}

		heroPosition = hero.position;
		heroRotation = hero.rotation;
		heroScale = hero.localScale;
	}

	public void Restore(IEnumerable<GameObject> roots, Transform hero)
	{
		foreach (var pair in Scripts(roots))
		{
			Dictionary<string, object> fields;
			if (!components.TryGetValue(pair.Key, out fields)) continue;
			foreach (FieldInfo field in SavedFields(pair.Value.GetType()))
			{
				object value;
				if (fields.TryGetValue(field.DeclaringType.Name + "." + field.Name, out value)) field.SetValue(pair.Value, value);
			}
		}

		hero.position = heroPosition;
		hero.rotation = heroRotation;
		hero.localScale = heroScale;
	}

	static IEnumerable<KeyValuePair<string, MonoBehaviour>> Scripts(IEnumerable<GameObject> roots)
	{
		foreach (var root in roots)
		{
			foreach (var script in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				string path = script.name;
				for (Transform t = script.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
				var same = script.GetComponents<MonoBehaviour>().Where(s => s.GetType() == script.GetType()).ToList();
				yield return new KeyValuePair<string, MonoBehaviour>(path + ":" + script.GetType().FullName + ":" + same.IndexOf(script), script);
			}
		}
	}

	static IEnumerable<FieldInfo> SavedFields(Type type)
	{
		for (Type t = type; t != null && t.Assembly == typeof(SaveGame).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(InstanceFields))
			{
				if (!field.IsNotSerialized && MayBeSaved(field.FieldType, 0)) yield return field;
			}
		}
	}

	static bool MayBeSaved(Type type, int depth)
	{
		if (type.IsPrimitive || type.IsEnum || type == typeof(string) || surrogateTypes.Contains(type)) return true;
		if (depth > 4 || typeof(UnityEngine.Object).IsAssignableFrom(type) || !type.IsSerializable) return false;
		if (type.IsArray) return MayBeSaved(type.GetElementType(), depth + 1);
		if (type.IsGenericType && type.GetGenericArguments().Any(a => !MayBeSaved(a, depth + 1))) return false;
		return type.IsGenericType || type.GetFields(InstanceFields).All(f => f.IsNotSerialized || MayBeSaved(f.FieldType, depth + 1));
	}
}
