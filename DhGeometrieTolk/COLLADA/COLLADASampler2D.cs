/*
 * Collects the sampler2D parameters of a common-profile element as pairs of a sid and an image
 * reference, each held in an immutable COLLADASampler2D. Retrieve picks its path with
 * COLLADAReader.IsVersion1_5_0. For that version the image comes straight from the url of
 * instance_image. For older documents the sampler's source text names another newparam, whose 2D
 * surface gives the image through init_from, and ToXPathLiteral quotes that name so it can sit
 * inside the second query.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    [DebuggerDisplay("COLLADASampler2D, Sid={Sid}, Image={Image}")]
    public sealed class COLLADASampler2D
    {
        private const string cNodeNewparam = "newparam";
        private const string cNodeSampler2D = "sampler2D";
        private const string cAttrSid = "sid";


        private const string cNodeSurface = "surface";
        private const string cAttrType = "type";
        private const string cNodeInitFrom = "init_from";
        private const string cNodeSource = "source";
        private const string cNodeInstanceImage = "instance_image";
        private const string cAttrUrl = "url";


        private readonly string mSid;
        private readonly string mImage;


        public string Sid
        {
            get { return mSid; }
        }


        public string Image
        {
            get { return mImage; }
        }


        private COLLADASampler2D(string Sid, string Image)
        {
            this.mSid = Sid;
            this.mImage = Image;
        }


        /// <summary>
        /// Returns null rather than an empty collection when nothing matches or no node list comes
        /// back, and throws ArgumentException for any element not named as
        /// COLLADAProfileCommon.cElementName.
        /// </summary>
        internal static ReadOnlyCollection<COLLADASampler2D> Retrieve(XmlNode ProfileNode)
        {
            // Validate the supplied node
            if (ProfileNode.Name != COLLADAProfileCommon.cElementName)
                throw new ArgumentException("Wrong node; supplied: \"" + ProfileNode.Name + "\" while expecting: \"" + COLLADAProfileCommon.cElementName + "\".");

            // Retrieve the available instances
            List<COLLADASampler2D> mSamplers2D = new List<COLLADASampler2D>();

            if (COLLADAReader.IsVersion1_5_0(ProfileNode.OwnerDocument))
            {
                // Version 1.5.0
                string Query = string.Format("child::{{0}}{0}[@{1}]/{{0}}{2}/{{0}}{3}/@{4}",
                    cNodeNewparam, cAttrSid,
                    cNodeSampler2D,
                    cNodeInstanceImage, cAttrUrl);
                // Each selected node is a url attribute; the doubled braces survive string.Format
                // as {0} placeholders in the query passed to COLLADAReader.SelectNodes.
                XmlNodeList SamplersNode = COLLADAReader.SelectNodes(ProfileNode, Query);
                if (SamplersNode == null) return null;
                foreach (XmlNode SamplerNode in SamplersNode)
                {
                    string       Image  = SamplerNode.InnerText;
                    // The url attribute's owner is instance_image, its parent is sampler2D, and
                    // the grandparent is the newparam whose sid the query required to exist.
                    string       Sid    = ((XmlAttribute)SamplerNode).OwnerElement.ParentNode.ParentNode.Attributes[cAttrSid].InnerText;
                    COLLADASampler2D Sampler2D = new COLLADASampler2D(Sid, Image);
                    mSamplers2D.Add(Sampler2D);
                }
            }
            else
            {
                // Older versions
                string Query = string.Format("child::{{0}}{0}[@{1}]/{{0}}{2}/{{0}}{3}",
                    cNodeNewparam, cAttrSid,
                    cNodeSampler2D,
                    cNodeSource);
                XmlNodeList SourcesNode = COLLADAReader.SelectNodes(ProfileNode, Query);
                if (SourcesNode == null) return null;
                foreach (XmlNode SourceNode in SourcesNode)
                {
                    string Source = SourceNode.InnerText;
                    string Sid    = SourceNode.ParentNode.ParentNode.Attributes[cAttrSid].InnerText;

                    // Finds the newparam whose sid equals the source text and takes init_from
                    // under its surface of type 2D; a source with no such surface adds no sampler.
                    Query = "child::{0}" + cNodeNewparam + "[@" + cAttrSid + "=" + ToXPathLiteral(Source) + "]/{0}" + cNodeSurface + "[@" + cAttrType + "='2D']/{0}" + cNodeInitFrom;
                    XmlNode InitFromNode = COLLADAReader.SelectSingleNode(ProfileNode, Query);
                    if (InitFromNode != null)
                    {
                        string       Image  = InitFromNode.InnerText;
                        COLLADASampler2D Sampler2D = new COLLADASampler2D(Sid, Image);
                        mSamplers2D.Add(Sampler2D);
                    }
                }
            }
            return mSamplers2D.Count > 0 ? mSamplers2D.AsReadOnly() : null;
        }


        /// <summary>
        /// XPath string literals have no escape sequence, so the value is wrapped in single quotes
        /// when it has no apostrophe, in double quotes when it has no double quote, and split into
        /// a concat otherwise; null becomes ''.
        /// </summary>
        private static string ToXPathLiteral(string Value)
        {
            if (Value == null) Value = string.Empty;
            if (Value.IndexOf('\'') < 0) return "'" + Value + "'";
            if (Value.IndexOf('"') < 0) return "\"" + Value + "\"";
            // For a'b"c the result is concat('a',"'",'b"c'), with the apostrophe supplied as its
            // own double-quoted piece.
            return "concat('" + Value.Replace("'", "',\"'\",'") + "')";
        }
    }
}
