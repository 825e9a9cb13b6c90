/*
 * Holds the description, id, CAD code and display style of one onderdeel as four plain properties.
 * DhOnderdelenDbInfo creates one of these for each data line of its tab-separated file and keys
 * its table by OnderdeelId.
 */
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;


namespace DhAppDhInfoLos
{
    /// <summary>
    /// COM guid voor class DhOnderdeelInfo
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [GuidAttribute("51E0DC5C-BD87-43C4-A7A6-B356F0A64309")]
    public class DhOnderdeelInfo : IDhOnderdeelInfo
    {

        #region private variables

        string mOmschrijving = "";
        /// <summary>
        /// Null until set, while the other three fields start as empty strings. When loaded from
        /// the file it holds the id exactly as written there, so GeefOnderdelenInfo finds it only
        /// if the file writes the id with braces.
        /// </summary>
        string mOnderdeelId;
        string mCadCode = "";
        string mAfbeeldstijl = "";
        #endregion

        #region implementeer: IDhOnderdeelInfo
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

        public string OnderdeelId
        {
            get
            {
                return mOnderdeelId;
            }

            set
            {
                mOnderdeelId = value;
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
