/*
 * Models one contra fit shape (PasvormContra) together with the Glaslat, Glaszetting and Glasroede
 * profiles that belong to it, and picks a default combination whose Y depths fill the available
 * Totaalmaat. The internal constructor copies each candidate profile and flips it with Omkeren so
 * that it faces the fit type. It then calls BepaalMaten, which derives Bereik, Totaalmaat and the
 * thickness limits, and finally sorts the lists by Ygewenst. BepaalDefaults searches those sorted
 * lists and stores indices and Restmaat, which the Glaslat and Glaszetting getters read;
 * BepaalDefaultDikte walks thickness values until that search succeeds. MaakBeglazingSystemen
 * matches profiles to each fit shape by name and type, Verschaal re-flips and recomputes after the
 * fit shape changes, and XmlWrite/XmlRead persist only the selected profiles.
 */
using LorsaLin;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    /// <summary>
    /// The debugger shows the fit shape's own DebuggerDisplay text for each instance.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class DhKozijnBeglazingsysteem
    {
        /// <summary>
        /// XmlWrite uses this constant as the element name of the persisted node.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnBeglazingsysteem";
        private const int mKlasseVersie = 1;
        /// <summary>
        /// Stays 0 until BepaalDefaults succeeds; while it is 0 or less, DefaultDikte returns a
        /// series-dependent fallback instead.
        /// </summary>
        private double mDefaultDikte;
        /// <summary>
        /// After construction this list is sorted ascending by PasvormContraB.Ygewenst, so a search
        /// that takes the first match prefers the smallest depth.
        /// </summary>
        private List<DhKozijnProfielGlaslat> mGlaslatten = new List<DhKozijnProfielGlaslat>();
        /// <summary>
        /// Explicit selection; while it is null, the Glaslat getter falls back to
        /// mGlaslatten[mIndexDefaultGlaslat]. BepaalDefaults resets it to null.
        /// </summary>
        private DhKozijnProfielGlaslat mGlaslat;
        private List<DhKozijnProfielGlasroede> mGlasroeden = new List<DhKozijnProfielGlasroede>();
        private DhKozijnProfielGlasroede mGlasroede;
        /// <summary>
        /// Glaszetting profiles on the profile side (PZ) and, in the next field, on the Glaslat
        /// side (GZ); both are sorted by PasvormContraA.Ygewenst.
        /// </summary>
        private List<DhKozijnProfielGlaszetting> mGlaszettingsProfielenPZ = new List<DhKozijnProfielGlaszetting>();
        private List<DhKozijnProfielGlaszetting> mGlaszettingsProfielenGZ = new List<DhKozijnProfielGlaszetting>();
        private DhKozijnProfielGlaszetting mGzpProfiel;
        private DhKozijnProfielGlaszetting mGzpGlaslat;
        /// <summary>
        /// Positions set by BepaalDefaults into the sorted lists. They are 0 before any successful
        /// search, and mIndexDefaultGzpGlaslat is -1 when the chosen Glaslat carries its own
        /// Glaszettingsprofiel.
        /// </summary>
        private int mIndexDefaultGlaslat;
        private int mIndexDefaultGzpGlaslat;
        private int mIndexDefaultGzpProfiel;
        /// <summary>
        /// Both limits are computed by BepaalMaten from Bereik and the extreme Y ranges of all
        /// three profile lists.
        /// </summary>
        private double mMaxPlaatDikte;
        private double mMinPlaatDikte;
        private DhKozijnPasvorm mPasvormContra;
        /// <summary>
        /// Starts at -1 and is set to 0 at the start of every BepaalDefaults call, then to the
        /// leftover depth once a match is found.
        /// </summary>
        private double mRestmaat = -1;
        /// <summary>
        /// Lazily filled by BepaalInbouwBereik and kept afterwards; nothing in this class resets it
        /// to null.
        /// </summary>
        private DhBereikRegel mBereikInbouw;
        private DhBereik mBereikSponning;
        private double mTotaalmaat;
        private List<DhKozijnProfielGlaslat> mGlaslatVarianten = new List<DhKozijnProfielGlaslat>();

        #region CONSTRUCTORS

        /// <summary>
        /// Builds a system from candidate lists that are not yet oriented; none of the argument
        /// lists is changed, because each profile is copied before it is flipped.
        /// </summary>
        internal DhKozijnBeglazingsysteem(
            DhKozijnPasvorm pasvormContra,
            List<DhKozijnProfielGlaslat> glaslatten,
            List<DhKozijnProfielGlaszetting> glaszettingsProfielenProfielzijde,
            List<DhKozijnProfielGlaszetting> glaszettingsProfielenGlaslatzijde,
            List<DhKozijnProfielGlasroede> glasroeden
            )
        {
            // The argument object itself is stored, so the VerwijderOmkeerbaar call below also
            // acts on the caller's fit shape.
            mPasvormContra = pasvormContra;
            mPasvormContra.VerwijderOmkeerbaar();

            // Glaslatten
            foreach (DhKozijnProfielGlaslat glaslat in glaslatten)
            {
                DhKozijnProfielGlaslat cglaslat = glaslat.Copy() as DhKozijnProfielGlaslat;
                // The Type values are combined as bit flags: the copy is kept as is only when
                // every bit of the contra type is also set in its PasvormContraB.Type; otherwise
                // Omkeren turns it around.
                if (pasvormContra.Type != (cglaslat.PasvormContraB.Type & pasvormContra.Type)) { cglaslat.Omkeren(); }
                cglaslat.VerwijderOmkeerbaar();
                mGlaslatten.Add(cglaslat);
            }

            // Glaszettingsprofielen Profielzijde
            foreach (DhKozijnProfielGlaszetting glaszetting in glaszettingsProfielenProfielzijde)
            {
                DhKozijnProfielGlaszetting cgz = glaszetting.Copy() as DhKozijnProfielGlaszetting;
                // Same bit test as for the Glaslatten, but against PasvormContraA and without
                // clearing the reversible state afterwards.
                if (pasvormContra.Type != (cgz.PasvormContraA.Type & pasvormContra.Type)) { cgz.Omkeren(); }
                mGlaszettingsProfielenPZ.Add(cgz);
            }

            // Glaszettingsprofielen Glaslatzijde
            foreach (DhKozijnProfielGlaszetting glaszetting in glaszettingsProfielenGlaslatzijde)
            {
                DhKozijnProfielGlaszetting cgz = glaszetting.Copy() as DhKozijnProfielGlaszetting;
                // This test is the inverse of the profile-side test, so a GZ profile is flipped
                // exactly when its type does contain all contra bits.
                if (pasvormContra.Type == (cgz.PasvormContraA.Type & pasvormContra.Type)) { cgz.Omkeren(); } // Omgekeerd bepalen omdat naam vanuit profielzijde is
                mGlaszettingsProfielenGZ.Add(cgz);
            }

            // Glasroeden
            foreach (DhKozijnProfielGlasroede glasroede in glasroeden)
            {
                // A Glasroede is taken only when its sponning Ygewenst equals the contra Ygewenst.
                // Because mPasvormContra is already used above and is therefore not null, a
                // Glasroede with no PasvormSponningA yields null here and is skipped.
                double? ly = glasroede.PasvormSponningA?.Ygewenst;
                double? ly2 = mPasvormContra?.Ygewenst;

                if (ly == ly2)
                {
                    DhKozijnProfielGlasroede croede = glasroede.Copy() as DhKozijnProfielGlasroede;
                    if (pasvormContra.Type != (croede.PasvormSponningA.Type & pasvormContra.Type)) { croede.Omkeren(); }
                    croede.VerwijderOmkeerbaar();
                    mGlasroeden.Add(croede);
                }
            }
            // Maten
            BepaalMaten();

            // Oplopend sorteren per ygewenst. Hierdoor wordt profiel met minimale ygewenst als eerste
            // geplaatst en afgestemd.
            // NB: Sorteren moet achteraan!
            mGlaszettingsProfielenPZ = mGlaszettingsProfielenPZ.OrderBy(x => x.PasvormContraA.Ygewenst).ToList();
            // OrderBy is a stable sort, so profiles with equal Ygewenst keep the order of the
            // input lists.
            mGlaszettingsProfielenGZ = mGlaszettingsProfielenGZ.OrderBy(x => x.PasvormContraA.Ygewenst).ToList();
            mGlaslatten = mGlaslatten.OrderBy(x => x.PasvormContraB.Ygewenst).ToList();
        }

        /// <summary>
        /// Copy constructor. Beads, bead variants and seal profiles are deep-copied, because
        /// Verschaal flips them in place. Glazing bars are shared with the source.
        /// </summary>
        private DhKozijnBeglazingsysteem( DhKozijnBeglazingsysteem bron)
        {
            // The cached inbouw range is copied too, so the copy's InbouwBereik returns it without
            // running the search again.
            if (bron.mBereikInbouw != null) { mBereikInbouw = bron.mBereikInbouw.Copy() as DhBereikRegel; };
            if (bron.mBereikSponning != null) { mBereikSponning = bron.mBereikSponning.Copy() as DhBereik; }
            mDefaultDikte = bron.mDefaultDikte;
            if (bron.mGlaslat != null) { mGlaslat = bron.mGlaslat.Copy() as DhKozijnProfielGlaslat; }
            foreach (var gl in bron.mGlaslatten)
            {
                mGlaslatten.Add(gl.Copy() as DhKozijnProfielGlaslat);
            }
            foreach (var gl in bron.mGlaslatVarianten)
            {
                mGlaslatVarianten.Add(gl.Copy() as DhKozijnProfielGlaslat);
            }
            // mGlasroede and the Glasroeden entries are the same objects as in the source, unlike
            // the Glaslat and Glaszetting lists.
            mGlasroede = bron.mGlasroede;
            mGlasroeden.AddRange(bron.mGlasroeden);
            foreach (var gz in bron.mGlaszettingsProfielenGZ) { mGlaszettingsProfielenGZ.Add(gz.Copy() as DhKozijnProfielGlaszetting); }
            foreach (var gz in bron.mGlaszettingsProfielenPZ) { mGlaszettingsProfielenPZ.Add(gz.Copy() as DhKozijnProfielGlaszetting); }
            mGzpGlaslat = bron.mGzpGlaslat?.Copy() as DhKozijnProfielGlaszetting;
            mGzpProfiel = bron.mGzpProfiel?.Copy() as DhKozijnProfielGlaszetting;
            // The default indices are copied unchanged. They stay valid because the copied lists
            // keep the source's order and length.
            mIndexDefaultGlaslat = bron.mIndexDefaultGlaslat;
            mIndexDefaultGzpGlaslat = bron.mIndexDefaultGzpGlaslat;
            mIndexDefaultGzpProfiel = bron.mIndexDefaultGzpProfiel;
            mMaxPlaatDikte = bron.mMaxPlaatDikte;
            mMinPlaatDikte = bron.mMinPlaatDikte;
            mPasvormContra = bron.mPasvormContra.Copy();
            mRestmaat = bron.mRestmaat;
            mTotaalmaat = bron.mTotaalmaat;
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        /// <summary>
        /// Setting a new range reruns BepaalDefaults at the stored mDefaultDikte (possibly 0);
        /// Totaalmaat and the thickness limits are not recomputed.
        /// </summary>
        public DhBereik Bereik { get { return mBereikSponning; }
            set
            {
                mBereikSponning = value;
                BepaalDefaults(mDefaultDikte);
            }
        }
        /// <summary>
        /// The first read computes the range through BepaalInbouwBereik; later reads return the
        /// cached value even after Verschaal or a changed Bereik.
        /// </summary>
        public DhBereikRegel InbouwBereik { get { BepaalInbouwBereik(); return mBereikInbouw; } }
        internal string DebuggerDisplay => PasvormContra.DebuggerDisplay;

        public double DefaultDikte
        {
            get
            {
                if (mDefaultDikte > 0.0)
                {
                    return mDefaultDikte;
                }
                // Fallback when no search has succeeded yet: 21.0 if the active series reports
                // IsBuitenkozijnSerie, otherwise 5.0.
                return DhKozijnSessieFactory.Huidig().ActieveSerie.IsBuitenkozijnSerie ? 21.0 : 5.0;
            }
        }

        public DhKozijnProfielGlaslat Glaslat
        {
            get
            {
                // With no explicit selection this indexes the sorted list; on an empty mGlaslatten
                // the list indexer throws ArgumentOutOfRangeException.
                return mGlaslat == null ? mGlaslatten[mIndexDefaultGlaslat] : mGlaslat;
            }
            set
            {
                mGlaslat = value;
            }
        }
        public List<DhKozijnProfielGlaslat> Glaslatten { get { return mGlaslatten; } }
        public List<DhKozijnProfielGlaslat> GlaslatVarianten { get { return mGlaslatVarianten; } }

        public DhKozijnProfielGlasroede Glasroede
        {
            get
            {
                // Lazily takes the first Glasroede the first time it is read and keeps it; it
                // stays null when the list is empty.
                if (mGlasroede == null && Glasroeden.Count > 0) { mGlasroede = Glasroeden[0]; }
                return mGlasroede;
            }
            set
            {
                mGlasroede = value;
            }
        }
        public List<DhKozijnProfielGlasroede> Glasroeden { get { return mGlasroeden; } }

        public DhKozijnProfielGlaszetting GlaszettingGlaslatzijde
        {
            get
            {
                if (mGzpGlaslat != null) { return mGzpGlaslat; }
                // An index of -1, set when the chosen Glaslat has its own Glaszettingsprofiel, or
                // an empty GZ list makes this getter return null.
                if (mIndexDefaultGzpGlaslat >= 0 && mGlaszettingsProfielenGZ.Count > 0)
                { return mGlaszettingsProfielenGZ[mIndexDefaultGzpGlaslat]; }
                return null;
            }
            set
            {
                mGzpGlaslat = value;
            }
        }
        public DhKozijnProfielGlaszetting GlaszettingProfielzijde
        {
            get
            {
                // Unlike the Glaslat-side getter there is no guard, so an empty PZ list makes the
                // list indexer throw.
                return mGzpProfiel == null ? mGlaszettingsProfielenPZ[mIndexDefaultGzpProfiel] : mGzpProfiel;
            }
            set
            {
                mGzpProfiel = value;
            }
        }
        public List<DhKozijnProfielGlaszetting> GlaszettingsProfielenGlaslatzijde { get { return mGlaszettingsProfielenGZ; } }
        public List<DhKozijnProfielGlaszetting> GlaszettingsProfielenProfielzijde { get { return mGlaszettingsProfielenPZ; } }
        /// <summary>
        /// Also true for the initial -1, before BepaalDefaults has run.
        /// </summary>
        public bool HeeftRestmaat { get { return Restmaat != 0; } }
        public double MaximalePlaatdikte { get { return mMaxPlaatDikte; } }
        public double MinimalePlaatdikte { get { return mMinPlaatDikte; } }
        /// <summary>
        /// Builds text such as "&lt;type text&gt; (12x20)" from the fit type and its Xmax and Ymax.
        /// </summary>
        public string Naam { get { return string.Format("{0} ({1}x{2})", (PasvormContra.Type).ToStringNL(), PasvormContra.Xmax.ToString(), PasvormContra.Ymax.ToString()); } }
        public DhKozijnPasvorm PasvormContra { get { return mPasvormContra; } }
        /// <summary>
        /// Returns a new copy with Sponning as its soort on every read, so changes to the result do
        /// not reach mPasvormContra.
        /// </summary>
        internal DhKozijnPasvorm PasvormSponning { get { return mPasvormContra.Copy(DhKozijnPasvormSoortEnum.Sponning); } }
        public double Restmaat { get { return mRestmaat;} }

        public string SponningNaam
        {
            get
            {
                // "binnen" only when every bit of the fit Type lies inside the Binnen flag; any
                // other bit gives "buiten".
                return PasvormContra.Type == (PasvormContra.Type & DhKozijnPasvormTypeEnum.Binnen) ? "binnen" : "buiten";
            }
        }
        public double Totaalmaat
        {
            get { return mTotaalmaat; }
            set
            {
                // A value outside Bereik is silently ignored; an accepted value reruns
                // BepaalDefaults at DefaultDikte, which clears any explicit profile selections.
                if (Bereik.VoldoetWaarde(value, LorsaLin.eItemWaardeType.DhDouble))
                {
                    mTotaalmaat = value;
                    BepaalDefaults(DefaultDikte);
                }
            }
        }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Searches for a thickness for which BepaalDefaults succeeds, starting from DefaultDikte
        /// clamped into [MinimalePlaatdikte, MaximalePlaatdikte] and stepping by 1. For example,
        /// with Min 4, Max 30 and a start of 21 it tries 21, 20, …, 4, then switches to stepping up
        /// and tries 5, 6, … up to 31 before it stops. It returns true on success and false when
        /// the upward walk ends.
        /// </summary>
        public bool BepaalDefaultDikte()
        {
            double d = DefaultDikte;
            if (MaximalePlaatdikte < d) { d = MaximalePlaatdikte; }
            if (MinimalePlaatdikte > d) { d = MinimalePlaatdikte; }

            bool up = true;
            // The flag is cleared and set again within each pass, so it is false only when the
            // break below leaves the loop between those two assignments.
            bool defsett = true;
            // Each failing BepaalDefaults call still clears the explicit selections and may remove
            // profiles without geometry, so the lists can shrink while this walk runs.
            while (!BepaalDefaults(d))
            {
                defsett = false;
                if (up && d > MinimalePlaatdikte)
                {
                    d--;
                }
                else
                {
                    up = false;
                    if (d>MaximalePlaatdikte) { break; }
                    d++;
                }
                defsett=true;
            }

            return defsett;

        }
        /// <summary>
        /// Finds the first profile combination that fits Totaalmaat minus plaatdikte, stores its
        /// indices, Restmaat and matching Glaslat variants, and returns whether one was found. Pass
        /// z = 0 uses each Glaszetting's Ygewenst; if that finds nothing, pass z = 1 scans the full
        /// Y ranges of the Glaszetting profiles in 0.5 steps.
        /// </summary>
        public bool BepaalDefaults(double plaatdikte)
        {
            // The explicit selections are dropped first, so after this call the getters return the
            // newly found defaults.
            mGlaslat = null;
            mGzpProfiel = null;
            mGzpGlaslat = null;
            double glaslatmaat0 = Totaalmaat;
            glaslatmaat0 = glaslatmaat0 - (plaatdikte);
            bool gevonden = false;
            bool allesteproberen = true;
            int z = 0;
            mRestmaat = 0;

            while (!gevonden && z < 2)
            {
                for (int indexGzpProfiel = 0; indexGzpProfiel < mGlaszettingsProfielenPZ.Count; indexGzpProfiel++)
                {
                    for (int indexGzpGz = 0; indexGzpGz < mGlaszettingsProfielenGZ.Count; indexGzpGz++)
                    {
                        // Eerst proberen om gegeven rekening te houden met alle varianten glaslatmaten.
                        if (allesteproberen)
                        {
                            // Example: Totaalmaat 60, plaatdikte 24, PZ Ygewenst 4 and GZ Ygewenst
                            // 3 leave 29. The first Glaslat without its own Glaszettingsprofiel
                            // whose PasvormY accepts 29, say with Diepte 28, gives Restmaat 1.
                            double glaslatmaat = glaslatmaat0
                                - mGlaszettingsProfielenPZ[indexGzpProfiel].PasvormContraA.Ygewenst
                                - mGlaszettingsProfielenGZ[indexGzpGz].PasvormContraA.Ygewenst;
                            List<DhKozijnProfielGlaslat> glaslatten = mGlaslatten.Where(c => (c.PasvormY.VoldoetWaarde(glaslatmaat, LorsaLin.eItemWaardeType.DhDouble) && c.HeeftGlaszettingsprofiel == false)).ToList();
                            DhKozijnProfielGlaslat glaslat = glaslatten.FirstOrDefault();
                            if (glaslat != null)
                            {
                                // Default instellen.
                                mIndexDefaultGlaslat = mGlaslatten.IndexOf(glaslat);
                                mIndexDefaultGzpGlaslat = indexGzpGz;
                                mIndexDefaultGzpProfiel = indexGzpProfiel;
                                mDefaultDikte = plaatdikte;
                                gevonden = true;
                                mRestmaat = glaslatmaat - glaslat.Diepte;
                                mGlaslatVarianten = glaslatten;
                                // This break leaves only the GZ loop; the geometry check further
                                // down then breaks out of the PZ loop as well.
                                break;
                            }
                        }
                        else
                        {
                            // In this pass each PZ Y from Ymin to Ymax and each GZ Y from Ymin to
                            // Ymax is tried in 0.5 steps, e.g. a range 2..4 gives 2, 2.5, 3, 3.5
                            // and 4.
                            double n = 0.5d;
                            for (double i = mGlaszettingsProfielenPZ[indexGzpProfiel].PasvormContraA.Ymin;
                                i <= mGlaszettingsProfielenPZ[indexGzpProfiel].PasvormContraA.Ymax;
                                i = i + n)
                            {
                                for (double j = mGlaszettingsProfielenGZ[indexGzpGz].PasvormContraA.Ymin;
                                    j <= mGlaszettingsProfielenGZ[indexGzpGz].PasvormContraA.Ymax;
                                    j = j + n)
                                {
                                    double glaslatmaat = glaslatmaat0 - i - j;
                                    // Zoek naar glaslat passend bij glaszettingsprofiel
                                    List<DhKozijnProfielGlaslat> glaslatten = mGlaslatten.Where(c =>
                                        c.PasvormSponningA.Glaszetting == mGlaszettingsProfielenGZ[indexGzpGz].PasvormContraA.Naam
                                        && c.PasvormY.VoldoetWaarde(glaslatmaat, LorsaLin.eItemWaardeType.DhDouble)
                                        && c.HeeftGlaszettingsprofiel == false)
                                        .ToList();
                                    glaslatten.Sort(DhKozijnBasisProfiel.SorteerOpAfwijking);
                                    DhKozijnProfielGlaslat glaslat = glaslatten.FirstOrDefault();
                                    if (glaslat != null)
                                    {
                                        // Default instellen.
                                        mIndexDefaultGlaslat = mGlaslatten.IndexOf(glaslat);
                                        mIndexDefaultGzpGlaslat = indexGzpGz;
                                        mIndexDefaultGzpProfiel = indexGzpProfiel;
                                        mDefaultDikte = plaatdikte;
                                        gevonden = true;
                                        mRestmaat = glaslatmaat - glaslat.Diepte;
                                        mGlaslatVarianten = glaslatten;
                                        // This break leaves only the j loop, so the i loop and the
                                        // GZ loop go on scanning, and a later match overwrites the
                                        // stored indices, Restmaat and variants.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Fallback for this PZ profile: only its Ygewenst is subtracted, and the
                    // Glaslat must carry its own Glaszettingsprofiel, so no GZ index applies.
                    if (!gevonden)
                    {
                        // Zonder glaszettingsprofiel op glaslatzijde of zonder gewenst maat glaszettingsprofiel op sponning /deur .
                        double glaslatmaat = glaslatmaat0
                            - mGlaszettingsProfielenPZ[indexGzpProfiel].PasvormContraA.Ygewenst;
                        List<DhKozijnProfielGlaslat> glaslatten = mGlaslatten.Where(c => (c.PasvormY.VoldoetWaarde(glaslatmaat, LorsaLin.eItemWaardeType.DhDouble) && c.HeeftGlaszettingsprofiel == true)).ToList();
                        DhKozijnProfielGlaslat glaslat = glaslatten.FirstOrDefault();
                        if (glaslat != null)
                        {
                            // Default instellen.
                            mIndexDefaultGlaslat = mGlaslatten.IndexOf(glaslat);
                            mIndexDefaultGzpGlaslat = -1;
                            mIndexDefaultGzpProfiel = indexGzpProfiel;
                            mDefaultDikte = plaatdikte;
                            gevonden = true;
                            mRestmaat = glaslatmaat - glaslat.Diepte;
                            mGlaslatVarianten = glaslatten;
                            break;
                        }
                    }
                    if (gevonden)
                    {
                        // A chosen profile without geometry is removed from both the active series
                        // and this system. z = -1 becomes 0 after the increment below, so the
                        // whole search restarts with the shortened lists.
                        if (!mGlaslatten[mIndexDefaultGlaslat].HeeftGeometrie)
                        {
                            DhKozijnSessieFactory.Huidig().ActieveSerie.Glaslatten.Remove(mGlaslatten[mIndexDefaultGlaslat]);
                            mGlaslatten.Remove(mGlaslatten[mIndexDefaultGlaslat]);
                            z = -1;
                            gevonden = false;
                        }
                        if (!mGlaszettingsProfielenPZ[mIndexDefaultGzpProfiel].HeeftGeometrie)
                        {
                            DhKozijnSessieFactory.Huidig().ActieveSerie.Glaszettingsprofielen.Remove(mGlaszettingsProfielenPZ[mIndexDefaultGzpProfiel]);
                            mGlaszettingsProfielenPZ.Remove(mGlaszettingsProfielenPZ[mIndexDefaultGzpProfiel]);
                            z = -1;
                            gevonden = false;
                        }
                        // The GZ check is skipped when the index is -1, the case with no
                        // Glaslat-side Glaszetting.
                        if (mIndexDefaultGzpGlaslat >= 0 && !mGlaszettingsProfielenGZ[mIndexDefaultGzpGlaslat].HeeftGeometrie)
                        {
                            DhKozijnSessieFactory.Huidig().ActieveSerie.Glaszettingsprofielen.Remove(mGlaszettingsProfielenGZ[mIndexDefaultGzpGlaslat]);
                            mGlaszettingsProfielenGZ.Remove(mGlaszettingsProfielenGZ[mIndexDefaultGzpGlaslat]);
                            z = -1;
                            gevonden = false;
                        }
                        if (gevonden)
                        {
                            break;
                        }
                    }
                }
                if (!gevonden)
                {
                    // allesteproberen is switched off only after a pass without removals, so pass
                    // z = 1 uses the full Y-range scan.
                    if (z >= 0)
                    {
                        allesteproberen = false;
                    }
                }
                z++;
            }
            return gevonden;
        }
        /// <summary>
        /// Builds one new system for every combination of a PZ Y step and a GZ Y step (0.5 apart)
        /// that leaves room for at least one Glaslat, plus one per PZ Y step for Glaslatten that
        /// carry their own Glaszettingsprofiel. For example, a PZ range of 2..4 and a GZ range of
        /// 1..2 give up to 5 × 3 + 5 = 20 systems for that pair.
        /// </summary>
        public DhKozijnBeglazingsysteemVarianten BepaalVarianten(double plaatdikte)
        {
            List<DhKozijnBeglazingsysteem> systemen = new List<DhKozijnBeglazingsysteem>();
            double glaslatmaat0 = Totaalmaat;
            glaslatmaat0 = glaslatmaat0 - (plaatdikte);
            double glaslatmaat = 0;

            List<DhKozijnProfielGlaslat> glaslatten = new List<DhKozijnProfielGlaslat>();

            double n = 0.5d;
            foreach (DhKozijnProfielGlaszetting gzpProfiel in GlaszettingsProfielenProfielzijde)
            {
                for (double i = gzpProfiel.PasvormContraA.Ymin;
                        i <= gzpProfiel.PasvormContraA.Ymax;
                        i = i + n)
                {
                    foreach (DhKozijnProfielGlaszetting gzpGlaslat in GlaszettingsProfielenGlaslatzijde)
                    {
                        for (double j = gzpGlaslat.PasvormContraA.Ymin;
                        j <= gzpGlaslat.PasvormContraA.Ymax;
                        j = j + n)
                        {
                            // Eerst glas zonder glaszettingsprofiel
                            glaslatmaat = glaslatmaat0 - i - j;
                            // The remainder is rounded to one decimal before the Glaslat ranges
                            // are tested against it.
                            glaslatmaat = Math.Round(glaslatmaat, 1);
                            glaslatten = mGlaslatten.Where(c =>
                                (c.HeeftGlaszettingsprofiel == false
                                && (c.PasvormY.VoldoetWaarde(glaslatmaat, LorsaLin.eItemWaardeType.DhDouble)))).ToList();
                            if (glaslatten.Count > 0)
                            {
                                // Every variant passes this system's own PasvormContra object,
                                // which each new instance stores by reference; each constructor
                                // copies the given profiles, flips them and runs BepaalMaten, but
                                // not BepaalDefaults.
                                DhKozijnBeglazingsysteem systeem = new DhKozijnBeglazingsysteem(PasvormContra, glaslatten,
                                    new List<DhKozijnProfielGlaszetting>() { gzpProfiel },
                                    new List<DhKozijnProfielGlaszetting>() { gzpGlaslat },
                                    new List<DhKozijnProfielGlasroede>());
                                systemen.Add(systeem);
                            }
                        }
                    }
                    // Met glaszettingsprofiel
                    glaslatmaat = glaslatmaat0 - i;
                    glaslatten = mGlaslatten.Where(c => (c.HeeftGlaszettingsprofiel == true && c.PasvormY.VoldoetWaarde(glaslatmaat, LorsaLin.eItemWaardeType.DhDouble))).ToList();
                    if (glaslatten.Count > 0)
                    {
                        DhKozijnBeglazingsysteem systeem = new DhKozijnBeglazingsysteem(PasvormContra, glaslatten,
                            new List<DhKozijnProfielGlaszetting>() { gzpProfiel },
                            new List<DhKozijnProfielGlaszetting>(),
                            new List<DhKozijnProfielGlasroede>());
                        systemen.Add(systeem);
                    }
                }
            }
            return new DhKozijnBeglazingsysteemVarianten(this, systemen);
        }

        /// <summary>
        /// Goes through the private copy constructor, so the lists can be changed independently
        /// while the Glasroeden stay shared.
        /// </summary>
        public DhKozijnBeglazingsysteem Copy() { return new DhKozijnBeglazingsysteem(this); }

        /// <summary>
        /// Moves the system to a new fit shape; when the type changes, every profile is turned
        /// around, and the sizes, default thickness and defaults are then determined again.
        /// </summary>
        public void Verschaal(DhKozijnPasvorm nieuwePasvorm)
        {
            // Omspiegelen
            bool dito = mPasvormContra.Type != nieuwePasvorm.Type;
            mPasvormContra = nieuwePasvorm.Copy();
            mPasvormContra.VerwijderOmkeerbaar();
            if (dito)
            {
                foreach (DhKozijnProfielGlaslat glaslat in mGlaslatten)
                {
                    glaslat.Omkeren(true);
                }
                // An explicit selection is flipped separately only when it is not the same object
                // as a list item, so no profile is turned twice.
                if (mGlaslat != null && !mGlaslatten.Any(x => ReferenceEquals(x, mGlaslat))) mGlaslat.Omkeren(true);
                foreach (DhKozijnProfielGlaszetting glaszetting in mGlaszettingsProfielenPZ)
                {
                    glaszetting.Omkeren(true);
                }
                if (mGzpProfiel != null && !mGlaszettingsProfielenPZ.Any(x => ReferenceEquals(x, mGzpProfiel))) mGzpProfiel.Omkeren(true);
                foreach (DhKozijnProfielGlaszetting glaszetting in mGlaszettingsProfielenGZ)
                {
                    glaszetting.Omkeren(true);
                }
                if (mGzpGlaslat != null && !mGlaszettingsProfielenGZ.Any(x => ReferenceEquals(x, mGzpGlaslat))) mGzpGlaslat.Omkeren(true);
            }
            // BepaalDefaultDikte clears the explicit selections through BepaalDefaults; the final
            // call repeats the search at the thickness it found or at the DefaultDikte fallback.
            BepaalMaten();
            BepaalDefaultDikte();
            BepaalDefaults(DefaultDikte);
        }
        /// <summary>
        /// Writes the fit shape and the effective Glaslat and Glaszetting profiles, that is the
        /// explicit selection or the default chosen by BepaalDefaults; Glasroede and the candidate
        /// lists are not written.
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlNode mynode;
            mynode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(mynode, mKlasseVersie);
            XmlElement pasvnode = DhXml.XmlCreateElement(mynode, "Pasvorm");
            PasvormContra.XmlWrite(pasvnode);
            // Reading these getters can also throw on an empty Glaslat or PZ list, as their
            // getters describe.
            if (Glaslat != null)
            {
                XmlElement gl = DhXml.XmlCreateElement(mynode, "Glaslat");
                Glaslat.XmlWrite(gl);
            }
            if (GlaszettingProfielzijde != null)
            {
                XmlElement zet = DhXml.XmlCreateElement(mynode, "GlaszettingProfielzijde");
                GlaszettingProfielzijde.XmlWrite(zet);
            }
            if (GlaszettingGlaslatzijde != null)
            {
                XmlElement zet = DhXml.XmlCreateElement(mynode, "GlaszettingGlaslatzijde");
                GlaszettingGlaslatzijde.XmlWrite(zet);
            }
        }

        /// <summary>
        /// Uses the minimum of the item's StrengsteBereik when it has one, otherwise its Waarde, as
        /// the thickness for the search.
        /// </summary>
        private bool BepaalDefaults(DhItem inbouwelement)
        {
            double dummyminimumNnaarMM = 0;
            if (inbouwelement.StrengsteBereik != null)
            {
                dummyminimumNnaarMM = (double)inbouwelement.StrengsteBereik.GeefMinimum();
            }
            else { dummyminimumNnaarMM = (double)inbouwelement.Waarde; }
            return BepaalDefaults(dummyminimumNnaarMM);
        }

        /// <summary>
        /// Collects the lowest Ymin and highest Ymax of the PZ, GZ and Glaslat profiles, and sets
        /// Bereik from the fit shape's Y. Totaalmaat becomes the Bereik maximum and the thickness
        /// limits follow from the depths. Example: Bereik 40..44, PZ Y 2..4, GZ 1..3 and Glaslat
        /// 10..20 give Min 40 − (4+3+20) = 13 and Max 44 − (2+1+10) = 31.
        /// </summary>
        private void BepaalMaten()
        {
            double laagsteysp = Double.MaxValue;
            double laagsteysglp = Double.MaxValue;
            double laagstelat = Double.MaxValue;
            double hoogsteysp = 0;
            double hoogsteysglp = 0;
            double hoogstelat = 0;
            foreach (DhKozijnProfielGlaszetting gpz in mGlaszettingsProfielenPZ)
            {
                if (gpz.PasvormContraA.Ymin < laagsteysp) laagsteysp = gpz.PasvormContraA.Ymin;
                if (gpz.PasvormContraA.Ymax > hoogsteysp) hoogsteysp = gpz.PasvormContraA.Ymax;
            }
            if (mGlaszettingsProfielenGZ.Count > 0)
            {
                foreach (DhKozijnProfielGlaszetting gz in mGlaszettingsProfielenGZ)
                {
                    if (gz.PasvormContraA.Ymin < laagsteysglp) laagsteysglp = gz.PasvormContraA.Ymin;
                    if (gz.PasvormContraA.Ymax > hoogsteysglp) hoogsteysglp = gz.PasvormContraA.Ymax;
                }
            }
            else
            {
                // With no GZ profiles that side adds 0 to both limits, matching BepaalDefaults,
                // which then uses only Glaslatten with their own Glaszettingsprofiel.
                laagsteysglp = 0;
                hoogsteysglp = 0;
            }
            foreach (DhKozijnProfielGlaslat gl in mGlaslatten)
            {
                if (gl.PasvormContraB.Ymin < laagstelat) laagstelat = gl.PasvormContraB.Ymin;
                if (gl.PasvormContraB.Ymax > hoogstelat) hoogstelat = gl.PasvormContraB.Ymax;
            }
            double dummyminimumNnaarMM = 0;
            double dummymaximumNnaarMM = Double.MaxValue;
            // Without a StrengsteBereik the range becomes a list holding only Ygewenst, so minimum
            // and maximum are equal.
            if (mPasvormContra.Y.StrengsteBereik != null)
            {
                mBereikSponning = mPasvormContra.Y.StrengsteBereik.Copy() as DhBereik;
            }
            else
            {
                mBereikSponning = new DhBereik();
                DhBereikLijst lijst = new DhBereikLijst();
                lijst.Waarden.Add(mPasvormContra.Ygewenst);
                mBereikSponning.Add(lijst);
            }

            dummyminimumNnaarMM = (double)Bereik.GeefMinimum();
            dummymaximumNnaarMM = (double)Bereik.GeefMaximum();
            mTotaalmaat = dummymaximumNnaarMM;
            // Subtracting the largest depths gives the thinnest fill still possible; a negative
            // result is raised to 0.
            mMinPlaatDikte = dummyminimumNnaarMM - (hoogsteysp + hoogsteysglp + hoogstelat);
            if (mMinPlaatDikte < 0) mMinPlaatDikte = 0;
            // An empty PZ or Glaslat list leaves its minimum at Double.MaxValue, which drives this
            // limit far below zero.
            mMaxPlaatDikte = dummymaximumNnaarMM - (laagsteysp + laagsteysglp + laagstelat);
        }

        /// <summary>
        /// Tests every whole step from MinimalePlaatdikte up to, but not including,
        /// MaximalePlaatdikte (13..30 for limits 13 and 31) and keeps the values for which
        /// BepaalDefaults succeeds.
        /// </summary>
        private void BepaalInbouwBereik()
        {
            if (mBereikInbouw == null)
            {
                double minnn = MinimalePlaatdikte;
                double maxnn = MaximalePlaatdikte;

                List<double> bereik = new List<double>();
                // The search runs on a copy, so this instance keeps its chosen indices, selections
                // and Restmaat.
                DhKozijnBeglazingsysteem copy = Copy();
                for (double i = minnn; i < maxnn; i = i + 1)
                {
                    if (copy.BepaalDefaults(i))
                    {
                        bereik.Add(i);
                    }
                }
                DhBereikLijst nnn = new DhBereikLijst();
                nnn.Waarden.AddRange(bereik);
                mBereikInbouw = nnn;
            }
        }

        /// <summary>
        /// For each fit shape, collects the Glaslatten, the Glaszetting profiles for both sides and
        /// the Glasroeden that match it by case-insensitive name and type, creates a system and
        /// keeps it when a default thickness can be found. Otherwise it logs an error to the
        /// session and leaves that fit shape out.
        /// </summary>
        public static List<DhKozijnBeglazingsysteem> MaakBeglazingSystemen(
            List<DhKozijnPasvorm> pasvormBeglazingen,
            List<DhKozijnProfielGlaslat> glaslatten,
            List<DhKozijnProfielGlaszetting> glaszettingsProfielen,
            List<DhKozijnProfielGlasroede> glasroeden,
            List<DhKozijnProfiel> randprofielen /*random selectie profielen om glasdikte aan toe te kennen bij geometriegegevens*/
            )
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            if (sessie.Trace) { sessie.Errors.Trace(String.Format("Maak beglazingsysteem voor {0} pasvormen.", pasvormBeglazingen.Count)); }
            DateTime beginnetijd = DateTime.Now;
            List<DhKozijnBeglazingsysteem> meuktgevonden = new List<DhKozijnBeglazingsysteem>();
            foreach (DhKozijnPasvorm pasvorm in pasvormBeglazingen)
            {
                string pasvormNaam = pasvorm.Naam.ToLower();
                List<DhKozijnProfielGlaslat> glaslattenGevonden = new List<DhKozijnProfielGlaslat>();
                // A Glaslat matches when its PasvormContraB name and type equal the fit's, and its
                // X BouwkundigBereik accepts the fit Xgewenst or its own Xgewenst equals it.
                foreach (DhKozijnProfielGlaslat glsl in glaslatten.Where(c =>
                            c.PasvormContraB.Naam.ToLower() == pasvormNaam
                            && DhKozijnPasvorm.EqualsType(c.PasvormContraB, pasvorm)).ToList())
                {
                    if (
                        ( glsl.PasvormContraB.X.BouwkundigBereik != null && glsl.PasvormContraB.X.BouwkundigBereik.VoldoetWaarde(pasvorm.Xgewenst, LorsaLin.eItemWaardeType.DhDouble))
                        || (DhWaarde.Equals(LorsaLin.eItemWaardeType.DhDouble, glsl.PasvormContraB.Xgewenst, pasvorm.Xgewenst))
                        )
                    {
                        glaslattenGevonden.Add(glsl);
                    }
                }

                List<DhKozijnProfielGlaszetting> gevondenGzpProfielzijde = new List<DhKozijnProfielGlaszetting>();
                List<DhKozijnProfielGlaszetting> gevondenGzpGlaslatzijde = new List<DhKozijnProfielGlaszetting>();
                foreach (DhKozijnProfielGlaszetting glsl in glaszettingsProfielen)
                {
                    // Profielzijde
                    if (glsl.PasvormContraA.Naam.ToLower() == pasvorm.Glaszetting.ToLower())
                    {
                        gevondenGzpProfielzijde.Add(glsl);
                    }
                    // Glaslatzijde
                    else
                    {
                        if (glaslattenGevonden.Find(x => x.PasvormSponningA.Glaszetting.ToLower() == glsl.PasvormContraA.Naam.ToLower()) != null)
                        {
                            gevondenGzpGlaslatzijde.Add(glsl);
                        }
                    }
                }

                List<DhKozijnProfielGlasroede> ggrs = new List<DhKozijnProfielGlasroede>();
                // Glasroeden must also match the fit's Ygewenst exactly, the same rule the
                // constructor applies again.
                ggrs = glasroeden.Where(c =>
                              c.PasvormSponningA.Naam.ToLower() == pasvormNaam
                              && c.PasvormSponningA.Ygewenst.Equals(pasvorm.Ygewenst)
                              && DhKozijnPasvorm.EqualsType(c.PasvormSponningA, pasvorm)).ToList();

                // The three randprofielen lists only serve as alternatives in the acceptance test
                // below; they are not passed to the new system.
                List<DhKozijnProfiel> rndmpasvormenGl = randprofielen.Where(c =>
                             c.PasvormSponningA.Naam.ToLower() == pasvormNaam
                             && DhKozijnPasvorm.EqualsType(c.PasvormSponningA, pasvorm)
                             && c.HeeftGlaslatSponningA).ToList();

                List<DhKozijnProfiel> rndmpasvormenGzpPz = randprofielen.Where(c =>
                             c.PasvormSponningA.Naam.ToLower() == pasvormNaam
                             && DhKozijnPasvorm.EqualsType(c.PasvormSponningA, pasvorm)
                             && c.HeeftGlaszettingProfielSponningA).ToList();
                List<DhKozijnProfiel> rndmpasvormenGzpGl = randprofielen.Where(c =>
                             c.PasvormSponningA.Naam.ToLower() == pasvormNaam
                             && DhKozijnPasvorm.EqualsType(c.PasvormSponningA, pasvorm)
                             && c.HeeftGlaslatGlaszettingProfielSponningA).ToList();
                // Taken from the full glaslatten argument, not from the matched ones, so any
                // Glaslat with its own Glaszettingsprofiel satisfies the Glaslat-side condition.
                List<DhKozijnProfielGlaslat> glaslattenMetGZP = glaslatten.Where(c => c.HeeftGlaszettingsprofiel).ToList();


                if ((glaslattenGevonden.Count > 0 || rndmpasvormenGl.Count > 0)
                    && (gevondenGzpProfielzijde.Count > 0 || rndmpasvormenGzpPz.Count > 0)
                    && (gevondenGzpGlaslatzijde.Count > 0 || rndmpasvormenGzpGl.Count > 0 || glaslattenMetGZP.Count > 0)
                    )
                {
                    // The constructor receives a Contra copy of the fit shape, so the caller's
                    // list entries are not changed by VerwijderOmkeerbaar.
                    DhKozijnBeglazingsysteem systeem = new DhKozijnBeglazingsysteem(
                        pasvorm.Copy(DhKozijnPasvormSoortEnum.Contra),
                        glaslattenGevonden, gevondenGzpProfielzijde, gevondenGzpGlaslatzijde, ggrs);
                    systeem.PasvormContra.VerwijderOmkeerbaar();
                    if (systeem.BepaalDefaultDikte())
                    {
                        meuktgevonden.Add(systeem);
                    }
                    else
                    {
                        sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Beglazingsysteem",
                            String.Format("Kan geen oplossing maken voor default glas bij pasvorm {0}.", systeem.PasvormContra.ToString()),
                             "MaakBeglazingSystemen", "DhKozijnBeglazingSysteem", systeem));
                    }
                }
                else
                {
                    // The message names only the matched lists that are empty; matching
                    // randprofielen do not show up in it.
                    string boodschap = sessie.ActieveSerie.Naam + ": Kan geen beglazingsysteem maken bij pasvorm: " + pasvorm.DebuggerDisplay + ".";
                    if (glaslattenGevonden.Count == 0)
                    {
                        boodschap += " Geen glaslatten gevonden.";
                    }
                    if (gevondenGzpProfielzijde.Count == 0)
                    {
                        boodschap += " Geen glaszettingsprofiel gevonden aan profielzijde met " + pasvorm.Glaszetting + ".";
                    }
                    if (gevondenGzpGlaslatzijde.Count == 0 && glaslattenMetGZP.Count == 0)
                    {
                        boodschap += " Geen glaszettingsprofiel gevonden aan glaslatzijde.";
                    }
                    DhKozijnError error = new DhKozijnError(DhKozijnErrorEnum.Fout, "Serie inlezen",
                             boodschap, "MaakBeglazingSystemen", "DhKozijnBeglazingSysteem");
                    sessie.Errors.Add(error);
                }
            }
            if (sessie.Trace)
            {
                // Elapsed time is measured with DateTime.Now from the start of the loop and logged
                // only when tracing is on.
                sessie.Errors.Trace(String.Format("Beglazingsysteem voor {0} pasvormen gemaakt in {1} ms", pasvormBeglazingen.Count,
                    (DateTime.Now - beginnetijd).TotalMilliseconds.Afronden()
                    ));
            }
            return meuktgevonden;
        }

        /// <summary>
        /// Intersects all given ranges in turn with BepaalDoorsnede; a list with one element
        /// returns that same object, and an empty list throws on bereiken[0].
        /// </summary>
        public static DhBereikRegel BepaalGemiddeldBereik(List<DhBereikRegel> bereiken)
        {
            DhBereikRegel doorsnede = bereiken[0];
            for (int i = 1; i < bereiken.Count; i++)
            {
                doorsnede = doorsnede.BepaalDoorsnede(bereiken[i]);
            }
            return doorsnede;
        }
        /// <summary>
        /// Rebuilds no system: it finds the existing one in the active series, first among
        /// BeglazingsystemenVast and then among BeglazingsystemenVleugel, by EqualsUniek on the fit
        /// shape. It then sets that shared instance's selections by EqualsStructuur and throws
        /// DhKozijnException when no system matches.
        /// </summary>
        internal static DhKozijnBeglazingsysteem XmlRead(XmlNode ParentNode)
        {
            DhKozijnPasvorm pasv = new DhKozijnPasvorm(ParentNode.SelectSingleNode("Pasvorm"));
            DhKozijnBeglazingsysteem meuk = DhKozijnSessieFactory.Huidig().ActieveSerie.BeglazingsystemenVast.Find(c => c.PasvormContra.EqualsUniek(pasv));
            if (meuk == null) meuk = DhKozijnSessieFactory.Huidig().ActieveSerie.BeglazingsystemenVleugel.Find(c => c.PasvormContra.EqualsUniek(pasv));
            if (meuk == null) throw new DhKozijnException("Kan beglazingsysteem niet opnieuw samenstellen.");
            XmlNode nod = ParentNode.SelectSingleNode("Glaslat");
            if (nod != null)
            {
                DhKozijnProfielGlaslat glsl = new DhKozijnProfielGlaslat(nod.FirstChild);
                // When no listed Glaslat matches, the selection becomes null and the getter falls
                // back to the default index.
                meuk.Glaslat = meuk.Glaslatten.FirstOrDefault(c => c.EqualsStructuur(glsl));
            }
            nod = ParentNode.SelectSingleNode("GlaszettingProfielzijde");
            if (nod != null)
            {
                DhKozijnProfielGlaszetting gzpPz = new DhKozijnProfielGlaszetting(nod.FirstChild);
                meuk.GlaszettingProfielzijde = meuk.GlaszettingsProfielenProfielzijde.Find(c => c.EqualsStructuur(gzpPz));
            }
            nod = ParentNode.SelectSingleNode("GlaszettingGlaslatzijde");
            if (nod != null)
            {
                DhKozijnProfielGlaszetting gzpLz = new DhKozijnProfielGlaszetting(nod.FirstChild);
                meuk.GlaszettingGlaslatzijde = meuk.GlaszettingsProfielenGlaslatzijde.Find(c => c.EqualsStructuur(gzpLz));
            }
            return meuk;
        }

        #endregion METHODS
    }
}
