/*
 * Keeps static, lazily loaded catalogues of connection parts (bottom, top and side intermediates,
 * sills, thresholds, lintels and trim battens), filters them for callers and copies chosen items
 * into an instance model. Each Geef method loads its list on first use through a private Lees
 * method, which builds instances in a temporary model from database relations or from a structure
 * search, turns each instance into a wrapper by reading properties keyed by the Guid fields, and
 * drops items whose geometry cannot be set. The Lees/SchrijfInvoeg methods move the settings of a
 * frame insertion between DhInvoeg objects and the property items of an instance. For bottom, top
 * and side they first read or write the common side data through LeesInvoegKant or
 * SchrijfInvoegKant, whose Oplossing decides whether the sub-parts are handled at all. When a
 * sub-part changes, the write methods delete the old sub-instance tree and link the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using GalreLin;
using DorviNo;
using DhDbData;
using DhDbData.Info;
using DhObject;
using CYMELIA;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using LorsaLin;

namespace DhInvoegen
{
    /// <summary>
    /// Static catalogue of connection parts. Each list is loaded from the database the first time
    /// it is asked for and is then kept for the life of the process; nothing here clears it.
    /// Nothing locks the lazy loads, so two threads could both load the same list at once.
    /// </summary>
    public class DhInvoegMagazijn
    {
        // members
        private static readonly Guid mEigenschapIdNeggemaat = new Guid("1dba90b1-18e6-460a-82d4-4564bc224a5a"); //5-8-2017
        /// <summary>
        /// These Guids are keys into Instantie.Items; every lookup casts the result with 'as
        /// DhItemEigenschap', so an item of another kind counts as absent and the value in the
        /// target object is left as it was.
        /// </summary>
        private static readonly Guid mEigenschapIdMiddenKozijnOpMiddenSchil = new Guid("e7f11b8e-4d2d-411e-8e1b-46e940b13a17"); //5-8-2017
        /// <summary>
        /// Read into and written from AfstandVoorkantSpouwlatTotReferentieVlakKozijn by
        /// LeesInvoegFrame and SchrijfInvoegFrame; on write a NaN distance becomes null.
        /// </summary>
        private static readonly Guid mEigenschapIdP10MinP6A = new Guid("bd34a374-0f0f-403d-8d76-6a155195797e"); //P10MinP6A 5-8-2017
        /// <summary>
        /// Decides the solution type of a side: a double here means hole-only in LeesInvoegKant,
        /// and SchrijfInvoegKant writes the margin only for hole-only sides.
        /// </summary>
        private static readonly Guid mEigenschapIdGatMarge = new Guid("1a56d2f3-1b54-40e4-8233-4bd98406c654"); //GatMarge    4-16-2008    
        /// <summary>
        /// Read and written by the bottom side only, for the sill overlap with the inner leaf.
        /// </summary>
        private static readonly Guid mEigenschapIdOverlapVensterbankBinnenblad = new Guid("157c5467-db77-4bfb-929d-9bc2896ca679");
        /// <summary>
        /// This id equals mEigenschapIdOverlapVensterbankBinnenblad, so the sill overlap and the
        /// trim-batten overlap read and write the same property.
        /// </summary>
        private static readonly Guid mEigenschapIdOverlapAftimmerlatBinnenblad = new Guid("157c5467-db77-4bfb-929d-9bc2896ca679");
        /// <summary>
        /// Read into OmzetAfstandBinnen and written from it by the top and side methods; the bottom
        /// side does not use it.
        /// </summary>
        private static readonly Guid mEigenschapIdOmzetBinnenblad = new Guid("a7bbbbd7-d44c-459c-97e8-69128ade9ba2"); //Omzetafstand    4-16-2008
        /// <summary>
        /// Maps to OmzetAfstand, without a 'Buiten' suffix on the target property, in both the top
        /// and side methods.
        /// </summary>
        private static readonly Guid mEigenschapIdOmzetBuitenblad = new Guid("6ca89e0f-07e2-45e5-bbed-179b761c42af");
        /// <summary>
        /// Read as an Int32 both for bottom intermediates and for thresholds; GeefDorpels filters
        /// thresholds on this value.
        /// </summary>
        private static readonly Guid mEigenschapIdDorpelType = new Guid("ce848d88-59d3-4953-8e65-c8037c76f20b");
        /// <summary>
        /// Stored as an integer and turned into DhKozijnStijlInvoegTypeEnum by
        /// VanEigenschapNaarKozijnStijlType, which throws on an unknown value.
        /// </summary>
        private static readonly Guid mEigenschapIdKozijnStijlType = new Guid("8b7dc236-be14-4907-8777-43795e6e4ee0");
        /// <summary>
        /// Stored as an integer and turned into SchilTypeEnum by VanEigenschapNaarSchilType for
        /// intermediates and lintels; GeefLateien filters on the result.
        /// </summary>
        private static readonly Guid mEigenschapIdMuurType = new Guid("b688528a-6e03-43f5-a044-4e3a53aa5514");
        /// <summary>
        /// Only a String value is taken as the intermediate name; other parts take their name from
        /// Instantie.Naam.
        /// </summary>
        private static readonly Guid mEigenschapIdNaam = new Guid("bf33903d-a2e9-4aa1-8b70-bcd5d37641ce");
        /// <summary>
        /// The four P6MinP3 ids below are read as doubles into the matching intermediate properties
        /// in LeesIntermediair.
        /// </summary>
        private static readonly Guid mEigenschapIdOmzetMagVanafP6MinP3 = new Guid("3711aed3-7871-4280-b312-68dc92f21a7a"); //5-8-2017
        private static readonly Guid mEigenschapIdOmzetMoetVanafP6MinP3 = new Guid("d6b3d51f-2630-48c1-b954-62a4021cea03"); //5-8-2017
        private static readonly Guid mEigenschapIdPastNietVanafP6MinP3 = new Guid("66612cb5-de5a-42df-9c6b-6ac3fd327725"); //5-8-2017
        private static readonly Guid mEigenschapIdPastVanafP6MinP3 = new Guid("cce8d288-8d07-472c-9d95-a5e248395b9e"); //5-8-2017
        /// <summary>
        /// Stellat and MetLood are read only as Boolean values; any other stored type leaves the
        /// intermediate default.
        /// </summary>
        private static readonly Guid mEigenschapIdStellat = new Guid("94e8d181-5ad8-4cd9-a83c-18a65379a657");
        private static readonly Guid mEigenschapIdMetLood = new Guid("53d6896e-9640-45a3-8ac5-c91e8cfcacf7"); //5-8-2017
        /// <summary>
        /// Read only for bottom intermediates, as an Int32 into StapNummer.
        /// </summary>
        private static readonly Guid mEigenschapIdStapNummer = new Guid("0a648748-6173-42cb-bc24-17266aabc954");
        /// <summary>
        /// Read by LeesIntermediair as a double distance; several lintel and threshold ids share
        /// this same value.
        /// </summary>
        private static readonly Guid mEigenschapIdP10MinP2 = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0"); //5-8-2017
        private static readonly Guid mEigenschapIdP3MinP10 = new Guid("73ea6f6d-c32c-4d5e-820d-5d8f9063452e"); //5-8-2017
        /// <summary>
        /// Read as a range in LeesDorpel and overwritten on the copied instance in
        /// KopieerDorpelNaarInstantie when the threshold has no fixed total size.
        /// </summary>
        private static readonly Guid mEigenschapIdTotaalMaat = new Guid("cab72e60-2f18-4622-8e7e-85728c15a306");
        /// <summary>
        /// Read through LeesBereik into OndergrensWel and BovengrensWel; OndergrensWel is then
        /// added to the gap when a variable threshold is sized.
        /// </summary>
        private static readonly Guid mEigenschapIdWelmaat = new Guid("b8cdf16a-4ce6-4aef-8fc4-1aae75fbd5f5");
        /// <summary>
        /// Read through LeesBereik into the lower and upper setting-room sizes of a threshold.
        /// </summary>
        private static readonly Guid mEigenschapIdStelmaat = new Guid("6702e4e2-6860-4be5-9bc3-b84a02d35095");
        /// <summary>
        /// Only the lower bound of this range is kept on the threshold.
        /// </summary>
        private static readonly Guid mEigenschapIdAfstandTOVOnderkantKozijn = new Guid("fecfc97a-4f70-4e0f-a3e0-5e4ac4985fef");
        /// <summary>
        /// Both bounds of this range are kept, as the lower and upper size relative to the bottom
        /// of the cavity batten.
        /// </summary>
        private static readonly Guid mEigenschapIdAfstandTOVOnderkantSpouwlat = new Guid("bbf22d2c-20b5-4884-835b-e6225b5f3d67");
        /// <summary>
        /// The ids of Rotatie, LateiType, the HoogteVragen and Verhoger/Verlager flags, the lintel
        /// heights and ExtraVerplaatsing all equal mEigenschapIdP10MinP2. Each of these reads the
        /// same property and keeps its value only when the type matches.
        /// </summary>
        private static readonly Guid mEigenschapIdRotatie = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        /// <summary>
        /// This id equals mEigenschapIdMetLood.
        /// </summary>
        private static readonly Guid mEigenschapIdMagMetLood = new Guid("53d6896e-9640-45a3-8ac5-c91e8cfcacf7");
        private static readonly Guid mEigenschapIdLateiType = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdHoogteVragenBuitenblad = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdHoogteVragenBinnenblad = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdBuitenbladVerhogerMogelijk = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdBinnenbladVerlagerMogelijk = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdLateiHoogteBuiten = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdLateiHoogteBinnen = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        private static readonly Guid mEigenschapIdExtraVerplaatsingVoorkantSpouwlat = new Guid("183784ad-f47d-47b4-ac17-ad471a45e0a0");
        /// <summary>
        /// This id equals mEigenschapIdTotaalMaat, so a width is read from the total-size property.
        /// </summary>
        private static readonly Guid mEigenschapIdBreedte = new Guid("cab72e60-2f18-4622-8e7e-85728c15a306");
        /// <summary>
        /// Part-object ids passed to DhDbDeelobjectRelatie.LeesLijst; only building objects related
        /// to the given id feed the matching catalogue.
        /// </summary>
        private static readonly Guid mDeelObjectIdIntermediairOnder = new Guid("2e8220bc-86d6-44e4-9e76-42950167d804");
        private static readonly Guid mDeelObjectIdIntermediairBoven = new Guid("0323d4e5-10e8-4dac-8ccf-7030e92c1801");
        private static readonly Guid mDeelObjectIdIntermediairZijkant = new Guid("a80c07ab-1ac4-4ef3-87c7-7094902eef30");
        /// <summary>
        /// Used only for the concrete sill list; the abstract sills come from the sill slot of a
        /// structure search.
        /// </summary>
        private static readonly Guid mDeelObjectIdVensterbank = new Guid("3dbbbb8e-914b-4367-be6d-77afc6a1057d");
        /// <summary>
        /// Used to select building objects for the trim-batten catalogue.
        /// </summary>
        private static readonly Guid mDeelObjectIdAftimmerlat = new Guid("9C74FDF2-3699-4A67-B4F5-6A10577D62B0");
        /// <summary>
        /// Both threshold ids are queried and their relation lists are joined before instances are
        /// generated.
        /// </summary>
        private static readonly Guid[] mDeelObjectIdsDorpel = new Guid[] {
            new Guid("dd40e82a-a2cb-43ea-9921-fea5302963eb"),
            new Guid("9e01a3b2-afc3-4266-879c-631bfdf453ba")
        };
        /// <summary>
        /// Iterated the same way as the threshold ids, so further lintel ids can be added to this
        /// array without changing LeesLateien.
        /// </summary>
        private static readonly Guid[] mDeelObjectIdsLatei = new Guid[] {
            new Guid("1e531c3e-6152-4445-b90b-6f8db3439980")
        };

        /// <summary>
        /// A null list means it has not been loaded yet. After a load the list is never null, but
        /// it may be empty.
        /// </summary>
        private static List<DhInvoegIntermediairOnder> mIntermediairsOnder = null;
        /// <summary>
        /// Loaded from the top part-object relations; each entry is a wrapper whose geometry could
        /// be set.
        /// </summary>
        private static List<DhInvoegIntermediairBoven> mIntermediairsBoven = null;
        /// <summary>
        /// Loaded from the side part-object relations and filtered per call by
        /// GeefGeschikteIntermediairsZijkant.
        /// </summary>
        private static List<DhInvoegIntermediairZijkant> mIntermediairsZijkant = null;

        /// <summary>
        /// Filled from part-object relations; returned as the cached list itself by
        /// GeefVensterbanken.
        /// </summary>
        private static List<DhInvoegVensterbank> mVensterbanken = null;
        /// <summary>
        /// Filled from a structure search over the bottom connection, not from part-object
        /// relations.
        /// </summary>
        private static List<DhInvoegVensterbank> mAbstracteVensterbanken = null;

        /// <summary>
        /// Holds every threshold type; GeefDorpels filters it per call.
        /// </summary>
        private static List<DhInvoegDorpel> mDorpels = null;
        /// <summary>
        /// Filled through LeesAbstracteOnderdelenVanOpbouw and filtered with IsGeschikt on each
        /// request.
        /// </summary>
        private static List<DhInvoegDorpel> mAbstracteDorpels = null;


        /// <summary>
        /// Filtered by wall type in GeefLateien.
        /// </summary>
        private static List<DhInvoegLatei> mLateien = null;
        /// <summary>
        /// The batten wrappers here carry a name, width and geometry but no instance.
        /// </summary>
        private static List<DhInvoegAftimmerlat> mAftimmerlatten = null;

        /// <summary>
        /// When this is set, every catalogue loads from DhInvoegTestData in place of the database.
        /// </summary>
        private static Boolean mGebruikTestData = false; // False voor opleveren

        /// <summary>
        /// Of de catalogi uit DhInvoegTestData komen in plaats van uit de database; gelezen catalogi blijven staan.
        /// </summary>
        public static Boolean GebruikTestData
        {
            // Changing the flag after some lists have been loaded does not reload them, so loaded
            // and later-loaded catalogues can come from different sources.
            get { return mGebruikTestData; }
            set { mGebruikTestData = value; }
        }

        // constructor
        static DhInvoegMagazijn()
        {
            // All nine catalogue fields are set to null, the not-loaded state, so the first Geef
            // call for each list starts its load.
            mIntermediairsOnder = null;
            mIntermediairsBoven = null;
            mIntermediairsZijkant = null;
            mAbstracteVensterbanken = null;
            mVensterbanken = null;
            mDorpels = null;
            mAbstracteDorpels = null;
            mLateien = null;
            mAftimmerlatten = null;
        }

        // properties

        public static Guid EigenschapIdNeggemaat
        {
            get
            {
                // The same id that LeesInvoegFrame and SchrijfInvoegFrame use for NeggeMaat.
                return mEigenschapIdNeggemaat;
            }
        }

        public static Guid EigenschapIdMiddenKozijnOpMiddenSchil
        {
            get
            {
                // The same id that LeesInvoegFrame and SchrijfInvoegFrame use for
                // MiddenKozijnOpMiddenSchil.
                return mEigenschapIdMiddenKozijnOpMiddenSchil;
            }
        }

        // methods

        public static List<DhInvoegStatus> GeefGeschikteIntermediairsOnder(SchilTypeEnum SchilType,
            DhKozijnStijlInvoegTypeEnum KozijnStijlType,
            DhInvoegPunten InvoegPunten)
        {
            // The first call loads the catalogue; later calls reuse it, even when it loaded empty,
            // because an empty list is not null.
            if (mIntermediairsOnder == null)
            {
                LeesIntermediairsOnder();
            }

            // A new result list is built for every call, so callers may change it without touching
            // the catalogue; the statuses inside come fresh from BepaalStatus.
            List<DhInvoegStatus> List = new List<DhInvoegStatus>();
            foreach (DhInvoegIntermediairOnder Intermediair in mIntermediairsOnder)
            {
                // BepaalStatus is asked for each catalogue item with the same wall type, style
                // type and insertion points; only statuses whose ZouKunnenPassen is true are
                // returned, so an empty list means no item could fit.
                DhInvoegStatus Status = Intermediair.BepaalStatus(SchilType, KozijnStijlType, InvoegPunten);
                if (Status.ZouKunnenPassen)
                {
                    List.Add(Status);
                }
            }
            return List;
        }

        public static List<DhInvoegStatus> GeefGeschikteIntermediairsBoven(SchilTypeEnum SchilType,
            DhKozijnStijlInvoegTypeEnum KozijnStijlType,
            DhInvoegPunten InvoegPunten)
        {
            // Same lazy-load and filtering flow as for the bottom intermediates, over the top
            // catalogue.
            if (mIntermediairsBoven == null)
            {
                LeesIntermediairsBoven();
            }

            List<DhInvoegStatus> List = new List<DhInvoegStatus>();
            foreach (DhInvoegIntermediairBoven Intermediair in mIntermediairsBoven)
            {
                DhInvoegStatus Status = Intermediair.BepaalStatus(SchilType, KozijnStijlType, InvoegPunten);
                if (Status.ZouKunnenPassen)
                {
                    List.Add(Status);
                }
            }
            return List;
        }

        public static List<DhInvoegStatus> GeefGeschikteIntermediairsZijkant(SchilTypeEnum SchilType,
            DhKozijnStijlInvoegTypeEnum KozijnStijlType,
            DhInvoegPunten InvoegPunten)
        {
            // Same lazy-load and filtering flow as for the bottom intermediates, over the side
            // catalogue.
            if (mIntermediairsZijkant == null)
            {
                LeesIntermediairsZijkant();
            }

            List<DhInvoegStatus> List = new List<DhInvoegStatus>();
            foreach (DhInvoegIntermediairZijkant Intermediair in mIntermediairsZijkant)
            {
                DhInvoegStatus Status = Intermediair.BepaalStatus(SchilType, KozijnStijlType, InvoegPunten);
                if (Status.ZouKunnenPassen)
                {
                    List.Add(Status);
                }
            }
            return List;
        }

        /// <summary>
        /// Makes the catalogue item usable in a model. The wrapper is copied, and its instance tree
        /// is copied into the target model so the cached original stays unchanged.
        /// </summary>
        public static DhInvoegIntermediairOnder KopieerIntermediairOnderNaarInstantie(DhInvoegIntermediairOnder MagazijnIntermediair, DhInstantiesModel InstantiesModel)
        {
            DhInvoegIntermediairOnder Intermediair = new DhInvoegIntermediairOnder(MagazijnIntermediair);
            // The copy's Instantie is the tree copied into InstantiesModel, and its ObjectId is
            // what SchrijfInvoegOnder later links under the bottom intermediate slot.
            Intermediair.Instantie = InstantiesModel.KopieerInstantieBoom(MagazijnIntermediair.Instantie);

            return Intermediair;
        }

        /// <summary>
        /// Returns the cached list itself, not a copy; any change a caller makes alters the
        /// catalogue for everyone.
        /// </summary>
        public static List<DhInvoegVensterbank> GeefVensterbanken()
        {
            if (mVensterbanken == null)
            {
                LeesVensterbanken();
            }
            return mVensterbanken;
        }

        public static List<DhInvoegVensterbank> GeefAbstracteVensterbanken()
        {
            // Abstract sills load separately from the concrete ones, so each list has its own null
            // check.
            if (mAbstracteVensterbanken == null)
            {
                LeesAbstracteVensterbanken();
            }
            return mAbstracteVensterbanken;
        }

        public static DhInvoegVensterbank KopieerVensterbankNaarInstantie(DhInvoegVensterbank MagazijnVensterbank, 
            DhInstantiesModel InstantiesModel)
        {
            // Copying the wrapper and then the instance tree keeps the cached catalogue sill
            // unchanged when the model copy is edited.
            DhInvoegVensterbank Vensterbank = new DhInvoegVensterbank(MagazijnVensterbank);

            Vensterbank.Instantie = InstantiesModel.KopieerInstantieBoom(MagazijnVensterbank.Instantie);

            return Vensterbank;
        }

        public static List<DhInvoegAftimmerlat> GeefAftimmerlatten()
        {
            // Returns the cached list itself, like GeefVensterbanken, so caller changes reach the
            // shared catalogue.
            if (mAftimmerlatten == null)
            {
                LeesAftimmerlatten();
            }
            return mAftimmerlatten;
        }

        /// <summary>
        /// FindAll returns a new list that holds the same cached threshold objects.
        /// </summary>
        public static List<DhInvoegDorpel> GeefDorpels(int DorpelType)
        {
            if (mDorpels == null)
            {
                LeesDorpels();
            }
            // Matches DorpelType exactly; an unknown type gives an empty list, not an error.
            return mDorpels.FindAll(delegate(DhInvoegDorpel d) { return d.DorpelType == DorpelType; });
        }

        /// <summary>
        /// Abstract thresholds come from the threshold slot of the bottom-connection structure, not
        /// from part-object relations, and are filtered by type and gap.
        /// </summary>
        public static List<DhInvoegDorpel> GeefAbstracteDorpels(int DorpelType, double P1MinP10)
        {
            if (mAbstracteDorpels == null)
            {
                LeesAbstracteDorpels();
            }
            // IsGeschikt decides per threshold from the type and the P1MinP10 gap; the result is a
            // new list of cached objects.
            return mAbstracteDorpels.FindAll(delegate (DhInvoegDorpel d) { return d.IsGeschikt(DorpelType, P1MinP10); });
        }

        public static DhInvoegDorpel KopieerDorpelNaarInstantie(DhInvoegDorpel MagazijnDorpel, DhInstantiesModel InstantiesModel, Double P1MinP10)
        {
            // The threshold wrapper is copied before the instance tree so that the size change
            // below applies only to the copy.
            DhInvoegDorpel Dorpel = new DhInvoegDorpel(MagazijnDorpel);

            Dorpel.Instantie = InstantiesModel.KopieerInstantieBoom(MagazijnDorpel.Instantie);

            // A threshold with a variable total size is made to fit here: the size is the gap plus
            // the lower bound of the wel range. For example, a gap of 120 with OndergrensWel 20
            // sets the size to 140.
            if (!Dorpel.HeeftVasteTotaalMaat)
            {
                Double Maat = P1MinP10 + Dorpel.OndergrensWel;
                // Only the copied instance is changed, so the cached catalogue threshold keeps its
                // original size.
                DhItemEigenschap TotaalMaatEigenschap = Dorpel.Instantie.Items[mEigenschapIdTotaalMaat] as DhItemEigenschap;
                if (TotaalMaatEigenschap != null)
                {
                    TotaalMaatEigenschap.Waarde = Maat;

                    // The geometry is rebuilt from the copy after the size changes. If it cannot
                    // be determined, the copy keeps the geometry it took from the catalogue item.
                    DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie(Dorpel.Instantie);
                    if (Geometrie != null)
                    {
                        // ZetGeometrie is called here without checking its result, unlike the
                        // catalogue loads, which drop an item when it fails.
                        Dorpel.ZetGeometrie(Geometrie);
                    }
                }
            }

            return Dorpel;
        }

        public static List<DhInvoegLatei> GeefLateien(SchilTypeEnum SchilType)
        {
            if (mLateien == null)
            {
                LeesLateien();
            }
            // Filters on the SchilType read from the wall-type property; a lintel without that
            // property keeps its default wall type.
            return mLateien.FindAll(delegate(DhInvoegLatei d) { return d.SchilType == SchilType; });
        }

        /// <summary>
        /// Copies only values of the expected type; a missing property or a value of the wrong type
        /// leaves the current value in Invoeging.
        /// </summary>
        public static void LeesInvoegFrame(DhInvoeging Invoeging, DhInstantie Instantie)
        {
            // Each of the three values is copied only when its item is a DhItemEigenschap and
            // holds the expected type.
            DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdNeggemaat ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Invoeging.NeggeMaat = (Double)Eigenschap.Waarde;
                }
            }
            Eigenschap = Instantie.Items[mEigenschapIdMiddenKozijnOpMiddenSchil] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    Invoeging.MiddenKozijnOpMiddenSchil = (Boolean)Eigenschap.Waarde;
                }
            }
            // The P10MinP6A value becomes the distance from the front of the cavity batten to the
            // reference plane of the frame.
            Eigenschap = Instantie.Items[ mEigenschapIdP10MinP6A ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Invoeging.AfstandVoorkantSpouwlatTotReferentieVlakKozijn = (Double)Eigenschap.Waarde;
                }
            }
        }

        /// <summary>
        /// A NaN distance is stored as null, so an unset value is written back as empty rather than
        /// as NaN.
        /// </summary>
        public static void SchrijfInvoegFrame(DhInvoeging Invoeging, DhInstantie Instantie)
        {
            DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdNeggemaat ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                // NeggeMaat and the middle flag are written as they are, with no check for NaN,
                // unlike the distance below.
                Eigenschap.Waarde = Invoeging.NeggeMaat;
            }
            Eigenschap = Instantie.Items[mEigenschapIdMiddenKozijnOpMiddenSchil] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                Eigenschap.Waarde = Invoeging.MiddenKozijnOpMiddenSchil;
            }
            Eigenschap = Instantie.Items[ mEigenschapIdP10MinP6A ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Double.IsNaN(Invoeging.AfstandVoorkantSpouwlatTotReferentieVlakKozijn))
                {
                    Eigenschap.Waarde = null;
                }
                else
                {
                    Eigenschap.Waarde = Invoeging.AfstandVoorkantSpouwlatTotReferentieVlakKozijn;
                }
            }
        }

        /// <summary>
        /// LeesInvoegKant must run first, because it sets Oplossing. When the side is only a hole,
        /// its sub-parts are neither read nor cleared.
        /// </summary>
        public static void LeesInvoegOnder( DhInvoegOnder InvoegOnder, DhInstantie Instantie )
        {
            LeesInvoegKant( InvoegOnder, Instantie );
            if (InvoegOnder.Oplossing != DhInvoegKant.OplossingsType.AlleenGat)
            {
                // The sill overlap is read only for sides that are not hole-only; for a hole-only
                // side OverlapVensterbankBinnenblad keeps its current value.
                DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdOverlapVensterbankBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegOnder.OverlapVensterbankBinnenblad = (Double)Eigenschap.Waarde;
                    }
                }
                // Each sub-part slot is a structure item whose Relatie list points to the linked
                // instance through Instantie.Model.
                DhItemOpbouw ItemOpbouw = Instantie.Items[ GalreLin.StructureItem.PartIntermediaryBottom ] as DhItemOpbouw;
                if ((ItemOpbouw != null) &&
                    (ItemOpbouw.Relatie != null) &&
                    (ItemOpbouw.Relatie.Count > 0))
                {
                    // Only the first related instance is used. When the relation points to
                    // something that is not a DhInstantie, a null instance is passed to
                    // LeesIntermediairOnder.
                    DhInstantie IntermediairInstantie = Instantie.Model[ItemOpbouw.Relatie[0]] as DhInstantie;
                    InvoegOnder.IntermediairOnder = LeesIntermediairOnder(IntermediairInstantie);
                }
                else
                {
                    // A slot with no item or an empty relation clears the sub-part, so reading
                    // overwrites any earlier value.
                    InvoegOnder.IntermediairOnder = null;
                }
                // The threshold slot follows the same rule: the first relation is read, and no
                // relation clears Dorpel.
                ItemOpbouw = Instantie.Items[ GalreLin.StructureItem.PartThreshold] as DhItemOpbouw;
                if ((ItemOpbouw != null) &&
                    (ItemOpbouw.Relatie != null) &&
                    (ItemOpbouw.Relatie.Count > 0))
                {
                    DhInstantie DorpelInstantie = Instantie.Model[ItemOpbouw.Relatie[0]] as DhInstantie;
                    InvoegOnder.Dorpel = LeesDorpel(DorpelInstantie);
                }
                else
                {
                    InvoegOnder.Dorpel = null;
                }
                // The sill slot follows the same rule: the first relation is read, and no relation
                // clears Vensterbank.
                ItemOpbouw = Instantie.Items[ GalreLin.StructureItem.PartWindowSill] as DhItemOpbouw;
                if ((ItemOpbouw != null) &&
                    (ItemOpbouw.Relatie != null) &&
                    (ItemOpbouw.Relatie.Count > 0))
                {
                    DhInstantie VensterbankInstantie = Instantie.Model[ItemOpbouw.Relatie[0]] as DhInstantie;
                    InvoegOnder.Vensterbank = LeesVensterbank(VensterbankInstantie);
                }
                else
                {
                    InvoegOnder.Vensterbank = null;
                }
            }
        }

        /// <summary>
        /// The side properties are written first. The sub-parts are then relinked only when
        /// Oplossing is not AlleenGat.
        /// </summary>
        public static void SchrijfInvoegOnder( DhInvoegOnder InvoegOnder, DhInstantie Instantie )
        {
            SchrijfInvoegKant( InvoegOnder, Instantie );
            if (InvoegOnder.Oplossing != DhInvoegKant.OplossingsType.AlleenGat)
            {
                // The instance's model gives the DhInstantiesModel that is used to find, delete
                // and link sub-instances below.
                DhInstantiesModel InstantiesModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
                DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdOverlapVensterbankBinnenblad] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegOnder.OverlapVensterbankBinnenblad;
                }
                // Only the first sub-instance in this slot is treated as the current one.
                Guid OudeSubInstantieId = Guid.Empty;
                // GeefInstantieSubInstanties lists the sub-instances of this instance in the given
                // slot, with no class filter.
                DhBasisGuidLijst SubInstantieInstanties = InstantiesModel.GeefInstantieSubInstanties( Instantie.ObjectId, DhDbKlasseEnum.None, GalreLin.StructureItem.PartIntermediaryBottom );
                if (SubInstantieInstanties.Count > 0)
                {
                    OudeSubInstantieId = SubInstantieInstanties[0];
                }
                Guid NieuweSubInstantieId = Guid.Empty;
                // A null sub-part gives Guid.Empty, so the compare below removes the old part and
                // links nothing.
                if (InvoegOnder.IntermediairOnder != null)
                {
                    NieuweSubInstantieId = InvoegOnder.IntermediairOnder.Instantie.ObjectId;
                }
                // When the linked part changes, the old instance tree is deleted before the new
                // one is linked. When the id is unchanged, the existing link is left alone.
                if (OudeSubInstantieId != NieuweSubInstantieId)
                {
                    if (OudeSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.VerwijderInstantieBoom( OudeSubInstantieId, true );
                    }
                    if (NieuweSubInstantieId != Guid.Empty)
                    {
                        // For example, with old id A and new id B, the tree of A is deleted and B
                        // is linked; with old A and no new part, only A is deleted; with no old
                        // part and new B, only B is linked.
                        InstantiesModel.KoppelInstantie( NieuweSubInstantieId, GalreLin.StructureItem.PartIntermediaryBottom, Instantie.ObjectId );
                    }
                }
                OudeSubInstantieId = Guid.Empty;
                // The threshold slot uses the same compare, delete and link steps as the
                // intermediate slot.
                SubInstantieInstanties = InstantiesModel.GeefInstantieSubInstanties( Instantie.ObjectId, DhDbKlasseEnum.None, GalreLin.StructureItem.PartThreshold );
                if (SubInstantieInstanties.Count > 0)
                {
                    OudeSubInstantieId = SubInstantieInstanties[0];
                }
                NieuweSubInstantieId = Guid.Empty;
                if (InvoegOnder.Dorpel != null)
                {
                    NieuweSubInstantieId = InvoegOnder.Dorpel.Instantie.ObjectId;
                }
                if (OudeSubInstantieId != NieuweSubInstantieId)
                {
                    if (OudeSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.VerwijderInstantieBoom( OudeSubInstantieId, true );
                    }
                    if (NieuweSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.KoppelInstantie( NieuweSubInstantieId, GalreLin.StructureItem.PartThreshold, Instantie.ObjectId );
                    }
                }
                OudeSubInstantieId = Guid.Empty;
                // The sill slot uses the same compare, delete and link steps as the other two
                // slots.
                SubInstantieInstanties = InstantiesModel.GeefInstantieSubInstanties( Instantie.ObjectId, DhDbKlasseEnum.None, GalreLin.StructureItem.PartWindowSill );
                if (SubInstantieInstanties.Count > 0)
                {
                    OudeSubInstantieId = SubInstantieInstanties[0];
                }
                NieuweSubInstantieId = Guid.Empty;
                if (InvoegOnder.Vensterbank != null)
                {
                    NieuweSubInstantieId = InvoegOnder.Vensterbank.Instantie.ObjectId;
                }
                if (OudeSubInstantieId != NieuweSubInstantieId)
                {
                    if (OudeSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.VerwijderInstantieBoom( OudeSubInstantieId, true );
                    }
                    if (NieuweSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.KoppelInstantie( NieuweSubInstantieId, GalreLin.StructureItem.PartWindowSill, Instantie.ObjectId );
                    }
                }
            }
        }

        public static void LeesInvoegBoven( DhInvoegBoven InvoegBoven, DhInstantie Instantie )
        {
            // LeesInvoegKant runs first because it sets Oplossing, which the check below reads.
            LeesInvoegKant( InvoegBoven, Instantie );
            if (InvoegBoven.Oplossing != DhInvoegKant.OplossingsType.AlleenGat)
            {
                // This id is the same as the sill overlap id, so a top side and a bottom side read
                // the same stored property.
                DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdOverlapAftimmerlatBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegBoven.OverlapAftimmerlatBinnenblad = (Double)Eigenschap.Waarde;
                    }
                }
                // Both Omzet values are read only when their items hold doubles; other types leave
                // the current values.
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBuitenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegBoven.OmzetAfstand = (Double)Eigenschap.Waarde;
                    }
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegBoven.OmzetAfstandBinnen = (Double)Eigenschap.Waarde;
                    }
                }
                // The top side has two sub-part slots, the intermediate and the lintel, each read
                // from its first relation.
                DhItemOpbouw ItemOpbouw = Instantie.Items[ GalreLin.StructureItem.PartIntermediaryTop ] as DhItemOpbouw;
                if ((ItemOpbouw != null) &&
                    (ItemOpbouw.Relatie != null) &&
                    (ItemOpbouw.Relatie.Count > 0))
                {
                    DhInstantie IntermediairInstantie = Instantie.Model[ ItemOpbouw.Relatie[0] ] as DhInstantie;
                    InvoegBoven.IntermediairBoven = LeesIntermediairBoven(IntermediairInstantie);
                }
                else
                {
                    InvoegBoven.IntermediairBoven = null;
                }
                // A lintel is read through LeesLatei, which returns null when its geometry cannot
                // be set, so Latei can be null even when a relation exists.
                ItemOpbouw = Instantie.Items[ GalreLin.StructureItem.PartLintel ] as DhItemOpbouw;
                if ((ItemOpbouw != null) &&
                    (ItemOpbouw.Relatie != null) &&
                    (ItemOpbouw.Relatie.Count > 0))
                {
                    DhInstantie LateiInstantie = Instantie.Model[ ItemOpbouw.Relatie[0] ] as DhInstantie;
                    InvoegBoven.Latei = LeesLatei( LateiInstantie );
                }
                else
                {
                    InvoegBoven.Latei = null;
                }
            }
        }

        public static void SchrijfInvoegBoven( DhInvoegBoven InvoegBoven, DhInstantie Instantie )
        {
            // The margin and the joint-location property are written before the sub-parts;
            // SchrijfInvoegKant can throw, and then nothing below runs.
            SchrijfInvoegKant( InvoegBoven, Instantie );
            if (InvoegBoven.Oplossing != DhInvoegKant.OplossingsType.AlleenGat)
            {
                DhInstantiesModel InstantiesModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
                // The three values are written as they are; a missing item is skipped without
                // error.
                DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdOverlapAftimmerlatBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegBoven.OverlapAftimmerlatBinnenblad;
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBuitenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegBoven.OmzetAfstand;
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegBoven.OmzetAfstandBinnen;
                }
                Guid OudeSubInstantieId = Guid.Empty;
                // The top intermediate slot is relinked by comparing the first existing
                // sub-instance with the new wrapper's instance id.
                DhBasisGuidLijst SubInstantieInstanties = InstantiesModel.GeefInstantieSubInstanties( Instantie.ObjectId, DhDbKlasseEnum.None, GalreLin.StructureItem.PartIntermediaryTop );
                if (SubInstantieInstanties.Count > 0)
                {
                    OudeSubInstantieId = SubInstantieInstanties[0];
                }
                Guid NieuweSubInstantieId = Guid.Empty;
                if (InvoegBoven.IntermediairBoven != null)
                {
                    NieuweSubInstantieId = InvoegBoven.IntermediairBoven.Instantie.ObjectId;
                }
                if (OudeSubInstantieId != NieuweSubInstantieId)
                {
                    if (OudeSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.VerwijderInstantieBoom( OudeSubInstantieId, true );
                    }
                    if (NieuweSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.KoppelInstantie( NieuweSubInstantieId, GalreLin.StructureItem.PartIntermediaryTop, Instantie.ObjectId );
                    }
                }
                OudeSubInstantieId = Guid.Empty;
                // The lintel slot uses the same compare, delete and link steps as the intermediate
                // slot.
                SubInstantieInstanties = InstantiesModel.GeefInstantieSubInstanties( Instantie.ObjectId, DhDbKlasseEnum.None, GalreLin.StructureItem.PartLintel );
                if (SubInstantieInstanties.Count > 0)
                {
                    OudeSubInstantieId = SubInstantieInstanties[0];
                }
                NieuweSubInstantieId = Guid.Empty;
                if (InvoegBoven.Latei != null)
                {
                    NieuweSubInstantieId = InvoegBoven.Latei.Instantie.ObjectId;
                }
                if (OudeSubInstantieId != NieuweSubInstantieId)
                {
                    if (OudeSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.VerwijderInstantieBoom( OudeSubInstantieId, true );
                    }
                    if (NieuweSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.KoppelInstantie( NieuweSubInstantieId, GalreLin.StructureItem.PartLintel, Instantie.ObjectId );
                    }
                }
            }
        }

        public static void LeesInvoegZijkant( DhInvoegZijkant InvoegZijkant, DhInstantie Instantie )
        {
            // The side connection has only an intermediate slot; no threshold, sill or lintel is
            // read for it.
            LeesInvoegKant( InvoegZijkant, Instantie );
            if( InvoegZijkant.Oplossing != DhInvoegKant.OplossingsType.AlleenGat)
            {
                // The side uses the same overlap id as the top side and the bottom side.
                DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdOverlapAftimmerlatBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegZijkant.OverlapAftimmerlatBinnenblad = (Double)Eigenschap.Waarde;
                    }
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBuitenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegZijkant.OmzetAfstand = (Double)Eigenschap.Waarde;
                    }
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    if (Eigenschap.Waarde is Double)
                    {
                        InvoegZijkant.OmzetAfstandBinnen = (Double)Eigenschap.Waarde;
                    }
                }
                // The side intermediate comes from the first relation of the side slot; no
                // relation clears IntermediairZijkant.
                DhItemOpbouw ItemOpbouw = Instantie.Items[ GalreLin.StructureItem.PartIntermediarySide ] as DhItemOpbouw;
                if ((ItemOpbouw != null) &&
                    (ItemOpbouw.Relatie != null) &&
                    (ItemOpbouw.Relatie.Count > 0))
                {
                    DhInstantie IntermediairInstantie = Instantie.Model[ ItemOpbouw.Relatie[0] ] as DhInstantie;
                    InvoegZijkant.IntermediairZijkant = LeesIntermediairZijkant( IntermediairInstantie );
                }
                else
                {
                    InvoegZijkant.IntermediairZijkant = null;
                }
            }
        }

        public static void SchrijfInvoegZijkant( DhInvoegZijkant InvoegZijkant, DhInstantie Instantie )
        {
            // Writes the side data first, then, for non-hole-only sides, the three values and the
            // side intermediate link.
            SchrijfInvoegKant( InvoegZijkant, Instantie );
            if (InvoegZijkant.Oplossing != DhInvoegKant.OplossingsType.AlleenGat)
            {
                DhInstantiesModel InstantiesModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
                DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdOverlapAftimmerlatBinnenblad] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegZijkant.OverlapAftimmerlatBinnenblad;
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBuitenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegZijkant.OmzetAfstand;
                }
                Eigenschap = Instantie.Items[ mEigenschapIdOmzetBinnenblad ] as DhItemEigenschap;
                if (Eigenschap != null)
                {
                    Eigenschap.Waarde = InvoegZijkant.OmzetAfstandBinnen;
                }
                Guid OudeSubInstantieId = Guid.Empty;
                // Only one sub-part slot is relinked for the side connection, with the same
                // compare, delete and link steps.
                DhBasisGuidLijst SubInstantieInstanties = InstantiesModel.GeefInstantieSubInstanties( Instantie.ObjectId, DhDbKlasseEnum.None, GalreLin.StructureItem.PartIntermediarySide );
                if (SubInstantieInstanties.Count > 0)
                {
                    OudeSubInstantieId = SubInstantieInstanties[0];
                }
                Guid NieuweSubInstantieId = Guid.Empty;
                if (InvoegZijkant.IntermediairZijkant != null)
                {
                    NieuweSubInstantieId = InvoegZijkant.IntermediairZijkant.Instantie.ObjectId;
                }
                if (OudeSubInstantieId != NieuweSubInstantieId)
                {
                    if (OudeSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.VerwijderInstantieBoom( OudeSubInstantieId, true );
                    }
                    if (NieuweSubInstantieId != Guid.Empty)
                    {
                        InstantiesModel.KoppelInstantie( NieuweSubInstantieId, GalreLin.StructureItem.PartIntermediarySide, Instantie.ObjectId );
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first Layout sub-instance, or null when there are none.
        /// </summary>
        static private DhInstantie GeefKnooplijnInstantie( DhInstantie Instantie )
        {
            // Unlike the write methods, this uses GeefSubInstantieInstanties with the Layout class
            // and an empty item id to collect the node lines.
            DhInstantiesModel InstantiesModel = Instantie.Model.InstantiesModel as DhInstantiesModel;
            List<DhInstantie> KnoopLijnen = new List<DhInstantie>();
            DhBasisGuidLijst SubInstantieInstanties = InstantiesModel.GeefSubInstantieInstanties(
                Instantie.ObjectId, DhDbKlasseEnum.Layout, Guid.Empty ); // uitsluitend Knooplijnen
            for (int i = 0; i < SubInstantieInstanties.Count; i++)
            {
                // Every Layout sub-instance is fetched, although only the first is returned.
                KnoopLijnen.Add( InstantiesModel.GeefInstantie( SubInstantieInstanties[i] ) );
            }
            
            if (KnoopLijnen.Count == 0)
            {
                return null;
            }
            
            return KnoopLijnen.FirstOrDefault();
        }

        /// <summary>
        /// A gap margin of type double marks the side as hole-only and ends here. A missing or
        /// empty property gives Aangepast and leaves Marge as it was.
        /// </summary>
        static private void LeesInvoegKant( DhInvoegKant InvoegKant, DhInstantie Instantie )
        {
            // KnoopLijn is set before the margin check, so hole-only sides get their node line
            // too.
            InvoegKant.KnoopLijn = GeefKnooplijnInstantie( Instantie );

            DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdGatMarge ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    InvoegKant.Marge = (Double)Eigenschap.Waarde;
                    // Returning here skips the Aangepast assignment below, so a double margin is
                    // the only way to reach AlleenGat when reading.
                    InvoegKant.Oplossing = DhInvoegKant.OplossingsType.AlleenGat;
                    return;
                }
            }
            // Also reached when the property holds a value that is not a double.
            InvoegKant.Oplossing = DhInvoegKant.OplossingsType.Aangepast; // eigenschap bestaat niet of leeg
        }

        /// <summary>
        /// The margin is written only for hole-only sides; any other solution clears it to null, so
        /// that reading back gives Aangepast.
        /// </summary>
        static private void SchrijfInvoegKant( DhInvoegKant InvoegKant, DhInstantie Instantie )
        {
            DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdGatMarge ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                // Writing null for any other solution means LeesInvoegKant then finds no double
                // and sets Aangepast.
                if (InvoegKant.Oplossing == DhInvoegKant.OplossingsType.AlleenGat)
                {
                    Eigenschap.Waarde = InvoegKant.Marge;
                }
                else
                {
                    Eigenschap.Waarde = null;
                }
            }

            // Every connection instance must carry the joint-location property; when it is absent,
            // an exception is thrown after the margin has already been written.
            if (!Instantie.ZetEigenschap( GalreLin.Property.PartJointLocation, InvoegKant.Naam ))
            {
                // The exception text reports a missing joint-location property on the connection.
                throw new DhException( "Knoop locatie eigenschap ontbreekt bij aansluiting" );
            }
        }

        /// <summary>
        /// Instances of every building object tied to the bottom part-object are generated into one
        /// temporary model. Instances whose geometry cannot be set are dropped.
        /// </summary>
        private static void LeesIntermediairsOnder()
        {
            if (mGebruikTestData)
            {
                // With test data the database is not touched; the list from DhInvoegTestData
                // becomes the catalogue as it is.
                mIntermediairsOnder = DhInvoegTestData.LeesIntermediairsOnder();
                return;
            }

            // The field is set before the query, so a load that throws partway leaves a non-null,
            // partly filled list that later calls do not reload.
            mIntermediairsOnder = new List<DhInvoegIntermediairOnder>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            // Instances are generated into a new model whose BronModel is the search model, so the
            // catalogue instances stay out of the user's model.
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            // Asks for every part-object relation with the bottom intermediate id in the current
            // database project, leaving the two wildcard keys open.
            List<DhDbInfoDeelobjectRelatie> List = DhDbDeelobjectRelatie.LeesLijst(
                DhDbDataManager.WildCardGuid,
                DhDbDataManager.WildCardGuid,
                mDeelObjectIdIntermediairOnder,
                Zoektocht.DBProjectID, 0);

            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                // The cast gives null for a record that does not point to a DhBouwObject, and that
                // null then fails on the next call.
                DhBouwObject BouwObject = Zoektocht.Model[ Record.BouwobjectId ] as DhBouwObject;
                // GenereerInstanties appends to the shared InstantieLijst, so one building object
                // can add several candidate instances.
                BouwObject.GenereerInstanties( InstantieLijst, InstantieModel );
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Each generated entry becomes a wrapper; entries that LeesIntermediairOnder
                // rejects are skipped.
                DhInvoegIntermediairOnder Intermediair = LeesIntermediairOnder( InstantieLijst[i] as DhInstantie );
                if (Intermediair != null)
                {
                    mIntermediairsOnder.Add( Intermediair );
                }
            }
        }

        /// <summary>
        /// The source reference is placed in front of the part-object ids, so index 0 always holds
        /// the source.
        /// </summary>
        private static DhInvoegIntermediairOnder LeesIntermediairOnder(DhInstantie Instantie)
        {
            DhInvoegIntermediairOnder Intermediair = new DhInvoegIntermediairOnder();
        
            // GeefDeelObjectIds returns the part-object ids of the instance, and the source
            // reference is added in front of them.
            DhBasisGuidLijst ObjectIds = Instantie.GeefDeelObjectIds();
            ObjectIds.Insert(0, Instantie.BronVerwijzing);
            Intermediair.ObjectIds = ObjectIds;

            // Common properties are read before the geometry check, so a rejected intermediate
            // still has its instance assigned.
            LeesIntermediair(Intermediair, Instantie);

            // The geometry is taken from the instance itself; no geometry, or a failed
            // ZetGeometrie, rejects the intermediate.
            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie(Instantie);
            if (Geometrie == null)
            {
                return null;
            }
            if (!Intermediair.ZetGeometrie(Geometrie))
            {
                return null;
            }

            // DorpelType and StapNummer are read only for bottom intermediates and only after the
            // geometry has been accepted.
            DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdDorpelType] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    Intermediair.DorpelType = (Int32)Eigenschap.Waarde;
                }
            }
            Eigenschap = Instantie.Items[ mEigenschapIdStapNummer] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    Intermediair.StapNummer = (Int32)Eigenschap.Waarde;
                }
            }
            return Intermediair;
        }

        private static void LeesIntermediairsBoven()
        {
            // Same test-data switch and load flow as the bottom intermediates, using the top
            // part-object id.
            if (mGebruikTestData)
            {
                mIntermediairsBoven = DhInvoegTestData.LeesIntermediairsBoven();
                return;
            }

            mIntermediairsBoven = new List<DhInvoegIntermediairBoven>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            List<DhDbInfoDeelobjectRelatie> List = DhDbDeelobjectRelatie.LeesLijst(
                DhDbDataManager.WildCardGuid,
                DhDbDataManager.WildCardGuid,
                mDeelObjectIdIntermediairBoven,
                Zoektocht.DBProjectID, 0);

            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                DhBouwObject BouwObject = Zoektocht.Model[ Record.BouwobjectId ] as DhBouwObject;
                // Each related building object adds its generated instances to the shared list.
                BouwObject.GenereerInstanties( InstantieLijst, InstantieModel );
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Items that LeesIntermediairBoven rejects are left out of the catalogue.
                DhInvoegIntermediairBoven Intermediair = LeesIntermediairBoven( InstantieLijst[i] as DhInstantie );
                if (Intermediair != null)
                {
                    mIntermediairsBoven.Add( Intermediair );
                }
            }
        }

        private static DhInvoegIntermediairBoven LeesIntermediairBoven(DhInstantie Instantie)
        {
            // Builds the wrapper like the bottom variant, but with no DorpelType or StapNummer.
            DhInvoegIntermediairBoven Intermediair = new DhInvoegIntermediairBoven();

            DhBasisGuidLijst ObjectIds = Instantie.GeefDeelObjectIds();
            ObjectIds.Insert(0, Instantie.BronVerwijzing);
            Intermediair.ObjectIds = ObjectIds;

            // Common properties are set before the geometry is checked.
            LeesIntermediair(Intermediair, Instantie);

            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie(Instantie);
            if (Geometrie == null)
            {
                return null;
            }
            if (!Intermediair.ZetGeometrie(Geometrie))
            {
                return null;
            }

            return Intermediair;
        }

        private static void LeesIntermediairsZijkant()
        {
            // Same test-data switch and load flow, using the side part-object id.
            if (mGebruikTestData)
            {
                mIntermediairsZijkant = DhInvoegTestData.LeesIntermediairsZijkant();
                return;
            }

            mIntermediairsZijkant = new List<DhInvoegIntermediairZijkant>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            List<DhDbInfoDeelobjectRelatie> List = DhDbDeelobjectRelatie.LeesLijst(
                DhDbDataManager.WildCardGuid,
                DhDbDataManager.WildCardGuid,
                mDeelObjectIdIntermediairZijkant,
                Zoektocht.DBProjectID, 0);

            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                DhBouwObject BouwObject = Zoektocht.Model[Record.BouwobjectId] as DhBouwObject;
                BouwObject.GenereerInstanties(InstantieLijst, InstantieModel);
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Items that LeesIntermediairZijkant rejects are left out of the catalogue.
                DhInvoegIntermediairZijkant Intermediair = LeesIntermediairZijkant(InstantieLijst[i] as DhInstantie);
                if (Intermediair != null)
                {
                    mIntermediairsZijkant.Add(Intermediair);
                }
            }
        }

        private static DhInvoegIntermediairZijkant LeesIntermediairZijkant( DhInstantie Instantie )
        {
            // Same steps as the top variant: ids with the source in front, common properties, then
            // the geometry check.
            DhInvoegIntermediairZijkant Intermediair = new DhInvoegIntermediairZijkant();

            DhBasisGuidLijst ObjectIds = Instantie.GeefDeelObjectIds();
            ObjectIds.Insert(0, Instantie.BronVerwijzing);
            Intermediair.ObjectIds = ObjectIds;

            LeesIntermediair(Intermediair, Instantie);

            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie(Instantie);
            if (Geometrie == null)
            {
                return null;
            }
            if (!Intermediair.ZetGeometrie( Geometrie ))
            {
                return null;
            }
            return Intermediair;
        }

        /// <summary>
        /// The style and wall values are turned into enums; an integer these do not know raises an
        /// exception and stops the catalogue load.
        /// </summary>
        private static void LeesIntermediair(DhInvoegIntermediair Intermediair, DhInstantie Instantie)
        {
            // The catalogue instance is kept by reference; Kopieer methods copy it before it is
            // used in a model.
            Intermediair.Instantie = Instantie;

            DhItemEigenschap Eigenschap = Instantie.Items[ mEigenschapIdKozijnStijlType] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    // An unknown integer throws here, so one bad catalogue instance stops the load
                    // of the whole list.
                    DhKozijnStijlInvoegTypeEnum KozijnStijlType = VanEigenschapNaarKozijnStijlType((Int32)Eigenschap.Waarde);
                    Intermediair.KozijnStijlType = KozijnStijlType;
                }
            }
            Eigenschap = Instantie.Items[ mEigenschapIdMuurType  ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    SchilTypeEnum SchilType = VanEigenschapNaarSchilType((Int32)Eigenschap.Waarde);
                    Intermediair.SchilType = SchilType;
                }
            }
            // Only a string value sets Naam; otherwise the wrapper keeps its default name.
            Eigenschap = Instantie.Items[ mEigenschapIdNaam             ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is String)
                {
                    Intermediair.Naam = Eigenschap.Waarde as String;
                }
            }
            // The four P6MinP3 values are taken only when they are doubles; the wrapper defaults
            // stay for missing or other-typed values.
            Eigenschap = Instantie.Items[ mEigenschapIdPastVanafP6MinP3 ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Intermediair.PastVanafP6MinP3 = (Double)Eigenschap.Waarde;
                }
            }
            Eigenschap = Instantie.Items[ mEigenschapIdOmzetMagVanafP6MinP3 ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Intermediair.OmzetMagVanafP6MinP3 = (Double)Eigenschap.Waarde;
                }
            }
            Eigenschap = Instantie.Items[ mEigenschapIdOmzetMoetVanafP6MinP3 ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Intermediair.OmzetMoetVanafP6MinP3 = (Double)Eigenschap.Waarde;
                }
            }
            Eigenschap = Instantie.Items[ mEigenschapIdPastNietVanafP6MinP3 ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Intermediair.PastNietVanafP6MinP3 = (Double)Eigenschap.Waarde;
                }
            }
            // Only a stored Boolean changes Stellat.
            Eigenschap = Instantie.Items[ mEigenschapIdStellat          ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    Intermediair.Stellat = (Boolean)Eigenschap.Waarde;
                }
            }
            // The same id is read as MagMetLood for thresholds.
            Eigenschap = Instantie.Items[ mEigenschapIdMetLood          ] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    Intermediair.MetLood = (Boolean)Eigenschap.Waarde;
                }
            }
            // P3MinP10 is stored as the distance from the front of the cavity batten to the
            // outside of the inner leaf.
            Eigenschap = Instantie.Items[ mEigenschapIdP3MinP10         ] as DhItemEigenschap; // 5-8-2017
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Intermediair.AfstandVoorkantSpouwlatBuitenkantBinnenblad = (Double)Eigenschap.Waarde;
                }
            }
            // P10MinP2 is stored as the distance from the front of the cavity batten to the inside
            // of the outer leaf.
            Eigenschap = Instantie.Items[ mEigenschapIdP10MinP2         ] as DhItemEigenschap; // 5-8-2017
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Intermediair.AfstandVoorkantSpouwlatBinnenkantBuitenblad = (Double)Eigenschap.Waarde;
                }
            }
        }

        private static void LeesVensterbanken()
        {
            // Same test-data switch as the other catalogues, returning DhInvoegTestData's sill
            // list.
            if (mGebruikTestData)
            {
                mVensterbanken = DhInvoegTestData.LeesVensterbanken();
                return;
            }

            mVensterbanken = new List<DhInvoegVensterbank>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            List<DhDbInfoDeelobjectRelatie> List = DhDbDeelobjectRelatie.LeesLijst(
                DhDbDataManager.WildCardGuid,
                DhDbDataManager.WildCardGuid,
                mDeelObjectIdVensterbank,
                Zoektocht.DBProjectID, 0);

            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                DhBouwObject BouwObject = Zoektocht.Model[Record.BouwobjectId] as DhBouwObject;
                // Building objects related to the sill part-object generate their instances into
                // the temporary model.
                BouwObject.GenereerInstanties(InstantieLijst, InstantieModel);
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Sills whose geometry cannot be set are not added.
                DhInvoegVensterbank Vensterbank = LeesVensterbank(InstantieLijst[i] as DhInstantie);
                if (Vensterbank != null)
                {
                    mVensterbanken.Add(Vensterbank);
                }
            }
        }

        /// <summary>
        /// A sill is left out when its geometry cannot be determined or set.
        /// </summary>
        private static DhInvoegVensterbank LeesVensterbank( DhInstantie Instantie )
        {
            DhInvoegVensterbank Vensterbank = new DhInvoegVensterbank();
            // The wrapper keeps the catalogue instance so that KopieerVensterbankNaarInstantie can
            // copy its tree later.
            Vensterbank.Instantie = Instantie;
            Vensterbank.Naam      = Instantie.Naam;

            DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdBreedte] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    // Only a double value sets Breedte; otherwise the default width stays.
                    Vensterbank.Breedte = (Double)Eigenschap.Waarde;
                }
            }

            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie( Instantie );
            if (Geometrie == null)
            {
                return null;
            }
            if (!Vensterbank.ZetGeometrie( Geometrie ))
            {
                return null;
            }
            return Vensterbank;
        }

        private static void LeesAftimmerlatten()
        {
            // Same test-data switch, returning DhInvoegTestData's batten list.
            if (mGebruikTestData)
            {
                mAftimmerlatten = DhInvoegTestData.LeesAftimmerlatten();
                return;
            }

            mAftimmerlatten = new List<DhInvoegAftimmerlat>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            List<DhDbInfoDeelobjectRelatie> List = DhDbDeelobjectRelatie.LeesLijst(
                DhDbDataManager.WildCardGuid,
                DhDbDataManager.WildCardGuid,
                mDeelObjectIdAftimmerlat,
                Zoektocht.DBProjectID, 0);

            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                DhBouwObject BouwObject = Zoektocht.Model[Record.BouwobjectId] as DhBouwObject;
                // Instances for trim battens come from building objects related to the batten
                // part-object id.
                BouwObject.GenereerInstanties(InstantieLijst, InstantieModel);
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Battens whose geometry cannot be set are not added.
                DhInvoegAftimmerlat Aftimmerlat = LeesAftimmerlat(InstantieLijst[i] as DhInstantie);
                if (Aftimmerlat != null)
                {
                    mAftimmerlatten.Add(Aftimmerlat);
                }
            }
        }

        /// <summary>
        /// The batten takes only its name here; its instance is not stored.
        /// </summary>
        private static DhInvoegAftimmerlat LeesAftimmerlat(DhInstantie Instantie)
        {
            DhInvoegAftimmerlat Aftimmerlat = new DhInvoegAftimmerlat();
            Aftimmerlat.Naam = Instantie.Naam;

            // The width comes from the total-size property, read only as a double.
            DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdBreedte] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Aftimmerlat.Breedte = (Double)Eigenschap.Waarde;
                }
            }

            // Geometry is taken from the instance even though the instance itself is not kept on
            // the wrapper.
            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie(Instantie);
            if (Geometrie == null)
            {
                return null;
            }
            if (!Aftimmerlat.ZetGeometrie(Geometrie))
            {
                return null;
            }
            return Aftimmerlat;
        }

        private static void LeesDorpels()
        {
            // Same test-data switch, returning DhInvoegTestData's threshold list.
            if (mGebruikTestData)
            {
                mDorpels = DhInvoegTestData.LeesDorpels();
                return;
            }

            mDorpels = new List<DhInvoegDorpel>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            // Relations for every threshold part-object id are combined into one list. A building
            // object that carries more than one of these ids is listed once per id and generates
            // its instances again each time.
            List<DhDbInfoDeelobjectRelatie> List = new List<DhDbInfoDeelobjectRelatie>();
            foreach (Guid DeelObjectId in mDeelObjectIdsDorpel)
            {
                List.AddRange(DhDbDeelobjectRelatie.LeesLijst(
                    DhDbDataManager.WildCardGuid,
                    DhDbDataManager.WildCardGuid,
                    DeelObjectId,
                    Zoektocht.DBProjectID, 0));
            }

            // Each relation record is handled on its own, so duplicate records are processed
            // again.
            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                DhBouwObject BouwObject = Zoektocht.Model[Record.BouwobjectId] as DhBouwObject;
                // The H3dreticuleModel parts of the building object are fetched only to spot the
                // free-drawing case below.
                DhDbObjectenLijst Vrijtekenobjecten = BouwObject.GeefDeelObjecten( DhDbKlasseEnum.H3dreticuleModel );
                // Skips building objects whose only H3dreticuleModel part is named "vrij tekenen";
                // these produce no instances in the threshold list. The name match is exact and
                // case-sensitive.
                if (Vrijtekenobjecten.Count == 1 && Vrijtekenobjecten[ 0 ].Naam == "vrij tekenen") // in 2016 staat er in dhDorpels.dhs bijna niets in
                    continue;

                // Only building objects that pass the check above generate threshold instances.
                BouwObject.GenereerInstanties(InstantieLijst, InstantieModel);
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Thresholds whose geometry cannot be set are not added.
                DhInvoegDorpel Dorpel = LeesDorpel(InstantieLijst[i] as DhInstantie);
                if (Dorpel != null)
                {
                    mDorpels.Add(Dorpel);
                }
            }
        }

        private static void LeesAbstracteDorpels()
        {
            if (mGebruikTestData)
            {
                // In test mode the abstract list is filled from the same test loader as the
                // concrete threshold list.
                mAbstracteDorpels = DhInvoegTestData.LeesDorpels();
                return;
            }

            mAbstracteDorpels = new List<DhInvoegDorpel>();

            // The bottom connection structure and its threshold slot are the starting point of the
            // search.
            Guid OpbouwObjectId = ODKM.OnderAansluitingKozijn;
            Guid OpbouwItemId = GalreLin.StructureItem.PartThreshold;
            DhDbObjectenLijst InstantieLijst = LeesAbstracteOnderdelenVanOpbouw(OpbouwObjectId, OpbouwItemId);

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Every result of the search is read as a threshold; entries that fail are
                // dropped.
                DhInvoegDorpel Dorpel = LeesDorpel( InstantieLijst[i] as DhInstantie );
                if (Dorpel != null)
                {
                    mAbstracteDorpels.Add( Dorpel );
                }
            }

        }

        private static void LeesAbstracteVensterbanken()
        {
            if (mGebruikTestData)
            {
                // In test mode the abstract sills come from the same test loader as the concrete
                // sills.
                mAbstracteVensterbanken = DhInvoegTestData.LeesVensterbanken();
                return;
            }

            mAbstracteVensterbanken = new List<DhInvoegVensterbank>();

            Guid OpbouwObjectId = ODKM.OnderAansluitingKozijn;
            // Same structure search as the abstract thresholds, but starting from the sill slot.
            Guid OpbouwItemId = GalreLin.StructureItem.PartWindowSill;
            DhDbObjectenLijst InstantieLijst = LeesAbstracteOnderdelenVanOpbouw(OpbouwObjectId, OpbouwItemId);

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Results are read as sills; entries whose geometry cannot be set are dropped.
                DhInvoegVensterbank Vensterbank = LeesVensterbank( InstantieLijst[i] as DhInstantie );
                if (Vensterbank != null)
                {
                    mAbstracteVensterbanken.Add( Vensterbank );
                }
            }
        }

        /// <summary>
        /// Size ranges come from LeesBereik. For the distance to the frame bottom only the lower
        /// bound is kept.
        /// </summary>
        private static DhInvoegDorpel LeesDorpel( DhInstantie Instantie )
        {
            DhInvoegDorpel Dorpel = new DhInvoegDorpel();
            // The instance is kept by reference so KopieerDorpelNaarInstantie can copy it and
            // change its total size.
            Dorpel.Instantie = Instantie;
            Dorpel.Naam = Instantie.Naam;
            DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdDorpelType] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    // GeefDorpels compares against this value; a threshold without it keeps its
                    // default type.
                    Dorpel.DorpelType = (Int32)Eigenschap.Waarde;
                }
            }
            Eigenschap = Instantie.Items[mEigenschapIdTotaalMaat] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                Double Min, Max;
                // For example, a total size with no value and a current range from 100 to 200
                // gives MinimaleTotaalMaat 100 and MaximaleTotaalMaat 200; a fixed value of 150
                // gives 150 for both.
                LeesBereik(Eigenschap, out Min, out Max);
                Dorpel.MinimaleTotaalMaat = Min;
                Dorpel.MaximaleTotaalMaat = Max;
            }
            Eigenschap = Instantie.Items[mEigenschapIdWelmaat] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                Double Min, Max;
                // A wel range of 20 to 40 sets OndergrensWel 20 and BovengrensWel 40; a gap of 100
                // would then size a variable threshold to 120.
                LeesBereik(Eigenschap, out Min, out Max);
                Dorpel.OndergrensWel = Min;
                Dorpel.BovengrensWel = Max;
            }
            Eigenschap = Instantie.Items[mEigenschapIdStelmaat] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                Double Min, Max;
                // The setting-room range is read the same way; a missing range leaves both bounds
                // at 0.
                LeesBereik(Eigenschap, out Min, out Max);
                Dorpel.OndermaatStelruimte = Min;
                Dorpel.BovenmaatStelruimte = Max;
            }
            Eigenschap = Instantie.Items[mEigenschapIdAfstandTOVOnderkantKozijn] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                Double Min, Max;
                // Max is read but not stored for the distance to the frame bottom.
                LeesBereik(Eigenschap, out Min, out Max);
                Dorpel.OndermaatTOVOnderkantKozijn = Min;
            }
            Eigenschap = Instantie.Items[mEigenschapIdAfstandTOVOnderkantSpouwlat] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                Double Min, Max;
                // Both bounds of the distance to the batten bottom are kept.
                LeesBereik(Eigenschap, out Min, out Max);
                Dorpel.OndermaatTOVOnderkantSpouwlat = Min;
                Dorpel.BovenmaatTOVOnderkantSpouwlat = Max;
            }

            Eigenschap = Instantie.Items[mEigenschapIdRotatie] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    // Only a double value sets Rotatie.
                    Dorpel.Rotatie = (Double)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdMagMetLood] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    // Only a Boolean value sets MagMetLood.
                    Dorpel.MagMetLood = (Boolean)Eigenschap.Waarde;
                }
            }

            // A threshold is rejected, and left out of its catalogue, when its geometry cannot be
            // determined or set.
            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie( Instantie );
            if (Geometrie == null)
            {
                return null;
            }

            if (!Dorpel.ZetGeometrie( Geometrie ))
            {
                return null;
            }

            return Dorpel;
        }

        /// <summary>
        /// Searches from the given structure item for the models of its direct parts, limited to
        /// H3dreticuleModel and BRepModel results.
        /// </summary>
        private static DhDbObjectenLijst LeesAbstracteOnderdelenVanOpbouw(Guid OpbouwObjectId, Guid OpbouwItemId)
        {
            // The definitions built below belong to this temporary model, whose BronModel is the
            // search model.
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;


            // Opens a search session over the database partition group; the session is closed only
            // after the sub-queries have been processed, so every exit between these two calls
            // leaves the session open.
            Guid QuerySessieID = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("dorpelinvoegen zonder deelobject filter", Zoektocht.DatabasePartitieGroepID, true, true);

            List<DhDbZoekApi.iDhDbZoekDeelOpdracht> ZoekDeelOpdrachten = new List<DhDbZoekApi.iDhDbZoekDeelOpdracht>();

            // Only results of these two model classes are asked for from the search.
            List<DorviNo.DhDbKlasseEnum> ZoekFilter = new List<DorviNo.DhDbKlasseEnum>();
            ZoekFilter.Add(DhDbKlasseEnum.H3dreticuleModel);
            ZoekFilter.Add(DhDbKlasseEnum.BRepModel);
            // The first step starts the search from the given structure object and item.
            DhDbData.DhDbZoekApi.iDhDbZoekDeelOpdracht ZoekDeelOp1 =
                new DhDbZoekApi.DhDbZoekVanuitOpbouwZoekDeelOpdracht(OpbouwObjectId, OpbouwItemId);
            ZoekDeelOpdrachten.Add(ZoekDeelOp1);

            // zoekparameters
            Guid vrijTekenenID = new Guid("5dfede5e-8079-47c3-9a6f-cca1aeec8c6e"); // bij vensters

            // The second step returns the results that pass the class filter.
            DhDbData.DhDbZoekApi.iDhDbZoekDeelOpdracht ZoekDeelOp2 = new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(ZoekFilter, false, false);
            ZoekDeelOpdrachten.Add(ZoekDeelOp2);
            // The third step resets the search state of the session.
            DhDbData.DhDbZoekApi.iDhDbZoekDeelOpdracht ZoekDeelOp3 = new DhDbData.DhDbZoekApi.DhDbResetZoekDeelOpdracht();
            ZoekDeelOpdrachten.Add(ZoekDeelOp3);

            // The three steps run in order within the open session and give the result list read
            // below.
            List<iDhDbDatabaseZoekResultaat> ResultaatLijst = DhDbZoekApi.VerwerkZoekDeelOpdrachten(QuerySessieID, ZoekDeelOpdrachten);
            DhDbKluis2Manager.CloseZoekSessie(QuerySessieID);

            // Collects one instance definition for each direct model whose part-object ids include
            // an excluding id.
            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            // Each result is read from the first element of the result list, whatever the value of
            // j, so every pass of this loop walks the same result.
            for (Int32 j = 0; j < ResultaatLijst.Count; j++)
            {
                DhDbData.MemoryDb.DhDbDatabaseZoekResultaat DbZoekResultaat = ResultaatLijst[0] as DhDbData.MemoryDb.DhDbDatabaseZoekResultaat;
                // The last entry only marks where the previous one ends, so the loop stops one
                // short of the count. Entry l covers the object range from BotZoekRes[l].BoIndex
                // up to, but not including, BotZoekRes[l + 1].BoIndex.
                for (Int32 l = 0; l < DbZoekResultaat.BotZoekRes.Count - 1; l++) // laatste afgehandeld
                {
                    for (Int32 i = DbZoekResultaat.BotZoekRes[l].BoIndex; i < DbZoekResultaat.BotZoekRes[l + 1].BoIndex; i++)
                    {
                        // Only objects at distance 1 from the source are kept, which are the
                        // direct parts of the given structure item; deeper paths are skipped.
                        if (DbZoekResultaat.BoZoekRes[i].AfstandTotBron == 1) // filteren paden met lengte 1, gewenst object
                        {
                            // BoId is the model id used to build the instance definition.
                            Guid ModelId = DbZoekResultaat.BoZoekRes[i].BoId;
                            DhBasisGuidLijst DeelObjectIds = new DhBasisGuidLijst();
                            // For example, part-object ids X, ODMS.Empty and Y set the flag at the
                            // second id, and all three ids go into the definition.
                            Boolean UitsluitDeelObjecten = false;
                            // The part-object range of object i runs up to the DoIndex of object i
                            // + 1, so BoZoekRes needs one entry past every object that is visited.
                            for (Int32 k = DbZoekResultaat.BoZoekRes[i].DoIndex; k < DbZoekResultaat.BoZoekRes[i + 1].DoIndex; k++)
                            {
                                Guid DeelObjectId = DbZoekResultaat.DoZoekRes[k].DoId;
                                // The flag stays set once any part-object id equals ODMS.Empty or
                                // the free-drawing id. All ids are still collected, so the
                                // definition is built from the full list.
                                UitsluitDeelObjecten = UitsluitDeelObjecten || DeelObjectId.Equals(ODMS.Empty) || DeelObjectId.Equals(vrijTekenenID);
                                DeelObjectIds.Add(DeelObjectId);
                            }
                            // A definition is added only when the flag is set, so models whose
                            // part-objects are all other ids never reach the list.
                            if (UitsluitDeelObjecten)
                            {
                                // The definition is built from the model id and the full
                                // part-object list in the temporary model.
                                DhInstantieDefinitie InstantieDefinitie = new DhInstantieDefinitie(InstantieModel, ModelId, DeelObjectIds);
                                InstantieLijst.Add(InstantieDefinitie);
                            }
                        }
                    }
                }
            }

            return InstantieLijst;
        }

        /// <summary>
        /// A fixed value gives Min equal to Max. Without a value, the first range that is present
        /// is used, in the order dynamic, current, building. Anything missing or not a double stays
        /// 0.
        /// </summary>
        private static void LeesBereik(DhItemEigenschap Eigenschap, out Double Min, out Double Max)
        {
            // Both outputs start at 0, so any bound that is not found stays 0.
            Min = 0;
            Max = 0;
            if (Eigenschap.Waarde == null)
            {
                // Only the first range that is not null is used: a dynamic range whose bounds are
                // not doubles gives 0 and 0 even when a current range holds values.
                DhBereik DynamischBereik = Eigenschap.DynamischBereik;
                if (DynamischBereik != null)
                {
                    object DynamischMinimum = DynamischBereik.GeefMinimum();
                    if (DynamischMinimum is Double)
                    {
                        Min = (Double)DynamischMinimum;
                    }
                    object DynamischMaximum = DynamischBereik.GeefMaximum();
                    if (DynamischMaximum is Double)
                    {
                        Max = (Double)DynamischMaximum;
                    }
                }
                else
                {
                    // The current range is used only when no dynamic range exists.
                    if (Eigenschap.CourantBereik != null)
                    {
                        object Minimum = Eigenschap.CourantBereik.GeefMinimum();
                        if (Minimum is Double)
                        {
                            Min = (Double)Minimum;
                        }
                        object Maximum = Eigenschap.CourantBereik.GeefMaximum();
                        if (Maximum is Double)
                        {
                            Max = (Double)Maximum;
                        }
                    }
                    else
                    {
                        // The building range is the last choice, used only when there is neither a
                        // dynamic nor a current range.
                        if (Eigenschap.BouwkundigBereik != null)
                        {
                            object Minimum = Eigenschap.BouwkundigBereik.GeefMinimum();
                            if (Minimum is Double)
                            {
                                Min = (Double)Minimum;
                            }
                            object Maximum = Eigenschap.BouwkundigBereik.GeefMaximum();
                            if (Maximum is Double)
                            {
                                Max = (Double)Maximum;
                            }
                        }
                    }
                }
            }
            else
            {
                // A value of another type, such as an Int32, leaves both bounds at 0.
                if (Eigenschap.Waarde is Double)
                {
                    Min = (Double)Eigenschap.Waarde;
                    Max = (Double)Eigenschap.Waarde;
                }
            }
        }

        private static void LeesLateien()
        {
            // Same test-data switch, returning DhInvoegTestData's lintel list.
            if (mGebruikTestData)
            {
                mLateien = DhInvoegTestData.LeesLateien();
                return;
            }

            mLateien = new List<DhInvoegLatei>();

            DhDbObjectenLijst InstantieLijst = new DhDbObjectenLijst();
            DhModel InstantieModel = new DhModel();
            InstantieModel.BronModel = Zoektocht.Model;
            // Relations for every lintel id are joined into one list, as for thresholds.
            List<DhDbInfoDeelobjectRelatie> List = new List<DhDbInfoDeelobjectRelatie>();
            foreach (Guid DeelObjectId in mDeelObjectIdsLatei)
            {
                List.AddRange(DhDbDeelobjectRelatie.LeesLijst(
                    DhDbDataManager.WildCardGuid,
                    DhDbDataManager.WildCardGuid,
                    DeelObjectId,
                    Zoektocht.DBProjectID, 0));
            }

            for (Int32 i = 0; i < List.Count; i++)
            {
                DhDbDeelobjectRelatie Record = List[i].Record;
                DhBouwObject BouwObject = Zoektocht.Model[Record.BouwobjectId] as DhBouwObject;
                // Each related building object adds its generated instances to the shared list.
                BouwObject.GenereerInstanties(InstantieLijst, InstantieModel);
            }

            for (Int32 i = 0; i < InstantieLijst.Count; i++)
            {
                // Lintels whose geometry cannot be set are not added.
                DhInvoegLatei Latei = LeesLatei(InstantieLijst[i] as DhInstantie);
                if (Latei != null)
                {
                    mLateien.Add(Latei);
                }
            }
        }

        private static DhInvoegLatei LeesLatei(DhInstantie Instantie)
        {
            DhInvoegLatei Latei = new DhInvoegLatei();
            // The instance is kept on the wrapper, so the write methods can link it by ObjectId.
            Latei.Instantie = Instantie;
            Latei.Naam = Instantie.Naam;

            DhItemEigenschap Eigenschap = Instantie.Items[mEigenschapIdMuurType] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    // An unknown wall integer throws and stops the lintel load.
                    SchilTypeEnum SchilType = VanEigenschapNaarSchilType((Int32)Eigenschap.Waarde);
                    Latei.SchilType = SchilType;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdLateiType] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Int32)
                {
                    // LateiType is taken only when the shared property holds an Int32.
                    Latei.LateiType = (Int32)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdHoogteVragenBuitenblad] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    // The four flags below are taken only when the shared property holds a
                    // Boolean.
                    Latei.HoogteVragenBuitenblad = (Boolean)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdHoogteVragenBinnenblad] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    Latei.HoogteVragenBinnenblad = (Boolean)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdBuitenbladVerhogerMogelijk] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    Latei.BuitenbladVerhogerMogelijk = (Boolean)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdBinnenbladVerlagerMogelijk] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Boolean)
                {
                    Latei.BinnenbladVerlagerMogelijk = (Boolean)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdLateiHoogteBuiten] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    // The two heights and the extra offset are taken only when the shared property
                    // holds a double.
                    Latei.LateiHoogteBuiten = (Double)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdLateiHoogteBinnen] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Latei.LateiHoogteBinnen = (Double)Eigenschap.Waarde;
                }
            }

            Eigenschap = Instantie.Items[mEigenschapIdExtraVerplaatsingVoorkantSpouwlat] as DhItemEigenschap;
            if (Eigenschap != null)
            {
                if (Eigenschap.Waarde is Double)
                {
                    Latei.ExtraVerplaatsingVoorkantSpouwlat = (Double)Eigenschap.Waarde;
                }
            }

            // A lintel is rejected when its geometry cannot be determined or set.
            DhGeGeometrie Geometrie = DataExtractor.BepaalGeometrie(Instantie);
            if (Geometrie == null)
            {
                return null;
            }
            if (!Latei.ZetGeometrie(Geometrie))
            {
                return null;
            }

            return Latei;
        }

        /// <summary>
        /// Maps the stored integer to a style type. Values other than 1, 2, 3, 10, 11, 21 and 22
        /// throw.
        /// </summary>
        private static DhKozijnStijlInvoegTypeEnum VanEigenschapNaarKozijnStijlType(Int32 IntWaarde)
        {
            // For example, a stored 2 gives StijlMontage and a stored 21 gives Skylight.
            switch( IntWaarde )
            {
                case 1:
                    return DhKozijnStijlInvoegTypeEnum.StijlInmetsel;
                case 2:
                    return DhKozijnStijlInvoegTypeEnum.StijlMontage;
                case 3:
                    return DhKozijnStijlInvoegTypeEnum.StijlOmklemmend;
                case 10:
                    return DhKozijnStijlInvoegTypeEnum.Stalen_deur;
                case 11:
                    return DhKozijnStijlInvoegTypeEnum.Stalen_schuifpui;
                case 21:
                    return DhKozijnStijlInvoegTypeEnum.Skylight;
                case 22:
                    return DhKozijnStijlInvoegTypeEnum.Sierpui;
                default:
                    throw new DhException( "Onbekende eigenschapswaarde voor kozijnstijltype in intermediair" );
            }
        }

        /// <summary>
        /// Maps the stored integer to a wall type. Values outside 1 to 4 throw.
        /// </summary>
        private static SchilTypeEnum VanEigenschapNaarSchilType(Int32 IntWaarde)
        {
            // For example, a stored 1 gives Spouw and a stored 4 gives VloerOfPlafondOfDak.
            switch( IntWaarde )
            {
                case 1:
                    return SchilTypeEnum.Spouw;
                case 2:
                    return SchilTypeEnum.Mono;
                case 3:
                    return SchilTypeEnum.Overig;
                case 4:
                    return SchilTypeEnum.VloerOfPlafondOfDak;
                default:
                    throw new DhException( "Onbekende eigenschapswaarde voor kozijnstijltype in intermediair" );
            }
        }
    }
}
