using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DhObject;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Command;
using System.Text;
using System.Windows;
using OpbouwKoppeling = JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppeling;

namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// ViewModel van de wizard bouwobject splitsen.
    /// </summary>
    public class SplitsBouwObjectWizardViewModel : DialoogViewModel
    {
        /// <summary>
        /// Het bouwobject dat gesplitst moet worden.
        /// </summary>
        private BouwObject m_BouwOject;

        /// <summary>
        /// Lijst van kenmerken.
        /// </summary>
        private List<SplitsBouwObjectKenmerkViewModel> m_Kenmerken = new List<SplitsBouwObjectKenmerkViewModel>();

        /// <summary>
        /// Private constructor.
        /// </summary>
        private SplitsBouwObjectWizardViewModel()
        {
        }

        /// <summary>
        /// Selectie gewijzigd. Kijk of ok enabled moet worden.
        /// </summary>
        private void SelectieGewijzigd()
        {
            // The three flags are recomputed from scratch on every selection change, so nothing
            // carries over from an earlier pass.
            bool kopieableOfVerplaatst = false;
            bool verplaatst = false;
            bool alleGekozen = true;

            foreach (SplitsBouwObjectKenmerkViewModel vm in m_Kenmerken)
            {
                // An unchosen characteristic clears both action flags. A characteristic later in
                // the list can set them again, so only alleGekozen reliably records the gap.
                if (vm.GekozenMogelijkheid == null)
                {
                    kopieableOfVerplaatst = false;
                    verplaatst = false;
                    alleGekozen = false;
                }
                else
                {
                    switch (vm.GekozenMogelijkheid.Actie)
                    {
                        case SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.LaatStaan:
                            {
                                // Leaving a characteristic in place also counts toward the old
                                // object, which must keep at least one characteristic.
                                kopieableOfVerplaatst = true;
                                break;
                            }

                        case SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Verplaats:
                            {
                                verplaatst = true;
                                break;
                            }

                        case SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Kopieer:
                            {
                                // Copying puts the characteristic on both objects, so it satisfies
                                // both conditions for OK at once.
                                kopieableOfVerplaatst = true;
                                verplaatst = true;
                                break;
                            }
                    }
                }
            }

            // The warnings depend on which characteristics are set to copy, so they are rebuilt
            // here as well as when a structure checkbox changes.
            KopieerSelectieGewijzigd();

            // IsKopieActief is not defined on this class. The name is raised here so bindings that
            // use it re-evaluate.
            RaisePropertyChanged("IsKopieActief");

            // De ok knop is alleen ok als er geen niet gekozen dingen zijn en er een verplaatst kenmerk is
            KanOk = kopieableOfVerplaatst && verplaatst && alleGekozen;
        }

        /// <summary>
        /// De kopieer selectie is gewijzigd.
        /// Kijk of er een waarschuwing getoond moet worden bij bouwobject 1-op-1 met kopierelaties.
        /// </summary>
        public void KopieerSelectieGewijzigd()
        {
            // Alles reset
            Waarschuwingen.Clear();
            // The property has no change notification of its own. The single RaisePropertyChanged
            // at the end covers both this reset and any later set to true.
            ToonWaarschuwingen = false;

            // Kijk bij alle relaties
            foreach (OpbouwReferentie relatie in OpbouwRelatiesLijst)
            {
                // Als het een niet default relatie betreft
                if (!relatie.IsDefaultRelatie())
                {
                    // Zoek op kenmerken die gekopieerd moeten worden voor deze relatie
                    var kopier = m_Kenmerken.Where(f => f.GekozenMogelijkheid != null && f.GekozenMogelijkheid.Actie == SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Kopieer && f.RelatieGekozen(relatie));

                    // Als er kenmerken zijn die gekopieerd moeten worden en het bouwobject precies bij 1 bouwobject hoort
                    // Dan moet de relatie naar 1 bouwobject default gezet worden
                    if (kopier.Count() > 0 && relatie.Precies1EboOpbouw())
                    {
                        var kopierNaam = kopier.Select(k => k.Naam);
                        var kopierNamenGeconcat = String.Join(" ", kopierNaam);

                        // Waarschuwing
                        Waarschuwingen.Add("Let op: Voor de volgende relatie moet de default gezet worden: " + relatie.Naam + " (fout bij kopieren van kenmerk " + kopierNamenGeconcat + ")");
                        ToonWaarschuwingen = true;
                    }
                }
            }

            RaisePropertyChanged("ToonWaarschuwingen");
        }

        /// <summary>
        /// Maak het wizard vm.
        /// </summary>
        /// <param name="bouwobject">Het bouwobject dat gesplitst moet worden.</param>
        /// <returns>Het vm.</returns>
        public static SplitsBouwObjectWizardViewModel Maak(BouwObject bouwobject)
        {
            SplitsBouwObjectWizardViewModel vm = new SplitsBouwObjectWizardViewModel();

            // Both lookups run before any view model state exists. Their results decide which
            // structure relations the user is offered.
            List<Item> opbouwItemsBouwObject = BouwObjectDiensten.GeefItemsOpbouwNaarBouwObject(bouwobject);
            List<BouwObject> knijpKnijpfilters = BouwObjectDiensten.GeefKnijpfiltersNaarBouwObject(bouwobject);

            vm.m_BouwOject = bouwobject;
            vm.KanOk = false;
            vm.OpbouwRelatiesLijst = new List<OpbouwReferentie>();
            vm.Waarschuwingen = new ObservableCollectionEx<string>();

            // 1. Kijk naar alle directe opbouw wat er wel en niet verplaatst kan worden
            foreach (var relatie in opbouwItemsBouwObject)
            {
                DeelObject eigenaarAlsDeelObject = relatie.Eigenaar as DeelObject;

                // 'Bedrijf/Instantie deelobjecttypes mogen NIET worden verplaatst, wordt later aan gekoppeld
                if (eigenaarAlsDeelObject.DeelObjectType.BouwObjectType.Naam != "Bedrijf/Instantie")
                {
                    BouwObject uniekOpbouwBouwObject = BouwObjectDiensten.GeefUniekBouwObjectBijDeelObject(eigenaarAlsDeelObject);
                    vm.OpbouwRelatiesLijst.Add(OpbouwReferentie.Maak(bouwobject, null, eigenaarAlsDeelObject, relatie, uniekOpbouwBouwObject));
                }
            }

            // 2. Kijk naar alle knijpfilters (1 laag) (en hun opbouw)
            foreach (BouwObject knijpfilter in knijpKnijpfilters)
            {
                List<Item> opbouwItemsKnijpfilter = BouwObjectDiensten.GeefItemsOpbouwNaarBouwObject(knijpfilter);

                foreach (var relatie in opbouwItemsKnijpfilter)
                {
                    DeelObject eigenaarAlsDeelObject = relatie.Eigenaar as DeelObject;
                    BouwObject uniekOpbouwBouwObject = BouwObjectDiensten.GeefUniekBouwObjectBijDeelObject(eigenaarAlsDeelObject);
                    vm.OpbouwRelatiesLijst.Add(OpbouwReferentie.Maak(bouwobject, knijpfilter, eigenaarAlsDeelObject, relatie, uniekOpbouwBouwObject));
                }
            }

            // 3. Maak een viewmodel voor elk kenmerk in het bouwobject
            foreach (DeelObject kenmerk in bouwobject.Kenmerken)
            {
                SplitsBouwObjectKenmerkViewModel kenmerkVm = SplitsBouwObjectKenmerkViewModel.Maak(kenmerk);

                vm.m_Kenmerken.Add(kenmerkVm);

                // 4. Maak een viewmodel voor elke opbouw relatie
                foreach (OpbouwReferentie oecm in vm.OpbouwRelatiesLijst)
                {
                    // Dit kenmerk valt onder knijpfilter?
                    if (oecm.OmvatKenmerk(kenmerkVm.Kenmerk))
                    {
                        kenmerkVm.OpbouwRelatiesKopieren.Add(SplitsBouwObjectKenmerOpbouwKopierenViewModel.MaakVoorOpbouw(vm, oecm));
                    }
                }

                // 5. Haak selectie wijziging van kenmerk af
                kenmerkVm.OnChange = () => vm.SelectieGewijzigd();
            }

            // The first evaluation sets KanOk and the warnings for the defaults, in which every
            // characteristic is left in place. That state has nothing moved, so OK starts
            // disabled.
            vm.SelectieGewijzigd();

            // Geef error bij onjuist aantal bedrijven
            List<BouwObject> bedrijven = BouwObjectDiensten.GeefBedrijven(bouwobject);
            // The company check comes after construction, so the message is sent only after all
            // view models are built. Callers must handle a null return.
            if (bedrijven.Count != 1)
            {
                GebruikerBerichtEvent.Stuur("Dit bouwobject hoort niet precies bij 1 bedrijf! Kan niet splitsen");
                return null;
            }

            return vm;
        }

        /// <summary>
        /// Wordt aangeroepen als het dialoog afgesloten wordt.
        /// </summary>
        public override void OnClose()
        {
            // The split runs only when the dialog is confirmed. Cancel closes it without changing
            // anything.
            if (DialogOk)
            {
                BouwObject nieuwBouwObject = SplitsBouwObject();

                // Stuur event dat het nieuwe bouwobject gemaakt is
                NieuwBouwObjectGemaaktEvent nbgEvent = new NieuwBouwObjectGemaaktEvent()
                {
                    BouwObject = nieuwBouwObject
                };

                Context.Messenger.Send(nbgEvent);
            }

            base.OnClose();
        }

        /// <summary>
        /// Voer de splitsing van het bouwobject uit
        /// </summary>
        /// <returns>Het nieuwe bouwobject</returns>
        private BouwObject SplitsBouwObject()
        {
            BouwObject oudBouwObject = m_BouwOject;

            // Maak nieuw bouwobject
            BouwObject nieuwBouwObject = BouwObjectDiensten.MaakNieuwBouwObject(oudBouwObject.BouwObjectType, false, 96);
            if (91 <= m_BouwOject.Populariteit && m_BouwOject.Populariteit <= 94)
            {
                nieuwBouwObject.Populariteit = m_BouwOject.Populariteit;
            }

            #region Kenmerken koppelen (cruciaal)

            Dictionary<DeelObjectType, List<DeelObject>> deelObjecten = new Dictionary<DeelObjectType, List<DeelObject>>();

            // Kopieer alle deelobjecttypes aan oude deelobjecttype, behalve het kenmerk type.
            // We moeten het kenmerk type2 keer koppelen (dubbel koppelprobleem)
            foreach (DeelObjectType dot in oudBouwObject.DeelObjecten.Keys)
            {
                // Accepteer alle typen, behalve het kenmerk type  
                // NB: De eigenaar is dit bouwobject
                if (nieuwBouwObject.KenmerkDeelObjectType != dot)
                {
                    // Each list is copied, so later changes to the new object's lists do not alias
                    // the old object's lists.
                    deelObjecten[dot] = new List<DeelObject>(oudBouwObject.DeelObjecten[dot]);
                }
            }

            List<DeelObject> kopieerLijst = new List<DeelObject>();
            List<DeelObject> verplaatsLijst = new List<DeelObject>();
            Dictionary<DeelObject, DeelObject> origKopie = new Dictionary<DeelObject, DeelObject>();

            List<DeelObject> verplaatstOpbouwMaatKenmerken = new List<DeelObject>();
            List<DeelObject> kopieerOpbouwKenmerken = new List<DeelObject>();

            // Kijk alle kenmerken
            foreach (SplitsBouwObjectKenmerkViewModel vm in Kenmerken)
            {
                switch (vm.GekozenMogelijkheid.Actie)
                {
                    case SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Kopieer:
                        {
                            LogEvent.StuurEvent("Kopieer " + vm.Naam);

                            // Nieuwe = kopieer in oude bouwobject
                            DeelObject nieuwDeelObject = DeelObjectDiensten.DupliceerDeelObject(null, vm.Kenmerk, vm.Kenmerk.Ouder, "", true);

                            origKopie[vm.Kenmerk] = nieuwDeelObject;

                            kopieerLijst.Add(nieuwDeelObject);

                            kopieerOpbouwKenmerken.Add(vm.Kenmerk);
                            break;
                        }

                    case SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Verplaats:
                        {
                            LogEvent.StuurEvent("Verplaats " + vm.Naam);

                            verplaatsLijst.Add(vm.Kenmerk);
                            // A moved characteristic appears in kopieerLijst as well, because that
                            // list is the complete set of characteristics for the new object.
                            kopieerLijst.Add(vm.Kenmerk);

                            verplaatstOpbouwMaatKenmerken.Add(vm.Kenmerk);

                            break;
                        }

                    case SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.LaatStaan:
                        {
                            LogEvent.StuurEvent("Laat staan " + vm.Naam);

                            kopieerOpbouwKenmerken.Add(vm.Kenmerk);
                            break;
                        }
                }
            }

            // Koppel alle kenmerken en deelobjecten aan het nieuwe bouwobject
            deelObjecten[nieuwBouwObject.KenmerkDeelObjectType] = kopieerLijst;

            // Ontkoppel de kenmerken van het oude bouwobject
            foreach (DeelObject kenmerk in verplaatsLijst)
            {
                // Moved characteristics are unlinked from the old object before the new object's
                // parts are linked. Each one then ends up owned by a single object.
                BouwObjectDiensten.KoppelDeelObjecten(oudBouwObject, kenmerk, DienstenBasis.KoppelEnum.KoppelAf);
            }

            BouwObjectDiensten.KoppelDeelObjectenLijst(nieuwBouwObject, deelObjecten);

            #endregion

            // Koppel bedrijf/instantie aan nieuwe bouwobject
            OpbouwDiensten.KoppelBedrijf(BouwObjectDiensten.GeefBedrijven(oudBouwObject)[0], nieuwBouwObject, DienstenBasis.KoppelEnum.KoppelAan, false);

            // Zelfde taal als bouwobject
            nieuwBouwObject.TaalRegel = oudBouwObject.TaalRegel;

            // Both names are recalculated after the characteristics move, because a name can
            // depend on the characteristics an object holds.
            oudBouwObject.HerberekenNaam();
            nieuwBouwObject.HerberekenNaam();

            #region Opbouw koppelen (cruciaal)

            foreach (OpbouwReferentie vm in OpbouwRelatiesLijst)
            {
                List<OpbouwKoppeling> nieuweKoppelingen = OpbouwDiensten.OpbouwBouwObjecten(vm.Item);

                // Sommigen kenmerken worden gekopieerd, anderen niet
                List<DeelObject> teKoppelenKenmerken = ZoekTeKoppelenGekopieerdeKenmerken(vm);

                if (vm.KnijpFilter == null)
                {
                    #region Geen knijpfilter

                    LogEvent.StuurEvent(vm.Naam + ": Start verwerking");

                    // Alle kenmerken die gekopieerd zijn
                    if (teKoppelenKenmerken.Count == origKopie.Count())
                    {
                        nieuweKoppelingen.Add(new OpbouwKoppeling() 
                        {
                            BouwObject = nieuwBouwObject,
                        });

                        LogEvent.StuurEvent(vm.Naam + " => Nieuwe opbouw naar nieuw bouwobject");
                    }
                    else
                    {
                        // Koppel nieuwe lijst aan nieuw bouwobject
                        List<DeelObject> nieuwBouwObjectKnijplijst = teKoppelenKenmerken.Union(verplaatstOpbouwMaatKenmerken).ToList();

                        nieuweKoppelingen.Add(MaakNieuweKnijpfilter(nieuwBouwObject, nieuwBouwObjectKnijplijst));

                        LogEvent.StuurEvent(vm.Naam + " => Nieuwe opbouw naar nieuw bouwobject " + logKnijpKenmerkenLijst(nieuwBouwObjectKnijplijst));
                    }

                    // Koppel aan het bouwobject
                    OpbouwDiensten.OpbouwKoppelenLijst(vm.Item, nieuweKoppelingen);
                    
                    #endregion
                }
                else
                {
                    #region Wel knijpfilter

                    LogEvent.StuurEvent(vm.Naam + ": Start verwerking " + logKnijpKenmerkenLijst(vm.KnijpFilter.Kenmerken));

                    // Lijst van vm.KnijpFilter.Kenmerken het knijpfilter
                    List<DeelObject> voorKnijpKenmerken = vm.KnijpFilter.Kenmerken.ToList();

                    // Lijst met kenmerken die bij knijpfilter bij het bestaande bouwobject blijven
                    List<DeelObject> knijpKopieerKenmerken = voorKnijpKenmerken.Intersect(kopieerOpbouwKenmerken).ToList();

                    // Lijst met kenmerken die bij knijpfilter verplaatst moeten worden
                    List<DeelObject> knijpVerplaatsKenmerken = verplaatstOpbouwMaatKenmerken.Intersect(voorKnijpKenmerken).ToList();
                  
                    // Verplaatste kopieën
                    foreach(DeelObject dObj in origKopie.Keys)
                    {
                        // Check if in the knijpfilter and teKoppelenKenmerken
                        if (teKoppelenKenmerken.Contains(dObj) && voorKnijpKenmerken.Contains(dObj))
                        {
                            // The duplicate that stays with the old object is added to the new
                            // filter side. The original itself has moved to the new object.
                            knijpVerplaatsKenmerken.Add(origKopie[dObj]);
                        }
                    }

                    // Als er geen knijpfilter kenmerken zijn
                    if (voorKnijpKenmerken.Count == 0)
                    {
                        // Alle kenmerken die gekopieerd zijn
                        if (teKoppelenKenmerken.Count == origKopie.Count())
                        {
                            OpbouwKoppeling opbouwKoppeling = MaakNieuweKnijpfilter(nieuwBouwObject, new List<DeelObject>());
                            nieuweKoppelingen.Add(opbouwKoppeling);

                            LogEvent.StuurEvent(vm.Naam + " => (bron kenmerken lijst leeg!) Extra opbouw naar nieuw bouwobject (lege lijst voor knijpfilter)");
                        }
                        else
                        {
                            // Koppel nieuwe lijst aan nieuw bouwobject
                            OpbouwKoppeling opbouwKoppeling = MaakNieuweKnijpfilter(nieuwBouwObject, knijpVerplaatsKenmerken);
                            nieuweKoppelingen.Add(opbouwKoppeling);

                            LogEvent.StuurEvent(vm.Naam + " => (bron kenmerken lijst leeg!) Nieuwe opbouw naar nieuw bouwobject " + logKnijpKenmerkenLijst(knijpVerplaatsKenmerken));
                        }
                    }
                    else
                    {
                        // Haal het knijpfilter weg
                        OpbouwKoppeling koppeling = ZoekKnijpfilterKoppeling(vm.KnijpFilter, nieuweKoppelingen);
                        // The original filter link is replaced by up to two links, one to each
                        // object. ZoekKnijpfilterKoppeling may return null, in which case Remove
                        // does nothing and koppeling.WasDefault below throws.
                        nieuweKoppelingen.Remove(koppeling);

                        bool nieuwBouwObjectVerplaatstDefault = false;

                        // Als er kenmerken blijven koppel bestaand bouwobject in
                        if (knijpKopieerKenmerken.Count > 0)
                        {
                            OpbouwKoppeling opbouwKoppeling = MaakNieuweKnijpfilter(oudBouwObject, knijpKopieerKenmerken);

                            nieuweKoppelingen.Add(opbouwKoppeling);

                            // When the old object keeps part of the filter, it inherits the
                            // default flag, and the new object's filter then never becomes the
                            // default.
                            opbouwKoppeling.IsNieuweKnijpfilterDefault = koppeling.WasDefault;
                            nieuwBouwObjectVerplaatstDefault = true;

                            LogEvent.StuurEvent(vm.Naam + " => Gewijzigde opbouw naar bestaand bouwobject " + logKnijpKenmerkenLijst(knijpKopieerKenmerken) + (opbouwKoppeling.IsNieuweKnijpfilterDefault ? "(D)" : ""));
                        }

                        if (knijpVerplaatsKenmerken.Count > 0)
                        {
                            OpbouwKoppeling opbouwKoppeling = MaakNieuweKnijpfilter(nieuwBouwObject, knijpVerplaatsKenmerken);
                            nieuweKoppelingen.Add(opbouwKoppeling);
                            opbouwKoppeling.IsNieuweKnijpfilterDefault = koppeling.WasDefault && !nieuwBouwObjectVerplaatstDefault;

                            LogEvent.StuurEvent(vm.Naam + " => Nieuwe opbouw naar nieuw bouwobject " + logKnijpKenmerkenLijst(knijpVerplaatsKenmerken) + (opbouwKoppeling.IsNieuweKnijpfilterDefault ? "(D)" : ""));
                        }
                    }

                    // Koppel aan het bouwobject
                    OpbouwDiensten.OpbouwKoppelenLijst(vm.Item, nieuweKoppelingen);

                    #endregion
                }
            }

            #endregion

            return nieuwBouwObject;
        }

        /// <summary>
        /// Zoek alle kenmerken die aan een bouwobject gekoppeld moeten worden
        /// </summary>
        /// <param name="vm">De OpbouwReferentie</param>
        /// <returns>Alle kenmerken die aan een bouwobject gekoppeld moeten worden</returns>
        private List<DeelObject> ZoekTeKoppelenGekopieerdeKenmerken(OpbouwReferentie vm)
        {
            List<DeelObject> teKoppelenKenmerken = new List<DeelObject>();

            foreach (SplitsBouwObjectKenmerkViewModel svm in Kenmerken)
            {
                if (svm.GekozenMogelijkheid.Actie == SplitsBouwObjectKenmerkMogelijkheidViewModel.SplitsActie.Kopieer && svm.RelatieGekozen(vm))
                {
                    teKoppelenKenmerken.Add(svm.Kenmerk);
                }
            }

            return teKoppelenKenmerken;
        }

        /// <summary>
        /// Genereer een log verwijzing voor een kenmerkenlijst in een knijpfilter
        /// </summary>
        /// <param name="verplaatsteKenmerken">De te loggen kenmerken</param>
        /// <returns>De log string</returns>
        private string logKnijpKenmerkenLijst(List<DeelObject> verplaatsteKenmerken)
        {
            // The output has the form "(knijpfilter op kenmerken A, B)". An empty list gives
            // "(knijpfilter op kenmerken )".
            string knijpString = "(knijpfilter op kenmerken ";
            bool first = true;

            foreach (DeelObject mat in verplaatsteKenmerken)
            {
                if (!first)
                {
                    knijpString += ", ";
                }

                knijpString += mat.Naam;

                first = false;
            }

            return knijpString + ")";
        }

        /// <summary>
        /// Zoek de koppeling naar het knijpfilter in de koppelingenlijst.
        /// </summary>
        /// <param name="knijpfilter">Het te zoeken knijpfilter</param>
        /// <param name="opbouwKoppelingen">Lijst van opbouw koppelingen</param>
        /// <returns>De gevonden opbouw koppeling voor het knijpfilter. (null als niet gevonden.)</returns>
        private static OpbouwKoppeling ZoekKnijpfilterKoppeling(BouwObject knijpfilter, List<OpbouwKoppeling> opbouwKoppelingen)
        {
            // Compares by reference and returns the first match only.
            foreach (OpbouwKoppeling oppel in opbouwKoppelingen)
            {
                if (oppel.BouwObject == knijpfilter)
                {
                    return oppel;
                }
            }

            return null;
        }

        /// <summary>
        /// Maak nieuwe knijpfilter op een bouwobject
        /// </summary>
        /// <param name="nieuwBouwObject">Het nieuwe bouwobject dat de knijpfilter krijgt</param>
        /// <param name="verplaatsteKenmerken">De te verplaatsen kenmerken van het knijpfilter</param>
        /// <returns>De opbouwkoppeling (komt ook in het nieuw bouwobject terecht, maar zonder knijpfilter kenmerken)</returns>
        private static OpbouwKoppeling MaakNieuweKnijpfilter(BouwObject nieuwBouwObject, List<DeelObject> verplaatsteKenmerken)
        {
            // Maak nieuwe knijpfilter
            OpbouwKoppeling opbouwKoppeling = new OpbouwKoppeling();

            opbouwKoppeling.IsKnijpFilter = true;
            opbouwKoppeling.TeKnijpen = nieuwBouwObject;

            // Maak alle kenmerken en deelobjecten los
            opbouwKoppeling.DeelObjecten = new Dictionary<DeelObjectType, List<DeelObject>>();
            // Every part type of the target object is copied in full. Only characteristic types
            // are narrowed to the given list, and an empty list gives a filter with no
            // characteristics.
            foreach (var dotToBo in nieuwBouwObject.DeelObjecten.Keys)
            {
                // Start met alle objecten
                opbouwKoppeling.DeelObjecten[dotToBo] = nieuwBouwObject.DeelObjecten[dotToBo].ToList();

                // Bij kenmerken alleen verplaatste toevoegen
                if (dotToBo.IsKenmerk)
                {
                    opbouwKoppeling.DeelObjecten[dotToBo] = verplaatsteKenmerken.ToList();
                }
                else
                {
                    opbouwKoppeling.DeelObjecten[dotToBo] = nieuwBouwObject.DeelObjecten[dotToBo].ToList();
                }
            }

            return opbouwKoppeling;
        }

        /// <summary>
        /// Kenmerken.
        /// </summary>
        public List<SplitsBouwObjectKenmerkViewModel> Kenmerken
        {
            get
            {
                return m_Kenmerken;
            }
        }

        /// <summary>
        /// Opbouw relatie naar bouwobject.
        /// </summary>
        public List<OpbouwReferentie> OpbouwRelatiesLijst
        {
            get;
            set;
        }

        /// <summary>
        /// De waarschuwingen die gegeven moeten worden bij eventuele fouten op een bouwobject 1-op-1.
        /// </summary>
        public ObservableCollectionEx<string> Waarschuwingen { get; set; }

        /// <summary>
        /// Toon de waarschuwingen of niet.
        /// </summary>
        public bool ToonWaarschuwingen { get; set; }

        /// <summary>
        /// Kopieer de waarschuwingen naar het klembord.
        /// </summary>
        public RelayCommand KopieerWaarschuwingenNaarKlembord
        {
            get
            {
                // A new command is created on every get. This is acceptable because the command
                // holds no state.
                return new RelayCommand(() =>
                {
                    var sb = new StringBuilder();
                    foreach (string waarschuwing in Waarschuwingen)
                    {
                        sb.AppendLine(waarschuwing);
                    }
                    // The text is read from Waarschuwingen when the command runs, not when the
                    // command is created.
                    Clipboard.SetData(DataFormats.Text, sb.ToString());
                });
            }
        }
    }
}
