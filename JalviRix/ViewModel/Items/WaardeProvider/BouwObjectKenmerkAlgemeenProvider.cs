using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using LorsaLin;
using JalviRix.ViewModel.Dialogen;
using JalviRix.ViewModel.Matrix;
using JalviRix.ViewModel.Events;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
    /// <summary>
    /// Provider waardes voor algemene kenmerken van een bouwobject.
    /// </summary>
    public abstract class BouwObjectKenmerkAlgemeenProvider : WaardeItemProvider
    {
        /// <summary>
        /// Shared state for the concrete group-feature providers; the factory methods set these
        /// fields after construction, so they are null until then.
        /// </summary>
        protected BouwObject m_bouwobject;
        protected BouwObjectInstantie m_bouwObjectInstantie;

        public BouwObjectKenmerkAlgemeenProvider(ItemEigenschap eigenschap) : base(eigenschap)
        {
        }

        /*
         STAP 1: haal het schaduwobject op. Dit is of het bouwobject waar je in zit, of de instantie
         STAP 2: haal het schaduwitem op. Als het object bestaat: Gebruiken. Bestaat deze niet: haal het DhItem op en maak hier een schaduwitem bij
         STAP 3: Bereken de waarde voor BSK
         */

        /// <summary>
        /// Geeft het object die wij gebruiken als wij shaduw willen hebben.
        /// Dit is een bouwobjectinstantie voor bouwobject kenmerken. Anders object waar we
        /// mee bezig zijn.
        /// </summary>
        /// <returns></returns>
        public override AlgemeenObject GeefSchaduwObject()
        {
            // The shadow object is always the building-object instance, never the building object
            // itself; the shadow item is looked up or created on it.
            return m_bouwObjectInstantie;
        }

        /// <summary>
        /// Geef een item als atrefact. Is het item er niet? Dan geef het dhitem met null eigenschappen.
        /// </summary>
        /// <returns></returns>
        public override Item GeefSchaduwItem()
        {
            //Haal vanuit het schaduwobject op of maak het schaduwobject.
            return GeefSchaduwObject().GeefOfMaak(m_Item);
        }

        /// <summary>
        /// Geef aan of dit item wijzigbaar is vanuit het model. Kijk bijvoorbeeld bij een kozijn
        /// of er een dichting zit gezet op gesloten. Als er dan in de matrix op het hoekkenmerk wordt
        /// gekeken dan is de waarde wel wijzigbaar, maar alleen vanuit het kozijn of de kozijngroep, niet
        /// vanuit andere plaatsen.
        /// </summary>
        /// <returns></returns>
        internal override bool IsWijzigbaarVanuitModel()
        {
            return m_ItemViewModel.IsWijzigbaarVanuitModel;
        }

        /// <summary>
        /// Berekent een methode waarde als deze bestaat.
        /// Kom je in de situatie dat je een bouwobject(instantie) op een groepskenmerk hebt zitten?
        /// dan wordt de methode opgehaald via het DhItem en de parameters via het schaduw item.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="errormelding"></param>
        /// <param name="status"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public override object BerekenMethodeWaarde(Item item, out string errormelding, out eItemWaardeStatus status, bool trace)
        {
            // Any exception becomes an invalid-calculation status with the message, so callers
            // always get a result and both out parameters are always assigned.
            try
            {
                //Je kan een schaduwitem gezet hebben. Is dit het geval? Dan kan de methode van het schaduwitem hebben
                //pak dan dikwijls de methode van het schaduwitem die uit de par. context haalt. In de berekening
                //wordt de Par.context eerst berkeend, daarna pas de methode.
                if(item.DhItem == null)
                {
                    status = eItemWaardeStatus.DhOnberekenbaar;
                    errormelding = "Geen DhItem aanwezig??";
                    return null;
                }
                else if (item.DhItem.Methode != null)
                {
                    // When the item carries a method, it is evaluated against the shadow item so
                    // its parameters come from the instance context rather than from the passed
                    // item.
                    return base.BerekenMethodeWaarde(GeefSchaduwItem(), out errormelding, out status, trace);
                }
                else
                {
                    return base.BerekenMethodeWaarde(item, out errormelding, out status, trace);
                }
            }
            catch (Exception e)
            {
                Context.Log("Exceptie bij het uitvoeren van een waarde: " + e.ToString());
                errormelding = "Exceptie " + e.ToString();
                status = eItemWaardeStatus.DhOnberekenbaar;
                return null;
            }
        }

        

        
    }

    /// <summary>
    /// Value provider for a group feature shared by several building objects; changes may spread to
    /// every building object holding the same group feature.
    /// </summary>
    public class BouwObjectGroepsKenmerkWaardeProvider : BouwObjectKenmerkAlgemeenProvider
    {
        private GroepsKenmerk m_groepskenmerk;

        public BouwObjectGroepsKenmerkWaardeProvider(ItemEigenschap eigenschap) : base(eigenschap)
        {
        }

        /// <summary>
        /// Factory: the constructor sets only the property, so a provider made any other way has
        /// none of the object, feature, instance, view model or part-value fields set.
        /// </summary>
        public static BouwObjectGroepsKenmerkWaardeProvider Maak(BouwObjectKenmerkItemViewModel viewmodel, BouwObject bouwobject, GroepsKenmerk groepskenmerk, BouwObjectInstantie instantie, Item.DeelWaarde waarde, ItemEigenschap eigenschap)
        {
            BouwObjectGroepsKenmerkWaardeProvider provider = new BouwObjectGroepsKenmerkWaardeProvider(eigenschap);
            provider.m_bouwobject = bouwobject;
            provider.m_groepskenmerk = groepskenmerk;
            provider.m_bouwObjectInstantie = instantie;
            provider.m_ItemViewModel = viewmodel;
            provider.m_DeelWaarde = waarde;

            return provider;
        }

        /// <summary>
        /// Zet een waarde. Let hier goed op ivm de Item.Deelwaarde. Eigenlijk
        /// geef je alleen aan of je de default wilt gebruiken, of een forfaitaire of
        /// de waarde. Bij een dropdown waardeprovider is het echter andere waarde.
        /// zie hierbij de ZetNieuwItemDhWaarde met de string
        /// </summary>
        /// <param name="waarde"></param>
        public override bool ZetWaarde(object waarde)
        {
            //Stap 1: pak het DhItem van algemeendatakenmerk voor dit kenmerk.
            //Stap 2: kijk of er al een eigen item is voor dit bouwobject
            //Stap 3: maak dan of een eigen item, of pak het bestaande item
            //Stap 3b: neem de Expliciet zelf gezet waarde over van het originele item om exceptie te voorkomen
            //Stap 4: zet de waarde op het item
            //Stap 5: kenmerk geupdate

            //Stap 3c bij het wijzigen van een waarde moet je de default, forfaitaire en bereik van een waarde WISSEN. Anders gaan dropdowns niet meer werken.

            Action<Item> itemFunctie = (Item i) => { if (m_DeelWaarde == Item.DeelWaarde.ItemWaarde) {
                    // Applied to the group feature's item only when the real value is set:
                    // default, flat-rate and both ranges are wiped so dropdowns keep working, and
                    // the item is marked changed.
                    i.DhItem.DefaultWaarde = null;
                    i.DhItem.ForfaitaireWaarde = null;
                    i.DhItem.BouwkundigBereik = null;
                    i.DhItem.CourantBereik = null;
                    i.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                };


            // No permission checks are passed, and no function is given for underlying features,
            // so those features are only checked and never rewritten from here.
            VoorIederItem(null, null, (Item item) =>
            {
                if (m_DeelWaarde == Item.DeelWaarde.ItemWaarde)
                {
                    if (GeefWaardeType() == eItemWaardeType.DhOpbouw)
                    {
                        Console.WriteLine("ZetWaarde met Opbouw?");
                    }

                    // Setting the value clears default, flat-rate and both ranges; setting
                    // flat-rate or default clears only the other two values and leaves the ranges
                    // alone.
                    item.DhItem.Waarde = waarde;
                    item.DhItem.DefaultWaarde = null;
                    item.DhItem.ForfaitaireWaarde = null;
                    item.DhItem.BouwkundigBereik = null;
                    item.DhItem.CourantBereik = null;
                }
                else if (m_DeelWaarde == Item.DeelWaarde.ItemForfaitaire)
                {
                    item.DhItem.ForfaitaireWaarde = waarde;
                    item.DhItem.DefaultWaarde = null;
                    item.DhItem.Waarde = null;
                }
                else if (m_DeelWaarde == Item.DeelWaarde.ItemDefault)
                {
                    item.DhItem.DefaultWaarde = waarde;
                    item.DhItem.Waarde = null;
                    item.DhItem.ForfaitaireWaarde = null;
                }

                item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                // Drop the cached value before refreshing so the refresh recalculates instead of
                // showing the old value.
                m_Cache = null;
                this.Refresh(false, false);

            }, itemFunctie, m_DeelWaarde, false);

            return true;
        }

        /// <summary>
        /// Doorloopt alle items van de groepskenmerkcontext. Dit betekent dus vaak bouwobject context omdat dit het hele
        /// gebouw kan zijn. Niet alle items kunnen uit alle context items overgemaakt worden, daarom een controle methode.
        /// Vaak willen we ook het item doorgeven zelf, dit doen we via de functie.
        /// </summary>
        /// <param name="magItem"></param>
        /// <param name="magOnderliggendItem"></param>
        /// <param name="itemFunctie"></param>
        /// <param name="onderliggendItemFunctie"></param>
        /// <param name="deelwaarde"></param>
        /// <param name="kopieerBestaandeWaarde"></param>
        public override void VoorIederItem(Func<Item, Feedback> magItem, Func<Item, Feedback> magOnderliggendItem, Action<Item> itemFunctie, Action<Item> onderliggendItemFunctie, Item.DeelWaarde deelwaarde, bool kopieerBestaandeWaarde)
        {
            // The list includes this building object itself; the "without self" list is only used
            // to show the other affected objects in the dialog.
            List<BouwObject> bouwobjecten;
            List<BouwObject> BouwobjectenZonderZelf;
            this.GeefOverigeBouwObjectenBijDitGroepskenmerk(out bouwobjecten, out BouwobjectenZonderZelf);

            List<DeelObject> onderliggendeKenmerkenBijAlleBouwobjecten = this.GeefOnderliggendeKenmerken(bouwobjecten, m_groepskenmerk);

            /*
             WE HOEVEN NIET TE CONTROLEREN OF WE WIL GAAN OVERSCHRIJVEN OMDAT DIT IN DE VIEWMODEL IS GEDAAN.
            */
            List<DeelObject> allePassende = m_bouwobject.Kenmerken.ToList();

            // With more than one building object on the group feature, the change waits for the
            // user's choice in the conflict dialog; the work below runs in its callback, not
            // before this method returns.
            if (bouwobjecten.Count > 1)
            {
                bool erZijnNietUniekeKenmerken;
                bool kenmerkenZoekenMaarNietGevonden = this.GeefKenmerkenEigenschappen(onderliggendeKenmerkenBijAlleBouwobjecten, out erZijnNietUniekeKenmerken);

                var vm = GroepskenmerkConflictViewModel.Maak(m_groepskenmerk, BouwobjectenZonderZelf, kenmerkenZoekenMaarNietGevonden, erZijnNietUniekeKenmerken);

                ToonDialoogEvent.Stuur("GroepsKenmerkConflictDialoogView", "LET OP: Merk/serie conflict", vm, true, (a) =>
                {
                    //Ingediend kan zijn
                    if(vm.Oplossing == GroepskenmerkConflictViewModel.GroepskenmerkConflictOplossing.Annuleren)
                    {
                        // Cancelling still sends a change event, flagged false, so the screen can
                        // restore the shown value.
                        EigenschapGewijzigdEvent.Stuur(this.GeefItemEigenschap(), deelwaarde, m_groepskenmerk, false, m_bouwobject);
                        return;
                    }
                    else if(vm.Oplossing == GroepskenmerkConflictViewModel.GroepskenmerkConflictOplossing.MerkSerie)
                    {
                        // Warnings are gathered before anything is overwritten, so they reflect
                        // the values that will be replaced.
                        List<Feedback> feedbackCollectie = this.GeefWaarschuwingenVanOnderliggendeKenmerken(onderliggendeKenmerkenBijAlleBouwobjecten, magOnderliggendItem);
                        //Toch doorgaan, gebruik het nieuwe groepskenmerk voor alle bouwobjecten.

                        //Overschrijf elementen
                        this.ZetWaardeBijDeelObject(itemFunctie, kopieerBestaandeWaarde, m_groepskenmerk);
                        this.ZetWaardeBijOnderliggendeKenmerken(bouwobjecten, onderliggendItemFunctie);

                        //Geef feedback
                        this.GeefFeedback(feedbackCollectie);
                    }
                    else
                    {
                        // Any choice other than doing nothing or merk/serie ends up here; only
                        // KenmerkenOverschrijven overwrites, every other choice fills only
                        // features that have nothing of their own set.
                        bool overschrijven = vm.Oplossing == GroepskenmerkConflictViewModel.GroepskenmerkConflictOplossing.KenmerkenOverschrijven;
                        //Overschrijf de andere kenmerken
                        List<Feedback> feedbackCollectie = new List<Feedback>();
                        foreach (Kenmerk kenmerk in m_bouwobject.Kenmerken)
                        {
                            if (overschrijven)
                            {
                                Item item;
                                if(kenmerk.Items.TryGetValue(this.GeefItemEigenschap(), out item))
                                {
                                    // The feature's own item is removed first so the next call
                                    // creates a fresh item instead of changing the old one.
                                    ItemDiensten.VerwijderDeelObjectItem(item, kenmerk, true);
                                }

                                this.ZetWaardeBijDeelObject(itemFunctie, kopieerBestaandeWaarde, kenmerk);
                            }
                            else
                            {
                                this.GeefWaarschuwingVoorDeelObject(kenmerk, feedbackCollectie, magOnderliggendItem);
                                this.ZetWaardeBijDeelObjectAlsNietsGezet(itemFunctie, kopieerBestaandeWaarde, kenmerk, deelwaarde);
                            }

                        }
                        //Overschrijf bestaande kenmerken
                        this.GeefFeedback(feedbackCollectie);
                    }
                    // Sent only after the user has chosen; with nothing chosen, only the earlier
                    // change event flagged false is sent.
                    EigenschapGewijzigdEvent.Stuur(this.GeefItemEigenschap(), deelwaarde, m_groepskenmerk, true, m_bouwobject);
                    DirtyEvent.Stuur();
                });
            }
            else
            {
                List<Feedback> feedbackCollectie = this.GeefWaarschuwingenVanOnderliggendeKenmerken(onderliggendeKenmerkenBijAlleBouwobjecten, magOnderliggendItem);
                //Overschrijf elementen
                this.ZetWaardeBijDeelObject(itemFunctie, kopieerBestaandeWaarde, m_groepskenmerk);
                this.ZetWaardeBijOnderliggendeKenmerken(bouwobjecten, onderliggendItemFunctie);

                //Geef feedback
                this.GeefFeedback(feedbackCollectie);

                EigenschapGewijzigdEvent.Stuur(this.GeefItemEigenschap(), deelwaarde, m_groepskenmerk, true, m_bouwobject);
                DirtyEvent.Stuur();
            }
        }

        /// <summary>
        /// Pak alle bouwobjecten die het ingestelde groepskenmerk hebben, maar niet het groepskenmerk van dit bouwobject.
        /// </summary>
        /// <returns></returns>
        private void GeefOverigeBouwObjectenBijDitGroepskenmerk(out List<BouwObject> bouwobjecten, out List<BouwObject> bouwobjectenZonderZelf)
        {
            // The two lists are separate copies, so removing this object leaves the full list
            // unchanged.
            bouwobjecten = BouwObjectDiensten.GeefBouwObjectenNaarDeelObject(m_groepskenmerk, false, false);
            bouwobjectenZonderZelf = bouwobjecten.ToList();
            bouwobjectenZonderZelf.Remove(this.m_bouwobject);
        }


        /// <summary>
        /// Wijzig de eigenschappen van onderliggende kenmerken.
        /// </summary>
        /// <param name="bouwobjecten"></param>
        /// <param name="onderliggendItemFunctie"></param>
        private void ZetWaardeBijOnderliggendeKenmerken(List<BouwObject> bouwobjecten, Action<Item> onderliggendItemFunctie)
        {
            if(onderliggendItemFunctie == null)
            {
                return;
            }
            foreach (BouwObject bouwobjectmetzelfdekenmerk in bouwobjecten)
            {
                foreach (Kenmerk kenmerk in bouwobjectmetzelfdekenmerk.Kenmerken)
                {
                    Item item;
                    // Only features used by a single building object are changed, so a feature
                    // shared with other objects is not altered through this one.
                    if (BouwObjectDiensten.WordtUniekGebruikt(kenmerk, kenmerk.DeelObjectType.BouwObjectType) && kenmerk.Items.TryGetValue(this.GeefItemEigenschap(), out item))
                    {
                        onderliggendItemFunctie(item);

                        // After the function runs, a non-standalone item is removed, so the
                        // feature falls back to the value of the group feature.
                        if (!item.DhItem.IsZelfstandig)
                        {
                            ItemDiensten.VerwijderDeelObjectItem(item, kenmerk, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Kijk in de lijst van onderliggende kenmerken naar elementen die wel passend zijn gevonden, en niet passend.
        /// </summary>
        /// <param name="onderliggendeKenmerkenBijAlleBouwobjecten"></param>
        /// <param name="erZijnNietUniekeKenmerken"></param>
        /// <returns></returns>
        private bool GeefKenmerkenEigenschappen(List<DeelObject> onderliggendeKenmerkenBijAlleBouwobjecten, out bool erZijnNietUniekeKenmerken)
        {
            erZijnNietUniekeKenmerken = false;
            bool kenmerkenZoekenMaarNietGevonden = false;
            foreach (DeelObject passendekenmerk in onderliggendeKenmerkenBijAlleBouwobjecten)
            {
                Item conflictItem;
                if (passendekenmerk.Items.TryGetValue(this.GeefItemEigenschap(), out conflictItem))
                {
                    // Despite the name, this becomes true when some feature already has its own
                    // item for this property, meaning it holds a value that could conflict.
                    kenmerkenZoekenMaarNietGevonden = true;
                }
                if (!BouwObjectDiensten.WordtUniekGebruikt(passendekenmerk, passendekenmerk.DeelObjectType.BouwObjectType))
                {
                    erZijnNietUniekeKenmerken = true;
                }
            }

            return kenmerkenZoekenMaarNietGevonden;
        }

        private void GeefFeedback(List<Feedback> feedbackCollectie)
        {
            // An empty list shows no message at all.
            if(feedbackCollectie.Count == 0)
            {
                return;
            }

            string melding = "";
            foreach (Feedback fb in feedbackCollectie)
            {
                // One line per warning; e.g. two warnings "A" and "B" give "A\nB\n".
                melding = melding + fb.Waarschuwing + "\n";
            }


            GebruikerBerichtEvent.Stuur(melding, null);
        }

        /// <summary>
        /// Geef een waarschuwing voor een kenmerk. DIt is de enige plaats die een waarschuwing kan geven.
        /// (WAarschuwingEvent). Geef uiteraard alleen een waarschuwing als een waarschuwing is gemeld
        /// in de verificatmethode.
        /// </summary>
        /// <param name="deelobject"></param>
        /// <param name="feedback"></param>
        /// <param name="controleFunctie"></param>
        private void GeefWaarschuwingVoorDeelObject(DeelObject deelobject, List<Feedback> feedback, Func<Item, Feedback> controleFunctie)
        {
            // With no check function there are no warnings, so callers that pass null get an empty
            // list.
            if (controleFunctie == null)
            {
                return;
            }
            Item itemMetConflict;
            if (deelobject.Items.TryGetValue(this.GeefItemEigenschap(), out itemMetConflict))
            {
                Feedback fb = controleFunctie(itemMetConflict);

                // A check may return null to mean no warning for this item.
                if(fb != null)
                    feedback.Add(fb);
            }

            return;
        }


        /// <summary>
        /// Verzamel de waarschuwingen van de onderliggende kenmerken.
        /// </summary>
        /// <param name="onderliggendeKenmerken"></param>
        /// <param name="controleFunctie"></param>
        /// <returns></returns>
        private List<Feedback> GeefWaarschuwingenVanOnderliggendeKenmerken(List<DeelObject> onderliggendeKenmerken, Func<Item, Feedback> controleFunctie)
        {
            List<Feedback> feedbackCollectie = new List<Feedback>();
            foreach (DeelObject deelobject in onderliggendeKenmerken)
            {
                this.GeefWaarschuwingVoorDeelObject(deelobject, feedbackCollectie, controleFunctie);
            }

            return feedbackCollectie;
        }



        /// <summary>
        /// Pak alle kenmerken die zich bevinden bij de bouwobjecten
        /// </summary>
        /// <param name="bouwobjecten"></param>
        /// <param name="m_groepskenmerk"></param>
        /// <returns></returns>
        private List<DeelObject> GeefOnderliggendeKenmerken(List<BouwObject> bouwobjecten, GroepsKenmerk m_groepskenmerk)
        {
            List<DeelObject> kenmerken = new List<DeelObject>();
            foreach(BouwObject bouwobject in bouwobjecten)
            {
                foreach (DeelObject kenmerk in bouwobject.Kenmerken)
                {
                    // Features shared by several building objects are listed only once.
                    if (!kenmerken.Contains(kenmerk))
                    {
                        kenmerken.Add(kenmerk);
                    }
                }
            }
            return kenmerken;
        }

        /// <summary>
        /// Als je een dhitem hebt. Pak voor deze, en begin met het maken van een eigen item. 
        /// </summary>
        /// <param name="itemFunctie"></param>
        /// <param name="kopieerBestaandeWaarde"></param>
        /// <param name="deelobject"></param>
        private void ZetWaardeBijDeelObject(Action<Item> itemFunctie, bool kopieerBestaandeWaarde, DeelObject deelobject)
        {
            Item item = deelobject.GeefItem(this.GeefItemEigenschap());
            if (item == null)
            {
                // A new item is created only when the object has none; an existing item is changed
                // in place and never gets copied properties.
                item = ItemDiensten.MaakDeelObjectItem(m_bouwobject, this.GeefItemEigenschap(), deelobject);

                if(kopieerBestaandeWaarde)
                {
                    // Only a newly made item takes over the inheritable properties of the current
                    // item.
                    JalviRix.ObjectenLaag.ItemDiensten.KopieerTeErvenItemEigenschappen(item, this.GeefItem(), false, false);
                }

            }

            itemFunctie(item);
        }

        /// <summary>
        /// Als je een dhitem hebt. Pak voor deze, en begin met het maken van een eigen item.
        /// </summary>
        /// <param name="itemFunctie"></param>
        /// <param name="kopieerBestaandeWaarde"></param>
        /// <param name="deelobject"></param>
        /// <param name="deelwaarde"></param>
        private void ZetWaardeBijDeelObjectAlsNietsGezet(Action<Item> itemFunctie, bool kopieerBestaandeWaarde, Kenmerk deelobject, Item.DeelWaarde deelwaarde)
        {
            Item item = deelobject.GeefItem(this.GeefItemEigenschap());
            if (item == null)
            {
                item = ItemDiensten.MaakDeelObjectItem(m_bouwobject, this.GeefItemEigenschap(), deelobject);

                if (kopieerBestaandeWaarde)
                {
                    JalviRix.ObjectenLaag.ItemDiensten.KopieerTeErvenItemEigenschappen(item, this.GeefItem(), false, false);
                }
            }
            else
            {
                //Bij aanwezigheid van het item. Controleer of er al iets is gezet bij het kenmerk
                switch(deelwaarde)
                {
                    // A range or flat-rate is not applied when the feature already has its own
                    // value, because the value takes precedence over both.
                    case Item.DeelWaarde.ItemBereik:
                        if(item.HeeftEigenBereik)
                        {
                            return;
                        }
                        else if(item.HeeftEigenWaarde)
                        {
                            return;
                        }
                        break;
                    case Item.DeelWaarde.ItemDefault:
                        if(item.HeeftEigenDefaultWaarde)
                        {
                            return;
                        }
                        break;
                    case Item.DeelWaarde.ItemForfaitaire:
                        if(item.HeeftEigenForfaitaireWaarde)
                        {
                            return;
                        }
                        else if(item.HeeftEigenWaarde)
                        {
                            return;
                        }
                        break;
                    case Item.DeelWaarde.ItemWaarde:
                        if(item.HeeftEigenWaarde)
                        {
                            return;
                        }
                        break;


                }
            }

            itemFunctie(item);
        }



        public override void VerwijderWaarde()
        {
            List<BouwObject> bouwobjecten;
            List<BouwObject> bouwobjectenZonderZelf;
            this.GeefOverigeBouwObjectenBijDitGroepskenmerk(out bouwobjecten, out bouwobjectenZonderZelf);

            /*
             WE HOEVEN NIET TE CONTROLEREN OF WE WIL GAAN OVERSCHRIJVEN OMDAT DIT IN DE VIEWMODEL IS GEDAAN.
            */
            if (bouwobjecten.Count > 1)
            {
                bool erZijnNietUniekeKenmerken;
                List<DeelObject> onderliggendeKenmerkenBijAlleBouwobjecten = this.GeefOnderliggendeKenmerken(bouwobjecten, m_groepskenmerk);
                this.GeefKenmerkenEigenschappen(onderliggendeKenmerkenBijAlleBouwobjecten, out erZijnNietUniekeKenmerken);

                List<DeelObject> allePassende = m_bouwobject.Kenmerken.ToList();

                var vm = GroepskenmerkConflictViewModel.MaakVoorVerwijderen(m_groepskenmerk, bouwobjectenZonderZelf);
                ToonDialoogEvent.Stuur("GroepsKenmerkConflictDialoogView", "LET OP: Merk/serie conflict", vm, true, (a) =>
                {
                    // Doing nothing sends no change event at all, unlike the cancel branch in
                    // VoorIederItem.
                    if (vm.Oplossing == GroepskenmerkConflictViewModel.GroepskenmerkConflictOplossing.Annuleren)
                    {
                        return;
                    }
                    else if (vm.Oplossing == GroepskenmerkConflictViewModel.GroepskenmerkConflictOplossing.MerkSerie)
                    {
                        //Toch doorgaan, gebruik geen groepskenmerk voor dit bouwobject.
                        ItemDiensten.VerwijderDeelObjectItem(this.GeefItem(), this.m_groepskenmerk, true);
                    }

                    
                    // Every choice except doing nothing ends here, including choices that removed
                    // nothing, so the screen reloads this property as invalid.
                    EigenschapGewijzigdEvent.Stuur(this.GeefItemEigenschap(), Item.DeelWaarde.ItemOngeldig, m_groepskenmerk, true, m_bouwobject);
                    DirtyEvent.Stuur();
                });
            }
            else
            {
                // With only this building object on the group feature, the item is removed without
                // asking; no dirty event is sent on this path.
                ItemDiensten.VerwijderDeelObjectItem(this.GeefItem(), this.m_groepskenmerk, true);
                EigenschapGewijzigdEvent.Stuur(this.GeefItemEigenschap(), Item.DeelWaarde.ItemOngeldig, m_groepskenmerk, true, m_bouwobject);
            }
        }
    }
}
