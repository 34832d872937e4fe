/*
 * Builds composite format masks like {0:0.00} whose decimal count comes from the input string's
 * length.
 */
namespace Converter2010
{
    public static class DisplayFormatExtensions
    {
        public static string DisplayFormatPlusZero(string str)
        {
            var maskStr = "{0:0";

            // Strings over ten characters come back unchanged, not as a mask.
            if (str.Length > 10)
                return str;

            // Length 7 gives 7-5=2 decimals, {0:0.00}; length 4 or less gives {0:0}.
            for (var i = 0; i < str.Length - (str.Length < 6 ? 4 : 5); i++)
            {
                if (i == 0)
                    maskStr += ".";

                maskStr += "0";
            }

            return maskStr + "}";
        }

        public static string DisplayFormatMinusZero(string str)
        {
            var maskStr = "{0:0";

            // Length 9 gives 9-7=2 decimals.
            for (var i = 0; i < str.Length - 7; i++)
            {
                if (i == 0)
                    maskStr += ".";

                maskStr += "0";
            }

            return maskStr + "}";
        }
    }
}
