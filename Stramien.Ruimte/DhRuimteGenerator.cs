using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGebouwModel.Grid;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Ruimte
{
    public class DhRuimteGenerator
    {
        public DhRuimteGenerator()
        {
        }

        /// <summary>
        /// Runs the whole derivation in a fixed order. Every step after ceilings relies on index
        /// links set by earlier steps, so the order cannot be swapped. NieuweRuimtes and
        /// NieuweRuimtevlakken are filled here and then refer to each other by list index.
        /// </summary>
        public void GenereerRuimtes(List<DhRuimte> OudeRuimtes, List<DhRuimtevlak> OudeRuimtevlakken, List<DhRuimteConstructie> _RuimteConstructies, List<DhRuimte> NieuweRuimtes, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            //first initialize the list of ruimteconstructies
            List<DhRuimteConstructie> RuimteConstructies = InitialiseerRuimteConstructies(_RuimteConstructies);

            //sorteer alle indelingen van onder naar boven
            List<DhRuimteIndeling> Indelingen = FilterEnSorteerIndelingen(RuimteConstructies);

            //filter dakvlakken uit de lijst van ruimteconstructies. Dit is immers een nieuwe lijst die we zelf aanmaken en vullen met filterresultaten
            double MaxHoogte;
            // MaxHoogte is the top of the combined bounding box of every roof and raised outer
            // wall. It is the upper limit for the scan lines built from the ground faces.
            List<DhRuimteDakvlak> Dakvlakken = FilterDakvlakken(RuimteConstructies, Indelingen, out MaxHoogte);

            //bepaal alle grondoppervlakken
            BepaalIndelingsGrondvlakken(Indelingen, RuimteConstructies);

            // These two lists are filled only by the detection of inner walls inside a ground
            // face. They are kept apart from the ceiling segments of the outer edges, because
            // PlaatsInwendigeBinnenwanden walks them by a separate index.
            List<DhRuimtePlafondSegment> AlleBuitenPlafondSegmenten = new List<DhRuimtePlafondSegment>();
            List<DhRuimtePlafondSprong> AllePlafondSprongen = new List<DhRuimtePlafondSprong>();

            // The inner walls are removed from the ground faces here, before the ceilings are
            // built. The ceiling step then only sees the outer edges of each ground face.
            List<DhRuimteGrondSegment> AlleInwendigeBinnenwanden = DetecteerInwendigeBinnenwanden(Indelingen, Dakvlakken, MaxHoogte, AlleBuitenPlafondSegmenten, AllePlafondSprongen);

            // This list receives the ceiling segments in indeling, ground-face and segment order.
            // GenereerZijvlakken relies on that exact order when it walks the list with one
            // running index.
            List<DhRuimtePlafondSegment> AlleInwendigePlafondSegmenten = new List<DhRuimtePlafondSegment>();
            List<DhRuimtePlafondSprong> AlleInwendigePlafondSprongen = new List<DhRuimtePlafondSprong>();

            // Marks every indeling and roof face that ends up as a ceiling through
            // IsGebruiktAlsPlafond. PlaatsOngebruiktePlafonds depends on those flags, so it must
            // run after this call.
            List<DhRuimtePlafondvlak> PlafondVlakken = GenereerPlafondvlakkenUitGrondvlakken(Indelingen, Dakvlakken, MaxHoogte, AlleInwendigePlafondSegmenten, AlleInwendigePlafondSprongen);

            //genereer een lege ruimte voor ieder grondvlakje
            List<DhRuimteInfo> RuimteInfos = GenereerRuimtesUitGrondvlakken(Indelingen, NieuweRuimtes, NieuweRuimtevlakken);

            //Nu er ruimtes zijn, worden de plafonds die niet op een hoogste indelingsevlak zitten, afzonderlijk bepaald
            PlaatsOngebruiktePlafonds(Indelingen, Dakvlakken, RuimteInfos, NieuweRuimtevlakken);

            //ieder plafondvlak moet in de ruimte waar zijn grondvlakje in zit
            CombineerRuimteEnPlafondVlakken(PlafondVlakken, Indelingen, Dakvlakken, RuimteInfos, NieuweRuimtevlakken);

            //elk segment in een grondvlak moet zijn eigen ruimtevlakje wanden. Eerst wordt voor elk segment dat deel uitmaakt van een themaconstructie, een zijvlak gemaakt.
            //Het zijvlak doet het niet met een begin of een eindhoogte van 0, zoals oorspronkelijk gewenst, maar met de juiste beginhoogte.
            //de begin- en eindhoogte wordt bijeengevoegd tot een reeks hoogtes die aan alle zijruimtevlakken worden aangeboden.
            GenereerZijvlakken(Indelingen, AlleInwendigePlafondSegmenten, RuimteConstructies, RuimteInfos, NieuweRuimtevlakken);
            // Runs after GenereerZijvlakken, so the side faces of outer edges get the lower
            // ruimtevlak indexes and the faces of inner walls come after them.
            PlaatsInwendigeBinnenwanden(AlleInwendigeBinnenwanden, Indelingen, AlleBuitenPlafondSegmenten, RuimteConstructies, RuimteInfos, NieuweRuimtevlakken);

            //alle resterende constructievlakken krijgen een zelf gedefinieerde ruimte
            VerwerkOvergeblevenOppervlakken(RuimteConstructies, Indelingen, Dakvlakken, RuimteInfos, NieuweRuimtevlakken);

            //wijs aan alle ruimtes hun bijbehorende vlakken toe. hiermee zijn alle verbanden gelegd
            for(int i=0;i<NieuweRuimtes.Count;i++)
            {
                // RuimteInfos[i] belongs to NieuweRuimtes[i], because both are appended together
                // in GenereerRuimtesUitGrondvlakken. This loop depends on that parallel order.
                NieuweRuimtes[i].RuimtevlakIndexen.AddRange(RuimteInfos[i].GrondRuimtevlakken);
                NieuweRuimtes[i].RuimtevlakIndexen.AddRange(RuimteInfos[i].PlafondRuimtevlakken);
                NieuweRuimtes[i].RuimtevlakIndexen.AddRange(RuimteInfos[i].ZijRuimtevlakken);
                NieuweRuimtes[i].Oppervlak = RuimteInfos[i].Oppervlak;
            }
            //pas nu gaan we kijken naar de instanties.  We kijken wat oudeRuimtes gebruikt hebben en hoe de nieuwe ruimtes zich daartoe verhouden.
            //vanaf hier gaat het over InstantieId's met Guid's.
            //In iedere gevonden ruimte zijn er constructies aanwezig, maar na de aanmaak van de ruimte is het instantieId van de ruimte nog op een nieuw guid ingesteld.
            //Met maximaal MaxAantalAfwijkend mag een nieuwe ruimte en een oude ruimte afwijken in constructies die hem samenstellen/overlappen, daarom itereert onderstaande 
            //methode met oplopende MaxAantalAfwijkend totdat alles in orde is gecorrigeerd.

            VanOudeRuimtesNaarNieuweRuimtes(OudeRuimtes, OudeRuimtevlakken, NieuweRuimtes, NieuweRuimtevlakken);
            // Must run after the room matching above. The face matching compares the room
            // InstantieIds that each face touches, so those ids have to be the inherited ones by
            // then.
            VanOudeRuimtevlakkenNaarNieuweRuimtevlakken(OudeRuimtes, OudeRuimtevlakken, NieuweRuimtes, NieuweRuimtevlakken);
        }

        /// <summary>
        /// This method is used before any work is done on the construction list.
        ///  * haalt uit iedere bestaande ruimteconstructie de oppervlakken die al gevonden waren
        ///  * Eerst worden alle constructies uit de lijst van de
        ///  centrale speler verplaats naar een lijst van constructies, die door het programma verder zullen worden gebruikt.
        ///  * Iedere mogelijke binnenwand wordt vervolgens geanalyseerd of zijn vlak geheel of gedeeltelijk overlapt met andere vlakken in hetzelfde basisvlak. 
        ///  Het overlappende deel wordt van de mogelijke binnenwand afgetrokken en voor ieder overgebleven deel wordt een nieuwe constructie aangemaakt.
        ///  Dit wordt gedaan om er voor te zorgen dat er vlakken worden gegenereerd voor elk uniek oppervlak.
        /// </summary>
        /// <param name="RuimteConstructies"></param>
        /// <returns>De nieuwe lijst van ruimtegenererende constructies</returns>
        private List<DhRuimteConstructie> InitialiseerRuimteConstructies(List<DhRuimteConstructie> RuimteConstructies)
        {
            // A new list, so splitting and inserting wall pieces below never changes the caller's
            // list. The construction objects themselves are shared, and their found surfaces are
            // cleared.
            List<DhRuimteConstructie> RuimteConstructieLijst = new List<DhRuimteConstructie>(RuimteConstructies.Count);            
            for (int i = 0; i < RuimteConstructies.Count; i++)
            {
                // Clears the surfaces that an earlier run recorded. The leftover handling at the
                // end only sees the parts this run did not claim.
                RuimteConstructies[i].VerwijderGevondenOppervlakken();
            }
            RuimteConstructieLijst.AddRange(RuimteConstructies);
            
            //alle verderverwerkingen gaan uit van een lijst met unieke oppervlakken, vandaar eerst alle overlappende oppervlakken uit elkaar trekken
            for (int i = 0; i < RuimteConstructieLijst.Count;)
            {
                DhRuimteConstructie RuimteConstructie = RuimteConstructieLijst[i];
                if (RuimteConstructie.Type == DhRuimteConstructie.ConstructieType.MogelijkeBinnenwand)
                {
                    DhGeOppervlak Oppervlak = RuimteConstructie.Oppervlak.Copy() as DhGeOppervlak;
                    DhGeOppervlakken OverBlijfSels = new DhGeOppervlakken();
                    OverBlijfSels.Add(Oppervlak);
                    // Stops early once nothing is left of the wall. A wall that is fully covered
                    // by other surfaces in the same plane gives no pieces and is simply dropped.
                    for (int j = 0; j < RuimteConstructieLijst.Count && OverBlijfSels.Count > 0; j++)
                    {
                        // Works only on a copy of the tested wall and compares only surfaces on
                        // the same base plane. Pieces that were split earlier are also compared,
                        // because they are in the list at their own index.
                        if (j != i && Oppervlak.BasisVlak.Equals(RuimteConstructieLijst[j].Oppervlak.BasisVlak))
                        {
                            DhGeOppervlakken NieuweResten = new DhGeOppervlakken();
                            DhGeOppervlak NieuwMaterieEvTeter = RuimteConstructieLijst[j].Oppervlak.Copy() as DhGeOppervlak;
                            foreach(DhGeOppervlak Oppervlakje in OverBlijfSels)
                            {
                                // SnijEnSplits is called on every remaining piece before the
                                // difference is taken. The difference then works on the pieces
                                // that match.
                                Oppervlakje.SnijEnSplits(NieuwMaterieEvTeter);

                                NieuweResten.AddRange(Oppervlakje.GeefVerschil(NieuwMaterieEvTeter));
                            }
                            OverBlijfSels = NieuweResten;
                            
                        }
                    }
                    // The original entry is removed before its pieces are inserted at the same
                    // place. The list order stays stable, and the remaining loop index stays
                    // valid.
                    RuimteConstructieLijst.RemoveAt(i);

                    foreach (DhGeOppervlak Oppervlakje in OverBlijfSels)
                    {
                        // Each piece gets a copy of the original construction, so it keeps the
                        // type and InstantieId and only the surface is replaced.
                        DhRuimteConstructie NieuweMogelijkeBinnenWand = new DhRuimteConstructie(RuimteConstructie);
                        NieuweMogelijkeBinnenWand.Oppervlak = Oppervlakje;
                        RuimteConstructieLijst.Insert(i, NieuweMogelijkeBinnenWand);
                        i++;
                    }
                }
                else
                {
                    i++;
                }

            }
            return RuimteConstructieLijst;
        }

        /// <summary>
        /// Returns the indelingen sorted from the lowest to the highest ZNivo by insertion sort. On
        /// equal ZNivo a later indeling goes before the earlier one, because the scan stops on the
        /// first level that is not lower.
        /// </summary>
        public List<DhRuimteIndeling> FilterEnSorteerIndelingen(List<DhRuimteConstructie> RuimteConstructies)
        {
            List<DhRuimteIndeling> Indelingen = new List<DhRuimteIndeling>();

            for (int i = 0; i < RuimteConstructies.Count; i++)
            {
                if (RuimteConstructies[i].Type == DhRuimteConstructie.ConstructieType.Indeling)
                {
                    DhRuimteIndeling Indeling = new DhRuimteIndeling(RuimteConstructies[i]);
                    int j = 0;
                    for (; j < Indelingen.Count && Indeling.ZNivo > Indelingen[j].ZNivo; j++)
                    {
                        //we gaan hier niets doen, alleen op zoek naar j dat de juiste waarde aanneemt
                    }
                    // When j is past the end, the level is above all existing ones and is
                    // appended.
                    if (j < Indelingen.Count)
                    {
                        Indelingen.Insert(j, Indeling);
                    }
                    else
                    {
                        Indelingen.Add(Indeling);
                    }
                }
            }
            return Indelingen;
        }

        /// <summary>
        /// A raised outer wall is a Buitenwand whose lowest point is not on any indeling level. It
        /// is treated as a roof face, because it bounds a room from above or at a slant, not from
        /// the side.
        /// </summary>
        public List<DhRuimteDakvlak> FilterDakvlakken(List<DhRuimteConstructie> RuimteConstructies, List<DhRuimteIndeling> Indelingen, out double MaxHoogte)
        {
                   
            DhGeBoundingBox MaxBB = new DhGeBoundingBox();
            
            List<DhRuimteDakvlak> Dakvlakken = new List<DhRuimteDakvlak>();
            for (int i = 0; i < RuimteConstructies.Count; i++)
            {
                if (RuimteConstructies[i].Type == DhRuimteConstructie.ConstructieType.Dak)
                {
                    MaxBB.Verenig(RuimteConstructies[i].Oppervlak.BoundingBox);
                    DhRuimteDakvlak Dakvlak = new DhRuimteDakvlak(RuimteConstructies[i]);                    
                    Dakvlakken.Add(Dakvlak);
                }
                else if (RuimteConstructies[i].Type == DhRuimteConstructie.ConstructieType.Buitenwand)
                {
                    DhGeBoundingBox OppervlakBB = RuimteConstructies[i].Oppervlak.BoundingBox;
                    //deze wand moet alleen gekozen worden als de basis niet op een indelingshoogte zit, want dan is het een gewone buitenwand
                    bool OpIndelingHoogte = false;
                    foreach (DhRuimteIndeling Indeling in Indelingen)
                    {
                        // Matches a level only within the point tolerance, so a small rounding
                        // error still counts as standing on a floor.
                        OpIndelingHoogte = OpIndelingHoogte || Math.Abs(OppervlakBB.ZMin - Indeling.ZNivo) < DhGePunt.PuntTolerantie;
                    }
                    if (!OpIndelingHoogte)
                    {
                        MaxBB.Verenig(RuimteConstructies[i].Oppervlak.BoundingBox);                        
                        DhRuimteDakvlak Dakvlak = new DhRuimteDakvlak(RuimteConstructies[i]);
                        Dakvlakken.Add(Dakvlak);
                    }
                    
                }
            }
            // MaxHoogte comes only from roofs and raised outer walls. With no such faces, it is
            // whatever an empty bounding box gives.
            MaxHoogte = MaxBB.ZMax;
            return Dakvlakken;
        }
                
        private void BepaalIndelingsGrondvlakken(List<DhRuimteIndeling> Indelingen, List<DhRuimteConstructie> RuimteConstructies)
        {
            foreach (DhRuimteIndeling Indeling in Indelingen)
            {
                Indeling.BepaalGrondvlakken(RuimteConstructies);
            }
        }

        /// <summary>
        /// maakt plafondvlakjes vanuit de indelings.  Omdat iedere indeling vlakken vormt die ook bovenop een ruimtelijke laag liggen zouden
        /// ze moeten aansluiten op de grondvlakken van andere indelingen. Echter alleen de buitenranden haken aan op bestaande grondsegmenten.
        /// </summary>
        /// <param name="Indelingen"></param>
        /// <param name="Dakvlakken"></param>
        /// <param name="MaxHoogte"></param>
        /// <param name="PlafondSegmenten"></param>
        /// <returns></returns>
        private List<DhRuimtePlafondvlak> GenereerPlafondvlakkenUitGrondvlakken(List<DhRuimteIndeling> Indelingen, List<DhRuimteDakvlak> Dakvlakken,
                                                            double MaxHoogte, List<DhRuimtePlafondSegment> PlafondSegmenten, List<DhRuimtePlafondSprong> PlafondSprongen)
        {
            List<DhRuimtePlafondvlak> PlafondVlakken = new List<DhRuimtePlafondvlak>();
            // This local is not read anywhere in the method.
            DhGeLijnSegment Segment = new DhGeLijnSegment(new DhGePunt(), new DhGePunt(0,0, MaxHoogte));
            
            for (int i = 0; i < Indelingen.Count; i++)
            {
                //eerst maar eens de huidige indeling beschouwen
                //In de scans wordt uitgegaan van de onderkant, dus dan is het Indelingen[i].Basisvlak
                DhRuimteIndeling Indeling = Indelingen[i];                
                DhGeBasisVlakPlat Oppervlak = Indeling.Basisvlak;                
                for (int j = 0; j < Indeling.GrondVlakken.Count; j++)
                {
                    //Elke indeling bevat meerdere (of nul) grondvlakjes. Voor elk van deze grondvlakjes kunnen we
                    //bestaande dakvlakjes of indelingen gebruiken om plafondvlakjes aan te maken.
                    List<DhRuimtePlafondSegment> InwendigePlafondSegmenten = new List<DhRuimtePlafondSegment>();
                    DhRuimteGrondvlak GrondVlak = Indeling.GrondVlakken[j];
                    //alleen het buitenste deel van het grondvlakje wordt gebruikt om een plafond te maken.
                    for (int k = 0; k < GrondVlak.Segmenten.Count; k++)
                    {
                        // Passes the indexes i, j and k so every ceiling segment records which
                        // indeling, ground face and edge it came from. Later steps find their way
                        // back by these indexes.
                        List<DhRuimtePlafondSegment> NewWalls = GrondVlak.Segmenten[k].BepaalPlafondSegmenten(MaxHoogte, i, j, k, Indelingen, Dakvlakken, PlafondSprongen);
                        InwendigePlafondSegmenten.AddRange(NewWalls);
                        
                    }
                    
                    //in InwendigePlafondsegmenten zitten nu de inwendige plafondsegmenten, maar de buitenste segmenten zitten nog niet in het plafondvlakje
                    //hier gaan we de inwendigeplafondsegmenten koppelen aan de buitenranden. Hiervoor wordt gekeken welke 
                    PlafondSegmenten.AddRange(InwendigePlafondSegmenten);

                    //de code hierna doet in feite niet anders dan ALLE plafondvlakken genereren en per grondvlak kijken welke plafondvlakken erop zitten/erop aansluiten.
                    //De code onderstaand maakt plafondvlakken door eerder gemaakte plafondsegmenten aan elkaar te koppelen. De eerste koppeling is een kale rand, de verdere
                    //plafondsegmenten zijn de overgebleven inwendige plafondsegmenten uit het bovenstaande gedeelte.  De code maakt dus ook noodzakelijkerwijs plafondvlakken
                    //die NIET op een enkel indelingsoppervlak liggen.  
                    while (InwendigePlafondSegmenten.Count > 0)
                    {
                        // Starts a new ceiling with the first free segment and then takes every
                        // remaining segment that HoortBij accepts, in list order. Segments that do
                        // not match wait for a later ceiling in the same while loop.
                        DhRuimtePlafondvlak NieuwPlafondVlak = new DhRuimtePlafondvlak(InwendigePlafondSegmenten[0]);
                        DhGePunt PlafondEindPunt = InwendigePlafondSegmenten[0].Segment.EindPunt;
                        DhGePunt MijnBeginPunt = InwendigePlafondSegmenten[0].Segment.BeginPunt;
                        InwendigePlafondSegmenten.RemoveAt(0);//sorteer uit de lijst, aangezien je op het huidige niet hoeft te controleren
                        for (int k = 0; k < InwendigePlafondSegmenten.Count;) //maak het basisvakje van de ruimte
                        {
                            //als het nieuwe segment aansluit aan het vorige, dan voegen we het gewoon toe
                            if (NieuwPlafondVlak.HoortBij(InwendigePlafondSegmenten[k]))
                            {
                                //we moeten nu even kijken of het begin van het volgende segment op het eindpunt ligt van het huidige punt.
                                if (!PlafondEindPunt.Equals(InwendigePlafondSegmenten[k].Segment.BeginPunt))
                                {
                                    //nieuw stuk moet bij

                                    List<DhGeSegment> Wandelstuk = new List<DhGeSegment>();
                                    if (InwendigePlafondSegmenten[k].PlafondIndelingIndex >= 0)
                                    {
                                        Wandelstuk = Indelingen[InwendigePlafondSegmenten[k].PlafondIndelingIndex].WandelOverPlafond(PlafondEindPunt, InwendigePlafondSegmenten[k].Segment.BeginPunt, MijnBeginPunt, GrondVlak.Oppervlak);
                                    }
                                    else
                                    {
                                        Wandelstuk = Dakvlakken[InwendigePlafondSegmenten[k].DakvlakIndex].WandelOverPlafond(PlafondEindPunt, InwendigePlafondSegmenten[k].Segment.BeginPunt, MijnBeginPunt, GrondVlak.Oppervlak);
                                    }
                                    //stuk dat ontbreekt is gevonden
                                    NieuwPlafondVlak.Segmenten.AddRange(Wandelstuk);
                                }
                                //nu wordt het segment aan de lijst van het plafondvlak toegevoegd
                                NieuwPlafondVlak.Segmenten.Add(InwendigePlafondSegmenten[k].Segment);
                                // MijnBeginPunt holds the start of the previous piece.
                                // WandelOverPlafond gets it to tell which way along the outline to
                                // walk.
                                MijnBeginPunt = PlafondEindPunt;
                                //het eindpunt wordt nu bijgewerkt met het eindpunt van het nieuwe segment en het huidige segment wordt uit de lijst verwijderd
                                PlafondEindPunt = InwendigePlafondSegmenten[k].Segment.EindPunt;
                                InwendigePlafondSegmenten.RemoveAt(k);
                                //k wordt niet aangepast aangezien we een element weghalen en de sortering dus intact blijft.
                            }
                            else
                            {
                                k++; //huidige segment hoort niet bij het plafondvlakje, dus door naar het volgende segment.
                            }
                        }
                        
                        // Only valid ceilings mark their carrier as used and get closed. An
                        // invalid chain is thrown away, and its carrier stays free for
                        // PlaatsOngebruiktePlafonds.
                        if (NieuwPlafondVlak.IsValideOppervlak)
                        {
                            //bepaal het omhullende oppervlakje van het gerelateerde plafondvlak en kijk of er een stukje ontbreekt.  Zo ja, eerst uitbreiden
                            DhGePunt Oppervlakstart = NieuwPlafondVlak.Segmenten[0].BeginPunt;                            
                            DhGePunt Oppervlakeind = NieuwPlafondVlak.Segmenten.Last().EindPunt;
                            List<DhGeSegment> Wandelstuk = new List<DhGeSegment>();
                            if (NieuwPlafondVlak.PlafondIndelingIndex >= 0)
                            {
                                Indelingen[NieuwPlafondVlak.PlafondIndelingIndex].IsGebruiktAlsPlafond = true; //nu is dit een gebruikt plafond
                                // Closes the loop from the last end point back to the first start
                                // point. When these already match, no extra walk is needed.
                                if (!Oppervlakeind.Equals(Oppervlakstart))
                                {
                                    Wandelstuk = Indelingen[NieuwPlafondVlak.PlafondIndelingIndex].WandelOverPlafond(Oppervlakeind, Oppervlakstart, NieuwPlafondVlak.Segmenten.First().EindPunt, GrondVlak.Oppervlak);
                                }
                            }
                            else
                            {
                                Dakvlakken[NieuwPlafondVlak.DakvlakIndex].IsGebruiktAlsPlafond = true; //nu is dit een gebruikt plafond
                                if (!Oppervlakeind.Equals(Oppervlakstart))
                                {
                                    Wandelstuk = Dakvlakken[NieuwPlafondVlak.DakvlakIndex].WandelOverPlafond(Oppervlakeind, Oppervlakstart, NieuwPlafondVlak.Segmenten.First().EindPunt, GrondVlak.Oppervlak);
                                }
                            }
                            //stuk dat ontbreekt is gevonden
                            NieuwPlafondVlak.Segmenten.AddRange(Wandelstuk);
                            NieuwPlafondVlak.MaakOppervlak();
                            PlafondVlakken.Add(NieuwPlafondVlak);
                        }
                        else
                        {
                            DhGePunt Oppervlakstart = NieuwPlafondVlak.Segmenten[0].BeginPunt;
                            DhGePunt Oppervlakeind = NieuwPlafondVlak.Segmenten.Last().EindPunt;
                        }
                    }

                }
                //Hier zijn alle plafondvlakken onder op de grondoppervlakken aanwezig, samen met hun segmenten. Al die plafondsegmenten waren gekoppeld aan de inwendige rand van het grondvlakje, dit wordt nog wel gecorrigeerd
                //hieronder in GenereerZijVlakken.  Daar zal het idee komen dat iedere grondsegment(bijbehorend bij iedere plafondsegment) een zijvlak moet hebben.
            }           
            return PlafondVlakken;
        }

        /// <summary>
        /// Deze functie wordt aangeroepen om te kijken of een bepaalde indelingshoogte hoort bij een indeling.
        /// </summary>
        /// <param name="Indelingen"> een lijst van indelingen</param>
        /// <param name="z">De gezochte hoogte</param>
        /// <returns></returns>
        private bool OpIndelingHoogte(List<DhRuimteIndeling> Indelingen, double z)
        {
            foreach(DhRuimteIndeling Indeling in Indelingen)
            {
                if (Math.Abs(Indeling.ZNivo-z)<DhGePunt.PuntTolerantie)
                {
                    return true;
                }
            }
            return false;
        }

        //Voor iedere indeling worden de gedeelten voor de ruimtes bepaald.  Hierdoor is de structuur van de ruimtes bepaald maar kan de vorm niet 
        //worden bepaald, aangezien de overgebleven plafondsegmenten de perfecte omhullende oppervlakken nog moeten bepalen.
        //Per grondvlak wordt een nieuwe ruimte aangemaakt.  De ruimte is in eerste instantie een veilige constructie waar je niet direct vanuit 
        //nieuwe vlakken zou moeten maken.
        private List<DhRuimteInfo> GenereerRuimtesUitGrondvlakken(List<DhRuimteIndeling> Indelingen, List<DhRuimte> NieuweRuimtes, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            //maak nu voor ieder grondvlakje een ruimte. Ruimtes ontstaan in eerste instantie geordend op grond van indeling.
            //Dat is echter niet de eventuele indelingsvolgorde
            List<DhRuimteInfo> RuimteInfos = new List<DhRuimteInfo>();            
            for (int i = 0; i < Indelingen.Count; i++)//voor alle indelingen
            {
                for (int j = 0; j < Indelingen[i].GrondVlakken.Count; j++)//voor ieder grondvlak in een indeling
                {
                    DhRuimteGrondvlak GrondVlak = Indelingen[i].GrondVlakken[j];
                    // Ground faces with no segments get no room and keep their existing
                    // RuimteIndex. Later code tests RuimteIndex >= 0 before using it.
                    if (GrondVlak.Segmenten.Count > 0)
                    {
                        DhRuimtevlak GrondRuimteVlak = new DhRuimtevlak();
                        GrondRuimteVlak.ConstructieId = Indelingen[i].RuimteConstructie.InstantieId;
                        GrondRuimteVlak.Oppervlak = GrondVlak.Oppervlak.Copy() as DhGeOppervlak;
                        int GrondRuimtevlakIndex = NieuweRuimtevlakken.Count;
                        NieuweRuimtevlakken.Add(GrondRuimteVlak);

                        DhRuimte Ruimte = new DhRuimte();
                        int RuimteIndex = NieuweRuimtes.Count;
                        NieuweRuimtes.Add(Ruimte);
                        GrondVlak.RuimteIndex = RuimteIndex;

                        DhRuimteInfo RuimteInfo = new DhRuimteInfo();
                        RuimteInfo.GrondRuimtevlakken.Add(GrondRuimtevlakIndex);
                        RuimteInfo.Oppervlak = GrondVlak.Oppervlak;
                        RuimteInfos.Add(RuimteInfo);
                        // Marks the ground area as claimed on the indeling construction, so
                        // VerwerkOvergeblevenOppervlakken does not turn it into a ceiling again.
                        Indelingen[i].RuimteConstructie.VoegGevondenOppervlakToe(GrondVlak.Oppervlak);
                    }
                }
            }
            return RuimteInfos;
        }

        /// <summary>
        /// Het smelten van vlakken, deze functie combineert alle plafondvlakken met hun bijbehorende ruimte vlakken
        /// </summary>
        /// <param name="PlafondVlakken"></param>
        /// <param name="Indelingen"></param>
        /// <param name="Dakvlakken"></param>
        /// <param name="RuimteInfos"></param>
        /// <param name="NieuweRuimtevlakken"></param>
        private void CombineerRuimteEnPlafondVlakken(List<DhRuimtePlafondvlak> PlafondVlakken, List<DhRuimteIndeling>Indelingen, List<DhRuimteDakvlak> Dakvlakken, List<DhRuimteInfo> RuimteInfos, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            //Combineer ieder plafondvlak met het bijbehorende ruimtevlak
            for (int i = 0; i < PlafondVlakken.Count; i++)
            {
                DhRuimtePlafondvlak PlafondVlak = PlafondVlakken[i];
                // Basisvlak is used only by the branch that works on an indeling ceiling.
                DhGeOppervlak Basisvlak = PlafondVlakken[i].MaakOppervlak();

                // The ceiling belongs to the room on the ground face it was built from, not to the
                // room on the surface that carries it.
                int RuimteIndex = Indelingen[PlafondVlak.GrondIndelingIndex].GrondVlakken[PlafondVlak.GrondvlakIndex].RuimteIndex;

                if (PlafondVlak.DakvlakIndex >= 0)
                {
                    //We moeten hier een aftrekking maken van het dakvlak en het plafondvlakje. De overlappingen worden toegewezen aan deze ruimte.
                    DhGeOppervlak PlafondOppervlak = PlafondVlak.MaakOppervlak();
                    DhGeOppervlak DakOppervlak = Dakvlakken[PlafondVlak.DakvlakIndex].RuimteConstructie.Oppervlak.Copy() as DhGeOppervlak;

                    DhGeOppervlakken Overlappingen = new DhGeOppervlakken();
                    DhGeOppervlakken OverblijfSels = new DhGeOppervlakken();
                    DhGeOppervlakken Scheefjes = new DhGeOppervlakken();
                    // Only the overlap between the roof and the ceiling outline becomes a ceiling
                    // face. Leftover and skewed parts stay unclaimed here and can still be claimed
                    // by later steps.
                    DakOppervlak.Ontleed(PlafondOppervlak, Overlappingen, OverblijfSels, Scheefjes);
                    
                    for (int j = 0; j < Overlappingen.Count; j++)
                    {
                        DhRuimtevlak PlafondRuimteVlak = new DhRuimtevlak();
                        PlafondRuimteVlak.Oppervlak = Overlappingen[j];
                        PlafondRuimteVlak.ConstructieId = Dakvlakken[PlafondVlak.DakvlakIndex].RuimteConstructie.InstantieId;
                        int PlafondRuimtevlakIndex = NieuweRuimtevlakken.Count;
                        NieuweRuimtevlakken.Add(PlafondRuimteVlak);
                        RuimteInfos[RuimteIndex].PlafondRuimtevlakken.Add(PlafondRuimtevlakIndex);
                        Dakvlakken[PlafondVlak.DakvlakIndex].RuimteConstructie.VoegGevondenOppervlakToe(Overlappingen[j]);
                    }
                }
                else if (PlafondVlak.PlafondIndelingIndex >= 0)
                {
                    //de ruimte wordt nu verdeeld op de basis van indelingen
                    DhGeOppervlakken Oppervlakken = new DhGeOppervlakken();
                    Oppervlakken.Add(Basisvlak);
                    //alle indelingsruimtes worden onderzocht om te kijken of de te vullen ruimte erin zit
                    for (int j = 0; j < Indelingen[PlafondVlak.PlafondIndelingIndex].GrondVlakken.Count; j++)
                    {
                        //in iedere indeling wordt gekeken naar de grondvlakken waarin vlakken geplaatst moeten worden
                        for (int GrondRuimteIndex = Indelingen[PlafondVlak.PlafondIndelingIndex].GrondVlakken[j].RuimteIndex, m = 0; GrondRuimteIndex >= 0 && m < RuimteInfos[GrondRuimteIndex].GrondRuimtevlakken.Count; m++)
                        {
                            //id van de te verdelen vlakken wordt hier bepaald
                            int RuimteVlakIndex = RuimteInfos[GrondRuimteIndex].GrondRuimtevlakken[m];
                            //bepaal oppervlakje uit lijst
                            DhGeOppervlak GrondOppervlak = NieuweRuimtevlakken[RuimteVlakIndex].Oppervlak;

                            // Oppervlakken shrinks and grows inside this loop. Covered parts are
                            // removed with k-- and the remaining ceiling parts are appended, so
                            // they are also checked against this ground face.
                            for (int k = 0; k < Oppervlakken.Count; k++)
                            {
                                //We gaan eerst kijken of het beschouwde grondvlakje met de te vullen ruimte overlapt. Zo ja dan moet deze aangepast worden.
                                DhGeOppervlakken GrOverlapt = new DhGeOppervlakken();
                                DhGeOppervlakken GrOverblijfSels = new DhGeOppervlakken();
                                DhGeOppervlakken GrScheef = new DhGeOppervlakken();
                                // Decomposes the floor of the room above against the ceiling part.
                                // The overlap becomes one face shared as floor above and ceiling
                                // below, and the leftover stays floor only.
                                GrondOppervlak.Ontleed(Oppervlakken[k], GrOverlapt, GrOverblijfSels, GrScheef);
                                if (GrOverlapt.Count > 0)
                                {
                                    //De scheef ruimtes kunnen altijd worden toegevoegd aan die te vullen ruimte.
                                    //bovendien moeten overblijfsels worden geplaatst in de ruimtevlakjeslijst

                                    if (GrondOppervlak.Buitenkant.Count > 0)
                                    {
                                        // When the ground surface itself still has an outer edge
                                        // after the decomposition, it is kept as a leftover. The
                                        // same rule is used for the ceiling part below.
                                        GrOverblijfSels.Insert(0, GrondOppervlak);
                                    }
                                    if (Oppervlakken[k].Buitenkant.Count > 0)
                                    {
                                        GrScheef.Insert(0, Oppervlakken[k]);
                                    }

                                    // The first overlap reuses the existing ground face index, so
                                    // that face becomes floor and ceiling at once. Every further
                                    // overlap gets a new face that is registered in both rooms.
                                    NieuweRuimtevlakken[RuimteVlakIndex].Oppervlak = GrOverlapt[0];
                                    RuimteInfos[RuimteIndex].PlafondRuimtevlakken.Add(RuimteVlakIndex);
                                    for (int q = 1; q < GrOverlapt.Count; q++)
                                    {
                                        DhRuimtevlak GrOverlappingVlak = new DhRuimtevlak();
                                        GrOverlappingVlak.ConstructieId = NieuweRuimtevlakken[RuimteVlakIndex].ConstructieId;
                                        GrOverlappingVlak.Oppervlak = GrOverlapt[q];
                                        int NieuweRVI = NieuweRuimtevlakken.Count;
                                        NieuweRuimtevlakken.Add(GrOverlappingVlak);
                                        RuimteInfos[GrondRuimteIndex].GrondRuimtevlakken.Add(NieuweRVI);
                                        RuimteInfos[RuimteIndex].PlafondRuimtevlakken.Add(NieuweRVI);
                                    }
                                    //nu kan het te corrigeren vlakje verwijderd worden uit de lijst met te corrigeren vlakken en kunnen de overblijfsels worden toegevoegd aan de lijst van vlakjes
                                    Oppervlakken.RemoveAt(k);
                                    k--;
                                    Oppervlakken.AddRange(GrScheef);

                                    foreach (DhGeOppervlak Grondstuk in GrOverblijfSels)
                                    {
                                        DhRuimtevlak GrOverblijfVlak = new DhRuimtevlak();
                                        GrOverblijfVlak.ConstructieId = NieuweRuimtevlakken[RuimteVlakIndex].ConstructieId;
                                        GrOverblijfVlak.Oppervlak = Grondstuk;
                                        int NieuweRVI = NieuweRuimtevlakken.Count;
                                        NieuweRuimtevlakken.Add(GrOverblijfVlak);
                                        RuimteInfos[GrondRuimteIndex].GrondRuimtevlakken.Add(NieuweRVI);
                                    }                                    
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// In deze functie wordt de ruimte voorbereid op het toevoegen van zijvlakken.  
        /// Ieder segment in ieder grondvlakje bestaat als een wand omdat dat verhoogd overzicht geeft op het model. 
        /// PlafondSegmenten bevat alle plafondsegmenten die samenhangen met plafondvlakken en zich op en zijde bevinden  die geen einde maken van een ruimte. Dit wil derhalve zeggen dat dit altijd dezelfde automatisch gegenereerde
        /// ruimtevlakken zijn. Dit gedeelte is bedoeld om de zijruimtevlakken zo toe te voegen aan de al bestaande ruimtevlakken.
        /// </summary>
        /// <param name="Indelingen"></param>
        /// <param name="PlafondSegmenten"></param>
        /// <param name="RuimteInfos"></param>
        private void GenereerZijvlakken(List<DhRuimteIndeling> Indelingen, List<DhRuimtePlafondSegment> PlafondSegmenten, List<DhRuimteConstructie> RuimteConstructies, List<DhRuimteInfo> RuimteInfos, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            //Er wordt voor ieder buitensegment met een doorgaande constructie een zijvlakje gemaakt.  Hiervoor wordt het buitensegment getrokken
            //vanaf de eerste plafondbeginhoogte tot de eerste plafondeindhoogte op het segment.  Vervolgens wordt na ieder overschot(overganshoek)
            //aan overgangshoogtes een kort zijvlakje gemaakt (met overschot bedoel ik dat het plafondsegment niet de eerste is van het grondsegment)

            int SegmentIndex = 0;
            for (int i = 0; i < Indelingen.Count; i++)
            {
                DhRuimteIndeling Indeling = Indelingen[i];
                for (int j = 0; j < Indeling.GrondVlakken.Count; j++)
                {
                    DhRuimteGrondvlak GrondVlak = Indeling.GrondVlakken[j];
                    for (int k = 0; k < GrondVlak.Segmenten.Count; k++)
                    {
                        DhRuimteGrondSegment GrondSegment = GrondVlak.Segmenten[k];
                        DhGePolygoon MuurPoly = new DhGePolygoon();
                        // Takes all ceiling pieces that belong to this ground segment. When a
                        // segment has none, MuurPoly stays empty and the wall is shaped only by
                        // the closing lines below.
                        while (SegmentIndex < PlafondSegmenten.Count && PlafondSegmenten[SegmentIndex].GrondIndelingIndex == i && PlafondSegmenten[SegmentIndex].GrondVlakIndex == j && PlafondSegmenten[SegmentIndex].SegmentIndex == k)
                        {
                            if (MuurPoly.Count == 0 && !PlafondSegmenten[SegmentIndex].Segment.BeginPunt.Equals(GrondSegment.Segment.BeginPunt))
                            {
                                //de eerste plafondsegmenthoek sluit niet aan op de startlocatie van het grondsegment, dus eerst een verbindingslijn
                                MuurPoly.Add(new DhGeLijnSegment(GrondSegment.Segment.BeginPunt, PlafondSegmenten[SegmentIndex].Segment.BeginPunt));
                            }
                            // Adds a connecting line wherever two ceiling pieces do not meet.
                            // Without it the polygon would have gaps.
                            if (MuurPoly.Count > 0 && !MuurPoly.GeefEindPunt().Equals(PlafondSegmenten[SegmentIndex].Segment.BeginPunt))
                            {
                                MuurPoly.AddLijn(PlafondSegmenten[SegmentIndex].Segment.BeginPunt);
                            }
                            MuurPoly.Add(PlafondSegmenten[SegmentIndex].Segment);
                            SegmentIndex++;
                        }
                        // Segments that already point to existing faces pass those faces on
                        // directly, and no new side face is built.
                        if (GrondSegment.VerwijzendeRuimtevlakIndexen.Count > 0)//dit is onderdeel van een zijde
                        {
                            RuimteInfos[GrondVlak.RuimteIndex].ZijRuimtevlakken.AddRange(GrondSegment.VerwijzendeRuimtevlakIndexen);
                        }
                        else
                        {
                            //nu gaan we verifieren of het achterste stukje inderdaad in de ruimte ligt, er kunnen ook andere scenarios zijn, in dit geval een Scheve Buitenmuur
                            if (!MuurPoly.GeefEindPunt().Equals(GrondSegment.Segment.EindPunt))
                            {
                                MuurPoly.AddLijn(GrondSegment.Segment.EindPunt);
                            }
                            //het sluitstuk is het omgedraaide grondsegment, zodat de polygoon gesloten wordt.
                            DhGeSegment Sluitstuk = GrondSegment.Segment.Copy() as DhGeSegment;
                            Sluitstuk.DraaiOm();
                            MuurPoly.Add(Sluitstuk);
                            //de bouwblokken van de binnenruimte zijn nu gereed, het is nu de vraag of hier complete themaconstructies tussen moeten komen
                            //This is handled in the CombineerZijVlakkenEnConstructies 
                            if (MuurPoly.Oppervlakte() > DhGePunt.PuntTolerantie)
                            {
                                CombineerZijvlakkenEnConstructies(new DhGeOppervlak(MuurPoly), GrondVlak, GrondSegment, RuimteConstructies, RuimteInfos, NieuweRuimtevlakken);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deze functie verdeelt een zijvlak van de ruimte over de wandconstructies die in hetzelfde basisvlak liggen.
        /// </summary>
        /// <param name="ZijOppervlak"> het zij oppervlak van de ruimte</param>
        /// <param name="RuimteGrondvlak">het grond oppervlak van de ruimte</param>
        /// <param name="GrondSegment"></param>
        /// <param name="RuimteConstructies"></param>
        /// <param name="RuimteInfos"></param>
        private void CombineerZijvlakkenEnConstructies(DhGeOppervlak ZijOppervlak, DhRuimteGrondvlak RuimteGrondvlak, DhRuimteGrondSegment GrondSegment, List<DhRuimteConstructie> RuimteConstructies, List<DhRuimteInfo> RuimteInfos, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            // Overweging holds the parts of the side face that no wall has claimed yet. Each
            // overlap with a wall on the same base plane is split off and becomes a face of that
            // wall.
            DhGeOppervlakken Overweging = new DhGeOppervlakken();
            Overweging.Add(ZijOppervlak);            
            foreach (DhRuimteConstructie RuimteConstructie in RuimteConstructies)
            {
                    if(RuimteConstructie.IsWand && RuimteConstructie.Oppervlak.BasisVlak.Equals(ZijOppervlak.BasisVlak))
                    {   //bepaal of er overlap is tussen de groep en het zijvlak.
                        DhGeOppervlak CogO = RuimteConstructie.Oppervlak.Copy() as DhGeOppervlak;

                        
                        for (int i = 0; i < Overweging.Count; i++)
                        {
                            DhGeOppervlak te_overw = Overweging[i];

                            DhGeOppervlakken Overlappingen = new DhGeOppervlakken();
                            DhGeOppervlakken OverBlijfSels = new DhGeOppervlakken();
                            DhGeOppervlakken Scheefjes = new DhGeOppervlakken();
                            te_overw.Ontleed(CogO, Overlappingen, OverBlijfSels, Scheefjes);

                            if (Overlappingen.Count > 0)
                            {
                                if (te_overw.Buitenkant.Count > 0)
                                {
                                    OverBlijfSels.Insert(0, te_overw);
                                }

                                for (int j = 0; j < Overlappingen.Count; j++)
                                {
                                    //make vlak
                                    DhRuimtevlak CogRuimteVlak = new DhRuimtevlak();
                                    CogRuimteVlak.ConstructieId = RuimteConstructie.InstantieId;
                                    CogRuimteVlak.Oppervlak = Overlappingen[j];
                                    int RuimtevlakIndex = NieuweRuimtevlakken.Count;
                                    NieuweRuimtevlakken.Add(CogRuimteVlak);
                                    GrondSegment.RuimtevlakIndexen.Add(RuimtevlakIndex);
                                    if (RuimteGrondvlak.RuimteIndex >= 0)
                                    {
                                        RuimteInfos[RuimteGrondvlak.RuimteIndex].ZijRuimtevlakken.Add(RuimtevlakIndex);
                                    }
                                    RuimteConstructie.VoegGevondenOppervlakToe(CogRuimteVlak.Oppervlak);
                                }
                                Overweging.RemoveAt(i);
                                // Removing the current item and appending the leftovers means
                                // index i must be visited again. The new pieces are still checked
                                // against the same construction.
                                i--; //we moeten de i verlagen, zodat het ruimtessegment in de CogGroep niet wordt overgeslagen in de for-loop.
                                Overweging.AddRange(OverBlijfSels);
                            }
                        }
                    }
            }
            // Unclaimed parts only raise an error when the segment has its own construction. Edges
            // with no construction may leave open wall pieces.
            if (Overweging.Count > 0 && GrondSegment.RuimteConstructie != null)//in dit geval komt het stuk geheel niet overeen met de beschikbare binnenwand-thema-constructie
            {
                throw new DhException("Tjeempie, een stuk van het zijoppervlak van een ruimte ligt op geen enkele constructie...");
            }
        }

        /// <summary>
        /// Deze functie is bedoelt om eerder gevormde ruimtes te laten aansluiten op de eerder gedefinieerde ruimtes.
        /// eerste stap bestaat uit het combineren van ruimtes met dezelfde constructies.
        /// </summary>
        /// <param name="OudeRuimtes"></param>
        /// <param name="OudeRuimtevlakken"></param>
        /// <param name="NieuweRuimtes"></param>
        /// <param name="NieuweRuimtevlakken"></param>
        private void VanOudeRuimtesNaarNieuweRuimtes(List<DhRuimte> OudeRuimtes, List<DhRuimtevlak> OudeRuimtevlakken, List<DhRuimte> NieuweRuimtes, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            List<DhRuimteConstructieInstanties> OudeInstanties = VerzamelRuimteConstructies(OudeRuimtes, OudeRuimtevlakken);
            List<DhRuimteConstructieInstanties> NieuweInstanties = VerzamelRuimteConstructies(NieuweRuimtes, NieuweRuimtevlakken);
            int MaxAantalAfwijkend = 0;

            // Allows a growing number of differing constructions each round: 0 first, then 1, and
            // so on. The closest matches claim an old id before weaker ones. The loop stops once
            // either side runs out.
            while (NieuweInstanties.Count > 0 && OudeInstanties.Count > 0)
            {
                //nu hebben we de ruimtes verzameld met alle daaraan gerelateerde constructies.
                //Binnen een onderdeel trekken we ieder voorkomen van een constructie equivalent na.
                for (int i = 0; i < NieuweInstanties.Count;)
                {
                    // The first old room within the limit wins, so when several are equally close,
                    // the result depends on list order.
                    int EersteGoedeInstantie = GeefEersteGoedeRuimte(NieuweInstanties[i], MaxAantalAfwijkend, OudeInstanties);
                    if (EersteGoedeInstantie >= 0)
                    {
                        //De huidige ruimte is de eerste ruimte die binnen het bereik valt, nu kunnen we aan de nieuwe ruimte het instantieId van de oude ruimte toekennen en de betreffende oorspronkelijke ruimte
                        //eruit slopen. Beiden worden uit de lijst verwijderd
                        NieuweRuimtes[NieuweInstanties[i].RuimteIndex].InstantieId = OudeRuimtes[OudeInstanties[EersteGoedeInstantie].RuimteIndex].InstantieId;
                        // The item at i is removed and i is not raised, so the next new room moves
                        // into position i.
                        NieuweInstanties.RemoveAt(i);
                        OudeInstanties.RemoveAt(EersteGoedeInstantie);
                    }
                    else
                    {
                        //de iterator moet alleen opgehoogd worden als er geen constructie-overeenkomst is gevonden
                        i++;
                    }
                }
                //in een volgende iteratiestap zal de maximale afstand worden verhoogd.
                MaxAantalAfwijkend++;
            }
        }

        /// <summary>
        /// Collects, per room, the distinct construction ids of its faces. RuimteIndex keeps the
        /// room's position because the result list is shortened later.
        /// </summary>
        private List<DhRuimteConstructieInstanties> VerzamelRuimteConstructies(List<DhRuimte> Ruimtes, List<DhRuimtevlak> Ruimtevlakken)
        {
            List<DhRuimteConstructieInstanties> OudeInstanties = new List<DhRuimteConstructieInstanties>();

            for (int i = 0; i < Ruimtes.Count; i++)
            {
                //een nieuwe verzamelplaats voor alle ruimte-constructies wordt gedefinieerd
                DhRuimteConstructieInstanties Instanties = new DhRuimteConstructieInstanties();
                Instanties.RuimteIndex = i;
                
                foreach (int VlakId in Ruimtes[i].RuimtevlakIndexen)
                {
                    //enkel niet bestane guids kunnen worden toegevoegd.
                    if (!Instanties.InstantieIds.Contains(Ruimtevlakken[VlakId].ConstructieId))
                    {
                        Instanties.InstantieIds.Add(Ruimtevlakken[VlakId].ConstructieId);
                    }
                }

                OudeInstanties.Add(Instanties);
            }
            return OudeInstanties;
        }

        int GeefEersteGoedeRuimte(DhRuimteConstructieInstanties RuimteConstructieInstanties, int MaxAantalAfwijkend, List<DhRuimteConstructieInstanties> Kandidaten)
        {
            for (int i = 0; i < Kandidaten.Count; i++)
            {
                if (GeefAfstand(RuimteConstructieInstanties.InstantieIds, Kandidaten[i].InstantieIds) <= MaxAantalAfwijkend)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Counts the ids of Ene missing from Andere in both directions, computing the reverse
        /// count from the sizes. This holds because both lists have no duplicates. Example: Ene
        /// {a,b,c}, Andere {b,c,d,e}. Then AfstandHeen is 1, AfstandTerug is 4-3+1 = 2, and the
        /// distance is 3.
        /// </summary>
        private int GeefAfstand(DhBasisGuidLijst Ene, DhBasisGuidLijst Andere)
        {
            int AfstandHeen = 0;
            foreach (Guid Id in Ene)
            {
                if (!Andere.Contains(Id))
                {
                    AfstandHeen++;
                }
            }
            int AfstandTerug = Andere.Count - Ene.Count + AfstandHeen;
            return AfstandHeen + AfstandTerug;
        }


        /// <summary>
        /// In deze functie wordt gekeken naar alle ruimtevlak-ruimte verenigingen tussen oude ruimtes, wanneer zo'n verbinding wordt gevonden
        /// wordt gekeken in OudeRuimtes welke andere InstantieId's er zijn (ruimte 1 is van oud type en ruimte 2 is van nieuw type indien mogelijk)
        /// van deze guids worden er echtere twee gevonden die visavis aan elkaar liggen.
        /// </summary>
        /// <param name="OudeRuimtes"></param>
        /// <param name="OudeRuimtevlakken"></param>
        /// <param name="NieuweRuimtes"></param>
        /// <param name="NieuweRuimtevlakken"></param>
        private void VanOudeRuimtevlakkenNaarNieuweRuimtevlakken(List<DhRuimte> OudeRuimtes, List<DhRuimtevlak> OudeRuimtevlakken, List<DhRuimte> NieuweRuimtes, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            List<DhRuimtevlakRuimtes> OudeRuimtevlakRuimteSets = VerzamelRuimtevlakRuimtes(OudeRuimtes, OudeRuimtevlakken);
            List<DhRuimtevlakRuimtes> NieuweRuimtevlakRuimteSets = VerzamelRuimtevlakRuimtes(NieuweRuimtes, NieuweRuimtevlakken);

            // A face inherits an old id only when both rooms on either side have the same ids as
            // before, in either order, and the construction also matches. Each old face can be
            // used only once.
            foreach (DhRuimtevlakRuimtes NieuweRuimtevlakRuimteSet in NieuweRuimtevlakRuimteSets)
            {
                //dit ruimte vlak verwijst naar twee ruimtes, we nemen aan dat dit altijd 2 moet zijn
                //nu gaan we kijken naar de oude ruimte vlakken
                bool VlakGevonden = false;
                for (int i = 0; i < OudeRuimtevlakRuimteSets.Count && !VlakGevonden; i++)
                {
                    //dit is nu de oude ruimtesetje, nu kunnen oude en nieuwe set met elkaar vergeleken worden
                    //dit kan door te kijken of van twee kruiselings aan elkaar grenzende instanties
                    if (NieuweRuimtevlakRuimteSet.InstantieId1.Equals(OudeRuimtevlakRuimteSets[i].InstantieId1) || NieuweRuimtevlakRuimteSet.InstantieId1.Equals(OudeRuimtevlakRuimteSets[i].InstantieId2))
                    {
                        if (NieuweRuimtevlakRuimteSet.InstantieId2.Equals(OudeRuimtevlakRuimteSets[i].InstantieId1) || NieuweRuimtevlakRuimteSet.InstantieId2.Equals(OudeRuimtevlakRuimteSets[i].InstantieId2))
                        {
                            if (NieuweRuimtevlakken[NieuweRuimtevlakRuimteSet.RuimtevlakIndex].ConstructieId.Equals(OudeRuimtevlakken[OudeRuimtevlakRuimteSets[i].RuimtevlakIndex].ConstructieId))
                            {
                                NieuweRuimtevlakken[NieuweRuimtevlakRuimteSet.RuimtevlakIndex].InstantieId = OudeRuimtevlakken[OudeRuimtevlakRuimteSets[i].RuimtevlakIndex].InstantieId;
                                // Removing the item ends the loop at once through VlakGevonden, so
                                // the shifted index is never read.
                                OudeRuimtevlakRuimteSets.RemoveAt(i);

                                //als het vlak ook nog de juiste constructieId heeft dan wordt de InstantieId overgenomen.
                                VlakGevonden = true;                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives one entry per face, in the same order as the face list. Up to two rooms are
        /// recorded per face. A face in one room keeps Guid.Empty as its second id.
        /// </summary>
        private List<DhRuimtevlakRuimtes> VerzamelRuimtevlakRuimtes(List<DhRuimte> Ruimtes, List<DhRuimtevlak> Ruimtevlakken)
        {
            List<DhRuimtevlakRuimtes> RuimtevlakRuimteSets = new List<DhRuimtevlakRuimtes>();

            for (int i = 0; i < Ruimtevlakken.Count; i++)
            {
                DhRuimtevlakRuimtes RuimtevlakRuimteSet = new DhRuimtevlakRuimtes();
                RuimtevlakRuimteSet.RuimtevlakIndex = i;
                RuimtevlakRuimteSets.Add(RuimtevlakRuimteSet);
            }

            foreach (DhRuimte Ruimte in Ruimtes)
            {
                foreach (int Ruimtevlak in Ruimte.RuimtevlakIndexen)
                {
                    if (RuimtevlakRuimteSets[Ruimtevlak].InstantieId1 == Guid.Empty)
                    {
                        RuimtevlakRuimteSets[Ruimtevlak].InstantieId1 = Ruimte.InstantieId;
                    }
                    else if (RuimtevlakRuimteSets[Ruimtevlak].InstantieId2 == Guid.Empty)
                    {
                        RuimtevlakRuimteSets[Ruimtevlak].InstantieId2 = Ruimte.InstantieId;
                    }
                    else
                    {
                        // A face may border at most two rooms. A third link is treated as an
                        // error.
                        throw new DhException("Een ruimtevlak zit in drie ruimtes in de ruimtegenerator");
                    }
                }
            }
            return RuimtevlakRuimteSets;
        }


        /// <summary>
        /// In deze methode wordt gekeken naar alle overgebleven plafondvlakjes die niet bij een grondvlak hoeven te liggen van de indelingen,
        /// oftewel als we het plafond onderop ons hoofd bouwen, zullen er nog plafondvlakjes over zijn die een gat bedelven.
        /// Deze kunnen alsnog bij een ruimte worden gezet (of in feite bij een grondoppervlak van deze ruimte)
        /// </summary>
        /// <param name="Indelingen"></param>
        /// <param name="Dakvlakken"></param>
        /// <param name="RuimteInfos"></param>
        /// <param name="NieuweRuimtevlakken"></param>
        private void PlaatsOngebruiktePlafonds(List<DhRuimteIndeling> Indelingen, List<DhRuimteDakvlak> Dakvlakken, List<DhRuimteInfo> RuimteInfos, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            // The lowest indeling cannot be a ceiling over another indeling, so i starts at 1.
            // Each unused indeling is projected downward, closest level first, and goes to the
            // first room it covers.
            for (int i = 1; i < Indelingen.Count; i++)
            {
                DhRuimteIndeling Indeling = Indelingen[i];
                if (!Indeling.IsGebruiktAlsPlafond)
                {
                    int j;
                    for (j = i - 1; j >= 0; j--)
                    {
                        DhRuimteIndeling TeVergelijkenIndeling = Indelingen[j];
                        int VergelijkIndex = TeVergelijkenIndeling.ProjecteerPlafond(Indeling.RuimteConstructie.Oppervlak);
                        if (VergelijkIndex >= 0)
                        {
                            DhRuimtevlak NieuwRuimtevlak = new DhRuimtevlak();                            
                            NieuwRuimtevlak.Oppervlak = Indeling.RuimteConstructie.Oppervlak.Copy() as DhGeOppervlak;
                            NieuwRuimtevlak.ConstructieId = Indeling.RuimteConstructie.InstantieId;
                            int RuimtevlakIndex = NieuweRuimtevlakken.Count;
                            NieuweRuimtevlakken.Add(NieuwRuimtevlak);
                            RuimteInfos[TeVergelijkenIndeling.GrondVlakken[VergelijkIndex].RuimteIndex].PlafondRuimtevlakken.Add(RuimtevlakIndex);
                            Indeling.RuimteConstructie.VoegGevondenOppervlakToe(NieuwRuimtevlak.Oppervlak);
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < Dakvlakken.Count; i++)
            {
                DhRuimteDakvlak Dakvlak = Dakvlakken[i];
                if (!Dakvlak.IsGebruiktAlsPlafond)
                {
                    int j;
                    // Unused roof faces are tried from the highest indeling downward, so each goes
                    // to the closest floor beneath it.
                    for (j = Indelingen.Count - 1; j >= 0; j--)
                    {
                        DhRuimteIndeling TeVergelijkenIndeling = Indelingen[j];
                        int VergelijkIndex = TeVergelijkenIndeling.ProjecteerPlafond(Dakvlak.RuimteConstructie.Oppervlak);
                        if (VergelijkIndex >= 0)
                        {
                            DhRuimtevlak NieuwRuimtevlak = new DhRuimtevlak();
                            NieuwRuimtevlak.Oppervlak = Dakvlak.RuimteConstructie.Oppervlak.Copy() as DhGeOppervlak;
                            NieuwRuimtevlak.ConstructieId = Dakvlak.RuimteConstructie.InstantieId;
                            int RuimtevlakIndex = NieuweRuimtevlakken.Count;
                            NieuweRuimtevlakken.Add(NieuwRuimtevlak);
                            RuimteInfos[TeVergelijkenIndeling.GrondVlakken[VergelijkIndex].RuimteIndex].PlafondRuimtevlakken.Add(RuimtevlakIndex);
                            Dakvlak.RuimteConstructie.VoegGevondenOppervlakToe(NieuwRuimtevlak.Oppervlak);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deze methode haalt de inwendige binnenwanden uit de grondvlakken van alle indelingen en bepaalt voor iedere binnenwand de bijbehorende plafondsegmenten.
        /// </summary>
        /// <param name="Indelingen"></param>
        /// <param name="Dakvlakken"></param>
        /// <param name="MaxHoogte"></param>
        /// <param name="PlafondSegmenten"></param>
        /// <param name="PlafondSprongen"></param>
        /// <returns></returns>
        private List<DhRuimteGrondSegment> DetecteerInwendigeBinnenwanden(List<DhRuimteIndeling> Indelingen, List<DhRuimteDakvlak> Dakvlakken, double MaxHoogte, List<DhRuimtePlafondSegment> PlafondSegmenten, List<DhRuimtePlafondSprong> PlafondSprongen)
        {
            List<DhRuimteGrondSegment> AlleBinnenwanden = new List<DhRuimteGrondSegment>();
            for (int i = 0; i < Indelingen.Count; i++)//voor alle indelingen
            {
                for (int j = 0; j < Indelingen[i].GrondVlakken.Count; j++)//voor ieder grondvlak in een indeling
                {
                    List<DhRuimteGrondSegment> Binnenwanden = Indelingen[i].GrondVlakken[j].VerwijderInwendigeBinnenwanden();
                    for (int k = 0; k < Binnenwanden.Count; k++)
                    {
                        // The segment index is counted across all inner walls, not per ground
                        // face. PlaatsInwendigeBinnenwanden matches ceiling pieces to walls by
                        // that global index.
                        List<DhRuimtePlafondSegment> NewWalls = Binnenwanden[k].BepaalPlafondSegmenten(MaxHoogte, i, j, k + AlleBinnenwanden.Count, Indelingen, Dakvlakken, PlafondSprongen);
                        PlafondSegmenten.AddRange(NewWalls);
                    }
                    AlleBinnenwanden.AddRange(Binnenwanden);
                }
            }
            return AlleBinnenwanden;
        }

        private void PlaatsInwendigeBinnenwanden(List<DhRuimteGrondSegment> InwendigeBinnenwanden, List<DhRuimteIndeling> Indelingen, List<DhRuimtePlafondSegment> PlafondSegmenten, List<DhRuimteConstructie> RuimteConstructies, List<DhRuimteInfo> RuimteInfos, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            int SegmentIndex = 0;
            for (int i = 0; i < InwendigeBinnenwanden.Count; i++)
            {
                DhRuimteGrondSegment GrondSegment = InwendigeBinnenwanden[i];
                    DhGePolygoon MuurPoly = new DhGePolygoon();
                // A wall without ceiling pieces gets no side face. The ground face is taken from
                // the first ceiling piece of this wall.
                if (SegmentIndex >= PlafondSegmenten.Count || PlafondSegmenten[SegmentIndex].SegmentIndex != i)
                {
                    continue;
                }
                DhRuimtePlafondSegment PlafondSegment = PlafondSegmenten[SegmentIndex];
                DhRuimteGrondvlak GrondVlak = Indelingen[PlafondSegment.GrondIndelingIndex].GrondVlakken[PlafondSegment.GrondVlakIndex];
                while (SegmentIndex < PlafondSegmenten.Count && PlafondSegmenten[SegmentIndex].SegmentIndex == i)
                {
                    if (MuurPoly.Count == 0 && !PlafondSegmenten[SegmentIndex].Segment.BeginPunt.Equals(GrondSegment.Segment.BeginPunt))
                    {
                        //de eerste plafondsegmenthoek sluit niet aan op de startlocatie van het grondsegment, dus eerst een verbindingslijn
                        MuurPoly.Add(new DhGeLijnSegment(GrondSegment.Segment.BeginPunt, PlafondSegmenten[SegmentIndex].Segment.BeginPunt));
                    }
                    if (MuurPoly.Count > 0 && !MuurPoly.GeefEindPunt().Equals(PlafondSegmenten[SegmentIndex].Segment.BeginPunt))
                    {
                        MuurPoly.AddLijn(PlafondSegmenten[SegmentIndex].Segment.BeginPunt);
                    }
                    MuurPoly.Add(PlafondSegmenten[SegmentIndex].Segment);
                    SegmentIndex++;
                }

                //nu gaan we verifieren of het achterste stukje inderdaad in de ruimte ligt, er kunnen ook andere scenarios zijn, in dit geval een Scheve Buitenmuur
                if (!MuurPoly.GeefEindPunt().Equals(GrondSegment.Segment.EindPunt))
                {
                    MuurPoly.AddLijn(GrondSegment.Segment.EindPunt);
                }
                //het sluitstuk is het omgedraaide grondsegment, zodat de polygoon gesloten wordt.
                DhGeSegment Sluitstuk = GrondSegment.Segment.Copy() as DhGeSegment;
                Sluitstuk.DraaiOm();
                MuurPoly.Add(Sluitstuk);
                //de bouwblokken van de binnenruimte zijn nu gereed, het is nu de vraag of hier complete themaconstructies tussen moeten komen
                //This is handled in the CombineerZijVlakkenEnConstructies 
                if (MuurPoly.Oppervlakte() > DhGePunt.PuntTolerantie)
                {
                    CombineerZijvlakkenEnConstructies(new DhGeOppervlak(MuurPoly), GrondVlak, GrondSegment, RuimteConstructies, RuimteInfos, NieuweRuimtevlakken);
                }
            }
        }

        private void VerwerkOvergeblevenOppervlakken(List<DhRuimteConstructie> RuimteConstructies, List<DhRuimteIndeling> Indelingen, List<DhRuimteDakvlak> Dakvlakken, List<DhRuimteInfo> RuimteInfos, List<DhRuimtevlak> NieuweRuimtevlakken)
        {
            //maak van de overgebleven oppervlakken plafonds en plaats deze in de juiste indeling.            
            foreach (DhRuimteConstructie RuimteConstructie in RuimteConstructies)
            {
                foreach (DhGeOppervlak Oppervlak in RuimteConstructie.GeefOverblijfsels())
                {
                    DhGeBoundingBox BB = Oppervlak.BoundingBox;
                    // Each unclaimed surface is tried from the top indeling down. It only goes to
                    // levels that it rises above by at least the point tolerance.
                    int IndelingIndex = Indelingen.Count - 1;
                    while (IndelingIndex >= 0)
                    {
                        DhRuimteIndeling Indeling = Indelingen[IndelingIndex];
                        if (BB.ZMax >= Indeling.ZNivo + DhGePunt.PuntTolerantie)//Oppervlak kan debet staan aan de indeling
                        {
                            int GrondVlakIndex = Indeling.ProjecteerPlafond(Oppervlak);
                            if (GrondVlakIndex >= 0)
                            {
                                DhRuimtevlak NieuwRuimtevlak = new DhRuimtevlak();
                                NieuwRuimtevlak.Oppervlak = Oppervlak;
                                NieuwRuimtevlak.ConstructieId = RuimteConstructie.InstantieId;
                                int RuimtevlakIndex = NieuweRuimtevlakken.Count;
                                NieuweRuimtevlakken.Add(NieuwRuimtevlak);
                                RuimteInfos[Indeling.GrondVlakken[GrondVlakIndex].RuimteIndex].PlafondRuimtevlakken.Add(RuimtevlakIndex);
                                break;
                            }
                        }
                        IndelingIndex--;
                    }
                }
                // Clears the recorded surfaces at the end, so the next run starts with every
                // construction unclaimed.
                RuimteConstructie.VerwijderGevondenOppervlakken();
            }
        }
    }
}
