/*
 * Holds the user's choices, sizes and flags, and publishes the request object and external event
 * it receives to the shared Utils class.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using LanlaVo.Transfer.Common;

namespace LanlaVo.Kozijnen.UI
{
    public class kozijnData
    {
        public string param { get; set; } = string.Empty;
        public string mDeurType { get; set; } = string.Empty;
        public string mDeurModel { get; set; } = string.Empty;
        public string suskast { get; set; } = string.Empty;

        private ExternalEvent m_ExEvent = null;
        private CommonRequest m_Request = new CommonRequest();
        public CommonRequest Request
        {
            get { return m_Request; }
            // Assigning Request or ExEvent also updates Utils, so code that reads Utils sees the
            // object last set here. The initial request is not copied there until this setter
            // runs.
            set { m_Request = value; Utils.Request = m_Request; }
        }
        public ExternalEvent ExEvent
        {
            get { return m_ExEvent; }
            set { m_ExEvent = value; Utils.ExEvent = value; }
        }

        private CommonRequestId m_requestID;
        public CommonRequestId requestID
        {
            get { return m_requestID; }
            set { 
                m_requestID = value;
            }
        }

        /// <summary>
        /// mXSize and mYSize start at 850 and 2300, and the kozijn width and height at 1200 and
        /// 800, until they are assigned.
        /// </summary>
        public double mXSize { get; set; } = 850;
        public double mYSize { get; set; } = 2300;
        public double kozijnHoogte { get; set; } = 800;
        public double kozijnBreedte { get; set; } = 1200;
        public double kozijnBorstweringsHoogte { get; set; } = 800;

        public kozijnDraaiID mDraaiRichting { get; set; }
        public bool mFixedSize { get; set; }
        public bool mWaitingForUitvoeren { get; set; } = false;
        public bool ladenHuidigeSelectie { get; set; } = false;
        public bool mWaitingForTest { get; set; } = false;
        public bool SponningBinnen { get; set; } = true;
        /// <summary>
        /// Null until a wall type is assigned; null! only silences the nullable warning.
        /// </summary>
        public WallType wt { get; set; } = null!;
    }
}
