/*
 * Holds one selectable option of a parent Gebouwdeel as a change-notifying model, with
 * per-Typologie dictionaries for image names, image files and TypologieStatus, plus label
 * consequences, advice links, follow-up links and comfort ratings. Each setter compares the old
 * and new value and raises PropertyChanged only when they differ. Handlers turn edits inside the
 * typology dictionaries into property changes, and the constructor, Copy and Sanitize attach them
 * to fresh dictionaries. Image paths are resolved against a WoningInstantie, falling back to the
 * standard typology and an optional mirrored folder. Sanitize normalizes loaded data: it snaps
 * statuses to shared instances, removes duplicate image names and derives a missing Functie.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Regelgeving.Labels;
using CylaZo.Geometrie;
using CylaZo.WoningInstantie;
using System.Text.RegularExpressions;

namespace CylaZo.BlokDefinitie
{
    [System.Diagnostics.DebuggerDisplay("{Naam}")]
    public class GebouwdeelOptie : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared status instances; FixTypologieStatus replaces every status value with the entry
        /// here whose IsToegestaan, IsDefault and AlsStandaard all match, so options end up
        /// referencing these objects. If a combination has no entry here, that First call throws
        /// InvalidOperationException.
        /// </summary>
        private static readonly List<TypologieStatus> mStatussen = new List<TypologieStatus>
        {
            new TypologieStatus{ IsToegestaan = false, IsDefault = false },
            new TypologieStatus{ IsToegestaan = true, IsDefault = false },
            new TypologieStatus{ IsToegestaan = true, IsDefault = true },
            new TypologieStatus { AlsStandaard = true, IsToegestaan = true }
        };
        public static IEnumerable<TypologieStatus> Statussen => mStatussen;

        /// <summary>
        /// The order matters: the constructor takes Skip(1).First(), so the second entry
        /// (FunctieStatus.Geometrie) is the default Functie of a new option.
        /// </summary>
        private static readonly List<FunctieStatus> mFuncties = new List<FunctieStatus>
        {
            new FunctieStatus(FunctieStatus.Geen),
            new FunctieStatus(FunctieStatus.Geometrie),
            new FunctieStatus(FunctieStatus.Gebouwmodel),
            new FunctieStatus(FunctieStatus.Energiepakket)
        };
        public static IEnumerable<FunctieStatus> Functies => mFuncties;

        private Gebouwdeel mParent;
        /// <summary>
        /// GeefStatus, VulFunctieStatusIn and GeefRelatiefAfbeeldingPad dereference Parent, so it
        /// must be set before they are called; Copy leaves it null on the copy.
        /// </summary>
        public Gebouwdeel Parent
        {
            get { return mParent; }
            set
            {
                var oldValue = Parent;
                mParent = value;
                if (oldValue != Parent)
                    OnPropertyChanged("Parent");
            }
        }

        private int mId;
        public int Id
        {
            get => mId;
            set
            {
                var oldValue = Id;
                mId = value;
                if (oldValue != Id)
                {
                    OnPropertyChanged(nameof(Id));
                }
            }
        }

        private Guid mPersistenceId;
        public Guid PersistenceId
        {
            get => mPersistenceId;
            set
            {
                var oldValue = PersistenceId;
                mPersistenceId = value;
                if (oldValue != PersistenceId)
                {
                    OnPropertyChanged(nameof(PersistenceId));
                }
            }
        }

        private string mNaam;
        public string Naam
        {
            get { return mNaam; }
            set
            {
                var oldValue = Naam;
                mNaam = value;
                // Only Naam uses the three-argument overload, so subscribers receive a
                // PropertyValueChangedEventArgs carrying both the old and the new name.
                if (Naam != oldValue)
                    OnPropertyChanged("Naam", oldValue, value);
            }
        }

        private ObservableDictionary<Typologie, string> mAfbeeldnamenPerTypologie;
        public ObservableDictionary<Typologie, string> AfbeeldnamenPerTypologie
        {
            get { return mAfbeeldnamenPerTypologie; }
            set
            {
                var oldValue = AfbeeldnamenPerTypologie;
                mAfbeeldnamenPerTypologie = value;
                // Attaching the forwarding handler makes adds, removes and replacements inside the
                // new dictionary surface as a change of this property.
                AfbeeldnamenPerTypologie.CollectionChanged += AfbeeldnamenPerTypologie_CollectionChanged;

                if (oldValue != AfbeeldnamenPerTypologie)
                    OnPropertyChanged("AfbeeldnamenPerTypologie");
            }
        }

        private bool mAfbeeldingGenereren;
        public bool AfbeeldingGenereren
        {
            get => mAfbeeldingGenereren;
            set
            {
                var oldValue = AfbeeldingGenereren;
                mAfbeeldingGenereren = value;
                if (oldValue != AfbeeldingGenereren)
                    OnPropertyChanged(nameof(AfbeeldingGenereren));
            }
        }

        private IcoonGeneratieSettings mIcoonGeneratieSettings = new IcoonGeneratieSettings();

        public IcoonGeneratieSettings IcoonGeneratieSettings
        {
            get => mIcoonGeneratieSettings;
            set
            {
                var oldValue = IcoonGeneratieSettings;
                mIcoonGeneratieSettings = value;
                if (oldValue != IcoonGeneratieSettings)
                {
                    OnPropertyChanged(nameof(IcoonGeneratieSettings));
                }
            }
        }

        /// <summary>
        /// Unlike the other two typology dictionaries, neither this setter nor the constructor
        /// attaches a collection handler; Copy and Sanitize attach
        /// AfbeeldingenPerTypologie_CollectionChanged.
        /// </summary>
        private ObservableDictionary<Typologie,string> mAfbeeldingenPerTypologie;
        public ObservableDictionary<Typologie, string> AfbeeldingenPerTypologie
        {
            get { return mAfbeeldingenPerTypologie; }
            set
            {
                var oldValue = AfbeeldingenPerTypologie;
                mAfbeeldingenPerTypologie = value;

                if (oldValue != AfbeeldingenPerTypologie)
                    OnPropertyChanged("AfbeeldingenPerTypologie");
            }
        }

        /// <summary>
        /// An empty or null override makes VulFunctieStatusIn fall back to Parent.Relatie.
        /// </summary>
        private string mRelatieOverride = "";
        public string RelatieOverride
        {
            get { return mRelatieOverride; }
            set
            {
                var oldValue = RelatieOverride;
                mRelatieOverride = value;
                if (RelatieOverride != oldValue)
                    OnPropertyChanged("RelatieOverride");
            }
        }

        /// <summary>
        /// Read only by VulFunctieStatusIn to derive Functie when it is null; it starts as true, so
        /// an option whose flag was never set counts as having geometry.
        /// </summary>
        private bool mHeeftGeometrie = true;
        [Obsolete("De eigenschap HeeftGeometrie is obsoleet. Gebruik de eigenschap Functie.")]
        public bool HeeftGeometrie
        {
            get { return mHeeftGeometrie; }
            set
            {
                var oldValue = mHeeftGeometrie;
                mHeeftGeometrie = value;
                if (mHeeftGeometrie != oldValue)
                {
                    OnPropertyChanged("HeeftGeometrie");
                }
            }
        }

        /// <summary>
        /// Together with mHeeftGeometrie this picks Functie in VulFunctieStatusIn; when both are
        /// true, Gebouwmodel wins and a warning is logged.
        /// </summary>
        private bool mHeeftGebouwModel;
        [Obsolete("De eigenschap HeeftGebouwmodel is obsoleet. Gebruik de eigenschap Functie.")]
        public bool HeeftGebouwModel
        {
            get { return mHeeftGebouwModel; }
            set
            {
                var oldValue = mHeeftGebouwModel;
                mHeeftGebouwModel = value;
                if (mHeeftGebouwModel != oldValue)
                {
                    OnPropertyChanged("HeeftGebouwModel");
                }
            }
        }

        /// <summary>
        /// Starts as the Geometrie entry from the constructor; Sanitize only recomputes it when it
        /// has become null.
        /// </summary>
        private FunctieStatus mFunctie;
        public FunctieStatus Functie
        {
            get
            {
                return mFunctie;
            }
            set
            {
                var oldValue = Functie;
                mFunctie = value;
                if (oldValue != Functie)
                {
                    OnPropertyChanged("Functie");
                }
            }
        }

        private string mVereist;
        public string Vereist
        {
            get { return mVereist; }
            set
            {
                var oldValue = Vereist;
                mVereist = value;
                if (Vereist != oldValue)
                    OnPropertyChanged("Vereist");
            }
        }

        /// <summary>
        /// Offsets are kept as raw strings; nothing in this class parses them.
        /// </summary>
        private string mOffsetX;
        public string OffsetX
        {
            get { return mOffsetX; }
            set
            {
                var oldValue = OffsetX;
                mOffsetX = value;
                if (oldValue != OffsetX)
                    OnPropertyChanged("OffsetX");
            }
        }

        private string mOffsetY;
        public string OffsetY
        {
            get { return mOffsetY; }
            set
            {
                var oldValue = OffsetY;
                mOffsetY = value;
                if (oldValue != OffsetY)
                    OnPropertyChanged("OffsetY");
            }
        }

        private string mOffsetZ;
        public string OffsetZ
        {
            get { return mOffsetZ; }
            set
            {
                var oldValue = OffsetZ;
                mOffsetZ = value;
                if (oldValue != OffsetZ)
                    OnPropertyChanged("OffsetZ");
            }
        }

        private string mTooltip;
        public string Tooltip
        {
            get { return mTooltip; }
            set
            {
                var oldValue = Tooltip;
                mTooltip = value;
                if (oldValue != Tooltip)
                {
                    OnPropertyChanged("Tooltip");
                }
            }
        }

        private string mPreviewAfbeelding;
        public string PreviewAfbeelding
        {
            get { return mPreviewAfbeelding; }
            set
            {
                var oldValue = PreviewAfbeelding;
                mPreviewAfbeelding = value;
                if (oldValue != PreviewAfbeelding)
                    OnPropertyChanged("PreviewAfbeelding");
            }
        }

        private bool mUitgeschakeld;
        public bool Uitgeschakeld
        {
            get { return mUitgeschakeld; }
            set
            {
                var oldValue = Uitgeschakeld;
                mUitgeschakeld = value;
                if (oldValue != Uitgeschakeld)
                {
                    OnPropertyChanged("Uitgeschakeld");
                }
            }
        }

        /// <summary>
        /// GeefStatus looks up the entry whose key IsStandaard with First, so this dictionary must
        /// contain a standard typology or that call throws.
        /// </summary>
        private ObservableDictionary<Typologie, TypologieStatus> mStatusPerTypologie;
        public ObservableDictionary<Typologie, TypologieStatus> StatusPerTypologie
        {
            get { return mStatusPerTypologie; }
            set
            {
                var oldValue = StatusPerTypologie;
                mStatusPerTypologie = value;
                StatusPerTypologie.CollectionChanged += StatusPerTypologie_CollectionChanged;

                if (oldValue != StatusPerTypologie)
                {
                    OnPropertyChanged("StatusPerTypologie");
                }
            }
        }

        private ObservableDictionary<LabelVraagType, LabelAntwoordType> mLabelConsequenties = new();
        public ObservableDictionary<LabelVraagType, LabelAntwoordType> LabelConsequenties
        {
            get { return mLabelConsequenties; }
            set
            {
                var oldValue = LabelConsequenties;
                mLabelConsequenties = value;

                if (oldValue != LabelConsequenties)
                {
                    OnPropertyChanged("LabelConsequenties");
                }
            }
        }

        private ObservableCollection<AdviesLink> mAdviesLinks = new();
        public ObservableCollection<AdviesLink> AdviesLinks
        {
            get { return mAdviesLinks; }
            set
            {
                var oldValue = AdviesLinks;
                mAdviesLinks = value;

                if (oldValue != AdviesLinks)
                {
                    OnPropertyChanged("AdviesLinks");
                }
            }
        }

        private ObservableCollection<VervolgvraagLink> mVervolgvraagLinks = new();

        public ObservableCollection<VervolgvraagLink> VervolgvraagLinks
        {
            get
            {
                return mVervolgvraagLinks;
            }
            set
            {
                var oldValue = VervolgvraagLinks;
                mVervolgvraagLinks = value;
                if (oldValue != VervolgvraagLinks)
                {
                    OnPropertyChanged("VervolgvraagLinks");
                }
            }
        }

        /// <summary>
        /// A plain List: edits to its items or membership raise nothing; only replacing the whole
        /// list raises ComfortRatings.
        /// </summary>
        private List<ComfortRating> mComfortRatings = new();
        public List<ComfortRating> ComfortRatings
        {
            get { return mComfortRatings; }
            set
            {
                var oldValue = ComfortRatings;
                mComfortRatings = value;
                if (oldValue != ComfortRatings)
                {
                    OnPropertyChanged("ComfortRatings");
                }
            }
        }

        /// <summary>
        /// Sets fields directly, so construction raises no PropertyChanged; the images dictionary
        /// gets no collection handler here.
        /// </summary>
        public GebouwdeelOptie()
        {
            mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>();
            mAfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>();
            mStatusPerTypologie = new ObservableDictionary<Typologie, TypologieStatus>();

            mStatusPerTypologie.CollectionChanged += StatusPerTypologie_CollectionChanged;
            mAfbeeldnamenPerTypologie.CollectionChanged += AfbeeldnamenPerTypologie_CollectionChanged;
            mFunctie = Functies.Skip(1).First();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe between the null
            // check and the call from causing a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Used by Naam so listeners can react to the old value as well as the new one, for example
        /// to rename references.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }

        /// <summary>
        /// Delegates to the woning; with gebruikFallback false it passes null instead of Naam, so
        /// the option's own name is not offered as a fallback.
        /// </summary>
        public string GeefAfbeeldNaam(WoningInstantie.WoningInstantie woning, bool gebruikFallback = true)
        {
            return woning.GeefAfbeeldNaam(AfbeeldnamenPerTypologie, Parent, gebruikFallback ? Naam : null);
        }

        /// <summary>
        /// Matches an optional minus, digits and an optional dot or comma fraction, allowing
        /// trailing but not leading whitespace. "-12,5 " matches, while " 3", "3." and "1e3" do
        /// not. A null Naam makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public bool IsNumeriekeOptie()
        {
            return Regex.IsMatch(Naam, @"^-?\d+([\.,]\d+)?\s*$");
        }

        /// <summary>
        /// The typology is first replaced by the definition's override for the parent. A non-empty
        /// exact entry is used as-is with no mirror check. Otherwise the standard-typology entry is
        /// used, optionally from the mirrored folder. ".png" is appended before the relative path
        /// is built, and "" means there is no image.
        /// </summary>
        public string GeefRelatiefAfbeeldingPad(Typologie typologie, WoningInstantie.WoningInstantie woning, string subMap, string absoluutAfbeeldingenPad)
        {
            string afbeeldingGebouwdeelOptie = "";

            typologie = woning.Definitie.GeefTypologieOverride(typologie, Parent);
            if (AfbeeldingenPerTypologie.ContainsKey(typologie)
                && !string.IsNullOrEmpty(AfbeeldingenPerTypologie[typologie]))
            {
                afbeeldingGebouwdeelOptie = AfbeeldingenPerTypologie[typologie];
            }
            else
            {
                // FirstOrDefault yields null when no key IsStandaard, which ends the lookup with
                // "".
                var kv = (from kvp in AfbeeldingenPerTypologie where kvp.Key.IsStandaard select kvp).FirstOrDefault();
                if (kv == null)
                {
                    //Als het gebouwdeeloptie geen pad meegeeft, dan bestaat het plaatje gewoon niet!
                    return "";
                }
                afbeeldingGebouwdeelOptie = kv.Value;
                if (string.IsNullOrEmpty(afbeeldingGebouwdeelOptie))
                {
                    return "";
                }

                var mapGespiegeld = "gespiegeld";

                // Mirroring needs both the typology to require it for this woning and the parent
                // to agree to mirror for it.
                var vereistSpiegelMinimap =
                       typologie.MoetGespiegeldWorden(woning) &&
                       Parent.GeefMeespiegelen(typologie, woning.Definitie);

                if (vereistSpiegelMinimap)
                {
                    // The mirrored file is only used if it exists on disk. For example, with the
                    // value "dak_a" and an existing gespiegeld/dak_a.png under the root and
                    // subfolder, the name becomes gespiegeld/dak_a; otherwise the unmirrored name
                    // stays.
                    string pathGespiegeld = BestandZoeker.GeefBestandAbsoluut(absoluutAfbeeldingenPad, subMap, Path.Combine(mapGespiegeld, afbeeldingGebouwdeelOptie + ".png"));
                    if (File.Exists(pathGespiegeld))
                    {
                        afbeeldingGebouwdeelOptie = Path.Combine(mapGespiegeld, afbeeldingGebouwdeelOptie);
                    }
                }
            }

            string relatiefPath = BestandZoeker.GeefBestandRelatief(absoluutAfbeeldingenPad, subMap, afbeeldingGebouwdeelOptie + ".png");
            return relatiefPath;
        }


        /// <summary>
        /// PreviewAfbeelding is a bare name; ".png" is appended and resolved relative to the given
        /// root and subfolder.
        /// </summary>
        public string GeefRelatiefPreviewAfbeeldingPad(string subMap, string absoluutAfbeeldingenPad)
        {
            string relatiefPath = BestandZoeker.GeefBestandRelatief(absoluutAfbeeldingenPad, subMap, PreviewAfbeelding + ".png");
            return relatiefPath;
        }

        /// <summary>
        /// When the definition does not allow typology overrides at all levels and the parent
        /// Gebouwdeel is itself nested, the typology argument is ignored and the standard
        /// typology's status is returned.
        /// </summary>
        public TypologieStatus GeefStatus(Typologie typologie, Woning definitie)
        {
            if (!definitie.TypologieOverridesOpAlleNiveaus && Parent.Parent != null)
            {
                return StatusPerTypologie.First(kv => kv.Key.IsStandaard).Value;
            }
            else
            {
                // A missing entry or one marked AlsStandaard falls through to the standard
                // typology's status; both branches throw if no key IsStandaard.
                if (StatusPerTypologie.ContainsKey(typologie) && !StatusPerTypologie[typologie].AlsStandaard)
                {
                    return StatusPerTypologie[typologie];
                }
                else
                {
                    //Geef de waarde die standaard is op dit niveau, dus niet gebouwdeel of woning
                    return StatusPerTypologie.First(kv => kv.Key.IsStandaard).Value;
                }
            }
        }

        public int GeefComfortRating(ComfortOnderdeel onderdeel)
        {
            // Returns 0 when no rating exists for the onderdeel; with duplicates the first one
            // wins.
            return ComfortRatings.FirstOrDefault(r => r.Onderdeel == onderdeel)?.Rating ?? 0;
        }

        /// <summary>
        /// Copies by writing fields directly, so the copy raises no PropertyChanged while it is
        /// built. Parent, HeeftGeometrie and HeeftGebouwModel are not copied, so the copy has a
        /// null Parent and the field defaults. The caller must set Parent before calling methods
        /// that use it.
        /// </summary>
        public GebouwdeelOptie Copy(IEnumerable<CameraStandpunt> cameraStandpunten, IEnumerable<Typologie> typologieen = null)
        {
            var kopie = new GebouwdeelOptie();

            kopie.mNaam = Naam;
            kopie.mId = Id;
            kopie.mPersistenceId = PersistenceId;
            kopie.mFunctie = Functie;
            kopie.mRelatieOverride = RelatieOverride;
            kopie.mVereist = Vereist;
            kopie.mOffsetX = OffsetX;
            kopie.mOffsetY = OffsetY;
            kopie.mOffsetZ = OffsetZ;
            kopie.mAfbeeldingGenereren = AfbeeldingGenereren;
            // The camera standpoints are handed to the settings' own Copy.
            kopie.mIcoonGeneratieSettings = IcoonGeneratieSettings.Copy(cameraStandpunten);
            kopie.mTooltip = Tooltip;
            kopie.mPreviewAfbeelding = PreviewAfbeelding;
            kopie.mUitgeschakeld = Uitgeschakeld;

            // Without typologieen, the entries are copied via their own Copy. With typologieen,
            // each key is remapped to the instance with the same ID, and the values are reused, so
            // statuses keep pointing at the shared Statussen objects. A key ID missing from
            // typologieen makes First throw.
            if (typologieen == null)
            {
                kopie.mAfbeeldnamenPerTypologie =
                    new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select(kv => kv.Copy()));
                kopie.mAfbeeldingenPerTypologie =
                    new ObservableDictionary<Typologie, string>(AfbeeldingenPerTypologie.Select(kv => kv.Copy()));
                kopie.mStatusPerTypologie =
                    new ObservableDictionary<Typologie, TypologieStatus>(StatusPerTypologie.Select(kv => kv.Copy()));
            }
            else
            {
                kopie.mAfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldnamenPerTypologie.Select(kv => new ObservableKeyValuePair<Typologie, string>(typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));
                kopie.mAfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(AfbeeldingenPerTypologie.Select(kv => new ObservableKeyValuePair<Typologie, string>(typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));
                kopie.mStatusPerTypologie = new ObservableDictionary<Typologie, TypologieStatus>(StatusPerTypologie.Select(kv => new ObservableKeyValuePair<Typologie, TypologieStatus>(typologieen.First(typologie => typologie.ID == kv.Key.ID), kv.Value)));
            }

            // New dictionaries carry no subscriptions, so each forwarding handler is attached to
            // the copy's own dictionaries and methods.
            kopie.mAfbeeldnamenPerTypologie.CollectionChanged += kopie.AfbeeldnamenPerTypologie_CollectionChanged;
            kopie.mAfbeeldingenPerTypologie.CollectionChanged += kopie.AfbeeldingenPerTypologie_CollectionChanged;
            kopie.mStatusPerTypologie.CollectionChanged += kopie.StatusPerTypologie_CollectionChanged;

            // A new dictionary with the same keys and values, so adding or removing entries on the
            // copy leaves the original untouched.
            kopie.mLabelConsequenties = new ObservableDictionary<LabelVraagType, LabelAntwoordType>(
                LabelConsequenties.Select(kv => new ObservableKeyValuePair<LabelVraagType, LabelAntwoordType>(kv.Key, kv.Value)));

            kopie.mAdviesLinks = new ObservableCollection<AdviesLink>(AdviesLinks.Select(link => link.Copy()));
            kopie.mVervolgvraagLinks = new ObservableCollection<VervolgvraagLink>(VervolgvraagLinks.Select(link => link.Copy()));
            kopie.mComfortRatings = ComfortRatings.Select(rating => rating.Copy()).ToList();

            return kopie;
        }

        /// <summary>
        /// Normalizes a loaded option; it must run after Parent is set, because VulFunctieStatusIn
        /// may read Parent.Relatie.
        /// </summary>
        internal void Sanitize()
        {
            FixTypologieStatus();

            // Groups image names by typology and keeps one entry per key, preferring the first
            // non-empty value. For example, (T1,"") and (T1,"raam") collapse to (T1,"raam"), and
            // (T2,"") stays as it is. Going through the setter raises AfbeeldnamenPerTypologie.
            AfbeeldnamenPerTypologie = new(AfbeeldnamenPerTypologie.GroupBy(afbeeldnaam => afbeeldnaam.Key).Select(groep => groep.Any(naam => !string.IsNullOrEmpty(naam.Value)) ? groep.First(naam => !string.IsNullOrEmpty(naam.Value)) : groep.First()));
            AfbeeldnamenPerTypologie.CollectionChanged += AfbeeldnamenPerTypologie_CollectionChanged;
            // The images dictionary has no handler from the constructor, so it is attached here.
            AfbeeldingenPerTypologie.CollectionChanged += AfbeeldingenPerTypologie_CollectionChanged;

            // A Functie of null is derived from the obsolete flags and the relation.
            if (Functie == null)
            {
                VulFunctieStatusIn();
            }
        }

        /// <summary>
        /// For each entry: a standard typology that is not allowed becomes allowed and non-default.
        /// A non-standard, allowed, non-default entry becomes AlsStandaard when the entry named
        /// "Standaard" is not default. Finally every value is swapped for its matching shared
        /// instance from Statussen.
        /// </summary>
        private void FixTypologieStatus()
        {
            foreach (var status in StatusPerTypologie)
            {
                if (status.Key.IsStandaard && !status.Value.IsToegestaan)
                {
                    status.Value = Statussen.First(s => s.IsToegestaan && !s.IsDefault);
                }
                else if (!status.Key.IsStandaard && status.Value.IsToegestaan && !status.Value.IsDefault)
                {
                    // This looks the standard entry up by the name "Standaard" rather than by
                    // IsStandaard, and First throws if no key has that name. For example, with
                    // Standaard {allowed, not default}, a typology {allowed, not default} becomes
                    // the fourth Statussen entry.
                    if (!StatusPerTypologie.First(typologie => typologie.Key.Naam == "Standaard").Value.IsDefault)
                    {
                        status.Value = Statussen.First(s => s.AlsStandaard);
                    }
                }

                //AlsStandaard is een niet zichtbare override
                if (status.Value.AlsStandaard)
                {
                    // An AlsStandaard status must count as allowed so that it matches the
                    // Statussen entry with AlsStandaard and IsToegestaan both true.
                    status.Value.IsToegestaan = true;
                }

                status.Value = Statussen.First(s =>
                s.IsToegestaan == status.Value.IsToegestaan
                && s.IsDefault == status.Value.IsDefault
                && s.AlsStandaard == status.Value.AlsStandaard);
            }
        }

        private void VulFunctieStatusIn()
        {
            // The override wins over the parent's relation; with no relation at all the option
            // gets the Geen function whatever the flags say.
            var relatie = string.IsNullOrEmpty(RelatieOverride) ? Parent.Relatie : RelatieOverride;
            if (string.IsNullOrEmpty(relatie))
            {
                Functie = Functies.FirstOrDefault(functie => functie.Naam == FunctieStatus.Geen);
            }
            else if (mHeeftGebouwModel)
            {
                if (mHeeftGeometrie)
                {
                    // Both obsolete flags set is ambiguous; Gebouwmodel is chosen and the warning
                    // asks for a manual check.
                    m_Logger.Warn($"Bij gebouwdeeloptie {Naam} in gebouwdeel {Parent.Naam} waren zowel HeeftGebouwmodel als HeeftGeometrie aangevinkt. De functie is ingesteld op Gebouwmodel. Controleer of dit correct is.");
                }
                Functie = Functies.FirstOrDefault(functie => functie.Naam == FunctieStatus.Gebouwmodel);
            }
            else if (mHeeftGeometrie)
            {
                Functie = Functies.FirstOrDefault(functie => functie.Naam == FunctieStatus.Geometrie);
            }
            else
            {
                // A relation with neither flag set maps to Energiepakket; all assignments go
                // through the setter, so Functie raises PropertyChanged.
                Functie = Functies.FirstOrDefault(functie => functie.Naam == FunctieStatus.Energiepakket);
            }
        }

        /// <summary>
        /// Static logger shared by all instances; only VulFunctieStatusIn writes to it.
        /// </summary>
        private static Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<GebouwdeelOptie>();

        #region Observable verzamelingen
        /// <summary>
        /// Forwards every kind of change, including removes and resets, as a change of the
        /// dictionary property.
        /// </summary>
        private void AfbeeldnamenPerTypologie_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("AfbeeldnamenPerTypologie");
        }

        private void AfbeeldingenPerTypologie_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("AfbeeldingenPerTypologie");
        }

        /// <summary>
        /// Remove, Move and Reset actions are swallowed here and raise no PropertyChanged.
        /// </summary>
        private void StatusPerTypologie_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Gebruik Collection Changed voor item toevoegen en item replaced
            // Zeker het item toevoegen is noodzakelijk voor het opslaan en inlezen van schema's met typologien
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add
                || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                OnPropertyChanged("StatusPerTypologie");
        }
        #endregion

    }
}
