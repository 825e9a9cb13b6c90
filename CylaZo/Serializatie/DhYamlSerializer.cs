/*
 * Serialize builds a new serializer for each call, so the anchor table and its aliases stay within
 * one document. Schrijf walks the graph depth first. It recurses into sequence items and property
 * values, passing the declared type along as the expected type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;

namespace CylaZo.Serializatie
{
	/// <summary>
	/// Writes objects as the YAML that DhYamlDeserializer reads: an object is a mapping of its
	/// readable and writable properties, versioned data starts with its SchemaVersion, a colour
	/// is a mapping with one Color, an object of a subtype carries the tag "!" + its type name,
	/// and an object met again is written as an alias of the anchor of its first place.
	/// Properties holding their type's default are left out unless marked [EmitDefault];
	/// [IgnoreDataMember] and [XmlIgnore] properties are not written; a [TreatAsScalar] type is
	/// written in full at every place, without anchor.
	/// </summary>
	public class DhYamlSerializer
	{
		private readonly Emitter mEmitter;
		private readonly Dictionary<object, string> mAnkers = new Dictionary<object, string>(new ReferentieVergelijker());

		private DhYamlSerializer(TextWriter writer)
		{
			mEmitter = new Emitter(writer);
		}

		public static string Serialize(object obj)
		{
			var writer = new StringWriter(CultureInfo.InvariantCulture);
			new DhYamlSerializer(writer).SchrijfDocument(obj);
			return writer.ToString();
		}

		private void SchrijfDocument(object obj)
		{
			mEmitter.Emit(new StreamStart());
			mEmitter.Emit(new DocumentStart());
			// The root gets its own runtime type as the expected type, so it is never tagged.
			Schrijf(obj, obj.GetType());
			mEmitter.Emit(new DocumentEnd(true));
			mEmitter.Emit(new StreamEnd());
		}

		private void Schrijf(object waarde, Type verwachtType)
		{
			if (waarde == null)
			{
				mEmitter.Emit(new Scalar(null, "tag:yaml.org,2002:null", "~", ScalarStyle.Plain, false, false));
				return;
			}

			var type = waarde.GetType();
			// Scalars are handled before the anchor step, so they are never anchored or aliased.
			if (IsScalair(type))
			{
				mEmitter.Emit(new Scalar(SchrijfScalair(waarde)));
				return;
			}

			string anker = null;
			// The anchor is registered before the children are written, so a child that points
			// back to an ancestor becomes an alias instead of recursing without end.
			if (!type.IsValueType && !type.IsDefined(typeof(TreatAsScalarAttribute), true))
			{
				if (mAnkers.TryGetValue(waarde, out var bestaand))
				{
					mEmitter.Emit(new AnchorAlias(bestaand));
					return;
				}
				// Names follow the table size: the first object is a1 and the third is a3.
				anker = "a" + (mAnkers.Count + 1);
				mAnkers.Add(waarde, anker);
			}

			// Color is a value type, so it always arrives here without an anchor; A=255, R=16,
			// G=32, B=48 is written as ff102030.
			if (waarde is Color kleur)
			{
				mEmitter.Emit(new MappingStart(anker, null, true, MappingStyle.Any));
				mEmitter.Emit(new Scalar("Color"));
				mEmitter.Emit(new Scalar($"{kleur.A:x2}{kleur.R:x2}{kleur.G:x2}{kleur.B:x2}"));
				mEmitter.Emit(new MappingEnd());
				return;
			}

			// Strings never reach this branch because they are scalars; dictionaries skip it and
			// are written as mappings of their properties.
			if (waarde is IEnumerable reeks && !(waarde is IDictionary))
			{
				// The element type becomes each item's expected type. For List<Shape> it is Shape,
				// so only subtype items are tagged; a non-generic collection falls back to object.
				var elementType = type.IsArray ? type.GetElementType()
					: type.GetInterfaces().Concat(new[] { type }).Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
						.Select(i => i.GetGenericArguments()[0]).FirstOrDefault() ?? typeof(object);
				mEmitter.Emit(new SequenceStart(anker, null, true, SequenceStyle.Any));
				foreach (var item in reeks)
					Schrijf(item, elementType);
				mEmitter.Emit(new SequenceEnd());
				return;
			}

			// A property typed Shape that holds a Circle gets "!" plus Circle's full name; the
			// mapping is implicit exactly when there is no tag.
			string tag = type != verwachtType ? "!" + type.FullName : null;
			mEmitter.Emit(new MappingStart(anker, tag, tag == null, MappingStyle.Any));
			if (waarde is VersionedData)
			{
				mEmitter.Emit(new Scalar("SchemaVersion"));
				// The version is one more than the number of conversions, so a type with two
				// conversions writes 3.
				mEmitter.Emit(new Scalar((DhYamlSerializationExtensions.GetConversions(type).Count + 1).ToString(CultureInfo.InvariantCulture)));
			}
			foreach (var eigenschap in GeefEigenschappen(type))
			{
				var eigenschapWaarde = eigenschap.GetValue(waarde, null);
				// Null is skipped, and so is a non-nullable value type that equals its default,
				// such as 0 or false.
				if (IsStandaard(eigenschapWaarde, eigenschap.PropertyType) && !eigenschap.IsDefined(typeof(EmitDefaultAttribute), true))
					continue;
				mEmitter.Emit(new Scalar(eigenschap.Name));
				Schrijf(eigenschapWaarde, eigenschap.PropertyType);
			}
			mEmitter.Emit(new MappingEnd());
		}

		/// <summary>
		/// GetGetMethod and GetSetMethod without arguments return only public accessors, so a
		/// property with a private setter is left out.
		/// </summary>
		private static IEnumerable<PropertyInfo> GeefEigenschappen(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(eigenschap => eigenschap.CanRead && eigenschap.CanWrite && eigenschap.GetIndexParameters().Length == 0
					&& eigenschap.GetGetMethod() != null && eigenschap.GetSetMethod() != null
					&& !eigenschap.IsDefined(typeof(IgnoreDataMemberAttribute), true) && !eigenschap.IsDefined(typeof(XmlIgnoreAttribute), true));
		}

		private static bool IsScalair(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
				|| type == typeof(Guid) || type == typeof(TimeSpan);
		}

		private static string SchrijfScalair(object waarde)
		{
			if (waarde is bool waarheid)
				return waarheid ? "true" : "false";
			if (waarde is IFormattable getal)
				return getal.ToString(waarde is DateTime ? "o" : null, CultureInfo.InvariantCulture);
			return waarde.ToString();
		}

		private static bool IsStandaard(object waarde, Type type)
		{
			if (waarde == null)
				return true;
			return type.IsValueType && Nullable.GetUnderlyingType(type) == null && waarde.Equals(Activator.CreateInstance(type));
		}

		/// <summary>
		/// Identity comparison: two distinct objects that are Equals still get separate anchors,
		/// and RuntimeHelpers.GetHashCode ignores any overridden GetHashCode.
		/// </summary>
		private sealed class ReferentieVergelijker : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y) => ReferenceEquals(x, y);

			public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
		}
	}
}
