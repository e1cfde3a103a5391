// Stand-in for GameToolkit Localization's LocalizedText (GameToolkit.Localization): a text asset.
using UnityEngine;

namespace GameToolkit.Localization
{
    /// <summary>
    /// Text asset; Value is the text in the current language.
    /// </summary>
    public class LocalizedText : ScriptableObject
    {
        public string Value;
    }
}
