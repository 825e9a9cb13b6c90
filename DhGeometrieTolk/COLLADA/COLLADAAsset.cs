using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA asset; only the unit and the up axis are read, once, in the constructor.
    /// </summary>
    [DebuggerDisplay("COLLADAAsset, UnitMeter={UnitMeter}, UpAxis={UpAxis}")]
    public sealed class COLLADAAsset
    {
        internal const string cElementName = "asset";
        private const string cNodeUnit = "unit";
        private const string cNodeUpAxis = "up_axis";
        private const string cAttrMeter = "meter";

        /// <summary>
        /// UpAxisOption
        /// </summary>
        public enum UpAxisOption
        {
            X_UP,
            Y_UP,
            Z_UP,
        }

        private readonly double mUnitMeter = 1.0;
        private readonly UpAxisOption mUpAxis = UpAxisOption.Y_UP;

        /// <summary>
        /// Metres per unit of the document; 1.0 when unit is absent
        /// </summary>
        public double UnitMeter => mUnitMeter;

        /// <summary>
        /// Up axis; Y_UP when up_axis is absent
        /// </summary>
        public UpAxisOption UpAxis => mUpAxis;

        internal COLLADAAsset(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            XmlNode attr = COLLADAReader.GetAttribute(ThisElement, cNodeUnit, cAttrMeter);
            if (attr != null)
            {
                mUnitMeter = COLLADAFloat.Parse(attr);
            }

            XmlNode upAxis = ThisElement[cNodeUpAxis];
            if (upAxis != null && !Enum.TryParse(upAxis.InnerText.Trim(), out mUpAxis))
            {
                throw new ArgumentException("Error in node \"" + cNodeUpAxis + "\"; supplied: \"" + upAxis.InnerText + "\" while expecting X_UP, Y_UP or Z_UP.");
            }
        }
    }
}
