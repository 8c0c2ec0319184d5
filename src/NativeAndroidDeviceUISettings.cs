/*
 * Builds an Android system UI visibility bit mask and passes it to a static Java method on the
 * app's custom player activity. The mask depends on the SDK level, which is read from
 * android.os.Build.VERSION on every call.
 */
using UnityEngine;

public class NativeAndroidDeviceUISettings
{
	//Visibility
	private const int VIEW_SYSTEM_UI_FLAG_VISIBLE = 0;
	private const int VIEW_SYSTEM_UI_FLAG_LOW_PROFILE = 1;
	private const int VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;
	private const int VIEW_SYSTEM_UI_FLAG_FULLSCREEN = 4;
	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;
	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;
	private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;
	private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE = 2048;
	private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;

	private static bool TransParent = false;

	//Window Flag
	private static int WINDOW_FLAG_FULLSCREEN = 0x400;			// 1024
	private static int WINDOW_FLAG_FORCE_NOT_FULLSCREEN = 0x800;// 2048
	private static int WINDOW_FLAG_LAYOUT_IN_SCREEN = 0x100;	// 256
	private static int WINDOW_FLAG_TRANSLUCENT_STATUS = 0x04000000;	// 67108864
	private static int WINDOW_FLAG_TRANSLUCENT_NAVIGATION = 0x08000000;	// 134217728
	/// <summary>
	/// 0x80000000 is larger than int.MaxValue, so the cast needs unchecked, and it wraps to
	/// int.MinValue.
	/// </summary>
	private static int WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS = unchecked((int)0x80000000);	// (int)2147483648

	//Android 4.4以下で使える定数
	private static int DefaultAndroidUIFlag = VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION;
	//Android 4.4(Kitkat)以上で使える定数
	private static int DefaultOver19VersionAndroidUIFlag = VIEW_SYSTEM_UI_FLAG_FULLSCREEN | VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION | VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION | VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY;

	//Android 5.0(Lollipop)以上で半透明を使うときはFlag使うことで対処可能

	public static void SetSystemUiVisibility ()
	{
		if(Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}
		int flg = DefaultAndroidUIFlag;

		using (AndroidJavaClass version = new AndroidJavaClass ("android.os.Build$VERSION")) {
			var sdkInt = version.GetStatic<int>("SDK_INT");
			// The test is strictly greater than 19, so SDK 19 keeps the basic mask (2). From SDK
			// 20 on, the mask is 4|2|512|4096 = 4614.
			if(sdkInt > 19)
				flg = DefaultOver19VersionAndroidUIFlag;
		}

		// TransParent starts false and nothing in this class changes it, so as the code stands
		// this bit is never added.
		if (TransParent) {
			flg |= WINDOW_FLAG_TRANSLUCENT_NAVIGATION;
		}

		// The using block releases the JNI class reference once the call returns.
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass ("com.norberex.scramblejavaplugin.ScrambleCustomUnityPlayerActivity")) {
			cls_UnityPlayer.CallStatic ("SetSystemUIVisibility", flg);
		}
	}
}
