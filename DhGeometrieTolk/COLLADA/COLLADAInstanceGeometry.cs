/*
 * Wraps an instance_geometry element: the constructor checks the element name, keeps the node and
 * reads the url attribute, which stays null when absent. The instance_material bindings are read
 * later, only once, on the first access to InstanceMaterialList, which then hands out the cached
 * read-only collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA instance_geometry with the instance_material bindings of its bind_material
    /// </summary>
    [DebuggerDisplay("COLLADAInstanceGeometry, Url={Url}")]
    public sealed class COLLADAInstanceGeometry
    {
        internal const string cElementName = "instance_geometry";
        private const string cAttrUrl = "url";

        private readonly XmlNode mElement;
        private readonly string mUrl;
        private ReadOnlyCollection<COLLADAInstanceMaterial> mInstanceMaterialList;

        /// <summary>
        /// Url of the geometry, as written (with the leading '#')
        /// </summary>
        public string Url => mUrl;

        /// <summary>
        /// bind_material/technique_common/instance_material; empty when there are none
        /// </summary>
        public ReadOnlyCollection<COLLADAInstanceMaterial> InstanceMaterialList
        {
            get
            {
                if (mInstanceMaterialList == null)
                {
                    List<COLLADAInstanceMaterial> list = new List<COLLADAInstanceMaterial>();
                    // The path steps through direct children only, bind_material then
                    // technique_common then instance_material, so materials bound anywhere else
                    // are not found.
                    XmlNodeList nodes = COLLADAReader.SelectNodes(mElement, "child::{0}bind_material/{0}technique_common/{0}" + COLLADAInstanceMaterial.cElementName);
                    for (int x = 0; x < nodes.Count; x++)
                    {
                        list.Add(new COLLADAInstanceMaterial(nodes[x]));
                    }
                    // With no matches the result is an empty collection, never null.
                    mInstanceMaterialList = list.AsReadOnly();
                }
                return mInstanceMaterialList;
            }
        }

        internal COLLADAInstanceGeometry(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            // The node is kept for the later lazy read of the material bindings.
            mElement = ThisElement;
            XmlAttribute attr = mElement.Attributes[cAttrUrl];
            if (attr != null)
            {
                mUrl = attr.InnerText;
            }
        }
    }
}
