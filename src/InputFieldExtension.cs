using UnityEngine;

public static class InputFieldExtension
{
    //make the input field withtout NewLine
    public static char ValidateNoNewLine(string text, int charIndex, char addedChar)
    {

        // Returning '\0' makes the InputField drop the character, so newlines, carriage returns
        // and tabs are never inserted.
        return '\n'.Equals(addedChar) || '\t'.Equals(addedChar) || '\r'.Equals(addedChar) ? '\0' : addedChar;
    }
}
