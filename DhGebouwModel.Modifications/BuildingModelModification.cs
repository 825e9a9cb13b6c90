using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using LorsaLin;
using DhObject;

namespace DhGebouwModel.Modifications
{
    /// <summary>
    /// A generalized modification action
    /// </summary>
    abstract public class BuildingModelModification : DhBasisObject
    {
        /// <summary>
        /// creates a default modificaiton
        /// </summary>
        protected BuildingModelModification()
        { 
            mDescriptiveName = "";
            // The timestamp is the local time at construction, not at Apply; XmlRead overwrites it
            // with the stored value.
            mTimestamp = DateTime.Now;
            mInstanceIds = new DhBasisGuidLijst();
            mTrigger = null;
        }

        /// <summary>
        /// A constructor, initializing the descriptivename, the instances that are affected, the time and the trigger for the action
        /// </summary>
        /// <param name="descriptiveName"></param>
        /// <param name="instanceIds"></param>
        /// <param name="trigger"></param>
        protected BuildingModelModification(string descriptiveName, IEnumerable<Guid> instanceIds, BuildingModelModificationTrigger trigger)
        {
            mDescriptiveName = descriptiveName;
            mTimestamp = DateTime.Now;
            // The ids are copied into a new list, so later changes to the caller's sequence do not
            // affect this modification.
            mInstanceIds = new DhBasisGuidLijst(instanceIds);
            mTrigger = trigger;
        }

        /// <summary>
        /// carries out the modification on the specified building model
        /// </summary>
        /// <param name="buildingModel"></param>
        /// <param name="searchModel"></param>
        /// <returns>the ids of the objects affected by the modification</returns>
        abstract public DhBasisGuidLijst Apply(DhInstantiesModel buildingModel, DhModel searchModel);

        /// <summary>
        /// Returns a list of all button modifications that are consequences of this modification object
        /// </summary>
        /// <param name="buildingModel"></param>
        /// <returns></returns>
        abstract public List<BuildingModelModification> Consequences(DhInstantiesModel buildingModel);

        /// <summary>
        /// Descriptive name, to serve as an action in the undo and redo stack
        /// </summary>
        public string DescriptiveName
        {
            get { return mDescriptiveName; }
        }

        /// <summary>
        /// Instances that are affected by this modification
        /// </summary>
        public DhBasisGuidLijst InstanceIds
        {
            get { return mInstanceIds; }
        }

        /// <summary>
        /// The time the modification was carried out
        /// </summary>
        public DateTime Timestamp
        {
            get { return mTimestamp; }
        }

        /// <summary>
        /// The source of the modification
        /// </summary>
        public BuildingModelModificationTrigger Trigger
        {
            get { return mTrigger; }
        }

        /// <summary>
        /// The complete trace of the modification
        /// </summary>
        virtual public string LogEntry
        {
            get { 
                StringBuilder sb = new StringBuilder();
                // The timestamp is formatted with the application's standard culture rather than
                // the current thread culture, so log lines look the same on every machine.
                sb.Append(Convert.ToString(mTimestamp, DhCultureInfo.Standaard.DateTimeFormat));
                sb.Append(" ");
                // A null trigger throws here; only the parameterless constructor and a stored
                // entry without a Trigger element leave it null.
                sb.Append(mTrigger.LogEntry);
                sb.Append(": ");
                sb.Append(DescriptiveName);
                sb.Append(" on ");
                sb.Append(InstanceIds.ToString());
                return sb.ToString(); 
            }
        }

        /// <summary>
        /// Test if the two objects are equal usinmg the DhInstantie idd's
        /// </summary>
        /// <param name="PA"></param>
        /// <returns></returns>
        public override bool Equals(IDhBasisObject PA)
        {
            if (PA is BuildingModelModification)
            {
                BuildingModelModification bmm = PA as BuildingModelModification;
                // Two modifications are equal when their instance id lists are equal, whatever
                // their name, time, trigger or subclass; subclasses narrow this by type.
                return mInstanceIds.Equals(bmm.mInstanceIds);
            }
            return false;
        }

        /// <summary>
        /// To store this object's state in an XmlNode
        /// </summary>
        /// <param name="ParentNode"></param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Element layout: class element, version, base object state as first child, then the
            // InstanceIds and Trigger children. XmlRead depends on this order.
            XmlElement node2 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node2, mVersion);
            base.XmlWrite(node2);
            DhXml.XmlWriteAttribute(node2, "Description", mDescriptiveName);
            DhXml.XmlWriteAttribute(node2, "Timestamp", mTimestamp);
            XmlNode ids = DhXml.XmlCreateElement(node2, "InstanceIds");
            mInstanceIds.XmlWrite(ids);
            XmlNode trig = DhXml.XmlCreateElement(node2, "Trigger");
            // A null trigger throws here, so every saved modification needs a trigger.
            mTrigger.XmlWrite(trig);
        }

        /// <summary>
        /// To read the object's state from an XMLNode
        /// </summary>
        /// <param name="Node"></param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node1 = DhXml.XmlGetElement(Node);
            int version = DhXml.XmlReadVersion(node1, mVersion, mKlasseNaam);
            // The base state is read from the first child, which matches where XmlWrite places
            // base.XmlWrite.
            base.XmlRead(node1.ChildNodes[0]);
            if (version >= 1)
            {
                mDescriptiveName = DhXml.XmlReadString(node1, "Description", mKlasseNaam);
                mTimestamp = DhXml.XmlReadDate(node1, "Timestamp", mKlasseNaam);
                // The id list is reset first, so an element without InstanceIds yields an empty
                // list rather than keeping the old ids.
                mInstanceIds = new DhBasisGuidLijst();
                int xmlnr = DhXml.XmlFindNode(node1, "InstanceIds");
                if (xmlnr >= 0)
                {
                    XmlElement ids = DhXml.XmlGetElement(node1, xmlnr, "InstanceIds", mKlasseNaam);
                    mInstanceIds.XmlRead(ids.ChildNodes[0]);
                }
                // A missing Trigger element leaves the trigger null, which makes a later LogEntry
                // or XmlWrite throw.
                mTrigger = null;
                xmlnr = DhXml.XmlFindNode(node1, "Trigger");
                if (xmlnr >= 0)
                {
                    XmlElement trig = DhXml.XmlGetElement(node1, xmlnr, "Trigger", mKlasseNaam);
                    string className = DhXml.XmlGetClassName(trig.ChildNodes[0]);
                    // The trigger type is created by its registered class name; the trigger's
                    // assembly must be registered, or the cast yields null and the next line
                    // throws.
                    mTrigger = DhRegistratie.Maak(className) as BuildingModelModificationTrigger;
                    mTrigger.XmlRead(trig.ChildNodes[0]);
                }
            }
        }

        private string mDescriptiveName;
        private DhBasisGuidLijst mInstanceIds;
        private DateTime mTimestamp;
        private BuildingModelModificationTrigger mTrigger;
        /// <summary>
        /// This version is written by XmlWrite and checked by XmlRead; raise it together with any
        /// change to the element layout.
        /// </summary>
        private const int mVersion = 1; // de versie waarin het XML result is opgeslagen, moet hetzelfde zijn als in XMLSchrijf
        private const string mKlasseNaam = "DhGebouwModel.Modifications.BuildingModelModification";
    }
}
