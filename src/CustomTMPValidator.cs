/*
 * Validator asset for TextMeshPro input fields: a typed character is inserted only when the text
 * is shorter than 25 characters and the character is valid in a file name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;

[CreateAssetMenu(fileName = "Input Field Validator", menuName = "Input Field Validator")]
public class CustomTMPValidator : TMP_InputValidator
{ 
    public override char Validate(ref string text, ref int pos, char ch)
    {
        if(string.IsNullOrEmpty(text) == false)
        {
            if (text.Length >= 25)
            {
                // Returning the null character rejects the input; e.g. at 25 characters every
                // further character is refused.
                return '\x00';
            }
        }

        var invalidChars = new List<char>(Path.GetInvalidFileNameChars());
        if (invalidChars.Contains(ch) == false)
        {
            text = text.Insert(pos, ch.ToString());
            pos += 1;
            return ch;
        }
        else
        {
            return '\x00';
        }
    }
}
