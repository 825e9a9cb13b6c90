/*
 * Models a profile set that starts with a vleugel profile, may be followed by wissel profiles, and
 * works out the pasvorm the set presents on each side. Maak enumerates candidate sets from the
 * active serie for a requested sponning and contra pair, filters them through IsGeldig and pasvorm
 * comparisons, and caches the survivors in the current session under a key made of both pasvormen.
 * GeefPasvormB chains anchor points from the base profile through each following wissel, and both
 * PasvormB and the lazily built Geometrie rely on it. XmlRead rebuilds the stored profiles against
 * the active serie and then returns the matching set from Maak's result, so reading needs the same
 * serie to be active.
 */
#region references and using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using LorsaLin;
using TelroRix;
using DhOplosser;
using DhBerichtenService;
using DhGeometrie;
#endregion

namespace TelroRix
{
    public class DhKozijnProfielSetVleugel : DhKozijnProfielSet
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and passed to the base XmlRead, so the writer
        /// and the reader must agree on this exact string.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielSetVleugel";
        /// <summary>
        /// Written as the version attribute of the element that XmlWrite creates.
        /// </summary>
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Chooses which side of the base vleugel GeefPasvormB exposes when no wissel follows it:
        /// true requires its sponning B, false prefers its contra B. Maak sets it on every set it
        /// builds from a vleugel with a sponning B.
        /// </summary>
        private bool mWisselprofielVerplicht = false;

        /// <summary>
        /// Instantieer een Kozijnset
        /// </summary>
        /// <param name="profielen">Lijst met profielen.</param>
        /// <param name="indexBasisprofiel">Het verplicht te gebruiken profiel.</param>
        /// <param name="verzoekA">De pasvorm A.</param>
        /// <param name="verzoekB">De pasvorm B.</param>
        public DhKozijnProfielSetVleugel(List<DhKozijnBasisProfiel> profielen, int indexBasisprofiel, DhKozijnPasvorm verzoekA, DhKozijnPasvorm verzoekB)
            : base(profielen, indexBasisprofiel, verzoekA, verzoekB)
        {
        }

        /// <summary>
        /// Instantieer een Kozijnset met alleen een basisprofiel.
        /// </summary>
        /// <param name="basis">Het vleugelprofiel.</param>
        public DhKozijnProfielSetVleugel(DhKozijnProfielVleugel basis) : base(basis) 
        {
        }

        /// <summary>
        /// Copy constructor used by Copy; the flag is copied here because the base constructor only
        /// handles the members it declares.
        /// </summary>
        public DhKozijnProfielSetVleugel(DhKozijnProfielSetVleugel bron, bool tijdelijk) : base(bron, tijdelijk)
        {
            mWisselprofielVerplicht = bron.mWisselprofielVerplicht;
        }

        /// <summary>
        /// Geometrie die hoort bij de set.
        /// </summary>
        public override DhGeGeometrie Geometrie
        {
            // Built once and cached in mGeometrie; later calls return the same instance until
            // something clears the field.
            get
            {
                if (mGeometrie == null)
                {
                    DhGeGeometrie geo = new DhGeGeometrie();
                    DhGe2DModel sna = new DhGe2DModel(SnedeType.VoorAanzicht);
                    DhGe3DModel mod = new DhGe3DModel();
                    geo.Snedes.Add(sna);
                    geo.Model2D5 = mod;

                    // The base profile is placed without an extra transformation, so every other
                    // profile is positioned relative to it.
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geo, BasisProfiel.Geometrie, null, BasisProfiel.Transformatie2D, BasisProfiel.CadcodeVolgnummer);
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing3D(geo, BasisProfiel.Geometrie, null, BasisProfiel.Transformatie3D, BasisProfiel.CadcodeVolgnummer);

                    // Only profiles after the base index are placed here; they are cast to
                    // DhKozijnProfielWissel below, so every profile after the base must be a
                    // wissel.
                    for (int i = IndexBasisProfiel + 1; i < Profielen.Count; i++)
                    {
                        if (Profielen[i].Geometrie != null)
                        {
                            DhGeTransformatie transformatie = new DhGeTransformatie();
                            DhGePunt ankerPuntContra = ((DhKozijnProfielWissel)Profielen[i]).PasvormContraB.Ankerpunt;
                            // Offset from the wissel's contra B anchor to the B pasvorm it
                            // attaches to. Example: with WisselProfielenB.Count 2 and
                            // Profielen.Count 3, i = 1 asks GeefPasvormB(0), the base vleugel's B
                            // side, and i = 2 asks GeefPasvormB(1), the side after the first
                            // wissel.
                            DhGePunt ankerPuntSponning = GeefPasvormB(WisselProfielenB.Count - (Profielen.Count - i)).Ankerpunt - ankerPuntContra;
                            // The offset is converted into the wissel's own section coordinates
                            // because the translation is applied before the profile's
                            // Transformatie2D and Transformatie3D in the nested placement.
                            ankerPuntSponning = Profielen[i].Geometrie.Snedes[Profielen[i].Snedetype].TransformeerNaarLokaal(ankerPuntSponning);
                            transformatie.Verplaats(ankerPuntSponning);
                            DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geo, Profielen[i].Geometrie, transformatie,
                                Profielen[i].Transformatie2D, Profielen[i].CadcodeVolgnummer);
                            DhKozijnGeometrieHelper.MaakGenestePlaatsing3D(geo, Profielen[i].Geometrie, transformatie,
                                Profielen[i].Transformatie3D, Profielen[i].CadcodeVolgnummer);
                        }
                    }
                    // Stored only after every profile has been placed, so a call that throws
                    // partway leaves the cache empty.
                    mGeometrie = geo;
                }
                return mGeometrie;
            }
        }

        /// <summary>
        /// Geeft aan of de profielset geldig is. De set is geldig als pasvorm A een sponning is en pasvorm B een contra is.
        /// </summary>
        internal override bool IsGeldig
        {
            get
            {
                bool geldig = false;

                // A vleugel set is valid only when side A is a sponning and side B is a contra.
                if (PasvormA.Soort == DhKozijnPasvormSoortEnum.Sponning && PasvormB.Soort == DhKozijnPasvormSoortEnum.Contra)
                {
                    geldig = true;
                }

                return geldig;
            }
        }

        /// <summary>
        /// Geeft aan of de set een deurvleugel is
        /// </summary>
        public bool IsDeurSet
        {
            // Uses an as-cast, so the base profile must be a DhKozijnProfielVleugel or this
            // property throws a NullReferenceException.
            get { return (BasisProfiel as DhKozijnProfielVleugel).IsDeurVleugel; }
        }

        /// <summary>
        /// Geeft aan of de set een raamvleugel is
        /// </summary>
        public bool IsRaamSet
        {
            get { return (BasisProfiel as DhKozijnProfielVleugel).IsRaamVleugel; }
        }

        /// <summary>
        /// Geeft aan of er een set is met een wisselprofiel (en nieuwe vleugel) die is omgekeerd.
        /// </summary>
        internal override bool KanOmkeren
        {
            // A vleugel set never reports itself as reversible, whatever profiles it holds.
            get { return false; }
        }

        /// <summary>
        /// Pasvorm A van de set.
        /// </summary>
        public override DhKozijnPasvorm PasvormA
        {
            get
            {
                // The set's A side is always the base vleugel's sponning A, no matter how many
                // wissels follow.
                DhKozijnPasvorm pasvorm = ((DhKozijnProfielVleugel)BasisProfiel).PasvormSponningA;
                // The omkeerbaar mark is removed from the object returned by PasvormSponningA
                // before the caller receives it.
                pasvorm.VerwijderOmkeerbaar();

                return pasvorm;
            }
        }

        /// <summary>
        /// Pasvorm B van de set.
        /// </summary>
        public override DhKozijnPasvorm PasvormB
        {
            get
            {
                // Passes the full wissel count, so the B side is taken from the last profile of
                // the chain, or from the base vleugel when there are no wissels.
                DhKozijnPasvorm pasvorm = GeefPasvormB(WisselProfielenB.Count);
                pasvorm.VerwijderOmkeerbaar();

                return pasvorm;
            }
        }

        /// <summary>
        /// Geeft aan of er een wisselprofiel verplicht gebruikt moet worden. Zo niet geef de optie.
        /// </summary>
        internal bool WisselprofielVerplicht
        {
            get { return mWisselprofielVerplicht; }
            set { mWisselprofielVerplicht = value; }
        }

        /// <summary>
        /// Geeft een kopie van de profielset.
        /// </summary>
        /// <param name="tijdelijk">Als de waarde True is dan is het een tijdelijk set.</param>
        /// <returns>Nieuw object.</returns>
        internal override DhKozijnProfielSet Copy(bool tijdelijk = false)
        {
            // Goes through the copy constructor, so WisselprofielVerplicht travels with the copy
            // together with whatever the base constructor copies.
            return new DhKozijnProfielSetVleugel(this, tijdelijk);
        }

        /// <summary>
        /// Keert de gehele set om.
        /// </summary>
        public override void Omkeren()
        {
            // Reverses every profile, from index 0 up to but not including Profielen.Count.
            Omkeren(0, Profielen.Count);
        }

        /// <summary>
        /// Keert een set om.
        /// </summary>
        /// <param name="start">Eerste profiel dat om te keren is.</param>
        /// <param name="eind">Laatste profiel dat om te keren is.</param>
        public override void Omkeren(int start, int eind)
        {
            // The range is clamped to the list bounds and eind is exclusive; if start is not below
            // eind nothing is reversed, but Herteken still runs.
            if (start < 0) start = 0;
            if (eind > Profielen.Count) eind = Profielen.Count;

            for (int i = start; i < eind; i++)
            {
                // Only vleugel and wissel profiles are reversed; profiles of any other type are
                // skipped.
                if (Profielen[i] is DhKozijnProfielVleugel)
                {
                    ((DhKozijnProfielVleugel)Profielen[i]).Omkeren();
                }
                else if (Profielen[i] is DhKozijnProfielWissel)
                {
                    ((DhKozijnProfielWissel)Profielen[i]).Omkeren();
                }
            }
            // Runs once after all reversals so the set is redrawn from its final state.
            Herteken();
        }

        /// <summary>
        /// Schrijft de instantievariabelen van de DhKozijnProfielSet.
        /// </summary>
        /// <param name="ParentNode">De parent XmlNode (naam mKlasseNaam)</param>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            // The class data and the base data are nested under one element named after
            // mKlasseNaam, which is the layout XmlRead expects.
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(node, mKlasseVersie);
            DhXml.XmlWriteAttribute(node, "WisselprofielVerplicht", mWisselprofielVerplicht);
            // The base class writes its members inside this element, after the version and the
            // flag.
            base.XmlWrite(node);
        }

        /// <summary>
        /// Berekent de pasvorm A van de set.
        /// </summary>
        /// <param name="aantalProfielen">Het aantal profielen welke gebruikt wordt.</param>
        /// <returns>Pasvorm after.</returns>
        internal override DhKozijnPasvorm GeefPasvormA(int aantalProfielen)
        {
            // The count is ignored: side A always belongs to the base vleugel.
            return ((DhKozijnProfielVleugel)BasisProfiel).PasvormSponningA;
        }

        /// <summary>
        /// Berekend de pasvorm B van de set.
        /// </summary>
        /// <param name="aantalProfielen">Het aantal profielen welke gebruikt wordt.</param>
        /// <returns>Pasvorm before.</returns>
        internal override DhKozijnPasvorm GeefPasvormB(int aantalProfielen)
        {
            // aantalProfielen counts the wissels after the base, so index is the last profile that
            // takes part. Example: base at 0 and aantalProfielen 2 gives index 2, the second
            // wissel.
            int index = IndexBasisProfiel + aantalProfielen;
            DhKozijnPasvorm pasvorm = null;

            // A count above zero reads the B side from the wissel at index, and a count of zero
            // reads it from the base vleugel in the else branch.
            if (index != IndexBasisProfiel)
            {
                // Starts at the origin and collects the translation of each wissel relative to the
                // base; it stays at the origin when the loop below is skipped.
                DhGePunt ankerPunt = new DhGePunt();
                DhGePunt ankerA = null;
                DhGePunt ankerB = null;

                // While the session is loading serie data the anchor chain is not computed, and
                // the pasvorm further down is copied without an anchor point.
                if (!DhKozijnSessieFactory.Huidig().InitSerieGegevens)
                {
                    pasvorm = ((DhKozijnProfielWissel)Profielen[index]).PasvormContraA;

                    // Walks from the first wissel after the base up to index, joining each
                    // wissel's contra B anchor to the previous profile's sponning anchor: B for
                    // the vleugel, A for a wissel.
                    for (int i = IndexBasisProfiel + 1; i < IndexBasisProfiel + aantalProfielen + 1; i++)
                    {
                        if (Profielen[i - 1] is DhKozijnProfielVleugel)
                        {
                            ankerA = ((DhKozijnProfielVleugel)Profielen[i - 1]).PasvormSponningB.Ankerpunt;
                        }
                        else
                        {
                            ankerA = ((DhKozijnProfielWissel)Profielen[i - 1]).PasvormSponningA.Ankerpunt;
                        }
                        ankerB = ((DhKozijnProfielWissel)Profielen[i]).PasvormContraB.Ankerpunt;

                        DhGeTransformatie transformatieTemp = new DhGeTransformatie();
                        // For a profile mirrored in Y, its contra anchor is first taken into the
                        // front view's local coordinates and back to global before the offset is
                        // computed.
                        if (Profielen[i].SpiegelY)
                        {
                            DhGePunt ankerBTemp;
                            ankerBTemp = Profielen[i].Geometrie.Snedes[SnedeType.VoorAanzicht].TransformeerNaarLokaal(ankerB);
                            ankerB = Profielen[i].Geometrie.Snedes[SnedeType.VoorAanzicht].TransformeerNaarGlobaal(ankerBTemp);
                        }
                        // Moves the previous profile's sponning anchor onto this wissel's contra
                        // anchor; composing it into ankerPunt adds up the offsets along the chain.
                        transformatieTemp.Verplaats(ankerA - ankerB);

                        ankerPunt *= transformatieTemp;
                        if (Profielen[i].SpiegelY)
                        {
                            DhGePunt ankerPuntTemp;
                            ankerPuntTemp = Profielen[i].Geometrie.Snedes[SnedeType.VoorAanzicht].TransformeerNaarLokaal(ankerPunt);
                            ankerPunt = Profielen[i].Geometrie.Snedes[SnedeType.VoorAanzicht].TransformeerNaarGlobaal(ankerPuntTemp);
                        }
                        // Stores the accumulated offset on each wissel as a side effect, so
                        // calling this method, even from Geometrie or PasvormB, updates the
                        // profiles' VerplaatsteOorsprong.
                        Profielen[i].VerplaatsteOorsprong = ankerPunt;
                    }
                }

                // A wissel's contra A is preferred for the set's B side; its sponning A is used
                // only when the contra A is not valid.
                if (((DhKozijnProfielWissel)Profielen[index]).PasvormContraA.IsGeldig)
                {
                    // Test of het ankerpunt gevuld is.
                    if (ankerPunt.Equals(new DhGePunt()))
                    {
                        // An origin anchor means no offset was collected, so the pasvorm is copied
                        // without a position.
                        pasvorm = ((DhKozijnProfielWissel)Profielen[index]).PasvormContraA.Copy((DhKozijnBasisObject)(Profielen[index] as DhKozijnProfielWissel));
                    }
                    else
                    {
                        pasvorm = ((DhKozijnProfielWissel)Profielen[index]).PasvormContraA.Copy((DhKozijnBasisObject)(Profielen[index] as DhKozijnProfielWissel), ankerPunt);
                    }
                }
                else
                {
                    // Test of het ankerpunt gevuld is.
                    if (ankerPunt.Equals(new DhGePunt()))
                    {
                        pasvorm = ((DhKozijnProfielWissel)Profielen[index]).PasvormSponningA.Copy((DhKozijnBasisObject)(Profielen[index] as DhKozijnProfielWissel));
                    }
                    else
                    {
                        pasvorm = ((DhKozijnProfielWissel)Profielen[index]).PasvormSponningA.Copy((DhKozijnBasisObject)(Profielen[index] as DhKozijnProfielWissel), ankerPunt);
                    }
                }
            }
            else
            {
                // Without wissels the flag decides the side: a set marked for compulsory wissels
                // must end in a sponning so a wissel can attach to it.
                if (WisselprofielVerplicht)
                {
                    if (((DhKozijnProfielVleugel)BasisProfiel).PasvormSponningB.IsGeldig)
                    {
                        pasvorm = ((DhKozijnProfielVleugel)BasisProfiel).PasvormSponningB.Copy((DhKozijnBasisObject)(BasisProfiel as DhKozijnProfielVleugel));
                    }
                    else
                    {
                        // Thrown only for a compulsory-wissel set whose vleugel has no valid
                        // sponning B.
                        throw new DhKozijnException("Het vleugelprofiel heeft geen sponning pasvorm voor verplichte wisselprofielen!");
                    }
                }
                else
                {
                    // Otherwise the vleugel's contra B is preferred and its sponning B is the
                    // fallback, without checking whether that fallback is valid.
                    if (((DhKozijnProfielVleugel)BasisProfiel).PasvormContraB.IsGeldig)
                    {
                        pasvorm = ((DhKozijnProfielVleugel)BasisProfiel).PasvormContraB.Copy((DhKozijnBasisObject)(BasisProfiel as DhKozijnProfielVleugel));
                    }
                    else
                    {
                        pasvorm = ((DhKozijnProfielVleugel)BasisProfiel).PasvormSponningB.Copy((DhKozijnBasisObject)(BasisProfiel as DhKozijnProfielVleugel));
                    }
                }
            }
            return pasvorm;
        }

        /// <summary>
        /// Returns every valid vleugel set from the active serie that matches the requested
        /// pasvormen, using the session cache for repeated requests. Either argument may be null,
        /// but not both.
        /// </summary>
        internal static List<DhKozijnProfielSetVleugel> Maak(DhKozijnPasvorm pasvormSponning, DhKozijnPasvorm pasvormContra)
        {
            DhKozijnSessie huidig = DhKozijnSessieFactory.Huidig();
            List<DhKozijnProfielSetVleugel> SetBasis = new List<DhKozijnProfielSetVleugel>();

            List<DhKozijnProfielSetVleugel> lijstVleugelMetWissels = new List<DhKozijnProfielSetVleugel>();
            List<DhKozijnProfielSetVleugel> Sets = new List<DhKozijnProfielSetVleugel>();

            if (pasvormSponning == null && pasvormContra == null)
            {
                // With neither pasvorm there is nothing to match, so an empty list is returned and
                // nothing is cached.
                return SetBasis;
            }

            DhKozijnProfielSetCacheKey key = huidig.Cache.FindKey(pasvormSponning, pasvormContra);
            if (key != null)
            {
                // A cache hit returns the sets stored for this key, skipping enumeration and
                // filtering.
                SetBasis = huidig.Cache[key].Cast<DhKozijnProfielSetVleugel>().ToList();
            }
            else
            {
                // First candidates: each vleugel draai profile whose contra B matches the
                // requested contra exactly, as a set holding only a copy of that profile.
                foreach (DhKozijnProfielVleugel profiel in huidig.ActieveSerie.VleugelDraaiProfielen.Where(c => c.PasvormContraB.EqualsUniek(pasvormContra)))
                {
                    DhKozijnProfielVleugel nieuw = profiel.Copy() as DhKozijnProfielVleugel;

                    DhKozijnProfielSetVleugel set = new DhKozijnProfielSetVleugel(new List<DhKozijnBasisProfiel>(), 0, pasvormSponning, pasvormContra);
                    set.Insert(nieuw, 0);
                    SetBasis.Add(set);
                }
                // Second candidates: each vleugel that can take a wissel on its B side starts a
                // set with WisselprofielVerplicht set, which is then extended with wissels.
                foreach (DhKozijnProfielVleugel profiel in huidig.ActieveSerie.VleugelDraaiProfielen.Where(c => c.PasvormSponningB != null && c.PasvormSponningB.Type != DhKozijnPasvormTypeEnum.Geen))
                {
                    DhKozijnProfielSetVleugel set = new DhKozijnProfielSetVleugel(new List<DhKozijnBasisProfiel>(), 0, pasvormSponning, pasvormContra);
                    set.WisselprofielVerplicht = true;
                    set.Insert(profiel.Copy() as DhKozijnBasisProfiel, 0);
                    // lijstVleugelMetWissels is not cleared between vleugel profiles, so each
                    // outer pass runs the three rounds over all sets gathered so far; any
                    // duplicates this produces are removed by the Equals check in the filter pass.
                    lijstVleugelMetWissels.Add(set);

                    // Three extension rounds: each round keeps every existing set and adds copies
                    // extended by one wissel, so a set grows by at most one wissel per round.
                    for (int i = 0; i < 3; i++)
                    {
                        Sets.Clear();
                        Sets.AddRange(lijstVleugelMetWissels);
                        lijstVleugelMetWissels.Clear();

                        foreach (DhKozijnProfielSetVleugel profielSet in Sets)
                        {
                            lijstVleugelMetWissels.Add(profielSet);
                            foreach (DhKozijnProfielWissel wisselprofiel in huidig.ActieveSerie.Wisselprofielen)
                            {
                                bool geldig;
                                bool omkeren;
                                // A wissel qualifies when the set's current B side accepts its
                                // contra B and its sponning A is not the same pasvorm as that B
                                // side; VoldoetVoor also reports whether the wissel must be
                                // reversed to fit.
                                if (profielSet.PasvormB.VoldoetVoor(wisselprofiel.PasvormContraB, false, out geldig, out omkeren) && !profielSet.PasvormB.EqualsUniek(wisselprofiel.PasvormSponningA))
                                {
                                    // The set and the serie wissel are copied, so the candidate
                                    // being extended and the serie profile keep their state.
                                    DhKozijnProfielSetVleugel nieuweSet = (profielSet.Copy(false) as DhKozijnProfielSetVleugel);
                                    DhKozijnProfielWissel nieuwProfiel = wisselprofiel.Copy() as DhKozijnProfielWissel;
                                    if (omkeren)
                                    {
                                        nieuwProfiel.Omkeren();
                                    }
                                    // Every appended wissel is mirrored in Y, which GeefPasvormB
                                    // takes into account when chaining anchors.
                                    nieuwProfiel.SpiegelY = true;

                                    // Copies whose Count is already 3 or more get no wissel and
                                    // are dropped, which bounds the length of a chain.
                                    if (nieuweSet.Count < 3)
                                    {
                                        nieuweSet.Insert(nieuwProfiel, nieuweSet.Profielen.Count);
                                        lijstVleugelMetWissels.Add(nieuweSet);
                                    }
                                }
                            }
                        }
                    }
                }

                // Sets with only a vleugel come first, then the sets built for compulsory wissels;
                // the filter below treats them all the same.
                SetBasis.AddRange(lijstVleugelMetWissels);

                // Walks backwards so that RemoveAt(i) never shifts an entry that has not been
                // checked yet. This one pass checks the single-profile sets and the sets of
                // every sponning profiel together.
                for (int i = SetBasis.Count - 1; i >= 0; i--)
                {
                    string message = string.Empty;

                    // Invalid sets, meaning an A side that is not a sponning or a B side that is
                    // not a contra, are removed without a warning.
                    if (SetBasis[i].IsGeldig)
                    {
                        bool gelijk = true;

                        // Because the loop runs backwards, only the later copies of a duplicate
                        // are removed. Example: equal sets at 2 and 5; at i = 5 the count is 2 and
                        // 5 is removed, at i = 2 the count is 1 and 2 is kept.
                        if (SetBasis.Where(c => c.Equals(SetBasis[i])).ToList().Count > 1)
                        {
                            if (huidig.Trace)
                                message = $"{ SetBasis[i].Naam } bestaat al. Dubbele oplossing wordt verwijderd.";
                            gelijk = false;
                        }
                        if (gelijk)
                        {
                            // The B side must match the requested contra on the basis comparison;
                            // when no contra was requested every valid set fails here.
                            if (pasvormContra == null || !SetBasis[i].PasvormB.EqualsBasis(pasvormContra))
                            {
                                if (huidig.Trace)
                                    message = $"{ SetBasis[i].Naam } contra pasvorm ({ SetBasis[i].PasvormB.ToString() }) is niet gelijk aan ({ pasvormContra?.ToString() }).";
                                gelijk = false;
                            }
                        }
                        // The sponning is checked only when one was requested, and with the
                        // stricter unique comparison.
                        if (gelijk && pasvormSponning != null && !SetBasis[i].PasvormA.EqualsUniek(pasvormSponning))
                        {
                            if (huidig.Trace)
                                message = $"{ SetBasis[i].Naam } sponning pasvorm ({ SetBasis[i].PasvormA.ToString() }) is niet gelijk aan ({ pasvormSponning.ToString() }).";
                            gelijk = false;
                        }
                        // Messages and warnings are produced only when tracing is on; the removal
                        // happens either way.
                        if (!gelijk)
                        {
                            if (huidig.Trace)
                            {
                                DhKozijnError err = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing,"Vleugelset",message, "Maak","DhKozijnProfielSetVleugel", SetBasis[i]);        
                                huidig.Errors.Add(err);
                            }
                            SetBasis.RemoveAt(i);
                        }
                    }
                    else
                    {
                        SetBasis.RemoveAt(i);
                    }
                }

                DhKozijnProfielSetCacheKey newKey;

                newKey = new DhKozijnProfielSetCacheKey(pasvormSponning, pasvormContra);

                // Only non-empty results are cached, so a request that finds nothing is enumerated
                // again on every call.
                if (SetBasis.Count > 0)
                {
                    huidig.Cache.Add(newKey, SetBasis);
                }
                else
                {
                    huidig.Errors.Trace($"Profielset {SetBasis} heeft geen data!");
                }
            }
            return SetBasis;
        }

        /// <summary>
        /// Checks whether the sets together can close a frame by counting sets that fit at angles
        /// pi/2, 0, -pi/2 and -pi. It returns false at the first angle with no fitting set, in that
        /// order, and reports Links, Boven, Rechts or Onder respectively. Example: an empty list
        /// gives aantalBoven 0, so false with Links.
        /// </summary>
        internal static bool IsSluitend(List<DhKozijnProfielSetVleugel> sets, out DhKozijnOrientatieEnum richting)
        {
            double subHoek1 = Math.PI / 2d;
            double subHoek2 = -Math.PI / 2d;
            double subHoek3 = -Math.PI;
            int aantalBoven = 0;

            int aantalOnder = 0;
            int aantalLinks = 0;
            int aantalRechts = 0;

            DhKozijnProfielSetVleugel profielSet;
            for (int i = 0; i < sets.Count; i++)
            {
                profielSet = sets[i];
                if (profielSet.KanOnderHoek(subHoek1, false))
                {
                    aantalBoven++;
                }
                if (profielSet.KanOnderHoek(0, false))
                {
                    aantalOnder++;
                }
                if (profielSet.KanOnderHoek(subHoek2, false))
                {
                    aantalRechts++;
                }
                if (profielSet.KanOnderHoek(subHoek3, false))
                {
                    aantalLinks++;
                }
            }

            if (aantalBoven == 0)
            {
                richting = DhKozijnOrientatieEnum.Links;
                return false;
            }
            else if (aantalOnder == 0)
            {
                richting = DhKozijnOrientatieEnum.Boven;
                return false;
            }
            else if (aantalRechts == 0)
            {
                richting = DhKozijnOrientatieEnum.Rechts;
                return false;
            }
            else if (aantalLinks == 0)
            {
                richting = DhKozijnOrientatieEnum.Onder;
                return false;
            }

            // Every angle has at least one fitting set, so no direction is reported.
            richting = DhKozijnOrientatieEnum.Geen;

            return true;
        }

        internal static DhKozijnProfielSetVleugel XmlRead(XmlNode ParentNode)
        {
            // The profile list is read from the first child of ParentNode, the element that
            // XmlWrite created under mKlasseNaam.
            XmlNode node = ParentNode.FirstChild;

            DhKozijnPasvormSoortEnum soortPasvormContra;
            DhKozijnPasvormSoortEnum soortPasvormSponning;
            int index;
            DhKozijnPasvorm pasvormContra;
            DhKozijnPasvorm pasvormSponning;

            // The base reader supplies the base profile index, the stored pasvormen and the
            // pasvorm kinds they are later copied as.
            DhKozijnProfielSet.XmlRead(ParentNode, mKlasseNaam, out soortPasvormSponning, out soortPasvormContra, out index, out pasvormSponning, out pasvormContra);

            List<XmlNode> listPr = node.SelectSingleNode("Profielen").ChildNodes.OfType<XmlNode>().ToList();
            List<DhKozijnBasisProfiel> Profielen = new List<DhKozijnBasisProfiel>();
            DhKozijnSerie serie = DhKozijnSessieFactory.Huidig().ActieveSerie;

            // Stored profiles before and after the base index are read as wissels and the one at
            // the index as the vleugel, the same order in which the set keeps them.
            for (int i = 0; i < listPr.Count; i++)
            {
                if (i < index)
                {
                    DhKozijnProfielWissel wisselproetmp = new DhKozijnProfielWissel(listPr[i]);
                    // The stored profile is only used to find the matching serie profile by
                    // structure; the serie copy is what goes into the set. Find returns null when
                    // no serie profile matches.
                    DhKozijnProfielWissel wisselpro = serie.Wisselprofielen.Find(c => c.EqualsStructuur(wisselproetmp)).Copy(true) as DhKozijnProfielWissel;
                    // A copy of the serie instance is used, so setting its mirror flags leaves the
                    // shared serie profile unchanged.
                    wisselpro.SpiegelX = wisselproetmp.SpiegelX;
                    wisselpro.SpiegelY = wisselproetmp.SpiegelY;
                    Profielen.Add(wisselpro);
                }
                else if (i == index)
                {
                    // The vleugel is matched against the vleugel draai profiles of the active
                    // serie, and its mirror flags are carried over from the stored data.
                    DhKozijnProfielVleugel VleugelProfieltmp = new DhKozijnProfielVleugel(listPr[i]);
                    DhKozijnProfielVleugel VleugelProfiel = serie.VleugelDraaiProfielen.Find(c => c.EqualsStructuur(VleugelProfieltmp)).Copy(true) as DhKozijnProfielVleugel;
                    VleugelProfiel.SpiegelX = VleugelProfieltmp.SpiegelX;
                    VleugelProfiel.SpiegelY = VleugelProfieltmp.SpiegelY;
                    Profielen.Add(VleugelProfiel);
                }
                else
                {
                    DhKozijnProfielWissel wisselproetmp = new DhKozijnProfielWissel(listPr[i]);
                    DhKozijnProfielWissel wisselpro = serie.Wisselprofielen.Find(c => c.EqualsStructuur (wisselproetmp)).Copy(true) as DhKozijnProfielWissel;
                    wisselpro.SpiegelX = wisselproetmp.SpiegelX;
                    wisselpro.SpiegelY = wisselproetmp.SpiegelY;
                    Profielen.Add(wisselpro);
                }
            }
            // The stored pasvormen are copied as the kinds the base reader returned before they
            // are used as the request to Maak.
            pasvormContra = pasvormContra != null ? pasvormContra.Copy(soortPasvormContra) : null;
            pasvormSponning = pasvormSponning != null ? pasvormSponning.Copy(soortPasvormSponning) : null;

            // This set only serves as the search pattern; it is not returned itself.
            DhKozijnProfielSetVleugel set = new DhKozijnProfielSetVleugel(Profielen, index, pasvormSponning, pasvormContra);
            List<DhKozijnProfielSetVleugel> Sets = Maak(pasvormSponning, pasvormContra);

            // The result is the matching instance from Maak's list, so it carries the state Maak
            // gave it, such as WisselprofielVerplicht, rather than a freshly built set.
            return DhKozijnProfielSet.Find(set, Sets.Cast<DhKozijnProfielSet>().ToList()) as DhKozijnProfielSetVleugel;
        }
    }
}
