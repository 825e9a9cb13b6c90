/*
 * Returns the stored data model text for a DhDbDataModelVersies value by reading the matching
 * string resource.
 */
using ValleZa.Properties;

namespace ValleZa
{
    internal class DhDbDataModelResourceLezer
    {
        #region 1. Construeren en afbreken
        private DhDbDataModelResourceLezer()
        {
        }
        #endregion

        #region 3. Openbare  functies
        /// <summary>
        /// vHuidig maps to the DataModel resource, and v04 and v03 to their own; any other value
        /// cast to the enum has no case and returns the empty string.
        /// </summary>
        public static string Lees(DhDbDataModelVersies versie)
        {
            string DataModelFileNaam = "";
            switch (versie)
            {
                case DhDbDataModelVersies.vHuidig:
                    DataModelFileNaam = Resources.DataModel;
                    break;
                case DhDbDataModelVersies.v04:
                    DataModelFileNaam = Resources.DataModel_v04;
                    break;
                case DhDbDataModelVersies.v03:
                    DataModelFileNaam = Resources.DataModel_v03;
                    break;
            }

            return DataModelFileNaam;
        }
        #endregion 
    }
}
