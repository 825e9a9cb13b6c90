/*
 * Defines the abstract base for frame infill parts, carrying a generated identity and a name, and
 * writing both to XML. Subclasses must override SponningNaam, SponningType and GeefPasvorm,
 * because the base versions throw. Find uses GeefPasvorm to pick the closest match for an infill
 * from a list of candidates. draaiKenmerk reads the words of a name and maps them to a
 * turning-direction value, for use when the name carries no orientation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using LorsaLin;
using DhGeometrieBewerkingen;

namespace TelroRix
{

    #region DhKozijnVulling

    //------------------------------------------------------------------------------------------
    //  class : DhKozijnVulling
    [DebuggerDisplay("{Naam}")]
    public abstract class DhKozijnVulling
    {

        // klasse gegevens
        private const string mKlasseNaam = "TelroRix.DhKozijnVulling";
        /// <summary>
        /// Version number that XmlWrite stores on the element, next to the class name used as the
        /// element name.
        /// </summary>
        private const Int32 mKlasseVersie = 1;

        /// <summary>
        /// Each instance gets a new Guid when it is constructed, and no member here can change it
        /// afterwards.
        /// </summary>
        private Guid mObjectId = Guid.NewGuid();
        private string mNaam = string.Empty;

        public DhKozijnVulling()
        { }

        //*************************************************************************************

        #region virtuele eigenschappen (declaratie)

        internal virtual bool KanVerdelen //
        { get { return false; } }

        #endregion virtuele eigenschappen (declaratie)

        #region interface

        /// <summary>
        /// Starts as an empty string, and only this class or a subclass can set it.
        /// </summary>
        public string Naam //
        {
            get { return mNaam; }
            protected set { mNaam = value; }
        }

        public Guid ObjectId //
        { get { return mObjectId; } }

        /// <summary>
        /// The base version always throws, so any subclass whose rebate name is read must override
        /// this.
        /// </summary>
        public virtual string SponningNaam
        {
            get { throw new DhKozijnException("Sponning naam niet geimplementeerd."); }
        }

        public virtual DhKozijnVullingSponningTypeEnum SponningType
        {
            get { throw new DhKozijnException("Sponningtype niet geimplementeerd."); }
        }

        /// <summary>
        /// The base version always throws, and Find calls it on the given infill and on each
        /// candidate, so every type passed to Find must override it.
        /// </summary>
        public virtual DhKozijnPasvorm GeefPasvorm(double toepassingOrientatie)
        {
            throw new DhKozijnException("Geefpasvorm niet geimplementeerd");
        }

        /// <summary>
        /// The base answer is "no default": it returns false and sets both out values to null, so
        /// callers should check the result before using them.
        /// </summary>
        public virtual bool GeefDefaultProfielSet(out DhKozijnProfielSet voorkeur, out List<DhKozijnProfielSet> varianten)
        {
            voorkeur = null;
            varianten = null;
            return false;
        }
        #endregion interface

        #region serialisatie

        /// <summary>
        /// Writes a child element of ParentNode, named after the class, holding the version,
        /// ObjectId and Naam, and it is virtual so subclasses can add their own data.
        /// </summary>
        internal virtual void XmlWrite(XmlNode ParentNode)
        {
            XmlElement ThisNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(ThisNode, mKlasseVersie);
            DhXml.XmlWriteAttribute(ThisNode, "ObjectId", ObjectId);
            DhXml.XmlWriteAttribute(ThisNode, "Naam", Naam);
        }

        #endregion serialisatie

        /// <summary>
        /// Zoek een vullingsvariant uit een lijst van mogelijkheden naar een gelijke of vergelijkbare vulling.
        /// </summary>
        /// <param name="vulling">vulling waarvoor er een vergelijkbare gezocht wordt</param>
        /// <param name="mogelijkheden">lijst met mogelijke vergelijkbare vullingen</param>
        /// <returns>gevonden gelijke of vergelijkbare vulling</returns>
        public static DhKozijnVulling Find(DhKozijnVulling vulling, List<DhKozijnVulling> mogelijkheden)
        {
            // A null infill, a null list or an empty list all give null, with no exception.
            if (vulling == null || mogelijkheden == null || mogelijkheden.Count == 0)
                return null;
            // Compares only with the runtime type of the first candidate, and a different type
            // there returns null without searching.
            if (vulling.GetType() != mogelijkheden[0].GetType())
                return null;

            // Three passes run from the strictest to the loosest comparison (unique, base, kind),
            // and within each pass the first match in list order wins.
            DhKozijnVulling nieuwe = null;
            // Both sides are compared at the application angle for the Links orientation, so a
            // candidate and the infill are judged in the same orientation.
            double hoek = DhKozijnGeometrieHelper.GeefToepassingHoek(DhKozijnOrientatieEnum.Links);

            //uniek gelijk
            nieuwe = mogelijkheden.Find(c => c.GeefPasvorm(hoek).EqualsUniek(vulling.GeefPasvorm(hoek)));

            //basis gelijk
            if (nieuwe == null)
                nieuwe = mogelijkheden.Find(c => c.GeefPasvorm(hoek).EqualsBasis(vulling.GeefPasvorm(hoek)));

            //soorttype gelijk
            if (nieuwe == null)
                nieuwe = mogelijkheden.Find(c => c.GeefPasvorm(hoek).EqualsSoortType(vulling.GeefPasvorm(hoek)));

            // Stays null when none of the three passes found a match.
            return nieuwe;
        }

        /// <summary>
        /// geef richtingenum op basis van kenmerken in naam van de telg, kan gebruikt worden voor de rendering als naam
        /// geen oriëntatie bevat
        /// </summary>
        public static DhKozijnVullingDraaiRichtingEnum draaiKenmerk(string naam)
        {
            // A null name would throw here, and Split on a single space turns repeated spaces into
            // empty tokens that match no keyword.
            naam = naam.ToLower();
            string[] kenmerken = naam.Split(' ');

            // Every flag is set by an exact match on a whole word, so word order and repeated
            // words do not change the result.
            bool binnen = false;
            bool buiten = false;
            bool links = false;
            bool rechts = false;
            bool uitzet = false;
            bool val = false;
            bool zak = false;
            bool stolp = false;
            bool schuif = false;
            bool raam = false;
            bool deur = false;
            bool verticaal = false;

            for (int k = 0; k < kenmerken.Length; k++)
            {
                // Both "linksdraaiend" and "links" set links, and "rechtsdraaiend" and "rechts"
                // set rechts in the same way.
                string kenmerk = kenmerken[k].Trim().ToLower();
                if (kenmerk == "binnen")
                {
                    binnen = true;
                }
                else if (kenmerk == "buiten")
                {
                    buiten = true;
                }
                else if (kenmerk == "linksdraaiend")
                {
                    links = true;
                }
                else if (kenmerk == "rechtsdraaiend")
                {
                    rechts = true;
                }
                else if (kenmerk == "links")
                {
                    links = true;
                }
                else if (kenmerk == "rechts")
                {
                    rechts = true;
                }
                else if (kenmerk == "uitzet")
                {
                    uitzet = true;
                }
                else if (kenmerk == "val")
                {
                    val = true;
                }
                else if (kenmerk == "zak")
                {
                    zak = true;
                }
                else if (kenmerk == "stolp")
                {
                    stolp = true;
                }
                else if (kenmerk == "schuif")
                {
                    schuif = true;
                }
                else if (kenmerk == "raam")
                {
                    raam = true;
                }
                else if (kenmerk == "deur")
                {
                    deur = true;
                }
                else if (kenmerk == "verticaal")
                {
                    verticaal = true;
                }
            }

            //default naar links draaiend voor een deur of raam
            if (deur && !links && !rechts)
            {
                // A door with no side defaults to left, so "deur binnen" returns DraaiBinnenLinks.
                links = true;
            }
            else if (raam && !links && !rechts && !val && !zak && !uitzet
                && !verticaal)
            {
                // A window defaults to left only when no val, zak, uitzet or verticaal word is
                // present, so "raam val binnen" stays sideless and returns DraaiBinnenVal.
                links = true;
            }

            // The checks run in a fixed order of priority: val, then schuif with verticaal, then
            // zak, uitzet, binnen and finally buiten. Example: "binnen zak val" returns a val
            // value, even though binnen and zak are also set.
            if (val)
            {
                if (rechts)
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
                }
                else if (links)
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
                }
                else
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal;
                }
            }
            else if (schuif && verticaal)
            {
                // Needs both schuif and verticaal, and a name with schuif alone falls through to
                // the binnen and buiten branches.
                return DhKozijnVullingDraaiRichtingEnum.SchuifVerticaal;
            }
            else if (zak)
            {
                // Takes priority over uitzet, and it ignores any side word.
                return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak;
            }
            else if (uitzet)
            {
                if (rechts)
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet;
                }
                else if (links)
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet;
                }
                else
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet;
                }
            }
            else if (binnen)
            {
                // Rechts is checked before links, so a name that has both words is treated as
                // right.
                if (rechts)
                {
                    if (schuif)
                    {
                        return DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts;
                    }
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                }
                else if (links)
                {
                    if (schuif)
                    {
                        return DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks;
                    }
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                }
                else if (stolp)
                {
                    // Reached only when no side was set, and since the door and window defaults
                    // set links, "deur binnen stolp" gives DraaiBinnenLinks instead.
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenStolp;
                }
                else
                {
                    // Inside without a side or stolp means a fixed infill, for example the name
                    // "binnen".
                    return DhKozijnVullingDraaiRichtingEnum.VastBinnen;
                }
            }
            else if (buiten)
            {
                if (rechts)
                {
                    if (schuif)
                    {
                        return DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts;
                    }
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                }
                else if (links)
                {
                    if (schuif)
                    {
                        return DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks;
                    }
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                }
                else if (stolp)
                {
                    return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenStolp;
                }
                else
                {
                    return DhKozijnVullingDraaiRichtingEnum.VastBuiten;
                }
            }
            else
            {
                // Returned when no val, zak, uitzet, binnen or buiten word and no
                // schuif-with-verticaal pair is found, so "deur" alone gives this even though
                // links was set.
                return DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
            }
        }
    }

    #endregion DhKozijnVulling
}
