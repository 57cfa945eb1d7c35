// Stand-ins for the device side: the system share sheet (GeneralSharing), the bird flock asset's
// controller (LandingSpotController, reached only by SendMessage) and Android's Java bridge
// (AndroidJavaClass/Object) on a device where no other app is installed.
using System;
using UnityEngine;

public class GeneralSharing : MonoBehaviour
{
	public void ShareMessage(string message) { Engine.Write("GeneralSharing.ShareMessage: " + message); }
}

/// <summary>Keeps whether the flock sits or flies, and the speeds it was last given.</summary>
public class LandingSpotController : MonoBehaviour
{
	public bool landed = true;
	public float[] birdsSpeed = new float[0];

	public void ScareAll() { landed = false; }

	public void LandAll() { landed = true; }

	public void ResetBirdsSpeed(float[] times) { birdsSpeed = times; }
}

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		/// <summary>The activity hands out its package manager; the package manager knows no other app, so it has no launch intent; starting a missing intent fails.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "getPackageManager") return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			if (methodName == "getLaunchIntentForPackage") return default(T);
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "startActivity" && (args.Length == 0 || args[0] == null))
				throw new Exception("java.lang.NullPointerException: Attempt to start a null intent");
			Engine.Write("Android: " + className + "." + methodName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }
	}
}
