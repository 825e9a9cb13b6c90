/*
 * Indexes the image children of a library_images element by their Id. The dictionary is built on
 * first use of ImageDict and reused afterwards; ImageList and GetImage both go through it.
 * ImageList copies the dictionary values into a new read-only list on every call, so callers get a
 * snapshot.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA library_images
    /// </summary>
    [DebuggerDisplay("COLLADALibraryImages")]
    public sealed class COLLADALibraryImages : COLLADABase
    {
        internal const string cElementName = "library_images";

        private Dictionary<string, COLLADAImage> mImageDict;

        internal override string ElementName => cElementName;

        /// <summary>
        /// ImageList
        /// </summary>
        public ReadOnlyCollection<COLLADAImage> ImageList
        {
            get
            {
                // The order follows the dictionary's enumeration, which is not guaranteed to match
                // document order.
                List<COLLADAImage> imageList = new List<COLLADAImage>(ImageDict.Values);
                return imageList.AsReadOnly();
            }
        }

        internal Dictionary<string, COLLADAImage> ImageDict
        {
            get
            {
                // Built once. A second image with the same Id, or one with a null Id, makes
                // Dictionary.Add throw while the dictionary is being filled.
                if (mImageDict == null)
                {
                    mImageDict = new Dictionary<string, COLLADAImage>();
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADAImage.cElementName);
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            COLLADAImage i = new COLLADAImage(nodes[x]);
                            mImageDict.Add(i.Id, i);
                        }
                    }
                }

                return mImageDict;
            }
        }

        internal COLLADALibraryImages(XmlNode ThisElement)
            : base(ThisElement)
        {
        }

        /// <summary>
        /// Gets image from library images with given Id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public COLLADAImage GetImage(string Id)
        {
            Id = COLLADAReader.RemoveLocalReferencePrefix(Id);
            // TryGetValue leaves ret null when no image has this Id, so an unknown reference
            // returns null instead of throwing.
            ImageDict.TryGetValue(Id, out COLLADAImage ret);
            return ret;
        }
    }
}
