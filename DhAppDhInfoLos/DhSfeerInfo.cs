/*
 * Holds the description, id, CAD code and display style of one sfeer as four plain properties.
 * DhSferenDbInfo creates one of these for each data line of its sferen file and stores it under
 * SfeerId.
 */
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;


namespace DhAppDhInfoLos
{
    /// <summary>
    /// COM guid voor class DhSfeerInfo
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [GuidAttribute("44EDF564-924E-44ab-82BC-8CC77A9EDD1B")]
    public class DhSfeerInfo : IDhSfeerInfo
    {
        #region private variables

        string mOmschrijving = "";
        /// <summary>
        /// SfeerId alone starts as null. When read from the file it receives the soort_id column,
        /// kept exactly as written, including any braces.
        /// </summary>
        string mSfeerId;
        string mCadCode = "";
        string mAfbeeldstijl = "";
        #endregion

        #region implementeer: IDhSfeerInfo
        /// <summary>
        /// Filled from the omschrijving column. If the file's header lacks that column, the value
        /// stays the empty string the loader starts with.
        /// </summary>
        public string Omschrijving
        {
            get
            {
                return mOmschrijving;
            }

            set
            {
                mOmschrijving = value;
            }
        }

        public string SfeerId
        {
            get
            {
                return mSfeerId;
            }

            set
            {
                mSfeerId = value;
            }
        }

        public string CadCode
        {
            get
            {
                return mCadCode;
            }

            set
            {
                mCadCode = value;
            }
        }

        public string Afbeeldstijl
        {
            get
            {
                return mAfbeeldstijl;
            }

            set
            {
                mAfbeeldstijl = value;
            }
        }
        #endregion
    }
}
