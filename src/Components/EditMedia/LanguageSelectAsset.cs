/*
 * ScriptableObject asset that holds the pickable languages, each with a code and a display name,
 * and is edited in the Unity inspector.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components.EditMedia
{
    [CreateAssetMenu(fileName = "LanguageSelect.asset", menuName = "LanguageSelect Asset")]
    public class LanguageSelectAsset: ScriptableObject
    {
        public LanguageSelect[] Languages;
    }

    [Serializable]
    public class LanguageSelect
    {
        public string Code;
        public string Name;
    }
}
