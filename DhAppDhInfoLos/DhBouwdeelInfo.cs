/*
 * Holds four text values describing one bouwdeel: its description, id, CAD code and display style,
 * each kept in a private field behind a plain get/set property. It carries data only and checks
 * nothing, so any string, null included, is stored and returned unchanged.
 */
using System;
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;


namespace DhAppDhInfoLos
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("36E79476-09A1-4C19-B574-70449AD3955A")]
    public class DhBouwdeelInfo : IDhBouwdeelInfo
    {
        #region Properties

        string mOmschrijving = "";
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

        /// <summary>
        /// Unlike the other three fields this one has no initializer, so BouwdeelId is null until
        /// it is set.
        /// </summary>
        string mBouwdeelId;
        public string BouwdeelId
        {
            get
            {
                return mBouwdeelId;
            }

            set
            {
                mBouwdeelId = value;
            }
        }

        string mCadCode = "";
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

        string mAfbeeldstijl = "";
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
