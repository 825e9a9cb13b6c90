/*
 * Indexes the material children of a library_materials element by their Id. The lookup is built
 * the first time MaterialDict is used and then kept. MaterialList takes a fresh read-only copy of
 * its values on each call. GetMaterial passes its argument through
 * COLLADAReader.RemoveLocalReferencePrefix before the lookup.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA library_materials
    /// </summary>
    [DebuggerDisplay("COLLADALibraryMaterials")]
    public sealed class COLLADALibraryMaterials : COLLADABase
    {
        internal const string cElementName = "library_materials";

        private Dictionary<string, COLLADAMaterial> mMaterialDict;

        internal override string ElementName => cElementName;

        /// <summary>
        /// MaterialList
        /// </summary>
        public ReadOnlyCollection<COLLADAMaterial> MaterialList
        {
            get
            {
                // A new list is made on every read, so a caller may keep it without seeing later
                // changes; its order is the dictionary's enumeration order.
                List<COLLADAMaterial> materialList = new List<COLLADAMaterial>(MaterialDict.Values);
                return materialList.AsReadOnly();
            }
        }

        internal Dictionary<string, COLLADAMaterial> MaterialDict
        {
            get
            {
                // Filled only once. A repeated material Id, or a null Id, makes Dictionary.Add
                // throw during this first fill.
                if (mMaterialDict == null)
                {
                    mMaterialDict = new Dictionary<string, COLLADAMaterial>();
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADAMaterial.cElementName);
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            COLLADAMaterial m = new COLLADAMaterial(nodes[x]);
                            mMaterialDict.Add(m.Id, m);
                        }
                    }
                }

                return mMaterialDict;
            }
        }

        internal COLLADALibraryMaterials(XmlNode ThisElement)
            : base(ThisElement)
        {
        }

        /// <summary>
        /// Gets material from library materials with given Id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public COLLADAMaterial GetMaterial(string Id)
        {
            Id = COLLADAReader.RemoveLocalReferencePrefix(Id);
            // Returns null when no material matches, for example when an instance_material target
            // names a material absent from this library.
            MaterialDict.TryGetValue(Id, out COLLADAMaterial ret);
            return ret;
        }
    }
}
