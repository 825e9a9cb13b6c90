/*
 * Turns a string into a Guid, returning Guid.Empty when the string is shorter than 32 characters
 * or the Guid constructor throws FormatException.
 */
using System;

namespace JalviRix.Support
{
    public class Parse
    {
        public static Guid ParseGuid(string str)
        {
            if (str.Length >= 32)
                try
                {
                    return new Guid(str);
                }
                catch (FormatException)
                {
                }
            return Guid.Empty;
        }
    }
}
