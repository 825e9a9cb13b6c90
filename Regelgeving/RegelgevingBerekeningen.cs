/*
 * Computes daylight and shading figures for a window frame building part and writes them back as
 * properties on the building model. The private BerekenBelemmeringenEnOverstekken overload does
 * the work. It reads the frame's position, hole and glass geometry and moves the position to sill
 * plus floor height. It then hands everything to RegelgevingKozijnBerekeningen and turns the
 * results into rounded areas, averaged angles, ratios and a shading situation label. The public
 * overloads either run it once with the stored bouwdeel id and obstruction lists, or walk
 * building, usage functions, areas, rooms and frames to run it for every frame. Gebouwmodel must
 * be set first, because every calculation returns false while it is null. The result lists are
 * replaced on each run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DhGeometrie;
using DhObject;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhBerichtenService;

using CYMELIA;
using GalreLin;

namespace Regelgeving
{
    /// <summary>
    /// Object waar deelberekeningen in een relevant bouwdeel kunnen worden gedaan.
    /// </summary>
    public class RegelgevingBerekeningen
    {
        /// <summary>
        /// Guid.Empty means the building is not known yet; the GebouwId getter then looks it up and
        /// caches it here.
        /// </summary>
        private Guid mGebouwId;
        private Guid mBouwdeelId;
        /// <summary>
        /// Order matters: the calculator reports obstructions and overhangs by index, and those
        /// indices are looked up in these lists to find names.
        /// </summary>
        private DhBasisGuidLijst mBelemmeringIds;
        private DhBasisGuidLijst mOverstekIds;
        /// <summary>
        /// These lists hold the results of the latest frame calculation and are replaced on each
        /// run rather than appended to.
        /// </summary>
        private List<Double> mAlfas;
        private List<Double> mBetas;
        private List<Double> mDoorlaten;
        private List<String> mBelemmeringNamen;
        private List<String> mOverstekNamen;

        /// <summary>
        /// Standaard constructor
        /// </summary>
        public RegelgevingBerekeningen()
        {
            // With no model, every Bereken method returns false until Gebouwmodel is assigned.
            Gebouwmodel = null;
            mGebouwId = Guid.Empty;
            mBouwdeelId = Guid.Empty;
            mBelemmeringIds = new DhBasisGuidLijst();
            mOverstekIds = new DhBasisGuidLijst();
            mAlfas = new List<Double>();
            mBetas = new List<Double>();
            mDoorlaten = new List<Double>();
            mBelemmeringNamen = new List<String>();
            mOverstekNamen = new List<String>();
        }

        /// <summary>
        /// Aangepaste constructor
        /// </summary>
        /// <param name="Model">Het gebouwmodel waarvan de gegevens opgehaald gaan worden</param>
        /// <param name="Bouwdeel">Het bouwdeel waarvan de gegevens opgehaald gaan worden</param>
        /// <param name="Belemmeringen">De lijst met belemmeringen van het bouwdeel</param>
        /// <param name="Overstekken">De lijst met overstekken van het bouwdeel</param>
        public RegelgevingBerekeningen(DhGebouwModel.DhGebouwModel Model, Guid Bouwdeel, DhBasisGuidLijst Belemmeringen, DhBasisGuidLijst Overstekken)
        {
            Gebouwmodel = Model;
            // Left empty so that the GebouwId getter finds the first building instance in the
            // model the first time it is read.
            GebouwId = Guid.Empty;
            BouwdeelId = Bouwdeel;
            BelemmeringIds = Belemmeringen;
            OverstekIds = Overstekken;
            mAlfas = new List<Double>();
            mBetas = new List<Double>();
            mDoorlaten = new List<Double>();
            mBelemmeringNamen = new List<String>();
            mOverstekNamen = new List<String>();
        }

        /// <summary>
        /// Aangepaste constructor
        /// </summary>
        /// <param name="Model">Het gebouwmodel waarvan de gegevens opgehaald gaan worden</param>
        /// <param name="Gebouw">Het gebouw waar het bouwdeel in zit</param>
        /// <param name="Bouwdeel">Het bouwdeel waarvan de gegevens opgehaald gaan worden</param>
        /// <param name="Belemmeringen">De lijst met belemmeringen van het bouwdeel</param>
        /// <param name="Overstekken">De lijst met overstekken van het bouwdeel</param>
        public RegelgevingBerekeningen(DhGebouwModel.DhGebouwModel Model, Guid Gebouw, Guid Bouwdeel, DhBasisGuidLijst Belemmeringen, DhBasisGuidLijst Overstekken)
        {
            Gebouwmodel = Model;
            // An explicit building id skips the lookup in the GebouwId getter, unless Guid.Empty
            // is passed.
            GebouwId = Gebouw;
            BouwdeelId = Bouwdeel;
            BelemmeringIds = Belemmeringen;
            OverstekIds = Overstekken;
            mAlfas = new List<Double>();
            mBetas = new List<Double>();
            mDoorlaten = new List<Double>();
            mBelemmeringNamen = new List<String>();
            mOverstekNamen = new List<String>();
        }

        /// <summary>
        /// Het gebouwmodel waarvan de gegevens opgehaald gaan worden.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Het id van het gebauw waar het bouwdeel in zit.
        /// </summary>
        public Guid GebouwId
        {
            set
            {
                mGebouwId = value;
            }
            get
            {
                // The lookup only runs while the id is empty and a model is present. When the
                // model has no building instance the id stays empty, and the query runs again on
                // every read.
                if ((mGebouwId == Guid.Empty) && (Gebouwmodel != null))
                {
                    DhBasisGuidLijst gebouwLijst = new DhBasisGuidLijst();
                    gebouwLijst.Add(DeelObjectIds.GebouwType);
                    DhBasisGuidLijst instanties = Gebouwmodel.GeefAlleInstanties(gebouwLijst);
                    // If the model holds several buildings, the first instance returned is used.
                    if (instanties.Count >= 1)
                        mGebouwId = instanties[0];
                }

                return mGebouwId;
            }
        }

        /// <summary>
        /// Het id van het te bekijken bouwdeel.
        /// </summary>
        public Guid BouwdeelId
        {
            set
            {
                mBouwdeelId = value;
            }
            get
            {
                return mBouwdeelId;
            }
        }

        /// <summary>
        /// Het id van belemmeringen die bij het bouwdeel kan horen.
        /// </summary>
        public DhBasisGuidLijst BelemmeringIds
        {
            set
            {
                mBelemmeringIds = value;
            }
            get
            {
                return mBelemmeringIds;
            }
        }

        /// <summary>
        /// Het id van overstekken die bij het bouwdeel kan horen.
        /// </summary>
        public DhBasisGuidLijst OverstekIds
        {
            set
            {
                mOverstekIds = value;
            }
            get
            {
                return mOverstekIds;
            }
        }

        /// <summary>
        /// De uitkomst van de alfa's die bij de daglichtberekening horen.
        /// </summary>
        public List<Double> Alfas
        {
            set
            {
                mAlfas = value;
            }
            get
            {
                return mAlfas;
            }
        }

        /// <summary>
        /// De uitkomst van de bèta's die bij de daglichtberekening horen.
        /// </summary>
        public List<Double> Betas
        {
            set
            {
                mBetas = value;
            }
            get
            {
                return mBetas;
            }
        }

        /// <summary>
        /// De uitkomst van de doorlatingen die bij de daglichtberekening horen.
        /// </summary>
        public List<Double> Doorlaten
        {
            set
            {
                mDoorlaten = value;
            }
            get
            {
                return mDoorlaten;
            }
        }

        /// <summary>
        /// De namen van belemmeringen die gevonden zijn.
        /// </summary>
        public List<String> BelemmeringNamen
        {
            set
            {
                mBelemmeringNamen = value;
            }
            get
            {
                return mBelemmeringNamen;
            }
        }

        /// <summary>
        /// De namen van overstekken die gevonden zijn.
        /// </summary>
        public List<String> OverstekNamen
        {
            set
            {
                mOverstekNamen = value;
            }
            get
            {
                return mOverstekNamen;
            }
        }

        /// <summary>
        /// Berekent de belemmeringen en overstekken voor het opgegeven bouwdeel.
        /// </summary>
        /// <returns>true als het belemmeringen opnieuw berekend kunnen worden, anders false</returns>
        public bool BerekenBelemmeringenEnOverstekken()
        {
            // Returns false without calculating when Gebouwmodel is null or the stored BouwdeelId
            // is Guid.Empty.
            return BerekenBelemmeringenEnOverstekken(mBouwdeelId, mBelemmeringIds, mOverstekIds);
        }

        /// <summary>
        /// Berekent alle belemmeringen en overstekken in het gebouw.
        /// </summary>
        /// <returns>true als het belemmeringen opnieuw berekend kunnen worden, anders false</returns>
        public bool BerekenAlleBelemmeringenEnOverstekken()
        {
            if (Gebouwmodel == null)
            {
                return false;
            }

            // Becomes true as soon as one frame is calculated, so the method reports partial
            // success rather than requiring every frame to succeed.
            bool success = false;

            DhBasisGuidLijst gebruiksfuncties = RegelgevingDataExtractor.GeefGebruiksfuncties(Gebouwmodel, GebouwId);
            foreach (Guid guFunctie in gebruiksfuncties)
            {
                DhBasisGuidLijst gebieden = RegelgevingDataExtractor.GeefGebieden(Gebouwmodel, guFunctie);
                foreach (Guid guRuimtegroep in gebieden)
                {
                    DhBasisGuidLijst ruimten = Gebouwmodel.GeefRuimtegroepRuimtes(guRuimtegroep);
                    foreach (Guid guRuimte in ruimten)
                    {
                        // Outside and outdoor rooms are skipped, so their frames get no daylight
                        // values.
                        if (!RegelgevingDataExtractor.IsBuiten(Gebouwmodel, guRuimte) && !RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, guRuimte))
                        {
                            DhBasisGuidLijst geenBel;
                            DhBasisGuidLijst geenOver;

                            // The room's own obstructions and overhangs serve as the fallback for
                            // frames that have none of their own; the return value of this call is
                            // ignored.
                            RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(Gebouwmodel, guRuimte, out geenBel, out geenOver);

                            DhBasisGuidLijst kozijnen = RegelgevingDataExtractor.GeefKozijnen(Gebouwmodel, guRuimte);
                            foreach (Guid guKozijn in kozijnen)
                            {
                                DhBasisGuidLijst belemmeringen;
                                DhBasisGuidLijst overstekken;

                                // A frame uses its own lists when the lookup succeeds, and the
                                // room's lists otherwise.
                                if (RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(Gebouwmodel, guKozijn, out belemmeringen, out overstekken))
                                {
                                    // With |= the call on the right is always evaluated, so every
                                    // frame is still calculated after an earlier success.
                                    success |= BerekenBelemmeringenEnOverstekken(guKozijn, belemmeringen, overstekken);
                                }
                                else
                                {
                                    success |= BerekenBelemmeringenEnOverstekken(guKozijn, geenBel, geenOver);
                                }
                            }
                        }
                    }
                }
            }

            // The lists would otherwise hold only the last processed frame's results. After a
            // whole-building run they are empty, and the results exist only as properties on the
            // model.
            mAlfas = new List<Double>();
            mBetas = new List<Double>();
            mDoorlaten = new List<Double>();
            mBelemmeringNamen = new List<String>();
            mOverstekNamen = new List<String>();

            return success;
        }

        /// <summary>
        /// Berekent de belemmeringen en overstekken voor het opgegeven bouwdeel.
        /// </summary>
        /// <param name="_BouwdeelId">Het bouwdeel waarvoor de belemmeringen en overstekken berekend moeten worden</param>
        /// <param name="_BelemmeringIds">De lijst met belemmeringen van het bouwdeel</param>
        /// <param name="_OverstekIds">De lijst met overstekken van het bouwdeel</param>
        /// <returns>true als het belemmeringen opnieuw berekend kunnen worden, anders false</returns>
        private bool BerekenBelemmeringenEnOverstekken(Guid _BouwdeelId, DhBasisGuidLijst _BelemmeringIds, DhBasisGuidLijst _OverstekIds)
        {
            bool success = false;
            // Without a model or with an empty id nothing is calculated and the result lists are
            // left untouched.
            if ((Gebouwmodel == null) || (_BouwdeelId == Guid.Empty))
                return false;

            // check of de belemmeringen automatisch bepaald mogen worden
            bool mag = true;
            // Calculation continues when the property cannot be read. It stops only when the
            // property is read and is false.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, _BouwdeelId, "belemmering automatisch", out mag, null))
            {
                if (!mag) // nee, laat de waardes staan wat ze zijn.
                    return false;
            }

            // Cleared only after the opt-out check, so an opted-out frame leaves the lists from
            // the previous run in place.
            Alfas = new List<Double>();
            Betas = new List<Double>();
            Doorlaten = new List<Double>();
            BelemmeringNamen = new List<String>();
            OverstekNamen = new List<String>();

            // zoek de kozijngat geometrie, deze wordt gebruikt bij het zoeken van belemmeringen binnen het kozijn
            DhGeElement kozijnPositie = RegelgevingDataExtractor.GeefKozijnPositieGeometrie(Gebouwmodel, _BouwdeelId);
            // The hole geometry also defines the area in which obstructions are searched for
            // within the frame.
            DhGeElement kozijnGat = RegelgevingDataExtractor.GeefKozijnGatGeometrie(Gebouwmodel, _BouwdeelId);
            DhGeElement glasvlakken = RegelgevingDataExtractor.GeefKozijnGlasvlakGeometrie(Gebouwmodel, _BouwdeelId);
            // All three geometries are required. Otherwise the method returns false after having
            // cleared the result lists, and writes no properties.
            if ((kozijnPositie != null) && (kozijnGat != null) && (glasvlakken != null))
            {
                Double hellingsHoek = 0;
                Double borstweringsHoogte = 0;
                Double vloerHoogte = BepaalVloerhoogte(_BouwdeelId);

                // A slope angle that cannot be read is treated as 90.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, _BouwdeelId, "hellingshoek", out hellingsHoek, null))
                    hellingsHoek = 90;

                // The return value is ignored, so the sill height is whatever this call leaves in
                // the out parameter.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, _BouwdeelId, "borstweringshoogte", out borstweringsHoogte, null);

                // schuif de kozijnpositie zodat de opgegeven borstwering hoogte wordt gebruikt,
                // als er een vloerhoogte bekend is, dan moet die uiteraard ook meegenomen worden
                DhGeTransformatie trans = new DhGeTransformatie();
                // Assumes the frame position is a one-dimensional element. The shift moves its
                // start point to sill height plus floor height: a start z of 2500 with sill 800
                // and floor 0 gives a shift of -1700, putting the start at 800.
                DhGePunt startpunt = (kozijnPositie as DhGe1DElement).Polylijn.GeefStartPunt();
                trans.Verplaats(new DhGePunt(0, 0, -startpunt.z + borstweringsHoogte + vloerHoogte));
                kozijnPositie.Transformeer(trans);

                // The geometry is built from the id lists. The name lookup below relies on the
                // calculator's indices matching positions in _BelemmeringIds and _OverstekIds.
                List<DhGeElement> belemmeringen = RegelgevingDataExtractor.GeefBelemmeringenGeometrieLijst(Gebouwmodel, _BelemmeringIds);
                List<DhGeElement> overstekken = RegelgevingDataExtractor.GeefOverstekkenGeometrieLijst(Gebouwmodel, _OverstekIds);

                RegelgevingKozijnBerekeningen kozijn = new RegelgevingKozijnBerekeningen();
                kozijn.KozijnLokatie = kozijnPositie;
                kozijn.KozijnGat = kozijnGat;
                kozijn.GlasVlakken = glasvlakken;
                kozijn.Belemmeringen = belemmeringen;
                kozijn.Overstekken = overstekken;
                kozijn.HellingsHoek = hellingsHoek;
                kozijn.VloerHoogte = vloerHoogte;
                kozijn.KozijnModuleKozijn = GebouwModelDataExtractor.IsBCBKozijnModuleKozijn(Gebouwmodel, _BouwdeelId);

                // Bij een kozijn module kozijn is het kozijngat niet erg bruikbaar.
                // Het kozijngat is meestal verticaal georienteerd,
                // maar hier moet het kozijngat horizontaal georienteerd zijn.
                if (kozijn.KozijnModuleKozijn && (kozijnGat as DhGe3DElement).Buitenkant.Oppervlakken.Count > 0)
                {
                    DhGePolygoon polygoon = (kozijnGat as DhGe3DElement).Buitenkant.Oppervlakken[0].GlobaleBuitenkant;
                    DhGeSegment segDiep = polygoon.Segmenten.FirstOrDefault(segment => segment.BerekenBoundingBox().Diepte > DhGePunt.PuntTolerantie);
                    DhGeSegment segNietDiep = polygoon.Segmenten.FirstOrDefault(segment => segment.BerekenBoundingBox().Diepte < DhGePunt.PuntTolerantie);
                    // If either segment is not found, the original hole geometry is kept.
                    if (segNietDiep != null && segDiep != null)
                    {
                        // Example: a non-deep segment of 1200 and a deep segment of 1500 give
                        // corners (0,0,0), (1200,0,0), (1200,1500,0) and (0,1500,0).
                        Double l = segNietDiep.Lengte();
                        Double h = segDiep.Lengte();
                        DhGePunt p0 = new DhGePunt();
                        DhGePunt p1 = new DhGePunt(l, 0, 0);
                        DhGePunt p2 = new DhGePunt(l, h, 0);
                        DhGePunt p3 = new DhGePunt(0, h, 0);
                        DhGeOppervlakken oppervlakken = new DhGeOppervlakken();
                        oppervlakken.Add(
                            new DhGeOppervlak(
                                new DhGeBasisVlakPlat(),
                                new DhGePolygoon(
                                    new DhGePunt[] { p0, p1, p2, p3 })));
                        DhGe3DElement gat = new DhGe3DElement(new DhGePolyvlak(oppervlakken));
                        kozijn.KozijnGat = gat;
                    }
                }

                // en de metingen uitvoeren
                kozijn.DoeKozijnBerekeningen();

                // Each opening area is divided by 1,000,000 to give square metres; 2,400,000
                // becomes 2.4.
                foreach (Double opp in kozijn.DoorlaatOppervlaktes)
                {
                    Doorlaten.Add(opp / 1000000); // bereken weer terug naar m2
                }

                // List<Double> is a reference type, so these properties share the calculator's
                // lists instead of holding copies.
                Alfas = kozijn.GemiddeldeBelemmeringsHoeken;
                Betas = kozijn.GemiddeldeOverstekHoeken;

                // Indices outside the id list are skipped, so the name lists can be shorter than
                // the angle lists.
                foreach (Int32 belemmering in kozijn.GemiddeldeHoekBelemmeringen)
                {
                    if ((belemmering >= 0) && (belemmering < _BelemmeringIds.Count))
                    {
                        BelemmeringNamen.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, _BelemmeringIds[belemmering]));
                    }
                }

                foreach (Int32 overstekken2 in kozijn.GemiddeldeHoekOverstekken)
                {
                    if ((overstekken2 >= 0) && (overstekken2 < _OverstekIds.Count))
                    {
                        OverstekNamen.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, _OverstekIds[overstekken2]));
                    }
                }

                // The total opening area is rounded to 2 decimals and the averaged angles to whole
                // numbers. For example, alpha angles 20, 25 and 31 average 25.33 and are stored as
                // 25, and an empty angle list gives 0.
                Double oppDoorlaat = Extensions.Afronden(kozijn.DoorlaatOppervlaktes.Sum() / 1000000, 2);
                Double alfaHoek = Extensions.Afronden(BerekenGemiddelde(kozijn.GemiddeldeBelemmeringsHoeken), 0);
                Double betaHoek = Extensions.Afronden(BerekenGemiddelde(kozijn.GemiddeldeOverstekHoeken), 0);
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId, "daglichtdoorlaat", oppDoorlaat);
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId, "daglicht alfa-hoek", alfaHoek);
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId, "daglicht beta-hoek", betaHoek);

                //-----------------------------------------------------------------------------------------------------------------
                // beschaduwing
                //-----------------------------------------------------------------------------------------------------------------
                Double bhVerhouding = Extensions.Afronden(kozijn.RelatieveBelemmeringsHoogte, 2);
                Double ohVerhouding = Extensions.Afronden(kozijn.RelatieveOverstekHoogte, 2);
                Double bbVerhouding = Extensions.Afronden(kozijn.RelatieveBelemmeringsBreedte, 2);
                Double bbVerhoudingVoorKoeling = Extensions.Afronden(kozijn.RelatieveBelemmeringsBreedteVoorKoeling, 2); //Alleen voor Koelen gebruiken
                bool bbVerhoudingLinks = kozijn.RelatieveBelemmeringsBreedteZitLinks;
                bool bbVerhoudingRechts = kozijn.RelatieveBelemmeringsBreedteZitRechts;
                bool bbVerhoudingVoorKoelingLinks = kozijn.RelatieveBelemmeringsBreedteVoorKoelingZitLinks;
                bool bbVerhoudingVoorKoelingRechts = kozijn.RelatieveBelemmeringsBreedteVoorKoelingZitRechts;

                // Only the plain width ratio and its left and right flags decide the situation
                // label.
                String situatie = BepaalSituatieBeschaduwing(bbVerhouding, bhVerhouding, ohVerhouding, bbVerhoudingLinks, bbVerhoudingRechts);
                
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId, "beschaduwing situatie",
                                                            situatie);
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId,
                                                            Property.BuildingPartRelativeWidthObstruction,
                                                            bbVerhouding);
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId,
                                                            Property.
                                                                BuildingPartRelativeHeightObstruction,
                                                            bhVerhouding);

                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId,
                            Property.
                                BuildingPartRelativeHeightOverhang,
                            ohVerhouding);

                {
                    // Each distance, height and depth is stored only when positive. A zero or
                    // negative value clears the property, so stale values from an earlier run do
                    // not remain.
                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionHeight,
                                                (double)kozijn.BelemmeringHoogteverschil
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionDistance,
                                                (double)kozijn.BelemmeringAfstand
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartOverhangHeight,
                                                (double)kozijn.OverstekHoogteverschil
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartOverhangDepth,
                                                kozijn.OverstekAfstand
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionLeftDepth,
                                                kozijn.BelemmeringLinksBreedte
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionLeftDistance,
                                                kozijn.BelemmeringLinksAfstand
                    );
                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionLeftHeight,
                                                kozijn.BelemmeringLinksHoogteverschil
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionRightDepth,
                                                kozijn.BelemmeringRechtsBreedte
                    );

                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionRightDistance,
                                                kozijn.BelemmeringRechtsAfstand
                    );
                    WriteOrRemovePropertyValue(_BouwdeelId,
                                                Property.BuildingPartObstructionRightHeight,
                                                kozijn.BelemmeringRechtsHoogteverschil
                    );
                }

                //Voor Koelen
                bool zijbelemmeringVoorKoeling = false;
                // A side obstruction for cooling is flagged only when the same side is flagged by
                // both the plain width check and the cooling width check.
                if ((bbVerhoudingLinks & bbVerhoudingVoorKoelingLinks) ||
                    (bbVerhoudingRechts & bbVerhoudingVoorKoelingRechts))
                {
                    zijbelemmeringVoorKoeling = true;
                }
                Gebouwmodel.WijzigInstantieEigenschapWaarde(_BouwdeelId,
                                                            "zijbelemmering voor koeling",
                                                            zijbelemmeringVoorKoeling);

                // This is the only place success becomes true, so false means either an opt-out or
                // missing frame geometry.
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Writes the value when it is greater than zero; 0 or a negative value writes null, which
        /// removes the property value.
        /// </summary>
        private void WriteOrRemovePropertyValue(Guid ObjectId, Guid PropertyId, Double Value)
        {
            if (Value > 0)
            {
                Gebouwmodel.WijzigInstantieEigenschapWaarde(ObjectId, PropertyId, Value);
            }
            else
            {
                Gebouwmodel.WijzigInstantieEigenschapWaarde(ObjectId, PropertyId, null);
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins. For example, hb 0.2, bb 4.0 and ho 1.5
        /// give "minimale belemmering", while hb 0.5, bb 2.0 and ho 1.5 fall through to "volledige
        /// belemmering".
        /// </summary>
        private String BepaalSituatieBeschaduwing(double bb, double hb, double ho, bool bb_links, bool bb_rechts)
        {
            // For ordinary numbers this default survives only in the side obstruction branch when
            // neither side flag is set, because every other combination matches one of the
            // branches.
            String retval = "meest ongunstig";
            double minBreedteMin = 3.73; //eis voor "minimaal belemmerd"
            double minHoogteBel = 0.36; //eis voor "minimaal belemmerd" en "constant onbelemmerd"
            double minOverstek = 1.0; //eis voor constant belemmerd en constant overstek

            if ((hb <= minHoogteBel) && (bb >= minBreedteMin) && (ho >= minOverstek))
            {
                retval = "minimale belemmering";
            }
            else if ((hb > minHoogteBel) && (bb >= minBreedteMin) && (ho >= minOverstek))
            {
                retval = "constante belemmering";
            }
            else if ((hb <= minHoogteBel) && (bb >= minBreedteMin) && (ho < minOverstek))
            {
                retval = "constante overstek";
            }
            else if ((hb <= minHoogteBel) && (bb < minBreedteMin) && (ho >= minOverstek))
            {
                // Both sides are checked first, because a frame flagged on both sides would
                // otherwise match the single-side labels.
                if (bb_links && bb_rechts)
                    retval = "zijbelemmering beide zijden"; // B.3.b.3 - Treedt licht in bij de zijkant en wordt belemmerd door een belemmering grenzend aan beide zijkanten van de zone.
                else if (bb_links)
                    retval = "zijbelemmering linkerzijde"; // B. 3.b.1 - Treedt licht in bij de zijkant en wordt belemmerd door belemmering grenzend aan de linker zijkant van de zone.
                else if (bb_rechts)
                    retval = "zijbelemmering rechterzijde"; // B. 3.b.2 - Treedt licht in bij de zijkant en wordt belemmerd door belemmering grenzend aan de rechter zijkant van de zone.
            }
            else if ((hb > minHoogteBel) || (ho < minOverstek))
            {
                retval = "volledige belemmering";
            }

            return retval;
        }

        /// <summary>
        /// Finds the floor height of the room behind the frame through the frame's constructions.
        /// It returns 0 when no calculation construction has an inner room.
        /// </summary>
        private double BepaalVloerhoogte(Guid BouwdeelId)
        {
            double vloerHoogte = 0;

            bool ruimteGevonden = false;

            DhBasisGuidLijst constructies = Gebouwmodel.GeefBouwdeelConstructies(BouwdeelId);
            // The outer loop moves on to the next construction while the height read is still 0 or
            // less.
            for (int i = 0; (i < constructies.Count) && (vloerHoogte <= 0); ++i)
            {
                if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, constructies[i]))
                {
                    DhBasisGuidLijst ruimtes = Gebouwmodel.GeefConstructieRuimtes(constructies[i]);
                    // ruimteGevonden is never reset, so only the first inner room found is ever
                    // read. A value of 0 or less there is not replaced by rooms of later
                    // constructions.
                    for (int j = 0; (!ruimteGevonden) && (j < ruimtes.Count); ++j)
                    {
                        if (!RegelgevingDataExtractor.IsBuiten(Gebouwmodel, ruimtes[j]) && !RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, ruimtes[j]))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimtes[j], "vloerhoogte t.o.v. peil", out vloerHoogte, null);

                            ruimteGevonden = true;
                        }
                    }
                }
            }

            return vloerHoogte;
        }

        /// <summary>
        /// Returns the arithmetic mean; 10, 20 and 30 give 20. An empty list gives 0 instead of
        /// dividing by zero.
        /// </summary>
        private Double BerekenGemiddelde(List<Double> Waardes)
        {
            Double retVal = 0;

            if (Waardes.Count > 0)
            {
                retVal = Waardes.Sum() / Waardes.Count;
            }

            return retVal;
        }
    }
}
