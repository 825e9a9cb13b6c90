using System;
using System.Collections.Generic;
using static CYMELIA.EBOVerzInfo;
using LorsaLin;
using DhDocument;
using DhGebouwModel;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// Dit is de class waarmee de KozijnInstantieManager wordt gebruikt afhankelijk van de instantiegenerator
    /// </summary>
    public class DhKozijnInstantieManager
    {
        #region Properties

        /// <summary>
        /// Huidig Instantie Model
        /// </summary>
        [ThreadStatic]// De KozijnModule maakt gebruik van multithreadig bij het opbouwen van de boom
        private static DhInstantiesModel mHuidigInstantieModel;
        /// <summary>
        /// Each thread has its own model; a value set on one thread is not seen by another, so set
        /// it on the thread that creates instances.
        /// </summary>
        public static DhInstantiesModel HuidigInstantieModel
        {
            get { return DhKozijnInstantieManager.mHuidigInstantieModel; }
            set { DhKozijnInstantieManager.mHuidigInstantieModel = value; }
        }

        /// <summary>
        /// De instantiegenerator kan door de kozijn module worden opgegeven om te forceren
        /// dat instanties op basis van het mHuidigInstantieModel moeten worden aangemaakt vanuit GEIN
        /// en niet via BCB. Zie ook Bug #35996
        /// </summary>
        [ThreadStatic]// De KozijnModule maakt gebruik van multithreadig bij het opbouwen van de boom
        private static bool mHergebruikModel;
        /// <summary>
        /// Per-thread like the model, so a worker thread starts with false until it sets it itself.
        /// </summary>
        public static bool HergebruikModel
        {
            get { return DhKozijnInstantieManager.mHergebruikModel; }
            set { DhKozijnInstantieManager.mHergebruikModel = value; }
        }

        #endregion //Properties


        #region Public Functions (static)

        /// <summary>
        /// Neem van een bronobject een geldige eigenschap over naar een doelobject.
        /// </summary>
        /// <param name="van">De instantie waarvan de eigenschap wordt overgenomen.</param>
        /// <param name="naar">De instantie waarnaar de eigenschap wordt overgenomen.</param>
        /// <param name="eigenschapId">De eigenschap waarvan de waarde wordt overgenomen.</param>
        public static void EigenschapOvernemen(DhInstantie van, DhInstantie naar, Guid eigenschapId)
        {
            // A missing source or target is ignored silently rather than raising.
            if (van == null || naar == null)
            {
                return;
            }
            DhItem vanItem = van.Items[eigenschapId];
            // Only copies when the source holds a value or a default; an empty source leaves the
            // target untouched.
            if (vanItem != null && (vanItem.Waarde != null || vanItem.DefaultWaarde != null))
            {
                DhItem naarItem = naar.Items[eigenschapId];
                if (naarItem != null)
                {
                    // The explicit value wins over the default, so a source with only a default
                    // still passes that default on.
                    naarItem.Waarde = vanItem.Waarde ?? vanItem.DefaultWaarde;
                }
            }
        }

        /// <summary>
        /// Verkrijg de objecten die onder een kozijn vallen, dat wil zeggen, welke
        /// bouwobjecten komen in aanmerking voor het eerste niveau onder het kozijn.
        /// </summary>
        /// <returns></returns>
        private static DhBasisGuidLijst KozijnOnderdeelIds()
        {
            // Order matters: the first id is taken as the building object by
            // MaakInstantieAbstractKozijn, the rest as sub-objects.
            DhBasisGuidLijst ids = new DhBasisGuidLijst();
            ids.Add(new Guid("336ae714-29eb-4770-81d0-0d71ba426345"));//Abstract Onderdeel
            ids.Add(new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4"));//nummeren
            ids.Add(new Guid("c5ccc252-8108-4960-bfbd-b2eb882c847e"));//bouwdelen opsporen
            ids.Add(new Guid("267a4731-8ac9-487e-a612-0cf9d94988f4"));//doorgang
            ids.Add(new Guid("69611250-71f4-4944-af67-68b11412b05b"));//Deelobject
            ids.Add(new Guid("032d4338-418a-4b21-aeec-4a6af0fafc97"));//AfwijkendMateriaal

            return ids;
        }

        /// <summary>
        /// Maak een generieke kozijn instantie op basis van de kozijn id als instantie generator
        /// </summary>
        public static DhInstantie MaakInstantieAbstractKozijn()
        {
            // A fresh list is built each call, so removing the first entry does not affect later
            // callers.
            DhBasisGuidLijst lijst = KozijnOnderdeelIds();
            Guid bouwObjectId = lijst[0];
            lijst.RemoveAt(0);        //De eerste is het bouwobject, dus deze verwijderen
            // Unlike MaakInstantie(string, ...), this path does not check for a missing model
            // first.
            return CYMELIA.InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, bouwObjectId, lijst, HuidigInstantieModel);
        }

        public static DhInstantie MaakInstantieAbstractKozijnKozijnprofiel(string kenmerk)
        {             // Nieuwe DBB Versie
            return DhKozijnInstantieManager.MaakInstantie("f7b9fbbb-0be5-436a-a287-e12bcffb1411", // Onderdeel kozijnprofiel
                "893dc4ac-9ff2-4607-a0d4-d5c2b18895c9",       // Systeemopbouw abstract
                "c99f4265-f409-46ae-8137-bbd931c050bc",       // EGD bouwdelen sporen
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",       // Kennissysteem Ebo Compleet
                "df97e305-246c-453b-9f6b-a255994329a7",       // Actieve pakketten
                kenmerk);
        }

        public static DhInstantie MaakInstantieAbstractKozijnRaam(string kenmerk)
        {             // Nieuwe DBB Versie
             return DhKozijnInstantieManager.MaakInstantie("f421e4cf-6cc2-4b00-bcae-6b60e40242e4", // Onderdeel Raam
                "59ad7b8b-73da-4a25-a013-e582e6fccb43",       // Abstract raam
                "1a26a353-2d29-4860-801b-78482838e268",       // EGD Profiel bouwdelen sporen
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",       // Kennissysteem Ebo Compleet
                "df97e305-246c-453b-9f6b-a255994329a7",       // Actieve pakketten
                kenmerk);
        }
        public static DhInstantie MaakInstantieAbstractKozijnPaneel(string kenmerk)
        {             // Nieuwe DBB Versie
            return DhKozijnInstantieManager.MaakInstantie("38dc0c4a-b8f4-4dbc-9399-e507a71df30a", // Onderdeel paneel
                "600e3a76-3420-4d87-a074-2ce968c10a7f",       // Abstract paneel
                "1a26a353-2d29-4860-801b-78482838e268",       // EGD Profiel bouwdelen sporen
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",       // Kennissysteem Ebo Compleet
                "df97e305-246c-453b-9f6b-a255994329a7",       // Actieve pakketten
                kenmerk);
        }

        public static DhInstantie MaakInstantieGlas(string kenmerk)
        {
            // Returns null when the lookup finds nothing for the given feature, instead of
            // throwing.
            EBOInfo eboInfo = new CYMELIA.ZoekController().ZoekViaKenmerk(kenmerk);
            if (eboInfo != null)
            {
                return MaakInstantie(eboInfo);
            }
            return null;
        }


        public static DhInstantie MaakInstantieAbstractKozijnDeur(string kenmerk)
        {             // Nieuwe DBB Versie
            return DhKozijnInstantieManager.MaakInstantie("26b4b687-601f-4d38-94c9-aa16f1b4dc7c", // Onderdeel Deur
                "90fcfa62-f4f5-4c17-af77-a6f2fac074e2",       // Abstract deur
                "1a26a353-2d29-4860-801b-78482838e268",       // EGD Profiel bouwdelen sporen
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",       // Kennissysteem Ebo Compleet
                "df97e305-246c-453b-9f6b-a255994329a7",       // Actieve pakketten
                kenmerk);
        }
        public static DhInstantie MaakInstantieAbstractKozijnRooster(string kenmerk)
        {
            // Always returns null; callers must handle that.
            return null;
        }
        public static DhInstantie MaakInstantieAbstractKozijnNaad(string kenmerk)
        {             // Nieuwe DBB Versie
            return DhKozijnInstantieManager.MaakInstantie("c8fde886-6749-42c5-81d7-afc7de86c115", // Onderdeel Dichtingsnaad
                "0f3e46e4-7076-460d-8e43-8318fc748583",       // Abstract naad
                "c03c8c7e-40f2-4a48-a533-66e841ebcdf6",       // Egd bouwdelen sporen E51429
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",       // Kennissysteem Ebo Compleet
                "df97e305-246c-453b-9f6b-a255994329a7",       // Actieve pakketten
                kenmerk);
        }


        public static DhInstantie MaakInstantieBinnenKozijn()
        {
            return MaakInstantieKozijn("6fd29a32-052c-4be0-8aba-ad1598102190");          // Nieuwe DBB Versie
        }

        public static DhInstantie MaakInstantieBuitenKozijn()
        {
            return MaakInstantieKozijn("00a12e4b-b5b5-4a41-bbc3-2de84a406fd4");         // Nieuwe DBB Versie
        }

        public static DhInstantie MaakInstantieBinnenDeurKozijn()
        {
            return MaakInstantieKozijn("13ad048b-2757-4653-b2b9-4635c1211a9c");      // Nieuwe DBB Versie
        }

        public static DhInstantie MaakInstantieBuitenDeurKozijn()
        {
            return MaakInstantieKozijn("12e66542-f977-48db-85fc-9ce1ad955ea2");     // Nieuwe DBB Versie
        }
        public static DhInstantie MaakInstantieVullingMetFrame(string kenmerk)
        {
            return MaakInstantieVulling("74935097-3ec8-4f03-9332-cfa2ca956f6e", // Kozijn vullingen met frame
                 "c307159e-2b76-401c-b4ef-66550229f383",            // Abstract vulling met frame
                 kenmerk);
        }

        public static DhInstantie MaakInstantieVullingZonderFrame(string kenmerk)
        {
            return MaakInstantieVulling("e9b65105-e8d4-47a4-9d93-6ca77ff142cd", // Kozijn vulling zonder frame
                "6507661a-fefd-4bbd-9c67-b2f5514670be",            // Abstract vulling zonder frame
                kenmerk);
        }

        public static DhInstantie MaakInstantieProfielsamenstelling()
        {
            return MaakInstantie("16c9509d-3ab4-43de-aaab-218d9e9c6831",
                "4989bc48-55a9-4cf1-917c-9d7f217e3023",     // Onderdeel profiel combinatie
                "f091bf65-18d2-4a7f-9166-b6045723b2bd",     // Profiel combinatie abstract
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",     //Completed EBO info
                "df97e305-246c-453b-9f6b-a255994329a7",      // Actieve pakketten
                "97c3f6ef-9c92-4e13-ba0d-dad056697c5d");    // Profieldelen
        }


        #endregion //Public Functions (static)


        #region Eigenschappen (generiek)

        /// <summary>
        /// Throws if the instance is null; an unknown property name is handled by the item overload
        /// as a failed read.
        /// </summary>
        public static bool LeesEigenschapWaarde(DhInstantie instantie, string eigenschap, eItemWaardeType waardeType, out object waarde)
        {
            return DhKozijnInstantieManager.LeesEigenschapWaarde(instantie.Items[eigenschap], waardeType, out waarde);
        }

        public static bool LeesEigenschapWaarde(DhInstantie instantie, Guid eigenschapId, eItemWaardeType waardeType, out object waarde)
        {
            return DhKozijnInstantieManager.LeesEigenschapWaarde(instantie.Items[eigenschapId], waardeType, out waarde);
        }

        /// <summary>
        /// Succeeds only when the item exists, holds a value and its stored type equals the
        /// requested type; otherwise waarde is null and false is returned.
        /// </summary>
        public static bool LeesEigenschapWaarde(DhItem item, eItemWaardeType waardeType, out object waarde)
        {
            waarde = null;
            if (item != null &&
                item.Waarde != null &&
                item.WaardeType == waardeType)
            {
                switch (waardeType)
                {
                    case eItemWaardeType.DhBool:
                        waarde = (item.Waarde != null ? Convert.ToBoolean(item.Waarde) : false);
                        break;
                    case eItemWaardeType.DhDouble:
                        waarde = (item.Waarde != null ? Convert.ToDouble(item.Waarde) : 0);
                        break;
                    case eItemWaardeType.DhInt:
                        waarde = (item.Waarde != null ? Convert.ToInt32(item.Waarde) : 0);
                        break;
                    case eItemWaardeType.DhString:
                        waarde = (item.Waarde != null ? item.Waarde.ToString() : string.Empty);
                        break;
                    // Types without a case leave waarde null, so the call reports false even when
                    // the item has a value.
                    default:
                        break;
                }
            }
            return waarde != null;
        }

        public static void ZetEigenschapWaarde(DhInstantie instantie, Guid eigenschapId, object waarde, bool vast = true)
        {
            // An unknown id is ignored here, while the string overload logs an error for the same
            // situation.
            DhItem eigeschap = instantie.GeefItem(eigenschapId);
            if (eigeschap == null) { return; }
            DhKozijnInstantieManager.ZetEigenschapWaarde(eigeschap, waarde, vast);
        }
        public static void ZetEigenschapWaarde(DhInstantie instantie, string eigenschap, object waarde, bool vast = true)
        {
            DhKozijnInstantieManager.ZetEigenschapWaarde(instantie.Items[eigenschap], waarde, vast);

        }

        #endregion //Eigenschappen (generiek)


        #region Private Functions

        /// <summary>
        /// Instantieer het object dat de formule berekent, met als afwijkend
        /// objecten gebruiken de objecten die in de bouwdelenVerzameling zijn opgenomen.
        /// </summary>
        /// <param name="bouwobject">Id van het bouwobject.</param>
        /// <param name="deelobjecten">Ids van de deelobjecten.</param>
        public static DhInstantie MaakInstantie(string bouwobject, params string[] deelobjecten)
        {
            // Every creation call fails fast without a model, so HuidigInstantieModel must be set
            // on the current thread first.
            if (HuidigInstantieModel == null)
            {
                throw new DhKozijnException("Instantie manager heeft geen model om instanties aan te maken.");
            }
            DhBasisGuidLijst deelobjects = new DhBasisGuidLijst();
            foreach (string deelobject in deelobjecten)
            {
                // Every id must be a valid Guid string, otherwise the Guid constructor throws
                // before anything is created.
                deelobjects.Add(new Guid(deelobject));
            }
            return CYMELIA.InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, new Guid(bouwobject), deelobjects, HuidigInstantieModel);

        } // MaakInstantie

        private static DhInstantie MaakInstantie(EBOInfo eboInfo)
        {
            if (HuidigInstantieModel == null)
            {
                throw new DhKozijnException("Instantie manager heeft geen model om instanties aan te maken.");
            }
            return CYMELIA.InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, eboInfo, HuidigInstantieModel);
        }

        /// <summary>
        /// Maak een kozijn aan op basis van het opgegeven bouwobject met eventuele deelobjecten (vulling, strip, ...).
        /// </summary>
        /// <param name="soortId">Id van de kozijnsoort.</param>
        public static DhInstantie MaakInstantieKozijn(string soortId)
        {
            DhInstantie bouwObject = MaakInstantie("b236a044-c86a-482c-9d58-044f7a7bbf7c",     // Nieuwe DBB Versie
                soortId,                                             // Versie zonder BCB referenties
                "c5ccc252-8108-4960-bfbd-b2eb882c847e",             //Aanwezig - Bouwdelen opsporen!!!
                "83e880b5-c322-440d-8843-19ba7582161f",             //Heeft stip bij kozijn
                "34631c61-9d9e-471f-9f4e-f903e7a97fd4",             //Nummeren
                "c33197ca-fd72-426e-95ae-b602874794a6");            //Meerdekozijn alleen voor bovenlicht
            // The doornummeren code is set to -1 whenever the item exists; instances without it
            // are returned unchanged.
            DhItem cadCodeDoornummererenItem = bouwObject.Items["CadCodeDoornummeren"];
            if (cadCodeDoornummererenItem != null)
            {
                cadCodeDoornummererenItem.Waarde = -1;
            }

            return bouwObject;
        }

        public static DhInstantie MaakInstantieGeveldeel()
        {
            DhInstantie bouwObject = MaakInstantie("f75d20c2-9d11-4e5d-9832-3da5bfcbadc2",     // Nieuwe DBB Versie bouwobject geveldeel
                "af4ef91e-d731-45b3-b6da-fb435108bdb2",  //OnderdeelStructuur abstract als onderdeel
                "20b69f54-08d7-44e6-b9bf-ef75cefd856b",  //Gevel opsporen
                "7cba05ef-5c43-428f-8033-5582b4a105f4",  //Gevel nummeren
                "59126ecf-e7eb-483c-af66-42658ed7ccf6",  //GEIN
                "58e55e34-9084-49ec-b762-3d5cb1be05ab"); //Gevel
            DhItem cadCodeDoornummererenItem = bouwObject.Items["CadCodeDoornummeren"];
            if (cadCodeDoornummererenItem != null)
            {
                cadCodeDoornummererenItem.Waarde = -1;
            }
            return bouwObject;
        }

        public static DhInstantie MaakInstantieBuitenkozijn()
        {
            DhInstantie bouwObject = MaakInstantie("79aaa90f-d87d-4a2e-9af0-2195e66560b4",
                "00a12e4b-b5b5-4a41-bbc3-2de84a406fd4",     //Kozijn
                "156270e5-037c-4746-adf1-c73576537d47",
                "c5ccc252-8108-4960-bfbd-b2eb882c847e",     //common BCB_bouwdeel opsporen
                "34631c61-9d9e-471f-9f4e-f903e7a97fd4",     //common BUILD nummeren
                "c576878d-f615-416e-93f8-a3620006acd2");    //DHIOK Inschake buitenkozijn

            DhItem cadCodeDoornummererenItem = bouwObject.Items["CadCodeDoornummeren"];
            if (cadCodeDoornummererenItem != null)
            {
                cadCodeDoornummererenItem.Waarde = -1;
            }

            return bouwObject;
        }



        public static DhInstantie MaakInstantieKozijnFrame()
        {
            DhInstantie bouwObject = MaakInstantie("e56bdceb-8e93-4ac9-a936-c8ea05a37956", // "Frame kozijn
                "8499b575-a61f-4ff7-9c38-ac4c67486a2f",
                "713b7b66-b795-401b-9e1c-6cb21dcbcd6f",
                "c5ccc252-8108-4960-bfbd-b2eb882c847e",     // BCB-cad bouwdelen opsporen
                "34631c61-9d9e-471f-9f4e-f903e7a97fd4",     // BUILD_nummeren
                 "ad1c4baa-91df-45ac-a1ce-473774ee8463");   // DHI_OK Frame

            DhItem cadCodeDoornummererenItem = bouwObject.Items["CadCodeDoornummeren"];
            if (cadCodeDoornummererenItem != null)
            {
                cadCodeDoornummererenItem.Waarde = -1;
            }

            return bouwObject;
        }

        public static DhInstantie MaakInstantieAfwijkendMateriaal()
        {
            DhInstantie bouwObject = MaakInstantie("39a20008-8501-457d-9062-928f6dbbf224",
                "5d3db6f6-758c-4986-9348-95f788fb02c0",     // Kozijn strip instantiëren - Profiel
                "823ad3fa-b8c1-41d4-aa8b-ffe33cccb381",     // OnderdeelGC_ST_SPT_AfwijkendMateriaal_EBO
                "31bf989d-0763-496e-9041-797a90dfb768",     // Common_BCB_bouwdeel opsporen_pakket
                "9ebb098f-b2f2-4569-b444-c5bf313c7e7e",     // Common_BUILD_Nummeren_onderdeel_pakket
                "c7b4650b-d95e-421f-8de8-c32f8d7e6f18");    // DHIOK_Inschakelen kozijn afwijkend materiaal

            DhItem cadCodeDoornummererenItem = bouwObject.Items["CadCodeDoornummeren"];
            if (cadCodeDoornummererenItem != null)
            {
                cadCodeDoornummererenItem.Waarde = -1;
            }

            return bouwObject;
        }

        public static DhInstantie MaakInstantieDeur()
        {
            DhInstantie bouwObject = MaakInstantie("e91d09d1-1f11-41c7-bedf-4ccc84ce5900",
                 "00a12e4b-b5b5-4a41-bbc3-2de84a406fd4",
                 "dc3521d7-9cb0-486b-8acc-5d7adb23d2e0",
                 "c5ccc252-8108-4960-bfbd-b2eb882c847e",    //BCB Bouwdeel opsporen
                 "34631c61-9d9e-471f-9f4e-f903e7a97fd4",    // Build Nummeren
                 "d557ef54-b3c1-4bd1-a7e7-a645a7ae2d21");   // DHI Deur

            DhItem cadCodeDoornummererenItem = bouwObject.Items["CadCodeDoornummeren"];
            if (cadCodeDoornummererenItem != null)
            {
                cadCodeDoornummererenItem.Waarde = -1;
            }

            return bouwObject;
        }



        internal static DhInstantie MaakInstantieVulling(string bouwobject, string opbouw, string kenmerk)
        {
            return MaakInstantie(bouwobject,
                "4aa45b1b-291b-4a99-b583-c1d827836498",     // OnderdeelGC_OSI_kozijn_vulling_onderdeel
                opbouw,               // VullingAbstractMetFrame oder -OhneFrame
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",     // Kennissysteem_EBO_met_aanvullingen Completed EBO info
                "df97e305-246c-453b-9f6b-a255994329a7",     // Alleen actieve pakketten
                kenmerk);
        }

        /// <summary>
        /// Maak een kozijn opbouwpart instantie aan op basis van een type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="dikte"></param>
        /// <returns></returns>
        public static DhInstantie MaakInstantieInbouwElement(DhKozijnInbouwElementPlaatType type, double dikte)
        {
            // Bepaal een lijst van alle types en plaats het gevraagde type bovenaan de lijst
            List<DhKozijnInbouwElementPlaatType> types = new List<DhKozijnInbouwElementPlaatType>();
            // The requested type goes first so it is tried before all other enum values; Contains
            // keeps it from being added twice.
            types.Add(type);
            foreach (DhKozijnInbouwElementPlaatType t in Enum.GetValues(typeof(DhKozijnInbouwElementPlaatType)))
            {
                if (!types.Contains(t))
                {
                    types.Add(t);
                }
            }


            // Probeer een opbouwpart te instantieren op basis van het opgegeven type.
            // Als dit niet lukt dan neem het eerste type.
            // Als dit niet lukt dan probeer een standaardtype.
            DhInstantie instantie = null;
            // Stops at the first type that yields an instance; RabatDelen and Rooster never create
            // one, so they only fall through to the next type.
            foreach (DhKozijnInbouwElementPlaatType t in types)
            {
                if (instantie != null)
                {
                    break;
                }
                switch (t)
                {
                    case DhKozijnInbouwElementPlaatType.RabatDelen:
                        break;
                    case DhKozijnInbouwElementPlaatType.Rooster:
                        break;
                    case DhKozijnInbouwElementPlaatType.Glas:
                        instantie = DhKozijnInstantieManager.MaakInstantieGlas(dikte);
                        break;
                    case DhKozijnInbouwElementPlaatType.SandwichPaneel:
                        instantie = DhKozijnInstantieManager.MaakInstantiePaneel(dikte);
                        break;
                    default:
                        break;
                }
            }


            // Null when no type in the list produced an instance.
            return instantie;
        }

        /// <summary>
        /// Maak een nieuwe glas instantie op basis van een bron instantie.
        /// </summary>
        /// <param name="bronInstantie"></param>
        public static DhInstantie MaakInstantieGlas(DhInstantie bronInstantie)
        {
            DhInstantie nieuweInstantie = null;
            if (bronInstantie == null)
            {
                return nieuweInstantie;
            }
            // Builds a new instance from the source's reference and sub-object ids, so property
            // values set on the source are not carried over.
            nieuweInstantie = CYMELIA.InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, bronInstantie.BronVerwijzing, bronInstantie.GeefDeelObjectIds(), HuidigInstantieModel);

            return nieuweInstantie;
        }

        /// <summary>
        /// Instantieer een paneel op basis van de opgegeven dikte
        /// </summary>
        /// <param name="dikte"></param>
        internal static DhInstantie MaakInstantiePaneel(double dikte)
        {
            return MaakInstantie("8bff1bb4-3442-4fcf-baa1-d51246fcecce",
                 "600e3a76-3420-4d87-a074-2ce968c10a7f", //Paneel
                "1018f827-bf1e-43d6-a75c-6b6e1d9cae5a", //Sandwich
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60", // Kennis systeem Completed ebo info
                "df97e305-246c-453b-9f6b-a255994329a7", // Actieve pakketten
                "2889b70e-0d89-4234-bf78-23dd079a6233"); // DHI_was sandwichpaneel
        }

        /// <summary>
        /// Instantieer een rooster op basis van de opgegeven dikte
        /// </summary>
        internal static DhInstantie MaakInstantieRooster(double dikte)
        {
            //Nog niet ondersteund
            return MaakInstantie("8bff1bb4-3442-4fcf-baa1-d51246fcecce",
                 "600e3a76-3420-4d87-a074-2ce968c10a7f", //Paneel
                "1018f827-bf1e-43d6-a75c-6b6e1d9cae5a", //Sandwich
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60", // Kennis systeem Completed ebo info
                "df97e305-246c-453b-9f6b-a255994329a7", // Actieve pakketten
                "2889b70e-0d89-4234-bf78-23dd079a6233"); // DHI_was sandwichpaneel
        }

        /// <summary>
        /// Instantieer een glas op basis van de opgegeven dikte
        /// </summary>
        /// <param name="dikte"></param>
        public static DhInstantie MaakInstantieGlas(double dikte)
        {
            double minDikteEnkel;
            double maxDikteEnkel;
            // Both default glazings are always created first to learn their allowed thickness
            // ranges, even when another thickness is chosen later.
            DhInstantie enkel = MaakInstantieInbouwelementGlasEnkel(5, out minDikteEnkel, out maxDikteEnkel);

            double minDikteDubbel;
            double maxDikteDubbel;
            DhInstantie dubbel = MaakInstantieInbouwelementGlasDubbel(21, out minDikteDubbel, out maxDikteDubbel);

            // 1. Prioriteit afmeting dubbel glas?
            if (dikte == 21)
            {
                return dubbel;
            }

            // 2. Passend dubbel glas?
            if (dikte >= maxDikteEnkel && dikte <= maxDikteDubbel)
            {
                return MaakInstantieInbouwelementGlasDubbel(dikte);
            }

            // 3. Prioriteit afmeting enkel glas?
            if (dikte == 5)
            {
                return enkel;
            }

            // 4. Passend enkel glas?
            if (dikte >= minDikteEnkel && dikte <= maxDikteEnkel)
            {
                return MaakInstantieInbouwelementGlasEnkel(dikte);
            }

            // 5. Dichst bijzijnd dubbel glas dan?
            if (dikte < 2)
            {
                return dubbel;
            }

            // 6. Gooien is anders glas aantal problemen
            throw new Exception(string.Format("Kan geen glas aanmaken voor dikte {0}. Zowel het default enkel als dubbel glas is niet leverbaar in deze dikte.", dikte));
        }


        private static DhInstantie MaakInstantieInbouwelementGlasEnkel(double dikte)
        {
            double minDikte;
            double maxDikte;
            return DhKozijnInstantieManager.MaakInstantieInbouwelementGlasEnkel(dikte, out minDikte, out maxDikte);
        }

        /// <summary>
        /// Instantieer een openingsglas object met enkel glas in de opgegeven dikte
        /// </summary>
        public static DhInstantie MaakInstantieInbouwelementGlasEnkel(double dikte, out double minDikte, out double maxDikte)
        {
            DhInstantie instantieGlazingEnkel = MaakInstantie("644b8de2-4daf-4b12-86e1-7cdd06f29c37",
                "9d5053ab-5b3b-449f-9f32-197d43e4c6e5", // OnderdeelGC_ST_Daklicht opsporen
                "5595bb3e-c68e-4549-bb7d-c1f2de9d271a", // Glas_abstract
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60", // Kennissysteem_EBO_met_aanvullingen Completed_ebo_info
                "df97e305-246c-453b-9f6b-a255994329a7", // Alleen actieve pakketten
                "30d92e7c-8bf8-451b-8fd2-e2e01962d936"); // DHI - Enkel glas

            // The thickness item must exist on the new instance, otherwise creation is treated as
            // failed.
            DhItem glasDikteItemEnkel = instantieGlazingEnkel.GeefItem(new Guid("4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5"));
            if (glasDikteItemEnkel == null)
            {
                throw new DhKozijnException("Kan standaard enkel glas niet instantieren op dikte!");
            }
            double minDikteEnkel = dikte;
            double maxDikteEnkel = dikte;

            // The value is stored without checking it against the range read below.
            glasDikteItemEnkel.Waarde = dikte;
            if (glasDikteItemEnkel.StrengsteBereik != null)
            {
                // Without a range, min and max both equal the requested thickness; with a range, a
                // missing bound falls back to 3 or 20.
                minDikteEnkel = glasDikteItemEnkel.StrengsteBereik.GeefMinimum() != null ? (double)glasDikteItemEnkel.StrengsteBereik.GeefMinimum() : 3;
                maxDikteEnkel = glasDikteItemEnkel.StrengsteBereik.GeefMaximum() != null ? (double)glasDikteItemEnkel.StrengsteBereik.GeefMaximum() : 20;
            }

            minDikte = minDikteEnkel;
            maxDikte = maxDikteEnkel;

            return instantieGlazingEnkel;
        }

        /// <summary>
        /// Instantieer een openingsglas object met dubbel glas in de opgegeven dikte.
        /// De metingen gebruikt worden 4 mm + dikte + 6 mm.
        /// </summary>
        private static DhInstantie MaakInstantieInbouwelementGlasDubbel(double dikte)
        {
            double minDikte;
            double maxDikte;
            return MaakInstantieInbouwelementGlasDubbel(dikte, out minDikte, out maxDikte);
        }

        /// <summary>
        /// Instantieer een openingsglas object met dubbel glas in de opgegeven dikte
        /// </summary>
        /// <param name="dikte"></param>
        public static DhInstantie MaakInstantieInbouwelementGlasDubbel(double dikte, out double minDikte, out double maxDikte)
        {
            DhInstantie instantieGlazingDubbel = MaakInstantie("4ef043e7-b254-489a-b131-966658f91aac",
                "9d5053ab-5b3b-449f-9f32-197d43e4c6e5",     //OnderdeelGC_ST_Daklicht opsporen
                "597bda09-3fcb-4505-84b5-109b6a145c85",     //Glazing abstract
                "e844ed3a-f575-4233-b7ec-37b21f0e9c60",     //CompletedEBO info
                "df97e305-246c-453b-9f6b-a255994329a7",     //Alleen actieve pakketten
                "c0755c53-edc0-4f26-a413-1df6b9ca286e");    //DHI - Dubbel glas

            // All three layer items are required; if any one is missing the whole glazing is
            // rejected.
            DhItem glasBinnenbladItem = instantieGlazingDubbel.Items[new Guid("407a7fb2-85ea-4783-b203-e7c18fc5f5bd")];
            DhItem spouwItem = instantieGlazingDubbel.Items[new Guid("00a9dfc3-d4bd-4a6b-897a-769cd14df206")];
            DhItem glasBuitenbladItem = instantieGlazingDubbel.Items[new Guid("399044a2-d1ff-4de4-b3ed-84aa807cbfcb")];
            if (glasBinnenbladItem == null || spouwItem == null || glasBuitenbladItem == null)
            {
                throw new DhKozijnException("Kan standaard dubbel glas niet instantieren op dikte!");
            }

            // Default waardes zetten
            glasBinnenbladItem.Waarde = 4.0;
            spouwItem.Waarde = 6.0;
            // The outer pane takes the remainder: for 21 this gives 4 + 6 + 11. Thicknesses under
            // 10 give a negative outer pane.
            glasBuitenbladItem.Waarde = dikte - 4 - 6;

            //Bepalen default minimale, huidige en maximale dikte
            double minDikteBinnenblad = 4;
            double minDikteSpouw = 6;
            // The outer pane minimum and maximum both start from the requested thickness, so
            // without ranges min and max total equal dikte.
            double minDikteBuitenblad = dikte - minDikteBinnenblad - minDikteSpouw;

            double maxDikteBinnenblad = 4;
            double maxDikteSpouw = 6;
            double maxDikteBuitenblad = dikte - minDikteBinnenblad - minDikteSpouw;

            if (glasBinnenbladItem.StrengsteBereik != null)
            {
                // A stated minimum only counts when it is stricter than the default; a missing
                // maximum means no upper bound.
                double min = glasBinnenbladItem.StrengsteBereik.GeefMinimum() != null ? (double)glasBinnenbladItem.StrengsteBereik.GeefMinimum() : minDikteBinnenblad;
                if (min > minDikteBinnenblad)
                {
                    minDikteBinnenblad = min;
                }
                maxDikteBinnenblad = glasBinnenbladItem.StrengsteBereik.GeefMaximum() != null ? (double)glasBinnenbladItem.StrengsteBereik.GeefMaximum() : double.MaxValue;
            }

            if (spouwItem.StrengsteBereik != null)
            {
                double min = spouwItem.StrengsteBereik.GeefMinimum() != null ? (double)spouwItem.StrengsteBereik.GeefMinimum() : minDikteSpouw;
                if (min > minDikteSpouw)
                {
                    minDikteSpouw = min;
                }
                maxDikteSpouw = spouwItem.StrengsteBereik.GeefMaximum() != null ? (double)spouwItem.StrengsteBereik.GeefMaximum() : double.MaxValue;
            }

            if (glasBuitenbladItem.StrengsteBereik != null)
            {
                double min = glasBuitenbladItem.StrengsteBereik.GeefMinimum() != null ? (double)glasBuitenbladItem.StrengsteBereik.GeefMinimum() : minDikteBuitenblad;
                if (min > minDikteBuitenblad)
                {
                    minDikteBuitenblad = min;
                }
                maxDikteBuitenblad = glasBuitenbladItem.StrengsteBereik.GeefMaximum() != null ? (double)glasBuitenbladItem.StrengsteBereik.GeefMaximum() : double.MaxValue;
            }

            minDikte = minDikteBinnenblad + minDikteBuitenblad + minDikteSpouw;
            maxDikte = maxDikteBinnenblad + maxDikteBuitenblad + maxDikteSpouw;
            // This comparison is never true for a finite sum; adding double.MaxValue terms can
            // give infinity, which it does not catch.
            maxDikte = maxDikte > double.MaxValue ? double.MaxValue : maxDikte; // Korten tot maximale double waarde;

            return instantieGlazingDubbel;
        }

        private static void ZetEigenschapWaarde(DhItem item, object waarde, bool vast)
        {

            if (item != null)
            {
                item.Waarde = waarde;
                if (vast)
                {
                    // The value is always written, but it is only marked fixed when vast is true;
                    // the change status becomes Nieuw either way.
                    item.WaardeStatus = eItemWaardeStatus.DhVast;
                }
                (item as DhBasisObject).WijzigStatus = eWijzigStatus.DhNieuw;
            }
            else
            {
                // A missing item does not throw; it adds an error to the current kozijn session.
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Eigenschappen", string.Format("Kan eigenschap waarde ({0}) niet zetten bij eigenschap. Eigenschap bestaat niet.", waarde)));
            }
        }


        #endregion //Private Functions
    }
}
