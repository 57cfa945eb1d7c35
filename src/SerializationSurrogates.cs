/*
 * Serialization surrogates for the engine types a save holds. Values are written field by field;
 * a GameObject or Transform is written as its path in the hierarchy and found again on load.
 */
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Writes a Vector3 as its three components under the names x, y and z. SetObjectData must read
/// them back under the same names.
/// </summary>
public class Vector3Surrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		Vector3 v = (Vector3)obj;
		info.AddValue("x", v.x);
		info.AddValue("y", v.y);
		info.AddValue("z", v.z);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		// The obj the formatter passes in is ignored, and the returned struct takes its place in
		// the object graph.
		return new Vector3(info.GetSingle("x"), info.GetSingle("y"), info.GetSingle("z"));
	}
}

public class QuaternionSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		Quaternion q = (Quaternion)obj;
		info.AddValue("x", q.x);
		info.AddValue("y", q.y);
		info.AddValue("z", q.z);
		// All four components are kept, so the rotation comes back exactly as written, not
		// renormalised.
		info.AddValue("w", q.w);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		return new Quaternion(info.GetSingle("x"), info.GetSingle("y"), info.GetSingle("z"), info.GetSingle("w"));
	}
}

public class ColorSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		Color c = (Color)obj;
		info.AddValue("r", c.r);
		info.AddValue("g", c.g);
		info.AddValue("b", c.b);
		info.AddValue("a", c.a);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		return new Color(info.GetSingle("r"), info.GetSingle("g"), info.GetSingle("b"), info.GetSingle("a"));
	}
}

public class Texture2DSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		Texture2D texture = (Texture2D)obj;
		// GetPixels needs a readable texture. The result is flattened to four floats per pixel, so
		// a 2x2 texture gives 4 colours and 16 floats.
		Color[] pixels = texture.GetPixels();
		float[] rgba = new float[pixels.Length * 4];
		for (int i = 0; i < pixels.Length; i++)
		{
			rgba[i * 4] = pixels[i].r;
			rgba[i * 4 + 1] = pixels[i].g;
			rgba[i * 4 + 2] = pixels[i].b;
			rgba[i * 4 + 3] = pixels[i].a;
		}
		info.AddValue("width", texture.width);
		info.AddValue("height", texture.height);
		info.AddValue("pixels", rgba);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		float[] rgba = (float[])info.GetValue("pixels", typeof(float[]));
		// Integer division by four rebuilds one Color from each r, g, b, a group, so 16 floats
		// give 4 pixels.
		Color[] pixels = new Color[rgba.Length / 4];
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = new Color(rgba[i * 4], rgba[i * 4 + 1], rgba[i * 4 + 2], rgba[i * 4 + 3]);
		}
		// Width and height come back as saved. Format and mipmaps come from the two-argument
		// constructor, not from the saved texture.
		Texture2D texture = new Texture2D(info.GetInt32("width"), info.GetInt32("height"));
		texture.SetPixels(pixels);
		return texture;
	}
}

public class GameObjectSurrogate : ISerializationSurrogate
{
	public static string PathOf(Transform t)
	{
		// Recurses up to the root, so child B of root A gives /A/B. Siblings with the same name
		// give the same path.
		return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// Inactive objects too, in the loaded level.
	/// </summary>
	public static GameObject FindByPath(string path)
	{
		// Drops the leading slash and splits at the first slash left, so /A/B/C gives A and B/C.
		string[] parts = path.Substring(1).Split(new[] { '/' }, 2);
		foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
		{
			// A root of another name yields null and the next root is tried. A single part means
			// the root itself. Otherwise Transform.Find looks below the root and also reaches
			// inactive children.
			Transform found = root.name != parts[0] ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
			if (found != null) return found.gameObject;
		}
		// This fallback runs when no root of the active scene matches, and GameObject.Find only
		// finds active objects.
		return GameObject.Find(path);
	}

	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		info.AddValue("path", PathOf(((GameObject)obj).transform));
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		return FindByPath(info.GetString("path"));
	}
}

public class TransformSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		info.AddValue("path", GameObjectSurrogate.PathOf((Transform)obj));
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		GameObject go = GameObjectSurrogate.FindByPath(info.GetString("path"));
		// A path that leads nowhere gives null rather than throwing.
		return go == null ? null : go.transform;
	}
}
