// Stand-in for the Unity engine: QualitySettings, Unity's default levels; the values are kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_Level = 3;

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // Only the level is stored: unlike Unity, where a new level brings its own settings,
            // antiAliasing, vSyncCount and the rest keep their values, and applyExpensiveChanges
            // is ignored.
            s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
        }
    }
}
