/*
 * Attaches a localization key string to a member, as the enum members tagged UNSUPPORTED_VALUE use
 * it.
 */
using System;

namespace RST.Types
{
    public class LocalizationAttribute : Attribute
    {
        public LocalizationAttribute(String key)
        {
            Key = key;
        }

        public String Key {get; set;}
    }
}
