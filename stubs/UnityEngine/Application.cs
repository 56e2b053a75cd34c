// Stand-in for the engine: Application, SystemLanguage, Debug and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }
        public static List<string> openedURLs = new List<string>();

        public static SystemLanguage systemLanguage
        {
            get
            {
                string word = CultureInfo.CurrentUICulture.EnglishName.Split(' ', '(', '-')[0];
                return Enum.TryParse(word, out SystemLanguage lang) && Enum.IsDefined(lang) && lang != SystemLanguage.Unknown
                    ? lang : SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only prints the address and records it in openedURLs. Unity opens it in the browser or
        /// in the app that handles it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
            openedURLs.Add(url);
        }
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogError(object message) => Console.Error.WriteLine(Text(message));
        /// <summary>
        /// Empty body, so nothing is drawn. In Unity this draws a line in the scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
