/*
 * Reads one YAML mapping into a new instance of the expected type, writing each key's value to the
 * matching property. The instance is created and stored in the shared alias table before any
 * property is read, so nested aliases pointing back to it resolve to the same object.
 */
using System;
using System.Collections.Generic;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.Utilities;

namespace CylaZo.Serializatie
{
	public sealed class DhYamlObjectNodeDeserializer : INodeDeserializer
	{
		private readonly IObjectFactory mObjectFactory;
		private readonly ITypeInspector mTypeDescriptor;
		private readonly bool mIgnoreUnmatched;
		private Dictionary<Tuple<String, Type>, Object> mAliases;
		private String mAnchor;

		public DhYamlObjectNodeDeserializer(IObjectFactory objectFactory, ITypeInspector typeDescriptor, bool ignoreUnmatched, Dictionary<Tuple<String, Type>, Object> aliases, String anchor = null)
		{
			mObjectFactory = objectFactory;
			mTypeDescriptor = typeDescriptor;
			mIgnoreUnmatched = ignoreUnmatched;

			mAliases = aliases;
			mAnchor = anchor;
		}

		bool INodeDeserializer.Deserialize(IParser parser, Type expectedType, Func<IParser, Type, object> nestedObjectDeserializer, out object value)
		{
			MappingStart objstart = parser.Allow<MappingStart>();
			value = mObjectFactory.Create(expectedType);

			// The mapping's own anchor takes precedence; the constructor anchor covers callers
			// that already consumed the MappingStart. Dictionary.Add throws when the same name and
			// type are stored twice.
			if (objstart != null && !string.IsNullOrEmpty(objstart.Anchor))
				mAliases.Add(new Tuple<String, Type>(objstart.Anchor, expectedType), value);
			else if (!string.IsNullOrEmpty(mAnchor))
				mAliases.Add(new Tuple<String, Type>(mAnchor, expectedType), value);

			while (!parser.Accept<MappingEnd>())
			{
				Scalar scalar = parser.Expect<Scalar>();

				IPropertyDescriptor property = mTypeDescriptor.GetProperty(expectedType, null, scalar.Value, mIgnoreUnmatched);
				if (property == null)
				{
					// Keys without a matching property have their value, including nested events,
					// skipped.
					parser.SkipThisAndNestedEvents();
					continue;
				}

				object propertyValue = nestedObjectDeserializer(parser, property.Type);

				// A promise stands for a value not yet available; the property is written once it
				// resolves.
				var promise = propertyValue as IValuePromise;
				if (promise == null)
				{
					object convertedValue = TypeConverter.ChangeType(propertyValue, property.Type);
					property.Write(value, convertedValue);
				}
				else
				{
					object valueRef = value;
					promise.ValueAvailable += v =>
					{
						object convertedV = TypeConverter.ChangeType(v, property.Type);
						property.Write(valueRef, convertedV);
					};
				}


			}

			parser.Expect<MappingEnd>();
			return true;
		}
	}
}
