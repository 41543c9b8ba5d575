// Stand-in for the Unity engine's services the game's scripts use: PlayerPrefs (in memory),
// JsonUtility (public fields, through System.Text.Json), Resources (files beside the program in
// Resources/), Application (Quit and OpenURL are recorded and printed), QualitySettings, Debug
// and the Social API whose backend a platform (Google Play Games here) activates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() { prefs.Clear(); }

        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields makes public fields serialize, but System.Text.Json also writes and reads
        /// public properties, which Unity's JsonUtility skips.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    /// <summary>Text assets are Resources/&lt;name&gt;.json and sprites Resources/&lt;name&gt;.png; null when absent.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".json")) {
                return (T)(Object)new TextAsset(File.ReadAllText(file + ".json")) { name = path };
            }
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) {
                // The sprite carries only its name: the file's existence is checked, but no image
                // data is read from it.
                return (T)(Object)new Sprite { name = path };
            }
            return null;
        }
    }

    public static class Application
    {
        public static bool quitRequested { get; private set; }
        public static string lastOpenedURL { get; private set; }

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("[Application] Quit");
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("[Application] OpenURL " + url);
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}
