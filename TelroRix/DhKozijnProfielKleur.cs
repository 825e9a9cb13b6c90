/*
 * Applies a window frame's part colors to a fused 3D model and writes them back to instance items.
 * Seven color references are held as fields: profiles, turning part, door, grille, panel, muntins
 * and HulsKleur. The PasKleurToeOp overloads pick one of them by the kind of filling or insert and
 * pass it through PasColorToeOp to a per-element step. That step copies the element's style
 * definition, stamps the color onto the copy and repoints the element to it, remembering each copy
 * in a list keyed by original definition and color so repeats reuse it. KleurGroep is shared
 * state: callers set it before the element loop and reset it afterwards, and each massive element
 * receives it as its 'Kozijnkleur' info. The OpslaanIn methods instead store the chosen color
 * reference in an instance's 'kleur' item.
 */
using System;
using System.Drawing;
using DhGeometrie;
using TorleVel;
using System.Collections.Generic;
using TelroRix;
using DhObject;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Instances are not tied to one geometry: the stamp list outlives single calls and is only
    /// replaced by ResetKleuren(true).
    /// </summary>
    public class DhKozijnProfielKleur
    {
        /// <summary>
        /// Each entry maps an original style definition id plus a color to the id of its stamped
        /// copy; entries are appended when a copy is created and never removed one by one.
        /// </summary>
        private List<DhKozijnProfielKleurCacheEntry> mStempelLoket = new List<DhKozijnProfielKleurCacheEntry>();
        private DhKleurverwijzing mKleurProfielen;
        private DhKleurverwijzing mKleurDraaiendDeel;
        private DhKleurverwijzing mKleurDeur;
        private DhKleurverwijzing mKleurRooster;
        private DhKleurverwijzing mKleurPaneel;
        private DhKleurverwijzing mKleurRoedes;
        private DhKleurverwijzing mHulsKleur;

        private const string mKlasseNaam = "TelroRix.DhKozijnProfielKleur";
        private const int mKlasseVersie = 1;

        public DhKozijnProfielKleur()
        {
        }
        /// <summary>
        /// Sets six of the seven references to the same color; KleurRooster stays null, so
        /// OpslaanInRooster writes nothing until it is set.
        /// </summary>
        public DhKozijnProfielKleur(DhKleurverwijzing teZettenKleur)
        {
            HulsKleur = teZettenKleur;
            KleurDeur = teZettenKleur;
            KleurProfielen = teZettenKleur;
            KleurDraaiendDeel = teZettenKleur;
            KleurPaneel = teZettenKleur;
            KleurRoede = teZettenKleur;
        }

        /// <summary>
        /// Gebruikt 'KleurGroep'!!!
        /// </summary>
        private void PasKleurToeOp(DhGe3DModel gesmolten3D, DhGeGeometrie geoGesmolten, DhKleurverwijzing teGebruikenKleur, string kleurGroep)
        {
            // A null reference, a null Kleur or a missing RGBA all leave Color.Empty, which the
            // per-element step treats as tag the group but keep the original style.
            Color teGebruikenKleurLocal = Color.Empty;
            if (teGebruikenKleur != null && teGebruikenKleur.Kleur?.RGBA != null)
            {
                teGebruikenKleurLocal = teGebruikenKleur.Kleur.RGBA.Value;
            }
            // The group is set before the loop because the per-element step reads KleurGroep, and
            // it is reset afterwards so a later direct PasColorToeOp call does not inherit it.
            KleurGroep = kleurGroep;
            PasColorToeOp(gesmolten3D, geoGesmolten, teGebruikenKleurLocal);
            ResetKleurGroep();
        }

        public void PasKleurToeOp(DhGe3DModel gesmolten3D, DhGeGeometrie geoGesmolten, DhKozijnInbouwElementPlaat InbouwElement)
        {
            if (InbouwElement != null)//Anders opmaak die we niet willen wijzigen
            {
                // Even with KleurPaneel null the call still goes ahead with a null reference, so
                // panel elements get the 'KleurPaneel' group tag without being recolored.
                DhKleurverwijzing teGebruikenKleurVer = null;
                if (KleurPaneel != null)
                {
                    teGebruikenKleurVer = this.KleurPaneel;
                }
                PasKleurToeOp(gesmolten3D, geoGesmolten, teGebruikenKleurVer, DhKozijnProfielKleur.KozijnKleurGroepPaneel);
            }
        }

        /// <summary>
        /// Uses whatever KleurGroep is current; outside callers must set it themselves, since it is
        /// "" after any reset.
        /// </summary>
        public void PasColorToeOp(DhGe3DModel gesmolten3D, DhGeGeometrie geoGesmolten, Color teGebruikenKleur)
        {
            foreach (DhGeElement passerendElem in gesmolten3D)
            {
                PasKleurToeOp(passerendElem, geoGesmolten, teGebruikenKleur);
            }
        }
        public void PasKleurToeOp(DhGeElement elem, DhGeGeometrie geoGesmolten, Color teGebruikenKleur)
        {
            // The fresh id only serves as a lookup key that matches no copy yet; a cache hit
            // replaces it with the stored copy's id.
            Guid defId = System.Guid.NewGuid();
            Guid stijlDefId = elem.StijlDefObjectId;
            DhGeAfbeeldstijlDefinitie stijlDefOrg = geoGesmolten.AfbeeldDefinities[stijlDefId] as DhGeAfbeeldstijlDefinitie;
            // Elements whose style id resolves to no display-style definition are left untouched,
            // including their group tag.
            if (stijlDefOrg == null)
            { return; }
            DhGeMassiefElement me = elem as DhGeMassiefElement;
            if (me != null)
            {
                // The stored value is lowercased before the comparison, so 'Niet Kleuren' becomes
                // 'niet kleuren' and also opts out.
                var kleurGroep = me.GeefInfo(KozijnKleurGroep);
                if (!string.IsNullOrEmpty(kleurGroep) && kleurGroep.ToLower() == KozijnKleurGroepNietKleuren) { return; }   //Niet-kleuren, dus ook niet de glazen roedes
                // The filename test is case-sensitive; any element whose definition's BestandsNaam
                // contains 'Glas' keeps its style and gets no group tag.
                if (((DhGeAfbeeldstijlDefinitie)geoGesmolten.AfbeeldDefinities[me.StijlDefObjectId]).BestandsNaam.Contains("Glas")) { return; }
            }
            if (me != null)
            {
                // Tagging happens before the empty-color check, so an element keeps the group even
                // when no color is applied.
                me.ZetInfo(KozijnKleurGroep, KleurGroep);
            }
            // Color.Empty means no color was chosen: the element keeps its original style
            // definition.
            if (teGebruikenKleur == Color.Empty)
            {
                if (me != null)
                {
                    me.ZetInfo(KozijnKleurGroep, KleurGroep);
                }

                return;
            }
            DhKozijnProfielKleurCacheEntry cacheEntry = null;
            // Because the key is the original definition plus the color, elements sharing a style
            // and color land on one copy; for example, three profile bars with style S colored red
            // produce one copy of S, not three.
            if (this.mStempelLoket != null && this.mStempelLoket.Count > 0)
            {
                // A matching entry supplies the id of an existing stamped copy.
                cacheEntry = this.mStempelLoket.Find(c => c != null && c.Kleur == teGebruikenKleur && c.StijlDefinintie == stijlDefId);
            }
            if (cacheEntry != null)
            {
                defId = cacheEntry.GestempeldeStijlDefinitie;
            }
            // When there was no hit, or the cached id is not among this geometry's definitions, a
            // new copy is made below.
            DhGeAfbeeldstijlDefinitie stijlDefKopie = geoGesmolten.AfbeeldDefinities[defId] as DhGeAfbeeldstijlDefinitie;
            if (stijlDefKopie == null)
            {
                // The copy is added to the geometry so the element can reference it, while the
                // original stays unchanged for elements that are not recolored.
                stijlDefKopie = new DhGeAfbeeldstijlDefinitie(stijlDefOrg);
                geoGesmolten.AfbeeldDefinities.Add(stijlDefKopie);
                DhGeAfbeeldStempel3D stempel = stijlDefKopie.Stempel3D;
                // A copy without a 3D stamp gets a new one carrying the color; an existing stamp
                // on the copy is recolored in place.
                if (stempel == null)
                {
                    stempel = new DhGeAfbeeldStempel3D();
                    stempel.Kleur = teGebruikenKleur;
                    stijlDefKopie.Stempel(stempel);
                }
                else
                {
                    stempel.Kleur = teGebruikenKleur;
                }

                // Records the ObjectId of the copy used below.
                this.mStempelLoket.Add(new DhKozijnProfielKleurCacheEntry()
                {
                    StijlDefinintie = stijlDefId,
                    Kleur = teGebruikenKleur,
                    GestempeldeStijlDefinitie = stijlDefKopie.ObjectId
                });
            }
            elem.MateriaalOverschrijven = false;  //Deze fixt het, alleen niet de roedes (Daar moet MateriaalOverschrijven true worden gezet)
            // Repointing happens for both new and cached copies, so the element ends up on a
            // definition stamped with exactly this color.
            elem.StijlDefObjectId = stijlDefKopie.ObjectId;
        }

        /// <summary>
        /// Works like the private PasKleurToeOp, but the color comes from the argument rather than
        /// a field, and the grille group is always used.
        /// </summary>
        public void PasRoosterKleurToe(DhGe3DModel gesmolten3D, DhGeGeometrie geoGesmolten, DhKleurverwijzing teGebruikenKleur)
        {
            Color teGebruikenKleurLocal = Color.Empty;
            if (teGebruikenKleur != null && teGebruikenKleur.Kleur != null)
            {
                if (teGebruikenKleur.Kleur.RGBA.HasValue)
                {
                    teGebruikenKleurLocal = teGebruikenKleur.Kleur.RGBA.Value;
                }
            }
            KleurGroep = KozijnKleurGroepRooster;
            PasColorToeOp(gesmolten3D, geoGesmolten, teGebruikenKleurLocal);
            ResetKleurGroep();
        }

        /// <summary>
        /// Only the door, turning-part and profile colors are cleared; grille, panel, muntin and
        /// HulsKleur stay. Replacing the cache does not remove copies already added to geometries;
        /// it only stops them from being reused.
        /// </summary>
        public void ResetKleuren(bool resetOokDeCache = false)
        {
            if (resetOokDeCache)
            {
                mStempelLoket = new List<DhKozijnProfielKleurCacheEntry>();
            }
            KleurDeur = null;
            KleurDraaiendDeel = null;
            KleurProfielen = null;
        }

        /// <summary>
        /// Kleur is compared with ==, and System.Drawing.Color equality also compares the name, so
        /// a named color and an ARGB color of equal value do not match.
        /// </summary>
        private class DhKozijnProfielKleurCacheEntry
        {
            public Guid StijlDefinintie { get; set; }
            public Guid GestempeldeStijlDefinitie { get; set; }
            public Color Kleur { get; set; }
        }

        public const string ProfielKleurXmlNaam = "ProfielKleuren";
        /// <summary>
        /// Key under which the color group is stored in an element's info; the constants that
        /// follow are its values.
        /// </summary>
        public const string KozijnKleurGroep = "Kozijnkleur";
        public const string KozijnKleurGroepProfielen = "KleurProfielen";
        public const string KozijnKleurGroepDraaiendDeel = "KleurDraaiendDeel";
        public const string KozijnKleurGroepDeur = "KleurDeur";
        public const string KozijnKleurGroepRooster = "KleurRooster";
        public const string KozijnKleurGroepPaneel = "KleurPaneel";
        public const string KozijnKleurGroepRoede = "KleurRoede";
        /// <summary>
        /// Kept lowercase because the check lowercases the stored value before comparing; a
        /// constant with capitals could never match.
        /// </summary>
        public const string KozijnKleurGroepNietKleuren = "niet kleuren";

        public void PasKleurToeOp(DhGe3DModel model, DhGeGeometrie geo, DhKozijnVullingPlaatsing VullingOuder)
        {
            // Moves up one level only; a filling whose parent has a parent of its own stops at the
            // first parent.
            if (VullingOuder?.VullingOuder != null) { VullingOuder = VullingOuder.VullingOuder; }
            // Anything that is not a turning placement, including null, takes the profile color.
            DhKozijnVullingDraaiPlaatsing draai = VullingOuder as DhKozijnVullingDraaiPlaatsing;
            if (draai != null)
            {
                if (draai.IsDeur)
                {
                    this.PasKleurToeOp(model, geo, KleurDeur, KozijnKleurGroepDeur);
                }
                else
                {
                    this.PasKleurToeOp(model, geo, KleurDraaiendDeel, KozijnKleurGroepDraaiendDeel);
                }
            }
            else
            {
                this.PasKleurToeOp(model, geo, KleurProfielen, KozijnKleurGroepProfielen);
            }
        }

        public void PasKleurToeOpRoede(DhGe3DModel model, DhGeGeometrie geo, DhKozijnVullingPlaatsing Ouder)
        {
            // Ouder must be non-null, since its parent is read before the null check below.
            if (Ouder.VullingOuder != null) { Ouder = Ouder.VullingOuder; }
            var kleurVoorGlasroede = KleurRoede;
            //Als het kleur van de roede niet is ingevuld in de hark dan volgen roede de kleuren van de omliggende profiel (dhkrk-1029)
            if (KleurRoede == null && Ouder != null)
            {
                // Door versus turning part is chosen by IsDeur; a placement that is neither
                // turning nor fixed leaves the muntin color null, so only the group tag is
                // applied.
                DhKozijnVullingDraaiPlaatsing draai = Ouder as DhKozijnVullingDraaiPlaatsing;
                if (draai != null)
                {
                    kleurVoorGlasroede = draai.IsDeur ? this.mKleurDeur : this.mKleurDraaiendDeel;
                }
                DhKozijnVullingVastPlaatsing vast = Ouder as DhKozijnVullingVastPlaatsing;
                if (vast != null)
                {
                    kleurVoorGlasroede = this.mKleurProfielen;
                }
            }
            this.PasKleurToeOp(model, geo, kleurVoorGlasroede, DhKozijnProfielKleur.KozijnKleurGroepRoede);
        }

        public void PasKleurToeOp(DhGe3DModel model, DhGeGeometrie geo, DhKozijnVullingRekkendeRechthoek draairichting)
        {
            // Null and transparent rectangles are skipped entirely, so their elements get neither
            // a color nor a group tag.
            if (draairichting != null && !draairichting.IsDoorzichtig)
            {
                if (draairichting.Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                {
                    // A door with no KleurDeur is not touched at all, whereas a null
                    // KleurDraaiendDeel still tags the group.
                    if (this.KleurDeur != null)
                    {
                        this.PasKleurToeOp(model, geo, KleurDeur, KozijnKleurGroepDeur);
                    }
                }
                else
                {
                    this.PasKleurToeOp(model, geo, KleurDraaiendDeel, KozijnKleurGroepDraaiendDeel);
                }
            }
        }

        /// <summary>
        /// Whole-model default: every element gets the profile color and group.
        /// </summary>
        public void PasKleurToeOp(DhGe3DModel model, DhGeGeometrie geo)
        {
            this.PasKleurToeOp(model, geo, KleurProfielen, KozijnKleurGroepProfielen);
        }          
       
        public DhKleurverwijzing KleurDeur
        {
            get
            {
                return mKleurDeur;
            }
            set
            {
                mKleurDeur = value;
            }
        }

        public DhKleurverwijzing KleurDraaiendDeel
        {
            get
            {
                return mKleurDraaiendDeel;
            }
            set
            {
                mKleurDraaiendDeel = value;
            }
        }

        public DhKleurverwijzing KleurProfielen
        {
            get
            {
                return mKleurProfielen;
            }
            set
            {
                mKleurProfielen = value;
            }
        }

        public DhKleurverwijzing KleurRooster
        {
            get
            {
                return mKleurRooster;
            }
            set
            {
                mKleurRooster = value;
            }
        }

        public DhKleurverwijzing KleurPaneel
        {
            get
            {
                return mKleurPaneel;
            }
            set
            {
                mKleurPaneel = value;
            }
        }

        public DhKleurverwijzing KleurRoede
        {
            get
            {
                return mKleurRoedes;
            }
            set
            {
                mKleurRoedes = value;
            }
        }

        public DhKleurverwijzing HulsKleur
        {
            get
            {
                return mHulsKleur;
            }
            // The private setter means HulsKleur changes only through the constructor,
            // ZetHulsKleurKlaar or ResetHulsKleur.
            private set
            {
                mHulsKleur = value;
            }
        }

        /// <summary>
        /// Read by the per-element step at tag time; it is "" after ResetKleurGroep.
        /// </summary>
        public string KleurGroep { get; set; }

        public void ResetKleurGroep()
        {
            KleurGroep = "";
        }

        public void ResetHulsKleur()
        {
            mHulsKleur = null;
        }

        /// <summary>
        /// Picks a color by rising priority: profiles first, then the turning part when a direction
        /// is given, then the door for door kinds. glasroede overrides all of them, even when
        /// KleurRoede is null. Example: with profiles A, turning part B, door null and Soort Deur,
        /// the result is B; with glasroede true it is KleurRoede.
        /// </summary>
        public void ZetHulsKleurKlaar(DhKozijnVullingDraai draairichting = null, bool glasroede = false)
        {
            DhKleurverwijzing huisKleur = null;
            if (KleurProfielen != null)
            {
                huisKleur = KleurProfielen;
            }
            if (draairichting != null)
            {
                if (KleurDraaiendDeel != null)
                {
                    huisKleur = KleurDraaiendDeel;
                }
                if (draairichting.Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                {
                    if (KleurDeur != null)
                    {
                        huisKleur = KleurDeur;
                    }
                }
            }
            if (glasroede == true)
            {
                huisKleur = KleurRoede;
            }
            mHulsKleur = huisKleur;
        }

        /// <summary>
        /// Unlike the other overload, Soort is not checked: when the rectangle is opaque and
        /// KleurDeur is set, it wins over KleurDraaiendDeel even for a window. A null or
        /// transparent rectangle keeps the profile color.
        /// </summary>
        public void ZetHulsKleurKlaar(DhKozijnVullingRekkendeRechthoek draairichting)
        {
            DhKleurverwijzing tempKleur = null;
            if (KleurProfielen != null)
            {
                tempKleur = this.KleurProfielen;
            }
            if (draairichting != null && !draairichting.IsDoorzichtig)
            {
                if (KleurDraaiendDeel != null)
                {
                    tempKleur = this.KleurDraaiendDeel;
                }
                if (KleurDeur != null)
                {
                    tempKleur = this.KleurDeur;
                }
            }
            mHulsKleur = tempKleur;
        }

        /// <summary>
        /// Returns false only for a null instance; it also returns true when nothing was written
        /// because KleurProfielen is null or there is no 'kleur' item.
        /// </summary>
        public bool OpslaanIn(DhInstantie kozijn)
        {
            //Kleur kozijn
            if (kozijn == null) { return false; }

            if (this.KleurProfielen != null)
            {
                DhItem item = kozijn.Items["kleur"];
                if (item != null)
                {
                    item.Waarde = this.KleurProfielen;
                }
            }
            return true;
        }

        public bool OpslaanIn(DhInstantie draaiendDeel, DhKozijnVullingDraai draaiRichting)
        {
            if (draaiendDeel == null) { return false; }
            // A missing direction is not a failure: nothing is written and true is returned.
            if (draaiRichting == null) { return true; }
            OpslaanIn(draaiendDeel, draaiRichting.Soort);
            return true;
        }


        /// <summary>
        /// Door kinds fall back to KleurDraaiendDeel when KleurDeur is null; Raam uses
        /// KleurDraaiendDeel only; any other kind writes nothing.
        /// </summary>
        public bool OpslaanIn(DhInstantie draaiendDeel, DhKozijnVullingDraaiSoortEnum draaiRichtingSoort)
        {
            if (draaiendDeel == null) { return false; }

            if (draaiRichtingSoort == DhKozijnVullingDraaiSoortEnum.Deur)
            {
                if (this.KleurDeur != null)
                {
                    DhItem item = draaiendDeel.Items["kleur"];
                    if (item != null)
                    {
                        item.Waarde = this.KleurDeur;
                    }
                }
                else if (this.KleurDraaiendDeel != null)
                {
                    DhItem item = draaiendDeel.Items["kleur"];
                    if (item != null)
                    {
                        item.Waarde = this.KleurDraaiendDeel;
                    }
                }
            }
            else if (draaiRichtingSoort == DhKozijnVullingDraaiSoortEnum.Raam && this.KleurDraaiendDeel != null)
            {
                DhItem item = draaiendDeel.Items["kleur"];
                if (item != null)
                {
                    item.Waarde = this.KleurDraaiendDeel;
                }
            }
            return true;
        }

        public bool OpslaanIn(DhInstantie mogelijkRooster, DhKozijnVentilatieroosterPlaatsing rooster)
        {
            if (mogelijkRooster == null) { return false; }

            // rooster only serves as a presence check; the color written comes from KleurRooster.
            if (rooster == null) { return true; }

            OpslaanInRooster(mogelijkRooster);
            return true;

        }

        /// <summary>
        /// roede is not null-checked, so callers must pass an instance; true is returned whether or
        /// not anything was written.
        /// </summary>
        public bool OpslaanInRoede(DhInstantie roede)
        {
            if (this.KleurRoede != null)
            {
                DhItem item = roede.Items["kleur"];
                if (item != null)
                {
                    item.Waarde = this.KleurRoede;
                }
            }
            return true;
        }

        /// <summary>
        /// rooster must be non-null here, because only the color is checked before its Items are
        /// read.
        /// </summary>
        public bool OpslaanInRooster(DhInstantie rooster)
        {
            if (this.KleurRooster != null)
            {
                DhItem item = rooster.Items["kleur"];
                if (item != null)
                {
                    item.Waarde = this.KleurRooster;
                }
            }
            return true;
        }

        public bool OpslaanIn(DhInstantie inbouwElement, DhKozijnInbouwElementPlaat plaat)
        {
            if (inbouwElement == null) { return false; }

            // plaat only serves as a presence check; the color written is KleurPaneel.
            if (plaat == null) { return true; }

            OpslaanInPaneel(inbouwElement);
            return true;
        }

        public bool OpslaanInPaneel(DhInstantie plaat)
        {
            if (plaat == null) { return false; }
            if (this.KleurPaneel != null)
            {
                DhItem item = plaat.Items["kleur"];
                if (item != null)
                {
                    item.Waarde = this.KleurPaneel;
                }
            }
            return true;
        }
    }
}
