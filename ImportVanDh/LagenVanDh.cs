/*
 * Wraps a layer name and maps it to a Revit built-in category by looking for fixed substrings in
 * that name.
 */
using System;
using Autodesk.Revit.DB;
using System.Runtime.InteropServices;

namespace ImportVanDh
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated for COM clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class LagenVanDh
    {
        #region Attributen
        #region Lokaal
        #endregion
        #endregion

        /// <summary>
        /// default construcotor
        /// </summary>
        /// 
        public LagenVanDh()
        {

        }
        /// <summary>
        /// Overloaded Constructor   
        /// </summary>
        /// <param name="Naam"></param>
        public LagenVanDh(string Naam)
        {
            this.LaagNaam = Naam;
        }
        #region Properties

        /// <summary>
        /// Starts empty so GeefCategory can call Contains without failing when only the default
        /// constructor is used; setting the name to null afterwards would make Contains throw.
        /// </summary>
        private string mLaagNaam = string.Empty;
        public string LaagNaam
        {
            get { return mLaagNaam; }
            set { mLaagNaam = value; }
        }
        #endregion
        #region Methoden
        /// <summary>
        /// Geef de Cymelia category
        /// </summary>

        public BuiltInCategory GeefCategory()
        {
            // The checks run in order, so a name containing both 31 and 28, such as 3128, yields
            // GenericModel. Names containing none of the three substrings also fall back to
            // GenericModel.
            if (LaagNaam.Contains("31"))
            {
                return BuiltInCategory.OST_GenericModel;
            }
            else
                if (LaagNaam.Contains("28"))
                {
                    return BuiltInCategory.OST_StructuralFraming;
                }
                else
                    if (LaagNaam.Contains("23"))
                    {
                        return BuiltInCategory.OST_StructuralFraming;
                    }
                    else
                        return BuiltInCategory.OST_GenericModel;



        }

        #endregion

    }
}
