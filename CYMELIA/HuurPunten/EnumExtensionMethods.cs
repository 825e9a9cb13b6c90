using System;
using System.Collections.Generic;
using System.Reflection;

namespace CYMELIA.HuurPunten
{
    public static class EnumExtensionMethods
    {
        /// <summary>
        /// Geef de string staat in de attribute
        /// Is deze niet aanwezig dan wordt de string value opgehaald
        /// </summary>
        /// <param name="value"></param>
        /// <returns>string waarde</returns>
        public static string StringValue(this Enum value)
        {
            if (value == null) { throw new ArgumentNullException("value"); }
            // GetField looks up the name returned by ToString, so value must be a single declared
            // member. A combined flag value or an undefined number has no such field, and GetField
            // returns null.
            string result = value.ToString();
            StringValueAttribute[] attributes = (StringValueAttribute[])value
              .GetType()
              .GetField(result)
              .GetCustomAttributes(typeof(StringValueAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                // Only the first StringValueAttribute counts. Without one, the member name is
                // returned.
                result = attributes[0].Value;
            }
            return result;
        }

        /// <summary>
        /// Omzetten van een enumeratie naar een string list
        /// Bij de enumeratie kan gebruik worden gemaakt van de attribute [StringValueAttribute("BouwlaagMetVloer")] 
        /// waardoor specifieke strings worden teruggegeven
        /// </summary>
        /// <param name="enumeration"></param>
        /// <returns></returns>
        public static List<string> EnumToStringList(this Enum enumeration)
        {
            List<string> list = new List<string>();
            // Only the type of enumeration matters and its own value is never read. Every public
            // static field of an enum type is one of its members.
            FieldInfo[] fieldInfos = enumeration.GetType().GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                // The instance passed to GetValue is ignored for static fields.
                Enum value = (Enum)fieldInfo.GetValue(enumeration);
                list.Add(value.StringValue());
            }

            return list;
        }

    }
}
