/*
 * Turns YAML text into an object graph and upgrades older saved data through a chain of version
 * conversions. The root object reads its SchemaVersion, is deserialized as the matching older type
 * and is converted forward, while nested values are read as colors, scalars, sequences or
 * mappings. Anchors and aliases share one table keyed by name and type, so several versions of one
 * anchored object can coexist. A second table links each source object to its converted
 * counterparts. Built values pass through the post-process callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;
using YamlDotNet.Serialization.TypeInspectors;
using CylaZo.Serializatie;
using LorsaLin;
using DhGeometrie;
using DhGebouwModel;
using YamlDotNet.Serialization.NodeDeserializers;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

namespace CylaZo.Serializatie
{
	public partial class DhYamlDeserializer
	{
		public IList<INodeDeserializer> NodeDeserializers { get; private set; }

		public IList<INodeTypeResolver> TypeResolvers { get; private set; }

		// De volgende waarde wordt gebruikt om referenties te regelen:
		// key: aliasnaam en type
		// value: object
		private Dictionary<Tuple<String, Type>, Object> mAliases;
		/// <summary>
		/// Applied to each value built here; values returned from an alias lookup skip it.
		/// </summary>
		private Func<Object, Object> mPostProcess;

		private ITypeInspector mTypeDescriptor;
		private IObjectFactory mObjectFactory;
		private Func<IParser, Type, object> mNestedDeserializer;

		/// <summary>
		/// Maps a source object and a target type to its converted object, so repeated references
		/// to one source share one converted instance.
		/// </summary>
		private Dictionary<Tuple<VersionedData, Type>, VersionedData> mReferences;

		public DhYamlDeserializer(bool versioned = true)
			: this(null, versioned)
		{
		}

		/// <summary>
		/// Any failure is rethrown with the original as inner exception. The message blames a
		/// version mismatch when the three-part version in a leading '# Softwareversie:' comment
		/// differs from the first three parts of the built-in version. Without that header the
		/// placeholder always differs, so the version message is used.
		/// </summary>
		public static T Deserialize<T>(Func<Object, Object> postProcess, String yaml) where T : VersionedData, new()
		{
			var parser = new Parser(new StringReader(yaml));
			var reader = parser;
			try
			{
				return new DhYamlDeserializer(postProcess, true).Deserialize<T>(reader);
			}
			catch (Exception error)
			{
				var oudeMatch = Regex.Match(yaml, @"^# Softwareversie: (\d+\.\d+\.\d+)");
				var oudeVersie = oudeMatch.Success ? oudeMatch.Groups[1].Value : "[oude versie onbekend]";

				var nieuwMatch = Regex.Match("2024.2.0.2", @"^(\d+\.\d+\.\d+)");
				var nieuweVersie = nieuwMatch.Success ? nieuwMatch.Groups[1].Value : "[nieuwe versie onbekend]";

				if (oudeVersie != nieuweVersie)
				{
					throw new DhException(
						"Probleem bij openen yaml. Vermoedelijk ligt dit aan een versieprobleem.\n"
						+ "De yaml is namelijk opgeslagen in versie " + oudeVersie + ", terwijl de software in "
						+ nieuweVersie + " draait.",
						error);
				}
				else
				{
					throw new DhException("Onbekende fout bij openen yaml", error);
				}
			}
		}

		public static T DeserializeNonVersioned<T>(Func<Object, Object> postProcess, String yaml) where T : new()
		{
			var parser = new Parser(new StringReader(yaml));
			var reader = parser;
			return new DhYamlDeserializer(postProcess, false).DeserializeNonVersioned<T>(reader);
		}

		public T Deserialize<T>(IParser reader) where T : VersionedData, new()
		{
			return (T)Deserialize(reader, typeof(T));
		}

		public T DeserializeNonVersioned<T>(IParser reader) where T : new()
		{
			return (T)Deserialize(reader, typeof(T), versioned: false);
		}

		Object Deserialize(IParser reader, Type type, Boolean versioned = true)
		{
			// VersionedData always takes the root path below. NonVersionedData does so only when
			// versioned is false, and every other type is read as a nested value.
			if (!typeof(VersionedData).IsAssignableFrom(type) && !(!versioned && typeof(NonVersionedData).IsAssignableFrom(type)))
			{
				// Opmerking: de volgende conversions lelijk, maar vooralsnog even beter dan jql voor iedere attribuut op te vangen
				if (type == typeof(Color))
				{
					// A color is a one-key mapping with a Color string, and a string starting with
					// ff gets a leading # before ColorTranslator.FromHtml. An alias must match a
					// key stored with exactly the Color type.
					var alStart = reader.Allow<AnchorAlias>();
					if (alStart == null)
					{
						var mapStart = reader.Expect<MappingStart>();
						var color = reader.ExpectProperty<string>("Color");
						reader.Expect<MappingEnd>();

						Object colorObj = color.StartsWith("ff")
							? ColorTranslator.FromHtml("#" + color)
							: ColorTranslator.FromHtml(color);

						colorObj = mPostProcess(colorObj);

						if (mapStart.Anchor != null)
						{
							// Opmerking: dit gaat mis bij verwijziging naar een kleur in een stijl,
							// aangezien dit de eerste keer is dat wij hem tegenkomen
							mAliases.Add(new Tuple<String, Type>(mapStart.Anchor, typeof(Color)), colorObj);
						}

						return colorObj;
					}
					else
					{
						return mAliases[new Tuple<string, Type>(alStart.Value, type)];
					}
				}

				var alias = reader.Allow<AnchorAlias>();

				if (alias == null)
				{
					Object obj = null;

					var ev = reader.Peek<NodeEvent>();

					if (ev is Scalar)
					{
						((INodeDeserializer)new ScalarNodeDeserializer()).Deserialize(reader, type, null, out obj);
						obj = mPostProcess(obj);
					}
					else if (ev is SequenceStart)
					{
						if (type.IsArray)
						{
							((INodeDeserializer)new ArrayNodeDeserializer()).Deserialize(reader, type, mNestedDeserializer, out obj);
						}
						else
						{
							((INodeDeserializer)new CollectionNodeDeserializer(mObjectFactory)).Deserialize(reader, type, mNestedDeserializer, out obj);
						}

						obj = mPostProcess(obj);

						if (ev.Anchor != null)
						{
							mAliases.Add(new Tuple<String, Type>(ev.Anchor, type), obj);
						}
					}
					else if (ev is MappingStart)
					{
						// Ondersteuning voor polymorfisme
						if (ev.Tag != null && ev.Tag.StartsWith("!"))
						{
							// A tag starting with ! names a concrete type, which must resolve
							// through Type.GetType and be assignable to the expected type.
							var tagType = Type.GetType(ev.Tag.Substring(1));
							if (tagType == null || !type.IsAssignableFrom(tagType))
							{
								throw new DhException($"Type {ev.Tag.Substring(1)} past niet bij het verwachte type {type.Name}");
							}
							type = tagType;
						}

						((INodeDeserializer)new DhYamlObjectNodeDeserializer(mObjectFactory, mTypeDescriptor, false/*ignoreUnmatched*/, mAliases)).Deserialize(reader, type, mNestedDeserializer, out obj);

						obj = mPostProcess(obj);
					}
					else
					{
						throw new NotImplementedException();
					}

					return obj;
				}

				// An exact name and type match is tried first. Otherwise only the first entry with
				// that name is checked, and it is returned when its type is assignable to the
				// requested one.
				if (mAliases.ContainsKey(new Tuple<string, Type>(alias.Value, type)))
				{
					return mAliases[new Tuple<string, Type>(alias.Value, type)];
				}

				var key = mAliases.Keys.FirstOrDefault(k => k.Item1 == alias.Value);

				if (key != null)
				{
					if (type.IsAssignableFrom(key.Item2))
					{
						return mAliases[key];
					}
					else
					{
						throw new DhException($"Alias {alias.Value} is gevonden maar waarde is van het verkeerde type. Verwacht: {type.Name}. Gevonden: {key.Item2.Name}");
					}
				}

				throw new DhException("Kan alias niet vinden");
			}

			// The opening MappingStart is consumed here, so the object deserializer gets the root
			// anchor through its constructor instead.
			reader.Allow<StreamStart>();
			reader.Allow<DocumentStart>();
			var objStart = reader.Allow<MappingStart>();

			var objAnchor = reader.Peek<AnchorAlias>();
			if (objAnchor != null)
			{
				reader.Expect<AnchorAlias>();
				var alStart = new Tuple<string, Type>(objAnchor.Value, type);

				if (mAliases.ContainsKey(alStart))
					return mAliases[alStart];

				var copy = mAliases.Where(kv => kv.Key.Item1 == objAnchor.Value).ToList();

				if (copy.Any())
				{
					var conversions = DhYamlSerializationExtensions.GetConversions(type);
					var inputTypes = conversions.Select(conversion => conversion.FromType()).ToList();
					// The stored version latest in the conversion chain is chosen, and the
					// remaining conversions are replayed from it. Example: with chain V1→V2, V2→V3
					// and the anchor stored only as V2, just V2→V3 runs and its result is stored
					// under the anchor as V3.
					var closestAlias = copy.OrderBy(alias => inputTypes.IndexOf(alias.Key.Item2)).Last();

					var skippedConversions = conversions
						.SkipWhile(conversion => !(conversion.FromType() == closestAlias.Key.Item2 && conversion.ToType() != closestAlias.Key.Item2));

					var prevInput = mAliases[closestAlias.Key];

					foreach (var conversion in skippedConversions)
					{
						Object localTarget = null;
						var localRefKey = new Tuple<VersionedData, Type>(prevInput as VersionedData, conversion.ToType());
						// A source already converted to this type is reused, so shared references
						// stay shared.
						if (prevInput is VersionedData && mReferences.ContainsKey(localRefKey))
						{
							localTarget = mReferences[localRefKey];
						}
						else
						{
							localTarget = Activator.CreateInstance(conversion.ToType());
							conversion.Convert(prevInput, localTarget, mReferences, mAliases, objAnchor.Value);
						}

						localTarget = mPostProcess(localTarget);

						mAliases.Add(new Tuple<string, Type>(objAnchor.Value, conversion.ToType()), localTarget);
						prevInput = localTarget;
					}

					return prevInput;
				}

				throw new Exception(string.Format("Could not find definition for alias {0}", objAnchor.Value));
			}

			Object result;

			if (versioned)
			{
				var schemaversion = reader.ExpectProperty<int>("SchemaVersion");

				var conversions = DhYamlSerializationExtensions.GetConversions(type);

				// Schema version N selects the input type of the N-th conversion in the
				// oldest-first chain, or the requested type beyond its end. Example: with V1→V2,
				// V2→V3, version 2 is read as V2 and only V2→V3 is applied; version 3 is read as
				// V3 with no conversion.
				var deserType = conversions.Count() > schemaversion - 1 ? conversions.Skip(schemaversion - 1).First().FromType() : type;

				// Het object aan de hand van yaml deserializeren
				((INodeDeserializer)new DhYamlObjectNodeDeserializer(mObjectFactory, mTypeDescriptor, false, mAliases, objStart.Anchor))
					.Deserialize(reader, deserType, mNestedDeserializer, out result);

				// Passing the root anchor stores each converted version under it with its own
				// type.
				var converted = DhYamlSerializationExtensions.ApplyConversions(result as VersionedData, conversions.Skip(schemaversion - 1), mReferences, mAliases, objStart.Anchor);
				return mPostProcess(converted);
			}
			else
			{
				((INodeDeserializer)new DhYamlObjectNodeDeserializer(mObjectFactory, mTypeDescriptor, false, mAliases, objStart.Anchor))
					.Deserialize(reader, type, mNestedDeserializer, out result);

				return mPostProcess(result);
			}
		}
	}
}
