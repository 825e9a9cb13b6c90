/*
 * Holds one read-only name/value string pair, rejecting a null name or value at construction, so
 * both accessors always return non-null strings.
 */
using System;

namespace  LanlaVo.Kozijnen
{
    public class PragmaXmlAttribute
    {
        private string mName;
        private string mValue;

        // constructors
        public PragmaXmlAttribute(string name, string value)
        {
            // some error checking
            if ((name == null) || (value == null))
            {
                // A null in either argument throws a plain Exception, so no instance can exist
                // with only one half set.
                throw (new Exception("Invalid string data in PragmaXmlAttribute constructor"));
            }
            mName = name;
            mValue = value;
        }

        public string name()
        {
            return mName;
        }

        // value method
        public string value()
        {
            return mValue;
        }
    }
}
