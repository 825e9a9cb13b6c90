using System.Xml;
using LorsaLin;

namespace DhGebouwModel.Modifications
{
    /// <summary>
    /// An abstract class, representing the trigger for a building model modification
    /// </summary>
    abstract public class BuildingModelModificationTrigger
    {
        /// <summary>
        /// The written debug form
        /// </summary>
        abstract public string LogEntry { get; }

        /// <summary>
        /// Writes one child element under ParentNode; BuildingModelModification.XmlRead reads that
        /// element back as the Trigger's first child.
        /// </summary>
        abstract public void XmlWrite(XmlNode ParentNode);

        /// <summary>
        /// Receives the element written by XmlWrite.
        /// </summary>
        abstract public void XmlRead(XmlNode Node);

        /// <summary>
        /// default constructor, no contents
        /// </summary>
        protected BuildingModelModificationTrigger()
        { }
    }

    /// <summary>
    /// Derived class, automated trigger
    /// </summary>
    public class AutomatedTrigger : BuildingModelModificationTrigger
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public AutomatedTrigger()
            : base()
        {
            // An empty source id marks a trigger that was not built from a source modification.
            mSourceId = System.Guid.Empty;
        }

        /// <summary>
        /// a constructor, sets the Id of the source modication
        /// </summary>
        /// <param name="source">the modification that is the source of this trigger</param>
        public AutomatedTrigger(BuildingModelModification source)
            : base()
        {
            // Only the id of the source is kept, not a reference, so the trigger stays valid after
            // save and load; source must not be null.
            mSourceId = source.ObjectId;
        }

        /// <summary>
        /// returs the ID of the source modification
        /// </summary>
        public System.Guid SourceId
        {
            get { return mSourceId; }
        }

        /// <summary>
        /// Log representation
        /// </summary>
        public override string LogEntry
        {
            get
            {
                // The source id is logged in the default Guid format.
                return "automated by " + mSourceId.ToString();
            }
        }

        /// <summary>
        /// To store the state of this object in the Xml Node
        /// </summary>
        /// <param name="ParentNode">Node in which to store this objects state</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node1 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node1, mVersion);
            // The trigger has no base object state, unlike the modifications, so it holds only its
            // version and SourceId.
            DhXml.XmlWriteAttribute(node1, "SourceId", mSourceId);
        }

        /// <summary>
        /// To store the state of this object in the Xml Node
        /// </summary>
        /// <param name="Node">Node from which to read</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node1 = DhXml.XmlGetElement(Node);
            int version = DhXml.XmlReadVersion(node1, mVersion, mKlasseNaam);
            if (version >= 1)
            {
                mSourceId = DhXml.XmlReadGuid(node1, "SourceId", mKlasseNaam);
            }
       }

        /// <summary>
        /// store here the Id of the modification that triggered this one
        /// </summary>
        private System.Guid mSourceId;

        /// <summary>
        /// Derived class name, requires registration for creation
        /// </summary>
        private const string mKlasseNaam = "DhGebouwModel.Modifications.AutomatedTrigger";

        /// <summary>
        /// Versie waarin heet resultaat is opgeslagen in xml, moet overeenkomen met die in XmlSchrijf
        /// </summary>
        private const int mVersion = 1;
    }

    /// <summary>
    /// Derived class, to represent user actions
    /// </summary>
    public class UserAction : BuildingModelModificationTrigger
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public UserAction()
            : base()
        {
            mUserName = "";
            // A user id of zero means no user was given.
            mUserId = 0;
            mUserRole = "";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="userId"></param>
        /// <param name="userRole"></param>
        public UserAction(string userName, int userId, string userRole)
            : base()
        {
            mUserName = userName;
            mUserId = userId;
            mUserRole = userRole;
        }

        /// <summary>
        /// Returns the user name
        /// </summary>
        public string UserName
        {
            get { return mUserName; }
        }

        /// <summary>
        /// Returns the user ID
        /// </summary>
        public int UserId
        {
            get { return mUserId; }
        }

        /// <summary>
        /// Returns the user role
        /// </summary>
        public string UserRole
        {
            get { return mUserRole; }
        }

        /// <summary>
        /// Log representation
        /// </summary>
        public override string LogEntry
        {
            get
            {
                // Only the user name goes into the log; the id and role are kept for storage only.
                return "action by " + mUserName;
            }
        }

        /// <summary>
        /// To store the state of this object in the Xml Node
        /// </summary>
        /// <param name="ParentNode">Node in which to store this objects state</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node1 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node1, mVersion);
            DhXml.XmlWriteAttribute(node1, "UserName", mUserName);
            // The id is stored as an attribute and read back with XmlReadInt, so it round-trips as
            // an int.
            DhXml.XmlWriteAttribute(node1, "UserId", mUserId);
            DhXml.XmlWriteAttribute(node1, "UserRole", mUserRole);
        }

        /// <summary>
        /// To store the state of this object in the Xml Node
        /// </summary>
        /// <param name="Node">Node from which to read</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node1 = DhXml.XmlGetElement(Node);
            int version = DhXml.XmlReadVersion(node1, mVersion, mKlasseNaam);
            if (version >= 1)
            {
                mUserName = DhXml.XmlReadString(node1, "UserName", mKlasseNaam);
                mUserId = DhXml.XmlReadInt(node1, "UserId", mKlasseNaam);
                mUserRole = DhXml.XmlReadString(node1, "UserRole", mKlasseNaam);
            }
       }

        /// <summary>
        /// user's name
        /// </summary>
        private string mUserName;

        /// <summary>
        /// user's Id
        /// </summary>
        private int mUserId;

        /// <summary>
        /// user's role such as admin, normal, visitor
        /// </summary>
        private string mUserRole;

        /// <summary>
        /// Derived class name, requires registration for creation
        /// </summary>
        private const string mKlasseNaam = "DhGebouwModel.Modifications.UserAction";

        /// <summary>
        /// Versie waarin heet resultaat is opgeslagen in xml, moet overeenkomen met die in XmlSchrijf
        /// </summary>
        private const int mVersion = 1;
    }
}
