/*
 * Static wrappers around static Java methods on the app's custom player activity. They return a
 * storage figure in MB, summed from the external and internal values, and the device's elapsed
 * realtime in raw units or in seconds. ShowStoreReview has an empty body.
 */
using UnityEngine;


public class ScramblePlugin
{
	public static int GetStorageMemoryMB()
	{
		int memoryMB = 0;
		memoryMB = GetAndroidStorageMemoryMB();
		return memoryMB;
	}

	public static void ShowStoreReview()
	{
	}


	private static int GetAndroidStorageMemoryMB()
	{
		int memoryMB = 0;

		AndroidJavaClass cls_UnityPlayerActivity = new AndroidJavaClass( "com.norberex.scramblejavaplugin.ScrambleCustomUnityPlayerActivity" );
		using( cls_UnityPlayerActivity )
		{			
			// The two Java results are added, so the returned value is external plus internal.
			memoryMB += cls_UnityPlayerActivity.CallStatic<int>("GetExternalStorageMemoryMB" );
			memoryMB += cls_UnityPlayerActivity.CallStatic<int>("GetInternalStorageMemoryMB" );
		}

		return memoryMB;
	}

	private static long GetAndroidElapsedRealtime(){
		AndroidJavaClass cls_UnityPlayerActivity = new AndroidJavaClass( "com.norberex.scramblejavaplugin.ScrambleCustomUnityPlayerActivity" );
		using( cls_UnityPlayerActivity )
		{			
			return cls_UnityPlayerActivity.CallStatic<long>("GetElapsedRealtime") ;
		}
	}

	public static long GetElapsedRealtime(){
		long ret = GetAndroidElapsedRealtime();
		return ret;
	}

	public static float GetElapsedRealtimeSecond(){
		// Treats the Java value as milliseconds, so 90500 becomes 90.5 s. As a float, large
		// uptimes lose sub-second precision.
		float ret = GetAndroidElapsedRealtime() * 0.001f;
		return ret;
	}
}
