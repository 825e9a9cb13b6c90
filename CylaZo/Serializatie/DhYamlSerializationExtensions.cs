/*
 * Helpers for the version chain of saved data types. They build the ordered list of converters for
 * a type and run a list of converters over an object, recording each result in the reference and
 * alias tables. They also read a named scalar property from the parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NodeDeserializers;

namespace CylaZo.Serializatie
{
	public static class DhYamlSerializationExtensions
	{
		public static List<IDhYamlConverter> GetConversions(Type type)
		{
			var t = type;
			var conversions = new List<IDhYamlConverter>();

			while (true)
			{
				var conv = GetManualConversions(t);

				if (!conv.Any())
					break;

				// Each type's converters are put in front, so the list runs oldest first. Example:
				// V3 yields V2→V3, then V2 yields V1→V2, giving V1→V2, V2→V3. The walk stops when
				// a type yields none or points back to itself.
				conversions.InsertRange(0, conv);

				var newT = conv.Any() ? conv.Last().FromType() : type;

				if (newT == t)
					break;

				t = newT;
			}

			return conversions;
		}

		private static IEnumerable<IDhYamlConverter> GetManualConversions(Type type)
		{
			if (typeof(VersionedData).IsAssignableFrom(type))
			{
				// The method is called on an instance made without running any constructor.
				return type.GetMethod("GetManualConversions")
					.Invoke(FormatterServices.GetSafeUninitializedObject(type), null)
					as IEnumerable<IDhYamlConverter>;
			}
			else
			{
				return new IDhYamlConverter[0];
			}
		}

		public static VersionedData ApplyConversions(
			VersionedData initialObject,
			IEnumerable<IDhYamlConverter> conversions,
			Dictionary<Tuple<VersionedData, Type>, VersionedData> references,
			Dictionary<Tuple<String, Type>, Object> aliases = null, String alias = null)
		{
			VersionedData prevObject = initialObject;

			foreach (var conversion in conversions)
			{
				// The reference table for the previous object.
				// This is neccesery for conversion from a version like this:
				//
				// ---
				// - &anchor
				//   - - *anchor
				Tuple<VersionedData, Type> refKey = null;

				// Eerst kijken naar de refKey die je al had
				refKey = new Tuple<VersionedData, Type>(prevObject, conversion.ToType());
				// The empty target is registered under the source and target type before Convert
				// runs, so references met during conversion, such as the self-referencing anchor
				// above, find this instance.
				var result = Activator.CreateInstance(refKey.Item2) as VersionedData;
				if (references.ContainsKey(refKey))
				{
					references[refKey] = result;
				}
				else
				{
					references.Add(refKey, result);
				}

				if (!string.IsNullOrEmpty(alias))
				{
					var aliasKey = new Tuple<string, Type>(alias, conversion.ToType());
					if (aliases.ContainsKey(aliasKey))
						aliases[aliasKey] = result;
					else
						aliases.Add(aliasKey, result);
				}

				conversion.Convert(prevObject, result, references, aliases, alias);

				refKey = new Tuple<VersionedData, Type>(result, conversion.ToType());
				if (references.ContainsKey(refKey))
				{
					references[refKey] = result;
				}
				else
				{
					references.Add(refKey, result);
				}

				prevObject = result;
			}

			// With no conversions the initial object is returned unchanged.
			return prevObject;
		}

		public static T ExpectProperty<T>(this IParser reader, string name)
		{
			var property = reader.Expect<Scalar>().Value;
			// The key must equal name exactly, and a non-scalar value raises
			// NotImplementedException.
			if (property != name)
			{
				throw new Exception(string.Format("Expected property {0} but found property {1}", name, property));
			}
			if (reader.Peek<NodeEvent>() is Scalar)
			{
				Object val = null;
				((INodeDeserializer)new ScalarNodeDeserializer()).Deserialize(reader, typeof(T), null, out val);
				return (T)val;
			}

			throw new NotImplementedException();
		}
	}
}
