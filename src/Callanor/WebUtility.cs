/*
 * Percent-encodes and decodes strings through Uri's data-string methods; for example, "a b&c"
 * becomes "a%20b%26c" and decodes back.
 */
using System;
using GameFramework;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public static class WebUtility
    {
        public static string EscapeString(string stringToEscape)
        {
            return Uri.EscapeDataString(stringToEscape);
        }

        public static string UnescapeString(string stringToUnescape)
        {
            return Uri.UnescapeDataString(stringToUnescape);
        }
    }
}
