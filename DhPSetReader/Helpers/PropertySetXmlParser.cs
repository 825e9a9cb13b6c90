/*
 * Turns property-set definition XML documents into one PropertySetCollection. The documents come
 * from a folder tree or from strings. Each document must have a PropertySetDef root and the
 * accepted IfcVersion. It becomes one PropertySet, whose property definitions are dispatched by
 * the element name of their type. Sets and properties draw Ids from instance counters shared
 * across the whole load, and each finished set is grouped under every class name it lists.
 * FinishUp must run after all parsing: it places every grouped set and property into arrays
 * indexed by Id - 1 and into the per-class lookup. Calling a public method twice on one instance
 * accumulates the earlier load's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DhPSetReader.Model;
using DhPSetReader.Model.PropertyTypes;

namespace DhPSetReader.Helpers
{
    /// <summary>
    /// Holds counters and grouping state across every document of one load, so create a fresh
    /// instance per load.
    /// </summary>
    internal class PropertySetXmlParser
    {
        /// <summary>
        /// Both counters start at 1 so the first Id is 1 and 0 can mean not found to callers.
        /// </summary>
        int propertySetCounter = 1;
        /// <summary>
        /// Incremented in ProcessPropertyDef across all sets of the load, so property Ids are
        /// unique over the whole collection rather than per set. For example, a first set with 3
        /// properties takes 1 to 3, and the next set starts at 4.
        /// </summary>
        int propertyCounter = 1;
        /// <summary>
        /// Groups sets by lowercased class name; a set listing several classes appears under each.
        /// </summary>
        Dictionary<string, List<PropertySet>> tempPropertySets = new Dictionary<string, List<PropertySet>>();

        /// <summary>
        /// Walks the folder tree and parses every .xml file into the shared state, then assembles
        /// the result. A missing folder or a failing file throws, and no collection is returned.
        /// </summary>
        public PropertySetCollection ParseXmlFiles(string folder)
        {
            ParseXMLfolder(folder);
            return FinishUp();
        }

        /// <summary>
        /// Strings are parsed in array order, so Ids follow that order. The first failing string
        /// stops the load with its own exception and no path. An empty array gives a collection
        /// whose arrays have length 0.
        /// </summary>
        public PropertySetCollection ParseXmlStrings(string[] xmlStrings)
        {
            foreach (var xmlString in xmlStrings)
            {
                ParseXmlString(xmlString);
            }

            return FinishUp();
        }

        /// <summary>
        /// Array sizes are the counters minus one, which equals the number of Ids handed out.
        /// </summary>
        private PropertySetCollection FinishUp()
        {
            var collection = new PropertySetCollection();
            // Example: after two sets with 3 and 2 properties, propertyCounter is 6, so this array
            // has 5 slots, indexed 0 to 4 by Id - 1.
            collection.Properties = new IProperty[propertyCounter - 1];
            collection.PropertySets = new PropertySet[propertySetCounter - 1];
            // Keys are copied into a list so they can be indexed. Each key was added together with
            // a set, so every list read below holds at least one set.
            var classNameKeys = new List<string>(tempPropertySets.Keys);
            for (int i = 0; classNameKeys.Count > i; i++)
            {
                var classNameKey = classNameKeys[i];

                var psetList = tempPropertySets[classNameKey];
                // The same set object may be written to its slot more than once when it has
                // several class names; the result is identical.
                collection.PropertySetsByClassName.Add(classNameKey, psetList.ToArray());

                for (int j = 0; j < psetList.Count; j++)
                {
                    var propertySet = psetList[j];
                    // Id - 1 maps Id 1 to slot 0, matching the array sized from the counter.
                    collection.PropertySets[propertySet.Id - 1] = propertySet;

                    foreach (var property in propertySet.Properties)
                    {
                        // Property Ids are global, so each property lands in its own slot. All
                        // properties of a set are placed whenever that set is reached.
                        collection.Properties[property.Id - 1] = property;
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Depth-first: subfolders are parsed before the folder's own files, which fixes the order
        /// Ids are assigned.
        /// </summary>
        private void ParseXMLfolder(string folder)
        {
            // Throws before anything in this folder is parsed, so a missing starting folder takes
            // no Ids.
            if (!Directory.Exists(folder))
            {
                throw new ArgumentException($"{folder} does not exist");
            }

            // Ids follow the order in which GetDirectories and GetFiles return entries, and the
            // API does not promise that order is sorted.
            var folders = Directory.GetDirectories(folder);
            if (folders.Length > 0)
            {
                for (int i = 0; i < folders.Length; i++)
                {
                    ParseXMLfolder(folders[i]);
                }
            }

            // Only *.xml files directly in this folder are taken here; deeper files were already
            // parsed by the recursion above.
            var files = Directory.GetFiles(folder, "*.xml");
            if (files.Length > 0)
            {
                for (int i = 0; i < files.Length; i++)
                {
                    ParseXMLFile(files[i]);
                }
            }
        }

        private void ParseXMLFile(string path)
        {
            // This check sits outside the try below, so its exception is not wrapped and its
            // message names the path directly.
            if (!File.Exists(path))
            {
                throw new ArgumentException($"{path} does not exist");
            }

            var xmlString = File.ReadAllText(path);

            // Wrapped so the failing file path is reported; earlier files stay counted and
            // grouped, but the load yields no collection.
            try
            {
                ParseXmlString(xmlString);
            }
            catch (Exception ex)
            {
                throw new Exception($"Something went wrong processing {path}. See inner exception for more info.", ex);
            }
        }

        private void ParseXmlString(string xmlString)
        {
            var xml = new XmlDocument();
            // No resolver, so external entities and DTDs are not fetched while loading.
            xml.XmlResolver = null;
            // LoadXml throws on malformed text, before any set Id is taken.
            xml.LoadXml(xmlString);

            // The absolute path requires PropertySetDef to be the document element. The lookups
            // that follow are relative to it and see only its direct children.
            var root = xml.SelectSingleNode("/PropertySetDef");
            if (root == null)
            {
                throw new ArgumentException("XML has no PropertySetDef");
            }

            var ifcVersion = root.SelectSingleNode("IfcVersion");
            if (ifcVersion == null)
            {
                throw new ArgumentException("XML has no IfcVersion");
            }

            // An IfcVersion element without attributes is rejected here, before the version
            // comparison below.
            if (ifcVersion.Attributes == null || ifcVersion.Attributes.Count == 0)
            {
                throw new ArgumentException("XML has no IfcVersion attributes");
            }

            // Only this exact version string is accepted; any other or a missing attribute rejects
            // the document.
            if (ifcVersion.Attributes["version"]?.InnerText != "2x3 TC1")
            {
                throw new ArgumentException("XML has wrong IfcVersion (only supports 2x3 TC1)");
            }

            var propertySet = new PropertySet();
            // The Id is taken before the later checks, so a rejected document still consumes a
            // number.
            propertySet.Id = propertySetCounter++;

            var applicableClasses = root.SelectSingleNode("ApplicableClasses");
            if (applicableClasses == null)
            {
                throw new ArgumentException("XML has no ApplicableClasses");
            }
            var classNameNodeList = applicableClasses.SelectNodes("ClassName");
            if (classNameNodeList == null || classNameNodeList.Count == 0)
            {
                throw new ArgumentException("XML has no ClassName nodes");
            }

            // Only PropertyDef elements directly under PropertyDefs count as properties.
            // PropertyDef elements nested in a complex type are read by ProcessTypeComplexProperty
            // and get no Ids of their own.
            var propertyDefs = root.SelectNodes("PropertyDefs/PropertyDef");
            if (propertyDefs == null || propertyDefs.Count == 0)
            {
                throw new ArgumentException("XML has no PropertyDefs");
            }

            // One slot per ClassName node, in document order. A node with empty or whitespace-only
            // text yields an empty-string key.
            propertySet.ClassNames = new string[classNameNodeList.Count];
            for (int i = 0; i < classNameNodeList.Count; i++)
            {
                var className = string.Empty;
                var classNameNode = classNameNodeList[i];
                if (classNameNode != null)
                {
                    // Lowercased and trimmed so lookups by entity name match regardless of case or
                    // surrounding whitespace.
                    className = classNameNode.InnerText.ToLower();
                    className = className.Trim();
                }
                propertySet.ClassNames[i] = className;
            }

            // Name and Definition are optional; when either is absent, the matching field keeps
            // the value PropertySet starts with.
            var name = root.SelectSingleNode("Name");
            var definition = root.SelectSingleNode("Definition");

            if (name != null)
            {
                propertySet.Name = name.InnerText;
            }

            if (definition != null)
            {
                propertySet.Description = definition.InnerText;
            }

            // Slots keep document order; a failed definition aborts the whole document.
            propertySet.Properties = new IProperty[propertyDefs.Count];
            for (int i = 0; i < propertyDefs.Count; i++)
            {
                var propertyDefNode = propertyDefs[i];
                if (propertyDefNode != null)
                {
                    try
                    {
                        // The loop index is passed so each property is written into the slot
                        // matching its PropertyDef position.
                        ProcessPropertyDef(propertySet, propertyDefNode, i);
                    }
                    catch (Exception ex)
                    {
                        // For a file, ParseXMLFile wraps this exception again with the path, so
                        // the original error sits two InnerException levels down.
                        throw new ArgumentException("Something went wrong processing properties of XML, see inner exception", ex);
                    }
                }
            }

            // Registration comes last, so a document that throws earlier is never grouped.
            for (int i = 0; i < propertySet.ClassNames.Length; i++)
            {
                // A class name listed twice in one document adds the same set twice to that name's
                // list.
                if (!tempPropertySets.ContainsKey(propertySet.ClassNames[i]))
                {
                    tempPropertySets.Add(propertySet.ClassNames[i], new List<PropertySet>());
                }
                tempPropertySets[propertySet.ClassNames[i]].Add(propertySet);
            }
        }

        /// <summary>
        /// Missing Name falls back to "NoName"; only the first child of PropertyType decides the
        /// kind.
        /// </summary>
        private void ProcessPropertyDef(PropertySet propertySet, XmlNode propertyDefNode, int propertyIndex)
        {
            IProperty property;
            var name = "NoName";
            var nameNode = propertyDefNode.SelectSingleNode("Name");
            if (nameNode != null)
            {
                name = nameNode.InnerText;
            }

            var propertyTypeNode = propertyDefNode.SelectSingleNode("PropertyType");
            if (propertyTypeNode == null)
            {
                throw new ArgumentException($"property {name} has no PropertyType");
            }
            // With default whitespace handling, insignificant whitespace is not kept as a node. A
            // comment placed first, however, has the name #comment and falls to the default case.
            var propertyNode = propertyTypeNode.FirstChild;
            if (propertyNode == null)
            {
                throw new ArgumentException($"property {name} has an empty PropertyType");
            }

            // Three element names share one reader, which takes only DataType and UnitType.
            // Reference values are also stored as TypeSimpleProperty, by their own reader.
            switch (propertyNode.Name)
            {
                case "TypePropertySingleValue":
                case "TypeSimpleProperty":
                case "TypePropertyBoundedValue":
                    property = ProcessTypeSimpleProperty(propertyNode);
                    break;
                case "TypeComplexProperty":
                    property = ProcessTypeComplexProperty(propertyNode);
                    break;
                case "TypePropertyEnumeratedValue":
                    property = ProcessTypePropertyEnumeratedValue(propertyNode);
                    break;
                case "TypePropertyListValue":
                    property = ProcessTypePropertyListValue(propertyNode);
                    break;
                case "TypePropertyReferenceValue":
                    property = ProcessTypePropertyReferenceValue(propertyNode);
                    break;
                case "TypePropertyTableValue":
                    property = ProcessTypePropertyTableValue(propertyNode);
                    break;
                default:
                    throw new ArgumentException($"{name} has a PropertyType named {propertyNode.Name} which is not a known Property value type");
            }

            // Ids are given only after a known type is recognised, so unknown types consume none.
            property.Id = propertyCounter++;
            property.Name = name;
            // Type keeps the element name, so a reference value stored as TypeSimpleProperty still
            // reports TypePropertyReferenceValue, and single, simple and bounded values stay
            // distinguishable.
            property.Type = propertyNode.Name;

            var definition = propertyDefNode.SelectSingleNode("Definition");
            if (definition != null)
            {
                property.Description = definition.InnerText;
            }

            propertySet.Properties[propertyIndex] = property;
        }

        private IProperty ProcessTypeSimpleProperty(XmlNode propertyNode)
        {
            var property = new TypeSimpleProperty();
            // Either child may be absent; the matching field is then left unset.
            var dataTypeNode = propertyNode.SelectSingleNode("DataType");
            var unitTypeNode = propertyNode.SelectSingleNode("UnitType");
            if (dataTypeNode != null && dataTypeNode.Attributes != null)
            {
                // A missing type attribute leaves DataType null instead of empty.
                property.DataType = dataTypeNode.Attributes["type"]?.InnerText;
            }

            if (unitTypeNode != null && unitTypeNode.Attributes != null)
            {
                property.UnitType = unitTypeNode.Attributes["type"]?.InnerText;
            }

            return property;
        }

        private IProperty ProcessTypeComplexProperty(XmlNode propertyNode)
        {
            var property = new TypeComplexProperty();
            // Only the Name text of each nested PropertyDef is kept, in order. A nested definition
            // without a Name contributes an empty string.
            var propertyDefNodeList = propertyNode.SelectNodes("PropertyDef");
            if (propertyDefNodeList == null)
            {
                property.EnumStrings = Array.Empty<string>();
                return property;
            }

            property.EnumStrings = new string[propertyDefNodeList.Count];
            for (int i = 0; i < propertyDefNodeList.Count; i++)
            {
                var propertyDef = propertyDefNodeList[i];
                var propertyNameNode = propertyDef?.SelectSingleNode("Name");
                property.EnumStrings[i] = propertyNameNode != null ? propertyNameNode.InnerText : string.Empty;
            }

            return property;
        }

        private IProperty ProcessTypePropertyEnumeratedValue(XmlNode propertyNode)
        {
            var property = new TypePropertyEnumeratedValue();
            // EnumItem texts are taken from EnumList children in document order. With no EnumList,
            // nothing matches and the array has length 0.
            var enumItemNodeList = propertyNode.SelectNodes("EnumList/EnumItem");
            if (enumItemNodeList == null)
            {
                property.EnumStrings = Array.Empty<string>();
                return property;
            }

            property.EnumStrings = new string[enumItemNodeList.Count];
            for (int i = 0; i < enumItemNodeList.Count; i++)
            {
                var enumItemNode = enumItemNodeList[i];
                property.EnumStrings[i] = enumItemNode != null ? enumItemNode.InnerText : string.Empty;
            }

            return property;
        }

        private IProperty ProcessTypePropertyListValue(XmlNode propertyNode)
        {
            var property = new TypePropertyListValue();
            // Each ListValue child becomes one string in EnumStrings, kept in document order.
            var listValueNodeList = propertyNode.SelectNodes("ListValue");
            if (listValueNodeList == null)
            {
                property.EnumStrings = Array.Empty<string>();
                return property;
            }

            property.EnumStrings = new string[listValueNodeList.Count];
            for (int i = 0; i < listValueNodeList.Count; i++)
            {
                var listValueNode = listValueNodeList[i];
                if (listValueNode == null)
                {
                    property.EnumStrings[i] = string.Empty;
                    continue;
                }

                var dataTypeNode = listValueNode.SelectSingleNode("DataType");
                var unitTypeNode = listValueNode.SelectSingleNode("UnitType");
                // Builds "[data, unit items]", e.g. DataType "x", UnitType "y", items "1" and "2"
                // give "[x, y 1, 2]".
                var value = "[";

                if (dataTypeNode != null && dataTypeNode.Attributes != null)
                {
                    var dataTypeAttr = dataTypeNode.Attributes["type"];
                    value += dataTypeAttr != null ? dataTypeAttr.InnerText : string.Empty;
                }

                // The comma separator is written even when DataType is absent, so the unit part
                // always follows ", ".
                value += ", ";

                if (unitTypeNode != null && unitTypeNode.Attributes != null)
                {
                    var unitTypeAttr = unitTypeNode.Attributes["type"];
                    value += unitTypeAttr != null ? unitTypeAttr.InnerText : string.Empty;
                }

                value += " ";

                var valueItemNodeList = listValueNode.SelectNodes("Values/ValueItem");
                if (valueItemNodeList != null && valueItemNodeList.Count > 0)
                {
                    for (int j = 0; j < valueItemNodeList.Count; j++)
                    {
                        var valueItemNode = valueItemNodeList[j];
                        if (valueItemNode != null)
                        {
                            value += valueItemNode.InnerText;
                        }
                        // The separator goes only between items, so items a, b and c append "a, b,
                        // c" with no trailing comma. A null item still gets its separator.
                        if (j < valueItemNodeList.Count - 1)
                        {
                            value += ", ";
                        }
                    }
                }

                property.EnumStrings[i] = value;
            }

            return property;
        }

        /// <summary>
        /// Stored as a simple property whose DataType is the reftype attribute, or empty.
        /// </summary>
        private IProperty ProcessTypePropertyReferenceValue(XmlNode propertyNode)
        {
            // A missing reftype attribute gives an empty DataType, unlike the null that
            // ProcessTypeSimpleProperty leaves for a missing type attribute. UnitType is never set
            // here.
            var property = new TypeSimpleProperty();
            if (propertyNode.Attributes != null)
            {
                var refType = propertyNode.Attributes["reftype"];
                property.DataType = refType != null ? refType.InnerText : string.Empty;
            }

            return property;
        }

        private IProperty ProcessTypePropertyTableValue(XmlNode propertyNode)
        {
            var property = new TypePropertyTableValue();
            // The Expression element's text goes into DataType, not a type attribute.
            var expressionNode = propertyNode.SelectSingleNode("Expression");
            if (expressionNode != null)
            {
                property.DataType = expressionNode.InnerText;
            }

            var definedValueNode = propertyNode.SelectSingleNode("DefinedValue");
            var definingValueNode = propertyNode.SelectSingleNode("DefiningValue");
            // Values and types are read only when both sides exist; otherwise lists stay empty and
            // the type string null.
            if (definedValueNode != null && definingValueNode != null)
            {
                var definedDataType = definedValueNode.SelectSingleNode("DataType")?.Attributes?["type"]?.InnerText;
                var definedUnitType = definedValueNode.SelectSingleNode("UnitType")?.Attributes?["type"]?.InnerText;
                var definingDataType = definingValueNode.SelectSingleNode("DataType")?.Attributes?["type"]?.InnerText;
                var definingUnitType = definingValueNode.SelectSingleNode("UnitType")?.Attributes?["type"]?.InnerText;
                // Example: defined DataType a, UnitType b, and defining DataType c with no
                // UnitType give "[a, b / c, ]", because a null value interpolates as empty.
                property.DataAndUnitTypeString = $"[{definedDataType}, {definedUnitType} / {definingDataType}, {definingUnitType}]";

                var definedValueItemNodeList = definedValueNode.SelectNodes("Values/ValueItem");
                var definingValueItemNodeList = definingValueNode.SelectNodes("Values/ValueItem");

                // Each side is filled on its own, so the defined and defining arrays may differ in
                // length. A side with no ValueItem leaves its array unassigned.
                if (definedValueItemNodeList != null && definedValueItemNodeList.Count > 0)
                {
                    property.DefindedValues = new string[definedValueItemNodeList.Count];
                    for (int j = 0; j < definedValueItemNodeList.Count; j++)
                    {
                        var definedValueItem = definedValueItemNodeList[j];
                        property.DefindedValues[j] = definedValueItem != null ? definedValueItem.InnerText : string.Empty;
                    }
                }

                if (definingValueItemNodeList != null && definingValueItemNodeList.Count > 0)
                {
                    property.DefiningValues = new string[definingValueItemNodeList.Count];
                    for (int j = 0; j < definingValueItemNodeList.Count; j++)
                    {
                        var definingValueItem = definingValueItemNodeList[j];
                        property.DefiningValues[j] = definingValueItem != null ? definingValueItem.InnerText : string.Empty;
                    }
                }
            }

            return property;
        }
    }
}
