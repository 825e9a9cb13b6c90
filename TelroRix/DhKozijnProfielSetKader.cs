/*
 * Builds and describes a frame profile set: an ordered list of profiles with one frame (kader)
 * profile at IndexBasisProfiel, adapter (wissel) profiles before it on side A and adapter profiles
 * after it on side B. The static Maak searches the active series for frame profiles and adapter
 * chains whose outer fits match the requested fits A and B. It checks the results, caches them in
 * the session, filters them by application angle and, for an intermediate profile, adds mirrored
 * sets found with A and B swapped. GeefPasvormA and GeefPasvormB walk the chain to give each
 * side's outer fit, recording every profile's moved origin on the way, and PasvormA, PasvormB and
 * Geometrie build on them. XmlWrite stores a set, and XmlRead restores it by looking it up again
 * among the results of Maak.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    /// Een object met basisgegevens voor een kader.
    /// De profielset mag taps verlopend zijn en kan keuze in profielsoort faciliteiten in geometrie en parameters.
    /// </summary>
    public class DhKozijnProfielSetKader : DhKozijnProfielSet
    {
        /// <summary>        
        /// Toepassingshoek in radialen: toepassing in een boog is een boog toepassingshoek bepaald op basis van boog toepassingsrichting. 
        /// Recht horizontaal is 0, recht verticaal is pi/2 = 90o, schuin is een waarde tussen 0 en 90 graden. toepassing onder 90 
        /// graden. Toepassingshoek is altijd plus pi/2. (Gedraaid op die manier dat boog toepassingsrichting goed is). Daarna hangt het
        /// het laten kijken van bel naar buiten onder andere nog van de draaing ervan af. Buiten is afhankelijk van de twee waarden.
        /// </summary>
        double mToepassingsHoek;

        /// <summary>
        /// De naam van de klasse voor opslag in XML.
        /// </summary>
        const string mKlasseNaam = "TelroRix.DhKozijnProfielSetKader";
        /// <summary>
        /// Written as the version of the element that XmlWrite creates; that element is named after
        /// mKlasseNaam, which XmlRead also passes to the base reader.
        /// </summary>
        const int mKlasseVersie = 1;

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="profielen">Kader wisselprofielen &#8212; lijst met kader profielen van buiten naar binnen.</param>
        /// <param name="indexBasisprofiel">In-/foutbalk profiel waarvan de geometrie en gegevens de basis vormen.</param>
        /// <param name="verzoekA">Verzoek voor pasvorm A.</param>
        /// <param name="verzoekB">Verzoek voor pasvorm B.</param>
        /// <param name="hoek">Boog toepassingsrichting in radialen. Recht horizontaal is 0, 
        /// recht verticaal is pi/2, onder een hoek is tussen 0 en pi/2 toepassing onder 90 graden.</param>
        public DhKozijnProfielSetKader(List<DhKozijnBasisProfiel> profielen, int indexBasisprofiel, DhKozijnPasvorm verzoekA, DhKozijnPasvorm verzoekB, double hoek) :
            base(profielen, indexBasisprofiel, verzoekA, verzoekB)
        {
            // Zet de opgegeven toepssingshoek
            mToepassingsHoek = hoek;
        }

        /// <summary>
        /// Maak een standaard geval waarbij met het basisprofiel geen profielen worden samengevoegd.
        /// </summary>
        /// <param name="basis">Kader of draairaampje profiel die als basis dient.</param>
        public DhKozijnProfielSetKader(DhKozijnProfielKader basis) :
            base(basis)
        {
        }

        /// <summary>
        /// Maak een profielset als kopie van een te kopieren profielset.
        /// </summary>
        /// <param name="bron">Profielset die te kopieren is.</param>
        /// <param name="tijdelijk">True als de gekopieerde profielset tijdelijk van aard is en hiervan geen profielen gemaakt mogen worden.</param>
        public DhKozijnProfielSetKader(DhKozijnProfielSetKader bron, bool tijdelijk = false) :
            base(bron, tijdelijk)
        {
            // The base copy constructor takes over the profiles and the tijdelijk flag, and the
            // angle is the only state of this class that is copied here. The constructor that
            // starts from a single base profile leaves mToepassingsHoek at the double default 0,
            // which the parameter docs call straight horizontal.
            mToepassingsHoek = bron.mToepassingsHoek;
        }

        #endregion Constructors

        #region Eigenschappen

        /// <summary>
        /// Boog toepassingsrichting die is toegewezen tijden bepalen van profielset.
        /// </summary>
        public double ToepassingsHoek
        {
            // Read-only. The field is set only by the constructors and on the copies that Maak and
            // Maak_solvono hand out, which receive the angle that was searched for.
            get
            {
                return mToepassingsHoek;
            }
        }

        #endregion Eigenschappen

        #region Overrides nieuwe definities

        /// <summary>
        /// Geef de geometrie van de profielset terug.
        /// Het intern oplossen van de gekoppelde profielen wordt verwacht in gelijkmatig naar buiten oplopende volgorde.
        /// </summary>        
        public override DhGeometrie.DhGeGeometrie Geometrie
        {
            // Builds the combined geometry lazily and caches it in mGeometrie, rebuilding only
            // when that field is null or mGeometrieOpnieuw is set. The base profile is placed
            // first. Then the side-A adapters are placed from the base outward, and then the
            // side-B adapters from the base outward, each moved so that its contra-B anchor lands
            // on the fit of its inner neighbour.
            get
            {
                // Zorg dat een nieuw geometrie object wordt aangemaakt
                if (mGeometrie == null || mGeometrieOpnieuw)
                {
                    // The geometry is filled in a local object and only assigned to mGeometrie
                    // after both loops, so an exception from the base profile's placement, which
                    // is not caught here, leaves the previously cached value in place.
                    DhGeometrie.DhGeGeometrie geometrie = new DhGeometrie.DhGeGeometrie();

                    // Maak hiervoor een 2D snede
                    DhGeometrie.DhGe2DModel snede = new DhGeometrie.DhGe2DModel(SnedeType.VoorAanzicht);
                    geometrie.Snedes.Add(snede);

                    // Maak met behulp van een helper klasse de gecombineerde geometrie op basis van deze profielset
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geometrie, BasisProfiel.Geometrie, null, BasisProfiel.Transformatie2D, BasisProfiel.CadcodeVolgnummer);

                    // The base profile is placed with no extra transformation in both 2D and 3D;
                    // every adapter below is moved relative to it.
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing3D(geometrie, BasisProfiel.Geometrie, null, BasisProfiel.Transformatie3D, BasisProfiel.CadcodeVolgnummer);

                    // Maak geometrie profielen incl plaatsing die binnen kaderprofiel locatie aan kaderzijde A zijn geplaatst
                    for (int i = IndexBasisProfiel - 1; i >= 0; i--)
                    {
                        // The side-A loop starts at the profile next to the base
                        // (IndexBasisProfiel - 1) and ends at index 0, the outermost profile.
                        DhKozijnBasisProfiel p = Profielen[i];
                        // Profiles without geometry are left out of the combined geometry.
                        if (p.Geometrie != null)
                        {
                            // Bepaal de plaatsing van dit profiel
                            DhGeometrie.DhGeTransformatie transformatie = new DhGeometrie.DhGeTransformatie();
                            // The cast to DhKozijnProfielWissel and the call to GeefPasvormA sit
                            // inside the try. When WisselProfielenA holds the IndexBasisProfiel
                            // profiles before the base, the argument WisselProfielenA.Count - (i +
                            // 1) selects p's inner neighbour. For example, with the base at 2, i =
                            // 1 gives GeefPasvormA(0), the base's own sponning A, and i = 0 gives
                            // GeefPasvormA(1), the sponning A of profile 1. Each GeefPasvormA call
                            // also rewrites VerplaatsteOorsprong on the profiles it walks.
                            try
                            {
                                // Bepaal de verschuiving geometrie pasvorm contra B van buitenste profiel.
                                DhGeometrie.DhGePunt puntB = ((DhKozijnProfielWissel)p).PasvormContraB.Ankerpunt;

                                // Bepaal de vector tussen beide ankerpunten (locaties pasvormen sponning A en contra B)
                                DhGeometrie.DhGePunt verschuiving = GeefPasvormA(WisselProfielenA.Count - (i + 1)).Ankerpunt - puntB;

                                // Transformeer deze naar lokale coordinaten van het onderliggende profiel
                                verschuiving = p.Geometrie.Snedes[p.Snedetype].TransformeerNaarLokaal(verschuiving);

                                // Voeg de verplaatsing toe aan de bestaande transformatie (die nu nog is ingesteld op de nulpositie)
                                transformatie.Verplaats(verschuiving);

                                // Maak de geometrie van het wisselprofiel, ingesteld in geometrie en geplaatst in het gecombineerde geometrie object
                                DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geometrie, p.Geometrie, transformatie, p.Transformatie2D, p.CadcodeVolgnummer);

                                // The 2D and 3D placements get the same translation, which is
                                // first converted from the global anchor difference into the local
                                // coordinates of p's own cut; each placement is passed together
                                // with p's own Transformatie2D or Transformatie3D.
                                DhKozijnGeometrieHelper.MaakGenestePlaatsing3D(geometrie, p.Geometrie, transformatie, p.Transformatie3D, p.CadcodeVolgnummer);
                            }
                            catch (Exception ex)
                            {
                                // Failures are logged to the session errors and not rethrown, so
                                // the combined geometry is still built and cached, only without
                                // this profile.
                                DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                                continue;
                            }
                        }
                    }

                    // Maak geometrie profielen incl plaatsing die binnen kaderprofiel zijn geplaatst             
                    for (int i = IndexBasisProfiel + 1; i < Profielen.Count; i++)
                    {
                        // The side-B loop runs from the profile right after the base to the last
                        // one. When WisselProfielenB holds every profile after the base, the
                        // argument WisselProfielenB.Count - (Profielen.Count - i) is 0 for the
                        // first adapter, so that adapter meets the base's B fit. For example, five
                        // profiles with the base at 2 give 2 - 2 = 0 for i = 3 and 2 - 1 = 1 for i
                        // = 4.
                        DhKozijnBasisProfiel p = Profielen[i];
                        if (p.Geometrie != null)
                        {
                            // Bepaal de plaatsing van dit profiel
                            DhGeometrie.DhGeTransformatie transformatie = new DhGeometrie.DhGeTransformatie();
                            // With VerzoekSoortB set to Gat, GeefPasvormB returns a profile's Gat
                            // fit rather than a sponning, so the adapter is then aimed at that Gat
                            // fit.
                            try
                            {
                                // Bepaal de verschuiving geometrie pasvorm contra B van buitenste profiel.
                                DhGeometrie.DhGePunt puntB = ((DhKozijnProfielWissel)p).PasvormContraB.Ankerpunt;

                                // Bepaal de vector tussen beide ankerpunten (locaties pasvormen sponning A en contra B)
                                DhGeometrie.DhGePunt verschuiving = GeefPasvormB(WisselProfielenB.Count - (Profielen.Count - i)).Ankerpunt - puntB;

                                // Transformeer deze naar lokale coordinaten van het onderliggende profiel
                                verschuiving = p.Geometrie.Snedes[p.Snedetype].TransformeerNaarLokaal(verschuiving);

                                // Voeg de verplaatsing toe aan de bestaande transformatie (die nu nog is ingesteld op de nulpositie)
                                transformatie.Verplaats(verschuiving);

                                // Maak de geometrie van het wisselprofiel, ingesteld in geometrie en geplaatst in het gecombineerde geometrie object
                                DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geometrie, p.Geometrie, transformatie, p.Transformatie2D, p.CadcodeVolgnummer);

                                DhKozijnGeometrieHelper.MaakGenestePlaatsing3D(geometrie, p.Geometrie, transformatie, p.Transformatie3D, p.CadcodeVolgnummer);
                            }
                            catch (Exception ex)
                            {
                                DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                                continue;
                            }
                        }
                    }

                    // Ken de opgehaalde waarde toe
                    mGeometrie = geometrie;
                }

                return mGeometrie;
            }
        }

        #endregion Overrides nieuwe definities

        #region Overrides wijzigingen

        /// <summary>
        /// Bepaal of de profielset geldig is.
        /// Deze is geldig als de pasvormen op de profielen gelijk zijn en de pasvormen van de basisprofielen kunnen verbonden met de buitenste profielen.
        /// Een profielset is ongeldig wanneer de pasvormA contra zijde gelijk is aan de B pasvormen sponningzijde van de andere elementen.
        /// </summary>
        internal override bool IsGeldig
        {
            // An index outside the list makes the set invalid at once. This includes the -1 of an
            // adapter chain that never got a frame profile in Maak, and Maak relies on this check
            // to drop such chains.
            get
            {
                if (IndexBasisProfiel < 0 || IndexBasisProfiel >= Profielen.Count)
                {
                    return false;
                }

                // Initialiseer vergelijkingslijst
                List<DhKozijnPasvorm> controlelijst = new List<DhKozijnPasvorm>();

                // Controleer pasvormen wisselprofielen
                for (int i = 0; i < IndexBasisProfiel; i++)
                {
                    // Side-A rule: every adapter before the base must have a different sponning A,
                    // compared with EqualsUniek. For example, with profiles W1, W2, K the set is
                    // invalid when W1 and W2 share a sponning A.
                    DhKozijnProfielWissel basisProfiel = Profielen[i] as DhKozijnProfielWissel;

                    if (controlelijst.Find(c => c.EqualsUniek(basisProfiel.PasvormSponningA)) != null)
                    {
                        return false;
                    }

                    controlelijst.Add(basisProfiel.PasvormSponningA);
                }

                // Controleer pasvormen kaderprofiel
                DhKozijnProfielKader kaderBasisprofiel = Profielen[IndexBasisProfiel] as DhKozijnProfielKader;

                // The frame's sponning A must also differ from every side-A adapter's sponning A.
                if (controlelijst.Find(c => c.EqualsUniek(kaderBasisprofiel.PasvormSponningA)) != null)
                {
                    return false;
                }

                // The list restarts for side B with the frame's sponning A and sponning B. No
                // B-side adapter may repeat a frame fit, and each adapter's sponning A is added so
                // that later adapters cannot repeat it. For example, for W1, K, W2, W3 the set is
                // invalid when W3's sponning A equals K's sponning B or W2's sponning A.
                controlelijst.Clear();
                controlelijst.Add(kaderBasisprofiel.PasvormSponningA);
                controlelijst.Add(kaderBasisprofiel.PasvormSponningB);

                // Controleer pasvormen wisselprofielen
                for (int i = IndexBasisProfiel + 1; i < Profielen.Count; i++)
                {
                    DhKozijnProfielWissel basisProfiel = Profielen[i] as DhKozijnProfielWissel;

                    if (controlelijst.Find(c => c.EqualsUniek(basisProfiel.PasvormSponningA)) != null)
                    {
                        return false;
                    }

                    controlelijst.Add(basisProfiel.PasvormSponningA);
                }

                // Reached only when all three checks pass; an empty side A or side B simply skips
                // its loop.
                return true;
            }
        }

        #endregion Overrides wijzigingen

        /// <summary>
        /// Geef aan of deze profielset omgekeerd mag worden
        /// </summary>
        internal override bool KanOmkeren
        {
            get
            {
                // A set may be reversed only when every relevant fit carries the Omkeerbaar flag.
                // The test Type != (Type | Omkeerbaar) is true exactly when that flag bit is
                // missing. If Omkeerbaar were bit 1 and a type were 2, then 2 | 1 = 3 differs from
                // 2, and false is returned.
                foreach (DhKozijnBasisObject obj in Profielen)
                {
                    if (obj is DhKozijnProfielWissel)
                    {
                        // Adapters need the flag on both their sponning A and their contra B.
                        if (((DhKozijnProfielWissel)obj).PasvormSponningA.Type != (((DhKozijnProfielWissel)obj).PasvormSponningA.Type | DhKozijnPasvormTypeEnum.Omkeerbaar))
                            return false;

                        if (((DhKozijnProfielWissel)obj).PasvormContraB.Type != (((DhKozijnProfielWissel)obj).PasvormContraB.Type | DhKozijnPasvormTypeEnum.Omkeerbaar))
                            return false;
                    }

                    else if (obj is DhKozijnProfielKader)
                    {
                        if (((DhKozijnProfielKader)obj).PasvormSponningA.Type != (((DhKozijnProfielKader)obj).PasvormSponningA.Type | DhKozijnPasvormTypeEnum.Omkeerbaar))
                            return false;

                        // For the frame, the B-side fit that is checked depends on the set:
                        // sponning B when adapters follow it on side B, otherwise its Gat fit.
                        if (WisselProfielenB.Count > 0)
                        {
                            if (((DhKozijnProfielKader)obj).PasvormSponningB.Type != (((DhKozijnProfielKader)obj).PasvormSponningB.Type | DhKozijnPasvormTypeEnum.Omkeerbaar))
                                return false;
                        }
                        else
                        {
                            if (((DhKozijnProfielKader)obj).PasvormGat.Type != (((DhKozijnProfielKader)obj).PasvormGat.Type | DhKozijnPasvormTypeEnum.Omkeerbaar))
                                return false;
                        }
                    }
                }

                // Profiles of other types are not checked, and an empty profile list returns true.
                return true;
            }
        }

        #region Specifiek voor deze basisprofielset nieuwe elementen

        /// <summary>
        /// Geef de pasvormen A van het linker of bovenste element.
        /// </summary>
        public override DhKozijnPasvorm PasvormA
        {
            get
            {
                // Computed only when the base class has no fit A yet, under a lock on this set,
                // and stored in mPasvormA for base.PasvormA to return. A base profile mirrored in
                // Y swaps the sides, so the outermost side-B fit then becomes fit A.
                if (base.PasvormA == null)
                {
                    lock (this)
                    {
                        DhKozijnPasvorm p = null;
                        if (!BasisProfiel.SpiegelY)
                        {
                            // WisselProfielenA.Count asks for the outermost profile on side A, so
                            // the result is that profile's sponning A, moved by the accumulated
                            // chain offsets.
                            p = GeefPasvormA(WisselProfielenA.Count);
                        }
                        else
                        {
                            p = GeefPasvormB(WisselProfielenB.Count);
                        }
                        p.VerwijderOmkeerbaar();
                        mPasvormA = p;
                    }
                }

                return base.PasvormA;
            }
        }

        /// <summary>
        /// Geef de pasvormen B van het rechter of onderste element
        /// </summary>
        public override DhKozijnPasvorm PasvormB
        {
            get
            {
                // This mirrors PasvormA. Without Y mirroring of the base profile, fit B is the
                // outermost side-B fit from GeefPasvormB; with Y mirroring, fit B is the outermost
                // side-A fit.
                if (base.PasvormB == null)
                {
                    lock (this)
                    {
                        DhKozijnPasvorm p = null;
                        if (!BasisProfiel.SpiegelY)
                        {
                            p = GeefPasvormB(WisselProfielenB.Count);
                        }
                        else
                        {
                            p = GeefPasvormA(WisselProfielenA.Count);
                        }
                        p.VerwijderOmkeerbaar();
                        mPasvormB = p;
                    }
                }

                return base.PasvormB;
            }
        }

        #endregion Specifiek voor deze basisprofielset nieuwe elementen

        #region Specifiek voor deze basisprofielset overrides

        /// <summary>
        /// The copy goes through the copy constructor, so the angle travels with it. The tijdelijk
        /// flag is passed on to the base class, which per that constructor's doc marks a set from
        /// which no profiles may be made.
        /// </summary>
        internal override DhKozijnProfielSet Copy(bool tijdelijk = false)
        {
            return new DhKozijnProfielSetKader(this, tijdelijk);
        }

        /// <summary>
        /// Draai de elementen in de profielset om maar houd de algemene mate van vullen aan.
        /// </summary>
        public override void Omkeren()
        {
            // Covers the whole list, because eind is exclusive and Profielen.Count therefore
            // includes the last profile.
            Omkeren(0, Profielen.Count);
        }

        /// <summary>
        /// Draai de elementen opgegeven range in de profielset om maar houd de algemene mate van vullen aan.
        /// </summary>
        public override void Omkeren(int start, int eind)
        {
            // Out-of-range bounds are clamped rather than rejected: Omkeren(-2, 10) on three
            // profiles reverses indexes 0 to 2. A start at or past eind runs no iterations, but
            // Herteken is still called.
            if (start < 0)
                start = 0;

            if (eind > Profielen.Count)
                eind = Profielen.Count;

            for (int i = start; i < eind; i++)
            {
                // Only profiles of type DhKozijnProfielFrame are reversed. The order of the list
                // and IndexBasisProfiel stay unchanged.
                if (Profielen[i] is DhKozijnProfielFrame)
                {
                    ((DhKozijnProfielFrame)Profielen[i]).Omkeren();
                }
            }

            Herteken();
        }
        
        /// <summary>
        /// Vanuit snelbepalen spiegelingen ontvangen.
        /// </summary>
        internal void Spiegel()
        {
            // Toggles SpiegelY on every profile, so calling it twice restores the original
            // mirroring. Maak and Maak_solvono call it on copies of sets found with A and B
            // swapped.
            foreach (DhKozijnBasisProfiel p in Profielen)
            {
                p.SpiegelY = !p.SpiegelY;
            }
            Herteken();
        }

        /// <summary>
        /// Checks the set only in its current orientation. The outer A end is Profielen[0]'s
        /// sponning A, the B end is chosen below, and each is matched with reversal not allowed.
        /// Any reported reversal fails the set, so Maak reverses a failing set with Omkeren before
        /// testing it again.
        /// </summary>
        protected override bool VoldoetVoor(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
        {
            bool profielOmgekeerd = false;
            bool isOmgekeerd = false;
            bool profielOmgekeerdB = false;
            bool isOmgekeerdB = false;

            DhKozijnPasvorm profielGatA = ((DhKozijnProfielFrame)Profielen[0]).PasvormSponningA;
            DhKozijnPasvorm profielGatB = null;
            // The B end depends on the request. With a Gat request it is the last profile's Gat
            // fit. Otherwise it is the last adapter's sponning A when side B has adapters, or the
            // frame's sponning B when the frame is last. For example, for W1, K, W2 with a non-Gat
            // request, W2's sponning A is tested against pasvormB.
            if (VerzoekSoortB == DhKozijnPasvormSoortEnum.Gat)
            {
                profielGatB = ((DhKozijnProfielFrame)Profielen.Last()).PasvormGat;
            }
            else
            {
                if (WisselProfielenB.Count > 0)
                {
                    profielGatB = ((DhKozijnProfielWissel)Profielen.Last()).PasvormSponningA;
                }
                else
                {
                    profielGatB = ((DhKozijnProfielKader)Profielen.Last()).PasvormSponningB;
                }
            }

            // Both checks run even for a null request. A null pasvormA or pasvormB then does not
            // fail the match on its own, but the reversal flags reported by that call still count
            // in the test below.
            bool voldoetA = profielGatA.VoldoetVoor(pasvormA, false, out profielOmgekeerd, out isOmgekeerd);
            bool voldoetB = profielGatB.VoldoetVoor(pasvormB, false, out profielOmgekeerdB, out isOmgekeerdB);
            if ((pasvormA != null && !voldoetA) || (pasvormB != null && !voldoetB))
            {
                return false;
            }

            // Any reversal on either end, whether of the profile or of the fit, rejects the set.
            if (profielOmgekeerd || profielOmgekeerdB || isOmgekeerd || isOmgekeerdB)
            {
                return false;
            }

            return true;
        }

        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Creates a child element named after the class under ParentNode, with the class
            // version and the angle as an attribute, and lets the base class write the profiles
            // and fits inside that same element. XmlRead reads the angle from the node it is
            // given, so it must receive this class element.
            XmlElement nieuw = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(nieuw, mKlasseVersie);

            DhXml.XmlWriteAttribute(nieuw, "ToepassingsHoek", mToepassingsHoek);
            base.XmlWrite(nieuw);
        }
        /// <summary>
        /// The profiles are rebuilt from the active series, but the object returned is the matching
        /// set from a fresh Maak call with the stored fits and angle. The set built here serves
        /// only as the search key for DhKozijnProfielSet.Find. The result is null when Find returns
        /// null or returns a set of another type.
        /// </summary>
        internal static DhKozijnProfielSetKader XmlRead(XmlNode ParentNode)
        {
            // The first child is the element written by the base class; its Profielen child holds
            // one node per profile, in list order.
            XmlNode n = ParentNode.FirstChild;

            double toepassingsHoek = DhXml.XmlReadDouble(ParentNode, "ToepassingsHoek", mKlasseNaam);

            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            DhKozijnPasvormSoortEnum pasvormAwens;
            DhKozijnPasvormSoortEnum pasvormBwens;
            int indexBasisprofiel;
            DhKozijnPasvorm pasvormAgewenst;
            DhKozijnPasvorm pasvormBgewenst;
            // The base reader supplies the requested soort for A and B, the base index and the
            // desired fits, which may be null.
            DhKozijnProfielSet.XmlRead(ParentNode, mKlasseNaam, out pasvormAwens, out pasvormBwens, out indexBasisprofiel, out pasvormAgewenst, out pasvormBgewenst);

            List<XmlNode> profielNodes = n.SelectSingleNode("Profielen").ChildNodes.OfType<XmlNode>().ToList();

            List<DhKozijnBasisProfiel> profielen = new List<DhKozijnBasisProfiel>();

            for (int i = 0; i < profielNodes.Count; i++)
            {
                // Profiles before the base index are adapter profiles, the profile at the base
                // index is the frame, and the rest are adapter profiles. Each is replaced by a
                // copy of the structurally equal instance from the active series, with the stored
                // mirroring applied to that copy.
                if (i < indexBasisprofiel)
                {
                    DhKozijnProfielWissel wissel = new DhKozijnProfielWissel(profielNodes[i]);
                    DhKozijnProfielWissel gevonden = sessie.ActieveSerie.Wisselprofielen.Find(c => c.EqualsStructuur(wissel)).Copy(true) as DhKozijnProfielWissel;
                    // The mirroring flags are written onto a copy, not onto the shared series
                    // instance.
                    gevonden.SpiegelX = wissel.SpiegelX;
                    gevonden.SpiegelY = wissel.SpiegelY;
                    profielen.Add(gevonden);
                }
                else if (i == indexBasisprofiel)
                {
                    // The frame is looked up in the series' Kozijnprofielen list; the adapters on
                    // both sides are looked up in Wisselprofielen.
                    DhKozijnProfielKader kader = new DhKozijnProfielKader(profielNodes[i]);
                    DhKozijnProfielKader gevonden = sessie.ActieveSerie.Kozijnprofielen.Find(c => c.EqualsStructuur(kader)).Copy(true) as DhKozijnProfielKader;
                    gevonden.SpiegelX = kader.SpiegelX;
                    gevonden.SpiegelY = kader.SpiegelY;
                    profielen.Add(gevonden);
                }
                else
                {
                    DhKozijnProfielWissel wissel = new DhKozijnProfielWissel(profielNodes[i]);
                    DhKozijnProfielWissel gevonden = sessie.ActieveSerie.Wisselprofielen.Find(c => c.EqualsStructuur(wissel)).Copy(true) as DhKozijnProfielWissel;
                    gevonden.SpiegelX = wissel.SpiegelX;
                    gevonden.SpiegelY = wissel.SpiegelY;
                    profielen.Add(gevonden);
                }
            }

            // The desired fits are copied with their stored soort applied, and stay null when they
            // were not stored.
            pasvormAgewenst = (pasvormAgewenst != null ? pasvormAgewenst.Copy(pasvormAwens) : null);
            pasvormBgewenst = (pasvormBgewenst != null ? pasvormBgewenst.Copy(pasvormBwens) : null);

            DhKozijnProfielSetKader profielSet = new DhKozijnProfielSetKader(profielen, indexBasisprofiel, pasvormAgewenst, pasvormBgewenst, toepassingsHoek);

            // Maak runs with the stored fits and angle, so the candidates are the copies Maak
            // hands out for that request, with their angle already set.
            var sets = Maak(pasvormAgewenst, pasvormBgewenst, toepassingsHoek);

            // Find picks the candidate that corresponds to the rebuilt set; the rebuilt profiles,
            // index and mirroring are used only for this comparison.
            DhKozijnProfielSet gevondenSet = DhKozijnProfielSet.Find(profielSet, sets.Cast<DhKozijnProfielSet>().ToList());

            return gevondenSet as DhKozijnProfielSetKader;
        }
                
        /// <summary>
        /// Bepaal de pasvorm A bij aantal profielen links van het basisprofiel
        /// </summary>
        /// <param name="aantalProfielen"></param>
        /// <returns></returns>
        internal override DhKozijnPasvorm GeefPasvormA(int aantalProfielen)
        {
            // Gives fit A of the profile that lies aantalProfielen places before the base: index =
            // IndexBasisProfiel - aantalProfielen, so 0 gives the frame's own sponning A. Unless
            // the session is loading series data, the loop walks outward from the base, builds a
            // running offset and stores each adapter's offset as its VerplaatsteOorsprong.
            int index = IndexBasisProfiel - aantalProfielen;
            DhGePunt verplaatsing = new DhGePunt();
            DhGePunt puntA = null;
            DhGePunt puntB = null;

            // While InitSerieGegevens is set, no offsets are computed and no VerplaatsteOorsprong
            // is written, so the fit is copied with the unchanged starting point.
            if (!DhKozijnSessieFactory.Huidig().InitSerieGegevens)
            {
                // Bepaal verplaatsing van alle links van basisprofiel geplaatste profielen
                for (int i = IndexBasisProfiel - 1; i >= index; i--)
                {
                    try
                    {

                        // Each step joins adapter i's contra B to the sponning A of its inner
                        // neighbour i + 1. Each anchor is taken in its own profile's coordinates,
                        // and the step's translation puntA - puntB is applied to the running
                        // offset, so the offset accumulates. For example, with the base at 2 and
                        // aantal 2, i = 1 applies K.A - W2.contraB and i = 0 then applies W2.A -
                        // W1.contraB.
                        puntA = ((DhKozijnProfiel)Profielen[i + 1]).PasvormSponningA.Ankerpunt;

                        // Bepaal pasvorm B van eerste wisselprofiel links van basisprofiel
                        puntB = ((DhKozijnProfielWissel)Profielen[i]).PasvormContraB.Ankerpunt;

                        // Initialiseer een transformatie voor dit wisselprofiel                    
                        DhGeTransformatie transformatie = new DhGeTransformatie();

                        transformatie.Verplaats(puntA - puntB);
                        verplaatsing *= transformatie;

                        Profielen[i].VerplaatsteOorsprong = verplaatsing;
                    }
                    catch (Exception ex)
                    {
                        // A failing step, for example a profile that is not an adapter, is logged
                        // and skipped. The offset then misses that step, and the profile keeps its
                        // earlier VerplaatsteOorsprong.
                        DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                        continue;
                    }
                }
            }

            // The profile at index must be a DhKozijnProfielFrame; its sponning A is copied
            // together with the profile and the total offset.
            return ((DhKozijnProfielFrame)Profielen[index]).PasvormSponningA.Copy(Profielen[index], verplaatsing);            
        }

        /// <summary>
        /// Bepaal de pasvorm B bij aantal profielen rechts van het basisprofiel
        /// </summary>
        /// <param name="aantalProfielen"></param>
        /// <returns></returns>
        internal override DhKozijnPasvorm GeefPasvormB(int aantalProfielen)
        {
            // Gives fit B of the profile that lies aantalProfielen places after the base, with
            // index = IndexBasisProfiel + aantalProfielen. A Gat request gives that profile's Gat
            // fit. Any other request gives an adapter's sponning A, or the frame's sponning B when
            // aantalProfielen is 0.
            int index = IndexBasisProfiel + aantalProfielen;
            DhKozijnPasvorm pasvorm = null;
            if (VerzoekSoortB == DhKozijnPasvormSoortEnum.Gat)
            {
                pasvorm = ((DhKozijnProfielFrame)Profielen[index]).PasvormGat;

                DhGePunt verplaatsing = new DhGePunt();
                DhGePunt puntA = null;
                DhGePunt puntB = null;
                // The loop covers IndexBasisProfiel + 1 up to index inclusive, so aantalProfielen
                // 0 runs no step and the base's Gat fit is copied with the starting offset.
                if (!DhKozijnSessieFactory.Huidig().InitSerieGegevens)
                {
                    // Bepaal verplaatsing van alle rechts van basisprofiel geplaatste profielen
                    for (int i = IndexBasisProfiel + 1; i < IndexBasisProfiel + aantalProfielen + 1; i++)
                    {
                        try
                        {
                            // Bepaal pasvorm A van het wisselprofiel rechts van het basisprofiel
                            if (Profielen[i - 1] is DhKozijnProfielKader)
                            {
                                // The neighbour's anchor depends on its type: the frame's sponning
                                // B when the neighbour is the frame, otherwise the adapter's
                                // sponning A.
                                puntA = ((DhKozijnProfielKader)Profielen[i - 1]).PasvormSponningB.Ankerpunt;
                            }
                            else
                            {
                                puntA = ((DhKozijnProfiel)Profielen[i - 1]).PasvormSponningA.Ankerpunt;
                            }

                            // Bepaal pasvorm B van het wisselprofiel
                            puntB = ((DhKozijnProfielWissel)Profielen[i]).PasvormContraB.Ankerpunt;

                            DhGeTransformatie transformatie = new DhGeTransformatie();

                            transformatie.Verplaats(puntA - puntB);
                            verplaatsing *= transformatie;

                            Profielen[i].VerplaatsteOorsprong = verplaatsing;
                        }
                        catch (Exception ex)
                        {
                            // As on side A, a failing step is logged and skipped, and the offset
                            // then misses that step.
                            DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                            continue;
                        }

                    }
                }

                pasvorm = ((DhKozijnProfielFrame)Profielen[index]).PasvormGat.Copy(Profielen[index], verplaatsing);
            }
            else
            {
                // With aantalProfielen 0 the frame itself is the B end, and its sponning B is
                // copied without an offset.
                if (index != IndexBasisProfiel)
                {
                    DhGePunt verplaatsing = new DhGePunt();
                    DhGePunt puntA = null;
                    DhGePunt puntB = null;

                    // Unlike the Gat branch, this loop has no try, so an exception from any step
                    // reaches the caller.
                    if (!DhKozijnSessieFactory.Huidig().InitSerieGegevens)
                    {
                        // Bepaal verplaatsing van alle rechts van basisprofiel geplaatste profielen
                        for (int i = IndexBasisProfiel + 1; i < IndexBasisProfiel + aantalProfielen + 1; i++)
                        {
                            // puntA is first read as sponning A through DhKozijnProfiel, then
                            // replaced by sponning B when the neighbour is the frame.
                            puntA = ((DhKozijnProfiel)Profielen[i - 1]).PasvormSponningA.Ankerpunt;

                            // Bepaal pasvorm A van het wisselprofiel rechts van het basisprofiel
                            if (Profielen[i - 1] is DhKozijnProfielKader)
                            {
                                puntA = ((DhKozijnProfielKader)Profielen[i - 1]).PasvormSponningB.Ankerpunt;
                            }

                            // Bepaal pasvorm B van het wisselprofiel
                            puntB = ((DhKozijnProfielWissel)Profielen[i]).PasvormContraB.Ankerpunt;

                            DhGeTransformatie transformatie = new DhGeTransformatie();

                            // Maak sets SpiegelY on side-B adapters. For such an adapter the
                            // contra-B anchor is taken into local front-view coordinates,
                            // transformed by the profile's Transformatie2D and brought back to
                            // global coordinates before the step is measured.
                            if (Profielen[i].SpiegelY)
                            {
                                DhGePunt verplaatstePuntB = Profielen[i].Geometrie.Snedes[SnedeType.VoorAanzicht].TransformeerNaarLokaal(puntB);
                                verplaatstePuntB *= Profielen[i].Transformatie2D;
                                puntB = Profielen[i].Geometrie.Snedes[SnedeType.VoorAanzicht].TransformeerNaarGlobaal(verplaatstePuntB);
                            }

                            transformatie.Verplaats(puntA - puntB);

                            verplaatsing *= transformatie;

                            // For a mirrored adapter the same Transformatie2D is also applied to
                            // the running offset, which every later step and the returned fit then
                            // build on.
                            if (Profielen[i].SpiegelY)
                            {
                                verplaatsing *= Profielen[i].Transformatie2D;
                            }

                            Profielen[i].VerplaatsteOorsprong = verplaatsing;

                        }
                    }

                    // The outermost B-side adapter's sponning A, copied with the total offset, is
                    // the set's B end.
                    pasvorm = ((DhKozijnProfielWissel)Profielen[index]).PasvormSponningA.Copy(Profielen[index], verplaatsing);

                }
                else
                {
                    pasvorm = ((DhKozijnProfielKader)Profielen[index]).PasvormSponningB.Copy(Profielen[index]);
                }
            }

            return pasvorm;
        }
        #endregion Specifiek voor deze basisprofielset overrides

        /// <summary>
        /// Bepaal de best passende kaderprofielsets op basis van gewenste pasvormen.
        /// Wanneer de parameter gevondenSet wordt meegegeven worden alle uit de set gevonden kaderprofielen object gedupliceerd.
        /// </summary>
        /// <param name="pasvormA">Linker of bovenste pasvorm.</param>
        /// <param name="pasvormB">Rechter of onderste pasvorm.</param>
        /// <param name="toepassingHoek">Boog toepassingsrichting in radialen. Richting waarin de boog "kijkt".</param>
        /// <param name="spiegel">(Sys) Slechts interessant bij spiegelingen zodat gevonden sets niet nog een spiegeling krijgen.</param>
        /// <returns></returns>
        public static List<DhKozijnProfielSetKader> Maak(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB, double toepassingHoek, bool spiegel = false)
        {
            // Requests with both fits null give an empty list, and a missing fit B is replaced by
            // DhKozijnPasvorm.DefaultGat. The candidate sets for a pair of fits are built once and
            // kept in the session cache. Every call, cached or not, then filters by angle, may add
            // mirrored sets for an intermediate profile, prefers sets with the requested desired
            // sizes, drops repeated names and returns fresh copies carrying toepassingHoek.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Errors.Trace(string.Format("Maak kaderprofielsets voor {0} en {1}.", (pasvormA != null ? pasvormA.DebuggerDisplay : ""), (pasvormB != null ? pasvormB.DebuggerDisplay : "")));

            DateTime profielSetTijdstartMaken = DateTime.Now;

            List<DhKozijnProfielSetKader> sets = new List<DhKozijnProfielSetKader>();

            List<DhKozijnProfielSetKader> wisselProfielSets = new List<DhKozijnProfielSetKader>();

            List<DhKozijnProfielSetKader> wisselProfielSets1 = new List<DhKozijnProfielSetKader>();

            bool profielOmgekeerd = false;
            bool isOmgekeerd = false;
            bool AlsTussenProfiel = false;

            if (pasvormA == null && pasvormB == null)
            {
                sessie.Errors.Trace("Zowel pasvorm A als B zijn gelijk aan NULL. Kan geen set bepalen.");
                return sets;
            }

            // Both fits present and neither of soort Gat marks an intermediate profile. This
            // changes which reversals IsOmkeerbaar allows and triggers the swapped search at the
            // end.
            if (pasvormA != null && pasvormB != null && pasvormA.Soort != DhKozijnPasvormSoortEnum.Gat && pasvormB.Soort != DhKozijnPasvormSoortEnum.Gat)
            {
                AlsTussenProfiel = true;
                sessie.Errors.Trace("Maak kaderprofielset voor tussenprofiel.");
            }

            // From here on pasvormB is never null, so the later test pasvormB != null always
            // passes. The cache key is built from the replaced value, so a null B and DefaultGat
            // share one cache entry.
            if (pasvormB == null)
            {
                //Voor maken profielset
                pasvormB = DhKozijnPasvorm.DefaultGat;
            }
            
            // Controleer eerst of de basisprofielsets niet reeds in de cache aanwezig is.                       
            DhKozijnProfielSetCacheKey key = sessie.Cache.FindKey(pasvormA, pasvormB);
            // On a cache hit the stored sets are used as they are. Everything up to the cache
            // write is skipped, including the validity checks and MaakDefinitief, which ran when
            // the sets were stored.
            if (key != null)
            {
                sessie.Errors.Trace(string.Format("Resultaat set voor pasvorm A [{0}] en B [{1}] uit cache gehaald.", (pasvormA != null ? pasvormA.DebuggerDisplay : ""), pasvormB.DebuggerDisplay));
                sets = sessie.Cache[key].Cast<DhKozijnProfielSetKader>().ToList();
            }
            else
            {
                sessie.Errors.Trace(string.Format("Bepaal nieuwe profielset voor pasvorm A [{0}] en B [{1}].", (pasvormA != null ? pasvormA.DebuggerDisplay : ""), pasvormB.DebuggerDisplay));

                // First pass: series frame profiles whose sponning A fits A, with reversal allowed
                // as IsOmkeerbaar decides. ToList runs the predicate over all profiles first, so
                // the captured flags end up holding the last profile's result; the loop therefore
                // recomputes them for each profile.
                var resultaat = sessie.ActieveSerie.Kozijnprofielen.Where(c => c.PasvormSponningA.VoldoetVoor(pasvormA, c.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerd, out isOmgekeerd)).ToList();                                                                                                
                List<DhKozijnProfielSetKader> resultaten = new List<DhKozijnProfielSetKader>();

                // Kaderprofielen van een tussenprofiel waarvan pasvorm B niet direct past; deze worden later aan zijde B uitgebreid met wisselprofielen
                List<DhKozijnProfielSetKader> tussenProfielSets = new List<DhKozijnProfielSetKader>();

                // De pasvorm A van alle profielen wordt gecontroleerd en niet meer A en B specifiek.
                // Nu wordt uitgegaan van alle profielen die voldoen aan de opgegeven pasvormen
                foreach (DhKozijnProfielKader profiel in resultaat)
                {
                    profiel.PasvormSponningA.VoldoetVoor(pasvormA, profiel.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerd, out isOmgekeerd);
                    var verificieerProfielOmgekeerdB = false;
                    var verificieerIsOmgekeerdB = false;

                    // For an intermediate profile, the frame's sponning B must also fit B with the
                    // same reversal flags as side A. A frame whose sponning B does not fit is
                    // kept, unreversed, as a starting point for B-side adapters.
                    if (AlsTussenProfiel)
                    {
                        //Als het profiel voldoet en de omgekeerdheid klopt pas dan toevoegen! 
                        if (profiel.PasvormSponningB.VoldoetVoor(pasvormB, profiel.IsOmkeerbaar(AlsTussenProfiel), out verificieerProfielOmgekeerdB, out verificieerIsOmgekeerdB))
                        {
                            if (profielOmgekeerd == verificieerProfielOmgekeerdB && isOmgekeerd == verificieerIsOmgekeerdB)
                            {
                                List<DhKozijnBasisProfiel> profielen = new List<DhKozijnBasisProfiel>();
                                DhKozijnProfielKader nieuw = profiel.Copy(true) as DhKozijnProfielKader;
                                // A reversed match is applied to the copy with Omkeren(true), and
                                // VerwijderOmkeerbaar then clears the flag, so the set holds one
                                // fixed orientation.
                                if (profielOmgekeerd)
                                {
                                    nieuw.Omkeren(true);
                                }
                                nieuw.VerwijderOmkeerbaar();
                                profielen.Add(nieuw);
                                                        
                                resultaten.Add(new DhKozijnProfielSetKader(profielen, 0, pasvormA, pasvormB, toepassingHoek));                            
                            }
                        }
                        else
                        {
                            List<DhKozijnBasisProfiel> profielen = new List<DhKozijnBasisProfiel>();                            
                            profielen.Add(profiel.Copy(true) as DhKozijnProfielKader);                            
                            // These sets only join the B-side extension below. Unlike the matches
                            // above, they are not reversed and keep their Omkeerbaar flags.
                            tussenProfielSets.Add(new DhKozijnProfielSetKader(profielen, 0, pasvormA, pasvormB, toepassingHoek));
                        }
                    }
                    else if (profiel.PasvormGat.VoldoetVoor(pasvormB, profiel.IsOmkeerbaar(AlsTussenProfiel), out verificieerProfielOmgekeerdB, out verificieerIsOmgekeerdB))
                    {
                        //Ook Gat controleren op omgekeerdheid.
                        if (profielOmgekeerd == verificieerProfielOmgekeerdB && isOmgekeerd == verificieerIsOmgekeerdB || pasvormB.IsDummy)
                        {
                            // Otherwise the frame's Gat fit is tested against B, and its reversal
                            // flags must match side A unless B is a dummy fit, in which case any
                            // flags pass. Because && binds tighter than ||, the dummy test stands
                            // on its own.
                            List<DhKozijnBasisProfiel> profielen = new List<DhKozijnBasisProfiel>();
                            DhKozijnProfielKader nieuw = profiel.Copy(true) as DhKozijnProfielKader;
                            if (profielOmgekeerd)
                            {
                                nieuw.Omkeren(true);
                            }
                            nieuw.VerwijderOmkeerbaar();
                            profielen.Add(nieuw);                            
                            resultaten.Add(new DhKozijnProfielSetKader(profielen, 0, pasvormA, pasvormB, toepassingHoek));
                        }
                    }
                }

                sessie.Errors.Trace(string.Format("{0} kaderprofielen gevonden die aan verzoek voldoen.", resultaten.Count));

                // sets now holds the single-frame candidates; adapter chains are built separately
                // in wisselProfielSets and appended after the B-side step.
                sets = resultaten;

                foreach (DhKozijnProfielWissel profiel in sessie.ActieveSerie.Wisselprofielen)
                {
                    // Passen we het hele profiel toe?
                    if (profiel.PasvormSponningA.VoldoetVoor(pasvormA, profiel.IsOmkeerbaar(true), out profielOmgekeerd, out isOmgekeerd) && !isOmgekeerd)
                    {
                        DhKozijnProfielSetKader set = new DhKozijnProfielSetKader(new List<DhKozijnBasisProfiel>(), -1, pasvormA, pasvormB, toepassingHoek);
                        DhKozijnProfielWissel nieuw = profiel.Copy(true) as DhKozijnProfielWissel;
                        if (profielOmgekeerd)
                        {
                            nieuw.Omkeren(true);
                        }
                        nieuw.VerwijderOmkeerbaar();
                        set.Insert(nieuw, 0);
                        wisselProfielSets.Add(set);
                    }
                }

                foreach (DhKozijnProfielSetKader wisselProfielSet in wisselProfielSets)
                {
                    string naam = wisselProfielSet.DebuggerDisplay;
                }

                sessie.Errors.Trace(string.Format("{0} wisselprofielen gevonden die voldoen aan pasvormA.", wisselProfielSets.Count));

                // Controleer of wisselprofiel nog uitgebreid kan worden met andere wisselprofielen
                // Controle tot maximaal 3 keer (bijv. 2 x wissel + 1 x kader)
                for (int i = 1; i < 3; i++)
                {
                    // Two extension rounds, with wisselProfielSets1 as the snapshot being read
                    // while wisselProfielSets is refilled. Each round keeps every set and also
                    // adds copies extended at the end by an adapter whose sponning A fits the last
                    // adapter's contra B, that is not structurally equal to that adapter and that
                    // needs no fit reversal. A chain therefore ends up with one to three adapters.
                    wisselProfielSets1.Clear();
                    wisselProfielSets1.AddRange(wisselProfielSets);

                    wisselProfielSets.Clear();

                    foreach (DhKozijnProfielSetKader basis in wisselProfielSets1)
                    {
                        wisselProfielSets.Add(basis);
                        // Controleer voor elke profielset (met 1 elementen) welke wisselprofielen kunnen worden toegevoegd
                        foreach (DhKozijnProfielWissel profiel1 in sessie.ActieveSerie.Wisselprofielen)
                        {
                            // Voeg het wisselprofiel (met 1 elementen) toe aan de profielset ook wanneer de profielset geen wisselprofielen bevat.
                            if (profiel1.PasvormSponningA.VoldoetVoor(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormContraB, profiel1.IsOmkeerbaar(false), out profielOmgekeerd, out isOmgekeerd) &&
                                !profiel1.EqualsStructuur(basis.Profielen.Last()) &&
                                !isOmgekeerd) // reparatie 1.6.4
                            {
                                DhKozijnProfielSetKader set1 = basis.Copy(true) as DhKozijnProfielSetKader;
                                DhKozijnProfielWissel nieuw = profiel1.Copy(true) as DhKozijnProfielWissel;

                                if (profielOmgekeerd)
                                {
                                    nieuw.Omkeren(true);
                                }
                                nieuw.VerwijderOmkeerbaar();

                                // Plaats voeg het wisselprofiel achteraan toe.
                                set1.Insert(nieuw, set1.Profielen.Count);

                                wisselProfielSets.Add(set1);
                            }
                        }
                    }
                }

                // wisselProfielSets1 still holds the input of the second round, so this count
                // covers only the sets added in that round.
                sessie.Errors.Trace(string.Format("{0} profielsets toegvoegd met meerdere wisselprofielen.", wisselProfielSets.Count - wisselProfielSets1.Count));

                wisselProfielSets1.Clear();
                // Frame step: for each chain, every series frame whose sponning A fits the last
                // adapter's contra B is appended to a copy of the chain as its base profile.
                wisselProfielSets1.AddRange(wisselProfielSets);

                wisselProfielSets.Clear();

                foreach (DhKozijnProfielSetKader basis in wisselProfielSets1)
                {
                    // Each chain is kept even when no frame fits it. Such a chain keeps index -1,
                    // and IsGeldig rejects it in the B-side step.
                    wisselProfielSets.Add(basis);
                    // Controleer voor elke profielset welke kaderprofielen kunnen worden toegevoegd
                    foreach (DhKozijnProfielKader profiel1 in sessie.ActieveSerie.Kozijnprofielen)
                    {
                        if (profiel1.PasvormSponningA.VoldoetVoor(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormContraB, profiel1.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerd, out isOmgekeerd))
                        {
                            DhKozijnProfielSetKader set1 = basis.Copy(true) as DhKozijnProfielSetKader;
                            DhKozijnProfielKader nieuw = profiel1.Copy(true) as DhKozijnProfielKader;
                            // When the frame's fit is matched reversed, the chain copy is reversed
                            // with Omkeren before the frame is added, and a reversed frame profile
                            // is reversed on its own. The frame then becomes the base at the last
                            // index.
                            if (isOmgekeerd)
                            {
                                set1.Omkeren();
                            }
                            if (profielOmgekeerd)
                            {
                                nieuw.Omkeren(true);
                            }
                            nieuw.VerwijderOmkeerbaar();

                            // Plaats voeg het kaderprofiel toe en werk index bij.
                            set1.Insert(nieuw, set1.Profielen.Count);
                            set1.IndexBasisProfiel = set1.Profielen.Count - 1;

                            wisselProfielSets.Add(set1);
                        }
                    }
                }

                sessie.Errors.Trace(string.Format("{0} kaderprofielen toegevoegd aan profielsets.", wisselProfielSets.Count - wisselProfielSets1.Count));

                // Wanneer pasvorm B aanwezig is worden aan zijde B wisselprofielen toegevoegd aan de profielset
                if (pasvormB != null)
                {
                    // The B-side start list combines the chains with the intermediate frames whose
                    // sponning B did not fit. Invalid sets, such as chains without a frame, are
                    // dropped here for good.
                    wisselProfielSets1.Clear();
                    if (wisselProfielSets.Count > 0)
                    {
                        wisselProfielSets1.AddRange(wisselProfielSets);
                    }

                    wisselProfielSets1.AddRange(tussenProfielSets);

                    wisselProfielSets.Clear();

                    foreach (DhKozijnProfielSetKader basis in wisselProfielSets1)
                    {
                        if (!basis.IsGeldig)
                        {
                            continue;
                        }

                        wisselProfielSets.Add(basis);

                        // Controleer voor elke profielset welke wisselprofielen kunnen worden toegevoegd
                        foreach (DhKozijnProfielWissel profiel1 in sessie.ActieveSerie.Wisselprofielen)
                        {
                            // A B-side adapter is joined by its contra B to the frame's sponning
                            // B. Its contra A must not be uniquely equal to the frame's sponning
                            // A, and it may not need a fit reversal. It is mirrored in Y before it
                            // is appended after the frame.
                            if (profiel1.PasvormContraB.VoldoetVoor(((DhKozijnProfielKader)basis.BasisProfiel).PasvormSponningB, profiel1.IsOmkeerbaar(true), out profielOmgekeerd, out isOmgekeerd) &&
                                !profiel1.PasvormContraA.EqualsUniek(((DhKozijnProfielKader)basis.BasisProfiel).PasvormSponningA) &&
                                !isOmgekeerd) // reparatie 1.6.4
                            {
                                DhKozijnProfielSetKader set1 = basis.Copy(true) as DhKozijnProfielSetKader;
                                DhKozijnProfielWissel nieuw = profiel1.Copy(true) as DhKozijnProfielWissel;

                                if (profielOmgekeerd)
                                {
                                    nieuw.Omkeren(true);
                                }

                                nieuw.SpiegelY = true; // De geometrie eindigt in de positief Y richting dus spiegelen.

                                nieuw.VerwijderOmkeerbaar();

                                // Plaats voeg het wisselprofiel toe.
                                set1.Insert(nieuw, set1.Profielen.Count);

                                wisselProfielSets.Add(set1);
                            }
                        }
                    }

                    for (int i = 1; i < 3; i++)
                    {
                        // Two more rounds on side B, built like those on side A. Only sets that
                        // already have a B-side adapter are extended, by an adapter whose contra B
                        // fits the last adapter's sponning A, whose contra B differs uniquely from
                        // that adapter's contra B and which is not structurally equal to it.
                        wisselProfielSets1.Clear();
                        if (wisselProfielSets.Count > 0)
                        {
                            wisselProfielSets1.AddRange(wisselProfielSets);
                        }

                        wisselProfielSets.Clear();

                        foreach (DhKozijnProfielSetKader basis in wisselProfielSets1)
                        {
                            wisselProfielSets.Add(basis);

                            // Controleer voor elke profielset (met 1 elementen) welke wisselprofielen kunnen worden toegevoegd
                            if (basis.WisselProfielenB.Count > 0)
                            {
                                foreach (DhKozijnProfielWissel profiel1 in sessie.ActieveSerie.Wisselprofielen)
                                {
                                    if (profiel1.PasvormContraB.VoldoetVoor(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormSponningA, profiel1.IsOmkeerbaar(true), out profielOmgekeerd, out isOmgekeerd) &&
                                        !profiel1.PasvormContraB.EqualsUniek(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormContraB) &&
                                        !profiel1.EqualsStructuur(basis.Profielen.Last()) &&
                                        !isOmgekeerd) // reparatie 1.6.4
                                    {
                                        DhKozijnProfielSetKader set1 = basis.Copy(true) as DhKozijnProfielSetKader;
                                        DhKozijnProfielWissel nieuw = profiel1.Copy(true) as DhKozijnProfielWissel;

                                        if (profielOmgekeerd)
                                        {
                                            nieuw.Omkeren(true);
                                        }

                                        nieuw.SpiegelY = true; // De geometrie eindigt in de positief Y richting dus spiegelen.

                                        nieuw.VerwijderOmkeerbaar();

                                        // Plaats voeg het wisselprofiel toe.
                                        set1.Insert(nieuw, set1.Profielen.Count);

                                        wisselProfielSets.Add(set1);
                                    }
                                }
                            }
                        }
                    }

                }

                // wisselProfielSets1 holds the input of the last B-side round here, so the count
                // covers that round only.
                sessie.Errors.Trace(string.Format("{0} profielsets uitgebreid met wisselprofielen aan zijde B.", wisselProfielSets.Count - wisselProfielSets1.Count));

                if (wisselProfielSets.Count > 0)
                {
                    // All chain sets are appended to the single-frame sets; only now are any of
                    // them tested against the requested fits.
                    sets.AddRange(wisselProfielSets);
                }

                // Controleer nu of alle elementen binnen pasvormparameters vallen.
                // Controleren met maximaal 1 omkering.
                for (int i = sets.Count - 1; i >= 0; i--)
                {
                    // The loop runs backward so that RemoveAt does not shift entries still to be
                    // visited. A valid set that fails VoldoetVoor gets one retry, reversed in
                    // place with Omkeren when KanOmkeren allows, and if it then passes it stays in
                    // the list reversed. Invalid sets are removed without any test.
                    bool verwijderen = false;

                    string pasvormInfo = string.Empty;

                    if (sets[i].IsGeldig)
                    {
                        if (!sets[i].VoldoetVoor(pasvormA, pasvormB))
                        {
                            // Draaien of hele element kan niet voldoen.
                            if (sets[i].KanOmkeren)
                            {
                                // Draai om voor een snelle test.
                                sets[i].Omkeren();
                                if (!sets[i].VoldoetVoor(pasvormA, pasvormB))
                                {
                                    sessie.Errors.Trace(string.Format("{0} heeft niet de juiste pasvormen [{1}] en [{2}]. Ook niet omgekeerd.", sets[i].NaamVolledig, pasvormA, pasvormB.ToString()));
                                    verwijderen = true;
                                }
                            }
                            else
                            {
                                sessie.Errors.Trace(string.Format("{0} heeft niet de juiste pasvormen [{1}] en [{2}]", sets[i].NaamVolledig, pasvormA, pasvormB.ToString()));
                                verwijderen = true;
                            }
                        }
                    }
                    else
                    {
                        verwijderen = true;
                    }

                    if (verwijderen)
                    {
                        // With session tracing on, each removal is also added as an error entry
                        // naming the set; pasvormInfo is passed as an empty string.
                        if(sessie.Trace)
                        {
                            DhKozijnError e = new DhKozijnError(DhKozijnErrorEnum.Fout, "Profielset", pasvormInfo, "Maak", "DhkozijnProfielSetKader", sets[i]);
                            sessie.Errors.Add(e);
                        }
                        sets.RemoveAt(i);
                    }
                }

                foreach (DhKozijnProfielSetKader set in sets)
                {
                    // MaakDefinitief runs on every surviving set before caching, so cached sets
                    // are already final when a later call reuses them.
                    set.MaakDefinitief();
                }

                DhKozijnProfielSetCacheKey cachekey = new DhKozijnProfielSetCacheKey(pasvormA, pasvormB);

                if (sets.Count > 0)
                {
                    // An empty result is not cached, so the same request runs the full search
                    // again next time.
                    sessie.Cache.Add(cachekey, sets);
                }
                else
                {
                    sessie.Errors.Trace(string.Format("Profielset {0} heeft geen data!", sets));
                }
            }

            sessie.Errors.Trace(string.Format("Profielset gemaakt in {0} ms.", (DateTime.Now - profielSetTijdstartMaken).TotalMilliseconds.Afronden()));

            DateTime filterTijdstart = DateTime.Now;

            // Angle filter: only sets that KanOnderHoek accepts for the requested angle remain,
            // except in the swapped search (spiegel true). That search's sets are filtered by the
            // caller after mirroring, using the reflected angle.
            double toepassingHoek2 = toepassingHoek;

            //Gevonden sets mogen niet nogmaals gespiegeld
            List<DhKozijnProfielSetKader> gevonden= (!spiegel ? sets.Where(c => c.KanOnderHoek(toepassingHoek2, AlsTussenProfiel)).ToList() : sets);

            sessie.Errors.Trace(string.Format("Gemaakte profielsets ({0}) gefilterd op toepassingsrichting in {1} ms. Resultaat: {2}.", sets.Count, (DateTime.Now - filterTijdstart).TotalMilliseconds.Afronden(), gevonden.Count));

            sets = gevonden;

            DateTime beginSpiegelen = DateTime.Now;

            //Bepaal spiegelingen wanneer het een tussenprofiel betreft
            if (AlsTussenProfiel && !spiegel)
            {
                // Maak runs again with B and A exchanged and spiegel set, which skips the angle
                // filter and stops further recursion. The inner call still applies its own size
                // preference and name filter. Its returned copies are mirrored with Spiegel when
                // KanSpiegelen allows it.
                sessie.Errors.Trace("Het betreft een tussenprofiel. Verwissel pasvorm A met B en zoek opnieuw.");
                var spiegelingenSetkader = Maak(pasvormB, pasvormA, toepassingHoek, true); //De spiegelingen zijn nodig omdat bij spiegelen de kant van pasvorm a en pasvorm b van elkaar wisselen

                List<DhKozijnProfielSetKader> gekeerde = new List<DhKozijnProfielSetKader>();

                foreach (var spiegeling in spiegelingenSetkader)
                {
                    if (spiegeling.KanSpiegelen())
                    {
                        DhKozijnProfielSetKader nieuw=spiegeling.Copy(false) as DhKozijnProfielSetKader;

                        nieuw.Spiegel();
                        gekeerde.Add(nieuw);
                    }

                }

                // The mirrored sets are filtered with a reflected angle: ±π becomes 0, 0 becomes π
                // and any other angle changes sign, so π/2 (straight vertical) becomes -π/2. The
                // comparisons are exact, so an angle near but not equal to π is only negated.
                double zoekHoek = 0;

                if (toepassingHoek == Math.PI || toepassingHoek == -Math.PI)
                {
                    zoekHoek = 0;    
                }
                else if (toepassingHoek == 0)
                {
                    zoekHoek = Math.PI;
                }
                else
                {
                    zoekHoek = toepassingHoek * -1;
                }                

                var spiegelComplement = gekeerde.Where(c => c.KanOnderHoek(zoekHoek, AlsTussenProfiel)).ToList();
                sets.AddRange(spiegelComplement);
                sessie.Errors.Trace(string.Format("Profielset gespiegeld gemaakt in {0} ms.", (DateTime.Now - beginSpiegelen).TotalMilliseconds.Afronden()));

                DateTime beginOntdubbelen = DateTime.Now;
                // A mirrored set can match a set that was already found directly; Ontdubbel keeps
                // the first occurrence.
                Ontdubbel(sets);
                sessie.Errors.Trace(string.Format("Gemaakte profielset ontdubbeld in {0} ms.", (DateTime.Now - beginOntdubbelen).TotalMilliseconds.Afronden()));
            }

            // Geef de voorkeur aan profielsets waarvan de gewenste maten van pasvorm A overeenkomen
            List<DhKozijnProfielSetKader> gewenst = sets.Where(c => pasvormA != null && c.PasvormA.Xgewenst.Equals(pasvormA.Xgewenst) && c.PasvormA.Ygewenst.Equals(pasvormA.Ygewenst)).ToList();
            // Preference for desired sizes: the sets whose fit A has the same Xgewenst and
            // Ygewenst as the request replace the list, but only when there is at least one. With
            // three sets of which one matches, only that one remains; with none matching, all
            // three stay. A null pasvormA leaves the list unchanged.
            if (gewenst.Count > 0)
            {
                sets = gewenst;
            }

            // Geef de voorkeur aan profielsets waarvan de gewenste maten van pasvorm B overeenkomen
            gewenst = sets.Where(c => c.PasvormB.Xgewenst.Equals(pasvormB.Xgewenst) && c.PasvormB.Ygewenst.Equals(pasvormB.Ygewenst)).ToList();
            // The same preference then applies to fit B on what remains; pasvormB is never null at
            // this point.
            if (gewenst.Count > 0)
            {
                sets = gewenst;
            }

            // Sets are kept in order, and a later set whose NaamVolledig is already taken is
            // skipped. Each kept set is returned as a new object from the copy constructor with
            // mToepassingsHoek set to the requested angle, so the set objects held in the cache
            // keep their own angle.
            var overgebleven = new List<DhKozijnProfielSetKader>();
            foreach (var set in sets)
            {
                // Neem elke profielset met dezelfde volledige naam slechts eenmaal op
                if (overgebleven.Find(c => c.NaamVolledig == set.NaamVolledig) != null)
                {
                    continue;
                }

                var argen = set.Copy(false) as DhKozijnProfielSetKader;                 
                argen.mToepassingsHoek = toepassingHoek;
                overgebleven.Add(argen);
            }
            
            sessie.Errors.Trace(string.Format("Profielset gemaakt in {0} ms.", (DateTime.Now - profielSetTijdstartMaken).TotalMilliseconds.Afronden()));
            return overgebleven;
        }

        /// <summary>
        /// Bepaal de kaderprofielsets op basis van gewenste pasvormen, zonder voorkeur voor de gewenste maten en zonder ontdubbeling op naam.
        /// </summary>
        /// <param name="pasvormA">Linker of bovenste pasvorm.</param>
        /// <param name="pasvormB">Rechter of onderste pasvorm.</param>
        /// <param name="toepassingHoek">Boog toepassingsrichting in radialen.</param>
        /// <param name="spiegel">True wanneer gevonden sets geen verdere spiegeling mogen krijgen.</param>
        /// <returns></returns>
        public static List<DhKozijnProfielSetKader> Maak_solvono(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB, double toepassingHoek, bool spiegel = false)
        {
            // Runs the same search as Maak in its own code, with these differences: frame matches
            // are not passed through VerwijderOmkeerbaar, and an intermediate frame whose sponning
            // B does not fit is dropped instead of kept for B-side adapters. The result also skips
            // the desired-size preference and the name filter, returning a copy of every remaining
            // set. It reads and fills the same session cache, under the same key, as Maak.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Errors.Trace(string.Format("Maak kaderprofielsets voor {0} en {1}.", (pasvormA != null ? pasvormA.DebuggerDisplay : ""), (pasvormB != null ? pasvormB.DebuggerDisplay : "")));

            DateTime tijdstart = DateTime.Now;

            List<DhKozijnProfielSetKader> sets = new List<DhKozijnProfielSetKader>();

            List<DhKozijnProfielSetKader> uitgebreid = new List<DhKozijnProfielSetKader>();

            List<DhKozijnProfielSetKader> vorige = new List<DhKozijnProfielSetKader>();

            bool profielOmgekeerd = false;
            bool isOmgekeerd = false;
            bool AlsTussenProfiel = false;

            if (pasvormA == null && pasvormB == null)
            {
                sessie.Errors.Trace("Zowel pasvorm A als B zijn gelijk aan NULL. Kan geen set bepalen.");
                return sets;
            }

            if (pasvormA != null && pasvormB != null && pasvormA.Soort != DhKozijnPasvormSoortEnum.Gat && pasvormB.Soort != DhKozijnPasvormSoortEnum.Gat)
            {
                AlsTussenProfiel = true;
                sessie.Errors.Trace("Maak kaderprofielset voor tussenprofiel.");
            }

            if (pasvormB == null)
            {
                pasvormB = DhKozijnPasvorm.DefaultGat;
            }

            DhKozijnProfielSetCacheKey key = sessie.Cache.FindKey(pasvormA, pasvormB);
            if (key != null)
            {
                sessie.Errors.Trace(string.Format("Resultaat set voor pasvorm A [{0}] en B [{1}] uit cache gehaald.", pasvormA.DebuggerDisplay, pasvormB.DebuggerDisplay));
                sets = sessie.Cache[key].Cast<DhKozijnProfielSetKader>().ToList();
            }
            else
            {
                sessie.Errors.Trace(string.Format("Bepaal nieuwe profielset voor pasvorm A [{0}] en B [{1}].", pasvormA.DebuggerDisplay, pasvormB.DebuggerDisplay));

                // De omkeerinformatie van pasvorm A wordt tijdens het filteren per kaderprofiel bepaald
                foreach (DhKozijnProfielKader kader in sessie.ActieveSerie.Kozijnprofielen.Where(c => c.PasvormSponningA.VoldoetVoor(pasvormA, c.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerd, out isOmgekeerd)))
                {
                    // Inside foreach, Where is evaluated lazily, so the predicate runs for each
                    // frame just before its body. The captured profielOmgekeerd and isOmgekeerd
                    // therefore hold this frame's side-A result without a second call.
                    bool profielOmgekeerdB = false;
                    bool isOmgekeerdB = false;

                    // For an intermediate profile both fits of the frame must match with equal
                    // reversal flags; otherwise the frame is not used at all.
                    if (AlsTussenProfiel)
                    {
                        if (kader.PasvormSponningB.VoldoetVoor(pasvormB, kader.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerdB, out isOmgekeerdB)
                            && profielOmgekeerd == profielOmgekeerdB && isOmgekeerd == isOmgekeerdB)
                        {
                            List<DhKozijnBasisProfiel> profielen = new List<DhKozijnBasisProfiel>();
                            DhKozijnProfielKader nieuw = kader.Copy(true) as DhKozijnProfielKader;
                            if (profielOmgekeerd)
                            {
                                nieuw.Omkeren(true);
                            }
                            profielen.Add(nieuw);
                            sets.Add(new DhKozijnProfielSetKader(profielen, 0, pasvormA, pasvormB, toepassingHoek));
                        }
                    }
                    else if (kader.PasvormGat.VoldoetVoor(pasvormB, kader.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerdB, out isOmgekeerdB))
                    {
                        // Same Gat test as in Maak: the flags must be equal, or any flags pass
                        // when B is a dummy fit.
                        if (profielOmgekeerd == profielOmgekeerdB && isOmgekeerd == isOmgekeerdB || pasvormB.IsDummy)
                        {
                            List<DhKozijnBasisProfiel> profielen = new List<DhKozijnBasisProfiel>();
                            DhKozijnProfielKader nieuw = kader.Copy(true) as DhKozijnProfielKader;
                            if (profielOmgekeerd)
                            {
                                nieuw.Omkeren(true);
                            }
                            profielen.Add(nieuw);
                            sets.Add(new DhKozijnProfielSetKader(profielen, 0, pasvormA, pasvormB, toepassingHoek));
                        }
                    }
                }

                sessie.Errors.Trace(string.Format("{0} kaderprofielen gevonden die aan verzoek voldoen.", sets.Count));

                // Wisselprofielen die aan pasvorm A passen vormen het begin van een nieuwe profielset
                foreach (DhKozijnProfielWissel wissel in sessie.ActieveSerie.Wisselprofielen)
                {
                    // A chain starts as in Maak: an adapter matching A without a fit reversal,
                    // inserted into an empty set with index -1.
                    if (wissel.PasvormSponningA.VoldoetVoor(pasvormA, wissel.IsOmkeerbaar(true), out profielOmgekeerd, out isOmgekeerd) && !isOmgekeerd)
                    {
                        DhKozijnProfielSetKader set = new DhKozijnProfielSetKader(new List<DhKozijnBasisProfiel>(), -1, pasvormA, pasvormB, toepassingHoek);
                        DhKozijnProfielWissel nieuw = wissel.Copy(true) as DhKozijnProfielWissel;
                        if (profielOmgekeerd)
                        {
                            nieuw.Omkeren(true);
                        }
                        nieuw.VerwijderOmkeerbaar();
                        set.Insert(nieuw, 0);
                        uitgebreid.Add(set);
                    }
                }

                foreach (DhKozijnProfielSetKader wisselSet in uitgebreid)
                {
                    string naam = wisselSet.DebuggerDisplay;
                }

                sessie.Errors.Trace(string.Format("{0} wisselprofielen gevonden die voldoen aan pasvormA.", uitgebreid.Count));

                // Breid de sets maximaal twee keer uit met een volgend wisselprofiel
                for (int stap = 1; stap < 3; stap++)
                {
                    // Two rounds, with vorige as the snapshot and uitgebreid refilled. As in Maak,
                    // every set is kept and is also extended by each suitable adapter.
                    vorige.Clear();
                    vorige.AddRange(uitgebreid);
                    uitgebreid.Clear();

                    foreach (DhKozijnProfielSetKader basis in vorige)
                    {
                        uitgebreid.Add(basis);
                        foreach (DhKozijnProfielWissel wissel in sessie.ActieveSerie.Wisselprofielen)
                        {
                            if (wissel.PasvormSponningA.VoldoetVoor(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormContraB, wissel.IsOmkeerbaar(false), out profielOmgekeerd, out isOmgekeerd) &&
                                !wissel.EqualsStructuur(basis.Profielen.Last()) &&
                                !isOmgekeerd)
                            {
                                DhKozijnProfielSetKader kopie = basis.Copy(true) as DhKozijnProfielSetKader;
                                DhKozijnProfielWissel nieuw = wissel.Copy(true) as DhKozijnProfielWissel;
                                if (profielOmgekeerd)
                                {
                                    nieuw.Omkeren(true);
                                }
                                nieuw.VerwijderOmkeerbaar();
                                kopie.Insert(nieuw, kopie.Profielen.Count);
                                uitgebreid.Add(kopie);
                            }
                        }
                    }
                }

                // vorige holds the second round's input here, so the count covers that round only.
                sessie.Errors.Trace(string.Format("{0} profielsets toegvoegd met meerdere wisselprofielen.", uitgebreid.Count - vorige.Count));

                // Sluit de wisselprofielen af met een passend kaderprofiel
                vorige.Clear();
                // Frame step as in Maak. Chains left without a frame keep index -1 and are removed
                // by the IsGeldig test that follows.
                vorige.AddRange(uitgebreid);
                uitgebreid.Clear();

                foreach (DhKozijnProfielSetKader basis in vorige)
                {
                    uitgebreid.Add(basis);
                    foreach (DhKozijnProfielKader kader in sessie.ActieveSerie.Kozijnprofielen)
                    {
                        if (kader.PasvormSponningA.VoldoetVoor(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormContraB, kader.IsOmkeerbaar(AlsTussenProfiel), out profielOmgekeerd, out isOmgekeerd))
                        {
                            DhKozijnProfielSetKader kopie = basis.Copy(true) as DhKozijnProfielSetKader;
                            DhKozijnProfielKader nieuw = kader.Copy(true) as DhKozijnProfielKader;
                            if (isOmgekeerd)
                            {
                                kopie.Omkeren();
                            }
                            if (profielOmgekeerd)
                            {
                                nieuw.Omkeren(true);
                            }
                            nieuw.VerwijderOmkeerbaar();
                            kopie.Insert(nieuw, kopie.Profielen.Count);
                            kopie.IndexBasisProfiel = kopie.Profielen.Count - 1;
                            uitgebreid.Add(kopie);
                        }
                    }
                }

                sessie.Errors.Trace(string.Format("{0} kaderprofielen toegevoegd aan profielsets.", uitgebreid.Count - vorige.Count));

                if (pasvormB != null)
                {
                    // pasvormB was set to DefaultGat when null, so this block always runs; invalid
                    // sets, including chains without a frame, are dropped here.
                    vorige.Clear();
                    vorige.AddRange(uitgebreid);
                    uitgebreid.Clear();

                    foreach (DhKozijnProfielSetKader basis in vorige)
                    {
                        if (!basis.IsGeldig)
                        {
                            continue;
                        }

                        uitgebreid.Add(basis);

                        // Voeg aan zijde B een wisselprofiel toe dat op het kaderprofiel past
                        foreach (DhKozijnProfielWissel wissel in sessie.ActieveSerie.Wisselprofielen)
                        {
                            // Same B-side rule as in Maak: the adapter's contra B meets the
                            // frame's sponning B, its contra A differs uniquely from the frame's
                            // sponning A, and no fit reversal is allowed.
                            if (wissel.PasvormContraB.VoldoetVoor(((DhKozijnProfielKader)basis.BasisProfiel).PasvormSponningB, wissel.IsOmkeerbaar(true), out profielOmgekeerd, out isOmgekeerd) &&
                                !wissel.PasvormContraA.EqualsUniek(((DhKozijnProfielKader)basis.BasisProfiel).PasvormSponningA) &&
                                !isOmgekeerd)
                            {
                                DhKozijnProfielSetKader kopie = basis.Copy(true) as DhKozijnProfielSetKader;
                                DhKozijnProfielWissel nieuw = wissel.Copy(true) as DhKozijnProfielWissel;
                                if (profielOmgekeerd)
                                {
                                    nieuw.Omkeren(true);
                                }
                                nieuw.SpiegelY = true; // De geometrie eindigt in de positief Y richting dus spiegelen.
                                nieuw.VerwijderOmkeerbaar();
                                kopie.Insert(nieuw, kopie.Profielen.Count);
                                uitgebreid.Add(kopie);
                            }
                        }
                    }

                    for (int stap = 1; stap < 3; stap++)
                    {
                        // Further rounds extend only sets that already have a B-side adapter,
                        // under the same conditions as in Maak.
                        vorige.Clear();
                        vorige.AddRange(uitgebreid);
                        uitgebreid.Clear();

                        foreach (DhKozijnProfielSetKader basis in vorige)
                        {
                            uitgebreid.Add(basis);

                            if (basis.WisselProfielenB.Count > 0)
                            {
                                foreach (DhKozijnProfielWissel wissel in sessie.ActieveSerie.Wisselprofielen)
                                {
                                    if (wissel.PasvormContraB.VoldoetVoor(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormSponningA, wissel.IsOmkeerbaar(true), out profielOmgekeerd, out isOmgekeerd) &&
                                        !wissel.PasvormContraB.EqualsUniek(((DhKozijnProfielWissel)basis.Profielen.Last()).PasvormContraB) &&
                                        !wissel.EqualsStructuur(basis.Profielen.Last()) &&
                                        !isOmgekeerd)
                                    {
                                        DhKozijnProfielSetKader kopie = basis.Copy(true) as DhKozijnProfielSetKader;
                                        DhKozijnProfielWissel nieuw = wissel.Copy(true) as DhKozijnProfielWissel;
                                        if (profielOmgekeerd)
                                        {
                                            nieuw.Omkeren(true);
                                        }
                                        nieuw.SpiegelY = true; // De geometrie eindigt in de positief Y richting dus spiegelen.
                                        nieuw.VerwijderOmkeerbaar();
                                        kopie.Insert(nieuw, kopie.Profielen.Count);
                                        uitgebreid.Add(kopie);
                                    }
                                }
                            }
                        }
                    }
                }

                sessie.Errors.Trace(string.Format("{0} profielsets uitgebreid met wisselprofielen aan zijde B.", uitgebreid.Count - vorige.Count));

                // The chains are appended to the single-frame sets; from here on the check,
                // MaakDefinitief and caching follow Maak.
                sets.AddRange(uitgebreid);

                // Verwijder de sets die ook na omkeren niet aan de pasvormen voldoen
                for (int i = sets.Count - 1; i >= 0; i--)
                {
                    // Backward removal as in Maak: a failing valid set is reversed in place once
                    // when KanOmkeren allows, and removed if it still fails.
                    bool verwijderen = false;

                    string pasvormInfo = string.Empty;

                    if (sets[i].IsGeldig)
                    {
                        if (!sets[i].VoldoetVoor(pasvormA, pasvormB))
                        {
                            if (sets[i].KanOmkeren)
                            {
                                sets[i].Omkeren();
                                if (!sets[i].VoldoetVoor(pasvormA, pasvormB))
                                {
                                    sessie.Errors.Trace(string.Format("{0} heeft niet de juiste pasvormen [{1}] en [{2}]. Ook niet omgekeerd.", sets[i].NaamVolledig, pasvormA.ToString(), pasvormB.ToString()));
                                    verwijderen = true;
                                }
                            }
                            else
                            {
                                sessie.Errors.Trace(string.Format("{0} heeft niet de juiste pasvormen [{1}] en [{2}]", sets[i].NaamVolledig, pasvormA.ToString(), pasvormB.ToString()));
                                verwijderen = true;
                            }
                        }
                    }
                    else
                    {
                        verwijderen = true;
                    }

                    if (verwijderen)
                    {
                        if (sessie.Trace)
                        {
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Profielset", pasvormInfo, "Maak", "DhkozijnProfielSetKader", sets[i]);
                            sessie.Errors.Add(fout);
                        }
                        sets.RemoveAt(i);
                    }
                }

                foreach (DhKozijnProfielSetKader set in sets)
                {
                    set.MaakDefinitief();
                }

                DhKozijnProfielSetCacheKey cachekey = new DhKozijnProfielSetCacheKey(pasvormA, pasvormB);

                // Only a non-empty result is cached.
                if (sets.Count > 0)
                {
                    sessie.Cache.Add(cachekey, sets);
                }
                else
                {
                    sessie.Errors.Trace(string.Format("Profielset {0} heeft geen data!", sets));
                }
            }

            sessie.Errors.Trace(string.Format("Profielset gemaakt in {0} ms.", (DateTime.Now - tijdstart).TotalMilliseconds.Afronden()));

            DateTime filterTijdstart = DateTime.Now;

            double filterHoek = toepassingHoek;

            // Angle filter as in Maak, skipped when spiegel is set.
            List<DhKozijnProfielSetKader> gevonden = (!spiegel ? sets.Where(c => c.KanOnderHoek(filterHoek, AlsTussenProfiel)).ToList() : sets);

            sessie.Errors.Trace(string.Format("Gemaakte profielsets ({0}) gefilterd op toepassingsrichting in {1} ms. Resultaat: {2}.", sets.Count, (DateTime.Now - filterTijdstart).TotalMilliseconds.Afronden(), gevonden.Count));

            sets = gevonden;

            DateTime beginSpiegelen = DateTime.Now;

            if (AlsTussenProfiel && !spiegel)
            {
                sessie.Errors.Trace("Het betreft een tussenprofiel. Verwissel pasvorm A met B en zoek opnieuw.");
                // This calls Maak and not Maak_solvono. The mirrored candidates therefore go
                // through the preference filters and the name-based deduplication of Maak.
                List<DhKozijnProfielSetKader> omgewisseld = Maak(pasvormB, pasvormA, toepassingHoek, true);

                List<DhKozijnProfielSetKader> gespiegeld = new List<DhKozijnProfielSetKader>();

                foreach (DhKozijnProfielSetKader kandidaat in omgewisseld)
                {
                    if (kandidaat.KanSpiegelen())
                    {
                        DhKozijnProfielSetKader nieuw = kandidaat.Copy(false) as DhKozijnProfielSetKader;
                        nieuw.Spiegel();
                        gespiegeld.Add(nieuw);
                    }
                }

                // The reflected search angle follows the same rule as in Maak: π or -π gives 0, 0
                // gives π, and any other angle changes sign.
                double zoekHoek = 0;

                if (toepassingHoek == Math.PI || toepassingHoek == -Math.PI)
                {
                    zoekHoek = 0;
                }
                else if (toepassingHoek == 0)
                {
                    zoekHoek = Math.PI;
                }
                else
                {
                    zoekHoek = toepassingHoek * -1;
                }

                sets.AddRange(gespiegeld.Where(c => c.KanOnderHoek(zoekHoek, AlsTussenProfiel)).ToList());
                sessie.Errors.Trace(string.Format("Profielset gespiegeld gemaakt in {0} ms.", (DateTime.Now - beginSpiegelen).TotalMilliseconds.Afronden()));

                DateTime beginOntdubbelen = DateTime.Now;
                Ontdubbel(sets);
                sessie.Errors.Trace(string.Format("Gemaakte profielset ontdubbeld in {0} ms.", (DateTime.Now - beginOntdubbelen).TotalMilliseconds.Afronden()));
            }

            // Every remaining set is returned as a new copy with the requested angle. No
            // preference or name filter is applied, so sets with equal names can both be returned.
            List<DhKozijnProfielSetKader> resultaat = new List<DhKozijnProfielSetKader>();
            foreach (DhKozijnProfielSetKader set in sets)
            {
                DhKozijnProfielSetKader kopie = set.Copy(false) as DhKozijnProfielSetKader;
                kopie.mToepassingsHoek = toepassingHoek;
                resultaat.Add(kopie);
            }

            sessie.Errors.Trace(string.Format("Profielset gemaakt in {0} ms.", (DateTime.Now - tijdstart).TotalMilliseconds.Afronden()));
            return resultaat;
        }

        /// <summary>
        /// Verwijder dubbelen.
        /// </summary>
        /// <param name="sets"></param>
        public static void Ontdubbel(List<DhKozijnProfielSetKader> sets)
        {
            // Removes every set that IsHetzelfdeAls an earlier one, keeping the first occurrence
            // and the original order, with the comparisons run between BeginSerieInlezen and
            // EindSerieInlezen on the session. For example, for S1, S2, S3 where S3 equals S1, the
            // outer loop starts at S3, finds S1 at j = 0 and removes S3, while S2 has only S1
            // before it.
            DhKozijnSessieFactory.Huidig().BeginSerieInlezen();
            // Controle op dubbelen (zie spiegelingen!)
            for (var i = sets.Count - 1; i >= 0; i--)
            {
                // Only earlier entries are compared, and the outer loop runs backward, so
                // RemoveAt(i) never moves an entry that is still to be visited.
                for (int j = 0; j < i; j++)
                {
                    if (sets[j].IsHetzelfdeAls(sets[i]))
                    {
                        sets.RemoveAt(i);
                        break;
                    }
                }
            }
            DhKozijnSessieFactory.Huidig().EindSerieInlezen();
        }
    }
}
