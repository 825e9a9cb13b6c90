/*
 * Keeps a list of OpbouwViewModel entries in step with the relation stored in the provider's item
 * and lets the user add entries, filters and knijpfilters through a dialog. UpdateUI collects the
 * relation's objects and the item's defaults; SynchronizeerCollectie then updates default flags of
 * existing entries, appends new ones and cleans up and removes vanished ones. WijzigOpbouwDialoog
 * sends a ToonOpbouwViewEvent carrying an OpbouwDialoogViewModel; when the callback finds the
 * dialog confirmed, it builds couplings from the current entries and applies them to every
 * provider item on the object-document context. VerwijderAlsDefault and ZetAlsDefault change
 * default marks per item.
 */
using System;
using System.Collections.Generic;
using JalviRix.BouwModel;
using LorsaLin;
using DhObject;
using System.Runtime.InteropServices;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Dialogen;

namespace JalviRix.ViewModel.Waarde
{
    public class WaardeOpbouwViewModel : WaardeViewModel
    {
        public static WaardeOpbouwViewModel Maak()
        {
            WaardeOpbouwViewModel model = new WaardeOpbouwViewModel();
            // The collection must exist before UpdateUI or Cleanup, since both enumerate it.
            model.OpbouwItems = new ObservableCollectionEx<OpbouwViewModel>();
            return model;
        }

        public override List<JalviRix.ViewModel.Gedeeld.MenuItem> MijnMenuOpties()
        {
            // The three add options are offered only when the provider allows edits from the
            // model; otherwise null is returned.
            if (Provider.IsWijzigbaarVanuitModel())
            {
                var lijst = new List<JalviRix.ViewModel.Gedeeld.MenuItem>();
                lijst.Add(new JalviRix.ViewModel.Gedeeld.MenuItem("Toevoegen opbouw") { Command = OpbouwItemToevoegen });
                lijst.Add(new JalviRix.ViewModel.Gedeeld.MenuItem("Toevoegen nieuw filter") { Command = OpbouwItemFilterToevoegen });
                lijst.Add(new JalviRix.ViewModel.Gedeeld.MenuItem("Toevoegen nieuw knijpfilter") { Command = OpbouwItemKnijpFilterToevoegen });
                return lijst;
            }
            else
            {
                return null;
            }
        }

        

        private void OnRefresh()
        {
            JalviRix.BouwModel.Item item = Provider.GeefItem();
            // A null item or an item collection empties the list, through a null relation and an
            // empty default list.
            if ((item != null) && !(item is JalviRix.BouwModel.ItemVerzameling))
            {
                DhItemOpbouw opbouwItem = item.DhItem as DhItemOpbouw;
                DhRelatie relatie = item.DhItem.Waarde as DhRelatie;
                // The item's defaults are copied into a guid list, one per index below
                // GeefAantalDefaults, so membership can be checked by Guid.
                DhBasisGuidLijst Deflist = new DhBasisGuidLijst(opbouwItem.GeefAantalDefaults());
                for (int n = 0; n < opbouwItem.GeefAantalDefaults(); n++)
                {
                    Deflist.Add(opbouwItem.GeefDefault(n));
                }

                SynchronizeerCollectie(relatie, Deflist);
            }
            else
            {
                // With no item the list is synchronised against no relation and an empty default
                // list.
                SynchronizeerCollectie(null, new DhBasisGuidLijst());
            }
        }


        private void SynchronizeerCollectie(DhRelatie opbouwRelatie, DhBasisGuidLijst defaultOpbouwRelaties)
        {
            // Entries are created read-only when the provider's object context is not a
            // BouwObject.
            bool isReadOnly = !(Provider.GeefObjectContext() is BouwObject);

            List<JalviRix.BouwModel.BouwObject> databaseLijst = GeefOpbouwBouwObjecten(opbouwRelatie);
            // Both snapshots are taken before OpbouwItems changes, so the loops below never
            // enumerate a collection they modify.
            List<JalviRix.BouwModel.BouwObject> bestaandeModelLijst = OpbouwItems.Select(vm => vm.BouwObject).ToList();
            List<OpbouwViewModel> removeLijst = OpbouwItems.Where(vm => !databaseLijst.Contains(vm.BouwObject)).ToList();

            // Existing entries keep their place and new ones are appended in relation order; e.g.
            // entries A,B against relation B,C give B (default flag refreshed), C appended, then A
            // cleaned up and removed, leaving B,C.
            foreach (var bo in databaseLijst)
            {
                if (bestaandeModelLijst.Contains(bo))
                {
                    OpbouwViewModel vm = OpbouwItems.Where(omvm => omvm.BouwObject == bo).FirstOrDefault();
                    bool defaultOpbouw = defaultOpbouwRelaties.Contains(bo.Guid);
                    vm.ZetAlsDefault(defaultOpbouw);
                }
                else
                {
                    VoegOpbouwViewModelToe(bo, defaultOpbouwRelaties.Contains(bo.Guid), isReadOnly);
                }
            }

            foreach (var rvm in removeLijst)
            {
                rvm.Cleanup();
                OpbouwItems.Remove(rvm);
            }
        }

        public override void UpdateUI()
        {
            OnRefresh();
        }

        private List<JalviRix.BouwModel.BouwObject> GeefOpbouwBouwObjecten(DhRelatie relatie)
        {
            List<JalviRix.BouwModel.BouwObject> BouwObjecten = new List<JalviRix.BouwModel.BouwObject>();
            if (relatie != null)
            {
                for (int i = 0; i < relatie.Count; i++)
                {
                    Guid guid = relatie[i];
                    // Each guid is looked up in DhBouwModel and passed to BouwObject.MaakOfZoek;
                    // results keep relation order, duplicates included.
                    JalviRix.BouwModel.BouwObject bo = JalviRix.BouwModel.BouwObject.MaakOfZoek(DhBouwModel.ZoekObject(guid) as DhBouwObject);
                    BouwObjecten.Add(bo);
                }
            }
            return BouwObjecten;

        }

        private void VoegRelatieToeAanCollectie(DhRelatie relatie, Guid DefaultRelatie, bool isReadOnly)
        {
            List<JalviRix.BouwModel.BouwObject> BouwObjecten = GeefOpbouwBouwObjecten(relatie);

            foreach (var bo in BouwObjecten)
            {
                // Only the object whose Guid equals DefaultRelatie is marked as default.
                VoegOpbouwViewModelToe(bo, bo.Guid == DefaultRelatie, isReadOnly);
            }
        }

        private void VoegOpbouwViewModelToe(JalviRix.BouwModel.BouwObject bo, bool isDefault, bool isReadOnly)
        {
            OpbouwViewModel om = new OpbouwViewModel(this, bo, isDefault, isReadOnly);
            OpbouwItems.Add(om);
        }

        public ObservableCollectionEx<OpbouwViewModel> OpbouwItems { get; private set; }

        /// <summary>
        /// A null context means adding something new; a non-null context means editing that entry's
        /// object.
        /// </summary>
        public void WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus mode, OpbouwViewModel context)
        {
            JalviRix.BouwModel.BouwObject bouwobject = null;
            if (context != null)
            {
                bouwobject = context.BouwObject;
            }
            OpbouwDialoogViewModel viewmodel = OpbouwDialoogViewModel.MaakVoorOpbouw(this, bouwobject, mode);



            ToonOpbouwViewEvent uievent = new ToonOpbouwViewEvent();
            uievent.DataContext = viewmodel;

            // Snapshot taken before the dialog opens; the callback uses it for a new knijpfilter
            // that cannot be converted to plus, instead of the entries present when the dialog
            // closes.
            List<OpbouwViewModel> oorspronkelijkeOpbouw = OpbouwItems.ToList();


            uievent.Callback = new Action<bool>((bool b) =>
            {
                if (viewmodel.DialogOk)
                {
                    // Editing an existing filter relinks its parts and plus items directly on that
                    // object; no coupling list is built.
                    if ((mode == OpbouwDialoogViewModel.Modus.Filter) && (context != null))
                    {
                        // filter bewerken
                        JalviRix.ObjectenLaag.BouwObjectDiensten.KoppelDeelObjectenLijst(bouwobject, viewmodel.GeefDeelObjecten());
                        JalviRix.ObjectenLaag.OpbouwDiensten.SynchroniseerPlusItems(bouwobject, viewmodel.GeefPlusObject());
                    }
                    else
                    {

                        DhItemOpbouw itemopbouw = Provider.GeefItem().DhItem as DhItemOpbouw;

                        IEnumerable<OpbouwViewModel> opbouwItems;
                        if ((mode == OpbouwDialoogViewModel.Modus.KnijpFilter)
                            && viewmodel.KanNaarPlusOmzetten == false
                            && bouwobject == null)
                        {
                            opbouwItems = oorspronkelijkeOpbouw;
                        }
                        else
                        {
                            opbouwItems = OpbouwItems.ToList();
                        }

                        // Couplings cover every entry except the edited one, each noting whether
                        // the item listed it as default; when the item is not a DhItemOpbouw,
                        // WasDefault is false.
                        List<JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppeling> bouwobjecten =
                            opbouwItems.Where(vm => vm != context).
                                                   Select(vm => new JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppeling()
                                                   {
                                                       BouwObject = vm.BouwObject,
                                                       WasDefault = (itemopbouw != null) ? itemopbouw.IsDefault(vm.BouwObject.ObjectId) : false
                                                   }).ToList();


                        // The coupling list is built beforehand; the new coupling for the chosen
                        // mode is appended inside this action.
                        Context.SubmitObjectDocument(new Action(() =>
                        {
                            switch (mode)
                            {
                                // Kiezen appends the object picked in the dialog, so
                                // GekozenBouwObject must be set.
                                case OpbouwDialoogViewModel.Modus.Kiezen:
                                    bouwobjecten.Add(new JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppeling()
                                    {
                                        BouwObject = viewmodel.GekozenBouwObject.BouwObject
                                    });
                                    break;

                                case OpbouwDialoogViewModel.Modus.Filter:
                                    // A new object of the chosen type gets the dialog's rule and
                                    // name, is coupled, receives its parts and is then refreshed.
                                    JalviRix.BouwModel.BouwObject filter =
                                        JalviRix.ObjectenLaag.BouwObjectDiensten.MaakNieuwBouwObject(
                                            viewmodel.GekozenBouwObjectType, true, 92);

                                    filter.TaalRegel = viewmodel.FilterTaalRegel;
                                    filter.Naam = viewmodel.FilterNaam;

                                    bouwobjecten.Add(new JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppeling()
                                    {
                                        BouwObject = filter
                                    });


                                    JalviRix.ObjectenLaag.BouwObjectDiensten.KoppelDeelObjectenLijst(filter, viewmodel.GeefDeelObjecten());

                                    filter.Ververs();
                                    break;

                                case OpbouwDialoogViewModel.Modus.KnijpFilter:
                                    // The object to be pinched may stay null when the dialog
                                    // picked none; for a new knijpfilter bouwobject is also null.
                                    JalviRix.BouwModel.BouwObject teknijpen = null;
                                    if (viewmodel.GekozenBouwObject != null)
                                    {
                                        teknijpen = viewmodel.GekozenBouwObject.BouwObject;
                                    }


                                    bouwobjecten.Add(new JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppeling()
                                    {
                                        IsKnijpFilter = true,
                                        BouwObject = bouwobject,
                                        TeKnijpen = teknijpen,
                                        DeelObjecten = viewmodel.GeefDeelObjecten(),
                                        PlusGezet = viewmodel.GeefPlusObject()
                                    });

                                    break;
                            }

                            // The same coupling list is applied to each item the provider covers,
                            // on the item's value part.
                            Provider.VoorIederItem(null, null, new Action<JalviRix.BouwModel.Item>((item) =>
                            {
                                JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwKoppelenLijst(item, bouwobjecten);

                            }), null, JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde, false);
                        }));
                    }
                }
                else
                {
                    // After a cancel, only a new knijpfilter that cannot be converted to plus
                    // resynchronises the entries with the stored relation.
                    if ((mode == OpbouwDialoogViewModel.Modus.KnijpFilter)
                        && viewmodel.KanNaarPlusOmzetten == false
                        && context == null)
                    {
                        UpdateUI();
                    }
                }
                // The dialog view model is cleaned up on both outcomes, after its results have
                // been read.
                viewmodel.Cleanup();
            });
            uievent.Send();
        }

        public RelayCommand OpbouwItemFilterToevoegen
        {
            get
            {
                return new RelayCommand(() => WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus.Filter, null));
            }
        }

        public RelayCommand OpbouwItemKnijpFilterToevoegen
        {
            get
            {
                return new RelayCommand(() => WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus.KnijpFilter, null));
            }
        }

        public RelayCommand OpbouwItemToevoegen
        {
            get
            {
                return new RelayCommand(() => WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus.Kiezen, null));
            }
        }


        public override void Cleanup()
        {
            base.Cleanup();

            // Each entry is cleaned up after the base, but the entries stay in the collection.
            foreach (OpbouwViewModel viewModel in OpbouwItems)
            {
                viewModel.Cleanup();
            }
        }

        public override bool DubbelKlik(bool voorBereik)
        {
            this.WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus.Kiezen, null);
            return true;
        }

        internal void VerwijderAlsDefault(OpbouwViewModel opbouwViewModel)
        {
            // Removes the default mark for the entry's object on every provider item; a null entry
            // passes a null object.
            Provider.VoorIederItem(null, null, new Action<JalviRix.BouwModel.Item>((item) => 
                {
                    JalviRix.BouwModel.BouwObject bo = null;
                    if (opbouwViewModel != null)
                    {
                        bo = opbouwViewModel.BouwObject;
                    }
                    JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwVerwijderDefault(item, bo);
                }), null, Item.DeelWaarde.ItemWaarde, true);
        }

        internal void ZetAlsDefault(OpbouwViewModel opbouwViewModel)
        {
            // Adds the default mark for the entry's object on every provider item; a null entry
            // passes a null object.
            Provider.VoorIederItem(null, null, new Action<JalviRix.BouwModel.Item>((item) =>
            {
                JalviRix.BouwModel.BouwObject bo = null;
                if (opbouwViewModel != null)
                {
                    bo = opbouwViewModel.BouwObject;
                }
                JalviRix.ObjectenLaag.OpbouwDiensten.OpbouwVoegtoeDefault(item, bo);
            }), null, Item.DeelWaarde.ItemWaarde, true);
        }
    }
}
