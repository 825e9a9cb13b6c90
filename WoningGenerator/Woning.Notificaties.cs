/*
 * Keeps a Woning in step with the objects it owns by hooking its handlers onto their change events
 * and turning those changes into its own PropertyChanged notifications. The Attach helpers wire up
 * building parts, groups, display orders, camera viewpoints, material sets and cost chapters. Most
 * handlers just re-raise under a collection-level property name. Some first adjust dependent
 * state: they rename references, drop emptied groups, retarget camera links or pick an allowed
 * option again. GetObsoleteProperties reads, by reflection, the members that data contract
 * deserialization left in ExtensionData.
 */
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using LorsaLin;
using DhGebouwModel;
using FenteNia;
using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
    public partial class Woning : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs when a group reports a removed brok. An emptied group is taken out of
        /// mGebouwdeelGroepen, and a group with exactly one brok left is renamed. A group that
        /// still has two or more broks is left unchanged.
        /// </summary>
        private void gebouwdeelGroep_GebouwbrokVerwijderd(object sender, EventArgs e)
        {
            var groep = sender as GebouwdeelGroep;
            if (!groep.Gebouwbrokken.Any())
            {
                // Deze groep is volledig leeggemaakt: wis hem.
                mGebouwdeelGroepen.Remove(groep);
            }
            else if (!groep.Gebouwbrokken.Tail().Any())
            {
                // Alleen het eerste gebouwbrok is overgebleven: de groep krijgt de naam van dat gebouwbrok
                groep.Naam = groep.Gebouwbrokken.First().Naam;
            }
        }

        #region notificatie afhandeling
        /// <summary>
        /// Runs when a special reference changes. A change of Naam, GetalWaarde or ActieveKeuze
        /// renames references. A change of neighbours or site references checks again which option
        /// of each gebouwdeel is allowed. Because the raise of "Gebouwbrokken" sits after both
        /// branches, every call ends with it, including calls for unrelated property names.
        /// </summary>
        private void BijzondereReferenties_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Naam" || e.PropertyName == "GetalWaarde" || e.PropertyName == "ActieveKeuze")
            {
                // sender (Woning.BijzondereReferenties) heeft zijn naam veranderd
                // vind in alle gebouwdelen het vervangen object
                var changedInstance = e as PropertyValueChangedEventArgs;
                // The loop variable is not passed on, so UpdateReferenties gets the same old and
                // new value once for every brok whose Dependencies contain the old value. It is
                // not called at all when no brok depends on it.
                foreach (Gebouwbrok gebouwdeel in Gebouwbrokken.Where(gebouwdeel => gebouwdeel.Dependencies.Contains(changedInstance.OldValue)))
                {
                    UpdateReferenties(new List<string> { changedInstance.OldValue as string }, changedInstance.NewValue as string, true);
                }
            }
            else if (e.PropertyName == "LinkerBuur" || e.PropertyName == "RechterBuur" || e.PropertyName == "SiteReferenties")
            {
                // Als de sitereferenties en buren vast staan, kunnen we bepalen in hoeverre elk Gebouwdeel mag worden meegenomen in de woning.
                foreach (var gebouwdeel in AlleGebouwdelen)
                {
                    // Each raise of the cache level is paired with exactly one lowering on both
                    // paths through the loop body: the continue path and the path that sets a new
                    // option. The lowering comes before ZetActieveOptie changes any state.
                    mToegestaanCache.VerhoogCacheNivo();
                    // The Or call turns the check result into a bool: the first lambda maps its
                    // case to false and the second passes the bool through, so only an explicit
                    // true counts as allowed.
                    if (IsToegestaan(Keuzes.GeefActieveOptie(gebouwdeel), null).Or(_ => false, b => b))
                    {
                        mToegestaanCache.VerlaagCacheNivo();
                        continue;
                    }

                    var vorigeOptie = Keuzes.GeefActieveOptie(gebouwdeel);
                    // vind een toegestane optie
                    var tweedeKeus = gebouwdeel.Opties
                        .FirstOrDefault(optie => IsToegestaan(optie, null).Or(_ => false, b => b))
                        ?? Keuzes.GeefActieveOptie(gebouwdeel);
                    mToegestaanCache.VerlaagCacheNivo();
                    Keuzes.ZetActieveOptie(gebouwdeel, tweedeKeus, false);
                    // UpdateActieveOpties runs only inside a batch update and only when the option
                    // really changed. When the option is unchanged or no batch is running, only
                    // the choice itself is updated here.
                    if (mBezigMetBatchUpdate && vorigeOptie != tweedeKeus)
                    {
                        UpdateActieveOpties(gebouwdeel);
                        // en de woning is nog steeds bezig met batchupdate
                        mBezigMetBatchUpdate = true;
                    }
                }
            }
            OnPropertyChanged("Gebouwbrokken");
        }

        private void BouwlaagDefinities_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("BouwlaagDefinities");
        }

        /// <summary>
        /// Subscribes Volgorde_CollectionChanged to the inner collection of each added key-value
        /// pair. Remove and Reset carry no NewItems and return early. Move is skipped because moved
        /// pairs are already subscribed. No PropertyChanged is raised here.
        /// </summary>
        private void AfbeeldVolgordes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null) { return; }
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                foreach (var newItem in e.NewItems)
                {
                    var newKvp = newItem as ObservableKeyValuePair<string, ObservableCollection<AfbeeldInformatie>>;
                    newKvp.Value.CollectionChanged += Volgorde_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Add and Replace only subscribe the new AfbeeldInformatie items, so their later edits
        /// reach info_PropertyChanged. Move, and actions without NewItems such as Remove, raise
        /// "AfbeeldVolgordes" at once. For example, adding an item raises nothing and removing one
        /// raises the event.
        /// </summary>
        private void Volgorde_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move && e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    var newInfo = newItem as AfbeeldInformatie;
                    newInfo.PropertyChanged += info_PropertyChanged;
                }
            }
            else
            {
                OnPropertyChanged("AfbeeldVolgordes");
            }
        }

        private void info_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("AfbeeldVolgordes");
        }

        private void camera_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // als de naam van een camerastandpunt wordt aangepast moet de koppeling in de tekenset worden bijgewerkt
            var valueChange = e as PropertyValueChangedEventArgs;
            // Events that are not value-change args, or that concern another property, skip the
            // retargeting and only raise "Camera".
            if (valueChange != null && valueChange.PropertyName == "Naam")
            {
                foreach (var set in Weergaves)
                {
                    // Only views of type "Camera" whose Koppeling matches the old name exactly are
                    // moved to the new name. Other views with the same text keep it.
                    if (set.WeergaveType == "Camera" && set.Koppeling == valueChange.OldValue as string)
                    {
                        set.Koppeling = valueChange.NewValue as string;
                    }
                }
            }

            OnPropertyChanged("Camera");
        }

        private void materiaalSet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("MateriaalSets");
        }

        private void kostenHoofdstuk_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("KostenHoofdstukken");
        }

        private void mTekeningVereisten_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("TekeningVereisten");
        }

        private void mSpiegelVervangRegels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("SpiegelVervangRegels");
        }


        #endregion

        #region Events
        /// <summary>
        /// Event dat optreedt wanneer de woning op een of andere manier wordt gewijzigd.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public delegate void ActieveOptieChangedEventHandler(GebouwdeelOptie optie);
        public event ActieveOptieChangedEventHandler ActieveOptieChanged;
        /// <summary>
        /// Uses the same local-copy pattern. Subscribers receive only the option, without a sender.
        /// </summary>
        protected virtual void OnActieveOptieChanged(GebouwdeelOptie optie)
        {
            ActieveOptieChangedEventHandler handler = ActieveOptieChanged;
            if (handler != null) handler(optie);
        }
        #endregion

        #region Hulpmethodes
        /// <summary>
        /// Wires each brok's PropertyChanged and then, by subtype, its options or child collection.
        /// Gebouwmodule children are attached recursively, so parts nested at any depth are
        /// covered. An unsupported subtype throws only after its PropertyChanged is already wired
        /// and after earlier items were attached. Calling this twice on the same brok adds the
        /// handlers twice, so each event then runs them twice.
        /// </summary>
        internal void AttachNotifier(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            foreach (var gebouwbrok in gebouwbrokken)
            {
                gebouwbrok.PropertyChanged += gebouwbrok_PropertyChanged;
                if (gebouwbrok is Gebouwdeel)
                {
                    (gebouwbrok as Gebouwdeel).Opties.CollectionChanged += Opties_CollectionChanged;
                }
                else if (gebouwbrok is Materiaalbrok)
                {
                    (gebouwbrok as Materiaalbrok).Opties.CollectionChanged += MateriaalOpties_CollectionChanged;
                }
                else if (gebouwbrok is Gebouwmodule)
                {
                    (gebouwbrok as Gebouwmodule).Gebouwbrokken.CollectionChanged += Gebouwbrokken_CollectionChanged;
                    AttachNotifier((gebouwbrok as Gebouwmodule).Gebouwbrokken);
                }
                else
                {
                    throw new DhException("Dit type gebouwbrok wordt nog niet ondersteund");
                }
            }
        }


        /// <summary>
        /// Each group gets both handlers: one for removed broks, which can delete or rename the
        /// group, and one for its own property changes.
        /// </summary>
        internal void AttachGroepNotifiers(IEnumerable<GebouwdeelGroep> groepen)
        {
            foreach (var groep in groepen)
            {
                groep.GebouwbrokVerwijderd += gebouwdeelGroep_GebouwbrokVerwijderd;
                groep.PropertyChanged += gebouwdeelGroep_PropertyChanged;
            }
        }

        /// <summary>
        /// Covers items already in a display order. Items added later are subscribed by
        /// Volgorde_CollectionChanged.
        /// </summary>
        internal void AttachVolgordeNotifier(IEnumerable<AfbeeldInformatie> volgorde)
        {
            foreach (var info in volgorde)
            {
                info.PropertyChanged += info_PropertyChanged;
            }
        }

        /// <summary>
        /// Hooks every viewpoint up so that a rename carries through to the Camera views in
        /// Weergaves.
        /// </summary>
        internal void AttachCameraNotifiers(IEnumerable<CameraStandpunt> standpunten)
        {
            foreach (var item in standpunten)
            {
                item.PropertyChanged += camera_PropertyChanged;
            }
        }

        /// <summary>
        /// Material sets and cost chapters are only re-raised under their collection name; their
        /// contents are not inspected.
        /// </summary>
        internal void AttachMateriaalSetNotifiers(IEnumerable<MateriaalSet> materiaalSets)
        {
            foreach (var item in materiaalSets)
            {
                item.PropertyChanged += materiaalSet_PropertyChanged;
            }
        }

        internal void AttachKostenHoofdstukNotifiers(IEnumerable<KostenRegelHoofdstuk> kostenHoofdstukken)
        {
            foreach (var item in kostenHoofdstukken)
            {
                item.PropertyChanged += kostenHoofdstuk_PropertyChanged;
            }
        }

        #endregion


        /// <summary>
        /// Reads the non-public Members property of ExtensionData by reflection and maps each
        /// member's Name to its unwrapped value. Null ExtensionData yields an empty dictionary. Two
        /// members with the same name make Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, object> GetObsoleteProperties(IExtensibleDataObject obj)
        {
            var result = new Dictionary<string, object>();
            if (obj.ExtensionData == null)
            {
                return new Dictionary<string, object>();
            }
            var members = obj.ExtensionData.GetType().GetProperty("Members", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(obj.ExtensionData, null) as System.Collections.IEnumerable;
            if (members != null)
            {
                foreach (var member in members)
                {
                    var eigenschapNaam = member.GetType().GetProperty("Name").GetValue(member, null);
                    var eigenschapWaarde = member.GetType().GetProperty("Value").GetValue(member, null);
                    if (eigenschapWaarde == null)
                    {
                        result.Add(eigenschapNaam as string, null);
                    }
                    else
                    {
                        // The member's Value is itself a wrapper, so its own Value property is
                        // read. For example, a member "Oud" whose wrapper holds 5 ends up as "Oud"
                        // → 5.
                        var subObject = eigenschapWaarde.GetType().GetProperty("Value").GetValue(eigenschapWaarde, null);
                        result.Add(eigenschapNaam as string, subObject);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// De cache voor het bepalen of opties toegestaan zijn
        /// </summary>
        public ToegestaanCache ToegestaanCache => mToegestaanCache;
    }
}
