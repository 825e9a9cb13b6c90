using System;
using System.Collections.Generic;
using System.Xml;
using LorsaLin;
using DhObject;
using DhGebouwModel;
using DhGeometrie;
using Stramien.Gebouw;

namespace DhGebouwModel.Modifications
{
    /// <summary>
    /// A change in the dwelling structure
    /// </summary>
    public class UpdateDwellingModification : BuildingModelModification
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateDwellingModification()
            : base()
        { }

        /// <summary>
        /// Constructor, inheriting DescriptiveName, InstanceIds, Trigger
        /// </summary>
        /// <param name="DwellingId"></param>
        /// <param name="trigger"></param>
        public UpdateDwellingModification(Guid DwellingId, BuildingModelModificationTrigger trigger)
            : base("Update dwelling", new DhBasisGuidLijst(DwellingId), trigger)
        { }

        /// <summary>
        /// carries out the modification on the specified building model
        /// </summary>
        /// <param name="buildingModel"></param>
        /// <param name="searchModel"></param>
        /// <returns>the ids of the objects affected by the modification</returns>
        public override DhBasisGuidLijst Apply(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhBasisGuidLijst changedIds = new DhBasisGuidLijst();
            // Only the first instance id is used; the constructor supplies exactly one, and an
            // empty list read from XML throws here.
            DwellingSanitizer.UpdateDwelling(buildingModel.GeefInstantie(InstanceIds[0]), buildingModel, searchModel, (DhGeGeometrie)null);
            changedIds.Add(InstanceIds[0]);
            return changedIds;
        }

        /// <summary>
        /// Returns a list of all button modifications that are consequences of this modification object
        /// </summary>
        /// <param name="buildingModel"></param>
        /// <returns></returns>
        public override List<BuildingModelModification> Consequences(DhInstantiesModel buildingModel)
        {
            // A dwelling update never produces follow-up modifications.
            return new List<BuildingModelModification>();
        }

        /// <summary>
        /// Test of deze classe dezelfde is als PA
        /// </summary>
        /// <param name="PA"></param>
        /// <returns></returns>
        public override bool Equals(IDhBasisObject PA)
        {
            if (PA is UpdateDwellingModification)
            {
                UpdateDwellingModification dwm = PA as UpdateDwellingModification;
                // This is equal only to another dwelling update on the same instance ids.
                return base.Equals(dwm);
            }
            return false;
        }

        /// <summary>
        /// To store this object's state in an XmlNode
        /// </summary>
        /// <param name="ParentNode"></param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node1 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node1, mVersion);
            // The base element is written as the first child, which XmlRead expects.
            base.XmlWrite(node1);
        }

        /// <summary>
        /// To read the object's state from an XMLNode
        /// </summary>
        /// <param name="Node"></param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node1 = DhXml.XmlGetElement(Node);
            // Unlike the other readers, the base state is read whatever version is returned.
            DhXml.XmlReadVersion(node1, mVersion, mKlasseNaam);
            base.XmlRead(node1.ChildNodes[0]);
        }

        /// <summary>
        /// Derived class name, requires registration for creation
        /// </summary>
        private const string mKlasseNaam = "DhGebouwModel.Modifications.UpdateDwellingModification";

        /// <summary>
        /// Versie waarin heet resultaat is opgeslagen in xml, moet overeenkomen met die in XmlSchrijf
        /// </summary>
        private const int mVersion = 1;      
    }
}
