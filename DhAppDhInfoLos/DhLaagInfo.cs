/*
 * Holds one NL-SfB layer record as filled by DhLagenDbInfo.LeesAlsTekst and handed out through
 * IDhLagenInfo; each property simply wraps a backing field without checks.
 */
using System;
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;

namespace DhAppDhInfoLos
{
    /// <summary>
    /// SOLRADEXInfo starts at 0 here, but the file reader sets -1 when no solradex column is present.
    /// </summary>
    [Guid("EC3E2AA7-AA2C-421E-A10A-40C6C654DC4E")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhLaagInfo : IDhLagenInfo
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, so a record made with the
        /// parameterless constructor reads as empty text.
        /// </summary>
        private string mCode = "";
        private string mOmschrijving = "";
        private int mSOLRADEXInfo = 0;
        private string mALFAInfo = "";
        private string mRevitInfo = "";

        #region IDhLagenInfo Members
        public string Code
        {
            get { return mCode; }
            set { mCode = value; }
        }
        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }
        public int SOLRADEXInfo
        {
            get { return mSOLRADEXInfo; }
            set { mSOLRADEXInfo = value; }
        }

        /// <summary>
        /// Kept as text, unlike the integer ALFACode of raw materials, so this value is not parsed
        /// when the file is read.
        /// </summary>
        public string ALFAInfo
        {
            get { return mALFAInfo; }
            set { mALFAInfo = value; }
        }

        public string RevitInfo
        {
            get { return mRevitInfo; }
            set { mRevitInfo = value; }
        }
        #endregion

        public DhLaagInfo()
        {
        }
    }
}
