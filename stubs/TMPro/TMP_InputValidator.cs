// Stand-in for TMPro.TMP_InputValidator (TextMesh Pro): the custom character validator of a TMP_InputField.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_InputValidator : ScriptableObject
    {
        /// <summary>
        /// Inserts ch into text at pos (advancing pos) and returns it, or returns '\0' to reject.
        /// </summary>
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
