using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhOplosser;
using System.Xml;

namespace TelroRix
{
  /// <summary>
  /// Solves panel sizes per direction as a linear system over shared edge positions; problem
  /// indices record which panel, relation or direction caused the last failure.
  /// </summary>
  public class DhKozijnOpMaatMaken
    {
        public List<DhKozijnMaatBepalingVulling> Vullingen;
        private List<DhKozijnMaatRelatie> Relaties;
        public DhKozijnTotaalMaten KozijnTotaalMaat { get; set; }
        private int ProbleemVullingIndex { get; set; }
        private int ProbleemRelatieIndex { get; set; }
        private ATMaatRichting ProbleemRichting { get; set; }

        public double KozijnHoogte { get; set; }
        public double KozijnBreedte { get; set; }

        private class DhVariabeleIntern
        {
            public double OudeWaarde { get; set; }
            public double NieuweWaarde { get; set; }
        }
        private List<DhVariabeleIntern> VarIntern = new List<DhVariabeleIntern>();

        private class DhKozijnVullingIntern
        {
            public int VarIndexVan;
            public int VarIndexTot;
            public bool TijdelijkVast;
            public double TijdelijkeWaarde;
        }
        private List<DhKozijnVullingIntern> VulIntern = new List<DhKozijnVullingIntern>();

        private class DhVullingOfRelatie
        {
            public bool IsVulling { get; set; }
            public int Index { get; set; }
        }
        private List<DhVullingOfRelatie> VORIndex = new List<DhVullingOfRelatie>();

        private const string mKlasseNaam = "TelroRix.DhKozijnOpMaatMaken";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Frame width and height start at -1, meaning no total size; GeefTotaalMaat only uses a
        /// value above zero.
        /// </summary>
        public DhKozijnOpMaatMaken()
        {
            this.Vullingen = new List<DhKozijnMaatBepalingVulling>();
            this.Relaties = new List<DhKozijnMaatRelatie>();
            this.KozijnTotaalMaat = new DhKozijnTotaalMaten();
            this.KozijnBreedte = -1;
            this.KozijnHoogte = -1;
        }

        // Methode: Clone
        // Doel   : In VA een nieuw object kreeren dat een kopie is van het huidige object
        public DhKozijnOpMaatMaken Clone()
        {
            // MemberwiseClone is shallow: the clone shares the Vullingen, Relaties, internal lists
            // and KozijnTotaalMaat with this object, so solving on one changes the other.
            return (DhKozijnOpMaatMaken)MemberwiseClone();
        }

        // Methode: BerekenMaten
        // Doel   : Berekent de maten van de vullingen zo dat aan alle eisen en aanwezigheden van maatrelaties wordt voldaan
        // Uitvoer: InXRichting wordt true als in de X-richting aan de eisen is voldaan.
        //          InYRichting wordt true als in de Y-richting aan de eisen is voldaan.
        //          Resultaat = true als er een oplossing is gevonden, anders false.
        // Bijz.  : In het object worden intern de resulterende waarden van de vullingen opgslagen, die men met 
        //          GeefVullingen kan opvragen.

        public bool BerekenMaten(out bool InXRichting, out bool InYRichting)
        {
            // Height is solved first, then width; both run even if height fails, because the
            // single & does not short-circuit.
            InYRichting = BerekenMaten(ATMaatRichting.AKHoogte);
            InXRichting = BerekenMaten(ATMaatRichting.AKBreedte);
            return InYRichting & InXRichting;
        }

        // Methode: XmlWrite
        // Doel   : Schrijft deze maatbepaling weg in een XML-object.
        // Uitvoer: ParentNode : Nodebestand met het object waarin de maatbepaling moet worden geplaatst.
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement XmlVullingenNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(XmlVullingenNode, mKlasseVersie);

            for (int i = 0; i < this.Vullingen.Count; i++)
            {
                Vullingen[i].XmlWrite(XmlVullingenNode);
            }

            XmlElement TotaalMatenNode = DhXml.XmlCreateElement(XmlVullingenNode, "TotaalMaten");
            KozijnTotaalMaat.XmlWrite(TotaalMatenNode);
        }

        // Methode: XmlRead
        // Doel   : Leest een maatstatus van vullingen uit een XmlNode
        // InUitvoer: ParentNode, node met VullingenMaatbepaling.
        internal void XmlRead(XmlNode ParentNode)
        {
            // Only the total sizes are read back; panels written by XmlWrite are not restored
            // here. Throws if the class node or the TotaalMaten node is absent, since the result
            // of SelectSingleNode is used unchecked.
            XmlNode RootNode = ParentNode.SelectSingleNode(mKlasseNaam);
            XmlNode TotaalMatenNode = RootNode.SelectSingleNode("TotaalMaten");
            KozijnTotaalMaat.XmlRead(TotaalMatenNode.FirstChild);
        }

        // Methode: ClearVullingen
        // Doel   : Verwijder alle Vullingen (deden).
        public void ClearVullingen()
        {
            Vullingen.Clear();
        }
        // Methode: AddVulling
        // Doel   : Toevoegen van een Vullingen.
        public void AddVulling(DhKozijnMaatBepalingVulling Vulling)
        {
            Vullingen.Add(Vulling);
        }
        // Methode: GeefVullingen
        // Doel   : Geef de verzameling van de deden op.
        public List<DhKozijnMaatBepalingVulling> GeefVullingen()
        {
            return Vullingen;
        }

        // Methode: ASSERT
        // Doel   : Indien de conditie niet waar is dan wordt een exceptie gemasseerd.
        private void ASSERT(bool Condition)
        {
            if (!Condition)
            {
                throw new Exception("Fout");
            }

        }

        // Methode: BepaalVariabelen
        // Doel   : Bepaal alle variabelen die moeten worden uitgerekend.
        private void BepaalVariabelen(ATMaatRichting Richting)
        {
            // Both lists are rebuilt for every direction, so indices from the other direction
            // never carry over.
            VarIntern.Clear();
            VulIntern.Clear();
            for (int i = 0; i < Vullingen.Count; i++)
            {
                double Van;
                double Tot;

                // Each panel adds its two edges; edges within tolerance of an existing one are
                // merged, so neighbouring panels share a variable.
                GeefVullingLokaties(Richting, Vullingen[i], out Van, out Tot);
                VoegVariabeleToe(Van);
                VoegVariabeleToe(Tot);
            }
        }

        // Methode  : GeefVullingLokaties
        // Uitvoer  : LokatieVan, de kant van de vulling die het meest linksonder ligt voor in het kozijn
        //            LokatieTot, de kant van de vulling die het meest rechtsboven ligt voor in het kozijn
        //            De precieze gedefinitie hiervan hangt af van de Richting:
        //            Bij richting Breedte:
        //              LokatieVan is de X-waarde van het onderste punt linksvoor
        //              LokatieTot, is de X-waarde het onderste punt rechtsvoor
        //            Bij richting Hoogte:
        //              LokatieVan is de Y-waarde van het linkse punt linksonder
        //              LokatieTot, is de Y-waarde het linkse punt linksboven
        // Doel     : Afhankelijk van de Richting, bepaalt deze methode LokatieVan en LokatieTot uit de Oud-bounding box
        private void GeefVullingLokaties(ATMaatRichting Richting, DhKozijnMaatBepalingVulling Vulling, out double LokatieVan, out double LokatieTot)
        {
            if (Richting == ATMaatRichting.AKBreedte)
            {
                // Width uses x of the lower front-left and lower front-right corners; height uses
                // y of the lower front-left and upper front-left corners of the old box.
                LokatieVan = Vulling.Oud.LinksOnderVoor.x;
                LokatieTot = Vulling.Oud.RechtsOnderVoor.x;
            }
            else
            {
                LokatieVan = Vulling.Oud.LinksOnderVoor.y;
                LokatieTot = Vulling.Oud.LinksBovenVoor.y;
            }
        }

        // Methode  : ZoekVariabele
        // Invoer   : Lokatie in de Y of X richting
        // Uitvoer  : De index in de variablen tabel
        // Doel     : Zoeken we een variabele voor een bepaalde lokate, geeft -1 als we geen lokatie vinden
        //            die binnen de tolerantie van Lokatie ligt.
        private int ZoekVariabele(double Lokatie)
        {
            bool gevonden = false;
            int i = 0;
            while (i < VarIntern.Count && !gevonden)
            {
                // First match wins; since VarIntern is kept sorted with merged duplicates, at most
                // one entry should lie within tolerance.
                if (Math.Abs(Lokatie - VarIntern[i].OudeWaarde) < DhVector.Tolerantie)
                {
                    gevonden = true;
                }
                else
                {
                    i++;
                }
            }

            if (gevonden)
            {
                return i;
            }
            else
            {
                return -1;
            }
        }

        // Methode  : BerekenMaten
        // Invoer   : Richting, met Horizontaal wordt in het algemeen de Y-richting bedoeld, en met Verticaal de X-richting
        // Uitvoer  : true als er in deze richting een oplossing is gevonden
        private bool BerekenMaten(ATMaatRichting Richting)
        {
            // Order matters: variables must exist before panel intervals can be mapped, and
            // intervals must exist before derived statuses of panels with equal intervals are
            // merged.
            BepaalVariabelen(Richting);
            BepaalVullingenInterval(Richting);
            WerkAfgeleideStatusBij(Richting);

            DhKozijnMaatstatusEnum LaagsteStatus = BepaalLaagsteVullingStatus(Richting);
            DhKozijnMaatstatusEnum HoogsteStatus = BepaalHoogsteVullingStatus(Richting);

            // With a single status level present the loop would start at that level and solve
            // nothing extra; stepping one lower makes the first pass fix every panel of that
            // status as hard sizes.
            if (HoogsteStatus == LaagsteStatus)
            {
                LaagsteStatus = (DhKozijnMaatstatusEnum)(LaagsteStatus - 1);
            }

            bool DoorgaanMetZoeken = false;

            // Tries from the lowest status upward: each pass allows more panels to be filled in,
            // stopping at the first success or before Gewenst.
            while (!DoorgaanMetZoeken && LaagsteStatus < DhKozijnMaatstatusEnum.Gewenst)
            {
                DoorgaanMetZoeken = BerekenUitvulMaten(Richting, LaagsteStatus);
                LaagsteStatus = (DhKozijnMaatstatusEnum)(LaagsteStatus + 1);
            }

            return DoorgaanMetZoeken;
        }

        // Methode: MaakVergelijking
        // Doel   : Om een systeem van vergelijkingen te maken op basis van:
        //           - Elke vulling (van - tot) + maat
        //           - De totaal maat
        //           - De relaties
        private bool MaakVergelijking(ATMaatRichting Richting, DhKozijnMaatstatusEnum UitTeVullen,
                                      DhVergelijking Vergelijking)
        {
            bool Resultaat;

            // We proberen eerst de 'fysieke' maten op te lossen, dat betekend de 
            // Vaste vullingen
            // de Algemene maat
            // Maatvoering van alle vullingen
            // de relaties tussen vullingen

            DhKozijnMaatstatusEnum MaatVormStatus = UitTeVullen + 1;
            // Fixed sizes, total size and relations go in first so the fill-in step only adds
            // equations for what is still undetermined.
            Resultaat = VerwerkVasteVullingen(Richting, MaatVormStatus, Vergelijking);
            if (Resultaat)
            {
                Resultaat = VerwerkTotaalMaat(Richting, Vergelijking);
            }
            if (Resultaat)
            {
                Resultaat = VerwerkRelaties(Richting, Vergelijking);
            }

            // Vervolgens gaan we op zoek naar situaties waarvan de vulling uitgerekend kan worden
            // uiteindelijk per vulling

            if (Resultaat)
            {
                Resultaat = VerwerkUitvulling(Richting, UitTeVullen, Vergelijking);
            }

            return Resultaat;
        }

        // Methode  : BerekenUitvulMaten
        // Doel     : Lost het vergelijkingenstelsel op waarbij de vullingen met status UitTeVullen of lager
        //            worden uitgevuld, en verwerkt bij succes de oplossing in de vullingen.
        private bool BerekenUitvulMaten(ATMaatRichting Richting, DhKozijnMaatstatusEnum UitTeVullen)
        {
            // Initialisaties
            for (int i = 0; i < VulIntern.Count; i++)
            {
                // Temporary fixes from an earlier level are cleared so each level starts from the
                // user's own constraints.
                VulIntern[i].TijdelijkVast = false;
            }

            bool OkPolShared = false;
            bool Resultaat = true;

            // Rebuilds and resolves the system each time ControleerVullingen fixes another panel
            // to a limit; ends on success or on a conflict.
            while (Resultaat && !OkPolShared)
            {
                // VORIndex maps equation index to its panel or relation and must match the freshly
                // built system.
                VORIndex.Clear();

                // Maak een vergelijkingsapparaat
                DhVergelijking Vergelijking = new DhVergelijking(VarIntern.Count);

                // Voeg vergelijkingen toe
                Resultaat = MaakVergelijking(Richting, UitTeVullen, Vergelijking);

                // Los het systeem op van vergelijkingen
                DhVector Oplossing = null;
                if (Resultaat)
                {
                    int ConflictIndex;

                    Resultaat = Vergelijking.LosOp(out Oplossing, out ConflictIndex);
                    if (!Resultaat)
                    {
                        ProbleemRichting = Richting;
                        // Index 0 is the equation pinning variable 0 from VerwerkTotaalMaat, which
                        // has no panel or relation behind it.
                        if (ConflictIndex <= 0)
                        {
                            ASSERT(false);
                            return false;
                        }

                        if (VORIndex[ConflictIndex].IsVulling)
                        {
                            ProbleemVullingIndex = VORIndex[ConflictIndex].Index;
                        }
                        else
                        {
                            ProbleemRelatieIndex = VORIndex[ConflictIndex].Index;
                        }
                    }
                }

                // Controleer of alles klopt
                if (Resultaat)
                {
                    int ProbleemIndex;

                    // Zet de nieuwe posities in het interne array
                    for (int i = 0; i < Oplossing.Aantal; i++)
                    {
                        // Solution entries are in variable order, so index i matches VarIntern[i].
                        VarIntern[i].NieuweWaarde = Oplossing[i];
                    }

                    // Controleer of alle maten in de vullingen valide zijn
                    ProbleemIndex = ControleerVullingen(Richting);
                    // -2 means a panel was just pinned to a limit and the loop should rebuild; -1
                    // means everything fits; a value of 0 or more is the failing panel.
                    if (ProbleemIndex > -1)
                    {
                        Resultaat = false;
                        ProbleemRichting = Richting;
                        ProbleemVullingIndex = ProbleemIndex;
                        ProbleemRelatieIndex = -1;
                    }
                    else if (ProbleemIndex == -1)
                    {
                        OkPolShared = true;
                    }
                }
                // als we voorlopig nog geen resultaat hebben gevonden moeten we verder naar beneden ...
            }

            if (Resultaat)
            {
                VerwerkOplossing(Richting);
            }

            return Resultaat;
        }

        // Methode: VoegVariabeleToe
        // Doel   : Voegt een variabele, die vullingen beschrijft, toe aan het array van alle variabelen.
        private void VoegVariabeleToe(double Lokatie)
        {
            bool Success = true;
            bool Gevonden = false;
            int i = 0;
            // VarIntern stays sorted ascending; this scan stops at a duplicate within tolerance or
            // at the first larger value, which is the insert position.
            while (i < VarIntern.Count & Success)
            {
                if (Math.Abs(Lokatie - VarIntern[i].OudeWaarde) < DhVector.Tolerantie)
                {
                    Gevonden = true;
                    Success = false;
                }
                else if (Lokatie < VarIntern[i].OudeWaarde)
                {
                    Success = false;
                }
                else
                {
                    i++;
                }
            }

            if (!Gevonden)
            {
                DhVariabeleIntern VarInt = new DhVariabeleIntern { OudeWaarde = Lokatie };
                if (Success)
                {
                    // Success still true means no larger value was found, so the new edge goes at
                    // the end.
                    VarIntern.Add(VarInt);
                }
                else
                {
                    VarIntern.Insert(i, VarInt);
                }
            }
        }

        // Methode  : BepaalVullingenInterval
        // Doel     : Bepaalt de variabelen (index) voor alle vullingen.
        private void BepaalVullingenInterval(ATMaatRichting Richting)
        {
            for (int i = 0; i < Vullingen.Count; i++)
            {
                double Van;
                double Tot;

                // Bepaal het interval dat bij deze vulling hoort
                GeefVullingLokaties(Richting, Vullingen[i], out Van, out Tot);

                // Each edge was added by BepaalVariabelen with the same lookup, so a miss here
                // means the geometry changed between the calls.
                int j = ZoekVariabele(Van);
                ASSERT(j >= 0);
                DhKozijnVullingIntern VullingIntern = new DhKozijnVullingIntern();
                // Assumes VulIntern was emptied by BepaalVariabelen so that index i of the new
                // entry matches panel i.
                VulIntern.Add(VullingIntern);
                VulIntern[i].VarIndexVan = j;

                j = ZoekVariabele(Tot);
                ASSERT(j >= 0);
                VulIntern[i].VarIndexTot = j;

                VulIntern[i].TijdelijkVast = false;
            }
        }

        // Methode: WerkAfgeleideStatusBij
        // Doel   : Kijkt of er nog Deden zijn die hetzelfde interval beslaan en die verschillende afgeleide
        //          maatvoering bepalingen hebben. In dat geval krijgen beide vullingen dezelfde afgeleide status:
        //              - Heeft een van beide 'Geen', dan krijgt die de status van de andere.
        //              - Anders krijgen beide de hoogste van de twee.
        private void WerkAfgeleideStatusBij(ATMaatRichting Richting)
        {
            for (int i = 0; i < Vullingen.Count; i++)
            {
                int IVarVan = VulIntern[i].VarIndexVan;
                int IVarTot = VulIntern[i].VarIndexTot;

                // Compares each pair once; a chain of three panels with the same interval may need
                // several passes before all agree, and this method runs only one.
                for (int j = i + 1; j < Vullingen.Count; j++)
                {
                    if (IVarVan == VulIntern[j].VarIndexVan && IVarTot == VulIntern[j].VarIndexTot)
                    {
                        if (Richting == ATMaatRichting.AKHoogte)
                        {
                            // Geen takes the other's status; otherwise both take the higher, so
                            // equal panels are always solved at the same level.
                            if (Vullingen[i].AfgeleidHoogte == DhKozijnMaatstatusEnum.Geen)
                            {
                                Vullingen[i].AfgeleidHoogte = Vullingen[j].AfgeleidHoogte;
                            }
                            else if (Vullingen[j].AfgeleidHoogte == DhKozijnMaatstatusEnum.Geen)
                            {
                                Vullingen[j].AfgeleidHoogte = Vullingen[i].AfgeleidHoogte;
                            }
                            else if (Vullingen[i].AfgeleidHoogte < Vullingen[j].AfgeleidHoogte)
                            {
                                Vullingen[i].AfgeleidHoogte = Vullingen[j].AfgeleidHoogte;
                            }
                            else if (Vullingen[i].AfgeleidHoogte > Vullingen[j].AfgeleidHoogte)
                            {
                                Vullingen[j].AfgeleidHoogte = Vullingen[i].AfgeleidHoogte;
                            }
                        }
                        else
                        {
                            if (Vullingen[i].AfgeleidBreedte == DhKozijnMaatstatusEnum.Geen)
                            {
                                Vullingen[i].AfgeleidBreedte = Vullingen[j].AfgeleidBreedte;
                            }
                            else if (Vullingen[j].AfgeleidBreedte == DhKozijnMaatstatusEnum.Geen)
                            {
                                Vullingen[j].AfgeleidBreedte = Vullingen[i].AfgeleidBreedte;
                            }
                            else if (Vullingen[i].AfgeleidBreedte < Vullingen[j].AfgeleidBreedte)
                            {
                                Vullingen[i].AfgeleidBreedte = Vullingen[j].AfgeleidBreedte;
                            }
                            else if (Vullingen[i].AfgeleidBreedte > Vullingen[j].AfgeleidBreedte)
                            {
                                Vullingen[j].AfgeleidBreedte = Vullingen[i].AfgeleidBreedte;
                            }
                        }
                    }
                }
            }
        }

        // Methode: VerwerkVasteVullingen
        // Doel   : Voegt vergelijkingen toe aan het vergelijkingesapparaat voor vaste vullingen = Linksonder, linksboven, rechtsonder of rechtsboven
        //          Dat betekend dat de maat vanuit de ontwerpapplicatie de gedwongen maat is.
        private bool VerwerkVasteVullingen(ATMaatRichting Richting, DhKozijnMaatstatusEnum VastStatus, DhVergelijking Vergelijking)
        {
            for (int i = 0; i < Vullingen.Count; i++)
            {
                bool Afdwingen;
                double MAat;
                // A temporary fix from limit checking overrides the panel's own status and size.
                if (VulIntern[i].TijdelijkVast)
                {
                    Afdwingen = true;
                    MAat = VulIntern[i].TijdelijkeWaarde;
                }
                else
                {
                    if (Richting == ATMaatRichting.AKBreedte)
                    {
                        Afdwingen = Vullingen[i].StatusBreedte >= VastStatus;
                        MAat = Vullingen[i].Breedte;
                    }
                    else
                    {
                        Afdwingen = Vullingen[i].StatusHoogte >= VastStatus;
                        MAat = Vullingen[i].Hoogte;
                    }
                }

                if (Afdwingen)
                {
                    int VarVan = VulIntern[i].VarIndexVan;
                    int VarTot = VulIntern[i].VarIndexTot;

                    // A fixed panel without a positive size keeps its old length; e.g. edges at
                    // 100 and 700 give 600.
                    if (MAat <= 0)
                        MAat = VarIntern[VarTot].OudeWaarde - VarIntern[VarVan].OudeWaarde;

                    int IndexInVergelijking;
                    // Failure here means this fixed size contradicts earlier equations, so the
                    // panel is reported as the cause.
                    if (!Vergelijking.VoegVergelijkingToe(VarVan, VarTot, MAat, out IndexInVergelijking))
                    {
                        ProbleemVullingIndex = i;
                        ProbleemRelatieIndex = -1;
                        ProbleemRichting = Richting;
                        return false;
                    }
                    else
                    {
                        ZetVORIndex(IndexInVergelijking, true, i);
                    }
                }
            }

            return true;
        }

        // Methode: GeeftotaalMaat
        // Doel   : Geeft true als er een totaalmaat is en geeft die maat in de VAR-parameter Waarde af
        private bool GeefTotaalMaat(ATMaatRichting Richting, out double Waarde)
        {
            bool Resultaat;

            if (Richting == ATMaatRichting.AKBreedte)
            {
                Resultaat = KozijnBreedte > 0;
                Waarde = KozijnBreedte;
            }
            else
            {
                Resultaat = KozijnHoogte > 0;
                Waarde = KozijnHoogte;
            }

            return Resultaat;
        }
        // Methode: VerwerkTotaalMaat
        // Doel   : Voegt vergelijkingen toe aan vergelijkingenapparaat voor het opnemen van de totaalmaat
        // Opmerk.: Hoewel deze niet bestaat kan er toch een variabele bestaan (bijv linkse kant =0 maar dan kan er
        //          een totaalmaat zijn.
        private bool VerwerkTotaalMaat(ATMaatRichting Richting, DhVergelijking Vergelijking)
        {
            int IndexInVergelijking;
            // Always pins the first edge to its old position so the system has an anchor; it does
            // not depend on whether a total size exists.
            bool Success = Vergelijking.VoegVergelijkingToe(0, VarIntern[0].OudeWaarde, out IndexInVergelijking);
            ASSERT(Success);
            ZetVORIndex(IndexInVergelijking, false, -1);

            double MatenLengte;
            if (GeefTotaalMaat(Richting, out MatenLengte))
            {
                // The total size spans from the first to the last edge; e.g. a width of 2400 with
                // the first edge at 0 puts the last edge at 2400.
                int VarTot = VarIntern.Count - 1;
                Success = Vergelijking.VoegVergelijkingToe(0, VarTot, MatenLengte, out IndexInVergelijking);
                if (!Success)
                {
                    ProbleemVullingIndex = -1;
                    ProbleemRelatieIndex = -1;
                    ProbleemRichting = Richting;
                    return false;
                }
                ZetVORIndex(IndexInVergelijking, false, -1);
            }
            return true;
        }
        // Methode: VerwerkRelaties
        // Doel   : Voegt vergelijkingen toe aan vergelijkingenapparaat voor alle relaties
        private bool VerwerkRelaties(ATMaatRichting Richting, DhVergelijking Vergelijking)
        {
            for (int i = 0; i < Relaties.Count; i++)
            {
                // Only relations for the current direction apply; both referenced panels must be
                // in Vullingen or ASSERT throws.
                if (Relaties[i].Richting == Richting)
                {
                    ASSERT(Relaties[i].IdVulling1.HasValue);
                    int IndexVul1 = ZoekInVullingArray(Relaties[i].IdVulling1.Value);
                    ASSERT(IndexVul1 >= 0);

                    ASSERT(Relaties[i].IdVulling2.HasValue);
                    int IndexVul2 = ZoekInVullingArray(Relaties[i].IdVulling2.Value);
                    ASSERT(IndexVul2 >= 0);

                    int VarVan1 = VulIntern[IndexVul1].VarIndexVan;
                    int VarTot1 = VulIntern[IndexVul1].VarIndexTot;
                    int VarVan2 = VulIntern[IndexVul2].VarIndexVan;
                    int VarTot2 = VulIntern[IndexVul2].VarIndexTot;

                    int IndexInVergelijking;
                    if (!Vergelijking.VoegVerhoudingToe(VarVan1, VarTot1, VarVan2, VarTot2, Relaties[i].RelatieFactor,
                                                        Relaties[i].RelatieOffset, out IndexInVergelijking))
                    {
                        ProbleemVullingIndex = -1;
                        ProbleemRelatieIndex = i;
                        ProbleemRichting = Richting;
                        return false;
                    }
                    else
                    {
                        ZetVORIndex(IndexInVergelijking, false, i);
                    }
                }
            }

            return true;
        }

        // Methode: VerwerkUitvulling
        // Doel   : Voegt vergelijkingen toe voor de vullingen die moeten worden uitgevuld, totdat het
        //          vergelijkingenstelsel niet meer onderbepaald is.
        private bool VerwerkUitvulling(ATMaatRichting Richting, DhKozijnMaatstatusEnum UitvulStatus, DhVergelijking Vergelijking)
        {
            List<int> UitvulIdx = new List<int>();

            // In UitvulMaat zitten indexen naar vullingen die moeten worden
            // uitgevuld.

            // Als we maar 1 vergelijking te kort komen dan kunnen we kiezen om 1 vulling
            // uit te rekenen. Als we 2 of meer vergelijken te kort komen dan moeten we
            // minimaal 2 vullingen tegelijkertijd op gaan lossen, maar mogelijk kan een
            // combinatie van 1 en een tupple oplevert.

            bool DubbelOpgelost;

            // bounding boxes met de eis vast met aanwezige expliciete breedte of hoogte
            // worden NIET uitgerekend
            // Bevat uitvulling een vast gegeven maat dan worden eerst deze vullingen op vast gezet
            // en wordt de volgorde van uitrekenen bepaald door de afgeleide status

            int aantalvullingen = 0;
            for (int i = 0; i < Vullingen.Count; i++)
            {
                bool ToeTeVoegen;
                if (Richting == ATMaatRichting.AKBreedte)
                {
                    // Panels at or below the fill-in level that are not temporarily fixed are
                    // candidates to receive an equation.
                    ToeTeVoegen = (Vullingen[i].AfgeleidBreedte <= UitvulStatus) && !VulIntern[i].TijdelijkVast;
                }
                else
                {
                    ToeTeVoegen = (Vullingen[i].AfgeleidHoogte <= UitvulStatus) && !VulIntern[i].TijdelijkVast;
                }

                if (ToeTeVoegen)
                {
                    UitvulIdx.Add(i);

                    // nieuw item op juiste plek invoegen
                    // LET OP! volgorde van grootste naar kleinste !!!
                    int j = aantalvullingen - 1;
                    bool Gevonden = false;
                    while ((j >= 0) && !Gevonden)
                    {
                        if (VergelijkVulling(Richting, i, UitvulIdx[j]) > 0)
                        {
                            int tmp = UitvulIdx[j + 1];
                            UitvulIdx[j + 1] = UitvulIdx[j];
                            UitvulIdx[j] = tmp;
                        }
                        else
                        {
                            Gevonden = true;
                        }
                        j--;
                    }
                    aantalvullingen++;
                }
            }

            // periode 1 : duet op te lossen vullingen uitrekenen indien de totaalmaat
            // nog niet in gebruik genomen hoeft te worden
            DubbelOpgelost = true;

            // als totaalmaat gezet moet worden en dat wordt niet gedaan:
            // dan mogen duetten pas in vergelijkingenstelsel ingebracht worden, 
            // tenzij ze al een van de helften vastzitten !!!
            DhKozijnMaatstatusEnum HoogsteStatus = BepaalHoogsteVullingStatus(Richting);

            // geen totaalmaat aanwezig
            double MAat;
            // Without a total size and at the top level, single sizes are tried before pairs;
            // otherwise pairs come first.
            if (!GeefTotaalMaat(Richting, out MAat))
            {
                if (HoogsteStatus == UitvulStatus)
                {
                    DubbelOpgelost = false;
                }
            }


            int OvertollingsOffset;
            if (DubbelOpgelost)
            {
                // Each helper returns how many equations are still missing; the other helper only
                // runs when some are.
                OvertollingsOffset = VerwerkUitvullingDuet(Richting, Vergelijking, UitvulIdx);
                if (OvertollingsOffset > 0)
                {
                    OvertollingsOffset = VerwerkUitvullingSolo(Richting, Vergelijking, UitvulIdx);
                }
            }
            else
            {
                OvertollingsOffset = VerwerkUitvullingSolo(Richting, Vergelijking, UitvulIdx);
                if (OvertollingsOffset > 0)
                {
                    OvertollingsOffset = VerwerkUitvullingDuet(Richting, Vergelijking, UitvulIdx);
                }
            }

            // als OvertollingsOffset groter is dan 0 nadat we zojuist duetten en solisten hebben opgelost dan
            // is er nog steeds over tolling, dan zijn er situaties met een dubbele '1'
            // en veel niet gevulde kozijndelen (tekening: null_duet_bug.dwg)
            // in dat geval werkt dit niet en moeten we op zoek naar twee posities die op dezelfde hoogte liggen
            // posities in de leden(y=0), waterslagen(y=...) of aan de onderkant. (afhankelijk van de Richting van de maatbepaling) 

            if (OvertollingsOffset > 0)
            {
                // Last resort: pin edges to their old positions until the system is determined.
                OvertollingsOffset = VerwerkOvertalSituatie(Vergelijking);
            }

            // Still underdetermined after all steps means no unique solution at this level.
            if (OvertollingsOffset > 0)
            {
                ProbleemVullingIndex = -1;
                ProbleemRelatieIndex = -1;
                ProbleemRichting = Richting;
                return false;
            }

            return true;
        }
        // Methode: VerwerkUitvullingDuet
        // Doel   : Zorgt ervoor dat maatvoerings tupples worden opgelost (behalve de laatste die overblijft)
        //          Eerst wordt de eerste en tweede naast elkaar opgelost, vervolgens de tweede en de derde, enz.
        //          tot en met het voorlaatste en de laatste.
        //          Het kunnen tupples van 1 zijn , zie hierboven
        private int VerwerkUitvullingDuet(ATMaatRichting Richting, DhVergelijking Vergelijking, List<int> UitvulIdx)
        {
            // Tries every ordered pair (I1, I2) with I1 before I2 in the sorted list, until no
            // equations are missing.
            int OvertollingsOffset = Vergelijking.AantalTeKort();

            int I1 = 0;
            int I2 = 1;

            while (OvertollingsOffset > 0 && (I1 < UitvulIdx.Count) && (I2 < UitvulIdx.Count))
            {
                // Bepaal de maatvoering voor dit stel
                int VarVan1 = VulIntern[UitvulIdx[I1]].VarIndexVan;
                int VarTot1 = VulIntern[UitvulIdx[I1]].VarIndexTot;
                int VarVan2 = VulIntern[UitvulIdx[I2]].VarIndexVan;
                int VarTot2 = VulIntern[UitvulIdx[I2]].VarIndexTot;

                double Grootte1;
                // A Gewenst panel uses its wanted size; any other uses its old length.
                if (
                    (Richting == ATMaatRichting.AKBreedte &&
                     Vullingen[UitvulIdx[I1]].StatusBreedte == DhKozijnMaatstatusEnum.Gewenst) ||
                    (Richting == ATMaatRichting.AKHoogte &&
                     Vullingen[UitvulIdx[I1]].StatusHoogte == DhKozijnMaatstatusEnum.Gewenst))
                {
                    if (Richting == ATMaatRichting.AKBreedte)
                    {
                        Grootte1 = Vullingen[UitvulIdx[I1]].Breedte;
                    }
                    else
                    {
                        Grootte1 = Vullingen[UitvulIdx[I1]].Hoogte;
                    }
                }
                else
                {
                    Grootte1 = VarIntern[VarTot1].OudeWaarde - VarIntern[VarVan1].OudeWaarde;
                }

                double Grootte2;
                if (
                    (Richting == ATMaatRichting.AKBreedte &&
                     Vullingen[UitvulIdx[I2]].StatusBreedte == DhKozijnMaatstatusEnum.Gewenst) ||
                    (Richting == ATMaatRichting.AKHoogte &&
                     Vullingen[UitvulIdx[I2]].StatusHoogte == DhKozijnMaatstatusEnum.Gewenst))
                {
                    if (Richting == ATMaatRichting.AKBreedte)
                    {
                        Grootte2 = Vullingen[UitvulIdx[I2]].Breedte;
                    }
                    else
                    {
                        Grootte2 = Vullingen[UitvulIdx[I2]].Hoogte;
                    }
                }
                else
                {
                    Grootte2 = VarIntern[VarTot2].OudeWaarde - VarIntern[VarVan2].OudeWaarde;
                }

                // hierbij wordt een gebruikers-ingestelde minimaal afstand tussen Var1-Var2
                // ieder apart niet goed vertaald naar de som van posities van de vullingen (2017-04-05).
                double RelatieOffset = Grootte1 - Grootte2;



                int IVergelijkingSize = Vergelijking.Aantal;

                int IndexInVergelijking;
                bool ok = Vergelijking.VoegVerhoudingToe(VarVan2, VarTot2, VarVan1, VarTot1, 1.0, RelatieOffset,
                                                         out IndexInVergelijking);
                if (ok)
                {
                    int NieuweTekort = Vergelijking.AantalTeKort();
                    // An equation that does not lower the shortage depends on earlier ones and is
                    // removed again.
                    if (NieuweTekort == OvertollingsOffset)
                    {
                        ok = false;
                    }
                    else
                    {
                        OvertollingsOffset = NieuweTekort;
                        ZetVORIndex(IndexInVergelijking, true, UitvulIdx[I2]);
                    }
                }

                // Only removes it if it was appended at the end, so earlier equations keep their
                // indices and VORIndex stays valid.
                if (!ok && IndexInVergelijking == IVergelijkingSize)
                {
                    Vergelijking.Verwijder(IndexInVergelijking);
                }

                I2++;
                if (I2 == UitvulIdx.Count)
                {
                    I1++;
                    I2 = I1 + 1;
                }
            }

            return OvertollingsOffset;
        }
        // Methode: VerwerkUitvullingSolo
        // Doel   : Zorgt ervoor dat vanuit een maat en een grensmaat steeds slechts een maat wordt gebruikt die
        //          aansluit op de totaaloverspanning dan wel de gebruiker.
        private int VerwerkUitvullingSolo(ATMaatRichting Richting, DhVergelijking Vergelijking, List<int> UitvulIdx)
        {
            int OvertollingsOffset = Vergelijking.AantalTeKort();
            // Adds one size equation per panel, in sorted order, keeping only those that lower the
            // shortage.
            for (int i = 0; OvertollingsOffset > 0 && (i < UitvulIdx.Count); i++)
            {
                // Bepaal welke soort maatvoering hoort bij een van de deden
                int VarVan = VulIntern[UitvulIdx[i]].VarIndexVan;
                int VarTot = VulIntern[UitvulIdx[i]].VarIndexTot;

                double maat;
                if ((Richting == ATMaatRichting.AKBreedte && Vullingen[UitvulIdx[i]].StatusBreedte == DhKozijnMaatstatusEnum.Gewenst) ||
                    (Richting == ATMaatRichting.AKHoogte && Vullingen[UitvulIdx[i]].StatusHoogte == DhKozijnMaatstatusEnum.Gewenst))
                {
                    if (Richting == ATMaatRichting.AKBreedte)
                    {
                        maat = Vullingen[UitvulIdx[i]].Breedte;
                    }
                    else
                    {
                        maat = Vullingen[UitvulIdx[i]].Hoogte;
                    }
                }
                else
                {
                    maat = VarIntern[VarTot].OudeWaarde - VarIntern[VarVan].OudeWaarde;
                }

                int IVergelijkingSize = Vergelijking.Aantal;

                int IndexInVergelijking;
                bool ok = Vergelijking.VoegVergelijkingToe(VarVan, VarTot, maat, out IndexInVergelijking);
                if (ok)
                {
                    int NieuweTekort = Vergelijking.AantalTeKort();
                    if (NieuweTekort == OvertollingsOffset)
                    {
                        ok = false;
                    }
                    else
                    {
                        OvertollingsOffset = NieuweTekort;
                        ZetVORIndex(IndexInVergelijking, true, UitvulIdx[i]);
                    }
                }

                if (!ok && IndexInVergelijking == IVergelijkingSize)
                {
                    Vergelijking.Verwijder(IndexInVergelijking);
                }
            }

            return OvertollingsOffset;
        }
        // Methode: VerwerkOvertalSituatie
        // Doel   : Zet variabelen een voor een vast op hun oude positie, zolang er nog vergelijkingen
        //          te kort zijn.
        private int VerwerkOvertalSituatie(DhVergelijking Vergelijking)
        {
            int OvertollingsOffset = Vergelijking.AantalTeKort();
            for (int i = 0; OvertollingsOffset > 0 && (i < VarIntern.Count); i++)
            {
                int IVergelijkingSize = Vergelijking.Aantal;

                int IndexInVergelijking;
                // Pins variable i to its old position; variables are tried from the lowest
                // position upward.
                bool ok = Vergelijking.VoegVergelijkingToe(i, VarIntern[i].OudeWaarde, out IndexInVergelijking);
                if (ok)
                {
                    int NieuweTekort = Vergelijking.AantalTeKort();
                    if (NieuweTekort == OvertollingsOffset)
                    {
                        ok = false;
                    }
                    else
                    {
                        OvertollingsOffset = NieuweTekort;
                        ZetVORIndex(IndexInVergelijking, false, -1);
                    }
                }

                if (!ok && IndexInVergelijking == IVergelijkingSize)
                {
                    Vergelijking.Verwijder(IndexInVergelijking);
                }
            }

            return OvertollingsOffset;
        }

        // Methode: VergelijkVulling
        // Doel   : Vergelijkt twee vullingen, indien Index1 'kleiner' is dan wordt -1 gegeven, als Index1 'groter'
        //          is wordt 1 gegeven, anders wordt 0 teruggegeven. Kleiner wil het volgende zeggen:
        //          x Bij de meeste variabelen
        //          x Bij een lagere afgeleide status
        private int VergelijkVulling(ATMaatRichting Richting, int Index1, int Index2)
        {
            int VarVan1 = VulIntern[Index1].VarIndexVan;
            int VarTot1 = VulIntern[Index1].VarIndexTot;
            int VarVan2 = VulIntern[Index2].VarIndexVan;
            int VarTot2 = VulIntern[Index2].VarIndexTot;

            // bepaal aan de de hand van het verschil tussen het begin en eindvariabelen welke het grootst is

            if (VarTot1 - VarVan1 > VarTot2 - VarVan2)
            {
                return -1;
            }
            else if (VarTot1 - VarVan1 < VarTot2 - VarVan2)
            {
                return 1;
            }

            DhKozijnMaatstatusEnum Status1, Status2;
            if (Richting == ATMaatRichting.AKBreedte)
            {
                Status1 = Vullingen[Index1].AfgeleidBreedte;
                Status2 = Vullingen[Index2].AfgeleidBreedte;
            }
            else
            {
                Status1 = Vullingen[Index1].AfgeleidHoogte;
                Status2 = Vullingen[Index2].AfgeleidHoogte;
            }
            // On equal span the lower derived status ranks as smaller.
            if (Status1 > Status2)
            {
                return 1;
            }
            else if (Status1 < Status2)
            {
                return -1;
            }

            return 0;
        }

        // Methode: ZoekInVullingArray
        // Doel   : Zoeken van een vulling op basis van Id.
        private int ZoekInVullingArray(Guid id)
        {
            bool Gevonden = false;
            int i = 0;
            while (i < Vullingen.Count && !Gevonden)
            {
                if (Vullingen[i].Id == id)
                {
                    Gevonden = true;
                }
                else
                {
                    i++;
                }
            }

            if (Gevonden)
            {
                return i;
            }
            else
            {
                return -1;
            }
        }
        // Methode: BepaalLaagsteVullingStatus
        // Doel   : Bepaalt de laagste status die er bestaat in Vullingen
        private DhKozijnMaatstatusEnum BepaalLaagsteVullingStatus(ATMaatRichting Richting)
        {
            // Starts at Vast, so with no panels Vast is returned. Every panel must have a derived
            // status other than Geen by now, or ASSERT throws.
            DhKozijnMaatstatusEnum LaagsteStatus = DhKozijnMaatstatusEnum.Vast;
            for (int i = 0; i < Vullingen.Count; i++)
            {
                if (Richting == ATMaatRichting.AKBreedte)
                {
                    ASSERT(Vullingen[i].AfgeleidBreedte != DhKozijnMaatstatusEnum.Geen);
                    if (Vullingen[i].AfgeleidBreedte < LaagsteStatus)
                    {
                        LaagsteStatus = Vullingen[i].AfgeleidBreedte;
                    }
                }
                else
                {
                    ASSERT(Vullingen[i].AfgeleidHoogte != DhKozijnMaatstatusEnum.Geen);
                    if (Vullingen[i].AfgeleidHoogte < LaagsteStatus)
                    {
                        LaagsteStatus = Vullingen[i].AfgeleidHoogte;
                    }
                }
            }

            return LaagsteStatus;
        }
        // Methode: BepaalHoogsteVullingStatus
        // Doel   : Bepaalt de hoogste status die er bestaat in Vullingen
        private DhKozijnMaatstatusEnum BepaalHoogsteVullingStatus(ATMaatRichting Richting)
        {
            // Starts at UitvulMaat, so the result is never lower than that.
            DhKozijnMaatstatusEnum HoogsteStatus = DhKozijnMaatstatusEnum.UitvulMaat;
            for (int i = 0; i < Vullingen.Count; i++)
            {
                if (Richting == ATMaatRichting.AKBreedte)
                {
                    ASSERT(Vullingen[i].StatusBreedte != DhKozijnMaatstatusEnum.Geen);
                    if (Vullingen[i].StatusBreedte > HoogsteStatus)
                    {
                        HoogsteStatus = Vullingen[i].StatusBreedte;
                    }
                }
                else
                {
                    ASSERT(Vullingen[i].StatusHoogte != DhKozijnMaatstatusEnum.Geen);
                    if (Vullingen[i].StatusHoogte > HoogsteStatus)
                    {
                        HoogsteStatus = Vullingen[i].StatusHoogte;
                    }
                }
            }

            return HoogsteStatus;
        }

        // Methode: ControleerVullingen
        // Doel   : Controleert of de nieuwe posities er toe leiden dat deden niet klopt.
        //          Bijvoorbeel als een vulling minder dan de minimale maat groot is. Indien dit gebeurt
        //          dan wordt de index van de falende vulling teruggegeven, in principe wordt een van twee
        //          vanzelf 'vast'.
        //          Als alles goed is dan wordt -1 teruggegeven
        private int ControleerVullingen(ATMaatRichting Richting)
        {
            for (int i = 0; i < Vullingen.Count; i++)
            {
                int VarVan = VulIntern[i].VarIndexVan;
                int VarTot = VulIntern[i].VarIndexTot;

                double LengteVulling = VarIntern[VarTot].NieuweWaarde - VarIntern[VarVan].NieuweWaarde;
                // A zero or negative length means edges crossed or merged; that panel fails at
                // once.
                if (LengteVulling <= 0)
                {
                    return i;
                }

                if (Richting == ATMaatRichting.AKBreedte)
                {
                    // -1 marks no limit. Tolerance keeps rounding errors from triggering a limit.
                    if (Vullingen[i].MinBreedte != -1 && LengteVulling + DhVector.Tolerantie < Vullingen[i].MinBreedte)
                    {
                        // A panel already pinned and still out of range cannot be repaired, so it
                        // is reported.
                        if (VulIntern[i].TijdelijkVast)
                        {
                            return i;
                        }

                        VulIntern[i].TijdelijkVast = true;
                        VulIntern[i].TijdelijkeWaarde = Vullingen[i].MinBreedte;

                        // Only one panel is pinned per call; -2 makes the caller solve again
                        // before the next check.
                        return -2;
                    }
                    else if (Vullingen[i].MaxBreedte != -1 && LengteVulling - DhVector.Tolerantie > Vullingen[i].MaxBreedte)
                    {
                        if (VulIntern[i].TijdelijkVast)
                        {
                            return i;
                        }

                        VulIntern[i].TijdelijkVast = true;
                        VulIntern[i].TijdelijkeWaarde = Vullingen[i].MaxBreedte;

                        return -2;
                    }
                    else if (Vullingen[i].TBreedtes.Count > 0)
                    {
                        int j = -1;
                        // The start value is replaced by the first entry because j is -1, so it
                        // never decides the result.
                        double Afwijking = 17;
                        for (int k = 0; k < Vullingen[i].TBreedtes.Count; k++)
                        {
                            // Finds the allowed size nearest to the computed length; e.g. length
                            // 590 with allowed 500 and 600 picks 600.
                            double Maat = Math.Abs(LengteVulling - Vullingen[i].TBreedtes[k]);
                            if (j == -1 || Maat < Afwijking)
                            {
                                j = k;
                                Afwijking = Maat;
                            }
                        }

                        if (Math.Abs(Afwijking) > DhVector.Tolerantie)
                        {
                            if (VulIntern[i].TijdelijkVast)
                            {
                                return i;
                            }

                            VulIntern[i].TijdelijkVast = true;
                            VulIntern[i].TijdelijkeWaarde = Vullingen[i].TBreedtes[j];

                            return -2;
                        }
                    }
                }
                else
                {
                    if (Vullingen[i].MinHoogte != -1 && LengteVulling + DhVector.Tolerantie < Vullingen[i].MinHoogte)
                    {
                        if (VulIntern[i].TijdelijkVast)
                        {
                            return i;
                        }

                        VulIntern[i].TijdelijkVast = true;
                        VulIntern[i].TijdelijkeWaarde = Vullingen[i].MinHoogte;

                        return -2;
                    }
                    else if (Vullingen[i].MaxHoogte != -1 && LengteVulling - DhVector.Tolerantie > Vullingen[i].MaxHoogte)
                    {
                        if (VulIntern[i].TijdelijkVast)
                        {
                            return i;
                        }

                        VulIntern[i].TijdelijkVast = true;
                        VulIntern[i].TijdelijkeWaarde = Vullingen[i].MaxHoogte;

                        return -2;
                    }
                    else if (Vullingen[i].THoogtes.Count > 0)
                    {
                        int j = -1;
                        double Afwijking = 17;
                        for (int k = 0; k < Vullingen[i].THoogtes.Count; k++)
                        {
                            double Maat = Math.Abs(LengteVulling - Vullingen[i].THoogtes[k]);
                            if (j == -1 || Maat < Afwijking)
                            {
                                j = k;
                                Afwijking = Maat;
                            }
                        }

                        if (Math.Abs(Afwijking) > DhVector.Tolerantie)
                        {
                            if (VulIntern[i].TijdelijkVast)
                            {
                                return i;
                            }

                            VulIntern[i].TijdelijkVast = true;
                            VulIntern[i].TijdelijkeWaarde = Vullingen[i].THoogtes[j];
                            return -2;
                        }
                    }
                }
            }

            return -1;
        }

        // Methode: VerwerkOplossing
        // Doel   : Zet do waarden die we weten in bounding-boxes van vullingen
        //          Vanaf nu betekend de NieuwBox de toegekende posities, maar nog wel met NieuwBox=OudBox indien er nog geen 'nieuw' is.
        private void VerwerkOplossing(ATMaatRichting Richting)
        {
            for (int i = 0; i < Vullingen.Count; i++)
            {
                // On the first direction the new box starts as a copy of the old one, so the
                // second direction keeps the first direction's result for the other axis.
                if (Vullingen[i].Nieuw.Empty)
                {
                    Vullingen[i].Nieuw = Vullingen[i].Oud;
                }

                DhGeBoundingBox OudBox = Vullingen[i].Nieuw;
                DhGeBoundingBox NieuwBox = null;

                if (Richting == ATMaatRichting.AKBreedte)
                {
                    int VarVan = VulIntern[i].VarIndexVan;
                    int VarTot = VulIntern[i].VarIndexTot;
                    double linksonderX = VarIntern[VarVan].NieuweWaarde;
                    double rechtsonderX = VarIntern[VarTot].NieuweWaarde;
                    // Only this direction's coordinates change; the other axis is taken from the
                    // current new box, and depth is set to 0.
                    NieuwBox = new DhGeBoundingBox(linksonderX, rechtsonderX, OudBox.LinksOnderVoor.y, OudBox.LinksBovenVoor.y, 0, 0);
                }
                else
                {
                    int VarVan = VulIntern[i].VarIndexVan;
                    int VarTot = VulIntern[i].VarIndexTot;
                    double linksonderY = VarIntern[VarVan].NieuweWaarde;
                    double linksbovenY = VarIntern[VarTot].NieuweWaarde;
                    NieuwBox = new DhGeBoundingBox(OudBox.LinksOnderVoor.x, OudBox.RechtsOnderVoor.x, linksonderY, linksbovenY, 0, 0);
                }

                Vullingen[i].Nieuw = NieuwBox;
            }
        }

        // Methode: ZetVORIndex
        // Doel   : Elke vergelijking kan een koppeling hebben naar de betreffende vulling of relatie,
        //          omdat een vergelijking bij het analyseren niet wordt opgelost en bij problemen moeten we
        //          in de oorzaak van het probleem kunnen duiken.
        private void ZetVORIndex(int IndexInVergelijking, bool IsVulling, int Index)
        {
            // Pads with empty entries so any equation index can be set, even when equations were
            // skipped or removed.
            while (IndexInVergelijking >= VORIndex.Count)
            {
                DhVullingOfRelatie Vullingofrelatie = new DhVullingOfRelatie { Index = -1, IsVulling = false };
                VORIndex.Add(Vullingofrelatie);
            }

            VORIndex[IndexInVergelijking].IsVulling = IsVulling;
            VORIndex[IndexInVergelijking].Index = Index;
        }
    }
}
