using System;
using System.Collections.Generic;
using YamlDotNet.Core;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.ObjectFactories;
using YamlDotNet.Serialization.TypeInspectors;
using YamlDotNet.Serialization.TypeResolvers;

namespace CylaZo.Serializatie
{
	public partial class DhYamlDeserializer
	{
		/// <summary>
		/// Reads objects by their writable properties; each object read is handed to postProcess
		/// (none: kept as read). Nested objects are read with the same versioning as the root.
		/// </summary>
		public DhYamlDeserializer(Func<Object, Object> postProcess, bool versioned)
		{
			mPostProcess = postProcess ?? (obj => obj);
			mAliases = new Dictionary<Tuple<String, Type>, Object>();
			mReferences = new Dictionary<Tuple<VersionedData, Type>, VersionedData>();
			mObjectFactory = new DefaultObjectFactory();
			mTypeDescriptor = new CachedTypeInspector(new ReadableAndWritablePropertiesTypeInspector(new ReadablePropertiesTypeInspector(new StaticTypeResolver())));
			mNestedDeserializer = (IParser reader, Type type) => Deserialize(reader, type, versioned);
			NodeDeserializers = new List<INodeDeserializer>();
			TypeResolvers = new List<INodeTypeResolver>();
		}
	}
}
