using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System.Xml.Serialization;
using System.Windows;
using Autodesk.Revit.DB.Architecture;
using ZenneZo;

namespace LanlaVo.Kozijnen.UI
{
    /// <summary>
    /// container die de metegegeven gegevens voor het maken, aanpassen
    /// </summary>
    public class kozijnData
    {
        // object ExEvent
        private ExternalEvent m_ExEvent = null;
        /// <summary>
        /// command request
        /// </summary>
        private CommonRequest m_Request = new CommonRequest();

        /// <summary>
        /// request waarmee tegemoetgekomen wordt aan uitvoeringswens daarvan
        /// </summary>
        private CommonRequestId m_requestID;
        /// <summary>
        /// eigenschap waarmee de omvang van de gegevens kan worden opgehaald
        /// </summary>
        public CommonRequest Request
        {
            get
            {
                return m_Request;
            }
            set
            {
                m_Request = value;
                // Setting the request also hands it to Utils, so Utils keeps pointing at the same
                // request object as this container.
                Utils.Request = m_Request;
            }
        }
        /// <summary>
        /// eigenschap waarmee de instantie van ExternalEvent kan worden geset
        /// </summary>
        public ExternalEvent ExEvent
        {
            get { return m_ExEvent; }
            set
            {
                m_ExEvent = value;
                // Utils gets the same ExternalEvent, so a request raised through Utils fires the
                // event this container holds.
                Utils.ExEvent = value;
            }
        }
        /// <summary>
        /// Met deze eigenschap kan worden vastgelegd wat hij moet gaan uitvoeren na de ExternalEvent
        /// wordt getriggered.
        /// </summary>
        public CommonRequestId requestID { get { return m_requestID; } set { m_requestID = value; } }
        public kozijnDraaiID mDraaiRichting { get; set; }
        public string param { get; set; } = string.Empty;
        public string mDeurType { get; set; } = string.Empty;
        public string mDeurModel { get; set; } = string.Empty;
        public string suskast { get; set; } = string.Empty;

        /// <summary>
        /// x-afmeting kozijn, verdere bepaling gebeurd in de container
        /// </summary>
        public double mXSize { get; set;  } = 850.0;
        /// <summary>
        /// y-afmeting kozijn, verdere bepaling gebeurd in de container
        /// </summary>
        public double mYSize { get; set; } = 2300.0;
        /// <summary>
        /// hoogte van de opening
        /// </summary>
        public double kozijnHoogte { get; set; } = 800.0;
        /// <summary>
        /// breedte van de opening
        /// </summary>
        public double kozijnBreedte { get; set; } = 1200.0;
        /// <summary>
        /// borstweringshoogte van de opening
        /// </summary>
        public double kozijnBorstweringsHoogte { get; set; } = 800.0;
        public bool mFixedSize { get; set; }
        public bool mWaitingForUitvoeren { get; set; }
        public bool mWaitingForTest { get; set; }
        /// <summary>
        /// The rebate sits on the inside unless the user turns this off.
        /// </summary>
        public bool SponningBinnen { get; set; } = true;
        public bool ladenHuidigeSelectie { get; set; }
        public WallType wt { get; set; }
        public kozijnData()
        {
        }
    }
}
