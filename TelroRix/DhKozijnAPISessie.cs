/*
 * Wraps a window-frame session so outside callers can save the frame, list and switch profile
 * series, and fetch glass options, geometry and measurement data. Most public methods first hand
 * DhKozijnSessieFactory a function returning this session, then work on Kozijn, Aanzicht or
 * factory state. Colouring is split in two steps. The instance overload looks up the geometry of a
 * frame instance and passes it to the static overload. That overload paints geometry elements per
 * colour group, then stores the colours on the instance and on its linked door, window, grille and
 * panel instances.
 */
using CYMELIA;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;

namespace TelroRix
{
    /// <summary>
    /// Een KozijnSessie die wordt gebruikt in TA-Kozijn.
    /// </summary>
    internal class DhKozijnAPISessie : DhKozijnSessie
    {
        #region class variables

        /// <summary>
        /// Only set by the constructor that takes a project. After the parameterless constructor it
        /// stays null, and Instantie then saves against a null building model.
        /// </summary>
        private DhGebouwModel.DhGebouwModel mGebouwModel;

        private readonly Guid mSessieId;
        /// <summary>
        /// Shared by GeefSeries and ZetSerie, so a name returned by GeefSeries, such as "Merk :
        /// Serie", matches again when passed to ZetSerie.
        /// </summary>
        private readonly string mMerkSerieFormatString = "{0} : {1}";

        #endregion class variables

        public DhKozijnAPISessie()
        {
            mSessieId = Guid.NewGuid();
        }

        public DhKozijnAPISessie(DhGebouwModel.DhGebouwModel project)
        {
            mSessieId = Guid.NewGuid();
            mGebouwModel = project;
        }

        public Guid SessieId => mSessieId;

        /// <summary>
        /// Returns false, with Wuid empty, when Kozijn.OpslaanAls fails. Geometry is written to pad
        /// only when a target instance is given and this session's Aanzicht has complete geometry.
        /// </summary>
        public bool OpslaanAls(string pad, DhObject.DhInstantie doelInstantie, out string Wuid)
        {
            ZetSessieAlsHuidig();
            Wuid = String.Empty;
            DhKozijnDocument doelDocument = null;
            if (Kozijn.OpslaanAls(doelInstantie, out doelDocument))
            {
                if (doelInstantie != null && this.Aanzicht.GeometrieCompleet != null)
                {
                    DhKozijnSessieFactory.Huidig().Aanzicht.GeometrieCompleet.Write(pad);
                }
                // Reached whenever saving succeeded; without a target instance Wuid stays empty.
                if (doelInstantie != null)
                {
                    Wuid = doelInstantie.WriteWuidString();
                }
                return true;
            }
            return false;
        }

        public bool GeefMogelijkGlas(ref List<DhKozijnInbouwElementPlaat> rws)
        {
            ZetSessieAlsHuidig();

            rws = LeesGlasVariantenSeriesKnijpenOpDikte(false, true, false); // niet vullingnaam meenemen, wel instantienaam, geen dikkeheidcontrole vullingen

            // The list passed in is replaced, not extended, and may come back null. The result is
            // true only when at least one glass option was found.
            return !(rws == null || rws.Count == 0);
        }

        /// <summary>
        /// Abstract series (brand containing "abstract" in any case) come first, sorted, then the
        /// others, sorted; with alleenAbstract only the abstract ones are returned. Example: brands
        /// "Abstract A" and "B" give ["Abstract A : s1", "B : s2"].
        /// </summary>
        public List<string> GeefSeries(bool alleenAbstract = false)
        {
            ZetSessieAlsHuidig();

            var zonderAbstract = new List<string>();
            var metAbstract = new List<string>();

            foreach (var s in DhKozijnSessieFactory.Huidig().KozijnSeries)
            {
                string merk = s.InfoMerk.Record.Waarde;
                string serie = s.InfoSerie.Record.Waarde;
                if (merk.ToLower().Contains("abstract"))
                {
                    metAbstract.Add(string.Format(this.mMerkSerieFormatString, merk, serie));
                }
                else if (!alleenAbstract)
                {
                    zonderAbstract.Add(string.Format(this.mMerkSerieFormatString, merk, serie));
                }
            }
            if (metAbstract.Count > 0)
            {
                metAbstract.Sort();
            }
            if (zonderAbstract.Count > 0)
            {
                zonderAbstract.Sort();
            }
            metAbstract.AddRange(zonderAbstract);

            return metAbstract;
        }

        /// <summary>
        /// Returns false when no series matches serienaam or when the active segment cannot convert
        /// to it. On success the view is redrawn and its geometry rebuilt.
        /// </summary>
        public bool ZetSerie(string serienaam)
        {
            ZetSessieAlsHuidig();

            bool succes = false;

            DhKozijnSerie teZettenSerie = null;

            foreach (var s in DhKozijnSessieFactory.Huidig().KozijnSeries)
            {
                string merk = s.InfoMerk.Record.Waarde;
                string serie = s.InfoSerie.Record.Waarde;
                // Case is ignored, so "abstract a : s1" selects the series listed as "Abstract A :
                // s1"; the first match wins.
                if (String.Compare(string.Format(this.mMerkSerieFormatString, merk, serie), serienaam.ToLower(), true) == 0)
                {
                    teZettenSerie = s;
                    break;
                }
            }
            if (teZettenSerie == null) { return succes; }

            // Copied before conversion and assigned back after Herteken, so the colours in use
            // survive the series change. If Aanzicht had no colours, a fresh DhKozijnProfielKleur
            // with default values is assigned instead.
            var oldKleuren = new DhKozijnProfielKleur();
            if (Aanzicht.ProfielKleuren != null)
            {
                oldKleuren.KleurDeur = Aanzicht.ProfielKleuren.KleurDeur;
                oldKleuren.KleurDraaiendDeel = Aanzicht.ProfielKleuren.KleurDraaiendDeel;
                oldKleuren.KleurPaneel = Aanzicht.ProfielKleuren.KleurPaneel;
                oldKleuren.KleurProfielen = Aanzicht.ProfielKleuren.KleurProfielen;
                oldKleuren.KleurRooster = Aanzicht.ProfielKleuren.KleurRooster;
                oldKleuren.KleurRoede = Aanzicht.ProfielKleuren.KleurRoede;
            }
            if (Kozijn.ActiefSegment.ConverteerSerie(teZettenSerie) == false) { return succes; }

            Aanzicht.Herteken();
            Aanzicht.ProfielKleuren = oldKleuren;
            Aanzicht.MaakGeometrie();
            succes = true;

            return succes;
        }

        /// <summary>
        /// Kozijn.Instantie only seeds the variable; the out parameter of OpslaanAls overwrites it.
        /// Null is returned when saving fails.
        /// </summary>
        public DhObject.DhInstantie Instantie()
        {
            ZetSessieAlsHuidig();

            DhObject.DhInstantie instantie = Kozijn.Instantie;
            DhKozijnDocument doelDocument = null;
            if (Kozijn.OpslaanAls(null, this.GebouwModel, out doelDocument, out instantie) == false) { return null; }

            return instantie;
        }

        public DhGeometrie.DhGeGeometrie Geometrie()
        {
            ZetSessieAlsHuidig();
            return this.Aanzicht.GeometrieCompleet;
        }

        public bool ZetKozijnNaam(string kozijnNaam)
        {
            ZetSessieAlsHuidig();
            if (string.IsNullOrEmpty(kozijnNaam)) { return false; }
            Kozijn.Naam = kozijnNaam;
            return true;
        }

        public bool ZetKozijnMerk(string merkNaam)
        {
            ZetSessieAlsHuidig();
            if (string.IsNullOrEmpty(merkNaam)) { return false; }
            // Removes the brand prefix wherever it occurs, then trims. Example: with a prefix
            // "X-", the input " X-Merk " becomes "Merk".
            Kozijn.MerkCode = merkNaam.Replace(Kozijn.MerkVoorvoegsel, "").Trim();
            return true;
        }

        public string FlexData()
        {
            ZetSessieAlsHuidig();
            // Combines the opening (Gat) and fillings of this session's view with the profiles of
            // the factory's current session into one data string.
            string result = DhKozijnMeetFlexData.Genereer(this.Aanzicht.Gat, DhKozijnSessieFactory.Huidig().Aanzicht.Profielen, this.Aanzicht.Vullingen);
            return result;
        }

        /// <summary>
        /// Kleur het opgegeven kozijn met de opgegeven kleuren.
        /// </summary>
        /// <param name="teZettenKleuren">De te zetten kleuren.</param>
        /// <param name="opKozijn"></param>
        /// <returns></returns>
        public bool ZetKleuren(DhKozijnProfielKleur teZettenKleuren, DhInstantie opKozijn)
        {
            // Does not register this session. A null frame returns false without painting;
            // otherwise the geometry is derived from the instance.
            if (opKozijn != null)
            {
                return ZetKleuren(teZettenKleuren, DataExtractor.BepaalGeometrie(opKozijn), opKozijn);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when at least one element was painted; storing colours on the instance
        /// does not affect the result. With null geometry nothing is painted or stored, even when
        /// an instance is given.
        /// </summary>
        public static bool ZetKleuren(DhKozijnProfielKleur teZettenKleuren, DhGeGeometrie geom, DhInstantie instantie)
        {
            bool heeftAangepast = false;

            if (geom == null) { return false; }

            foreach (var md in geom.ModelDefinities)
            {
                // Only massive elements inside 3D shape-fixed definitions are considered. Each
                // element carries its colour group in the "Kozijnkleur" info.
                if (md is DhGe3DVormvasteDefinitie)
                {
                    foreach (var el in md.Elementen)
                    {
                        if (el is DhGeMassiefElement element)
                        {
                            string groep = element.GeefInfo("Kozijnkleur");
                            // Elements without a group, or with "niet kleuren" in any case, are
                            // left as they are.
                            if (String.IsNullOrWhiteSpace(groep)) { continue; }

                            if (groep.ToLower() == "niet kleuren") { continue; }

                            DhKleurverwijzing kleurVerwijiz = null;

                            // Group names match exactly, case included. An unknown group, or a
                            // colour that is not set, leaves kleurVerwijiz null, so the element is
                            // not painted.
                            switch (groep)
                            {
                                case "KleurProfielen":
                                    kleurVerwijiz = teZettenKleuren.KleurProfielen;
                                    break;

                                case "KleurDraaiendDeel":
                                    kleurVerwijiz = teZettenKleuren.KleurDraaiendDeel;
                                    break;

                                case "KleurDeur":
                                    kleurVerwijiz = teZettenKleuren.KleurDeur;
                                    break;

                                case "KleurRooster":
                                    kleurVerwijiz = teZettenKleuren.KleurRooster;
                                    break;

                                case "KleurPaneel":
                                    kleurVerwijiz = teZettenKleuren.KleurPaneel;
                                    break;

                                case "KleurRoede":
                                    kleurVerwijiz = teZettenKleuren.KleurRoede;
                                    break;

                                default:
                                    break;
                            }

                            // The group is set around PasKleurToeOp and reset after each element,
                            // so it never carries over to the next element.
                            teZettenKleuren.KleurGroep = groep; //TA-75182, groepering zetten voor MagazijnObjectIdentificatie
                            if (kleurVerwijiz != null)
                            {
                                teZettenKleuren.PasKleurToeOp(element, geom, kleurVerwijiz.Kleur.RGBA.Value);
                                heeftAangepast = true;
                            }
                            teZettenKleuren.ResetKleurGroep(); //TA-75182, groepering resetten
                        }
                    }
                }
            }

            // After painting, the colours are stored on the frame instance. They are then stored
            // on each instance linked through its build-up items, except the item with the fixed
            // id below.
            if (instantie != null)
            {
                teZettenKleuren.OpslaanIn(instantie);

                DhItemLijst opbouwItems = instantie.GeefOpbouwItems();
                for (int i = 0; i < opbouwItems.Count; i++)
                {
                    if (opbouwItems[i] is DhItemOpbouw item && item.ObjectId != new Guid("34bfa864-468d-41d3-9a2e-ebe7581ce4da"))
                    {
                        DhRelatie opRelatie = item.Relatie;
                        if (opRelatie != null)
                        {
                            DhInstantie positieInstantie = null;
                            for (int j = 0; j < opRelatie.Count; j++)
                            {
                                positieInstantie = instantie.Model[opRelatie[j]] as DhInstantie;
                                if (positieInstantie != null)
                                {
                                    // "deur" is checked before "raam", so a name containing both
                                    // is stored as a door. A name with neither gets no door or
                                    // window colours, but its grille and filling are still
                                    // handled.
                                    if (positieInstantie.Naam.ToLower().Contains("deur"))
                                    {
                                        teZettenKleuren.OpslaanIn(positieInstantie, DhKozijnVullingDraaiSoortEnum.Deur);
                                    }
                                    else if (positieInstantie.Naam.ToLower().Contains("raam"))
                                    {
                                        teZettenKleuren.OpslaanIn(positieInstantie, DhKozijnVullingDraaiSoortEnum.Raam);
                                    }

                                    DhInstantie roosterInstantie = GeefOpbouwInstantie(positieInstantie, "roosters");
                                    if (roosterInstantie != null)
                                    {
                                        teZettenKleuren.OpslaanInRooster(roosterInstantie);
                                    }

                                    DhInstantie vullingInstantie = GeefOpbouwInstantie(positieInstantie, "vullingen");
                                    if (vullingInstantie != null)
                                    {
                                        // Alleen in de niet-glasinstanties gaan kleuren (Glasinstanties hebben een ZTA waarde)
                                        if (vullingInstantie.Items["ZTA waarde"] == null)
                                        {
                                            teZettenKleuren.OpslaanInPaneel(vullingInstantie);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return heeftAangepast;
        }

        /// <summary>
        /// Returns the instance linked by the first build-up item named exactly opbouwNaam whose
        /// first relation resolves to a DhInstantie, or null. Only relation[0] of each item is
        /// looked at.
        /// </summary>
        private static DhInstantie GeefOpbouwInstantie(DhInstantie instantie, string opbouwNaam)
        {
            DhInstantie resultaat = null;

            DhItemLijst opbouwItems = instantie.GeefOpbouwItems();
            // The resultaat == null condition stops the loop at the first hit; later items with
            // the same name are not checked.
            for (int i = 0; resultaat == null && i < opbouwItems.Count; i++)
            {
                if (!(opbouwItems[i] is DhItemOpbouw item)) { continue; }
                if (item.Naam != opbouwNaam) { continue; }

                DhRelatie relatie = item.Relatie;
                DhInstantie roosterInstantie = null;
                if (relatie != null && relatie.Count > 0)
                {
                    roosterInstantie = instantie.Model[relatie[0]] as DhInstantie;
                }

                if (roosterInstantie != null)
                {
                    resultaat = roosterInstantie;
                }
            }

            return resultaat;
        }

        public DhGebouwModel.DhGebouwModel GebouwModel => mGebouwModel;

        /// <summary>
        /// Hands DhKozijnSessieFactory a function that returns this session. Most public methods
        /// call this first, before any factory access.
        /// </summary>
        private void ZetSessieAlsHuidig()
        {
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => { return this; });
        }
    }
}
