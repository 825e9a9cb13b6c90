/*
 * Supplies the placement side of converting an imported structure into Revit. Static keyword
 * tables decide, from a description or class string, whether a family should be work-plane based
 * or always vertical, and which fixed X, Y or profile Z rotation applies. Two setters then write
 * the plane and vertical choices into a family's built-in parameters. MaakAlgemeenLijnvormig
 * drives one whole build: it opens the template family document, runs the conversion, flip-control
 * and parameter-linking steps inside one transaction kept on the instance, commits, and then saves
 * and loads the family. The keyword tables are built lazily on first read and shared by every
 * instance, while the remaining properties and fields hold per-conversion settings such as the
 * project document, the transaction and its status, and the flags that choose the family source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using System.Xml.Xsl;


using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using DhBerichtenService;
using DhGeometrieBewerkingen;
using DhRevitCommonUI;
using ZenneZo;
using DhRevitAlgemeen;
using DhRevitDBBCommon;
using AlroVik;
using DhGeometrie;


/// <summary>
/// RevitDBBImport component verzorgt het converteren van een structuur zoals die bij importer is ontstaan naar het Revit-formaat.
/// </summary>
namespace RevitDBBImport
{
    /// <summary>
    /// converteerspecialisatie base import conversie naar revit
    /// </summary>
    public partial class converteer
    {
        /// <summary>themahouder...</summary> 
        public converteer(Document doc, string famName)
        {
            // Only the family name and the project document come from the caller.
            // LoggingVoorWoonConnect and GebruikRfaBasis start false, and every other field keeps
            // its initializer value.
            m_FamilyNaam = famName;
            ProjectDocument = doc;
            LoggingVoorWoonConnect = false;
            GebruikRfaBasis = false;
        }
        public DhGeometrie.DhGeGeometrie Geometrie { get; set; }

        /// <summary>
        /// Writes the current ElementMaterial into the material parameter of each element. When
        /// ElementMaterial is null the parameter is set to InvalidElementId, so a missing material
        /// clears existing assignments rather than leaving them in place.
        /// </summary>
        private void ZetMateriaalOpElements(List<Element> elementen)
        {
            // A null or empty list returns at once, before any element is touched.
            if (elementen == null) { return; }
            if (elementen.Count <= 0) { return; }
            foreach (Element elem in elementen)
            {
                Parameter p = elem.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
                // Elements without a MATERIAL_ID_PARAM, or where it is read-only, are passed over
                // without any message.
                if (p != null && !p.IsReadOnly)
                {
                    // A failing Set is caught per element, so one element cannot stop the loop;
                    // the remaining elements are still processed and the caller gets no indication
                    // of the failure.
                    try
                    {
                        if (ElementMaterial != null)
                        {
                            p.Set(ElementMaterial.Id);
                        }
                        else
                        {
                            p.Set(ElementId.InvalidElementId);
                        }
                    }
                    catch (Exception pex)
                    {
                        string exs = pex.Message;
                    }
                }
            }
        }
        /// <summary>
        /// zet de family parameter WorkPlaneBased; bij aanzetten wordt AlwaysVertical uitgezet
        /// </summary>
        /// <param name="family">family</param>
        /// <param name="ZetAan">zetten</param>
        /// <returns>true als er geen fout is opgetreden</returns>
        public bool MaakWorkPlaneBased(Autodesk.Revit.DB.Family family, bool ZetAan = true)
        {
            // Returns true whenever no exception escapes, including when the family has no
            // FAMILY_WORK_PLANE_BASED parameter at all, so true does not prove the flag was
            // written. A Set failure, for instance outside an open Revit transaction, is caught
            // and yields false.
            bool ret = false;
            try
            {
                bool heterParameterBestaat = false;
                Parameter p = family.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_WORK_PLANE_BASED);
                if (p != null)
                {
                    heterParameterBestaat = true;
                    if (ZetAan)
                    {
                        p.Set(1); // 1 is true
                    }
                    else
                    {
                        p.Set(0); // 0 is false
                    }
                }
                // AlwaysVertical is cleared only when the work-plane flag was switched on and the
                // parameter actually existed; with ZetAan false, AlwaysVertical is left as it was.
                if (ZetAan && heterParameterBestaat)
                {
                    Parameter p1 = family.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_ALWAYS_VERTICAL);
                    if (p1 != null)
                    {
                        p1.Set(0); // 0 is niet altijd verticaal
                    }
                }
                ret = true;
            }
            catch (Exception xc)
            {
                string exstr = xc.Message;
            }
            return (ret);
        }
        /// <summary>
        /// issue 236 zetten WorkPlaneBased
        /// </summary>
        /// <returns></returns>
        private static List<string> IsWorkPlaneBasedTrefwoordenEquals
        {
            // Exact-match keywords, held in a static field shared by all instances and built on
            // the first read; a list found empty is rebuilt on the next read as well. Entries are
            // lower case and are compared case-insensitively by IsWorkPlaneBased.
            get
            {
                if ((m_IsWPBTrefwoordenEquals == null) || (m_IsWPBTrefwoordenEquals.Count <= 0))
                {
                    m_IsWPBTrefwoordenEquals = new List<string>();
                    m_IsWPBTrefwoordenEquals.Add("ifcplate");
                    m_IsWPBTrefwoordenEquals.Add("ifcmechanicalfastener");
                    m_IsWPBTrefwoordenEquals.Add("tegel");
                    m_IsWPBTrefwoordenEquals.Add("wandtegel");
                    m_IsWPBTrefwoordenEquals.Add("auto");
                    m_IsWPBTrefwoordenEquals.Add("latei");
                    m_IsWPBTrefwoordenEquals.Add("samenwerkende schoonwerk latei");
                    m_IsWPBTrefwoordenEquals.Add("samenwerkende vuilwerk latei");
                    m_IsWPBTrefwoordenEquals.Add("balustrade");
                    m_IsWPBTrefwoordenEquals.Add("ifcfurnishingelement");
                    m_IsWPBTrefwoordenEquals.Add("ifcfurniture");
                    m_IsWPBTrefwoordenEquals.Add("gootklos");
                    m_IsWPBTrefwoordenEquals.Add("borgpunt");
                    m_IsWPBTrefwoordenEquals.Add("dakventilatiekap");
                    m_IsWPBTrefwoordenEquals.Add("dakluik");

                    m_IsWPBTrefwoordenEquals.Add("pv paneel");
                    m_IsWPBTrefwoordenEquals.Add("pvt paneel");
                    m_IsWPBTrefwoordenEquals.Add("zonnecollector");
                    m_IsWPBTrefwoordenEquals.Add("zonnepaneel");
                    m_IsWPBTrefwoordenEquals.Add("kookplaat");
                }
                return (m_IsWPBTrefwoordenEquals);
            }
        }
        /// <summary>
        /// Prefix keywords: a description only has to begin with one of these, so for example
        /// 'dakpan rood' matches 'dakpan'. The list is built lazily and shared like the exact-match
        /// list.
        /// </summary>
        private static List<string> IsWorkPlaneBasedTrefwoordenStartsWith
        {
            get
            {
                if ((m_IsWPBTrefwoordenStartsWith == null) || (m_IsWPBTrefwoordenStartsWith.Count <= 0))
                {
                    m_IsWPBTrefwoordenStartsWith = new List<string>();
                    m_IsWPBTrefwoordenStartsWith.Add("dakpan");
                    m_IsWPBTrefwoordenStartsWith.Add("tussenpan");
                    m_IsWPBTrefwoordenStartsWith.Add("eindpan");
                    m_IsWPBTrefwoordenStartsWith.Add("nokvorst");
                    m_IsWPBTrefwoordenStartsWith.Add("broekstuk");
                    m_IsWPBTrefwoordenStartsWith.Add("bout");
                    m_IsWPBTrefwoordenStartsWith.Add("dakdoorvoer");
                }
                return (m_IsWPBTrefwoordenStartsWith);
            }
        }
        /// <summary>
        /// Substring keywords, the loosest test, tried last. 'latei' here also catches any longer
        /// name containing it, such as 'stalen latei 1200'.
        /// </summary>
        private static List<string> IsWorkPlaneBasedTrefwoordenContains
        {
            get
            {
                if ((m_IsWPBTrefwoordenContains == null) || (m_IsWPBTrefwoordenContains.Count <= 0))
                {
                    m_IsWPBTrefwoordenContains = new List<string>();
                    m_IsWPBTrefwoordenContains.Add("anker");
                    m_IsWPBTrefwoordenContains.Add("latei");
                    m_IsWPBTrefwoordenContains.Add("mengkraan");
                    m_IsWPBTrefwoordenContains.Add("tapkraan");
                    m_IsWPBTrefwoordenContains.Add("waterkraan");
                    m_IsWPBTrefwoordenContains.Add("gootsteen");
                    m_IsWPBTrefwoordenContains.Add("gevelpan");
                }
                return (m_IsWPBTrefwoordenContains);
            }
        }
        /// <summary>
        /// Decides work-plane basing by trying the exact, prefix and substring lists in that order,
        /// stopping at the first hit. Because each list can only turn the answer to true, the order
        /// affects speed and not the result. Example: 'IfcPlate' lowers to 'ifcplate' and hits the
        /// exact list; 'Nokvorst 20' misses it and hits the prefix 'nokvorst'.
        /// </summary>
        public bool IsWorkPlaneBased(string kenmerk)
        {
            bool ret = false;
            // The input must not be null, since ToLower is called on it before any test.
            kenmerk = kenmerk.ToLower();
            if (!ret)
            {
                foreach (string soeko in IsWorkPlaneBasedTrefwoordenEquals)
                {
                    if (kenmerk.Equals(soeko, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
            {
                foreach (string soeko in IsWorkPlaneBasedTrefwoordenStartsWith)
                {
                    if (kenmerk.StartsWith(soeko, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
            {
                foreach (string soeko in IsWorkPlaneBasedTrefwoordenContains)
                {
                    // IndexOf with the ignore-case comparison finds the keyword anywhere in the
                    // text; the >= 0 test also accepts a match at the very start.
                    if (kenmerk.IndexOf(soeko, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return (ret);
        }

        /// <summary>
        /// zet de family parameter AlwaysVertical
        /// </summary>
        /// <param name="family">family</param>
        /// <param name="ZetAan">zetten</param>
        /// <returns>true als er geen fout is opgetreden</returns>
        public bool MaakAlwaysVertical(Autodesk.Revit.DB.Family family, bool ZetAan = true)
        {
            // Same contract as MaakWorkPlaneBased: true unless an exception escapes, also when
            // FAMILY_ALWAYS_VERTICAL is absent. Unlike that method it touches only this one
            // parameter and leaves WorkPlaneBased unchanged.
            bool ret = false;
            try
            {
                Parameter p1 = family.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_ALWAYS_VERTICAL);
                if (p1 != null)
                {
                    if (ZetAan)
                    {
                        p1.Set(1); // 1 is true
                    }
                    else
                    {
                        p1.Set(0); // 0 is false
                    }
                }
                ret = true;
            }
            catch (Exception xc)
            {
                string exstr = xc.Message;
            }
            return (ret);
        }

        /// <summary>
        /// Exact-match keywords for always-vertical families, cached statically and lazily in the
        /// same way as the work-plane lists.
        /// </summary>
        private static List<string> IsAlwaysVerticalTrefwoordenEquals
        {
            get
            {
                if ((m_IsAVTrefwoordenEquals == null) || (m_IsAVTrefwoordenEquals.Count <= 0))
                {
                    m_IsAVTrefwoordenEquals = new List<string>();
                    m_IsAVTrefwoordenEquals.Add("latei");
                    m_IsAVTrefwoordenEquals.Add("samenwerkende schoonwerk latei");
                    m_IsAVTrefwoordenEquals.Add("samenwerkende vuilwerk latei");
                    m_IsAVTrefwoordenEquals.Add("dakdoorvoer");
                    m_IsAVTrefwoordenEquals.Add("specialty equipment");
                    m_IsAVTrefwoordenEquals.Add("planting");
                }
                return (m_IsAVTrefwoordenEquals);
            }
        }
        private static List<string> IsAlwaysVerticalTrefwoordenStartsWith
        {
            get
            {
                if ((m_IsAVTrefwoordenStartsWith == null) || (m_IsAVTrefwoordenStartsWith.Count <= 0))
                {
                    m_IsAVTrefwoordenStartsWith = new List<string>();
                    m_IsAVTrefwoordenStartsWith.Add("< in te vullen >");
                }
                return (m_IsAVTrefwoordenStartsWith);
            }
        }
        /// <summary>
        /// Substring keywords for always-vertical: any name containing 'latei' or
        /// 'dakraamcombinatie' qualifies.
        /// </summary>
        private static List<string> IsAlwaysVerticalTrefwoordenContains
        {
            get
            {
                if ((m_IsAVTrefwoordenContains == null) || (m_IsAVTrefwoordenContains.Count <= 0))
                {
                    m_IsAVTrefwoordenContains = new List<string>();
                    m_IsAVTrefwoordenContains.Add("latei");
                    m_IsAVTrefwoordenContains.Add("dakraamcombinatie");
                }
                return (m_IsAVTrefwoordenContains);
            }
        }
        /// <summary>
        /// Tests the exact list first and then the substring list, returning true on the first hit.
        /// Example: 'Specialty Equipment' lowers to an exact match; 'prefab latei 2400' misses the
        /// exact list but contains 'latei'. The input must not be null.
        /// </summary>
        public bool IsAlwaysVertical(string kenmerk)
        {
            bool ret = false;
            kenmerk = kenmerk.ToLower();
            if (!ret)
            {
                foreach (string soeko in IsAlwaysVerticalTrefwoordenEquals)
                {
                    if (kenmerk.Equals(soeko, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ret = true;
                        break;
                    }
                }
            }
            if (!ret)
            {
                foreach (string soeko in IsAlwaysVerticalTrefwoordenContains)
                {
                    if (kenmerk.IndexOf(soeko, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        ret = true;
                        break;
                    }
                }
            }
            return (ret);
        }
        /// <summary>
        /// Maps a description to an X rotation, with the -90 entries and the roof-tile values in
        /// one shared unit. The table is built once and shared by all instances.
        /// </summary>
        private static Dictionary<string, double> X_RotationTrefwoorden
        {
            get
            {
                if ((m_X_RotationTrefwoorden == null) || (m_X_RotationTrefwoorden.Count <= 0))
                {
                    // RotOnderHelling is exactly RotHelling minus 90 (87.5 - 90 = -2.5), so the
                    // two roof-tile groups differ by the same 90 used for the fastener entries.
                    double RotHelling = 87.5;
                    double RotOnderHelling = -2.5;
                    m_X_RotationTrefwoorden = new Dictionary<string, double>();
                    // 'ankerpunt' is listed with 0 although it contains 'anker'. An exact
                    // 'ankerpunt' gets 0, but a longer text is resolved by the substring pass,
                    // where whichever of the two keys is met first decides.
                    m_X_RotationTrefwoorden.Add("ankerpunt", 00);
                    m_X_RotationTrefwoorden.Add("anker", -90);
                    m_X_RotationTrefwoorden.Add("bout", -90);
                    m_X_RotationTrefwoorden.Add("plug", -90);
                    m_X_RotationTrefwoorden.Add("schroef", -90);
                    m_X_RotationTrefwoorden.Add("brievenbus", -90);
                    m_X_RotationTrefwoorden.Add("masthouder", -90);

                    m_X_RotationTrefwoorden.Add("keramische tussenpan", RotHelling);
                    m_X_RotationTrefwoorden.Add("keramische eindpan", RotHelling);
                    m_X_RotationTrefwoorden.Add("keramische gevelpan", RotHelling);
                    // Left and right ceramic gable tiles take the lower value while the plain
                    // ceramic gable tile takes the higher one; every concrete tile takes the lower
                    // value.
                    m_X_RotationTrefwoorden.Add("keramische linker gevelpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("keramische rechter gevelpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("keramische dubbele welpan", RotHelling);
                    m_X_RotationTrefwoorden.Add("keramische onderpan", RotHelling);

                    m_X_RotationTrefwoorden.Add("betonnen tussenpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("betonnen eindpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("betonnen gevelpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("betonnen linker gevelpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("betonnen rechter gevelpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("betonnen dubbele welpan", RotOnderHelling);
                    m_X_RotationTrefwoorden.Add("betonnen onderpan", RotOnderHelling);
                }
                return (m_X_RotationTrefwoorden);
            }
        }
        /// <summary>
        /// Looks up the X rotation by exact key first and then by substring, returning 0 for null,
        /// empty or unmatched text. Example: 'Keramische Tussenpan' lowers to an exact key and
        /// gives 87.5. 'betonnen onderpan rood' has no exact key but contains 'betonnen onderpan'
        /// and gives -2.5. Plain 'tussenpan' contains no key and gives 0.
        /// </summary>
        public static double X_Rotation(string kenmerk)
        {
            if (string.IsNullOrEmpty(kenmerk)) { return (0); }
            bool kenmerkgevonden = false;
            double roteervalue = 0;
            kenmerk = kenmerk.ToLower();
            // ContainsKey goes through the property and so triggers the lazy build. That is why
            // the following TryGetValue can read the backing field directly.
            if (X_RotationTrefwoorden.ContainsKey(kenmerk))
            {
                if (m_X_RotationTrefwoorden.TryGetValue(kenmerk, out roteervalue))
                {
                    kenmerkgevonden = true;
                }
            }
            if (!kenmerkgevonden)
            {
                // The keys are copied to a list before scanning. The scan follows the dictionary's
                // enumeration order and stops at the first key found anywhere in the text, so when
                // several keys occur the earliest enumerated one decides.
                foreach (string soeko in new List<string>(X_RotationTrefwoorden.Keys))
                {
                    if (kenmerk.IndexOf(soeko, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        if (m_X_RotationTrefwoorden.TryGetValue(soeko, out roteervalue))
                        {
                            kenmerkgevonden = true;
                        }
                        break;
                    }
                }
            }
            // roteervalue is still 0 unless one of the two lookups succeeded.
            return (roteervalue);
        }

        /// <summary>
        /// Holds only 'draadnagel' at -90, so Y_Rotation returns -90 for any text containing that
        /// word and 0 otherwise.
        /// </summary>
        private static Dictionary<string, double> Y_RotationTrefwoorden
        {
            get
            {
                if ((m_Y_RotationTrefwoorden == null) || (m_Y_RotationTrefwoorden.Count <= 0))
                {
                    m_Y_RotationTrefwoorden = new Dictionary<string, double>();
                    m_Y_RotationTrefwoorden.Add("draadnagel", -90);
                }
                return (m_Y_RotationTrefwoorden);
            }
        }
        /// <summary>
        /// Uses the same exact-then-substring lookup as X_Rotation. Example: 'Verzinkte Draadnagel
        /// 3x60' lowers, misses the exact key, contains 'draadnagel' and returns -90.
        /// </summary>
        public static double Y_Rotation(string kenmerk)
        {
            if (string.IsNullOrEmpty(kenmerk)) { return (0); }
            bool kenmerkgevonden = false;
            double roteervalue = 0;
            kenmerk = kenmerk.ToLower();
            if (Y_RotationTrefwoorden.ContainsKey(kenmerk))
            {
                if (m_Y_RotationTrefwoorden.TryGetValue(kenmerk, out roteervalue))
                {
                    kenmerkgevonden = true;
                }
            }
            if (!kenmerkgevonden)
            {
                foreach (string soeko in new List<string>(Y_RotationTrefwoorden.Keys))
                {
                    if (kenmerk.IndexOf(soeko, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        if (m_Y_RotationTrefwoorden.TryGetValue(soeko, out roteervalue))
                        {
                            kenmerkgevonden = true;
                        }
                        break;
                    }
                }
            }
            return (roteervalue);
        }
        /// <summary>
        /// Every profile entry carries -90. When a text contains both 'rabatdeel' and 'rabatdeel
        /// bevelsiding', the enumeration order of the substring pass therefore cannot change the
        /// result.
        /// </summary>
        private static Dictionary<string, double> ProfileZ_RotationTrefwoorden
        {
            get
            {
                if ((m_ProfileZ_RotationTrefwoorden == null) || (m_ProfileZ_RotationTrefwoorden.Count <= 0))
                {
                    m_ProfileZ_RotationTrefwoorden = new Dictionary<string, double>();
                    m_ProfileZ_RotationTrefwoorden.Add("stalen potdekselprofiel - specials gascogne", -90);
                    m_ProfileZ_RotationTrefwoorden.Add("stalen potdekselprofiel", -90);
                    m_ProfileZ_RotationTrefwoorden.Add("wandpaneel", -90);
                    m_ProfileZ_RotationTrefwoorden.Add("rabatdeel bevelsiding", -90);
                    m_ProfileZ_RotationTrefwoorden.Add("rabatdeel channelsiding", -90);
                    m_ProfileZ_RotationTrefwoorden.Add("rabatdeel", -90);
                }
                return (m_ProfileZ_RotationTrefwoorden);
            }
        }
        /// <summary>
        /// Instance method with the same exact-then-substring lookup as X_Rotation; null or empty
        /// gives 0. Example: 'Rabatdeel Channelsiding 18' contains a key and returns -90, while
        /// 'houten plint' returns 0.
        /// </summary>
        public double ProfileZ_Rotation(string kenmerk)
        {
            if (string.IsNullOrEmpty(kenmerk)) { return (0); }
            bool kenmerkgevonden = false;
            double roteervalue = 0;
            kenmerk = kenmerk.ToLower();
            if (ProfileZ_RotationTrefwoorden.ContainsKey(kenmerk))
            {
                if (m_ProfileZ_RotationTrefwoorden.TryGetValue(kenmerk, out roteervalue))
                {
                    kenmerkgevonden = true;
                }
            }
            if (!kenmerkgevonden)
            {
                foreach (string soeko in new List<string>(ProfileZ_RotationTrefwoorden.Keys))
                {
                    if (kenmerk.IndexOf(soeko, StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        if (m_ProfileZ_RotationTrefwoorden.TryGetValue(soeko, out roteervalue))
                        {
                            kenmerkgevonden = true;
                        }
                        break;
                    }
                }
            }
            return (roteervalue);
        }

        /// <summary>
        /// Read-only access to the free-drawing family type. The list property below exposes the
        /// list instance itself, so callers can change its contents though not replace it.
        /// </summary>
        public RevitVrijTekenenFamiliesTypes plaatsVrijTekenenfamilytype
        {
            get { return (m_plaatsVrijTekenenfamilytype); }
        }
        public List<RevitVrijTekenenFamiliesTypes> familytypesVrijTekenen
        {
            get { return (m_familytypesVrijTekenen); }
        }
        private List<RevitVrijTekenenFamiliesTypes> m_familytypesVrijTekenen = new List<RevitVrijTekenenFamiliesTypes>();
        public string pendingfileNaam { get { return (m_pendingfileNaam); } set { m_pendingfileNaam = value; } }
        public bool SharedFamily { get { return (m_SharedFamily); } set { m_SharedFamily = value; } }

        public bool familytypebestaat { get { return (m_familytypebestaat); } set { m_familytypebestaat = value; } }
        public bool familybestaatinproject
        {
            get { return (m_familybestaatinproject); }
            set
            {
                m_familybestaatinproject = value;
            }
        }
        public bool familytypeparameterszetten { get { return (m_familytypeparameterszetten); } set { m_familytypeparameterszetten = value; } }
        /// <summary>
        /// vult de rvt.template file met echte geometrie
        /// </summary>
        public Autodesk.Revit.DB.FamilySymbol MaakAlgemeenLijnvormig(FormVoortgang progress)
        {
            // Builds a line-based family in this order: load the template document, convert the
            // geometry, look up hatch patterns, add flip controls and link the family parameters,
            // all inside one transaction, then save the family and load it into the project.
            // Progress is reported at 25, 60, 70 and 90 when a progress form is given; a null form
            // skips reporting. The result is null when no template document is obtained or the
            // commit fails.
            if (progress != null)
            {
                progress.ZetVoortgang(25, "maak Line Based Family");
            }
            Document doc;

            doc = GetTemplateEnLaadDocument("");
            // A null document ends the build before any transaction is created, so there is
            // nothing to roll back.
            if (doc == null) { return (null); }

            // The transaction and its status are stored in the public transaction and stat
            // properties, where other members can read them. Every edit below must run after Start
            // and before Commit.
            transaction = new Autodesk.Revit.DB.Transaction(doc);
            stat = transaction.Start("BCB: Maak algemeen lijnvormig");
            converteerAlgemeenLijnvormig(this, doc);
            BoundingBoxXYZ bbox = null;
            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> vindArceerPatronen = new List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw>();
            // vindArceerPatroon fills vindArceerPatronen from BcbGeometrie, the Revit class and
            // the family name.
            DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.vindArceerPatroon(BcbGeometrie, vindArceerPatronen, revitClasse, FamilyNaam);
            if (progress != null)
            {
                progress.ZetVoortgang(60, "toevoegen Flip Controls");
            }
            VoegFlipControlsToe(bbox, doc);
            if (progress != null)
            {
                progress.ZetVoortgang(70, "koppelen Family Parameters");
            }

            KoppelFamilyParameters(doc, true, false);
            if (progress != null)
            {
                progress.ZetVoortgang(90, "Family inladen");
            }

            try
            {
                // Only the commit is guarded. A failure shows the exception dialog, rolls back,
                // disposes the transaction and returns null; exceptions from the earlier steps are
                // not caught in this method.
                stat = transaction.Commit();
            }
            catch (Exception ex)
            {
                GeefExceptionDialoog(ex);
                stat = transaction.RollBack();
                transaction.Dispose();
                return (null);
            }
            // After a successful commit, the FamilySymbol produced by
            // SaveFamilyEnLaadFamilyInstance for the saved family becomes the result.
            return (SaveFamilyEnLaadFamilyInstance(doc, true));
        }

        // van initcomponent...
        private eSOLRADEXAanroep m_SOLRADEXAanroepType = eSOLRADEXAanroep.SOLRADEXLijnvormig;
        /// <summary>
        /// Starts true. The FamilyParametersReadOnly setter pushes any new value on to the
        /// properties and the message.
        /// </summary>
        private bool m_FamilyParametersReadOnly = true;
        /// <summary>
        /// Line-based placement defaults to WallSweep, and the list of candidate line-based types
        /// starts empty.
        /// </summary>
        private List<RevitSystemFamiliesTypes> m_familytypesLijnVormig = new List<RevitSystemFamiliesTypes>();
        public RevitSystemFamiliesTypes plaatsLijnVormigfamilytype { get { return (m_plaatsLijnVormigfamilytype); } }
        private RevitSystemFamiliesTypes m_plaatsLijnVormigfamilytype = RevitSystemFamiliesTypes.WallSweep;
        public List<RevitSystemFamiliesTypes> familytypesLijnVormig { get { return (m_familytypesLijnVormig); } }
        private bool m_ToonDialoogVariantPlaatsingen = true; public bool ToonDialoogVariantPlaatsingen { get { return (m_ToonDialoogVariantPlaatsingen); } set { m_ToonDialoogVariantPlaatsingen = value; } }
        /// <summary>dit resultaat heb je niet alleen nodig voor SOLRADEX aanroep...</summary> 
        public Autodesk.Revit.UI.Result DialoogVariantPlaatsingenResult { get { return (m_DialoogVariantPlaatsingenResult); } set { m_DialoogVariantPlaatsingenResult = value; } }
        /// <summary>
        /// Cancelled is the starting value, so reading DialoogVariantPlaatsingenResult before
        /// anything stores a result yields Cancelled.
        /// </summary>
        private Autodesk.Revit.UI.Result m_DialoogVariantPlaatsingenResult = Autodesk.Revit.UI.Result.Cancelled;
        /// <summary>
        /// The profile detail level defaults to Medium, and the ProfielNaarProject property below
        /// only reads it.
        /// </summary>
        private DetailNiveau m_ProfielNaarProject = DetailNiveau.Medium;
        public DetailNiveau ProfielNaarProject { get { return (m_ProfielNaarProject); } }
        public bool DialoogVariantPlaatsingenUitsluiten { get { return (m_DialoogVariantPlaatsingenUitsluiten); } set { m_DialoogVariantPlaatsingenUitsluiten = value; } }
        public bool MaakAlleenProfielFamily { get { return (m_MaakAlleenProfielFamily); } set { m_MaakAlleenProfielFamily = value; } }
        public string NaamProfielFamily { get { return (m_NaamProfielFamily); } set { m_NaamProfielFamily = value; } }
        private string m_NaamProfielFamily = string.Empty;
        private bool m_HernoemType = true;
        private bool m_familytypeparameterszetten = true;
        private string m_GekozenKozijnmerk = string.Empty;
        private string mOpgeslagenFamilyPad = string.Empty;
        private Converteer3dModelRevit mIModel3DInterface = new Converteer3dModelRevit();
        private string m_FamilyTypeName = string.Empty;

        /// <summary>
        /// Nothing is stored here: the value reads through to SjabloonEnFunctieData and follows
        /// whatever that object holds.
        /// </summary>
        public string FamilySjabloonNaam { get { return (SjabloonEnFunctieData.FamilySjabloonNaam); } }
        public Document ProjectDocument { get { return (mProjectDocument); } set { mProjectDocument = value; } }
        public Document ParentFamilyDocument { get { return (mParentFamilyDocument); } set { mParentFamilyDocument = value; } }
        public string OpgeslagenFamilyPad { get { return (mOpgeslagenFamilyPad); } }
        public bool SOLRADEXAanroep { get { return (m_SOLRADEXAanroep); } set { m_SOLRADEXAanroep = value; } }
        public eSOLRADEXAanroep SOLRADEXAanroepType { get { return (m_SOLRADEXAanroepType); } set { m_SOLRADEXAanroepType = value; } }
        /// <summary>
        /// het gekozen kozijnmerk, anders uit de eigenschappen of de omschrijving
        /// </summary>
        public string Kozijnmerk
        {
            // Resolves the frame mark in priority order: a mark already chosen, then the
            // 'kozijnmerk' property of the message, then the description. Example: with no chosen
            // mark and a property 'K12', the result is 'K12'. With a property ending in 'CADCode',
            // the description is returned and also cached as the chosen mark, so later reads
            // return at the first test.
            get
            {
                // The description is the fallback; it is empty when there is no message.
                string merk = Omschrijving;
                if (!string.IsNullOrEmpty(m_GekozenKozijnmerk))
                {
                    merk = m_GekozenKozijnmerk;
                    return (merk);
                }
                if (Bericht != null)
                {
                    // geefEigenschapUitBCB must not return null here, since EndsWith is called on
                    // its result.
                    string merkUitBCB = geefEigenschapUitBCB("kozijnmerk");
                    // A mark ending in the KozijnVolgensCAD text is not used. The description
                    // takes its place and is stored in m_GekozenKozijnmerk.
                    if (!merkUitBCB.EndsWith(KozijnVolgensCAD))
                    {
                        merk = merkUitBCB;
                    }
                    else
                    {
                        m_GekozenKozijnmerk = merk;
                    }
                }
                else if (merk.Contains("-"))
                {
                    merk = FamilyOmschrijvingMerkType.Omschrijving;
                }
                return (merk);
            }
        }
        /// <summary>
        /// The fixed suffix tested by Kozijnmerk; the request text below ends in the same suffix.
        /// </summary>
        public static string KozijnVolgensCAD { get { return ("CADCode"); } }
        public static string ToonKozijnoverzichtVerzoek { get { return ("Toonkozijnoverzicht in Revit CADCode"); } }
        public string Omschrijving
        {
            get
            {
                // Without a message the description is empty rather than null, so string methods
                // can be called on the result.
                if (Bericht == null) { return (string.Empty); }
                return (Bericht.Omschrijving);
            }
        }
        public Converteer3dModelRevit IModelleer { get { return (mIModel3DInterface); } }
        public int sfbCodeAsInt()
        {
            // Any code that int.TryParse rejects, including null, empty or '21.1', gives 0; '31'
            // gives 31.
            int code = 0;
            int.TryParse(NlSfbCode, out code);
            return (code);
        }
        public static bool KozijnTypeParametersVerwerkt { get { return (m_KozijnTypeParametersVerwerkt); } set { m_KozijnTypeParametersVerwerkt = value; } }
        /// <summary>
        /// Property IsEenKozijn is wat merk betreft vaag gedefinieerd
        /// </summary>
        public bool IsEenKozijn
        {
            get
            {
                // The category test takes precedence: a Windows or Doors message with NL-SfB code
                // '31', or any object with code '32', is a frame whatever was set, and the stored
                // flag is only the fallback. Example: Doors with '31' gives true even after the
                // flag was set false; Walls with '31' returns the stored flag.
                if ((Bericht != null && ((Bericht.RevitCategory == "Windows" || Bericht.RevitCategory == "Doors") && this.NlSfbCode == "31")) || this.NlSfbCode == "32")
                {
                    return (true);
                }
                else
                {
                    return (mIsDitEenKozijn);
                }
            }
            set { mIsDitEenKozijn = value; }
        }
        public bool IsKozijnModuleKozijn { get { return (m_IsKozijnModuleKozijn); } set { m_IsKozijnModuleKozijn = value; } }
        public bool FamilyParametersReadOnly
        {
            get { return (m_FamilyParametersReadOnly); }
            set
            {
                // The field is set first so the two pushes below use the new value. The setter
                // needs non-null BCBEigenschappen and Bericht.
                m_FamilyParametersReadOnly = value;
                BCBEigenschappen.ZetEigenschappenReadOnly(m_FamilyParametersReadOnly);
                Bericht.FamilyParametersReadOnly = m_FamilyParametersReadOnly;
            }
        }
        public string BCBClassName
        {
            get { return (mBcbClassName); }
            set
            {
                // Null assignments are ignored, so the class name keeps its last non-null value or
                // stays empty.
                if (value != null)
                {
                    mBcbClassName = value;
                }
            }
        }
        public bool LoggingVoorWoonConnect { get; set; }
        public ZenneZo.DhBCBclassNaarRevit.DhRevitObjectTypering doelCategory { get; set; }
        public Autodesk.Revit.DB.Transaction transaction { get; set; }
        public Autodesk.Revit.DB.TransactionStatus stat { get { return (m_stat); } set { m_stat = value; } }
        public RfaBronType RfaBron { get { return (m_RfaBron); } private set { m_RfaBron = value; } }
        public bool GebruikRftGeometry { get { return (m_GebruikRftGeometry); } private set { m_GebruikRftGeometry = value; } }
        public bool GebruikRfaBasis { get { return (m_GebruikRfaBasis); } private set { m_GebruikRfaBasis = value; } }
        public bool GebruikAutodeskRfa
        {
            get
            {
                // Recomputed on every read and also written to the field. It is true only with a
                // message, a non-empty RFA file name and RfaBron set to Autodesk; any exception
                // during the check yields false.
                m_GebruikAutodeskRfa = false;
                try
                {
                    if (Bericht != null)
                    {
                        m_GebruikAutodeskRfa = !string.IsNullOrEmpty(Bericht.RfaBestandsnaam) && RfaBron == RfaBronType.Autodesk;
                    }
                }
                catch (Exception xc)
                {
                    string exstr = xc.Message;
                }
                return (m_GebruikAutodeskRfa);
            }
        }
        public bool GebruikBCBRfaUitStorage
        {
            get
            {
                m_GebruikBCBRfaUitStorage = false;
                try
                {
                    if (Bericht != null)
                    {
                        // Same test as GebruikAutodeskRfa but with Storage as the required source.
                        // Because RfaBron holds one value, the two flags cannot both be true.
                        m_GebruikBCBRfaUitStorage = !string.IsNullOrEmpty(Bericht.RfaBestandsnaam) && RfaBron == RfaBronType.Storage;
                    }
                }
                catch (Exception xc)
                {
                    string exstr = xc.Message;
                }
                return (m_GebruikBCBRfaUitStorage);
            }
        }
        public bool GebruikTypeCatalog
        {
            get
            {
                m_GebruikTypeCatalog = false;
                try
                {
                    // True once type-catalog content has been stored, false for null or empty
                    // content.
                    m_GebruikTypeCatalog = !string.IsNullOrEmpty(m_RevitTypeCatalogContent);
                }
                catch (Exception xc)
                {
                    string exstr = xc.Message;
                }
                return (m_GebruikTypeCatalog);
            }
        }
        public bool GebruikRevitProject { get { return (m_GebruikRevitProject); } private set { m_GebruikRevitProject = value; } }
        public bool BronIsNativeRfa { get { return (m_BronIsNativeRfa); } private set { m_BronIsNativeRfa = value; } }
        public bool RevitBronBestaat { get { return (m_RevitBronBestaat); } private set { m_RevitBronBestaat = value; } }

        private string m_FamilyTypeNaamUitOpbouw = string.Empty;
        private string m_CurrentInputString = string.Empty;
        private List<string> m_MaakTypeParameter = new List<string>();
        private List<string> m_MaakInstanceParameter = new List<string>();
        string m_ifcclass = string.Empty;
        string m_ifcclasscorrect = string.Empty;
        string m_ifcomschrijving = string.Empty;
        string m_ifcpredefinedtype = string.Empty;
        private string mBcbClassName = string.Empty;
        private int m_ToestemmingInstantieNaarTypeParameter = -1;
        Guid stijlObjectId = Guid.Empty;
        private double m_schildikte = 100;
        DhGeometrie.DhGeObjectId materiaalId = new DhGeometrie.DhGeObjectId();

        private List<MateriaalBCB> m_ElementMaterialen = new List<MateriaalBCB>();
        private bool m_CreateSystemFamilyForceer = true;
        private string m_RfaBronFileName = string.Empty;
        private List<string> m_LijstFamParameters = new List<string>();
        private string m_GeefPathDataLibraryLocations = string.Empty;
        /// <summary>
        /// m_ ...SharedParameterToevoegenToegestaan is een verborgen onderdeel, als de omschrijving is aangepast kun je sharedparameters niet toevoegen
        /// op geen enkele wijze, en moet je het sharedparametervraag overslaan
        /// </summary>
        bool m_SharedParameterToevoegenToegestaan = true;

        raatligger eigraatligger = new raatligger();

        #region privprops
        private string m_Wuid = string.Empty;
        private string m_FamilyNaam = string.Empty;
        private string m_FamilyTypeNaam = string.Empty;
        private string m_FamilyTypeNaamBasis = string.Empty;
        private string m_FileName = string.Empty;
        private string mCategoryName = string.Empty;
        private string mSubCategoryName = string.Empty;
        /// <summary>
        /// alleen met family naam in revit match
        /// </summary>
        private string m_FamilyTypeUitNativeRvt = string.Empty;
        private BCBConvertLoadOptions mLoadOptions = new BCBConvertLoadOptions();
        private DhRevitDBBCommon.Family.DhRvTemplateFunctionData m_SjabloonEnFunctieData = new DhRevitDBBCommon.Family.DhRvTemplateFunctionData();

        #endregion

        private DetailNiveau m_DetailNiveau = DetailNiveau.All;

        #region defaultLoadOptions
        private defaultConvertLoadOptions myLoadOptions = new defaultConvertLoadOptions();
        /// <summary>
        /// Material properties are keyed by Guid and family properties by string; both dictionaries
        /// start empty with each new instance.
        /// </summary>
        private Dictionary<Guid, DhRevitDBBCommon.Materialen.DhRvGrondstofEigenschappen> m_BCBGrondstoffenEigenschappen = new Dictionary<Guid, DhRevitDBBCommon.Materialen.DhRvGrondstofEigenschappen>();
        private Dictionary<string, DhRevitDBBCommon.Family.DhRvFamEigenschappen> m_BCBFamilyEigenschappen = new Dictionary<string, DhRevitDBBCommon.Family.DhRvFamEigenschappen>();
        #endregion
    }
}
