/*
 * A comparison search result whose product instance is built lazily on the first read of Product;
 * that read also registers the instance with the session's build and result controllers and marks
 * this item as currently visible.
 */
using System.Collections.Generic;
using DBB = CYMELIA;

namespace TelteNor.Models
{
    public class ZoekResultaatVergelijkItem : ZoekResultaatBouwdeel
    {
        private ProductInstantie mProductInstantie;
        private List<string> mVelden = new List<string>();
        private DBB.ZoekuitkomstInfo mZoekInfo;


        public ZoekResultaatVergelijkItem() { }

        public ZoekResultaatVergelijkItem(DhObject.DhInstantie bron) : base(bron) { }

        public ZoekResultaatVergelijkItem(ZoekResultaatBouwdeel bron) : base(bron)
        {
            WegSchrijfNaam = bron.WegSchrijfNaam;
        }

        public List<string> Velden {
            get { return mVelden; }
        }

        /// <summary>
        /// Stays null until Product has been read once, since only that getter creates it.
        /// </summary>
        public DBB.ZoekuitkomstInfo ZoekInfo {
            get { return mZoekInfo; }
        }

        public ProductInstantie Product {
            get {
                // Only the first read creates the instance and changes session state; later reads
                // return the cached object.
                if (mProductInstantie == null)
                {
                    mProductInstantie = new ProductInstantie(this);
                    Helpers.SessieHelper.ZoekSessie.OpbouwController.Set(mProductInstantie.Instantie);
                    mZoekInfo = new DBB.ZoekuitkomstInfo(mProductInstantie.Instantie, new DBB.Zoekgeschiedenis(Helpers.SessieHelper.ZoekSessie.Controller.UndoLijst));
                    Helpers.SessieHelper.ZoekSessie.ResultController.Set(mProductInstantie.Instantie, mZoekInfo);
                    Helpers.SessieHelper.ZoekSessie.HuidigeZichtbareInstantie = mProductInstantie;
                    Helpers.SessieHelper.ZoekSessie.HuidigeZichtbareResultaatBouwdeel = this;
                    // Properties are requested only after the instance has been registered with
                    // the session.
                    mProductInstantie.GeefEigenschappen();
                }
                return mProductInstantie;
            }
        }
    }
}
