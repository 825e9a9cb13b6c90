/*
 * Turns the sub-object ids chosen on an instance into a description of how a roof edge ends: four
 * shape flags plus a height and a length. The instance constructor first resets everything through
 * Initaliseer, then reads the id list once and fills only the flags of the selected side. The
 * parameterless constructor stops after the reset. All results are public settable properties, so
 * a caller can still change them after construction.
 */
using System;
using System.Linq;
using Stramien.Ruimte;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel;
using LantaLio;
using LorsaLin;
using DhObject;
using DhGebouwModel.Grid;
using DhInvoegen;
using System.Xml.Serialization;
using FenteNia;
using TelroRix;
using LantaLio;
using GalreLin;
using DorviNo;

namespace Stramien.Gevel
{
    /// <summary>
    /// Reads how a roof edge ends, on the ridge or on the gutter side, from the selected sub-object
    /// ids.
    /// </summary>
    public class DhKnooplijnDak_Wand_Dakrand_kopstuk
    {
        #region fields
        public static string opbouwAansluitingBoven = "603923fd-f847-4443-8af9-3598cc1ad7ef";
        public static string opbouwAansluitingOnder = "e6b85e6a-673a-48c3-942a-381d34be6d6c";
        /// <summary>
        /// Geen is checked before either side id in the constructor.
        /// </summary>
        public static readonly Guid Geen = new Guid("b9254e6c-8117-4c36-86dd-d9682e6fec6c");
        public static readonly Guid BeeindigingNokzijde = new Guid("eff91c9b-1415-4429-b09e-3b0849938358");
        public static readonly Guid NokHoek = new Guid("6cc1acf2-4607-40ad-ad9a-391ac6f0f53d");
        public static readonly Guid NokHorizontaal = new Guid("49e76a6a-c3e9-4222-a0ee-15fb9fc67a2a");
        public static readonly Guid NokVerticaal = new Guid("04c7b2bd-ddf7-4bed-9968-86f3d72d3bbd");
        /// <summary>
        /// The gutter side has four shape ids against three on the ridge side, because only the
        /// gutter side can end in a tray (BakEinde).
        /// </summary>
        public static readonly Guid BeeindigingGootzijde = new Guid("f852f675-5528-4809-ad3d-1909abd07c3c");
        public static readonly Guid GootVerticaal = new Guid("876cc27a-654b-4af1-903a-3dfa27ccc374");
        public static readonly Guid GootHorizontaal = new Guid("f642bd37-3f10-43bc-98a3-277fb62188e5");
        public static readonly Guid GootHoek = new Guid("7832233f-c1e3-4031-9783-9da497f9137a");
        public static readonly Guid GootBak = new Guid("d02ae330-d320-4c57-b387-de55bb5d8262");
        #endregion

        #region konstructor

        public DhKnooplijnDak_Wand_Dakrand_kopstuk(DhInstantie instantie)
        {
            // The reset runs first, so any flag the chosen branch leaves alone stays false, and
            // both constructors start from the same state.
            this.Initaliseer();

            DhBasisGuidLijst gelekteDeelObjecten = instantie.GeefDeelObjectIds();

            // The "Geen" id overrides every other selection, so all flags stay false and the sizes
            // stay 0.
            if (gelekteDeelObjecten.Contains(Geen) == false)
            {
                // Ridge side is checked first. If both sides are selected, the gutter flags are
                // ignored.
                if (gelekteDeelObjecten.Contains(BeeindigingNokzijde))
                {
                    // Each flag is its own Contains check. Several shapes can be true at once, or
                    // none when only the side id is selected.
                    this.VerticaalEinde = gelekteDeelObjecten.Contains(NokVerticaal);
                    this.HorizontaalEinde = gelekteDeelObjecten.Contains(NokHorizontaal);
                    this.HoekEinde = gelekteDeelObjecten.Contains(NokHoek);

                    // Only the gutter side reads a length. For a ridge end Lengte stays 0.
                    this.Hoogte = instantie.GeefEigenschapWaarde<double>(Property.PartHeight, 0, true, true);
                }
                else if (gelekteDeelObjecten.Contains(BeeindigingGootzijde))
                {
                    this.VerticaalEinde = gelekteDeelObjecten.Contains(GootVerticaal);
                    this.HorizontaalEinde = gelekteDeelObjecten.Contains(GootHorizontaal);
                    this.HoekEinde = gelekteDeelObjecten.Contains(GootHoek);
                    this.BakEinde = gelekteDeelObjecten.Contains(GootBak);

                    // Sizes are read only inside a side branch. With neither side id present, both
                    // Lengte and Hoogte keep the 0 from the reset.
                    this.Lengte = instantie.GeefEigenschapWaarde<double>(Property.PartLength, 0, true, true);
                    this.Hoogte = instantie.GeefEigenschapWaarde<double>(Property.PartHeight, 0, true, true);
                }
            }
        }

        /// <summary>
        /// Gives an end with no flags and zero sizes.
        /// </summary>
        public DhKnooplijnDak_Wand_Dakrand_kopstuk()
        {
            this.Initaliseer();
        }

        /// <summary>
        /// Puts all six properties into the empty-end state: every flag false and both sizes 0.
        /// </summary>
        private void Initaliseer()
        {
            HorizontaalEinde = false;
            HoekEinde = false;
            VerticaalEinde = false;
            BakEinde = false;
            Hoogte = 0;
            Lengte = 0;
        }

        #endregion

        #region standard functions

        /// <summary>
        /// Nothing here keeps the flags mutually exclusive. A setter can combine them freely after
        /// construction.
        /// </summary>
        public bool HorizontaalEinde { get; set; }
        public bool VerticaalEinde { get; set; }
        public bool HoekEinde { get; set; }
        public double Hoogte { get; set; }
        public double Lengte { get; set; }
        public bool BakEinde { get; set; }
        #endregion
    }
}
