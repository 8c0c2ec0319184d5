// Stands in for UnityEngine.QualitySettings: holds the settings; nothing is rendered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
