/*
 * Shows one changelog line: Prepare writes the given string into the Text assigned in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Update
{
    public class ChangelogEntryTextComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _text;

        public void Prepare(string text)
        {
            this._text.text = text;
        }
    }
}
