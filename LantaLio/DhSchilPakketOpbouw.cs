using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using GalreLin;
using LorsaLin;
using DorviNo;

namespace LantaLio
{
    public class DhSchilPakketOpbouw : List<DhSchilLaag>
    {
        public class UitlijningsOpties
        {
            public UitlijningsOpties()
            {
                Uitlijning = eUitlijningSchil.Hart;
                UitlijningOffset = 0;
            }

            public eUitlijningSchil Uitlijning { get; set; }
            public double UitlijningOffset { get; set; }

            public override bool Equals(object ander)
            {
                if ((ander == null) || !this.GetType().Equals(ander.GetType()))
                {
                    return false;
                }

                var andereOptie = (UitlijningsOpties) ander;
                return (Uitlijning == andereOptie.Uitlijning) && (UitlijningOffset.Equals(andereOptie.UitlijningOffset));
            }

            public override int GetHashCode()
            {
                // XOR of both hashes stays consistent with Equals, which compares the same two
                // fields.
                return Uitlijning.GetHashCode() ^ UitlijningOffset.GetHashCode();
            }
        }

        /// <summary>
        /// De mogelijke uitlijningen van een schilpakket
        /// </summary>
        public enum eUitlijningSchil
        {
            Hart = 0,
            HartBuitenblad = 1,
            HartBinnenblad = 2,
            BinnenkantBuitenblad = 3,
            BuitenkantBuitenblad = 4,
            BinnenkantBinnenblad = 5,
            BuitenkantBinnenblad = 6,
            OnderkantConstructie = 7,
            BovenkantConstructie = 8,
            OnderkantDakPlaat = 9,
            BovenkantDakPlaat = 10,
            BuitenkantDakAfwerking = 11
        }

        /// <summary>
        /// Matching ignores case, but spacing must be exact. Unknown text throws, which both public
        /// parsers catch so they fall back to Hart.
        /// </summary>
        private static eUitlijningSchil ParseAlignment(string iets)
        {
            switch (iets.ToLower())
            {
                case "hart":
                case "default":
                case "standaard":
                    return eUitlijningSchil.Hart;
                case "hart buitenblad":
                    return eUitlijningSchil.HartBuitenblad;
                case "hart binnenblad":
                    return eUitlijningSchil.HartBinnenblad;
                case "binnenkant buitenblad":
                    return eUitlijningSchil.BinnenkantBuitenblad;
                case "buitenkant buitenblad":
                    return eUitlijningSchil.BuitenkantBuitenblad;
                case "binnenkant binnenblad":
                    return eUitlijningSchil.BinnenkantBinnenblad;
                case "buitenkant binnenblad":
                    return eUitlijningSchil.BuitenkantBinnenblad;
                case "onderkant constructie":
                    return eUitlijningSchil.OnderkantConstructie;
                case "bovenkant constructie":
                    return eUitlijningSchil.BovenkantConstructie;
                case "onderkant dakplaat":
                    return eUitlijningSchil.OnderkantDakPlaat;
                case "bovenkant dakplaat":
                    return eUitlijningSchil.BovenkantDakPlaat;
                case "buitenkant dakafwerking":
                    return eUitlijningSchil.BuitenkantDakAfwerking;
                default:
                    throw new DhException("Onbekende schilpakket uitlijning " + iets);                    
            }
        }

        public static eUitlijningSchil ParseAlignment2(DhObject.DhInstantie Instantie)
        {
            if (Instantie != null)
            {
                var item = Instantie.Items["uitlijning schil"];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        try
                        {
                            return ParseAlignment(item.Waarde.ToString());
                        }
                        catch (Exception)
                        {

                            // Zwijgen is goud
                        }
                    }
                }
            }
            return eUitlijningSchil.Hart;
        }

        public static UitlijningsOpties ParseAlignment(DhObject.DhInstantie Instantie)
        {
            var options = new UitlijningsOpties();
            if (Instantie != null)
            {
                var item = Instantie.Items["uitlijning schil"];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        try
                        {
                            var alignment = item.Waarde.ToString();
                            options.Uitlijning = ParseAlignment(alignment);
                        }
                        catch (Exception)
                        {
                            
                            // Zwijgen is goud
                        }
                    }
                }

                // The offset is read even when the alignment item is missing or unparseable, so
                // the options can carry a non-zero offset with Hart alignment.
                options.UitlijningOffset = Instantie.GeefEigenschapWaarde<double>(Property.ConstructionAlignmentOffset, 0);
            }

            return options;
        }

        public static double ParseOffsetAlignment(DhObject.DhInstantie Instantie)
        {
            if (Instantie != null)
            {
                return Instantie.GeefEigenschapWaarde<double>(Property.ConstructionAlignmentOffset, 0);
            }

            return 0;
        }

        protected static Guid mIsolatieMateriaal = new Guid("7a4422d4-622f-11d8-a9b4-0002b31cb022");
        protected static Guid mIsolatieMateriaal2 = new Guid("705e27bb-77a6-4a55-be5a-da04d1363df5");


        private string mNaam = "";
        private double mTotaleDikte = 0;
        private UitlijningsOpties mUitlijningOpties = new UitlijningsOpties();
        private DhInstantie mInstantie;
        private double mSchilUitlijning;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhSchilPakketOpbouw(DhObject.DhInstantie instantie, UitlijningsOpties UitLijningWandIn)
        {
            // The placement point is set again from the instance while reading; everything that
            // depends on it is computed inside LeesUitInstantie.
            SchilUitlijning = 0;
            Naam = instantie.Naam;
            mTotaleDikte = 0;
            Oppervlak = null;
            Uitlijning = UitLijningWandIn;
            HeeftBuitengevelNaIsolatie = false;
            HeeftBinnengevelNaIsolatie = false;
            HeeftBinnenZijdeDakIsolatie = false;
            HeeftBuitenZijdeDakIsolatie = false;
            LeesUitInstantie(instantie);

        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public double SchilUitlijning
        {
            get { return mSchilUitlijning; }
            private set { mSchilUitlijning = value; }
        }


        /// <summary>
        /// De uitlijningsopties voor de wand of dak
        /// </summary>
        private UitlijningsOpties Uitlijning
        {
            get { return mUitlijningOpties; }
            set { mUitlijningOpties = value; }
        }

        /// <summary>
        /// De opbouw instantie
        /// </summary>
        private DhInstantie Instantie
        {
            get { return mInstantie; }
            set { mInstantie = value; }
        }

        /// <summary>
        /// De totale dikte van het schilpakket
        /// </summary>
        public double TotaleDikte
        {
            get { return mTotaleDikte; }
        }

        /// <summary>
        /// Het oppervlak van de wand: referentie naar het oppervlak het schilpakket
        /// </summary>
        public DhGeOppervlak Oppervlak { get; set; }


        /// <summary>
        /// Is het schilpakket dragend?
        /// </summary>
        public bool Dragend
        {
            get
            {
                var dragend = false;
                // The package counts as load-bearing if any layer is; it is false when empty.
                for (var i = 0; i < Count; i++)
                {
                    dragend = dragend || this[i].Dragend;
                }
                return dragend;
            }
        }

        /// <summary>
        /// Heeft het schilpakket fictieve isolatie in het schilpakket?
        /// </summary>
        public bool HeeftBuitengevelNaIsolatie { get; private set; }

        /// <summary>
        /// Heeft het schilpakket fictieve isolatie in het schilpakket?
        /// </summary>
        public bool HeeftBinnengevelNaIsolatie { get; private set; }

        /// <summary>
        /// Heeft het schilpakket fictieve isolatie in het schilpakket?
        /// </summary>
        public bool HeeftBinnenZijdeDakIsolatie { get; private set; }

        /// <summary>
        /// Heeft het schilpakket fictieve isolatie in het schilpakket?
        /// </summary>
        public bool HeeftBuitenZijdeDakIsolatie { get; protected set; }


        /// <summary>
        /// Geeft de correctiedikte terug voor de gegeven uitlijning
        /// </summary>
        /// <param name="uitlijning">De uitlijning van het schilpakket</param>
        /// <param name="positieveNormaal">Richting van de normaal</param>
        /// <returns>De dikte</returns>
        public double UitLijningCorrectie(eUitlijningSchil uitlijning = eUitlijningSchil.Hart, bool positieveNormaal = true)
        {
            // Centre correction: half the total thickness minus the placement point. Example:
            // total 300 and placement 0 give 150; placement 50 gives 100.
            var hartUitlijning = TotaleDikte / 2 - SchilUitlijning;

            switch (uitlijning)
            {
                case eUitlijningSchil.Hart:
                    return hartUitlijning;
                // Roof alignments measure from the underside of the plate, so the underside itself
                // needs no correction.
                case eUitlijningSchil.OnderkantDakPlaat:
                    return 0;
                case eUitlijningSchil.BuitenkantDakAfwerking:
                    return TotaleDikte - SchilUitlijning;
                case eUitlijningSchil.BovenkantDakPlaat:
                {
                    var bovenkant = TotaleDikte - SchilUitlijning;
                    // The last outer layer is the innermost one on the outside, so its thickness
                    // is taken off the top.
                    var buitenLaag = this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten).LastOrDefault();
                    if (buitenLaag != null)
                    {
                        return bovenkant - buitenLaag.Dikte;
                    }

                    return bovenkant;
                }
                case eUitlijningSchil.BinnenkantBinnenblad:
                    // With hartUitlijning = T/2 - S this works out to -S, the inner face relative
                    // to the placement point.
                    return hartUitlijning - TotaleDikte / 2;
                case eUitlijningSchil.BuitenkantBinnenblad:
                {
                    // The first inner layer is the outermost inner leaf layer. Its outer face is
                    // its midpoint plus half its thickness.
                    var buitenLaag = this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).FirstOrDefault();
                    if (buitenLaag != null)
                    {
                        return buitenLaag.Positie + buitenLaag.Dikte / 2;
                    }
                    return hartUitlijning;
                }
                case eUitlijningSchil.BuitenkantBuitenblad:
                    return hartUitlijning + TotaleDikte / 2;
                case eUitlijningSchil.BinnenkantBuitenblad:
                {
                    var buitenLaag = this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten).LastOrDefault();
                    if (buitenLaag != null)
                    {
                        return buitenLaag.Positie - buitenLaag.Dikte / 2;
                    }
                    return hartUitlijning;
                }
            }

            return 0;
        }

        public double UitLijningCorrectie(bool positieveNormaal = true)
        {
            return UitLijningCorrectie(eUitlijningSchil.Hart, positieveNormaal);
        }

        /// <summary>
        /// Als naast SchilPakket.UitLijningCorrectie nodig is het schilpakket de dikte van de buitenkant van het System.Schilpakket tot het punt afstandUitlijningTotBuitenkant verlopen te worden.
        /// </summary>
        /// <returns>De afstand</returns>
        public double AfstandUitlijningTotBuitenkant()
        {
            var buitenkant = this.FirstOrDefault();
            if (buitenkant == null)
                return 0;
            var uitLijningCorrectie = UitLijningCorrectie(Uitlijning.Uitlijning, false);
            // The distance runs from the alignment point to the outer face of the first layer.
            return buitenkant.Positie - uitLijningCorrectie + buitenkant.Dikte / 2;
        }


        /// <summary>
        /// Als naast SchilPakket.UitLijningCorrectie nodig is het schilpakket de dikte van de buitenkant van het System.Schilpakket tot het punt afstandUitlijningTotBuitenkant verlopen te worden.
        /// </summary>
        /// <returns>De afstand</returns>
        public double AfstandUitlijningTotBuitenkantBuitenblad()
        {
            // The facade insulation system layers added from a nested package are skipped, so this
            // measures to the outer leaf itself.
            var buitenkant = this.Where(x => x.FunctieInSchil != StructureItem.BuildingPartfacadeInsulationSystem).FirstOrDefault();
            if (buitenkant == null)
                return 0;
            var uitLijningCorrectie = UitLijningCorrectie(Uitlijning.Uitlijning, false);
            return buitenkant.Positie - uitLijningCorrectie + buitenkant.Dikte / 2;
        }

        /// <summary>
        /// Als naast SchilPakket.UitLijningCorrectie nodig is het schilpakket de dikte van de binnenkant van het System.Schilpakket tot het punt afstandUitlijningTotBuitenkant verlopen te worden.
        /// </summary>
        /// <returns>De afstand</returns>
        public double AfstandUitlijningTotBinnenkant()
        {
            var binnenkant = this.LastOrDefault();
            if (binnenkant == null)
                return 0;
            var uitLijningCorrectie = UitLijningCorrectie(Uitlijning.Uitlijning, false);
            return binnenkant.Positie - uitLijningCorrectie - binnenkant.Dikte / 2;
        }

        /// <summary>
        /// Als naast SchilPakket.UitLijningCorrectie nodig is het schilpakket de dikte van de binnenkant van het System.Schilpakket tot het punt afstandUitlijningTotBuitenkant verlopen te worden.
        /// </summary>
        /// <returns>De afstand</returns>
        public double AfstandUitlijningTotBinnenkantBinnenblad()
        {
            // Retention-wall layers are skipped so the distance ends at the inner leaf itself.
            var binnenkant = this.Where(x => x.FunctieInSchil != StructureItem.BuildingPartRetentionWall).LastOrDefault();
            if (binnenkant == null)
                return 0;
            var uitLijningCorrectie = UitLijningCorrectie(Uitlijning.Uitlijning, false);
            return binnenkant.Positie - uitLijningCorrectie - binnenkant.Dikte / 2;
        }

        protected List<DhSchilLaag> GeefAlleIsolatie()
        {
            // A layer counts as insulation by its material id or by a code whose first letter is
            // 'i' in any case. The second isolation guid field is not used in this check.
            return this.Where(x => x.MateriaalId.Id == mIsolatieMateriaal || ((!string.IsNullOrEmpty(x.Code)) && x.Code.ToLower()[0] == 'i')).ToList();
        }

        protected List<DhSchilLaag> GeefAlleLucht()
        {
            return this.Where(x => x.MateriaalId.Id == DhGeometrieBewerkingen.DhGeNabewerking.LuchtMateriaal).ToList();
        }


        /// <summary>
        /// Sorteer op positie in het schilpakket, buitenkant en binnenkant
        /// </summary>
        private void SorteerOpPositie()
        {
            // Positions are derived from list indices, so this must run after the list has been
            // sorted and reversed into outside-to-inside order.
            var alleLucht = GeefAlleLucht();
            var alleIsolatie = GeefAlleIsolatie();

            if (alleLucht.Count > 0 || alleIsolatie.Count > 0)
            {
                var offsetBegin = alleLucht.Count > 0 ? IndexOf(alleLucht.First()) : -1;
                var offsetEnd = alleLucht.Count > 0 ? IndexOf(alleLucht.Last()) : -1;
                var offsetIsoBegin = alleIsolatie.Count > 0 ? IndexOf(alleIsolatie.First()) : -1;
                var offesetIsoEnd = alleIsolatie.Count > 0 ? IndexOf(alleIsolatie.Last()) : -1;

                // The later of the first air index and the first insulation index wins, so when
                // both exist every layer before the later one becomes an outer layer. When only
                // one kind exists the other index is -1 and the existing one is used.
                var offsetBeginActueel = offsetBegin > offsetIsoBegin ? offsetBegin : offsetIsoBegin;
                var offsetEndActueel = offsetEnd > offesetIsoEnd ? offsetEnd : offesetIsoEnd;


                // Layers between the first cavity/insulation layer and the chosen start keep
                // whatever position they already had; only the ranges before the start and after
                // the end are assigned here.
                for (var i = 0; (i < offsetBeginActueel) && (i < Count); i++)
                {
                    this[i].PositieInSchil = DhSchilLaag.ePositieInSchil.eBuiten;
                }

                // With offsetEndActueel as the last air or insulation index, everything after it
                // counts as inner layer.
                for (var i = offsetEndActueel + 1; i < Count; i++)
                {
                    this[i].PositieInSchil = DhSchilLaag.ePositieInSchil.eBinnen;
                }

                foreach (var laag in alleLucht)
                {
                    laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie;
                }

                // Insulation is marked as cavity only when there is no air layer; when air is
                // present the insulation layers keep the position given by the index ranges above.
                if (alleLucht.Count == 0)
                {
                    foreach (var laag in alleIsolatie)
                    {
                        laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie;
                    }
                }
            }
            else
            {
                var alleBinnenTags = new List<Guid>()
                {
                    Property.BuildingPartInnerLeafWall,
                    Property.BuildingPartInnerFinish,
                    Property.BuildingPartInnerLeafWallFinish,
                    StructureItem.BuildingPartRoofConstruction
                };

                var alleBuitenTags = new List<Guid>()
                {
                    Property.BuildingPartOuterLeafWall,
                    Property.BuildingPartOuterFinish,
                    Property.BuildingPartOuterLeafWallFinish,
                    StructureItem.BuildingPartRoofPlate,
                    StructureItem.BuildingPartRoofPanlat,
                    StructureItem.BuildingPartRoofTengel,
                    StructureItem.BuildingPartRoofCovering
                };

                var alleTagsTussenBinnenEnBuiten = new List<Guid>() { StructureItem.BuildingPartInsulation };

                foreach (var laag in this)
                {
                    if (laag.PositieInSchil == DhSchilLaag.ePositieInSchil.eNeutraal)
                    {
                        if (alleBinnenTags.Contains(laag.FunctieInSchil))
                        {
                            laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eBinnen;
                            continue;
                        }

                        if (alleBuitenTags.Contains(laag.FunctieInSchil))
                        {
                            laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eBuiten;
                            continue;
                        }

                        if (alleTagsTussenBinnenEnBuiten.Contains(laag.FunctieInSchil))
                        {
                            laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eSpouwOfIsolatie;
                            continue;
                        }

                        if (laag.FunctieInSchil == StructureItem.BuildingPartRetentionWall)
                        {
                            laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eBinnen;
                            continue;
                        }
                    }
                    
                }
             }

            // Runs last and overrides every earlier assignment. This call throws when a layer has
            // a null Code.
            foreach (var laag in this.Where(x => x.Code.StartsWith("0ON")))
            {
                laag.PositieInSchil = DhSchilLaag.ePositieInSchil.eOntwerpSchil;
            }
            

        }

        /// <summary>
        /// Sorteer op volgnummer
        /// </summary>
        private void SorteerOpVolgnummerEnBepaalPosities()
        {
            // On an empty package the total thickness stays 0 and the instance property is never
            // read.
            if (Count == 0)
                return;
            // Volgnummer ascending then reversed: highest volgnummer is stacked first from offset
            // 0, then the list is reversed back so index 0 is the outermost layer again. Later
            // code (First = outside, Last = inside) relies on this order.
            Sort((x, y) => x.Volgnummer.CompareTo(y.Volgnummer));
            Reverse(); //om makkelijker bovenop elkaar stapel te kunnen zetten

            //Bepaal de posities ook op dit punt
            double bovenkant = 0;

            // Bouw de positiewaarde op. Deze positie is ten opzichte van de schilreferentiepositie. Het middelpunt van de eerste laag (beginnende aan de buitenkant) moet gelegen zijn op schilreferentiepositie.
            foreach (var laag in this)
            {
                // Each position is the layer midpoint measured from the start of the stack.
                // Example: thicknesses 100, 50, 200 give positions 50, 125, 250 and a running top
                // of 350.
                laag.Positie = bovenkant + laag.Dikte / 2;
                bovenkant += laag.Dikte;
            }

            // Pas de uitlijning toe
            foreach (var laag in this)
            {
                // Every position is shifted by the placement point read from the instance, so
                // positions are relative to the shell reference rather than to the stack start.
                laag.Positie = laag.Positie - SchilUitlijning;
            }

            Reverse(); // Terug van buiten naar binnen

            // En ook de totale dikte
            mTotaleDikte = Instantie.GeefEigenschapWaarde<double>(Property.BuildingPartThickness, -1);
            if (mTotaleDikte < 0)
            {
                ForEach(x => mTotaleDikte += x.Dikte);
            }
        }

        /// <summary>
        /// Geeft de locaties van de lagen die in het schilpakket zitten gebaseerd op de referentie polylijn
        /// </summary>
        /// <param name="referentiePolylijn">De referentiepolylijn</param>
        /// <param name="buiten">De buitenzijde van de polylijn</param>
        /// <returns>Lijst met polylijnen</returns>
        public List<DhGePolylijn> GeefLocaties(DhGePolylijn referentiePolylijn, DhGeRichting buiten)
        {
            var locsies = new List<DhGePolylijn>();

            if (referentiePolylijn == null)
            {
                return locsies;
            }

            // Het startpunt van het schilpakket bepalen
            var uitlijning = Uitlijning.Uitlijning;
            var offsetStart = UitLijningCorrectie(uitlijning, false);

            foreach (var laag in this)
            {
                // Each layer gets its own copy of the reference line, moved along buiten by its
                // offset from the alignment start.
                var polylijn = referentiePolylijn.Copy() as DhGePolylijn;
                var offset = laag.Positie - offsetStart;

                polylijn.Transformeer(new DhGeTransformatie((DhGePunt)(buiten*offset)));
                locsies.Add(polylijn);
            }

            return locsies;
        }

        /// <summary>
        /// Geeft de offset waarde voor de laag met index index
        /// </summary>
        /// <param name="index">Index in de lijst</param>
        /// <returns>De offset waarde</returns>
        public double GeefOffset(int index)
        {
            var offset = 0.0;
            if (index < 0 || index >= Count)
            {
                return offset;
            }

            var laag = this[index];

            // The offset is measured from the package centre; layer positions already include the
            // placement shift.
            offset = TotaleDikte/2 - laag.Positie;

            return offset;
        }

        /// <summary>
        /// Geeft de index terug van de laag die overeenkomt met de code
        /// </summary>
        /// <param name="code">De code binnen het schilpakket</param>
        /// <param name="index">De gevonden code</param>
        /// <returns>En true als de code is gevonden</returns>
        public bool GeefIndex(string code, ref int index)
        {
            // Only the text after the last '|' is compared, case-insensitively, so the material
            // code and thickness prefix is ignored. Codes without '|' are compared whole. The
            // first match wins and index is left unchanged when there is no match.
            var referentieCode = code.Split('|').Last();
            for (var i = 0; i < Count; i++)
            {
                var lCode = this[i].Code.Split('|').Last();
                if (string.Compare(referentieCode, lCode, true) == 0)
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Geeft de dikte aan de buitenkant van het pakket
        /// </summary>
        /// <returns>De dikte</returns>
        public double DikteBuitenPakket(bool inclusiefNaIsolatie = true)
        {
            var buitenPakket = this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBuiten).ToList();
            if (!inclusiefNaIsolatie)
            {
                buitenPakket = buitenPakket.Where(x => x.FunctieInSchil != StructureItem.BuildingPartfacadeInsulationSystem).ToList();
            }

            double dikte = 0;
            foreach (var laag in buitenPakket)
            {
                dikte += laag.Dikte;
            }
            return dikte;
        }

        /// <summary>
        /// Geeft de dikte binnen het pakket
        /// </summary>
        /// <returns>De dikte</returns>
        public double DikteBinnenPakket(bool inclusiefNaIsolatie = true)
        {
            var binnenPakket = this.Where(x => x.PositieInSchil == DhSchilLaag.ePositieInSchil.eBinnen).ToList();
            if (!inclusiefNaIsolatie)
            {
                binnenPakket = binnenPakket.Where(x => x.FunctieInSchil != StructureItem.BuildingPartRetentionWall).ToList();
            }

            double dikte = 0;
            foreach (var laag in binnenPakket)
            {
                dikte += laag.Dikte;
            }
            return dikte;
        }

        /// <summary>
        /// Geeft de dikte van lucht inclusief en zonder isolatie (thuis).
        /// </summary>
        /// <param name="inclusiefIsolatie">Als het resultaat inclusief isolatie moeten omvatten wordt de true hier meegegeven.</param>
        /// <returns>De dikte in mm</returns>
        public double LuchtSpouwDikte(bool inclusiefIsolatie)
        {
            var alleLagen = GeefAlleLucht();
            if (inclusiefIsolatie)
            {
                var alleIso = GeefAlleIsolatie();
                alleLagen.AddRange(alleIso);
            }
            double dikte = 0;
            foreach (var laag in alleLagen)
            {
                dikte += laag.Dikte;
            }
            return dikte;
        }

        /// <summary>
        /// Geeft het aantal lagen in het schilpakket met code.
        /// </summary>
        /// <param name="code">De code</param>
        /// <returns>Het aantal in het pakket met deze code.</returns>
        public int GeefAantalMetDezeCode(string code)
        {
            var aantal = 0;
            var referentieCode = code.Split('|').Last();
            for (var i = 0; i < Count; i++)
            {
                var lCode = this[i].Code.Split('|').Last();
                if (string.Compare(referentieCode, lCode, true) == 0)
                {
                    aantal++;
                }
            }
            return aantal;
        }


        /// <summary>
        /// Geeft de index van de laag met de offset terug.
        /// </summary>
        /// <param name="offset">De offset waarvoor de index gegeven moet worden</param>
        /// <param name="index">out de gevonden index</param>
        /// <returns>True als de index bestaat</returns>
        public bool GeefIndex(double offset, ref int index)
        {
            var uitlijning = Uitlijning.Uitlijning;
            var offsetStart = UitLijningCorrectie(uitlijning, false);
            for (var i = 0; i < Count; i++)
            {
                var laagOffset = this[i].Positie - offsetStart;
                // Exact double equality: the offset must be bit-identical to the computed value,
                // so a rounded input will not match.
                if (offset.Equals(laagOffset))
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Lees het schilpakket uit een instantie. Zoek naar alle bouwopbouwitems in de instantie en voeg de items toe aan het schilpakket
        /// </summary>
        /// <param name="Instantie">De DhInstantie met te reeksvertegenwoordigen materiaallaaginstanties</param>
        private void LeesUitInstantie(DhInstantie Instantie)
        {
            mInstantie = Instantie;

            SchilUitlijning = Instantie.GeefEigenschapWaarde<double>(Property.BuildingPartPlacementPoint, 0);

            #region loperen door deelobjecten en in lijst plaatsen

            var opbouwitems = Instantie.GeefOpbouwItems();

            foreach (DhItemOpbouw opbouwitem in opbouwitems)
            {
                if (opbouwitem.Waarde != null)
                {
                    // Items named "onderdeel" are skipped; every other item with a value must hold
                    // a relation whose first entry resolves in the model.
                    if (opbouwitem.Naam.ToLower() == "onderdeel")
                        continue;

                    var relatie = opbouwitem.Waarde as DhRelatie;
                    var model = Instantie.Model;
                    var item = model[relatie[0]] as DhInstantie;

                    // The factor 10 leaves room below each item for nested layers. Those layers
                    // are inserted as their own volgnummer / 10 plus this value.
                    TestEnVoegToe(item, opbouwitem, 10);
                }
            }

            #endregion

            #region Sorteer de rijen op het volgnummer, om te garanderen dat De eerste laag aan de buitenzijde zit
            // Positions and thickness are set before the layers are classified, because the
            // classification reads the list order.
            SorteerOpVolgnummerEnBepaalPosities();

            #region Bekijk nu de lucht en isolatie
            SorteerOpPositie();

            #endregion

            #endregion
        }

        protected virtual void DoeExtraCheckOpDitItem(DhItem item)
        {
            
        }

        /// <summary>
        /// Het item is een opbouwitem: de instantie bevat het materiaal dat bij het opbouwitem hoort
        /// Naar gelang van het item (binnenblad, isolatie) worden de gegevens verzameld en later gesorteerd
        /// </summary>
        /// <param name="opbouwInstantie">De opbouwInstantie.</param>
        /// <param name="item">Het opbouw-item.</param>
        /// <param name="niveau">De vermenigvuldigingsfactor voor het volgnummer.</param>
        private void TestEnVoegToe(DhInstantie opbouwInstantie, DhItemOpbouw item, int niveau)
        {
            if (opbouwInstantie == null)
            {
                return;
            }

            var volgnummer = 0;

            var itemId = Guid.Empty;
            if (item != null)
            {
                itemId = item.ObjectId;
            }

            // Runs even when item is null, so the null check above only protects itemId.
            volgnummer = item.VolgNummer * niveau;

            // Naar gelang van het item (binnenblad, bekleding, bevestiging, wand) de gegevens invoeren.
            if (item != null
                && (item.ObjectId == StructureItem.BuildingPartfacadeInsulationSystem
                    || item.ObjectId == StructureItem.BuildingPartRetentionWall
                    || item.ObjectId == StructureItem.BuildingPartRoofConstruction))
            {

                // Nested packages are read recursively with default options; their placement point
                // still comes from the nested instance.
                var opbouw = new DhSchilPakketOpbouw(opbouwInstantie, new UitlijningsOpties());

                // The nested list is outside-to-inside, so its sequence numbers are reversed to
                // fit the parent's descending-volgnummer order when merged.
                var volgNummers = opbouw.Select(x => x.Volgnummer).ToList();
                volgNummers.Reverse();
                for (var i = 0; i < opbouw.Count; i++)
                {
                    opbouw[i].Volgnummer = volgNummers[i];
                }

                foreach (var laag in opbouw)
                {
                    // Example: nested number 20 under item volgnummer 3 times 10 becomes 2 + 30 =
                    // 32, so the layer sorts within this item's slot of 10.
                    laag.Volgnummer = laag.Volgnummer / 10 + volgnummer;
                    laag.PositieInSchil = item.ObjectId == StructureItem.BuildingPartfacadeInsulationSystem ? DhSchilLaag.ePositieInSchil.eBuiten : DhSchilLaag.ePositieInSchil.eNeutraal;

                    if (item.ObjectId == StructureItem.BuildingPartRetentionWall || item.ObjectId == StructureItem.BuildingPartfacadeInsulationSystem || item.ObjectId == StructureItem.BuildingPartRoofConstruction)
                    {
                        laag.FunctieInSchil = item.ObjectId;
                    }
                    Add(laag);

                    if (item.ObjectId == StructureItem.BuildingPartfacadeInsulationSystem)
                    {
                        HeeftBuitengevelNaIsolatie = true;
                    }
                    else if (item.ObjectId == StructureItem.BuildingPartRetentionWall)
                    {
                        HeeftBinnengevelNaIsolatie = true;
                    }
                }

                // Zorg dat de gegevens verdwijnen: ze zijn niet echt een deel van ons schilpakket.
                opbouw.Clear();
                return;
            }


            var cPartThickness = Property.PartThickness;
            var cPartHeight = Property.PartHeight;
            var cPartMateriaalCode = Property.PartMaterialCode;
            var cPartMaterialId = Property.PartMaterialId;
            var cPartNlSfbTabel1 = Property.PartNlSfbTabel1;
            var cPartGeometry = Property.PartGeometry;
            var cPartBearing = Property.PartBearing;
            
            var eenFinish = false;
            var deelObjecten = opbouwInstantie.GeefDeelObjectIds();
            foreach (DhDbObject deelObject in opbouwInstantie.GeefDeelObjecten())
            {
                // When any sub-object is a material, the material property set replaces the part
                // property set. The height fallback below is not switched.
                if (deelObject.Klasse == DorviNo.DhDbKlasseEnum.MAT)
                {
                    cPartThickness = Property.MaterialThickness;
                    cPartMateriaalCode = Property.MaterialMaterialCode;
                    cPartMaterialId = Property.MaterialMaterialId;
                    cPartNlSfbTabel1 = Property.MaterialNlSfbTabel1;
                    cPartGeometry = Property.MaterialGeometry;
                    cPartBearing = Property.MaterialBearing;
                    break;
                }
            }

            // Zonder geometrie wordt het deelobject niet als laag opgenomen
            if (opbouwInstantie.Items[cPartGeometry] != null)
            {
                if (deelObjecten.Contains(ODSO.BinnenwandAfwerking) || deelObjecten.Contains(ODSO.BuitenwandAfwerking))
                {
                    eenFinish = true;
                }

                var thickness = opbouwInstantie.GeefEigenschapWaarde<double>(cPartThickness, -1);
                // When thickness is zero or negative the height is used instead; layers still
                // without a positive value are not added.
                if (thickness <= 0)
                {
                    thickness = opbouwInstantie.GeefEigenschapWaarde<double>(cPartHeight, -1);
                }

                if (thickness > 0)
                {
                    var materiaalCode = opbouwInstantie.GeefEigenschapWaarde(cPartMateriaalCode, "");

                    // Maak de code aan:  materiaalcode+dikte--> dan kan er op worden gezocht als er wordt uitgelijnd
                    // op een specifieke code
                    var code = string.Format("{0}{1}|{2}", materiaalCode, thickness, opbouwInstantie.WriteWuidString());

                    var materiaalId = opbouwInstantie.GeefEigenschapWaarde(cPartMaterialId, "");
                    Guid materiaalGuid;
                    if (!Guid.TryParse(materiaalId, out materiaalGuid))
                    {
                        return;
                    }
                    var nlsfb = opbouwInstantie.GeefEigenschapWaarde(cPartNlSfbTabel1, "");

                    var bearing = opbouwInstantie.GeefEigenschapWaarde(cPartBearing, false);

                    var laag = new DhSchilLaag(opbouwInstantie, code, 0, thickness, nlsfb, bearing, eenFinish);
                    // When the material id is empty or not a guid no layer is added.
                    laag.MateriaalId = new DhGeObjectId(materiaalGuid);
                    laag.FunctieInSchil = itemId;
                    laag.Volgnummer = volgnummer;

                    Add(laag);

                    DoeExtraCheckOpDitItem(item);
                }
            }

        }
    }
}
