using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DhObject;
using DorviNo;

namespace TelteNor.Models
{
    /// <summary>
    /// Het product van een te vergelijken resultaat: de instantie, de merkserie en het kenmerk uit de deelobjecten
    /// en de eigenschappen met hun waarden.
    /// </summary>
    public class ProductInstantie
    {
        private ZoekResultaatVergelijkItem mBron;
        private List<EigenschapItem> mEigenschappen;

        public ProductInstantie(ZoekResultaatVergelijkItem bron)
        {
            mBron = bron;
        }

        public DhInstantie Instantie
        {
            get { return mBron.Instantie; }
        }

        public string MerkSerie
        {
            get { return GeefDONaam(d => !d.DOT.IsKenmerk && AldeRenDictionary.ObjectType(d.DOT.ID).DbDeelobjectType == DhDbDeelobjectType.EnkveldingLeaf); }
        }

        public string Kenmerk
        {
            get { return GeefDONaam(d => d.DOT.IsKenmerk); }
        }

        private string GeefDONaam(System.Func<DOInfo, bool> soort)
        {
            DOInfo lDO = mBron.DO == null ? null : mBron.DO.GeefDOs().LastOrDefault(soort);
            return lDO == null ? "" : lDO.SysNaam;
        }

        /// <summary>
        /// De eigenschappen van de instantie met hun waarden, een keer opgehaald.
        /// </summary>
        public List<EigenschapItem> GeefEigenschappen()
        {
            if (mEigenschappen == null)
            {
                mEigenschappen = new List<EigenschapItem>();
                if (Instantie == null) return mEigenschappen;
                foreach (DhItemEigenschap lEig in Instantie.Items.OfType<DhItemEigenschap>())
                {
                    bool lGelukt = false;
                    object lWaarde = Instantie.GeefEigenschap(lEig.Naam, ref lGelukt);
                    mEigenschappen.Add(new EigenschapItem { Naam = lEig.Naam, Waarde = lGelukt && lWaarde != null ? lWaarde.ToString() : "", Tonen = true });
                }
            }
            return mEigenschappen;
        }
    }
}
