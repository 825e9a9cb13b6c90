/*
 * Models one selectable building part: a list of options with one active option, formula strings
 * for relation, offsets, rotation and requirement, mirror flags, per-typology image names and
 * mirror flags, and post-processing recipes. Each setter stores the value and, only when it
 * changed, raises PropertyChanged; setters of formula strings also call UpdateDependencies, and
 * GetPropertiesWithDependencies lists those strings together with the formula strings of every
 * option. The active option's name is mirrored into ReceptVariabele, typed as integer, float or
 * string depending on whether all option names parse that way, and UpdateReceptVariabele rebuilds
 * it when options or the part's Naam change. Collection and item handlers turn edits to options,
 * recipes and the per-typology dictionaries into property notifications on this part. Copy builds
 * a deep copy, optionally binding camera standpoints and typologies to instances the caller
 * supplies.
 */
using LorsaLin;
using FenteNia;
using FlexCel.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace WoningGenerator
{
    [System.Diagnostics.DebuggerDisplay("Gebouwdeel: {Naam}")]
    public class Gebouwdeel : Gebouwbrok
    {
        private ObservableDictionary<Typologie, string> mAfbeeldnamenPerTypologie;
        /// <summary>
        /// Normally set through ActieveOptie, but ForceerDefaultOptie and Copy write it directly,
        /// which skips the ReceptVariabele update and the notification.
        /// </summary>
        private GebouwdeelOptie mActieveOptie;
        private ObservableCollection<GebouwdeelOptie> mOpties;
        private string mRelatie;
        private string mNabewerkingsRecept;
        private ObservableCollection<NabewerkingsRecept> mNabewerkingsRecepten;
        private string mX;
        private string mY;
        private string mZ;
        private string mRotatie;
        private bool mSpiegelXZ;
        private bool mSpiegelYZ;
        /// <summary>
        /// Expected to hold an entry whose key is the standard typology: GeefMeespiegelen falls
        /// back to it, and the collection handler puts back an entry named Standaard when it is
        /// removed.
        /// </summary>
        private ObservableDictionary<Typologie, bool> mMeespiegelenPerTypologie;
        private string mPlaatsingsPuntGebouwdeel;
        private string mPlaatsingspuntPuntNaam;
        private CameraStandpunt mCameraStandpunt;

        public ObservableDictionary<Typologie, string> AfbeeldnamenPerTypologie
        {
            get { return mAfbeeldnamenPerTypologie; }
            // The value must not be null, because the handler is attached to it. Assigning the
            // same instance again changes nothing and attaches no second handler.
            set
            {
                var oudeWaarde = AfbeeldnamenPerTypologie;
                mAfbeeldnamenPerTypologie = value;
                if (!ReferenceEquals(oudeWaarde, AfbeeldnamenPerTypologie))
                {
                    mAfbeeldnamenPerTypologie.CollectionChanged += AfbeeldNamenPerTypologie_CollectionChanged;
                    OnPropertyChanged("AfbeeldnamenPerTypologie");
                }
            }
        }

        public GebouwdeelOptie ActieveOptie
        {
            get { return mActieveOptie; }
            // Assigning null, or the instance already active, stores it but skips the variable
            // update and the notification.
            set
            {
                var oudeWaarde = ActieveOptie;
                mActieveOptie = value;
                if (ActieveOptie != null && !ReferenceEquals(ActieveOptie, oudeWaarde))
                {
                    // The existing ReceptVariabele keeps its type and only takes a new Waarde.
                    // Int32.Parse throws on a name that is not an integer, so an Integer variable
                    // needs integer option names.
                    if (ReceptVariabele != null)
                    {
                        if (ReceptVariabele.WaardeType == eItemWaardeType.Integer)
                        {
                            ReceptVariabele.Waarde = Int32.Parse(ActieveOptie.Naam);
                        }
                        else if (ReceptVariabele.WaardeType == eItemWaardeType.Float)
                        {
                            // A decimal comma is accepted: the name "2,5" becomes "2.5" and parses
                            // to 2.5 under the invariant culture.
                            ReceptVariabele.Waarde = Double.Parse(ActieveOptie.Naam.Replace(',', '.'), CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            ReceptVariabele.Waarde = ActieveOptie.Naam;
                        }
                    }

                    OnPropertyChanged("ActieveOptie");
                }
            }
        }

        public ObservableCollection<GebouwdeelOptie> Opties
        {
            get { return mOpties; }
            // The value must not be null, since it is enumerated at once. Every option gets this
            // part as Parent.
            set
            {
                var oudeWaarde = Opties;
                mOpties = value;

                foreach (GebouwdeelOptie optie in Opties)
                {
                    optie.Parent = this;
                }

                // An active option that is already set is kept, even when the new list does not
                // contain it. Otherwise the first option becomes active, or null for an empty
                // list.
                if (ActieveOptie == null)
                    ActieveOptie = Opties.FirstOrDefault();

                // The collection handler and the per-option handlers are attached on every
                // assignment. Recalculation and the notification happen only when the reference is
                // new.
                Opties.CollectionChanged += Opties_CollectionChanged;
                AttachOptieNotifiers(Opties);

                if (!ReferenceEquals(Opties, oudeWaarde))
                {
                    UpdateReceptVariabele();
                    UpdateDependencies();
                    OnPropertyChanged("Opties");
                }
            }
        }

        /// <summary>ID van het standaardrecept Gebouw, PrimairGebouw, TypologieGebouw, Gebouwdeel</summary>
        public string Relatie
        {
            get { return mRelatie; }
            set
            {
                var oudeWaarde = Relatie;
                mRelatie = value;
                // Relatie is one of the formula strings returned by GetPropertiesWithDependencies,
                // so any text change re-runs UpdateDependencies.
                if (Relatie != oudeWaarde)
                {
                    UpdateDependencies();
                    OnPropertyChanged("Relatie");
                }
            }
        }

        [Obsolete("De NabewerkingsRecept-property is vervangen door NabewerkingsRecepten")]
        public string NabewerkingsRecept
        {
            get { return mNabewerkingsRecept; }
            set
            {
                var oudeWaarde = NabewerkingsRecept;
                // The setter only raises a notification. GetPropertiesWithDependencies does not
                // list this value, so no dependency update follows.
                mNabewerkingsRecept = value;
                if (oudeWaarde != NabewerkingsRecept)
                {
                    OnPropertyChanged("NabewerkingsRecept");
                }
            }
        }

        public ObservableCollection<NabewerkingsRecept> NabewerkingsRecepten
        {
            get { return mNabewerkingsRecepten; }
            set
            {
                var oudeWaarde = NabewerkingsRecepten;
                mNabewerkingsRecepten = value;
                // A new collection gets the collection handler and a handler on each recipe, so
                // that editing any single recipe is also reported as a NabewerkingsRecepten
                // change.
                if (!ReferenceEquals(oudeWaarde, NabewerkingsRecepten))
                {
                    NabewerkingsRecepten.CollectionChanged += NabewerkingsRecepten_CollectionChanged;
                    AttachNabewerkingsReceptNotifiers(NabewerkingsRecepten);

                    OnPropertyChanged("NabewerkingsRecepten");
                }
            }
        }

        /// <summary>Offset in X (x, y of formule)</summary>
        public string X
        {
            get { return mX; }
            set
            {
                var oudeWaarde = X;
                mX = value;
                // X, Y, Z and Rotatie are compared as text, so "1" and "1.0" count as different
                // values and trigger UpdateDependencies.
                if (X != oudeWaarde)
                {
                    UpdateDependencies();
                    OnPropertyChanged("X");
                }
            }
        }

        /// <summary>Offset in Y (z of formule</summary>
        public string Y
        {
            get { return mY; }
            set
            {
                var oudeWaarde = Y;
                mY = value;
                if (Y != oudeWaarde)
                {
                    UpdateDependencies();
                    OnPropertyChanged("Y");
                }
            }
        }

        /// <summary>Offset in Z (hoogte of formule)</summary>
        public string Z
        {
            get { return mZ; }
            set
            {
                var oudeWaarde = Z;
                mZ = value;
                if (Z != oudeWaarde)
                {
                    UpdateDependencies();
                    OnPropertyChanged("Z");
                }
            }
        }

        /// <summary>Rotatie</summary>
        public string Rotatie
        {
            get { return mRotatie; }
            set
            {
                var oudeWaarde = Rotatie;
                mRotatie = value;
                if (Rotatie != oudeWaarde)
                {
                    UpdateDependencies();
                    OnPropertyChanged("Rotatie");
                }
            }
        }

        /// <summary>Spiegelt over de YZ-vlak</summary>
        public bool SpiegelXZ
        {
            get { return mSpiegelXZ; }
            set
            {
                var oudeWaarde = SpiegelXZ;
                mSpiegelXZ = value;
                // The mirror flags are not formula strings, so a change only raises a
                // notification.
                if (SpiegelXZ != oudeWaarde)
                {
                    OnPropertyChanged("SpiegelXZ");
                }
            }
        }

        /// <summary>Spiegelt over het XZ-vlak</summary>
        public bool SpiegelYZ
        {
            get { return mSpiegelYZ; }
            set
            {
                var oudeWaarde = SpiegelYZ;
                mSpiegelYZ = value;
                if (SpiegelYZ != oudeWaarde)
                {
                    OnPropertyChanged("SpiegelYZ");
                }
            }
        }

        public WeergaveInMenu WeergaveStijl
        {
            get { return mWeergaveStijl; }
            set
            {
                // The value defaults to WeergaveInMenu.Tekst through its field initialiser.
                var oudeWaarde = WeergaveStijl;
                mWeergaveStijl = value;
                if (oudeWaarde != WeergaveStijl)
                {
                    OnPropertyChanged("WeergaveStijl");
                }
            }
        }


        public int AantalKolommen
        {
            get { return mAantalKolommen; }
            set
            {
                // Clamps to at least one column, so 0 or -3 become 1. No notification is raised.
                mAantalKolommen = Math.Max(1, value);
            }
        }

        public ObservableDictionary<Typologie, bool> MeespiegelenPerTypologie
        {
            get { return mMeespiegelenPerTypologie; }
            set
            {
                var oudeWaarde = MeespiegelenPerTypologie;
                mMeespiegelenPerTypologie = value;
                // Besides outside callers, MeespiegelenPerTypologie_CollectionChanged uses this
                // setter when it rebuilds the dictionary, so the handler gets attached to the
                // rebuilt one.
                if (!ReferenceEquals(oudeWaarde, MeespiegelenPerTypologie))
                {
                    MeespiegelenPerTypologie.CollectionChanged += MeespiegelenPerTypologie_CollectionChanged;
                    OnPropertyChanged("MeespiegelenPerTypologie");
                }
            }
        }

        public string PlaatsingspuntGebouwdeel
        {
            get { return mPlaatsingsPuntGebouwdeel; }
            set
            {
                string oudeWaarde = PlaatsingspuntGebouwdeel;
                mPlaatsingsPuntGebouwdeel = value;
                // Only a notification is raised here, even though GetPropertiesWithDependencies
                // does list this value.
                if (oudeWaarde != PlaatsingspuntGebouwdeel)
                {
                    OnPropertyChanged("PlaatsingspuntGebouwdeel");
                }
            }
        }

        public string PlaatsingspuntPuntNaam
        {
            get { return mPlaatsingspuntPuntNaam; }
            set
            {
                string oudeWaarde = PlaatsingspuntPuntNaam;
                mPlaatsingspuntPuntNaam = value;
                if (oudeWaarde != PlaatsingspuntPuntNaam)
                {
                    OnPropertyChanged("PlaatsingspuntPuntNaam");
                }
            }
        }

        /// <summary>True: Dit gebouwdeel wordt weergegeven in de interface (wanneer het aan gebouwdeel-criteria voldoet)</summary>
        public bool Zichtbaar
        {
            get { return mZichtbaar; }
            set
            {
                bool oudeWaarde = Zichtbaar;
                // The field starts as true, so a new part is visible until it is turned off.
                mZichtbaar = value;

                if (Zichtbaar != oudeWaarde)
                {
                    OnPropertyChanged("Zichtbaar");
                }
            }
        }

        /// <summary>Het camerastandpunt waar dit gebouwdeel wordt gepositioneerd, relatief aan Wereld</summary>
        public CameraStandpunt CameraStandpunt
        {
            get { return mCameraStandpunt; }
            set
            {
                var oudeWaarde = CameraStandpunt;
                mCameraStandpunt = value;
                if (!ReferenceEquals(CameraStandpunt, oudeWaarde))
                {
                    OnPropertyChanged("CameraStandpunt");
                }
            }
        }

        /// <summary>
        /// Formule op welke gebouwdelen dit gebouwdeel kan worden gebouwd.
        /// </summary>
        public string Vereist
        {
            get { return mVereist; }
            set
            {
                var oudeWaarde = Vereist;
                mVereist = value;
                if (oudeWaarde != Vereist)
                {
                    // Vereist appears twice in GetPropertiesWithDependencies, once flagged as a
                    // boolean string and once as a plain formula, so any change re-runs
                    // UpdateDependencies.
                    UpdateDependencies();
                    OnPropertyChanged("Vereist");
                }
            }
        }

        /// <summary>
        /// Null until UpdateReceptVariabele runs with an active option, and each rebuild puts a new
        /// instance here. Copy calls Copy on it, so it must be set before a part is copied.
        /// </summary>
        public DhReVariabele ReceptVariabele { get; private set; }
        private WeergaveInMenu mWeergaveStijl = WeergaveInMenu.Tekst;
        private int mAantalKolommen = 1;
        private bool mZichtbaar = true;
        private String mVereist = "";

        /// <summary>
        /// The part listens to its own PropertyChanged so that a rename of Naam rebuilds
        /// ReceptVariabele. Opties and AfbeeldnamenPerTypologie get their CollectionChanged
        /// handlers only when they are assigned through their setters.
        /// </summary>
        public Gebouwdeel()
        {
            PropertyChanged += Gebouwdeel_PropertyChanged;
            mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>();
            mOpties = new ObservableCollection<GebouwdeelOptie>();

            mMeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>();
            mMeespiegelenPerTypologie.CollectionChanged += MeespiegelenPerTypologie_CollectionChanged;

            mNabewerkingsRecepten = new ObservableCollection<NabewerkingsRecept>();
            mNabewerkingsRecepten.CollectionChanged += NabewerkingsRecepten_CollectionChanged;
        }

        private void Gebouwdeel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // ReceptVariabele carries the part's Naam, so renaming the part has to rebuild it.
            if (e.PropertyName == "Naam")
                UpdateReceptVariabele();
        }

        private void Opties_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Removed or replaced options stop being tracked, and a removed active option gives way
            // to the first remaining one.
            if (e.OldItems != null && e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                foreach (GebouwdeelOptie optie in e.OldItems.OfType<GebouwdeelOptie>())
                    optie.PropertyChanged -= optie_PropertyChanged;
                if (ActieveOptie != null && !Opties.Contains(ActieveOptie))
                    ActieveOptie = Opties.FirstOrDefault();
            }

            // Removals and Reset carry no NewItems, so they only recalculate the receipt variable
            // and dependencies here.
            if (e.NewItems == null)
            {
                // An active option removed just before falls back to the first remaining option,
                // or to null. In that case UpdateReceptVariabele returns without changing
                // anything.
                UpdateReceptVariabele();
                UpdateDependencies();
                return;
            }

            // Only an Add with no active option picks one. It picks the first option in the
            // collection, which need not be the option just added.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && ActieveOptie == null)
            {
                ActieveOptie = Opties.First();
            }

            // Replace events also carry NewItems, so replacing options goes through this branch as
            // well and attaches handlers to the new items.
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                foreach (GebouwdeelOptie optie in e.NewItems.OfType<GebouwdeelOptie>())
                {
                    optie.Parent = this;
                }

                UpdateReceptVariabele();
                UpdateDependencies();

                AttachOptieNotifiers(e.NewItems.OfType<GebouwdeelOptie>());
            }
        }

        private void NabewerkingsRecepten_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Every change, removals included, is reported. Only added or replaced recipes get an
            // item handler.
            OnPropertyChanged("NabewerkingsRecepten");

            if (e.NewItems == null)
                return;

            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                AttachNabewerkingsReceptNotifiers(e.NewItems.OfType<NabewerkingsRecept>());
            }
        }

        /// <summary>
        /// Does not check for existing subscriptions, so calling it twice for the same option
        /// subscribes twice and its events are then handled twice.
        /// </summary>
        internal void AttachOptieNotifiers(IEnumerable<GebouwdeelOptie> opties)
        {
            foreach (WoningGenerator.GebouwdeelOptie optie in opties)
            {
                optie.PropertyChanged += optie_PropertyChanged;
            }
        }

        internal void AttachNabewerkingsReceptNotifiers(IEnumerable<WoningGenerator.NabewerkingsRecept> nabewerkingsRecepten)
        {
            foreach (NabewerkingsRecept recept in nabewerkingsRecepten)
            {
                recept.PropertyChanged += nabewerkingsRecept_PropertyChanged;
            }
        }

        /// <summary>
        /// Forwards option edits to this part. Renames are checked for duplicates, requirement and
        /// status changes are re-raised with the option as argument, and most changes end in
        /// UpdateDependencies.
        /// </summary>
        private void optie_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Naam")
            {
                var optie = sender as GebouwdeelOptie;

                // Controleer of er al een optie met deze *nieuwe* naam bestaat
                if (Opties.Any((bestaand => !ReferenceEquals(bestaand, optie) && bestaand.Naam == optie.Naam)))
                {
                    // Renaming re-enters this handler. Renaming an option to "A" while another "A"
                    // exists gives "A_kopie", or "A_kopie_kopie" if that name is also taken. The
                    // inner call then takes the else branch, and the outer call still runs
                    // UpdateDependencies and raises Opties afterwards.
                    optie.Naam = optie.Naam + "_kopie";
                }
                else // Update bijbehorende receptvariabele
                {
                    UpdateReceptVariabele();

                    // A Naam change must arrive as PropertyValueChangedEventArgs, otherwise the
                    // cast throws InvalidCastException.
                    OnPropertyChanged("OptieNaam", ((PropertyValueChangedEventArgs)e).OldValue, ((PropertyValueChangedEventArgs)e).NewValue);
                }
            }
            else if (e.PropertyName == "Vereist")
            {
                OnPropertyChanged("OptieVereist", sender);
            }
            else if (e.PropertyName == "StatusPerTypologie")
            {
                // Status changes are only forwarded. The early return skips UpdateDependencies,
                // since status values are not among the formula strings.
                OnPropertyChanged("StatusPerTypologie", sender);
                return;
            }

            UpdateDependencies();

            // Only these properties change what Opties exposes in a way that is reported as an
            // Opties change. Other option properties stop after UpdateDependencies.
            if (new[] { "Naam", "RelatieOverride", "Vereist", "OffsetX", "OffsetY", "OffsetZ" }.Contains(e.PropertyName))
                OnPropertyChanged("Opties");
        }

        private void nabewerkingsRecept_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("NabewerkingsRecepten");
        }

        /// <summary>
        /// Any edit to the image names, including a value change for an existing typology, becomes
        /// a property notification on the part.
        /// </summary>
        private void AfbeeldNamenPerTypologie_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("AfbeeldNamenPerTypologie");
        }

        private void MeespiegelenPerTypologie_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Standaard kan niet worden verwijderd, maar de waarde ervan kan worden gewijzigd. Als hij wordt verwijderd, vervang hem daarom.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null && e.OldItems.Count > 0 && ((ObservableKeyValuePair<Typologie, bool>)e.OldItems[0]).Key.Naam == "Standaard")
            {
                // When the Standaard entry is removed, the dictionary is rebuilt from the
                // removed Standaard entry and the remaining entries, which keep their own values.
                // The new dictionary goes through the setter, which attaches the handler and raises the
                // notification, so the return skips a second notification.
                var standaard = (ObservableKeyValuePair<Typologie, bool>)e.OldItems[0];
                this.MeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>(new[] { new ObservableKeyValuePair<Typologie, bool>(standaard.Key, standaard.Value) }.Concat(MeespiegelenPerTypologie.Where((kv) => !ReferenceEquals(kv.Key, standaard.Key)).Select((kv) => new ObservableKeyValuePair<Typologie, bool>(kv.Key, kv.Value))));
                return;
            }

            // Adds, replacements, value edits and removals of entries other than Standaard only
            // raise the notification.
            OnPropertyChanged("MeespiegelenPerTypologie");
        }

        /// <summary>
        /// Fields are written directly so that the copy does not fire notifications or
        /// UpdateDependencies while it is being built. The two Plaatsingspunt setters do raise
        /// notifications, but at that point only the copy's own Naam listener is attached, and it
        /// ignores them.
        /// </summary>
        public override Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null, IEnumerable<Typologie> typologieen = null, IEnumerable<MateriaalSet> materiaalSets = null)
        {
            var copy = new Gebouwdeel();

            // Setting mNaam directly does not rebuild ReceptVariabele. It is copied further down
            // together with its current Waarde.
            copy.mNaam = Naam;
            copy.mId = Id;
            copy.mRelatie = Relatie;
            // Recipes are copied one by one, and the new collection and its items are wired up
            // exactly as the NabewerkingsRecepten setter would do it.
            copy.mNabewerkingsRecepten = new ObservableCollection<NabewerkingsRecept>(NabewerkingsRecepten.Select(recept => recept.Copy()));
            copy.mNabewerkingsRecepten.CollectionChanged += copy.NabewerkingsRecepten_CollectionChanged;
            copy.AttachNabewerkingsReceptNotifiers(copy.mNabewerkingsRecepten);
            copy.mRotatie = Rotatie;
            copy.mSpiegelXZ = SpiegelXZ;
            copy.mSpiegelYZ = SpiegelYZ;
            copy.mX = X;
            copy.mY = Y;
            copy.mZ = Z;
            copy.PlaatsingspuntGebouwdeel = PlaatsingspuntGebouwdeel;
            copy.PlaatsingspuntPuntNaam = PlaatsingspuntPuntNaam;
            copy.mZichtbaar = Zichtbaar;
            copy.ReceptVariabele = this.ReceptVariabele.Copy() as DhReVariabele; copy.ReceptVariabele.Waarde = this.ReceptVariabele.Waarde;
            // Dependencies are copied item by item rather than recalculated from the copied
            // formula strings.
            copy.mDependencies = new HashSet<PadDependency>(Dependencies.Select((dependency) => dependency.Copy()));
            copy.mWeergaveStijl = WeergaveStijl;
            copy.mAantalKolommen = AantalKolommen;
            copy.mVereist = Vereist;

            if (this.CameraStandpunt != null)
            {
                if (cameraStandpunten == null)
                {
                    copy.mCameraStandpunt = this.CameraStandpunt.Copy();
                }
                else
                {
                    // With a list given, the standpoint with the same Naam is reused. If none
                    // matches, the first standpoint in the list is used, or null when the list is
                    // empty.
                    copy.mCameraStandpunt = cameraStandpunten.FirstOrDefault((standpunt) => standpunt.Naam == this.CameraStandpunt.Naam) ?? cameraStandpunten.FirstOrDefault();
                }
            }

            // Options are copied with the same standpoint and typology lists, then given the copy
            // as Parent and wired up like in the Opties setter.
            copy.mOpties = new ObservableCollection<GebouwdeelOptie>(this.Opties.Select(optie => optie.Copy(cameraStandpunten, typologieen)).ToList());
            foreach (GebouwdeelOptie optie in copy.mOpties)
            {
                optie.Parent = copy;
            }
            copy.mOpties.CollectionChanged += copy.Opties_CollectionChanged;
            copy.AttachOptieNotifiers(copy.mOpties);

            if (typologieen == null)
            {
                copy.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select((kv) => kv.Copy()));
                copy.mMeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>(MeespiegelenPerTypologie.Select((kv) => kv.Copy()));
            }
            else
            {
                // Each key is replaced by the supplied typology with the same ID. First throws
                // InvalidOperationException when the list has no typology with that ID.
                copy.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select((kv) => new ObservableKeyValuePair<Typologie, string>(typologieen.First((typologie) => typologie.ID == kv.Key.ID), kv.Value)));
                copy.mMeespiegelenPerTypologie = new ObservableDictionary<Typologie, bool>(MeespiegelenPerTypologie.Select((kv) => new ObservableKeyValuePair<Typologie, bool>(typologieen.First((typologie) => typologie.ID == kv.Key.ID), kv.Value)));
            }

            copy.mAfbeeldnamenPerTypologie.CollectionChanged += copy.AfbeeldNamenPerTypologie_CollectionChanged;
            copy.mMeespiegelenPerTypologie.CollectionChanged += copy.MeespiegelenPerTypologie_CollectionChanged;

            // The active option is found again by name among the copied options. ActieveOptie must
            // not be null here, and if names are duplicated the first match wins.
            copy.mActieveOptie = copy.Opties.FirstOrDefault(optie => optie.Naam == ActieveOptie.Naam);
            return copy;
        }

        public bool GeefMeespiegelen(Typologie typologie)
        {
            // Uses the typology's own entry when it has one. Otherwise it uses the value of the
            // entry whose key IsStandaard; for example, a typology with no entry next to Standaard
            // → true gives true. First throws when there is no standard entry.
            if (MeespiegelenPerTypologie.ContainsKey(typologie))
            {
                return MeespiegelenPerTypologie[typologie];
            }
            else
            {
                return MeespiegelenPerTypologie.First((kv) => kv.Key.IsStandaard).Value;
            }
        }

        public string GeefAfbeeldnaam(Woning woning, bool gebruikFallback = true)
        {
            // Passes the part's Naam as fallback only when gebruikFallback is true, and null
            // otherwise.
            return woning.GeefAfbeeldNaam(AfbeeldnamenPerTypologie, this, gebruikFallback ? Naam : null);
        }

        public void ForceerDefaultOptie(Typologie actieveTypologie, IEnumerable<Typologie> typologieen)
        {
            // First looks for an option marked default for the active typology, then for one
            // marked default for the standard typology from the supplied list. That list is
            // searched only when the first search fails and there are options to test, and First
            // throws if it has no standard typology.
            GebouwdeelOptie defaultOptie = Opties.FirstOrDefault((optie) => optie.StatusPerTypologie.ContainsKey(actieveTypologie) && optie.StatusPerTypologie[actieveTypologie].IsDefault) ??
                                           Opties.FirstOrDefault((optie) => optie.StatusPerTypologie.ContainsKey(typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[typologieen.First(typologie => typologie.IsStandaard)].IsDefault);

            // When no default is found the active option stays as it was. The field is written
            // directly, so ReceptVariabele keeps its old Waarde and no notification is raised.
            if (defaultOptie != null)
                mActieveOptie = defaultOptie;
        }

        private void UpdateReceptVariabele()
        {
            if (ActieveOptie == null)
                return;

            int intWaarde = 0;
            double doubleWaarde = 0;
            // The variable type comes from all option names together. Names "1", "2", "3" give
            // Integer; "1" and "2,5" give Float; "1" and "groot" give String.
            bool allOptiesIntegers = Opties.All((optie) => Int32.TryParse(optie.Naam, out intWaarde));
            // Like the ActieveOptie setter, this swaps ',' for '.' and parses with the invariant
            // culture.
            bool isOptieFloats = !allOptiesIntegers && Opties.All((optie) => Double.TryParse(optie.Naam.Replace(',', '.'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleWaarde));

            if (allOptiesIntegers)
            {
                // TryParse leaves 0 when the active name does not parse, for example for an active
                // option that is not in Opties.
                Int32.TryParse(ActieveOptie.Naam, out intWaarde);
                ReceptVariabele = new DhReVariabele() { Naam = Naam, Waarde = intWaarde, WaardeType = eItemWaardeType.Integer };
            }
            else if (isOptieFloats)
            {
                Double.TryParse(ActieveOptie.Naam.Replace(',', '.'), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleWaarde);
                ReceptVariabele = new DhReVariabele() { Naam = Naam, Waarde = doubleWaarde, WaardeType = eItemWaardeType.Float };
            }
            else
            {
                // String is the fallback for any mix that is not fully numeric. The name is stored
                // unchanged.
                ReceptVariabele = new DhReVariabele() { Naam = Naam, Waarde = ActieveOptie.Naam, WaardeType = eItemWaardeType.String };
            }
        }

        /// <summary>
        /// The part contributes eight entries, Vereist flagged true and then seven plain formulas.
        /// Each option adds one entry per image, its own Vereist flagged true and four formulas.
        /// One option with two typology images therefore gives 8 + 2 + 1 + 4 = 15 entries, and a
        /// null Opties gives only the eight of the part.
        /// </summary>
        protected override IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies()
        {
            return new PropertyWithDependency[] {
                /* Boolean-strings die kunnen worden nageslagen in het formuleveld Vereist wanneer het gebouwdeel wordt toegevoegd. */
                new PropertyWithDependency(Vereist, true),
            }.Concat(
                /* String-properties met formules */
                new[] { Relatie, Vereist, Rotatie, X, Y, Z, PlaatsingspuntGebouwdeel }.Select(prop => new PropertyWithDependency(prop, false))).Concat(
                /* Opties: path-properties op opties, en string-properties met formules */
                Opties != null ? Opties.SelectMany(optie => optie.AfbeeldingenPerTypologie
                    .Select((kv) => new PropertyWithDependency(kv.Value, false))
                    .Concat(new PropertyWithDependency[] {
                            /* Boolean-strings die kunnen worden nageslagen in het formuleveld Vereist wanneer de optie wordt toegevoegd. */
                            new PropertyWithDependency(optie.Vereist, true),
                    })
                    .Concat(new[] { optie.RelatieOverride, optie.OffsetX, optie.OffsetY, optie.OffsetZ }.Select(prop => new PropertyWithDependency(prop, false)))
                    ) : Enumerable.Empty<PropertyWithDependency>());
        }
    }
}
