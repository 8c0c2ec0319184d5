/*
 * Game-side quality control that scales the device's native resolution and picks a target frame
 * rate for each QualityList level. It notifies listeners after each change and can double the
 * frame rate for a while. InitializeQualitySettings must capture the native screen size before
 * ChangeQualitySetting runs. Otherwise the native sizes are still zero and the requested
 * resolution is 0×0. The engine's own class is named in full inside, because this class has the
 * same name.
 */
using UnityEngine;

public class QualitySettings {
    public class QualityResolutionList
    {
        /// <summary>
        /// The private constructor leaves this class as a holder of static values only.
        /// </summary>
        private QualityResolutionList() { }

        static public int CurrentSettingFPS = 30;

        static public float HighestResoluion = 1f;
        static public float HighResoluion = 0.9f;
        static public float MiddleResoluion = 0.85f;
        static public float LowResoluion = 0.85f;
        static public float LowestResoluion = 0.75f;

        static public float HighestWebview = 1f;
        static public float HighWebview = 0.95f;
        static public float MiddleWebview = 0.925f;
        static public float LowWebview = 0.925f;
        static public float LowestWebview = 0.875f;
    }

    public enum QualityList
    {
        LOWEST = 1,
        LOW,
        MIDDLE,
        HIGH,
        HIGHEST
    }

    public static System.Action<QualityList> OnQualitySettingChanged;

    static int CurrentSettingFPS = 30;

    static public int DeviceNativeResolutionHeight { get; private set; }
    static public int DeviceNativeResolutionWidth { get; private set; }
    static public float DisplayResolutionScale { get; private set; }

    static public void InitializeQualitySettings()
    {
        DeviceNativeResolutionHeight = Screen.height;
        DeviceNativeResolutionWidth = Screen.width;
    }

    static public bool UseFXAA { get; private set; }

    static public void ChangeQualitySetting(QualityList _quality)
    {
        // Every level first clears FXAA and frame-buffer anti-aliasing; only HIGHEST turns FXAA
        // back on.
        UseFXAA = false;
        //フレームバッファのアンチエイリアシングを無効
        UnityEngine.QualitySettings.antiAliasing = 0;
        if (_quality == QualityList.LOWEST)
        {
            SetResolutionAndFPS(QualityResolutionList.LowestResoluion, 30);
        }
        else if (_quality == QualityList.LOW)
        {
            SetResolutionAndFPS(QualityResolutionList.LowResoluion, 30);
        }
        else if (_quality == QualityList.MIDDLE)
        {
            SetResolutionAndFPS(QualityResolutionList.MiddleResoluion, 30);
        }
        else if (_quality == QualityList.HIGH)
        {
            SetResolutionAndFPS(QualityResolutionList.HighResoluion, 60);
        }
        else if (_quality == QualityList.HIGHEST)
        {
            UseFXAA = true;
            SetResolutionAndFPS(QualityResolutionList.HighestResoluion, 60);
        }

        // Listeners are told after the resolution and frame rate have been applied.
        if(OnQualitySettingChanged != null)
        {
            OnQualitySettingChanged(_quality);
        }
    }

    private static void SetResolutionAndFPS(float _resoluionScale, int _fps)
    {
        //２で割り切れない数値を倍数にして渡すとエラーが吐かれるため
        DisplayResolutionScale = _resoluionScale;
        // This is kept so that EndFPSBoost can return to the level's rate after a boost.
        CurrentSettingFPS = _fps;
        // Rounds and then drops to the nearest even number: a native width of 1125 at scale 1
        // gives 1124.
        var width  = Mathf.RoundToInt(DeviceNativeResolutionWidth  * _resoluionScale) / 2 * 2;
        var height = Mathf.RoundToInt(DeviceNativeResolutionHeight * _resoluionScale) / 2 * 2;
        Screen.SetResolution(width, height, true, _fps);
        Application.targetFrameRate = _fps;
    }

    public static void StartFPSBoost()
    {
        // Doubles the level's rate, for example 30 to 60, or 60 to 120 on HIGH and HIGHEST.
        Application.targetFrameRate = CurrentSettingFPS * 2;
    }

    public static void EndFPSBoost()
    {
        Application.targetFrameRate = CurrentSettingFPS;
    }
}
