// Stand-in for the Unity engine: the device and platform services (the device type, Handheld, the
// Java bridge) and the obsolete Types lookup, answered as this machine would.
using System;
using System.Reflection;

namespace UnityEngine
{
	public enum DeviceType { Desktop = 3 }

	// The device's own busy spinner.
	public static class Handheld
	{
		public static void StartActivityIndicator() { Host.Print("Handheld.StartActivityIndicator"); }
		public static void StopActivityIndicator() { Host.Print("Handheld.StopActivityIndicator"); }
	}

	public static class Types
	{
		// The type from the named assembly, or null.
		public static Type GetType(string typeName, string assemblyName)
		{
			try
			{
				return Assembly.Load(assemblyName).GetType(typeName);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

	// A Java class of the app's Android plugins. This machine has no Google Play services, so the
	// advertising-id class finds no id and no limit on ad tracking; other classes are not there.
	public sealed class AndroidJavaClass
	{
		const string GooglePlayServices = "com.elbera.marketing.GooglePlayServices";

		public AndroidJavaClass(string className)
		{
			if (className != GooglePlayServices) throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Call(methodName); }

		public T CallStatic<T>(string methodName, params object[] args) { return (T)Call(methodName); }

		// run() starts the id lookup, which finds no services.
		static object Call(string methodName)
		{
			switch (methodName)
			{
				case "run": return null;
				case "getAdId": return null;
				case "getAdLimitTracking": return false;
			}
			throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
		}
	}
}
