/*
 * Represents one building-part search hit and, through its subclass, a manufacturer hit. It builds
 * the link, the search name and the display values a result list needs from the catalogue data
 * held in DO and EBO. A hit is filled through its setters or copied from another hit; the copy
 * constructor hands the shared image and name fields to the base copy and copies the rest itself.
 * Instantie is built lazily from DO on first read and cached until ResetInstantie clears it.
 * IsGelijkAan rebuilds a name from an instance's sub-objects and compares it with WegSchrijfNaam
 * to tell whether that instance belongs to this hit.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TelteNor.Helpers;
using CYMELIA;
using DorviNo;
using DhObject;


namespace TelteNor.Models
{
    public class ZoekResultaatBouwdeel : ZoekResultaatItem
    {
        /// <summary>
        /// Cached instance, filled by the second constructor or lazily by Instantie, and cleared by
        /// ResetInstantie.
        /// </summary>
        private DhInstantie mInstantie;

        /// <summary>
        /// Starts with an empty subtitle and no images or image paths; the base constructor has
        /// already set AantalVarianten and Bedrijf to empty.
        /// </summary>
        public ZoekResultaatBouwdeel()
        {
            Subtitel = "";
            Thumbnail3D = ThumbnailProduct = BedrijfsLogo = null;
            Thumbnail3DPad = ThumbnailProductPad = BedrijfsLogoPadVirtueel = null;
            Vergelijken = false;
        }

        /// <summary>
        /// Wraps an existing instance, so Instantie returns it without building one; every other
        /// property keeps its default, which leaves Subtitel, DO and EBO null.
        /// </summary>
        public ZoekResultaatBouwdeel(DhInstantie instantie)
        {
            mInstantie = instantie;
        }

        /// <summary>
        /// The base copy handles names and image data; mInstantie is not copied, so the copy
        /// rebuilds its instance from the shared DO when it is first asked for.
        /// </summary>
        public ZoekResultaatBouwdeel(ZoekResultaatBouwdeel bron)
            : base(bron)
        {
            this.Vergelijken = bron.Vergelijken;
            this.Subtitel = bron.Subtitel;
            this.VolledigeNaam = bron.VolledigeNaam;
            this.WegSchrijfNaam = bron.WegSchrijfNaam;
            this.DO = bron.DO;
            this.EBO = bron.EBO;
        }

        public override string Opdracht
        {
            get { return "bouwdeel"; }
        }

        public override bool ToonVergelijken
        {
            get { return true; }
        }

        public override string HRef
        {
            get
            {
                // Example: WegSchrijfNaam "deur_kozijn" gives "/?bouwdeel=deur|kozijn"; with an
                // empty WegSchrijfNaam an error is logged and the link ends in "=".
                return "/?" + Opdracht + "=" + ZoekbareNaam;
            }
        }

        public override string HRefOffline
        {
            get { return HRef; }
        }

        public virtual string HtmlClass
        {
            get { return ""; }
        }

        public string Id
        {
            get { return WegSchrijfNaam; }
        }

        public string ZoekbareNaam
        {
            get 
            {
                // Prevents [ArgumentException: Empty path name is not legal.]
                if (string.IsNullOrWhiteSpace(WegSchrijfNaam))
                {
                    DhDbLog.LogError("BCBPLAAT_ZOEKRESULTAATBD_ZOEKBARENAAM", DhDbLogSeverity.Hoog, "Wegschrijfnaam is leeg");
                    return string.Empty;
                }

                // Underscores become the '|' separator used by search terms and every '+' is
                // removed, e.g. "deur_kozijn+" becomes "deur|kozijn".
                return WegSchrijfNaam.Replace('_', '|').Replace("+", string.Empty);
            }
        }

        public CYMELIA.EBOVerzInfo.EBOInfo DO
        {
            get;
            set;
        }

        public CYMELIA.EBOVerzInfo EBO
        {
            get;
            set;
        }

        public bool Vergelijken
        {
            get;
            set;
        }

        public DhInstantie Instantie
        {
            get
            {
                // If MaakInstantie throws, the exception is swallowed and the field stays null, so
                // the next read tries again.
                if (mInstantie == null)
                {
                    try
                    {
                        mInstantie = CYMELIA.InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, DO);
                    }
                    catch (Exception)
                    {
                    }
                }
                return mInstantie;
            }
        }

        public void ResetInstantie()
        {
            mInstantie = null;
        }

        public string Fabrikant
        {
            get
            {
                try
                {
                    // Returns the company name from the EBO data; a missing EBO or BedrInfo, or
                    // any exception while reading them, yields an empty string.
                    if (EBO != null && EBO.BedrInfo != null)
                    {
                        return EBO.BedrInfo.Naam;
                    }
                }
                catch (Exception)
                {
                }
                return "";
            }
        }

        public string SEOFabrikant
        {
            get
            {
                try
                {
                    // The slug comes from the company name when company data exists; otherwise,
                    // and after any exception, it comes from the result's own Naam.
                    if (EBO != null && EBO.BedrInfo != null)
                    {
                        return PadenHelper.SEOfolder(Fabrikant);
                    }
                    return PadenHelper.SEOfolder(Naam);
                }
                catch (Exception)
                {
                }
                return PadenHelper.SEOfolder(Naam);
            }
        }

        public string WegSchrijfNaam
        {
            get;
            set;
        }

        public int Populariteit
        {
            // 0 when no DO is set.
            get { return DO == null ? 0 : DO.Populariteit; }
        }

        private static string RemoveAccent(string txt)
        {
            // Encodes with the code page named "Cyrillic" and reads the bytes back as ASCII, so
            // any byte outside ASCII does not keep its original character; Slugify then strips
            // whatever its regex does not allow.
            byte[] bytes = Encoding.GetEncoding("Cyrillic").GetBytes(txt);
            return Encoding.ASCII.GetString(bytes);
        }

        private static string Slugify(string phrase)
        {
            string str = RemoveAccent(phrase).ToLower();

            // Only lower-case letters, digits, whitespace and hyphens survive; the lower-casing
            // above must come first or capitals would be stripped here.
            str = Regex.Replace(str, @"[^a-z0-9\s-]", ""); // invalid chars           
            str = Regex.Replace(str, @"\s+", " ").Trim(); // convert multiple spaces into one space 

            return str;
        }

        public bool IsGelijkAan(DhInstantie inst)
        {
            string combiNaam = "";
            // Each sub-object's text is slugified and joined with '_', then characters invalid in
            // file names are removed; e.g. parts "Deur" and "Kozijn  Hout" give "deur_kozijn
            // hout".
            foreach (var child in inst.GeefDeelObjecten())
            {
                combiNaam = combiNaam + Slugify(child.ToString()).Trim() + "_";
            }

            combiNaam = combiNaam.TrimEnd('_');

            combiNaam = System.IO.Path.GetInvalidFileNameChars().Aggregate(combiNaam, (current, c) => current.Replace(c.ToString(), string.Empty));

            // Case-sensitive, culture-aware comparison with the stored WegSchrijfNaam; zero means
            // the two names match.
            if (string.Compare(combiNaam, WegSchrijfNaam) == 0)
            {
                return true;
            }

            return false;
        }

        public string Subtitel
        {
            get;
            set;
        }
    }

    //===========================================
    // Bedrijf
    //===========================================
    public class ZoekResultaatFabrikant : ZoekResultaatBouwdeel
    {
        /// <summary>
        /// Same empty start state as the building-part default constructor.
        /// </summary>
        public ZoekResultaatFabrikant()
        {
            Subtitel = "";
            Thumbnail3D = ThumbnailProduct = BedrijfsLogo = null;
            Thumbnail3DPad = ThumbnailProductPad = BedrijfsLogoPadVirtueel = null;
            Vergelijken = false;
        }

        public ZoekResultaatFabrikant(ZoekResultaatBouwdeel bron)
            : base(bron)
        {
            this.Vergelijken = bron.Vergelijken;
            this.Subtitel = bron.Subtitel;
            this.VolledigeNaam = bron.VolledigeNaam;
            this.WegSchrijfNaam = bron.WegSchrijfNaam;
            this.DO = bron.DO;
            this.EBO = bron.EBO;
        }

        public override string Opdracht
        {
            get { return "bedrijf"; }
        }

        public override bool ToonVergelijken
        {
            get { return false; }
        }

        public override string HRef
        {
            // Links to a company page by slug, "/bedrijf/" followed by SEOFabrikant, instead of
            // the query-string form the base class uses.
            get { return "/" + Opdracht + "/" + SEOFabrikant; }
        }
        /// <summary>
        /// The getter puts a label in front while the setter stores the raw value, so assigning a
        /// value read from this property stores the label twice.
        /// </summary>
        public override string VolledigeNaam
        {
            get { return "Leverancier informatie: " + base.VolledigeNaam; }
            set { base.VolledigeNaam = value; }
        }

        public override string HtmlClass
        {
            // CSS classes for manufacturer tiles; the building-part base returns an empty string.
            get { return "productoverzichtTiles productoverzichtTilesFabrikant"; }
        }

    }
}
