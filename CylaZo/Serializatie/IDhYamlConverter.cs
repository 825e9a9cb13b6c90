/*
 * Converts an input object into an output object from FromType to ToType, sharing reference and
 * alias dictionaries, optionally under an alias.
 */
using System;
using System.Collections.Generic;

namespace CylaZo.Serializatie
{
    public interface IDhYamlConverter
    {
        void Convert(object input, object output, Dictionary<Tuple<VersionedData, Type>, VersionedData> referenceDictionary, Dictionary<Tuple<string, Type>, object> aliases, string alias = null);
        Type FromType();
        Type ToType();
    }
}
