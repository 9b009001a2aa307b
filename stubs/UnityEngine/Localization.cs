// Stand-in for Unity's Localization package: the available locales, the selected one and an
// initialisation that is complete at once. The start adds the locales.
using System.Collections.Generic;

namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        public static Locale CreateLocale(string code) => new Locale { name = code };
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    public class LocalizationSettings : ScriptableObject
    {
        static Locale selected;
        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();
        public static AsyncOperation InitializationOperation => new AsyncOperation();

        /// <summary>The first available locale until another is selected.</summary>
        public static Locale SelectedLocale
        {
            get => selected ?? (AvailableLocales.Locales.Count > 0 ? AvailableLocales.Locales[0] : null);
            set => selected = value;
        }
    }
}

namespace UnityEngine.Localization.Components
{
    // UIManager imports this namespace and uses none of its components.
    internal static class LocalizeComponents { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>As in Unity, the scene is loaded once the current frame's callbacks have run.</summary>
        public static void LoadScene(string sceneName) => Player.RequestLoad(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Player.activeScene };
    }
}
