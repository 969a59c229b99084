/*
 * Limits input fields to signed decimal numbers by installing ValidateNumber as their
 * per-character validator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class InputFieldUtils {
    public static void ValidateNumber(params InputField[] fields)
    {
        foreach (var field in fields) {
            field.onValidateInput = ValidateNumber;
        }
    }

    /// <summary>
    /// Accepts digits, a single '.', a ',' turned into '.', and one '-' only at the start;
    /// returning '\0' rejects the character.
    /// </summary>
    public static char ValidateNumber(string input, int charIdx, char addedChar)
    {
        if (addedChar >= '0' && addedChar <= '9') {
            return addedChar;
        } else if (addedChar == '.' && !input.Contains(".")) {
            return addedChar;
        } else if (addedChar == ',' && !input.Contains(".")) {
            return '.';
        }
        else if (addedChar == '-' && charIdx == 0 && !input.Contains("-")) {
            return '-';
        }
        return '\0';
    }
}
