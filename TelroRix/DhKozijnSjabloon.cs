/*
 * Builds an in-memory XML tree for frame templates through one cursor, mHuidige, under the root
 * mElement: voegToe opens a child and makes it current, zetWaarde and zetAttribuut fill it,
 * sluitAf climbs back, and vind, vindAlle or leesWaarde given a null element start from that
 * cursor. leesBestand streams a file or document into the tree and pulls names, hints, counts and
 * sizes from it. leesKozijn turns a frame segment into elements that schrijfBestand or
 * SchrijfString serialize. schrijfKozijn rebuilds a segment from the tree: BepaalAfmetingen
 * measures the cavity, geefRijenEnKolommen splits the grid and verwerkDeVlakken places one filling
 * per template plane.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using DhGeometrie;
using TorleVel;
using DhObject;
namespace TelroRix
{
    /// <summary>
    /// Reads a frame-design template from XML into an element tree, derives counts, sizes, grid
    /// rows, columns and fillings from it, and exports an existing frame segment back into the same
    /// XML shape.
    /// </summary>
    public class DhKozijnSjabloon
    {
        // Document
        private XmlDocument mDocument = null; // Bevat het Xml-document
        /// <summary>
        /// Used only when an element is named this and carries a "door" attribute; that attribute
        /// sets mGeschrevenDoor instead of being copied onto the element.
        /// </summary>
        private String mTopnivoNaam = "Merk"; // Verwacht wordt dat het document begint met <mTopnivoNaam> ... </mTopnivoNaam>
        /// <summary>
        /// Root of the element tree. It is created through mDocument but never appended to it, so
        /// its ParentNode stays null. sluitAf relies on that to stop at the root. Searches that
        /// must start at the top pass this field explicitly instead of relying on the cursor.
        /// </summary>
        private XmlElement mElement = null; // TopElement
        /// <summary>
        /// Cursor into the tree. voegToe moves it down into each new element and sluitAf moves it
        /// back up. Every helper that gets a null element falls back to it, so the element it
        /// points at decides where such searches and reads start.
        /// </summary>
        private XmlElement mHuidige = null; // huidig verwerkte element

        /// <summary>
        /// Set from the door attribute of the top element. Later code tests it with HasFlag(kBCB),
        /// which asks whether (value &amp; 3) == 3. Of the named values only kBCB passes: kALFA
        /// (1), kPragmA (2) and kSmart (6, giving 6 &amp; 3 = 2) do not, nor does kOnbekend (0).
        /// </summary>
        private enum GeschrevenDoor
        {
            kOnbekend = 0,
            kALFA = 1,
            kPragmA = 2,
            kBCB = 3,
            kSmart = 6
        }

        /// <summary>
        /// The values are distinct bits, so an origin can be a combination. For example
        /// kBCBBibliotheek | kProjectBibliotheek gives 5, and kGeen (0) means none.
        /// </summary>
        [FlagsAttribute]
        public enum BibliotheekOorsprong
        {
            kGeen = 0,
            kBCBBibliotheek = 1,
            kBuroBibliotheek = 2,
            kProjectBibliotheek = 4
        }

        /// <summary>
        /// A template whose top element carries no door attribute keeps this default. It is
        /// therefore read along the kBCB branches of GeefVlakDefinities and verwerkDeVlakken.
        /// </summary>
        private GeschrevenDoor mGeschrevenDoor = GeschrevenDoor.kBCB; // Standaard is een sjabloon geschreven door de BCB software

        /// <summary>
        /// Origin of the template, set and read by callers through the bibliotheek property. The
        /// reading and writing methods below do not consult it.
        /// </summary>
        private BibliotheekOorsprong mBibliotheek = BibliotheekOorsprong.kGeen;
        public BibliotheekOorsprong bibliotheek
        {
            get { return mBibliotheek; }
            set { mBibliotheek = value; }
        }

        /// <summary>
        /// Filled by leesBestand(XmlDocument) and again by BepaalAfmetingen from
        /// Geometrie/Desc/Serie. The BCBSerie attribute is preferred over the element text. After
        /// either read it is never null, since leesWaarde falls back to "".
        /// </summary>
        private String mProfielSerieHint = "";
        /// <summary>
        /// Receives the text of the Vastglas element directly under Geometrie when
        /// leesBestand(XmlDocument) runs. Otherwise it stays "".
        /// </summary>
        public String mGlasSerieHint = "";
        /// <summary>
        /// Set by BepaalAfmetingen to true only when Geometrie/Desc/GlasCS reads "Bi", ignoring
        /// case. It stays true when there is no GlasCS element.
        /// </summary>
        private Boolean mBinnenSponningHint = true; // default
        /// <summary>
        /// Index 0 holds the total, 1 the inside-glazed count, 2 the outside-glazed count; the same
        /// layout is used for panels, windows and doors.
        /// </summary>
        private Int32[] mAantalGlasvlakken = new Int32[3];
        /// <summary>
        /// Same three-slot layout as the glass counts: total, inside-glazed, outside-glazed.
        /// </summary>
        private Int32[] mAantalPanelen = new Int32[3];
        private Int32[] mAantalRamen = new Int32[3];
        private Int32[] mAantalDeuren = new Int32[3];
        /// <summary>
        /// Read from the Suskasten element, or raised once for every Suskast element that
        /// verwerkKozijnVlak writes. aantalRoosters and aantalSuskasten both return it.
        /// </summary>
        private Int32 mAantalSuskasten = 0;
        /// <summary>
        /// Counters rather than flags. verwerkKozijnVlak raises them for every transparent or
        /// opaque filling it writes, and the properties only test whether they are above zero. They
        /// are written back as plain integers under Aantallen.
        /// </summary>
        private Int32 mHeeftBeglazing = 0;
        private Int32 mHeeftPanelen = 0;
        /// <summary>
        /// -1 means "not read yet"; berekenZelfDeBreedteEnHoogte recomputes any value that is still
        /// zero or negative.
        /// </summary>
        private Double mBreedte = -1;
        private Double mHoogte = -1;

        /// <summary>
        /// The count properties expose fixed slots of the arrays. leesKozijn adds to these arrays
        /// without clearing them, so writing two segments through one instance gives their sums.
        /// </summary>
        public Int32 aantalGlasvlakken
        {
            get { return mAantalGlasvlakken[0]; }
        }
        public Int32 aantalBinnenBeglaasdeGlasvlakken
        {
            get { return mAantalGlasvlakken[1]; }
        }
        public Int32 aantalBuitenBeglaasdeGlasvlakken
        {
            get { return mAantalGlasvlakken[2]; }
        }
        public Int32 aantalPanelen
        {
            get { return mAantalPanelen[0]; }
        }
        public Int32 aantalBinnenBeglaasdePanelen
        {
            get { return mAantalPanelen[1]; }
        }
        public Int32 aantalBuitenBeglaasdePanelen
        {
            get { return mAantalPanelen[2]; }
        }
        public Int32 aantalRamen
        {
            get { return mAantalRamen[0]; }
        }
        public Int32 aantalBinnenDraaiendeRamen
        {
            get { return mAantalRamen[1]; }
        }
        public Int32 aantalBuitenDraaiendeRamen
        {
            get { return mAantalRamen[2]; }
        }
        public Int32 aantalDeuren
        {
            get { return mAantalDeuren[0]; }
        }
        public Int32 aantalRoosters
        {
            get { return mAantalSuskasten; }
        }
        public Int32 aantalBinnenDraaiendeDeuren
        {
            get { return mAantalDeuren[1]; }
        }
        public Int32 aantalBuitenDraaiendeDeuren
        {
            get { return mAantalDeuren[2]; }
        }
        public Boolean heeftBeglazing
        {
            get { return mHeeftBeglazing > 0; }
        }
        public Boolean heeftPanelen
        {
            get { return mHeeftPanelen > 0; }
        }
        public Int32 aantalSuskasten
        {
            get
            {
                return mAantalSuskasten;
            }
        }
        /// <summary>
        /// Stays -1 when neither a stored TotaleBreedte nor a measurable Spouw outline is found.
        /// Only leesBestand(XmlDocument) fills it; the file overload leaves it untouched.
        /// </summary>
        public Double totaleBreedte
        {
            get
            {
                return mBreedte;
            }
        }
        public Double totaleHoogte
        {
            get
            {
                return mHoogte;
            }
        }

        /// <summary>
        /// Bounding box of a set of points, plus the factor that maps template units onto real
        /// frame size.
        /// </summary>
        private class DhInterneClassAfmetingInformatie
        {
            /// <summary>
            /// Corners of the box. They are owned by this object and mutated in place by toevoegen,
            /// so they are never shared with the points that were added.
            /// </summary>
            private DhGePunt mLinksonder;
            private DhGePunt mRechtsboven;
            private Double mXSchaal;
            private Double mYSchaal;

            /// <summary>
            /// The getter returns the live corner object. A caller that keeps it will see later
            /// toevoegen calls move it.
            /// </summary>
            public DhGePunt linksonder
            {
                get
                {
                    return mLinksonder;
                }
                set
                {
                    // Copies the coordinates instead of storing the reference, so later min/max
                    // updates never change the caller's point.
                    mLinksonder.x = value.x;
                    mLinksonder.y = value.y;
                    mLinksonder.z = value.z;
                }
            }
            /// <summary>
            /// Mirrors linksonder: it copies the given coordinates into the owned point instead of
            /// storing the reference.
            /// </summary>
            public DhGePunt rechtsboven
            {
                get
                {
                    return mRechtsboven;
                }
                set
                {
                    mRechtsboven.x = value.x;
                    mRechtsboven.y = value.y;
                    mRechtsboven.z = value.z;
                }
            }
            public Double xSchaal
            {
                get
                {
                    return mXSchaal;
                }
                set
                {
                    // The setter takes the real width and stores real width / template width.
                    // Example: template 0..1000, real 1200 gives 1.2. The corners must be set
                    // first, and a zero-width box divides by zero.
                    mXSchaal = value / (rechtsboven.x - linksonder.x);
                }
            }
            public Double ySchaal
            {
                get
                {
                    return mYSchaal;
                }
                set
                {
                    // Same as xSchaal but for height; the corners must already be set.
                    mYSchaal = value / (rechtsboven.y - linksonder.y);
                }
            }
            public DhInterneClassAfmetingInformatie()
            {
                // Starting with left x greater than right x marks the box as empty, so toevoegen
                // knows the next point is the first.
                mLinksonder = new DhGePunt(1, 0, 0);
                mRechtsboven = new DhGePunt(-1, 0, 0);
                mXSchaal = 1;
                mYSchaal = 1;
            }
            /// <summary>
            /// Widens the box to contain punt. All box users read only x and y; z is copied by the
            /// corner setters on the first point but never compared.
            /// </summary>
            public void toevoegen(DhGePunt punt)
            {
                // Empty box: the first point sets both corners.
                if (linksonder.x > rechtsboven.x)
                {
                    //eerste waarde
                    linksonder = punt;
                    rechtsboven = punt;
                    return;
                }
                // Each axis grows on its own, so linksonder and rechtsboven need not be points
                // that were added.
                if (linksonder.x > punt.x)
                {
                    linksonder.x = punt.x;
                }
                if (linksonder.y > punt.y)
                {
                    linksonder.y = punt.y;
                }
                if (rechtsboven.x < punt.x)
                {
                    rechtsboven.x = punt.x;
                }
                if (rechtsboven.y < punt.y)
                {
                    rechtsboven.y = punt.y;
                }
            }
        }

        /// <summary>
        /// Cache for GeefVlakDefinities. Once it holds entries, later calls return these same
        /// entries, whatever row and column lists they pass.
        /// </summary>
        List<DhKozijnVlakVulling> mVullingBeschrijvingen = new List<DhKozijnVlakVulling>();
        /// <summary>
        /// One grid cell of the template, with its midpoint in template units, its row and column,
        /// and the filling found over it.
        /// </summary>
        public class DhKozijnVlakVulling
        {
            /// <summary>
            /// Cell midpoint in template units, computed from the running totals of the row and
            /// column sizes given to GeefVlakDefinities.
            /// </summary>
            public DhGePunt MidPoint { get; set; }
            public int Rij { get; set; }
            public int Kolom { get; set; }
            public VullingTypeDef VullingType { get; set; }
            /// <summary>
            /// Stays Guid.Empty until a template plane claims the cell. All cells claimed by one
            /// plane share the same value.
            /// </summary>
            public Guid guid { get; set; }
            /// <summary>
            /// Starts as NietVanToepassing and is overwritten only when a plane covers the cell's
            /// midpoint.
            /// </summary>
            public DhKozijnVullingDraaiRichtingEnum DraaiRichting { get; set; }

            public DhKozijnVlakVulling()
            {
                // -1 means not placed in the grid yet; kGeen means no template plane has claimed
                // this cell.
                Rij = Kolom = -1;
                VullingType = VullingTypeDef.kGeen;
                DraaiRichting = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
            }

            /// <summary>
            /// GeefVlakDefinities maps the plane types vast, Paneel and Rabatdeel all to kGlas, so
            /// panels are not told apart from glass here. kDubbelDeur is only chosen for a door
            /// whose Dubbel value contains "Ja".
            /// </summary>
            public enum VullingTypeDef
            {
                kGeen = 0,
                kGlas,
                kRaam,
                kDeur,
                kDubbelRaam,
                kDubbelDeur,
                kValUitzetRaam,
                kDraaiValRaam
            }
        }

        /// <summary>
        /// Bitmap held for callers. The reading and writing methods here do not touch it.
        /// </summary>
        public Bitmap Image
        {
            get { return mBitmap; }
            set { mBitmap = value; }
        }

        /// <summary>
        /// Set by leesBestand(XmlDocument) from the first Naam element found. It stays null when
        /// the template has none.
        /// </summary>
        public String Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        /// <summary>
        /// The numeric values double as indexes into the soortVlakken and soortVlakNamen arrays.
        /// Reordering them would pair the wrong element names with the sums.
        /// </summary>
        private enum VulType
        {
            kGlas = 0,
            kDraaideel = 1,
            kPaneel = 2
        }

        /// <summary>
        /// Backing field for Naam. It is "" rather than null after a read that found a Naam element
        /// without text.
        /// </summary>
        private String mNaam = null;
        private Bitmap mBitmap = null;

        /// <summary>
        /// Sjablonen worden opgeslagen als *.xml bestanden.
        /// Deze constructor laadt het opgegeven bestand in onder het gegeven naam.
        /// </summary>
        /// <param name="doc">Het Xml-document bevat de complete informatie over het sjabloon</param>
        /// <param name="schrijven">Indien het document bedoelt is om te schrijven dan moet doc leeg zijn (level==0)</param>
        public DhKozijnSjabloon(XmlDocument doc, bool schrijven = true)
        {
            // Every element built later is created by this document. With a null document voegToe
            // does nothing, so neither reading nor leesKozijn builds a tree and mElement stays
            // null.
            mDocument = doc;
            mElement = null;
            mHuidige = null;
            mGeschrevenDoor = GeschrevenDoor.kBCB;
            mTopnivoNaam = "Merk"; 
            mProfielSerieHint = "";
            mBinnenSponningHint = true;
            mAantalGlasvlakken = new Int32[3];
            mAantalPanelen = new Int32[3];
            mAantalRamen = new Int32[3];
            mAantalDeuren = new Int32[3];
            mAantalSuskasten = 0;
            mHeeftBeglazing = 0;
            mHeeftPanelen = 0;
            mBreedte = -1;
            mHoogte = -1;
        }

        /// <summary>
        /// Deze functie verwerkt een sjabloon zoals boven gemaakt is.
        /// </summary>
        /// <param name="invoer">Het Xml-document bevat de complete informatie over het sjabloon</param>
        public void leesBestand(XmlDocument invoer)
        {
            
            // A failure anywhere in the steps below, including inside the nested reader overload,
            // ends the whole method at the catch. Later steps such as the size calculation then
            // never run.
            try
            {
                // Builds mElement from the document first; every vind call below searches that
                // tree, not invoer itself.
                using (XmlReader xreader = new XmlNodeReader(invoer))
                {
                    leesBestand(xreader);
                }
                XmlElement element = null;
                // Searches the whole tree: a Naam directly under the root wins, otherwise the
                // first match found by descending into each child subtree in order.
                element = vind("Naam", mElement);
                if (element != null)
                {
                    // An empty or text-less Naam element gives "" here, not null.
                    leesWaarde(element, out mNaam);
                }

                // A null element makes vind start from mHuidige, which after reading is the node
                // left current by the last sluitAf.
                element = vind("Geometrie", null);
                // Geometrie holds the series description and default glass texts that leesKozijn
                // writes through schrijfMerkGegevensVoorALFA.
                if (element != null)
                {

                    XmlElement subelement = null;
                    // Verwerk de statische data

                    XmlElement desc = vind("Desc", element, false);
                    if (desc != null)
                    {
                        // Serie must be a direct child of Desc; deeper Serie elements are not
                        // looked at.
                        subelement = vind("Serie", desc, false);
                        if (subelement != null)
                        {
                            // The BCBSerie attribute wins; the element text is only read when the
                            // attribute is absent.
                            mProfielSerieHint = leesAttribuut(subelement, "BCBSerie");
                            if (mProfielSerieHint == null)
                            {
                                leesWaarde(subelement, out mProfielSerieHint);
                            }
                        }

                    }
                    // Only a Vastglas directly under Geometrie counts; its whole text is kept as
                    // the glass series hint.
                    XmlElement vastglas = vind("Vastglas", element, false);
                    if (vastglas != null)
                    {
                        leesWaarde(vastglas, out mGlasSerieHint);
                    }
                }

                // Aantallen is written by leesKozijn with each value as "total,inside,outside",
                // for example "3,2,1".
                element = vind("Aantallen", mElement);
                if (element != null)
                {
                    XmlElement subelement;
                    String waarde = "";

                    // Only direct children of Aantallen are read; nested elements with these names
                    // are ignored.
                    subelement = vind("Beglazing", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                        // An empty value splits into one empty string, so a text-less element
                        // stores 0 in slot 0 and leaves the other slots alone.
                        String[] nummers = waarde.Split(',');
                        // A list with more than three numbers overruns the three-slot array and
                        // throws; the catch below then ends the whole read silently.
                        for (int i = 0; i < nummers.Count(); i++)
                        {
                            // A number that does not parse leaves a 0 in that slot.
                            Int32.TryParse(nummers[i], out mAantalGlasvlakken[i]);
                        }
                    }

                    waarde = "";
                    subelement = vind("Panelen", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                        String[] nummers = waarde.Split(',');
                        for (int i = 0; i < nummers.Count(); i++)
                        {
                            Int32.TryParse(nummers[i], out mAantalPanelen[i]);
                        }
                    }

                    waarde = "";
                    subelement = vind("Ramen", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                        String[] nummers = waarde.Split(',');
                        for (int i = 0; i < nummers.Count(); i++)
                        {
                            Int32.TryParse(nummers[i], out mAantalRamen[i]);
                        }
                    }

                    waarde = "";
                    subelement = vind("Deuren", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                        String[] nummers = waarde.Split(',');
                        for (int i = 0; i < nummers.Count(); i++)
                        {
                            Int32.TryParse(nummers[i], out mAantalDeuren[i]);
                        }
                    }

                    waarde = "";
                    subelement = vind("Suskasten", element, false);
                    if (subelement != null)
                    {
                        // A value that is not an integer leaves the roster count at 0.
                        leesWaarde(subelement, out mAantalSuskasten);
                    }

                    // Read as an integer, so a written count such as 3 makes heeftBeglazing true.
                    subelement = vind("HeeftBeglazing", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out mHeeftBeglazing);
                    }

                    subelement = vind("HeeftPanelen", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out mHeeftPanelen);
                    }

                }


                // Runs after the stored counts are read, because it only recounts when those
                // counts are missing or do not add up.
                telZelfDeVlakken();


                //lees kozijnafmetingen.
                element = vind("KozijnAfmetingen", mElement);
                if (element != null)
                {
                    // Parsed with the invariant culture, so "1200.5" works. "1200,5" gives 0, and
                    // the measurement below then replaces it because 0 counts as missing.
                    XmlElement subelement = vind("TotaleBreedte", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out mBreedte);
                    }
                    subelement = vind("TotaleHoogte", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out mHoogte);
                    }
                }
                // Runs last so that stored TotaleBreedte and TotaleHoogte take precedence over
                // values measured from the profiles.
                berekenZelfDeBreedteEnHoogte();
            }
            catch (System.Exception ex)
            {
                // Any error stops reading here; fields already set keep their values and the rest
                // keep their defaults.
                var sErr = ex.Message;
            }
        }

        ///---------------------------------------------------------------------------------------
        /// <summary>
        /// Retourneert de XML-sjabloon definitie zoals die door jou werd ingstuurd
        /// </summary>
        /// <value></value>
        ///---------------------------------------------------------------------------------------
        public XmlDocument XmlDoc
        {
            get
            {
                return mDocument;
            }
        }

        ///---------------------------------------------------------------------------------------
        /// <summary>
        /// Retourneert de XML specifieke data (zonder header )
        /// </summary>
        /// <value></value>
        ///---------------------------------------------------------------------------------------
        public string XmlData
        {
            get
            {
                return mElement.InnerXml;
            }
        }

        ///---------------------------------------------------------------------------------------
        /// <summary>
        /// Retourneert de volledige XML
        /// </summary>
        /// <value></value>
        ///---------------------------------------------------------------------------------------
        public string XmlOuterData
        {
            get
            {
                return mElement.OuterXml;
            }
        }

        /// <summary>
        /// Deze functie verwerkt een sjabloon zoals boven gemaakt is.
        /// </summary>
        /// <param name="bestand">een bestandsnaam</param>
        public void leesBestand(String bestand)
        {
            // Like the document overload, this one parses the file into the tree first. Unlike it,
            // it then reads only the counts: Naam, hints, width and height stay as they were.
            List<String> Wachtrij = new List<String>();
            // Starting again from a filled tree drops the old elements so the new file is not
            // appended to them.
            if (mElement != null && mElement.HasChildNodes)
            {
                mElement = null;
                mHuidige = null;
            }

            try
            {
                // The argument is treated as a path or URI by XmlReader.Create. A missing file
                // throws and is swallowed by the catch below.
                using (XmlReader xreader = XmlReader.Create(bestand))
                {
                    leesBestand(xreader);
                }
                // No telZelfDeVlakken call follows on this path, so a file without Aantallen
                // leaves all counts at zero.
                XmlElement element = null;


                //lees aantallen
                element = vind("Aantallen", mElement);
                if (element != null)
                {
                    XmlElement subelement;
                    String waarde = "";
                    subelement = vind("Beglazing", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                    }
                    // Without a Beglazing element waarde stays "", which splits into one empty
                    // string; TryParse then writes 0 into slot 0.
                    String[] nummers = waarde.Split(',');
                    // Split always returns at least one entry, so slot 0 is always written.
                    // Numbers after the third are ignored here.
                    if (nummers.Length > 0)
                    {
                        Int32.TryParse(nummers[0], out mAantalGlasvlakken[0]);
                    }
                    if (nummers.Length > 1)
                    {
                        Int32.TryParse(nummers[1], out mAantalGlasvlakken[1]);
                    }
                    if (nummers.Length > 2)
                    {
                        Int32.TryParse(nummers[2], out mAantalGlasvlakken[2]);
                    }

                    waarde = "";
                    subelement = vind("Panelen", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                    }
                    nummers = waarde.Split(',');
                    if (nummers.Length > 0)
                    {
                        Int32.TryParse(nummers[0], out mAantalPanelen[0]);
                    }
                    if (nummers.Length > 1)
                    {
                        Int32.TryParse(nummers[1], out mAantalPanelen[1]);
                    }
                    if (nummers.Length > 2)
                    {
                        Int32.TryParse(nummers[2], out mAantalPanelen[2]);
                    }

                    waarde = "";
                    subelement = vind("Ramen", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                    }
                    nummers = waarde.Split(',');
                    if (nummers.Length > 0)
                    {
                        Int32.TryParse(nummers[0], out mAantalRamen[0]);
                    }
                    if (nummers.Length > 1)
                    {
                        Int32.TryParse(nummers[1], out mAantalRamen[1]);
                    }
                    if (nummers.Length > 2)
                    {
                        Int32.TryParse(nummers[2], out mAantalRamen[2]);
                    }

                    waarde = "";
                    subelement = vind("Deuren", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out waarde);
                    }
                    nummers = waarde.Split(',');
                    if (nummers.Length > 0)
                    {
                        Int32.TryParse(nummers[0], out mAantalDeuren[0]);
                    }
                    if (nummers.Length > 1)
                    {
                        Int32.TryParse(nummers[1], out mAantalDeuren[1]);
                    }
                    if (nummers.Length > 2)
                    {
                        Int32.TryParse(nummers[2], out mAantalDeuren[2]);
                    }

                    waarde = "";
                    subelement = vind("Suskasten", element, false);
                    if (subelement != null)
                    {
                        leesWaarde(subelement, out mAantalSuskasten);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are only caught; the tree and counts keep whatever state they reached.
                var test = ex.Message;
            }
        }

        /// <summary>
        /// Deze functie verwerkt een sjabloon zoals boven gemaakt is.
        /// </summary>
        /// <param name="lezer">Een xml reader gebaseerd op het inhoud van het bestand.</param>
        private void leesBestand(XmlReader lezer)
        {
            // Stack of the names of the open elements. Its top is passed to sluitAf so that only
            // the element just opened is closed.
            List<String> Wachtrij = new List<String>();
            // Only a root that already has children is dropped. A root with no children is kept,
            // and the first voegToe below then works from it instead of creating a new root.
            if (mElement != null && mElement.HasChildNodes)
            {
                mElement = null;
                mHuidige = null;
            }

            try
            {
                // Each Read moves to the next node in document order. Attribute nodes are not
                // visited by Read itself; the loop below reaches them through MoveToAttribute.
                while (lezer.Read())
                {
                    // Whitespace nodes are skipped, so the indentation of a file written by
                    // schrijfBestand never becomes text in the tree. leesWaarde then finds the
                    // real content as the first text child.
                    if (!(lezer.NodeType == XmlNodeType.Document || lezer.NodeType == XmlNodeType.Whitespace || lezer.NodeType == XmlNodeType.SignificantWhitespace))
                    {
                        if (lezer.NodeType == XmlNodeType.Element)
                        {
                            // Name is the qualified name, prefix included, and becomes the element
                            // name in the tree unchanged.
                            string sNaam = lezer.Name;
                            // On the first element of a fresh read this creates the root with the
                            // file's top element name. After that each element becomes a child of
                            // the current one.
                            voegToe(sNaam);
                            // Keeps the open element names as a stack so each end tag closes the
                            // matching element by name.
                            Wachtrij.Add(sNaam);

                            // Namespace declarations count as attributes for the reader, so they
                            // are copied onto the element like any other attribute.
                            Int32 attCount = lezer.AttributeCount;
                            if (attCount > 0)
                            {
                                for (Int32 atti = 0; atti < attCount; atti++)
                                {
                                    String attNaam = null;
                                    String attWaarde = null;
                                    // Moving by index walks the attributes in the order the reader
                                    // reports them. zetAttribuut then appends each one to the
                                    // element just created.
                                    lezer.MoveToAttribute(atti);
                                    attNaam = lezer.Name;
                                    attWaarde = lezer.Value;
                                    // The "door" attribute on the top element only sets who wrote
                                    // the template; all other attributes are copied.
                                    if (
                                        mTopnivoNaam.Equals(sNaam, StringComparison.OrdinalIgnoreCase)
                                        && attNaam.Equals("door", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // BCB specifieke tags
                                        if (attWaarde.Equals("ALFA", StringComparison.OrdinalIgnoreCase))
                                        {
                                            mGeschrevenDoor = GeschrevenDoor.kALFA;
                                        }
                                        else if (attWaarde.Equals("PragmA", StringComparison.OrdinalIgnoreCase))
                                        {
                                            mGeschrevenDoor = GeschrevenDoor.kPragmA;
                                        }
                                        else if (attWaarde.Equals("BCB", StringComparison.OrdinalIgnoreCase))
                                        {
                                            mGeschrevenDoor = GeschrevenDoor.kBCB;
                                        }
                                        else if (attWaarde.Equals("SMART", StringComparison.OrdinalIgnoreCase))
                                        {
                                            mGeschrevenDoor = GeschrevenDoor.kSmart;
                                        }
                                        else
                                        {
                                            mGeschrevenDoor = GeschrevenDoor.kOnbekend;
                                        }
                                    }
                                    else
                                    {
                                        // zetAttribuut targets mHuidige, which at this point is
                                        // the element just created by voegToe.
                                        zetAttribuut(attNaam, attWaarde);
                                    }
                                }
                                // Moves the reader back from the last attribute to the element so
                                // that IsEmptyElement below is valid.
                                lezer.MoveToElement();
                            }

                            // A self-closing element sends no EndElement, so it has to be closed
                            // here.
                            if (lezer.IsEmptyElement)
                            {
                                // The name was pushed just above, so the stack is never empty here
                                // and the element closes by its own name.
                                if (Wachtrij.Count > 0)
                                {
                                    sluitAf(Wachtrij.Last());
                                    Wachtrij.RemoveAt(Wachtrij.Count - 1);
                                }
                                else
                                {
                                    // A null name makes sluitAf close whatever element is current.
                                    sluitAf(null);
                                }
                            }
                        }
                        else if (lezer.NodeType == XmlNodeType.EndElement)
                        {
                            // The stack keeps end tags matched by name. A stray end tag with no
                            // open name falls back to closing the current element.
                            if (Wachtrij.Count > 0)
                            {
                                sluitAf(Wachtrij.Last());
                                Wachtrij.RemoveAt(Wachtrij.Count - 1);
                            }
                            else
                            {
                                // Reached only when more end tags arrive than start tags were
                                // pushed.
                                sluitAf(null);
                            }
                        }
                        else if (lezer.NodeType == XmlNodeType.Text)
                        {
                            // Only Text nodes are kept; CDATA, comments and processing
                            // instructions are dropped.
                            zetWaarde(lezer.Value);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A malformed file stops reading at the failing node. The partly built tree stays
                // in mElement, and mHuidige stays where it was.
                var test = ex.Message;
            }
        }

        /// <summary>
        /// Adds the given frame segment to the document as a template: name, geometry, internal
        /// mullions, fillings and counts. A null document, segment or series writes nothing.
        /// </summary>
        public void leesKozijn(DhKozijnSegment segment)
        {
            // Without a document no element can be created, so nothing is written.
            if (mDocument == null)
                return;

            if (segment == null)
                return;

            // The series name is written into Desc/Serie below, so a segment without a series is
            // not exported at all.
            if (segment.Serie == null)
                return;

            // Een element gevonden
            mHuidige = mElement;
            // With no root yet, a root named after mTopnivoNaam is created and given the door
            // attribute. An existing root, for example one read from a file, is reused, and the
            // new content is appended after what it already holds.
            if (mHuidige == null)
            {
                // nieuw document
                if (mElement == null)
                {
                    mElement = mDocument.CreateElement(mTopnivoNaam);
                }
                mHuidige = mElement;
                // This door attribute is what leesBestand turns back into mGeschrevenDoor when the
                // file is read again.
                zetAttribuut("door", "BCB");
            }
            if (mHuidige == null)
                return;

            // Name, description and mark are fixed texts; nothing here is taken from the segment.
            voegToe("Naam");
            zetWaarde("B037000-");
            sluitAf("Naam");

            voegToe("Omschrijving");
            zetWaarde("Sjabloon");
            sluitAf("Omschrijving");

            voegToe("Merk");
            zetWaarde("A");
            sluitAf("Merk");


            // The opening in the view is used as outer shape if there is one, otherwise the outer
            // edge of the grid.
            DhGePolygoon basisVorm = segment.Aanzicht.Gat ?? segment.Grid.Buitenkant;
            // Everything about the outline, the mullions and the cells nests under this one
            // Geometrie element.
            voegToe("Geometrie");
            {
                // Writes Desc with the series name and default texts directly under Geometrie.
                // BepaalAfmetingen and the plane readers look there for Serie, GlasCS and the
                // glass texts.
                schrijfMerkGegevensVoorALFA(serie: segment.Serie.Naam);
                // The Spouw plane carries the cavity outline that BepaalAfmetingen measures to
                // size the grid.
                voegToe("Vlak");
                zetAttribuut("type", "Spouw");
                {
                    // These fixed cavity values go into the Spouw plane ahead of its Base element.
                    schrijfSpouwGegevensVoorAlfa();
                    voegToe("Base");
                    // Writes the outline as Profielen under the Spouw Base. The segments are
                    // merged first, so the profile count can be lower than the outline's segment
                    // count.
                    voegToe(basisVorm);
                }

                // The Spouw Base is still open, so this Kozijn plane is written inside it. Readers
                // find it through a recursive search for Vlak with type Kozijn.
                voegToe("Vlak");
                zetAttribuut("type", "Kozijn");

                // brush color
                DhKleur kleur = segment.Aanzicht.ProfielKleuren.KleurProfielen?.Kleur;
                if (kleur != null)
                {
                    // kleur.RGBA.Value throws when the colour holds no value.
                    Color c = kleur.RGBA.Value;
                    // Written as "r,g,b", the form GeefKleur splits back into a Color.
                    zetAttribuut("color", $"{c.R},{c.G},{c.B}");
                    // BepaalAfmetingen reads this name back to look up the profile colour for the
                    // new view.
                    zetAttribuut("colorName", kleur.Naam);
                }

                // Fixed frame values written into the Kozijn plane, ahead of its Base.
                schrijfKozijnGegevensVoorALFA();
                voegToe("Base");
                // The frame outline is written with rebate bits per side, taken from the filling
                // next to each profile.
                voegToeMetSponning(basisVorm, segment);
                // Mullions are written before the planes, inside the frame's Base element.
                verwerkKozijnStijlen(segment);
                foreach (FrameGridCell vlak in (segment.Grid.Vlakken))
                {
                    // Each grid cell adds to the counters, which are written into Aantallen below.
                    verwerkKozijnVlak(vlak);
                }
                // Closes in reverse order of opening. sluitAf only closes when the name matches,
                // so a wrong name here would leave later elements nested too deep.
                sluitAf("Base");
                sluitAf("Vlak");
                sluitAf("Base");
                // Closes the Spouw plane, so that the elements below sit under Geometrie.
                sluitAf("Vlak");
            }
            // After this the cursor is back on the root, so the empty sections below become
            // children of the root.
            sluitAf("Geometrie");

            // Written as empty sections; no code here fills them.
            voegToe("Doorsnedes");
            sluitAf("Doorsnedes");
            voegToe("Aanzichten");
            sluitAf("Aanzichten");
            voegToe("Teksten");
            sluitAf("Teksten");
            voegToe("Overzichten");
            sluitAf("Overzichten");
            
            // Aantallen is only written when something was counted; the array is joined as
            // "total,inside,outside".
            if ( 0 < mAantalGlasvlakken[0] || 0 < mAantalPanelen[0] || 0 < mAantalRamen[0] || 0 < mAantalDeuren[0] || 0 < mAantalSuskasten)
            {
                // Written after Geometrie because verwerkKozijnVlak, called while Geometrie is
                // written, is what fills these counters.
                voegToe("Aantallen");
                if (0 < mAantalGlasvlakken[0])
                {
                    voegToe("Beglazing");
                    // For example glass counts {3,2,1} are written as "3,2,1", which leesBestand
                    // splits back into the same slots.
                    zetWaarde(String.Join(",", mAantalGlasvlakken)) ;
                    sluitAf("Beglazing");
                }
                if (0 < mAantalPanelen[0])
                {
                    voegToe("Panelen");
                    zetWaarde(String.Join(",", mAantalPanelen));
                    sluitAf("Panelen");
                }
                if (0 < mAantalRamen[0])
                {
                    voegToe("Ramen");
                    zetWaarde(String.Join(",", mAantalRamen));
                    sluitAf("Ramen");
                }
                if (0 < mAantalDeuren[0])
                {
                    voegToe("Deuren");
                    zetWaarde(String.Join(",", mAantalDeuren));
                    sluitAf("Deuren");
                }
                if (0 < mAantalSuskasten)
                {
                    voegToe("Suskasten");
                    // Written as a plain integer; leesBestand reads it back into mAantalSuskasten.
                    zetWaarde(mAantalSuskasten);
                    sluitAf("Suskasten");
                }
                // Written whenever Aantallen is written, even when the value is 0.
                voegToe("HeeftBeglazing");
                zetWaarde(mHeeftBeglazing);
                sluitAf("HeeftBeglazing");
                voegToe("HeeftPanelen");
                zetWaarde(mHeeftPanelen);
                sluitAf("HeeftPanelen");
                sluitAf("Aantallen");
            }
        }

        /// <summary>
        /// Deze funtie schrijft dit sjabloon weg naar een bestand.
        /// </summary>
        /// <param name="bestand">de naam van het te maken bestand</param>
        public void schrijfBestand(String bestand, string previewPad = null, string thumbnailPad = null, bool overschrijven = true)
        {
            // Without a root there is nothing to serialize, and no image is added either.
            if (mElement == null)
            {
                return;
            }

            // A missing or empty path skips the preview silently.
            if ((previewPad != null) && (previewPad.Length > 0) && (System.IO.File.Exists(previewPad)))
            {
                string base64 = null;
                // Opened read-only and closed by the using block before the tree is changed.
                using (System.IO.FileStream lezer = new System.IO.FileStream(previewPad, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    Byte[] buffer = null;
                    // Files longer than Int32.MaxValue bytes do not fit; the cast truncates the
                    // length.
                    Int32 lengte = (Int32)lezer.Length;
                    buffer = new Byte[lengte];
                    // One Read is not certain to return the whole file; when fewer bytes arrive
                    // the image is skipped.
                    if (lengte == lezer.Read(buffer, 0, lengte))
                    {
                        // InsertLineBreaks splits the text into lines. Convert.FromBase64String
                        // skips whitespace, so leesWaarde decodes it back unchanged.
                        base64 = Convert.ToBase64String(buffer, Base64FormattingOptions.InsertLineBreaks);
                    }
                    buffer = null;
                }
                if (base64 != null)
                {
                    // Preview and thumbnail go straight under the root element, whatever element
                    // was current.
                    mHuidige = mElement;
                    // Each call appends a new Preview element. leesPreview returns the first one
                    // found.
                    voegToe("Preview");
                    // Format and encoding are stored as attributes; leesPreview does not read them
                    // and always decodes Base64.
                    zetAttribuut("Formaat", "png");
                    zetAttribuut("Encoding", "Base64");
                    zetWaarde(base64);
                    base64 = null;
                    sluitAf("Preview");
                }
            }
            // Same steps as the preview, stored as a Thumbnail element instead.
            if ((thumbnailPad != null) && (thumbnailPad.Length > 0) && (System.IO.File.Exists(thumbnailPad)))
            {
                string base64 = null;
                using (System.IO.FileStream lezer = new System.IO.FileStream(thumbnailPad, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    Byte[] buffer = null;
                    Int32 lengte = (Int32)lezer.Length;
                    buffer = new Byte[lengte];
                    if (lengte == lezer.Read(buffer, 0, lengte))
                    {
                        base64 = Convert.ToBase64String(buffer, Base64FormattingOptions.InsertLineBreaks);
                    }
                    buffer = null;
                }
                if (base64 != null)
                {
                    mHuidige = mElement;
                    voegToe("Thumbnail");
                    zetAttribuut("Formaat", "png");
                    zetAttribuut("Encoding", "Base64");
                    zetWaarde(base64);
                    base64 = null;
                    sluitAf("Thumbnail");
                }
            }


            try
            {
                // The file is written as ASCII, so characters outside ASCII in names are not kept
                // as such.
                using (XmlTextWriter schrijver = new XmlTextWriter(bestand, System.Text.Encoding.ASCII))
                {
                    // The indentation whitespace is skipped again when leesBestand reads the file,
                    // so it does not become text content.
                    schrijver.Formatting = System.Xml.Formatting.Indented;
                    schrijver.Indentation = 2;
                    schrijver.IndentChar = ' ';
                    // Writes the tree starting at the root. schrijfElement writes no XML
                    // declaration, so none appears in the file.
                    schrijfElement(mElement, schrijver);
                    schrijver.Close();
                }
            }
            catch (System.Exception ex)
            {
                var test = ex.Message;
                // Write errors are reported to the current session's error list. The other catch
                // blocks in this class only swallow them.
                DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
            }
        }

        /// <summary>
        /// Deze functie retourneert het sjabloon als een string
        /// </summary>
        public String SchrijfString()
        {
            // Returned only when serialization throws; a normal run returns from inside the using
            // block.
            String retval = "";
            try
            {
                using (StringWriter schrijverdoos = new StringWriter())
                {
                    // Default writer settings are used, so the text is not indented, unlike the
                    // file written by schrijfBestand.
                    using (XmlWriter schrijver = XmlWriter.Create(schrijverdoos))
                    {
                        schrijfElement(mElement, schrijver);
                        schrijver.Close();
                    }
                    // With a null root schrijfElement writes nothing, and the string may contain
                    // no element at all.
                    return schrijverdoos.GetStringBuilder().ToString();
                }
            }
            catch (System.Exception ex)
            {
                var test = ex.Message;
            }
            return retval;
        }

        /// <summary>
        /// Deze functie geef de afzonderlijke vlakken terug nadat de Xml-data geconsolideerd is.
        /// </summary>
        /// <param name="rijDefinities">de hoogtes van de rijen</param>
        /// <param name="kolomDefinities">de breedtes van de kolommen</param>
        /// <param name="vullingen">retourvariabele: de vullingen per rij en kolom</param>
        public Boolean GeefVlakDefinities(List<Double> rijDefinities, List<Double> kolomDefinities, out List<DhKozijnVlakVulling> vullingen)
        {
            // The session supplies the error list for the failures below.
            DhKozijnSessie Kozijn2025 = DhKozijnSessieFactory.Huidig();
            Boolean retval = false;
            vullingen = new List<DhKozijnVlakVulling>();
            // A cached result is returned as is, without looking at the row and column lists given
            // now.
            if (mVullingBeschrijvingen.Count != 0)
            {
                vullingen.AddRange(mVullingBeschrijvingen);
                return true;
            }
            try
            {
                // A fresh list, so an earlier cache cannot leave cells behind.
                mVullingBeschrijvingen = new List<DhKozijnVlakVulling>();

                // Maak alle grids in bekend
                Double totaalBreedte = 0;
                // Columns form the outer loop, so the list is column-major: for two columns and
                // two rows the order is (col 0,row 0), (col 0,row 1), (col 1,row 0), (col 1,row
                // 1).
                for (int ki = 0; ki < kolomDefinities.Count; ki++)
                {
                    Double totaalHoogte = 0;
                    // The row running total restarts for every column, so every column gets the
                    // same row midpoints.
                    for (int ri = 0; ri < rijDefinities.Count; ri++)
                    {
                        // Cell midpoints in template units. Example: columns 500 and 700 give
                        // midpoint x of 250 and 850.
                        DhGePunt mid = new DhGePunt(totaalBreedte + kolomDefinities[ki] / 2, totaalHoogte + rijDefinities[ri] / 2, 0);
                        // For example rows of 300 and 400 give midpoint y values of 150 and 500.
                        mVullingBeschrijvingen.Add(new DhKozijnVlakVulling() { MidPoint = mid, Kolom = ki, Rij = ri });
                        totaalHoogte += rijDefinities[ri];
                    }
                    // Adds the full column width after all its rows, so the next column's
                    // midpoints start to the right of it.
                    totaalBreedte += kolomDefinities[ki];
                }
                // Tel hoeveel soorten vullingen zijn er? (dit is bedoeld om default profielsoorten te kunnen kiezen)
                XmlElement vlakElement = null;
                XmlElement basiselement = null;
                Double[] soortVlakken = new Double[3]; // VulType { kGlas, kDraaideel, kPaneel }
                String[] soortVlakNamen = new String[3] { "Vastglas", "DraaideelGlas", "Paneel" };
                
                //Vind element met glassponning
                Boolean binnenLiggendeGlassponning = true;
                VulType[] glasPanelen = new VulType[] { VulType.kGlas, VulType.kDraaideel, VulType.kPaneel };
                // Names are compared ignoring case, so "geometrie" finds the Geometrie element
                // written by leesKozijn.
                XmlElement geometrieElement = vind("geometrie", mElement);
                if (geometrieElement != null)
                {
                    XmlElement geometrieSubElement = null;
                    foreach (VulType soort in glasPanelen)
                    {
                        // Looks only directly under Geometrie for the element named after the
                        // current filling kind.
                        geometrieSubElement = vind(soortVlakNamen[((Int32)soort)], geometrieElement, false);
                        if (geometrieSubElement != null)
                        {
                            String waarde;
                            String[] nummers = null;
                            leesWaarde(geometrieSubElement, out waarde);
                            if (waarde != null && waarde.Length > 0)
                            {
                                // Keeps only the digit runs. Example: "HR++ glas 5-15-6mm" adds
                                // 5+15+6 = 26. A value that is empty or null adds nothing.
                                nummers = Regex.Split(waarde, @"\D+");
                            }
                            foreach (String nummer in nummers ?? new String[0])
                            {
                                if (!string.IsNullOrEmpty(nummer))
                                {
                                    // Int32.Parse on a very long digit run throws
                                    // OverflowException, which the catch below reports to the
                                    // session.
                                    soortVlakken[((Int32)soort)] += System.Int32.Parse(nummer);
                                }
                            }
                        }
                    }
                    // Desc is again found ignoring case and only as a direct child of Geometrie.
                    geometrieSubElement = vind("desc", geometrieElement, false);
                    if (geometrieSubElement != null)
                    {
                        // schrijfMerkGegevensVoorALFA writes "Bi" here, which this test reads as
                        // inside glazing.
                        XmlElement sponningElement = vind("GlasCS", geometrieSubElement, false);
                        if (sponningElement != null)
                        {
                            // The "Bi" start value is discarded by the out parameter. A text-less
                            // GlasCS gives "", which contains no "bu" and so counts as inside.
                            String waarde = "Bi";
                            leesWaarde(sponningElement, out waarde);
                            // Any value containing "bu" counts as outside glazing, any other as
                            // inside.
                            if (waarde.IndexOf("bu", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                binnenLiggendeGlassponning = false;
                            }
                            else
                            {
                                binnenLiggendeGlassponning = true;
                            }
                        }

                    }
                }

                // Recursive search from the root, because leesKozijn nests the Kozijn plane inside
                // the Spouw plane's Base.
                vlakElement = vind("Vlak", "type", "Kozijn", mElement);

                if (vlakElement != null) 
                { 
                    // Only a Base directly under the Kozijn plane is used.
                    basiselement = vind("Base", vlakElement, false);
                }
                if (basiselement == null)
                {
                    Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Verwerk vlakken", "Kan basis element niet vinden in sjabloon."));
                    return false;
                }

                List<XmlElement> vlakken;
                // Non-recursive, so the Vast planes that door and window planes nest inside
                // themselves are not taken as separate template planes.
                vindAlle("Vlak", basiselement, false, out vlakken);
                if (vlakken == null || vlakken.Count <= 0)
                {
                    Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Verwerk vlakken", "Geen vlakken gevonden in sjabloon."));
                    return false;
                }

                // Planes are handled in document order, and an earlier plane keeps any cell it
                // claims first.
                for (int vi = 0; vi < vlakken.Count; vi++)
                {
                    DhKozijnVlakVulling.VullingTypeDef vlakType = DhKozijnVlakVulling.VullingTypeDef.kGeen;
                    // Stays the direction for kBCB planes that have no Karakteristiek value.
                    DhKozijnVullingDraaiRichtingEnum draairichting = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    DhGePolygoon polygoon = null;
                    DhInterneClassAfmetingInformatie afmetingInfo = null;
                    XmlElement RaamModelElement = null;
                    XmlElement subSubElement = null;

                    // Starts from the geometry setting for every plane, so one plane's GlasPS
                    // never carries over to the next.
                    Boolean lBinnenSponning = binnenLiggendeGlassponning;
                    Boolean lureIsDubbel = false;
                    String materiaal = "";
                    String materiaalVoorkeur = "";
                    String suskastWUID = null;
                    Int32 karakteristiek = -1;
                    String roedeVerdeling = "";
                    XmlElement Element = vlakken[vi];
                    if (Element != null)
                    {
                        // The attribute name is matched ignoring case.
                        XmlAttribute attribuut = vind(Element, "type");
                        String soortVlak = null;
                        if (attribuut != null)
                        {
                            soortVlak = attribuut.Value;
                        }

                        // A plane without a type, or with an empty one, claims no cells.
                        if (soortVlak != null && soortVlak.Length > 0)
                        {
                            // The search is recursive. A plane without its own Desc therefore
                            // takes the first Desc under its profiles, which voegToe writes for
                            // profiles that have rebate bits.
                            subSubElement = vind("Desc", Element, true);
                            if (subSubElement != null)
                            {
                                // With no GlasPS the start value "Bi" stays, so the plane is set
                                // to inside even when the geometry said outside.
                                String sponningTypeGlas = "Bi";
                                // Recursive inside the Desc found above.
                                XmlElement glasElement = vind("GlasPS", subSubElement, true);
                                if (glasElement != null)
                                {
                                    leesWaarde(glasElement, out sponningTypeGlas);
                                }
                                // A GlasPS value that is neither "Bu" nor "Bi" keeps the setting
                                // from the geometry.
                                if (sponningTypeGlas.Equals("Bu", StringComparison.OrdinalIgnoreCase))
                                {
                                    lBinnenSponning = false;
                                }
                                else if (sponningTypeGlas.Equals("Bi", StringComparison.OrdinalIgnoreCase))
                                {
                                    lBinnenSponning = true;
                                }
                            }

                            if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                            {
                                // BCB sjablonen
                                XmlElement subElement = null;
                                Int32 deurtype = -1;
                                // Deurtype is searched anywhere under the plane and read as an
                                // integer; a missing element leaves -1.
                                subElement = vind("Deurtype", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out deurtype);
                                }
                                // Reads the text of the first Suskast under the plane, which for
                                // exported planes is the roster name.
                                subElement = vind("Suskast", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out suskastWUID);
                                }
                                // verwerkKozijnVlak writes the numeric value of
                                // BewegingsKarakteristiek here. The kBCB branches below cast it
                                // straight back.
                                subElement = vind("Karakteristiek", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out karakteristiek);
                                }
                                subElement = vind("Materiaal", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out materiaal);
                                }
                                subElement = vind("MateriaalVoorkeur", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out materiaalVoorkeur);
                                }
                                subElement = vind("RoedeVerdeling", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out roedeVerdeling);
                                    String[] ratio = roedeVerdeling.Split(':');
                                    if (ratio.Length == 2)
                                    {
                                        // The values are parsed only; a value that is not a number
                                        // throws and ends the whole method.
                                        Int32 x = int.Parse(ratio[0]);
                                        Int32 y = int.Parse(ratio[1]);
                                    }
                                }
                            }

                            // All three kinds map to kGlas, so callers cannot tell glass from
                            // panels in this result.
                            if (soortVlak.Equals("vast", StringComparison.OrdinalIgnoreCase) || soortVlak.Equals("Paneel", StringComparison.OrdinalIgnoreCase) || soortVlak.Equals("Rabatdeel", StringComparison.OrdinalIgnoreCase))
                            {
                                vlakType = DhKozijnVlakVulling.VullingTypeDef.kGlas;
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    // -1 means no Karakteristiek was found. The direction then
                                    // stays at DraaiBinnenLinks from the start of the loop.
                                    if (karakteristiek >= 0)
                                    {
                                        // For BCB templates the stored Karakteristiek is the
                                        // direction enum value itself.
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                }
                                else
                                {
                                    if (lBinnenSponning)
                                    {
                                        draairichting = DhKozijnVullingDraaiRichtingEnum.VastBinnen;
                                    }
                                    else
                                    {
                                        draairichting = DhKozijnVullingDraaiRichtingEnum.VastBuiten;
                                    }
                                }
                            }
                            else if (soortVlak.Equals("Raam", StringComparison.OrdinalIgnoreCase))
                            {
                                // A window starts as kRaam and may be refined below by its
                                // direction.
                                vlakType = DhKozijnVlakVulling.VullingTypeDef.kRaam;
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    if (karakteristiek >= 0)
                                    {
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                }
                                else
                                {
                                    // Other writers store a window model number that
                                    // vertaalSjabloonRaamType turns into a direction.
                                    Int32 raamModelType = 0;
                                    RaamModelElement = vind("RaamType", Element);
                                    if (RaamModelElement != null)
                                    {
                                        leesWaarde(RaamModelElement, out raamModelType);
                                    }
                                    // The translation also resets lureIsDubbel and sets it again
                                    // only for model 9.
                                    draairichting = vertaalSjabloonRaamType(raamModelType, lBinnenSponning, ref lureIsDubbel);
                                }
                                // Example: a window whose Karakteristiek casts to
                                // DraaiBuitenUitzet becomes kValUitzetRaam.
                                if (draairichting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal || draairichting == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet)
                                {
                                    vlakType = DhKozijnVlakVulling.VullingTypeDef.kValUitzetRaam;
                                }
                                // Checked after the kValUitzetRaam test, so a direction named with
                                // both "draai" and "val" ends up as kDraaiValRaam.
                                if (draairichting.ToString().ToLower().Contains("val") && draairichting.ToString().ToLower().Contains("draai"))
                                {
                                    vlakType = DhKozijnVlakVulling.VullingTypeDef.kDraaiValRaam;
                                }
                            }
                            else if (soortVlak.Equals("DubbelRaam", StringComparison.OrdinalIgnoreCase))
                            {
                                vlakType = DhKozijnVlakVulling.VullingTypeDef.kDubbelRaam;
                                // A double window counts as split whatever its direction.
                                lureIsDubbel = true;
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    if (karakteristiek >= 0)
                                    {
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                }
                                else
                                {
                                    Int32 raamModelType = 0;
                                    RaamModelElement = vind("RaamType", Element);
                                    if (RaamModelElement != null)
                                    {
                                        leesWaarde(RaamModelElement, out raamModelType);
                                    }
                                    draairichting = vertaalSjabloonRaamType(raamModelType, lBinnenSponning, ref lureIsDubbel);
                                }
                            }
                            else if (soortVlak.Equals("Deur", StringComparison.OrdinalIgnoreCase))
                            {
                                vlakType = DhKozijnVlakVulling.VullingTypeDef.kDeur;
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    // A Dubbel attribute on the plane itself takes precedence over
                                    // one on a nested DeurType.
                                    String dubbel = leesAttribuut(Element, "Dubbel");
                                    if (dubbel == null)
                                    {
                                        // This passes "Data" as both element and attribute name,
                                        // so only a Data element carrying Data="ALFA" is found.
                                        XmlElement dataElement = vind("Data", "Data", "ALFA", Element);
                                        if (dataElement != null)
                                        {
                                            // Element names are also matched ignoring case here,
                                            // so "DeurType" as written by verwerkKozijnVlak is
                                            // found.
                                            XmlElement deurtypeElement = vind("Deurtype", dataElement);
                                            if (deurtypeElement != null)
                                            {
                                                dubbel = leesAttribuut(deurtypeElement, "Dubbel");
                                            }
                                        }
                                    }
                                    if (karakteristiek >= 0)
                                    {
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                    // Attribute names are matched ignoring case, so the
                                    // dubbel="ja" that verwerkKozijnVlak writes on DeurType passes
                                    // this test.
                                    if (dubbel != null && dubbel.IndexOf("Ja", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        lureIsDubbel = true;
                                        vlakType = DhKozijnVlakVulling.VullingTypeDef.kDubbelDeur;
                                    }
                                }
                                else
                                {
                                    // Outside the kBCB branch the door model number, not
                                    // Karakteristiek, decides the direction.
                                    Int32 deurModelType = 0;
                                    RaamModelElement = vind("DeurModel", Element);
                                    String dubbel = leesAttribuut(Element, "Dubbel");
                                    if (dubbel == null)
                                    {
                                        XmlElement dataElement = vind("Data", "Data", "ALFA", Element);
                                        if (dataElement != null)
                                        {
                                            XmlElement deurtypeElement = vind("Deurtype", dataElement);
                                            if (deurtypeElement != null)
                                            {
                                                dubbel = leesAttribuut(deurtypeElement, "Dubbel");
                                            }
                                        }
                                    }
                                    if (dubbel != null && dubbel.IndexOf("Ja", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        lureIsDubbel = true;
                                        vlakType = DhKozijnVlakVulling.VullingTypeDef.kDubbelDeur;
                                    }
                                    if (RaamModelElement != null)
                                    {
                                        leesWaarde(RaamModelElement, out deurModelType);
                                    }
                                    // Door model 4 is the only value that asks for a split, and
                                    // the call clears lureIsDubbel for any other value. vlakType
                                    // keeps kDubbelDeur if it was set above.
                                    draairichting = vertaalSjabloonDeurType(deurModelType, lBinnenSponning, ref lureIsDubbel);
                                }
                            }
                            else
                            {
                                // Onbekend type is vast vak
                                if (lBinnenSponning)
                                {
                                    draairichting = DhKozijnVullingDraaiRichtingEnum.VastBinnen;
                                }
                                else
                                {
                                    draairichting = DhKozijnVullingDraaiRichtingEnum.VastBuiten;
                                }
                                vlakType = DhKozijnVlakVulling.VullingTypeDef.kGlas;
                            }

                            // Vind polygoon en zoek oppervlakken die in polygoon binnenvallen.
                            if (vindPolygoon(Element, out polygoon, out afmetingInfo))
                            {
                                // A shared Guid per plane lets callers group the cells that one
                                // plane covers.
                                Guid selectieGuid = Guid.NewGuid();

                                // Every cell is tested against every plane polygon, so the work
                                // grows with cells times planes.
                                foreach (DhKozijnVlakVulling k in mVullingBeschrijvingen)
                                {
                                    // Cells already claimed by an earlier plane are skipped, so
                                    // overlapping planes never take over a cell.
                                    if (k.VullingType == DhKozijnVlakVulling.VullingTypeDef.kGeen)
                                    {
                                        // The midpoints are in template units and are tested
                                        // against the plane's outline as read from the XML, with
                                        // no scaling.
                                        if (polygoon.PuntIn(k.MidPoint, false))
                                        {
                                            k.DraaiRichting = draairichting;
                                            k.VullingType = vlakType;
                                            k.guid = selectieGuid;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The same objects stay in the cache, so changes a caller makes to them show up in
                // later calls.
                vullingen.AddRange(mVullingBeschrijvingen);
                return true;
            }
            catch (System.Exception ex)
            {
                // The exception goes to the session's error list. vullingen is still the empty
                // list created at the start.
                Kozijn2025.Errors.Exception(ex);
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Geeft de rij- en kolommaten van het sjabloon terug.
        /// </summary>
        public Boolean GeefRijKolomDefinities(out List<DhKozijnGridKolomRij> rijDefinities, out List<DhKozijnGridKolomRij> kolomDefinities)
        {
            // Both lists are non-null even when false is returned.
            rijDefinities = new List<DhKozijnGridKolomRij>();
            kolomDefinities = new List<DhKozijnGridKolomRij>();
            // Besides measuring, this reads the series and glazing hints and may set the session's
            // profile colour.
            DhInterneClassAfmetingInformatie afmetingInfo = BepaalAfmetingen();
            if (afmetingInfo == null)
            {
                return false;
            }

            List<Double> rijen = new List<Double>();
            List<Double> kolommen = new List<Double>();
            // Yields the end positions of every row and column, relative to the outline's
            // lower-left corner.
            geefRijenEnKolommen(afmetingInfo, out rijen, out kolommen);

            // Turns end positions into sizes: row ends 300 and 1000 give rows of 300 and 700.
            Double vorige = 0;
            for (int ri = 0; ri < rijen.Count; ri++)
            {
                rijDefinities.Add(new DhKozijnGridKolomRij(rijen[ri] - vorige));
                vorige = rijen[ri];
            }
            vorige = 0;
            for (int ki = 0; ki < kolommen.Count; ki++)
            {
                kolomDefinities.Add(new DhKozijnGridKolomRij(kolommen[ki] - vorige));
                vorige = kolommen[ki];
            }
            // True as soon as the cavity was found, even when no rows or columns were produced.
            return true;
        }

        /// <summary>
        /// Reads the series and glazing side hints, finds the cavity outline and returns its box.
        /// Returns null and logs an error when geometry, cavity or outline is missing.
        /// </summary>
        private DhInterneClassAfmetingInformatie BepaalAfmetingen()
        {
            DhKozijnSessie Kozijn2025 = DhKozijnSessieFactory.Huidig();
            // Without a root there is nothing to measure.
            if (mElement == null)
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Nieuw kozijn met sjabloon", "Geen geldige xml elementen gevonden."));
                return null;
            }

            XmlElement geometrieElement = null;
            XmlElement spouwElement = null;
            DhGePolygoon polygoon = null;
            // The searches below with a null element start from mHuidige, so it is reset to the
            // root first.
            if (mHuidige == null || mHuidige != mElement)
            {
                mHuidige = mElement;
            }

            // Recursive search from the root, which the lines above made current.
            geometrieElement = vind("Geometrie", null);
            if (geometrieElement != null)
            {
                XmlElement desc = vind("Desc", geometrieElement, false);
                if (desc != null)
                {
                    XmlElement subelement = null;
                    // Same reading rule as in leesBestand: the BCBSerie attribute wins over the
                    // element text.
                    subelement = vind("Serie", desc, false);
                    if (subelement != null)
                    {
                        mProfielSerieHint = leesAttribuut(subelement, "BCBSerie");
                        if (mProfielSerieHint == null)
                        {
                            leesWaarde(subelement, out mProfielSerieHint);
                        }
                    }
                    // GlasCS sets mBinnenSponningHint by an exact "Bi" comparison, unlike the
                    // plane readers, which look for "bu" inside the text.
                    subelement = vind("GlasCS", desc, false);
                    if (subelement != null)
                    {
                        String waarde;
                        leesWaarde(subelement, out waarde);
                        // Anything other than "Bi" here counts as outside glazing.
                        mBinnenSponningHint = waarde.Equals("Bi", StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            else
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Nieuw kozijn met sjabloon", "Kan geen geometrie vinden in het sjabloon."));
                return null;
            }

            // The Spouw plane carries the outer outline; its Profiel points give the template box.
            spouwElement = vind("Vlak", "type", "Spouw", mElement);
            if (spouwElement == null)
            {
                Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Nieuw kozijn met sjabloon", "Kan 'Spouw' niet vinden in het sjabloon."));
                return null;
            }

            DhInterneClassAfmetingInformatie afmetingInfo = null;
            // The box returned is in template units, and its scale factors are still 1.
            if (!vindPolygoon(spouwElement, out polygoon, out afmetingInfo))
            {
                Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Nieuw kozijn met sjabloon", "Kan polygoon niet vinden in spouw element."));
                return null;
            }

            // The colour lookup is optional; its absence does not make the method fail.
            XmlElement kozijnElement = vind("Vlak", "type", "Kozijn", mElement);
            if (kozijnElement != null)
            {
                // GetAttribute matches the attribute name exactly and returns "" when it is
                // missing, unlike the vind helpers, which ignore case.
                String kleurNaam = kozijnElement.GetAttribute("colorName");
                if (kleurNaam != String.Empty)
                {
                    // Looks up colours by name only, with the other two criteria left empty.
                    List<DhKleurverwijzing> kleuren = DhKleurenManager.Find(kleurNaam, "", "");
                    // First() throws when the list is empty; only a null list is caught by ?.
                    DhKleurverwijzing kleur = kleuren?.First();
                    // Sets the colour on the current session's view, not on a segment passed to a
                    // caller.
                    Kozijn2025.Aanzicht.ProfielKleuren.KleurProfielen = kleur;
                }
            }
            // Only reached when the geometry, the Spouw plane and its outline were all found.
            return afmetingInfo;
        }

        /// <summary>
        /// Maakt een nieuw aanzicht in het segment op basis van dit sjabloon.
        /// </summary>
        public Boolean schrijfKozijn(DhKozijnSegment Segment, DhKozijnSjabloonKeuze keuzes = null)
        {
            // History and errors both go through the current session.
            DhKozijnSessie Kozijn2025 = DhKozijnSessieFactory.Huidig();
            try
            {
                // Opens a history action that EindActieGelukt or EindActieMislukt below closes.
                Kozijn2025.Geschiedenis.BeginActie("Nieuw aanzicht op basis van sjabloon");
                // The grid is emptied and the view replaced before the template is read, so the
                // segment's earlier content is discarded.
                Segment.Grid.ResetNaarLeeg();
                // A fresh view, so no placements from before remain.
                Segment.Aanzicht = new FrameView();
                if (keuzes == null)
                {
                    // An empty choice object, so only its defaults steer the placement.
                    keuzes = new DhKozijnSjabloonKeuze();
                }

                // Also loads the series and glazing hints and the frame colour from the template.
                DhInterneClassAfmetingInformatie afmetingInfo = BepaalAfmetingen();
                if (afmetingInfo == null)
                {
                    return false;
                }

                // Template width and height, e.g. corners (0,0) and (1200,1500) give 1200 by 1500.
                Double breedte = afmetingInfo.rechtsboven.x - afmetingInfo.linksonder.x;
                Double hoogte = afmetingInfo.rechtsboven.y - afmetingInfo.linksonder.y;
                // The grid starts at the template size; the scale factors are set after this so
                // they come out as 1.
                Segment.Grid = DhKozijnGrid.Nieuw(1, 1, hoogte, breedte);
                Segment.Grid.ResetNaarAfstanden(null, null, false);
                // Has to follow the corners being set; these setters divide by the template width
                // and height.
                afmetingInfo.xSchaal = Segment.Grid.Breedte;
                afmetingInfo.ySchaal = Segment.Grid.Hoogte;

                // Splits the grid at the rows and columns found from the frame and mullion
                // profiles.
                verwerkDeStijlen(Segment, afmetingInfo, keuzes);
                // Mullions have to split the grid before planes are matched to cells by midpoint.
                Boolean gelukt = verwerkDeVlakken(Segment, afmetingInfo.linksonder, keuzes);
                if (gelukt)
                {
                    Kozijn2025.Geschiedenis.EindActieGelukt();
                }
                else
                {
                    Kozijn2025.Geschiedenis.EindActieMislukt();
                }
                // The result is what verwerkDeVlakken reported, including the outcome of its
                // profile replacements.
                return gelukt;
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and the history action is closed as failed.
                Kozijn2025.Errors.Exception(ex);
                Kozijn2025.Geschiedenis.EindActieMislukt();
                return false;
            }
        }

        /// <summary>
        /// Reads the "roedes" attribute "x:y", for example "2:3" gives Size(2,3). A value without
        /// ":" or with text that is not a number throws.
        /// </summary>
        private Size GeefRoedes(XmlElement vlak)
        {
            // The attribute name is matched ignoring case, so "Roedes" also counts.
            XmlAttribute attribuut = vind(vlak, "roedes");
            // Size.Empty (0 by 0) is returned when there is no attribute.
            Size verdeling = Size.Empty;
            if (attribuut != null)
            {
                // Only the first two parts are used; "2:3:4" still gives 2 by 3.
                String[] sr = attribuut.Value.Split(':');
                Int32 x = int.Parse(sr[0]);
                Int32 y = int.Parse(sr[1]);
                verdeling = new Size(x, y);
            }
            return verdeling;
        }

        /// <summary>
        /// Reads "color" as "r,g,b", for example "255,0,0" gives red. Fewer than three parts
        /// throws.
        /// </summary>
        private Color GeefKleur(XmlElement vlak)
        {
            // Color.Empty is returned when the element has no color attribute.
            Color kleur = Color.Empty;
            XmlAttribute attribuut = vind(vlak, "color");
            if (attribuut != null)
            {
                String[] sr = attribuut.Value.Split(',');
                // Alpha is always 255. Each part must be 0 to 255, or Color.FromArgb throws
                // ArgumentOutOfRangeException.
                kleur = Color.FromArgb(int.Parse(sr[0]), int.Parse(sr[1]), int.Parse(sr[2]));
            }
            return kleur;
        }

        /// <summary>
        /// Builds a closed outline from the start points of the Profiel children under Profielen,
        /// with its box. Returns false when there is no Profielen.
        /// </summary>
        private Boolean vindPolygoon(XmlElement vlak, out DhGePolygoon vorm, out DhInterneClassAfmetingInformatie afmetingInfo)
        {
            // Both outputs are set before any return, so callers always receive non-null objects,
            // even on false.
            vorm = new DhGePolygoon();
            afmetingInfo = new DhInterneClassAfmetingInformatie();
            if (vlak == null) { return false; }
            XmlElement subsubElement = null;

            List<XmlElement> eltjes;
            DhGePunten lijn = new DhGePunten();
            // The search is recursive with direct children first. For an exported plane it finds
            // the outer contour Profielen in Base before the dagmaat one.
            subsubElement = vind("Profielen", vlak);
            if (subsubElement == null)
            {
                return false;
            }

            // Only Profiel elements directly under that Profielen count; deeper ones are ignored.
            vindAlle("Profiel", subsubElement, false, out eltjes);
            // Each Profiel adds only its start point. The outline is the sequence of start points
            // in document order.
            for (int i = 0; i < eltjes.Count; i++)
            {
                DhGePunt punt;
                XmlElement coordinaat = null;
                // A Profiel without a begin point adds (0,0,0), which also widens the box.
                coordinaat = vind("Punt", "aan", "begin", eltjes[i], false);

                leesWaarde(coordinaat, out punt);

                // The points are kept in document order; the polygon closes them in that order.
                lijn.Add(punt);
                // The box takes in every start point, so it covers the outline even when only the
                // rotation below changes.
                afmetingInfo.toevoegen(punt);
            }

            // The outline is built from the collected points; with no Profiel elements it is empty
            // and no rotation takes place.
            vorm = new DhGePolygoon(lijn);
            // An empty outline skips the rotation but still returns true.
            if (vorm.Lengte() > 0)
            {
                // Rotates the segments so the one starting nearest the lower-left corner comes
                // first; later code expects the outline to start there.
                if (afmetingInfo.linksonder.Afstand(vorm[0].BeginPunt) > (0.000001))
                {
                    // Stop linksonder segment als eerste
                    Int32 expos = -1;
                    Double minafstand = -1;
                    // Closing adds the last-to-first segment so every corner can be a starting
                    // segment.
                    vorm.Sluit();
                    for (int ki = 0; ki < vorm.Count; ki++)
                    {
                        Double afstand = afmetingInfo.linksonder.Afstand(vorm[ki].BeginPunt);
                        if (minafstand < 0 || afstand < minafstand)
                        {
                            expos = ki;
                            minafstand = afstand;
                        }
                    }
                    // For example, with four segments and the nearest at index 2, two rotations
                    // give the order 2, 3, 0, 1.
                    for (int ki = 0; (expos >= 0) && ki < expos; ki++)
                    {
                        DhGeSegment segment = vorm[0];
                        vorm.Remove(0);
                        vorm.Add(segment);
                    }
                }
            }
            // True means a Profielen element was found, even when it held no Profiel.
            return true;
        }

        /// <summary>
        /// Counts vertical mullions as Width and horizontal transoms as Height, with positions
        /// within 1e-6 counted once.
        /// </summary>
        private Size telStijlen(DhInterneClassAfmetingInformatie afmetingInfo, List<XmlElement> stijlen)
        {
            // Width counts vertical inner lines, Height horizontal ones.
            Size rdv = new Size(0, 0);

            // Template width and height from the box; the scale factors are not applied here.
            Double realeBreedte = afmetingInfo.rechtsboven.x - afmetingInfo.linksonder.x;
            Double realeHoogte = afmetingInfo.rechtsboven.y - afmetingInfo.linksonder.y;

            // The helper starts with the outer edges 0 and the full size, so only positions
            // strictly between them add lines.
            DhInterneClassStijlVerdeling mV = new DhInterneClassStijlVerdeling(realeBreedte, realeHoogte);
            
            for (int i = 0; i < stijlen.Count; i++)
            {
                List<XmlElement> eltjes = null;
                Double breedte;
                Double hoogte;

                if (stijlen[i] == null) { continue; }
                DhGePunt beginpunt;
                DhGePunt eindpunt;
                // Recursive, so Profiel elements at any depth under each Tussenstijl are counted.
                vindAlle("Profiel", stijlen[i], true, out eltjes);
                for (int vi = 0; vi < eltjes.Count; vi++)
                {
                    XmlElement element = null;
                    // "Begin" is matched ignoring case, so it also finds points written as
                    // "begin".
                    element = vind("Punt", "aan", "Begin", eltjes[vi], true);
                    if (element == null) continue;
                    leesWaarde(element, out beginpunt);
                    // A profile with a start point but no end point is skipped without adding
                    // anything.
                    element = vind("Punt", "aan", "Einde", eltjes[vi], true);
                    if (element == null) continue;
                    leesWaarde(element, out eindpunt);

                    // A profile that is more vertical than horizontal is a mullion, and its mid x
                    // becomes a column border.
                    if (Math.Abs((double)(beginpunt.x - eindpunt.x)) < Math.Abs((double)(beginpunt.y - eindpunt.y)))
                    {
                        // vertikale kant
                        breedte = (eindpunt.x + beginpunt.x) * 0.5 - afmetingInfo.linksonder.x;
                        // Voeg bredte toe
                        mV.voegBreedteToe(breedte);
                    }
                    else
                    {
                        // horizontale kant
                        hoogte = (eindpunt.y + beginpunt.y) * 0.5 - afmetingInfo.linksonder.y;
                        // Voeg hoogte toe
                        mV.voegHoogteToe(hoogte);
                    }
                }
            }
            // Example: mullions at 400 and 800 in a width of 1200 leave the list 0, 400, 800,
            // 1200, which gives Width 2.
            rdv.Width = mV.aantalStijlen;
            rdv.Height = mV.aantalKalven;
            return rdv;
        }

        /// <summary>
        /// Keeps sorted border positions along each axis and counts the inner lines between the
        /// outer edges.
        /// </summary>
        private class DhInterneClassStijlVerdeling
        {
            /// <summary>
            /// Kept sorted ascending; the first and last entries are the outer edges, so the count
            /// of inner lines is Count - 2.
            /// </summary>
            List<Double> mHorizontaleAfstanden; // mHorizontaleAfstanden[0] and mHorizontaleAfstanden[Count - 1] zijn de buitenranden
            List<Double> mVerticaleAfstanden; // mVerticaleAfstanden[0] and mVerticaleAfstanden[Count - 1] are de buitenranden

            /// <summary>
            /// Inner vertical lines, e.g. borders 0, 600, 1200 give 1.
            /// </summary>
            public Int32 aantalStijlen
            {
                get { return mHorizontaleAfstanden.Count - 2; }
            }
            /// <summary>
            /// Inner horizontal lines, counted the same way from the vertical list.
            /// </summary>
            public Int32 aantalKalven
            {
                get { return mVerticaleAfstanden.Count - 2; }
            }

            /// <summary>
            /// Seeds both lists with 0 and the full size, which are the outer edges.
            /// </summary>
            public DhInterneClassStijlVerdeling(Double breedte, Double hoogte)
            {
                mHorizontaleAfstanden = new List<double>();
                mHorizontaleAfstanden.Add(0);
                mHorizontaleAfstanden.Add(breedte);

                mVerticaleAfstanden = new List<double>();
                mVerticaleAfstanden.Add(0);
                mVerticaleAfstanden.Add(hoogte);
            }

            /// <summary>
            /// Returns the inner line at positie, clamped to the valid range.
            /// </summary>
            public Double horizontaleAfstand(Int32 positie)
            {
                // -1 means there are no inner mullions.
                if (mHorizontaleAfstanden.Count <= 2)
                {
                    return -1;
                }
                if (positie < 0)
                {
                    positie = 0;
                }
                if (positie >= aantalStijlen)
                {
                    positie = aantalStijlen - 1;
                }
                // Skips the left outer edge at index 0.
                positie++;
                return mHorizontaleAfstanden[positie];
            }
            /// <summary>
            /// Same clamping as horizontaleAfstand, on the vertical list.
            /// </summary>
            public Double verticaleAfstand(Int32 positie)
            {
                if (mVerticaleAfstanden.Count <= 2)
                {
                    return -1;
                }
                if (positie < 0)
                {
                    positie = 0;
                }
                if (positie >= aantalKalven)
                {
                    positie = aantalKalven - 1;
                }
                positie++;
                return mVerticaleAfstanden[positie];
            }


            /// <summary>
            /// Puts mid into sorted order, once only. A value at or past the last edge is never
            /// added, since no entry is greater than it.
            /// </summary>
            public void voegBreedteToe(Double mid)
            {
                // Example: the list 0, 1200 with mid 600 inserts at index 1, giving 0, 600, 1200.
                // A second 600.0000001 then matches within 1e-6 and is dropped.
                for (int i = 0; i < mHorizontaleAfstanden.Count; i++)
                {
                    if (Math.Abs(mHorizontaleAfstanden[i] - mid) < 1e-6)
                    {
                        break;
                    }
                    else if (mHorizontaleAfstanden[i] > mid)
                    {
                        // Inserting before the first greater entry keeps the list sorted.
                        mHorizontaleAfstanden.Insert(i, mid);
                        return;
                    }
                }
            }
            /// <summary>
            /// Same insertion rule as voegBreedteToe, on the vertical list.
            /// </summary>
            public void voegHoogteToe(Double mid)
            {
                for (int i = 0; i < mVerticaleAfstanden.Count; i++)
                {
                    if (Math.Abs(mVerticaleAfstanden[i] - mid) < 1e-6)
                    {
                        break;
                    }
                    else if (mVerticaleAfstanden[i] > mid)
                    {
                        mVerticaleAfstanden.Insert(i, mid);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A chain of joined segments that forms one mullion, with a handle number and the handles
        /// of the mullions it starts and ends on; 0 means the outer frame.
        /// </summary>
        private class DhInterneClassTussenstijl
        {
            /// <summary>
            /// The joined segments in head-to-tail order. splits shares them with the two parts
            /// instead of copying.
            /// </summary>
            private List<DhGeSegment> mProfielen;
            /// <summary>
            /// 0 is reserved: begintOp and eindigtOp use it for "not attached to any mullion".
            /// </summary>
            private Int32 mHandle;
            private Int32 mBegintOp;
            private Int32 mEindigtOp;

            /// <summary>
            /// Returns the live list, so callers adding segments change the chain.
            /// </summary>
            public List<DhGeSegment> profielen
            {
                get { return mProfielen; }
            }
            public Int32 handle
            {
                get { return mHandle; }
                set { mHandle = value; }
            }
            public Int32 begintOp
            {
                get { return mBegintOp; }
                set { mBegintOp = value; }
            }
            public Int32 eindigtOp
            {
                get { return mEindigtOp; }
                set { mEindigtOp = value; }
            }

            /// <summary>
            /// Starts empty, with handle 0 and no attachments.
            /// </summary>
            public DhInterneClassTussenstijl()
            {
                mProfielen = new List<DhGeSegment>();
                mHandle = 0;
                mBegintOp = 0;
                mEindigtOp = 0;
            }

            ///---------------------------------------------------------------------------------------
            /// <summary>
            /// Bepaalt of een eindpunt van deze stijl op de opgegeven stijl ligt.
            /// </summary>
            /// <param name="stijl">de stijl waartegen getest wordt</param>
            /// <returns>returns
            /// 0 (geen eindpunt gekoppeld aan die van stijl),
            /// 1 (beginpunt deze instantie ligt op stijl)
            /// 2 (eindpunt deze instantie ligt op stijl)</returns>
            ///---------------------------------------------------------------------------------------
            public Int32 testEindpuntEindigtOp(DhKozijnSjabloon.DhInterneClassTussenstijl stijl)
            {

                if (stijl == null)
                    return 0;
                if (profielen == null || profielen.Count <= 0)
                    return 0;


                // Only the chain's outer ends are tested: the first segment's start and the last
                // segment's end.
                DhGePunt gResultaat = profielen.First().BeginPunt;
                // puntOp compares only with segment end points of stijl. An end that meets stijl
                // in the middle of one of its segments gives 0.
                if (stijl.puntOp(gResultaat))
                    return 1;

                gResultaat = profielen.Last().EindPunt;
                if (stijl.puntOp(gResultaat))
                    return 2;


                // A chain whose ends touch neither end of any segment of stijl is reported as
                // unattached.
                return 0;
            }

            /// <summary>
            /// Tests whether stijl crosses this chain. The signs of both ends relative to stijl's
            /// start-to-end line must differ by more than 1e-6, and a crossing at either end of
            /// this chain does not count.
            /// </summary>
            public Boolean snijdt(DhKozijnSjabloon.DhInterneClassTussenstijl stijl, out DhGePunt punt)
            {
                DhGePunt resultaat = null;

                Double teken = 0;
                if (stijl != null)
                {
                    // The chain ends are taken from its first and last segments; an empty chain
                    // gives (0,0,0).
                    DhGePunt begin1, eind1;
                    startPunt(out begin1);
                    eindPunt(out eind1);
                    DhGePunt begin2, eind2;
                    stijl.startPunt(out begin2);
                    stijl.eindPunt(out eind2);

                    // Moves everything so that stijl's start is the origin, which lets the cross
                    // products below use stijl's direction directly.
                    begin1 -= begin2;
                    eind1 -= begin2;
                    eind2 -= begin2;

                    // Example: stijl from (0,0) to (0,10) and this chain from (-5,3) to (5,3):
                    // det1 = 10*(-5) = -50 and det2 = 10*5 = 50, so the product is -2500 and the
                    // ends lie on opposite sides.
                    Double det1 = eind2.y * begin1.x - eind2.x * begin1.y;
                    Double det2 = eind2.y * eind1.x - eind2.x * eind1.y;
                    // A product near zero means an end lies on stijl's line, which does not count
                    // as crossing.
                    teken = det1 * det2;
                    if (teken < -1e-6)
                    {
                        // Restores the ends to real coordinates before they are compared with
                        // intersection points.
                        begin1 += begin2;
                        eind1 += begin2;

                        // Each segment of this chain is tested against every segment of stijl
                        // until one crossing lies away from both chain ends.
                        foreach (DhGeSegment s in profielen)
                        {
                            if (stijl.snijdt(s, out resultaat))
                            {
                                // Controleer met de eerste profielen.
                                if (resultaat.Afstand(begin1) > 1e-6 && resultaat.Afstand(eind1) > 1e-6)
                                {
                                    break;
                                }
                            }
                            // Cleared when this segment gave no usable crossing, so a miss on the
                            // last segment leaves no stale point.
                            resultaat = null;
                        }
                    }
                    else
                    {
                        teken = 0;
                    }
                }
                // Either no crossing was found or the ends were not on opposite sides.
                if (resultaat == null || Math.Abs(teken) < 1e-6)
                {
                    punt = new DhGePunt(0, 0, 0);
                    return false;
                }
                // Returns a copy, so the caller cannot change the point held by the intersection
                // result.
                punt = new DhGePunt(resultaat.x, resultaat.y, resultaat.z);
                return true;
            }

            /// <summary>
            /// Cuts the chain at punt, which must lie within 0.01 of a segment end. The left part
            /// keeps the handle, the right part gets hoogsteHandle and starts on stijlNummer.
            /// </summary>
            public void splits(DhGePunt punt, Int32 hoogsteHandle, Int32 stijlNummer, out DhInterneClassTussenstijl links, out DhInterneClassTussenstijl rechts)
            {
                // Both parts are new objects; the original chain is not changed.
                links = new DhInterneClassTussenstijl();
                rechts = new DhInterneClassTussenstijl();

                Boolean eerste = true;
                // The left part inherits both attachments; its end is replaced below once the cut
                // point is reached.
                links.mBegintOp = mBegintOp;
                links.mEindigtOp = mEindigtOp;
                // The right part starts on the mullion that cut it and keeps the original end.
                rechts.mBegintOp = stijlNummer;
                rechts.mEindigtOp = mEindigtOp;

                // The left part keeps the old handle, so attachments that point to it stay valid.
                links.mHandle = mHandle;
                rechts.mHandle = hoogsteHandle;


                // Segments are moved in order. The cut point must coincide with a segment end,
                // since no segment is divided.
                for (int i = 0; i < profielen.Count; i++)
                {
                    DhGeSegment segment = profielen[i];
                    if (eerste)
                    {
                        links.Add(segment);
                        // Example: three segments with punt at the end of the second put segments
                        // 1 and 2 on the left and 3 on the right.
                        if (Math.Abs(punt.Afstand(segment.EindPunt)) < 0.01)
                        {
                            eerste = false;
                            links.mEindigtOp = stijlNummer;
                        }
                    }
                    else
                    {
                        // Everything after the cut segment belongs to the right part. If punt
                        // never matched, this part stays empty.
                        rechts.Add(segment);
                    }
                }
            }


            /// <summary>
            /// Used by splits to fill the new parts.
            /// </summary>
            private void Add(DhGeSegment profiel)
            {
                if (mProfielen == null)
                {
                    mProfielen = new List<DhGeSegment>();
                }
                mProfielen.Add(profiel);
            }

            /// <summary>
            /// Tests punt against the start and end of every segment, with a 1e-6 tolerance.
            /// </summary>
            private Boolean puntOp(DhGePunt punt)
            {
                if (profielen == null || profielen.Count <= 0)
                {
                    return false;
                }
                foreach (DhGeSegment pro in profielen)
                {
                    if (punt.Afstand(pro.BeginPunt) < 1e-6)
                    {
                        return true;
                    }
                    if (punt.Afstand(pro.EindPunt) < 1e-6)
                    {
                        return true;
                    }
                }
                return false;
            }


            /// <summary>
            /// Returns the first intersection of profiel with any segment of this chain.
            /// </summary>
            private Boolean snijdt(DhGeSegment profiel, out DhGePunt punt)
            {
                foreach (DhGeSegment pro in profielen)
                {
                    // Snij returns all intersection points; only the first one is used.
                    DhGePunten snijpunten = profiel.Snij(pro);
                    if (snijpunten.Count > 0)
                    {
                        // A copy of the point, so the result list can be dropped.
                        punt = new DhGePunt(snijpunten[0]);
                        return true;
                    }
                }
                punt = new DhGePunt(0, 0, 0);
                return false;
            }


            /// <summary>
            /// First point of the chain, or (0,0,0) when the chain is empty.
            /// </summary>
            private void startPunt(out DhGePunt punt)
            {
                DhGeSegment eerste = null;
                punt = null;
                if (profielen != null && profielen.Count >= 1)
                {
                    eerste = profielen.First();
                }
                if (eerste != null)
                {
                    punt = eerste.BeginPunt;
                }
                // Also covers a first segment whose BeginPunt is null.
                if (punt == null)
                {
                    punt = new DhGePunt(0, 0, 0);
                }
            }

            /// <summary>
            /// Last point of the chain, or (0,0,0) when the chain is empty.
            /// </summary>
            private void eindPunt(out DhGePunt punt)
            {
                DhGeSegment laats = null;
                punt = null;
                if (profielen != null && profielen.Count >= 1)
                {
                    laats = profielen.Last();
                }
                if (laats != null)
                {
                    punt = laats.EindPunt;
                }
                if (punt == null)
                {
                    punt = new DhGePunt(0, 0, 0);
                }
            }
        };

        /// <summary>
        /// Takes the first profile from the list and joins every profile that touches its head or
        /// tail, reversing it where needed. Joined profiles are removed from the list. Returns
        /// false when the list is empty.
        /// </summary>
        private bool sorteerKopStaart(List<DhKozijnProfielPlaatsing> profielen, out DhInterneClassTussenstijl ketting)
        {
            DhGePunt kop;
            DhGePunt staart;
            Boolean herhaal = true;

            // The chain is created even when false is returned, so the out value is never null.
            ketting = new DhInterneClassTussenstijl();
            // Is die er wel?
            if (profielen == null || !(profielen.Count > 0))
            {
                return false;
            }

            // The first remaining profile seeds the chain; its ends become the head and tail.
            DhKozijnProfielPlaatsing lm = profielen[0];
            profielen.RemoveAt(0);
            ketting.profielen.Add(lm.Segment);
            // kop is the free start of the chain and staart its free end; both move as segments
            // are joined.
            kop = lm.Segment.BeginPunt;
            staart = lm.Segment.EindPunt;

            // Repeats until a full pass joins nothing. Every join restarts the pass, because the
            // list has changed. Example: A(0,0 to 0,5), C(0,10 to 0,15), B(0,5 to 0,10) join as A,
            // B, C.
            while (herhaal)
            {
                herhaal = false;
                // Scans the remaining profiles for one that touches either end.
                for (int ri = 0; ri < profielen.Count; ri++)
                {
                    lm = profielen[ri];

                    DhGePunt pbegin = lm.Segment.BeginPunt;
                    DhGePunt peind = lm.Segment.EindPunt;

                    // eind aansluiten op staart van het lijntje
                    if (kop.Afstand(pbegin) < 1e-6)
                    {
                        profielen.RemoveAt(ri);
                        // Turns the segment around in place, which also changes the segment that
                        // the placement holds.
                        lm.Segment.DraaiOm();
                        ketting.profielen.Insert(0, lm.Segment);
                        kop = peind;
                        herhaal = true;
                        break;
                    }
                    else if (kop.Afstand(peind) < 1e-6)
                    {
                        // A segment ending at the head is prepended as it is, and its start
                        // becomes the new head.
                        profielen.RemoveAt(ri);
                        ketting.profielen.Insert(0, lm.Segment);
                        kop = pbegin;
                        herhaal = true;
                        break;
                    }
                    else if (staart.Afstand(pbegin) < 1e-6)
                    {
                        // A segment starting at the tail is appended as it is, and its end becomes
                        // the new tail.
                        profielen.RemoveAt(ri);
                        ketting.profielen.Add(lm.Segment);
                        staart = peind;
                        herhaal = true;
                        break;
                    }
                    else if (staart.Afstand(peind) < 1e-6)
                    {
                        // A segment ending at the tail is reversed and appended; its old start
                        // becomes the new tail.
                        profielen.RemoveAt(ri);
                        lm.Segment.DraaiOm();
                        ketting.profielen.Add(lm.Segment);
                        staart = pbegin;
                        herhaal = true;
                        break;
                    }
                }
            }
            // Profiles that touch neither end stay in the list for the next call, which starts a
            // new chain.
            return true;
        }

        /// <summary>
        /// Records which transoms each mullion starts or ends on and the reverse, then cuts
        /// transoms where a mullion crosses them. Handle is the next free number.
        /// </summary>
        private void splitsTussenstijlen(List<DhInterneClassTussenstijl> tussenStijlen, List<DhInterneClassTussenstijl> tussenKalven, Int32 handle)
        {
            // Holds testEindpuntEindigtOp's answer: 0 none, 1 start, 2 end.
            Int32 result = 0;
            // 
            // Bepaal begintOp en eindigtOp
            //
            foreach (DhInterneClassTussenstijl stltje in (tussenStijlen))
            {
                // Each mullion is tested against every transom. A later match for the same end
                // overwrites an earlier one.
                foreach (DhInterneClassTussenstijl kltje in (tussenKalven))
                {
                    // is het eindpunt aangesloten op dit kaltje?
                    result = stltje.testEindpuntEindigtOp(kltje);
                    if (result != 0)
                    {
                        if (1 == result)
                        {
                            // The mullion starts on this transom, so its begintOp gets the
                            // transom's handle.
                            stltje.begintOp = kltje.handle;
                        }
                        if (2 == result)
                        {
                            stltje.eindigtOp = kltje.handle;
                        }
                    }
                }
            }

            // The same test the other way round, recording which mullions the transoms start or
            // end on.
            foreach (DhInterneClassTussenstijl kltje in (tussenKalven))
            {
                foreach (DhInterneClassTussenstijl stltje in (tussenStijlen))
                {
                    // is het eindpunt aangesloten op dit stijltje?
                    result = kltje.testEindpuntEindigtOp(stltje);
                    if (result != 0)
                    {
                        if (1 == result)
                        {
                            // The transom starts on this mullion, so its begintOp gets the
                            // mullion's handle.
                            kltje.begintOp = stltje.handle;
                        }
                        if (2 == result)
                        {
                            kltje.eindigtOp = stltje.handle;
                        }
                    }
                }
            }
            //
            // Split items in tussenkalven
            //
            for (int i = 0; i < tussenKalven.Count; i++)
            {
                // Only transoms are cut here; mullions stay whole.
                DhInterneClassTussenstijl kalf = tussenKalven[i];
                // Records whether this transom was replaced by two parts.
                Boolean gesplits = false;
                foreach (DhInterneClassTussenstijl stijl in (tussenStijlen))
                {
                    DhGePunt splits;
                    // Cuts the transom at the first mullion that crosses it away from the
                    // transom's own ends.
                    if (kalf.snijdt(stijl, out splits))
                    {
                        DhInterneClassTussenstijl kalfr;
                        DhInterneClassTussenstijl kalfl;
                        // The right part gets the next free handle; the left part keeps the
                        // transom's handle and now ends on this mullion.
                        kalf.splits(splits, handle, stijl.handle, out kalfl, out kalfr);
                        // No right part means the crossing did not fall on a segment end; the
                        // transom is kept whole.
                        if (kalfr.profielen == null || kalfr.profielen.Count <= 0)
                        {
                            break;
                        }
                        // The two parts go to the end of the list, so they are checked again
                        // against the other mullions.
                        tussenKalven.Add(kalfl);
                        tussenKalven.Add(kalfr);
                        gesplits = true;
                        // Keeps handles unique for any further cuts of the parts.
                        handle++;
                        break;
                    }
                }
                if (gesplits)
                {
                    // Index i is reused after the removal, so nothing is skipped.
                    tussenKalven.RemoveAt(i);
                    i--;
                    gesplits = false;
                }
            }
        }

        /// <summary>
        /// Schrijft een gridvlak van het kozijn met zijn vulling weg als sjabloonvlak.
        /// </summary>
        private void verwerkKozijnVlak(FrameGridCell vlak)
        {
            // The session view supplies the panel, door, window and roster colours written below.
            DhKozijnSessie Kozijn2025 = DhKozijnSessieFactory.Huidig();
            // A cell without a filling writes nothing and adds to no count.
            DhKozijnVullingPlaatsing vulling = vlak.GeefVulling();
            if (vulling == null)
            {
                return;
            }

            // The direction chooses between the fixed, door and window outputs below.
            DhKozijnVullingDraaiRichtingEnum richting = vulling.BewegingsKarakteristiek;
            // Fixed fillings are written as a Vast or Paneel plane and counted as glass or panel.
            if (richting == DhKozijnVullingDraaiRichtingEnum.VastBinnen || richting == DhKozijnVullingDraaiRichtingEnum.VastBuiten)
            {
                // Stays transparent when no build-in element is known, so unknown fixed fillings
                // count as glass.
                Boolean doorzichtig = true;
                DhKozijnVullingVastPlaatsing vastPlaatsing = null;
                // For a divided filling the first inner placement decides the material and
                // transparency.
                if (vulling.IsVerdeeld)
                {
                    vastPlaatsing = vulling.InnerVullingPlaatsingen.FirstOrDefault() as DhKozijnVullingVastPlaatsing;
                }
                else
                {
                    vastPlaatsing = vulling as DhKozijnVullingVastPlaatsing;
                }
                // A fixed placement that is not transparent counts as a panel.
                if (vastPlaatsing != null && vastPlaatsing.InbouwElement != null)
                {
                    doorzichtig = vastPlaatsing.InbouwElement.IsDoorzichtig;
                }

                // The plane is added under the current node, which during leesKozijn is the Kozijn
                // plane's Base.
                voegToe("Vlak");
                if (doorzichtig)
                {
                    // Total and presence counters rise together; the inside or outside slot
                    // follows below.
                    mAantalGlasvlakken[0]++;
                    mHeeftBeglazing++;
                    zetAttribuut("type", "Vast");
                }
                else
                {
                    mAantalPanelen[0]++;
                    mHeeftPanelen++;
                    zetAttribuut("type", "Paneel");
                    // Panels get the view's panel colour in the same "r,g,b" plus name form that
                    // GeefKleur reads.
                    DhKleur paneelKleur = Kozijn2025.Aanzicht.ProfielKleuren.KleurPaneel?.Kleur;
                    if (paneelKleur != null)
                    {
                        Color paneelKleurWaarde = paneelKleur.RGBA.Value;
                        zetAttribuut("color", $"{paneelKleurWaarde.R},{paneelKleurWaarde.G},{paneelKleurWaarde.B}");
                        zetAttribuut("colorName", paneelKleur.Naam);
                    }
                }

                // Only outside glazing is written with a GlasCS element; its absence means inside
                // when read back.
                if (DhKozijnVullingDraaiRichtingEnum.VastBuiten == richting)
                {
                    voegToe("Desc");
                    voegToe("GlasCS");
                    zetWaarde("Bu");
                    sluitAf("GlasCS");
                    sluitAf("Desc");
                    if (doorzichtig)
                    {
                        mAantalGlasvlakken[2]++;
                    }
                    else
                    {
                        mAantalPanelen[2]++;
                    }
                }
                else if (doorzichtig)
                {
                    mAantalGlasvlakken[1]++;
                }
                else
                {
                    mAantalPanelen[1]++;
                }

                // The filling name is written as Materiaal, which verwerkDeVlakken matches against
                // the series' fixed fillings by name.
                String vastMateriaal = vulling.Vulling.Naam;
                voegToe("Karakteristiek");
                // The numeric direction value, which the kBCB readers cast straight back.
                zetWaarde((Int32)vulling.BewegingsKarakteristiek);
                sluitAf("Karakteristiek");
                voegToe("Materiaal");
                zetWaarde(vastMateriaal);
                sluitAf("Materiaal");
                // Written only when the fixed placement has a build-in element.
                if (vastPlaatsing != null && vastPlaatsing.InbouwElement != null)
                {
                    voegToe("MateriaalVoorkeur");
                    zetWaarde(vastPlaatsing.InbouwElement.Naam);
                    sluitAf("MateriaalVoorkeur");
                }
                // Written only when the fixed placement has an instance to identify it.
                if (vastPlaatsing != null && vastPlaatsing.Instantie != null)
                {
                    voegToe("MateriaalWuid");
                    zetWaarde(vastPlaatsing.Instantie.WriteWuidString());
                    sluitAf("MateriaalWuid");
                }
                // Only divided fillings write RoedeVerdeling.
                if (vulling.IsVerdeeld)
                {
                    String verdelingBreedte = vulling.mVerdeling.Width.ToString();
                    String verdelingHoogte = vulling.mVerdeling.Height.ToString();
                    voegToe("RoedeVerdeling");
                    // Example: a 2 by 3 division is written as "2:3". verwerkDeVlakken parses it
                    // back into a split of the plane.
                    zetWaarde(verdelingBreedte + ":" + verdelingHoogte);
                    sluitAf("RoedeVerdeling");
                }
                // Only the first roster of the placement is written, and it counts once.
                if (vastPlaatsing != null && vastPlaatsing.Ventilatieroosters.Count > 0)
                {
                    voegToe("Suskast");
                    DhKleur roosterKleur = Kozijn2025.Aanzicht.ProfielKleuren.KleurRooster?.Kleur;
                    if (roosterKleur != null)
                    {
                        Color roosterKleurWaarde = roosterKleur.RGBA.Value;
                        zetAttribuut("color", $"{roosterKleurWaarde.R},{roosterKleurWaarde.G},{roosterKleurWaarde.B}");
                        zetAttribuut("colorName", roosterKleur.Naam);
                    }
                    // The roster's instance identifier goes into the wuid attribute;
                    // verwerkDeVlakken passes it on as RoosterWuid.
                    DhKozijnVentilatierooster rooster = vastPlaatsing.Ventilatieroosters[0].Ventilatierooster;
                    zetAttribuut("wuid", rooster.Instantie.WriteWuidString());
                    zetWaarde(rooster.Naam);
                    sluitAf("Suskast");
                    // One roster per plane raises the count, whatever the list held.
                    mAantalSuskasten++;
                }
                // Base holds the outer contour first and the daylight contour second. vindPolygoon
                // takes the first Profielen it meets, so the outer contour decides which cells the
                // plane covers.
                voegToe("Base");
                // Fixed fillings are written with rebate 0, so their profiles get no Desc element.
                voegToe(vulling.Buitenkant, 0, false);
                // The dagmaat flag marks this Profielen with dagmaat="true".
                voegToe(vulling.Dagmaat, 0, true);
                sluitAf("Base");
                sluitAf("Vlak");
                return;
            }

            // raamType and sponning are written to the XML; DraaiBinnenLinks and any direction not
            // listed here keep 0 and 0.
            Int32 raamType = 0;
            Int32 sponning = 0;
            // raamType and sponning go into the XML. A sponning of 10 marks an outside-opening
            // sash in the bits read by voegToe.
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks)
            {
                sponning = 10;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts)
            {
                raamType = 1;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts)
            {
                raamType = 1;
                sponning = 10;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal)
            {
                raamType = 2;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet)
            {
                raamType = 3;
                sponning = 10;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet)
            {
                raamType = 15;
                sponning = 10;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet)
            {
                raamType = 16;
                sponning = 10;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal)
            {
                raamType = 4;
            }
            if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal)
            {
                raamType = 5;
            }

            // Both are filled by isDitVlakEenDeur and written further down.
            String materiaal;
            Int32 deurmodel;
            // Doors are recognized from the filling kind; every other turning filling is written
            // as a window below.
            if (isDitVlakEenDeur(vlak, out materiaal, out deurmodel))
            {
                // A door counts in deuren only, not in ramen.
                mAantalDeuren[0]++;
                // sponning 0 means the sash opens inward, so the inside count is raised.
                if (sponning == 0)
                {
                    mAantalDeuren[1]++;
                }
                else
                {
                    mAantalDeuren[2]++;
                }

                // Stretching rectangles are written with a BCBdeur reference instead of glass
                // details.
                DhKozijnVullingRekkendeRechthoekPlaatsing deurRechthoek = vlak.GeefVulling() as DhKozijnVullingRekkendeRechthoekPlaatsing;
                DhKozijnVullingVastPlaatsing deurVulling = null;
                voegToe("Vlak");
                zetAttribuut("type", "Deur");
                // Only for fillings that are not a stretching rectangle does the inner filling
                // decide between glass and panel.
                if (deurRechthoek == null)
                {
                    Boolean deurGlas = true;
                    if (vulling.IsVerdeeld)
                    {
                        deurVulling = vulling.InnerVullingPlaatsingen.FirstOrDefault() as DhKozijnVullingVastPlaatsing;
                    }
                    // Falls back to the single inner placement when the divided list gave nothing.
                    if (deurVulling == null)
                    {
                        deurVulling = vulling.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    }
                    if (deurVulling?.InbouwElement != null)
                    {
                        deurGlas = deurVulling.InbouwElement.IsDoorzichtig;
                    }
                    if (deurGlas)
                    {
                        mHeeftBeglazing++;
                    }
                    else
                    {
                        mHeeftPanelen++;
                    }

                    // Edge profiles of the inner placement; the bottom wing profile is taken from
                    // them below.
                    List<DhKozijnProfielPlaatsing> randProfielen = vulling.InnerVullingPlaatsing?.Relatie.BevatRandprofielen;
                    if (randProfielen != null)
                    {
                        // Find returns null when no bottom edge runs along -X, and the chained
                        // member access then throws.
                        DhInstantie onderVleugel = randProfielen.Find(c => c.Segment.GeefEindRichting().isCodirectionalTo(-DhGeRichting.XAs(), 0.9999)).ProfielSet.BasisProfiel.Instantie;
                        if (onderVleugel != null)
                        {
                            String onderVleugelWuid = onderVleugel.WriteWuidString();
                            zetAttribuut("Ondervleugel", onderVleugelWuid);
                        }
                    }
                }
                // Example: a door leaf divided 2 by 1 gets roedes="2:1", which verwerkDeVlakken
                // reads back as glass bars for the door.
                if (deurVulling != null && deurVulling.IsVerdeeld)
                {
                    Size deurVerdeling = deurVulling.mVerdeling;
                    zetAttribuut("roedes", $"{deurVerdeling.Width}:{deurVerdeling.Height}");
                }

                // The door colour from the view, in the same form as the other colours.
                DhKleur deurKleur = Kozijn2025.Aanzicht.ProfielKleuren.KleurDeur?.Kleur;
                if (deurKleur != null)
                {
                    Color deurKleurWaarde = deurKleur.RGBA.Value;
                    zetAttribuut("color", $"{deurKleurWaarde.R},{deurKleurWaarde.G},{deurKleurWaarde.B}");
                    zetAttribuut("colorName", deurKleur.Naam);
                }

                // verwerkDeVlakken finds this Data element and reads the dubbel attribute of its
                // DeurType child.
                voegToe("Data");
                zetAttribuut("data", "ALFA");
                voegToe("DeurType");
                // Read back in verwerkDeVlakken, where a value containing "ja" turns the door into
                // a split plane of 2 by 1.
                if (vulling.IsVerdeeld)
                {
                    zetAttribuut("dubbel", "ja");
                }
                // 0 when the door's fixed placement is opaque and 1 otherwise, as set by
                // isDitVlakEenDeur.
                zetWaarde(deurmodel);
                sluitAf("DeurType");
                voegToe("Deurbreedte");
                // Fixed door width and height; they are not taken from the cell.
                zetWaarde(830.0);
                sluitAf("Deurbreedte");
                voegToe("Deurhoogte");
                zetWaarde(2315.0);
                sluitAf("Deurhoogte");
                voegToe("Materiaalloos");
                zetWaarde("0");
                sluitAf("Materiaalloos");
                voegToe("KlinkSymbool");
                zetWaarde("1");
                sluitAf("KlinkSymbool");
                sluitAf("Data");

                // The stretching rectangle's identifier lets verwerkDeVlakken rebuild the same
                // door from the wuid.
                if (deurRechthoek != null)
                {
                    voegToe("BCBdeur");
                    zetAttribuut("wuid", deurRechthoek.Rechthoek.Instantie.WriteWuidString());
                    zetWaarde(deurRechthoek.Rechthoek.Naam);
                    sluitAf("BCBdeur");
                }
                // The same model number again; readers outside the kBCB branches take the
                // direction from it.
                voegToe("DeurModel");
                zetWaarde(deurmodel);
                sluitAf("DeurModel");
                // The kBCB readers use this value as the door's direction.
                voegToe("Karakteristiek");
                zetWaarde((Int32)vulling.BewegingsKarakteristiek);
                sluitAf("Karakteristiek");
                voegToe("Materiaal");
                zetWaarde(materiaal);
                sluitAf("Materiaal");
                if (deurVulling != null && deurVulling.InbouwElement != null)
                {
                    voegToe("MateriaalVoorkeur");
                    zetWaarde(deurVulling.InbouwElement.Naam);
                    sluitAf("MateriaalVoorkeur");
                }
                if (deurVulling != null && deurVulling.Instantie != null)
                {
                    voegToe("MateriaalWuid");
                    zetWaarde(deurVulling.Instantie.WriteWuidString());
                    sluitAf("MateriaalWuid");
                }
                // Door rosters are written straight under the door plane, where verwerkDeVlakken
                // searches for them.
                if (deurVulling != null && deurVulling.Ventilatieroosters.Count > 0)
                {
                    voegToe("Suskast");
                    DhKleur deurRoosterKleur = Kozijn2025.Aanzicht.ProfielKleuren.KleurRooster?.Kleur;
                    if (deurRoosterKleur != null)
                    {
                        Color deurRoosterKleurWaarde = deurRoosterKleur.RGBA.Value;
                        zetAttribuut("color", $"{deurRoosterKleurWaarde.R},{deurRoosterKleurWaarde.G},{deurRoosterKleurWaarde.B}");
                        zetAttribuut("colorName", deurRoosterKleur.Naam);
                    }
                    DhKozijnVentilatierooster deurRooster = deurVulling.Ventilatieroosters[0].Ventilatierooster;
                    zetAttribuut("wuid", deurRooster.Instantie.WriteWuidString());
                    zetWaarde(deurRooster.Naam);
                    sluitAf("Suskast");
                    mAantalSuskasten++;
                }
                // The door's contours are written with the sash's rebate bits, so outward doors
                // get GlasCS and GlasPS "Bu" on their profiles.
                voegToe("Base");
                // Example: sponning 10 is binary 1010, so 10 & 3 = 2 writes GlasCS and 10 & 12 = 8
                // writes GlasPS.
                voegToe(vulling.Buitenkant, sponning, false);
                voegToe(vulling.Dagmaat, sponning, true);
                // The leaf's inner fixed filling is nested as its own Vast plane;
                // GeefVlakDefinities and verwerkDeVlakken do not list it as a separate plane.
                if (vulling.InnerVullingPlaatsing != null)
                {
                    voegToe("Vlak");
                    zetAttribuut("type", "Vast");
                    voegToe("Materiaal");
                    zetWaarde(vulling.InnerVullingPlaatsing.Vulling.Naam);
                    sluitAf("Materiaal");
                    voegToe("Base");
                    // Only the daylight contour of the inner filling is written, with the sash's
                    // rebate bits.
                    voegToe(vulling.InnerVullingPlaatsing.Dagmaat, sponning, true);
                    sluitAf("Base");
                    sluitAf("Vlak");
                }
                sluitAf("Base");
                sluitAf("Vlak");
                return;
            }

            // Everything not fixed and not a door is counted and written as a window.
            mAantalRamen[0]++;
            if (sponning == 0)
            {
                mAantalRamen[1]++;
            }
            else
            {
                mAantalRamen[2]++;
            }

            // Shared wings are written as "DubbelRaam"; bars are only written for a single sash.
            DhKozijnVullingRekkendeRechthoekPlaatsing raamRechthoek = vulling as DhKozijnVullingRekkendeRechthoekPlaatsing;
            // A window counts as glazed unless its inner fixed filling says otherwise.
            Boolean raamGlas = true;
            DhKozijnVullingVastPlaatsing raamVulling = null;
            // For a divided window the first inner placement stands for all of them.
            if (vulling.IsVerdeeld)
            {
                raamVulling = vulling.InnerVullingPlaatsingen.FirstOrDefault() as DhKozijnVullingVastPlaatsing;
            }
            else
            {
                raamVulling = vulling.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
            }
            if (raamVulling != null && raamVulling.InbouwElement != null)
            {
                raamGlas = raamVulling.InbouwElement.IsDoorzichtig;
            }
            // Presence counters only; the window counts above already rose.
            if (raamGlas)
            {
                mHeeftBeglazing++;
            }
            else
            {
                mHeeftPanelen++;
            }

            voegToe("Vlak");
            // verwerkDeVlakken turns DubbelRaam into a split plane of 2 by 1 with a wing filling
            // that has stolp profiles where it can find one.
            if (vulling.IsVerdeeld)
            {
                zetAttribuut("type", "DubbelRaam");
            }
            else
            {
                zetAttribuut("type", "Raam");
                // Glass bars are written only for a single sash whose inner filling is divided.
                if (raamVulling != null && raamVulling.IsVerdeeld)
                {
                    Size raamVerdeling = raamVulling.mVerdeling;
                    zetAttribuut("roedes", $"{raamVerdeling.Width}:{raamVerdeling.Height}");
                }
            }

            DhKleur raamKleur = Kozijn2025.Aanzicht.ProfielKleuren.KleurDraaiendDeel?.Kleur;
            if (raamKleur != null)
            {
                Color raamKleurWaarde = raamKleur.RGBA.Value;
                zetAttribuut("color", $"{raamKleurWaarde.R},{raamKleurWaarde.G},{raamKleurWaarde.B}");
                zetAttribuut("colorName", raamKleur.Naam);
            }

            // Non-kBCB readers turn this number back into a direction with
            // vertaalSjabloonRaamType.
            voegToe("RaamType");
            zetWaarde(raamType);
            sluitAf("RaamType");
            // A stretching rectangle window carries its identifier so verwerkDeVlakken can rebuild
            // it from the wuid.
            if (raamRechthoek != null)
            {
                voegToe("BCBraam");
                zetAttribuut("wuid", raamRechthoek.Rechthoek.Instantie.WriteWuidString());
                zetWaarde(raamRechthoek.Rechthoek.Naam);
                sluitAf("BCBraam");
            }
            // The kBCB readers take the window direction from this value.
            voegToe("Karakteristiek");
            zetWaarde((Int32)vulling.BewegingsKarakteristiek);
            sluitAf("Karakteristiek");
            voegToe("Materiaal");
            zetWaarde(vulling.Vulling.Naam);
            sluitAf("Materiaal");
            if (raamVulling != null)
            {
                if (raamVulling.InbouwElement != null)
                {
                    voegToe("MateriaalVoorkeur");
                    zetWaarde(raamVulling.InbouwElement.Naam);
                    sluitAf("MateriaalVoorkeur");
                }
                if (raamVulling.Instantie != null)
                {
                    voegToe("MateriaalWuid");
                    zetWaarde(raamVulling.Instantie.WriteWuidString());
                    sluitAf("MateriaalWuid");
                }
            }

            // The window contours are written with the sash's rebate bits.
            voegToe("Base");
            voegToe(vulling.Buitenkant, sponning, false);
            voegToe(vulling.Dagmaat, sponning, true);
            // The glass inside the sash is nested as a Vast plane; verwerkDeVlakken reads its
            // Suskast and Tussenstijl from here.
            voegToe("Vlak");
            zetAttribuut("type", "Vast");
            // Without an inner placement the nested plane has no Materiaal.
            if (vulling.InnerVullingPlaatsing != null)
            {
                voegToe("Materiaal");
                zetWaarde(vulling.InnerVullingPlaatsing.Vulling.Naam);
                sluitAf("Materiaal");
            }
            // The window's roster is written inside the nested Vast plane, not directly under the
            // window plane.
            if (raamVulling != null && raamVulling.Ventilatieroosters.Count > 0)
            {
                voegToe("Suskast");
                DhKleur raamRoosterKleur = Kozijn2025.Aanzicht.ProfielKleuren.KleurRooster?.Kleur;
                if (raamRoosterKleur != null)
                {
                    Color raamRoosterKleurWaarde = raamRoosterKleur.RGBA.Value;
                    zetAttribuut("color", $"{raamRoosterKleurWaarde.R},{raamRoosterKleurWaarde.G},{raamRoosterKleurWaarde.B}");
                    zetAttribuut("colorName", raamRoosterKleur.Naam);
                }
                DhKozijnVentilatierooster raamRooster = raamVulling.Ventilatieroosters[0].Ventilatierooster;
                zetAttribuut("wuid", raamRooster.Instantie.WriteWuidString());
                zetWaarde(raamRooster.Naam);
                sluitAf("Suskast");
                mAantalSuskasten++;
            }
            // The nested plane holds the sash outline with rebate 0 and, when present, the glass
            // daylight contour.
            voegToe("Base");
            voegToe(vulling.Buitenkant, 0, false);
            if (vulling.InnerVullingPlaatsing != null)
            {
                // The glass contour takes the sash's rebate bits, like the outer sash contours
                // above.
                voegToe(vulling.InnerVullingPlaatsing.Dagmaat, sponning, true);
            }
            sluitAf("Base");
            sluitAf("Vlak");
            sluitAf("Base");
            sluitAf("Vlak");
        }

        /// <summary>
        /// Schrijft de tussenstijlen en tussenkalven van het kozijn weg.
        /// </summary>
        public void verwerkKozijnStijlen(DhKozijnSegment kozijnSegment)
        {
            // A null segment writes no mullions.
            if (kozijnSegment == null)
            {
                return;
            }

            // Inner profiles are sorted by orientation before being joined into chains.
            List<DhKozijnProfielPlaatsing> verticaleProfielen = new List<DhKozijnProfielPlaatsing>();
            List<DhKozijnProfielPlaatsing> horizontaleProfielen = new List<DhKozijnProfielPlaatsing>();
            List<DhInterneClassTussenstijl> tussenStijlen = new List<DhInterneClassTussenstijl>();
            List<DhInterneClassTussenstijl> tussenKalven = new List<DhInterneClassTussenstijl>();

            // Only profiles marked as inner placements are exported as mullions or transoms; the
            // outer frame is written elsewhere.
            foreach (DhKozijnProfielPlaatsing profiel in kozijnSegment.Aanzicht.AlleProfielen)
            {
                if (profiel.IsTussenPlaatsing)
                {
                    // IsVerticaal(true) decides the orientation; everything else counts as a
                    // transom.
                    if (profiel.IsVerticaal(true))
                    {
                        verticaleProfielen.Add(profiel);
                    }
                    else
                    {
                        horizontaleProfielen.Add(profiel);
                    }
                }
            }
            // With no inner profiles no TussenStijl elements are written.
            if (verticaleProfielen.Count <= 0 && horizontaleProfielen.Count <= 0)
            {
                return;
            }

            // Receives each new chain from sorteerKopStaart.
            DhInterneClassTussenstijl ketting = null;
            Int32 handle = 1;
            // Each call takes one joined chain from the list; handles are numbered from 1,
            // mullions first, so 0 can mean "the outer frame".
            while (sorteerKopStaart(verticaleProfielen, out ketting))
            {
                ketting.handle = handle;
                handle++;
                tussenStijlen.Add(ketting);
            }
            while (sorteerKopStaart(horizontaleProfielen, out ketting))
            {
                ketting.handle = handle;
                handle++;
                tussenKalven.Add(ketting);
            }
            // Records the attachments, then cuts transoms where mullions cross them; the cut parts
            // are written as separate entries.
            splitsTussenstijlen(tussenStijlen, tussenKalven, handle);

            // Mullions are written first, each with its handle, optional attachments and profiles.
            foreach (DhInterneClassTussenstijl stijl in tussenStijlen)
            {
                voegToe("TussenStijl");
                voegToe("Handle");
                zetWaarde(stijl.handle);
                sluitAf("Handle");
                // 0 means the frame edge and is left out of the XML.
                if (stijl.begintOp != 0)
                {
                    voegToe("BeginOp");
                    zetWaarde(stijl.begintOp);
                    sluitAf("BeginOp");
                }
                if (stijl.eindigtOp != 0)
                {
                    voegToe("EindeOp");
                    zetWaarde(stijl.eindigtOp);
                    sluitAf("EindeOp");
                }
                // Each segment is written with its own offset, width and rebate bits.
                voegToe("Profielen");
                foreach (DhGeSegment segment in stijl.profielen)
                {
                    voegToeTussenstijlMetSponning(segment);
                }
                sluitAf("Profielen");
                sluitAf("TussenStijl");
            }
            // Transoms use the same element name as mullions; readers decide orientation from the
            // profile points.
            foreach (DhInterneClassTussenstijl kalf in tussenKalven)
            {
                voegToe("TussenStijl");
                voegToe("Handle");
                zetWaarde(kalf.handle);
                sluitAf("Handle");
                if (kalf.begintOp != 0)
                {
                    voegToe("BeginOp");
                    zetWaarde(kalf.begintOp);
                    sluitAf("BeginOp");
                }
                if (kalf.eindigtOp != 0)
                {
                    voegToe("EindeOp");
                    zetWaarde(kalf.eindigtOp);
                    sluitAf("EindeOp");
                }
                voegToe("Profielen");
                foreach (DhGeSegment segment in kalf.profielen)
                {
                    voegToeTussenstijlMetSponning(segment);
                }
                sluitAf("Profielen");
                sluitAf("TussenStijl");
            }
        }

        /// <summary>
        /// Collects the end position of every row and column in real units from the frame profiles
        /// and the mullions. The 0 start edge is left out.
        /// </summary>
        private void geefRijenEnKolommen(DhInterneClassAfmetingInformatie afmetingInfo, out List<Double> rijen, out List<Double> kolommen)
        {
            // Both lists are non-null; without a box they stay empty.
            rijen = new List<Double>();
            kolommen = new List<Double>();


            // A null box leaves both lists empty.
            if (afmetingInfo == null)
            {
                return;
            }
            // Template width and height; positions below are relative to the lower-left corner.
            Double breedte = afmetingInfo.rechtsboven.x - afmetingInfo.linksonder.x;
            Double hoogte = afmetingInfo.rechtsboven.y - afmetingInfo.linksonder.y;

            // Receives the same positions as the kol and row lists but is not used for the result.
            DhInterneClassStijlVerdeling mV = new DhInterneClassStijlVerdeling(breedte, hoogte);

            // Kolommen in horizontale richting ---breedte
            // Rijen in vertikale richting      ---hoogte
            List<Double> kol = new List<double>();
            // row plays the same role as kol for heights: outer edges 0 and the full height, with
            // inner borders sorted between them.
            List<Double> row = new List<double>();
            kol.Add(0);
            kol.Add(breedte);
            row.Add(0);
            row.Add(hoogte);

            //Kijk eerst naar de basis-element. Hieronder zitten alle belangrijke profielen
            //Dus aan dat element koppelen we alle tussenstijlen (indien aanwezig).
            XmlElement geometrieElement = null;
            // Recursive search from the root, since the Kozijn plane sits inside the Spouw plane.
            XmlElement vlakElement = vind("Vlak", "type", "Kozijn", mElement);

            if (vlakElement != null) 
            { 
                // The frame outline and its mullions live under this Base.
                geometrieElement = vind("Base", vlakElement, false);
            }
            if (geometrieElement != null)
            {
                // The first Profielen directly under Base is the frame outline written by
                // voegToeMetSponning.
                geometrieElement = vind("Profielen", geometrieElement, false);
                // Recursive, so every Profiel nested under the outline's Profielen counts.
                vindAlle("Profiel", geometrieElement, true, out var profielen);
                //
                // Tussenstijlen hebben een aparte handeling, dus die moeten even snel onder basis geschoven worden.
                //
                XmlElement eltjeVoorVerdelingHorizontaalVertikaal = vind("Base", vlakElement, false);
                // Recursive, so TussenStijl elements inside nested planes under Base also add
                // their profiles.
                vindAlle("Tussenstijl", eltjeVoorVerdelingHorizontaalVertikaal, true, out var eltjes);
                for (int ie = 0; ie < eltjes.Count; ie++)
                {
                    XmlElement eltje = eltjes[ie];
                    // Only the profiles of each TussenStijl are taken; handles and attachments are
                    // not used here.
                    vindAlle("Profiel", eltje, true, out var pp);
                    profielen.AddRange(pp);
                }

                // Each profile ends up in kol or row by its midpoint.
                for (int pi = 0; pi < profielen.Count; pi++)
                {
                    XmlElement punt;
                    DhGePunt beginpunt, eindpunt;
                    Double mid = -1;
                    Int32 res;
                    Boolean gebruikt = false;
                    // Each profile is handled once per outer pass; running the inner loop again
                    // only inserts values that are already there.
                    for (int pp = 0; pp < profielen.Count; pp++)
                    {
                        XmlElement kp = profielen[pp];
                        // Points are matched ignoring case, so "Begin" and "Einde" written by
                        // voegToe are found.
                        punt = vind("Punt", "aan", "begin", kp, false);
                        if (punt != null)
                        {
                            leesWaarde(punt, out beginpunt);
                            punt = vind("Punt", "aan", "einde", kp, false);
                            if (punt != null)
                            {
                                leesWaarde(punt, out eindpunt);
                                // A profile that runs more up than across is a vertical border;
                                // its mid x becomes a column border.
                                if (Math.Abs((double)(beginpunt.x - eindpunt.x)) < Math.Abs((double)(beginpunt.y - eindpunt.y)))
                                {
                                    // vertikale kant
                                    mid = (eindpunt.x + beginpunt.x) * 0.5 - afmetingInfo.linksonder.x;
                                    mV.voegBreedteToe(mid);
                                    //
                                    // splits kolommen
                                    //
                                    res = 0;
                                    for (; !gebruikt && res < kol.Count; res++)
                                    {
                                        // Values within 1e-6 of an existing border are not added
                                        // twice.
                                        if (kol[res] + 1e-6 < mid) continue;
                                        // Example: frame sides at x 0 and 1200 match the existing
                                        // borders and add nothing. A mullion at 600 is inserted,
                                        // giving kol 0, 600, 1200.
                                        if (kol[res] - 1e-6 > mid) { kol.Insert(res, mid); }
                                        break;
                                    }
                                }
                                else
                                {
                                    // Horizontal profiles give row borders the same way, from
                                    // their mid y.
                                    mid = (eindpunt.y + beginpunt.y) * 0.5 - afmetingInfo.linksonder.y;
                                    mV.voegHoogteToe(mid);
                                    // horizontale kant
                                    res = 0;
                                    for (; !gebruikt && res < row.Count; res++)
                                    {
                                        if (row[res] + 1e-6 < mid) continue;
                                        if (row[res] - 1e-6 > mid) { row.Insert(res, mid); }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Drops the 0 start edge so only end positions remain; GeefRijKolomDefinities
                // turns them into sizes.
                row.RemoveAt(0);
                // Example: kol 0, 600, 1200 becomes 600, 1200, which GeefRijKolomDefinities turns
                // into two columns of 600.
                kol.RemoveAt(0);

                //
                // Verwerk resultaat: schaal naar de werkelijke afmetingen
                // 

                if (Math.Abs(afmetingInfo.ySchaal - 1.0) > 1e-6)
                {
                    // Skipped when the scale is 1 within 1e-6.
                    for (int ri = 0; ri < row.Count; ri++)
                    {
                        row[ri] *= afmetingInfo.ySchaal;
                    }
                }
                if (Math.Abs(afmetingInfo.xSchaal - 1.0) > 1e-6)
                {
                    for (int kc = 0; kc < kol.Count; kc++)
                    {
                        kol[kc] *= afmetingInfo.xSchaal;
                    }
                }
                // Copies the scaled end positions into the out lists.
                rijen.AddRange(row);
                kolommen.AddRange(kol);
            }
        }

        /// <summary>
        /// Applies the template's row and column borders to the segment's grid.
        /// </summary>
        private void verwerkDeStijlen(DhKozijnSegment Segment, DhInterneClassAfmetingInformatie afmetingInfo, DhKozijnSjabloonKeuze keuzes)
        {
            List<Double> row = new List<Double>();
            List<Double> kol = new List<Double>();
            // The end positions from the template; scaling applies only when the box's scale
            // factors differ from 1.
            geefRijenEnKolommen(afmetingInfo, out row, out kol);

            //
            // Eindelijk! verdeel het raamwerk in rijen en kolommen.
            //
            Segment.Grid.ResetNaarAfstanden(row, kol, false);
        }

        /// <summary>
        /// Builds a placement request for every template plane and places them all at once, then
        /// applies the chosen row and column sizes, frame name and profile replacements.
        /// </summary>
        private Boolean verwerkDeVlakken(DhKozijnSegment Segment, DhGePunt linksonder, DhKozijnSjabloonKeuze keuzes)
        {
            // The session provides the error list, the active series and the frame that the
            // choices are applied to.
            DhKozijnSessie Kozijn2025 = DhKozijnSessieFactory.Huidig();
            try
            {
                Boolean retval = false;

                // Requests are collected for all planes and placed together at the end, so a
                // failure places nothing.
                DhKozijnPlaatsRequests verzoeken = new DhKozijnPlaatsRequests();
                // Receives the placements made by PlaatsVullingen.
                List<DhKozijnVullingPlaatsing> laaisGeplaatst = null;
                XmlElement vlakElement = null;
                XmlElement basiselement = null;

                // Tel hoeveel soorten vullingen zijn er? (dit is bedoeld om default profielsoorten te kunnen kiezen)
                Double[] soortVlakken = new Double[3]; // VulType { kGlas, kDraaideel, kPaneel }
                // Element names directly under Geometrie; their digit sums become the daylight
                // widening for each filling kind.
                String[] soortVlakNamen = new String[3] { "Vastglas", "DraaideelGlas", "Paneel" };
                XmlElement geometrieSubElement = null;
                //Vind element met glassponning
                Boolean binnenLiggendeGlassponning = true;
                // The kinds are visited in enum order, which matches the name array.
                VulType[] glasPanelen = new VulType[] { VulType.kGlas, VulType.kDraaideel, VulType.kPaneel };
                // Names are compared ignoring case, so Geometrie is found.
                XmlElement geometrieElement = vind("geometrie", mElement);
                if (geometrieElement != null)
                {
                    foreach (VulType soort in glasPanelen)
                    {
                        geometrieSubElement = vind(soortVlakNamen[((Int32)soort)], geometrieElement, false);
                        if (geometrieSubElement != null)
                        {
                            String waarde;
                            String[] nummers = null;
                            leesWaarde(geometrieSubElement, out waarde);
                            if (waarde != null && waarde.Length > 0)
                            {
                                // Example: "4-16-4" splits into 4, 16 and 4, which sum to 24.
                                nummers = Regex.Split(waarde, @"\D+");
                            }
                            foreach (String nummer in nummers ?? new String[0])
                            {
                                if (!string.IsNullOrEmpty(nummer))
                                {
                                    // Sums accumulate across reads of the same kind, starting from
                                    // 0.
                                    soortVlakken[((Int32)soort)] += System.Int32.Parse(nummer);
                                }
                            }
                        }
                    }
                    geometrieSubElement = vind("desc", geometrieElement, false);
                    if (geometrieSubElement != null)
                    {
                        XmlElement sponningElement = vind("GlasCS", geometrieSubElement, false);
                        if (sponningElement != null)
                        {
                            String waarde = "Bi";
                            leesWaarde(sponningElement, out waarde);
                            // Any text containing "bu" means outside glazing, whatever else it
                            // says.
                            if (waarde.IndexOf("bu", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                binnenLiggendeGlassponning = false;
                            }
                            else
                            {
                                binnenLiggendeGlassponning = true;
                            }
                        }
                    }
                }
                // The Kozijn plane is found anywhere in the tree.
                vlakElement = vind("Vlak", "type", "Kozijn", mElement);

                if (vlakElement != null) 
                { 
                    basiselement = vind("Base", vlakElement, false);
                }
                if (basiselement == null)
                {
                    Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Verwerk vlakken", "Kan basis element niet vinden in sjabloon."));
                    return false;
                }
                List<XmlElement> vlakken;
                // Only the planes directly under the Kozijn Base become fillings.
                vindAlle("Vlak", basiselement, false, out vlakken);
                if (vlakken == null || vlakken.Count <= 0)
                {
                    Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Verwerk vlakken", "Geen vlakken gevonden in sjabloon."));
                    return false;
                }


                // The frame profile the user chose; inside is preferred when both are set.
                DhKozijnProfielSet voorkeurKozijnProfiel = null;
                // keuzes is dereferenced without a check; schrijfKozijn replaces a null with an
                // empty choice object.
                if (keuzes.HeeftProfielBinnen)
                {
                    voorkeurKozijnProfiel = keuzes.ProfielBinnen;
                }
                else if (keuzes.HeeftProfielBuiten)
                {
                    voorkeurKozijnProfiel = keuzes.ProfielBuiten;
                }

                // Each plane builds at most one placement request.
                for (int vi = 0; vi < vlakken.Count; vi++)
                {
                    // Object ids of the cells this plane covers, collected for merging.
                    DhGeObjectIds ids = new DhGeObjectIds();
                    List<FrameGridCell> gridVlakken = new List<FrameGridCell>();

                    DhKozijnVullingKeuzeItem vlakKeuzeInformatie = null; // De vulling voor basis van zijn polygon kiezen
                    DhKozijnVulling vastvulling = null;
                    DhKozijnProfielSet profiel = null;
                    // The direction used when nothing in the plane overrides it.
                    DhKozijnVullingDraaiRichtingEnum draairichting = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    DhKozijnInbouwElementPlaat glastype = null;
                    DhGePolygoon polygoon = null;
                    DhInterneClassAfmetingInformatie afmetingInfo = null;
                    XmlElement RaamModelElement = null;
                    XmlElement subSubElement = null;
                    XmlElement suskastElement = null;
                    XmlElement vullingElement = null;
                    XmlElement dataElement = null;

                    // Identifiers of stretching rectangles to rebuild for doors and windows;
                    // raamWUID is only read inside the Raam branch.
                    String deurWUID = null;
                    String raamWUID = null;

                    // Starts from the geometry setting for every plane.
                    Boolean lBinnenSponning = binnenLiggendeGlassponning;
                    Boolean lureIsDubbel = false;
                    // Split of the plane; a split with Size.Empty falls back to 2 by 1 further
                    // down.
                    Size lureVENVerdeling = Size.Empty;
                    // Glass bar division for windows and doors, taken from the roedes attribute.
                    Size lureRoldeVerdeling = Size.Empty;
                    String materiaal = "";
                    String suskastNaam = "";
                    Int32 karakteristiek = -1;
                    // Extra daylight width passed to the fixed filling choice when no plate type
                    // is preset.
                    Double dagmaatVerbreding = 0;
                    String roedeVerdeling = "";
                    XmlElement Element = vlakken[vi];
                    if (Element != null)
                    {
                        XmlAttribute attribuut = vind(Element, "type");
                        String soortVlak = null;
                        if (attribuut != null)
                        {
                            soortVlak = attribuut.Value;
                        }

                        // Malformed roedes text throws here; the result itself is read again in
                        // the Raam and Deur branches.
                        GeefRoedes(Element);
                        // Color.Empty when the plane has no color attribute.
                        Color vlakBrushColor = GeefKleur(Element);
                        String vlakBrushColorNaam = "";
                        // The colour name is passed on with the colour value.
                        XmlAttribute attributebrushcolorname = vind(Element, "colorName");
                        if (attributebrushcolorname != null)
                        {
                            vlakBrushColorNaam = attributebrushcolorname.Value;
                        }
                        // Planes without a type attribute are skipped.
                        if (soortVlak != null)
                        {
                            // Kijk wat voor type vulling is aangegeven.
                            soortVlak = soortVlak.ToLower();
                            // An empty type counts as glass. DubbelRaam and Rabatdeel leave
                            // glastype null and get no preset plate.
                            if (soortVlak == "vast" || soortVlak == "raam" || soortVlak == "deur" || soortVlak.Length <= 0)
                            {
                                glastype = keuzes.InbouwElementGlas;
                            }
                            else if (soortVlak == "paneel")
                            {
                                glastype = keuzes.InbouwElementPaneel;
                            }

                            // Recursive, so a Desc on one of the plane's profiles counts when the
                            // plane has none of its own.
                            subSubElement = vind("Desc", Element, true);

                            // The flags compare ignoring case, after the value was lowered above.
                            bool lvast = soortVlak.Equals("Vast", StringComparison.OrdinalIgnoreCase);
                            bool lrabat = soortVlak.Equals("Rabatdeel", StringComparison.OrdinalIgnoreCase);
                            bool lpaneel = soortVlak.Equals("Paneel", StringComparison.OrdinalIgnoreCase);

                            // With a Desc but no GlasPS the default "Bi" applies, so the plane is
                            // forced inside.
                            if (subSubElement != null)
                            {
                                String sponningTypeGlas = "Bi";
                                XmlElement subElement = vind("GlasPS", subSubElement, true);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out sponningTypeGlas);
                                }
                                // An empty GlasPS text matches neither value and keeps the
                                // geometry setting.
                                if (sponningTypeGlas.Equals("Bu", StringComparison.OrdinalIgnoreCase))
                                {
                                    lBinnenSponning = false;
                                }
                                else if (sponningTypeGlas.Equals("Bi", StringComparison.OrdinalIgnoreCase))
                                {
                                    lBinnenSponning = true;
                                }
                            }
                            // Data is searched for every plane type; only door planes write one.
                            dataElement = vind("Data",Element);
                            if(dataElement != null)
                            {
                                // Found ignoring case, as the DeurType written by
                                // verwerkKozijnVlak.
                                XmlElement deurElement = vind("DeurType", dataElement);
                                // vind returns null for a null element, so a Data without DeurType
                                // simply skips the split.
                                XmlAttribute attDubbelDeur = vind(deurElement, "dubbel");
                                // The BCBdeur reference is searched anywhere under the plane.
                                XmlElement BCBdeurElement = vind("BCBdeur", Element);
                                if (attDubbelDeur != null && attDubbelDeur.Value.IndexOf("Ja", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                                { 
                                    lureIsDubbel = true; 
                                    lureVENVerdeling = new Size(2,1);
                                }
                                // Only a door that carries a BCBdeur reference is rebuilt from its
                                // wuid below.
                                if( BCBdeurElement != null)
                                {
                                    deurWUID = vind(BCBdeurElement, "wuid").Value;
                                }
                            }

                            // Only planes of kBCB templates read Materiaal, Karakteristiek and
                            // RoedeVerdeling.
                            if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                            {
                                // BCB sjablonen
                                XmlElement subElement = vind("Materiaal", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out materiaal);
                                }
                                // -1 stays when there is no Karakteristiek, and the default
                                // direction is then kept.
                                subElement = vind("Karakteristiek", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out karakteristiek);
                                }
                                // RoedeVerdeling splits the plane itself; the roedes attribute
                                // read later only sets glass bars.
                                subElement = vind("RoedeVerdeling", Element);
                                if (subElement != null)
                                {
                                    leesWaarde(subElement, out roedeVerdeling);
                                    String[] ratio = roedeVerdeling.Split(':');
                                    if (ratio.Length == 2)
                                    {
                                        Int32 x = int.Parse(ratio[0]);
                                        Int32 y = int.Parse(ratio[1]);
                                        // Example: "2:3" gives a split of 2 by 3 for this plane.
                                        lureVENVerdeling = new Size(x,y);
                                        lureIsDubbel = true;
                                    }
                                }
                            }

                            // Outer-frame series keep the summed widths read from the template.
                            if (!Kozijn2025.ActieveSerie.IsBuitenkozijnSerie)
                            {
                                // For series that are not outer-frame series, the glass and sash
                                // width added to the opening is fixed at 5 whatever the template
                                // says.
                                soortVlakken[0] = 5;
                                soortVlakken[1] = 5;
                            }

                            // Fixed glass, panels and weatherboarding all become a fixed filling.
                            if (lvast || lpaneel || lrabat)
                            {
                                // The plane itself is where Suskast and Tussenstijl are searched
                                // later.
                                vullingElement = Element;

                                // The plate kind used only when no preset plate type is given.
                                DhKozijnInbouwElementPlaatType soortheid = DhKozijnInbouwElementPlaatType.Onbekend;
                                if(lvast)
                                {
                                    soortheid = DhKozijnInbouwElementPlaatType.Glas;
                                    // Glass uses the Vastglas sum, panels and weatherboarding the
                                    // Paneel sum.
                                    dagmaatVerbreding = soortVlakken[0];
                                }
                                else if (lpaneel)
                                {
                                    soortheid = DhKozijnInbouwElementPlaatType.SandwichPaneel;
                                    dagmaatVerbreding = soortVlakken[2];
                                }
                                else if(lrabat)
                                {
                                    soortheid = DhKozijnInbouwElementPlaatType.RabatDelen;
                                    dagmaatVerbreding = soortVlakken[2];
                                }

                                // The glazing side picks which of the series' fixed fillings to
                                // start from.
                                if (lBinnenSponning == true)
                                {
                                    draairichting = DhKozijnVullingDraaiRichtingEnum.VastBinnen;
                                    // The first fixed filling with an inside rebate; null when the
                                    // series has none.
                                    vastvulling = Segment.Serie.VullingVast.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);

                                    if (keuzes.HeeftProfielVastBinnen == true)
                                    {
                                        profiel = keuzes.ProfielVastBinnen;
                                    }
                                }
                                else
                                {
                                    draairichting = DhKozijnVullingDraaiRichtingEnum.VastBuiten;
                                    vastvulling = Segment.Serie.VullingVast.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);

                                    if (keuzes.HeeftProfielVastBuiten == true)
                                    {
                                        profiel = keuzes.ProfielVastBuiten;
                                    }
                                }
                                // Falls back to the series' first fixed filling; this is still
                                // null for a series without any.
                                if (vastvulling == null)
                                {
                                    vastvulling = Segment.Serie.VullingVast.FirstOrDefault();
                                }


                                // Misschien is er een materiaalvoorkeur
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    // A stored Karakteristiek replaces the direction chosen from
                                    // the glazing side.
                                    if (karakteristiek >= 0)
                                    {
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                    // A material name from the template picks the fixed filling
                                    // with that name, ignoring case.
                                    if (materiaal.Length > 0)
                                    {
                                        foreach (DhKozijnVullingVast veto in Segment.Serie.VullingVast)
                                        {
                                            if (materiaal.Equals(veto.Naam, StringComparison.OrdinalIgnoreCase))
                                            {
                                                vastvulling = veto;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // A preset plate from the choices wins over the plate kind and
                                // widening from the template.
                                if( glastype != null)
                                {
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, glastype) { KleurNaam = vlakBrushColorNaam, Kleur = vlakBrushColor };
                                }
                                else
                                {
                                    // The constructor with plate kind and widening is used when no
                                    // plate type is preset.
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, soortheid, dagmaatVerbreding) { KleurNaam = vlakBrushColorNaam, Kleur = vlakBrushColor };
                                }
                            }
                            else if (soortVlak.Equals("Raam", StringComparison.OrdinalIgnoreCase))
                            {
                                // Glass bars for a window, written as "x:y".
                                String rureRoedes = leesAttribuut(Element, "roedes");
                                if ( rureRoedes != null )
                                {
                                    // Only a value with exactly two parts is used; other values
                                    // leave no bars.
                                    String[] sr = rureRoedes.Split(':');
                                    if (sr.Length == 2)
                                    {
                                        Int32 x = int.Parse(sr[0]);
                                        Int32 y = int.Parse(sr[1]);
                                        lureRoldeVerdeling = new Size(x, y);
                                    }
                                }
                                // Maak een draaiend raam aan
                                if (lBinnenSponning == true)
                                {
                                    // Picks a sash filling by glazing side, plus the chosen sash
                                    // profile.
                                    vastvulling = Segment.Serie.VullingVleugelRaam.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                                    if (keuzes.HeeftProfielRaamBinnen == true)
                                    {
                                        profiel = keuzes.ProfielRaamBinnen;
                                    }
                                }
                                else
                                {
                                    vastvulling = Segment.Serie.VullingVleugelRaam.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                                    if (keuzes.HeeftProfielRaamBuiten == true)
                                    {
                                        profiel = keuzes.ProfielRaamBuiten;
                                    }
                                }
                                // Falls back to the first sash filling when none matches the side.
                                if(vastvulling == null && Segment.Serie.VullingVleugelRaam.Count > 0)
                                {
                                    vastvulling = Segment.Serie.VullingVleugelRaam.First();
                                }
                                // kBCB planes take the direction from Karakteristiek, others from
                                // RaamType.
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    // BCB sjablonen
                                    if (karakteristiek >= 0)
                                    { // Verschilt per sjabloon
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                    // A chosen sash profile wins over the material name when
                                    // picking the filling.
                                    if
                                    (
                                         (lBinnenSponning && keuzes.HeeftProfielRaamBinnen) ||
                                         ((!lBinnenSponning) && keuzes.HeeftProfielRaamBuiten)
                                    )
                                    {
                                        DhKozijnVullingDraai gewenstprofiel = null;
                                        if (lBinnenSponning)
                                        {
                                            // The first sash filling whose wing profiles include
                                            // the chosen profile.
                                            gewenstprofiel = Segment.Serie.VullingVleugelRaam.Find(c => c.VleugelProfielen.Heeft(keuzes.ProfielRaamBinnen));
                                        }
                                        else
                                        {
                                            gewenstprofiel = Segment.Serie.VullingVleugelRaam.Find(c => c.VleugelProfielen.Heeft(keuzes.ProfielRaamBuiten));
                                        }
                                        if (gewenstprofiel != null)
                                        {
                                            vastvulling = gewenstprofiel;
                                        }
                                    }
                                    else if (materiaal.Length > 0)
                                    {
                                        for (int vo = 0; vo < Segment.Serie.VullingVleugelRaam.Count; vo++)
                                        {
                                            if (materiaal.Equals(Segment.Serie.VullingVleugelRaam[vo].Naam, StringComparison.OrdinalIgnoreCase))
                                            {
                                                vastvulling = Segment.Serie.VullingVleugelRaam[vo];
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Other writers store a model number, turned into a direction
                                    // below.
                                    Int32 raamModelType = 0;
                                    RaamModelElement = vind("RaamType", Element);
                                    if (RaamModelElement != null)
                                    {
                                        leesWaarde(RaamModelElement, out raamModelType);
                                    }
                                    // Also resets lureIsDubbel, so only model 9 splits the window.
                                    draairichting = vertaalSjabloonRaamType(raamModelType, lBinnenSponning, ref lureIsDubbel);
                                }
                                // A stretching rectangle window carries its identifier here.
                                XmlElement vlakmodel = vind("BCBraam",Element);
                                if (vlakmodel != null)
                                {
                                    raamWUID = vind(vlakmodel, "wuid").Value;
                                }
                                // A rebuilt stretching rectangle replaces the sash filling chosen
                                // above.
                                if (raamWUID != null)
                                {
                                    DhInstantie raamOrigineel;
                                    // Registers or looks up the instance behind the identifier in
                                    // the session's model.
                                    Kozijn2025.KozijnModel.VoegWuidStringToe(raamWUID, out raamOrigineel);
                                    // The rectangle is rebuilt around that instance and marked as
                                    // a window.
                                    DhKozijnVullingRekkendeRechthoek newRR = new DhKozijnVullingRekkendeRechthoek(new DhKozijnRekkendeRechthoek(raamOrigineel));
                                    newRR.Soort = DhKozijnVullingDraaiSoortEnum.Raam;
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(newRR, null) { Kleur = vlakBrushColor, KleurNaam = vlakBrushColorNaam };
                                }
                                else
                                {
                                    // A normal sash filling gets the colour and the glass bars.
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, glastype) { Kleur = vlakBrushColor, KleurNaam = vlakBrushColorNaam, GlasRoedes = lureRoldeVerdeling };
                                }

                                // The first nested Vlak is the window's glass plane, where its
                                // Suskast and Tussenstijl are written.
                                vullingElement = vind("Vlak", Element);
                            }
                            else if (soortVlak.Equals("DubbelRaam", StringComparison.OrdinalIgnoreCase))
                            {
                                // A double window prefers a sash filling with stolp profiles on
                                // the right glazing side.
                                if (lBinnenSponning == true)
                                {
                                    // Stolp profiles are required here, not just a matching side.
                                    vastvulling = Segment.Serie.VullingVleugelRaam.Find(c => c.StolpProfielen.Count > 0 && c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                                    if (keuzes.HeeftProfielRaamBinnen == true)
                                    {
                                        profiel = keuzes.ProfielRaamBinnen;
                                    }
                                }
                                else
                                {
                                    vastvulling = Segment.Serie.VullingVleugelRaam.Find(c => c.StolpProfielen.Count > 0 && c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                                    if (keuzes.HeeftProfielRaamBuiten == true)
                                    {
                                        profiel = keuzes.ProfielRaamBuiten;
                                    }
                                }
                                // Falls back to any sash filling with stolp profiles.
                                if (vastvulling == null)
                                {
                                    // Then to the first sash filling of the series.
                                    vastvulling = Segment.Serie.VullingVleugelRaam.Find(c => c.StolpProfielen.Count > 0);
                                }
                                // A series without sash fillings leaves this null.
                                if (vastvulling == null)
                                {
                                    vastvulling = Segment.Serie.VullingVleugelRaam.FirstOrDefault();
                                }

                                // Double windows are always split 2 by 1.
                                lureIsDubbel = true;
                                lureVENVerdeling = new Size(2, 1);

                                // kBCB planes use Karakteristiek and Materiaal.
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    // BCB sjablonen
                                    if (karakteristiek >= 0)
                                    { // Verschilt per sjabloon
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                    if (materiaal.Length > 0)
                                    {
                                        for (int vo = 0; vo < Segment.Serie.VullingVleugelRaam.Count; vo++)
                                        {
                                            if (materiaal.Equals(Segment.Serie.VullingVleugelRaam[vo].Naam, StringComparison.OrdinalIgnoreCase))
                                            {
                                                vastvulling = Segment.Serie.VullingVleugelRaam[vo];
                                                break;
                                            }
                                        }
                                    }
                                    // Only kBCB double windows get a choice item here; the others
                                    // get a default one further down.
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, glastype) { Kleur = vlakBrushColor, KleurNaam = vlakBrushColorNaam, GlasRoedes = lureRoldeVerdeling };
                                }
                                else
                                {
                                    // Other writers use the RaamType number.
                                    Int32 raamModelType = 0;
                                    RaamModelElement = vind("RaamType", Element);
                                    if (RaamModelElement != null)
                                    {
                                        leesWaarde(RaamModelElement, out raamModelType);
                                    }
                                    draairichting = vertaalSjabloonRaamType(raamModelType, lBinnenSponning, ref lureIsDubbel);
                                }
                                // The glass plane nested in the double window.
                                vullingElement = vind("Vlak", Element);

                                if (raamWUID != null)
                                {
                                    DhInstantie raamOrigineel;
                                    Kozijn2025.KozijnModel.VoegWuidStringToe(raamWUID, out raamOrigineel);
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(new DhKozijnVullingRekkendeRechthoek(new DhKozijnRekkendeRechthoek(raamOrigineel)) { Soort = DhKozijnVullingDraaiSoortEnum.Raam }, null);
                                }
                            }
                            else if (soortVlak.Equals("Deur", StringComparison.OrdinalIgnoreCase))
                            {
                                // Glass bars for the door, from "x:y".
                                String rudeRoedes = leesAttribuut(Element, "roedes");
                                if (rudeRoedes != null)
                                {
                                    String[] sr = rudeRoedes.Split(':');
                                    Int32 x = int.Parse(sr[0]);
                                    Int32 y = int.Parse(sr[1]);
                                    lureRoldeVerdeling = new Size(x, y);
                                }
                                // Identifier of the bottom wing profile written by
                                // verwerkKozijnVlak.
                                String onderVleugelWuid = leesAttribuut(Element, "Ondervleugel");

                                // Maak een draaiende deur aan
                                if (lBinnenSponning == true)
                                {
                                    // Picks a door sash filling by glazing side.
                                    vastvulling = Segment.Serie.VullingVleugelDeur.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                                    if (keuzes.HeeftProfielDeurBinnen == true)
                                    {
                                        profiel = keuzes.ProfielDeurBinnen;
                                    }
                                }
                                else
                                {
                                    vastvulling = Segment.Serie.VullingVleugelDeur.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                                    if (keuzes.HeeftProfielDeurBuiten == true)
                                    {
                                        profiel = keuzes.ProfielDeurBuiten;
                                    }
                                }
                                // Falls back to the first door sash filling.
                                if (vastvulling == null)
                                {
                                    vastvulling = Segment.Serie.VullingVleugelDeur.FirstOrDefault();
                                }
                                // A series without door fillings falls back to stretching
                                // rectangles by side.
                                if (vastvulling == null)
                                {
                                    if (lBinnenSponning == true)
                                    {
                                        vastvulling = Segment.Serie.VullingRekkendeRechthoeken.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                                    }
                                    else
                                    {
                                        vastvulling = Segment.Serie.VullingRekkendeRechthoeken.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                                    }
                                }
                                // Door planes keep Suskast and Tussenstijl directly under them.
                                vullingElement = Element;
                                if (((GeschrevenDoor)mGeschrevenDoor).HasFlag(GeschrevenDoor.kBCB))
                                {
                                    // BCB sjablonen
                                    if (karakteristiek >= 0)
                                    { // Verschilt per sjabloon
                                        draairichting = (DhKozijnVullingDraaiRichtingEnum)karakteristiek;
                                    }
                                    // A chosen door profile wins over the material name.
                                    if
                                    (
                                         (lBinnenSponning && keuzes.HeeftProfielDeurBinnen) ||
                                         ((!lBinnenSponning) && keuzes.HeeftProfielDeurBuiten)
                                    )
                                    {
                                        DhKozijnVullingDraai gewenstprofiel = null;
                                        if (lBinnenSponning)
                                        {
                                            gewenstprofiel = Segment.Serie.VullingVleugelDeur.Find(c => c.VleugelProfielen.Heeft(keuzes.ProfielDeurBinnen));
                                        }
                                        else
                                        {
                                            gewenstprofiel = Segment.Serie.VullingVleugelDeur.Find(c => c.VleugelProfielen.Heeft(keuzes.ProfielDeurBuiten));
                                        }
                                        if (gewenstprofiel != null)
                                        {
                                            vastvulling = gewenstprofiel;
                                        }
                                    }
                                    else if (materiaal.Length > 0)
                                    {
                                        // A door material is matched first among door fillings,
                                        // then among stretching rectangles.
                                        Boolean gematched = false;
                                        for (int vo = 0; gematched == false && vo < Segment.Serie.VullingVleugelDeur.Count; vo++)
                                        {
                                            if (materiaal.Equals(Segment.Serie.VullingVleugelDeur[vo].Naam, StringComparison.OrdinalIgnoreCase))
                                            {
                                                vastvulling = Segment.Serie.VullingVleugelDeur[vo];
                                                gematched = true;
                                            }
                                        }
                                        // Only when no door filling has the name are stretching
                                        // rectangles tried.
                                        if (gematched == false)
                                        {
                                            for (int vo = 0; gematched == false && vo < Segment.Serie.VullingRekkendeRechthoeken.Count; vo++)
                                            {
                                                if (materiaal.Equals(Segment.Serie.VullingRekkendeRechthoeken[vo].Naam, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    vastvulling = Segment.Serie.VullingRekkendeRechthoeken[vo];
                                                    gematched = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Other writers store the door model number.
                                    Int32 deurModelType = 0;
                                    RaamModelElement = vind("DeurModel", Element);
                                    // A Dubbel attribute on the plane itself is tried first.
                                    String dubbel = leesAttribuut(Element, "Dubbel");
                                    if (dubbel == null)
                                    {
                                        XmlElement dataElement2 = vind("Data","Type", "ALFA", Element);
                                        if (dataElement2 != null)
                                        {
                                            XmlElement deurtypeElement = vind("Deurtype", dataElement2);
                                            if (deurtypeElement != null)
                                            {
                                                dubbel = leesAttribuut(deurtypeElement, "Dubbel");
                                            }
                                        }
                                    }

                                    // A "Ja" anywhere in the text counts as double.
                                    if (dubbel != null && dubbel.IndexOf("Ja", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        lureIsDubbel = true;
                                        lureVENVerdeling = new Size(2, 1);
                                    }
                                    if (RaamModelElement != null)
                                    {
                                        leesWaarde(RaamModelElement, out deurModelType);
                                    }
                                    // Overwrites lureIsDubbel: only model 4 leaves it true.
                                    draairichting = vertaalSjabloonDeurType(deurModelType, lBinnenSponning, ref lureIsDubbel);

                                    // When the series has stretching rectangles, one of them
                                    // replaces the door filling chosen above.
                                    if (Segment.Serie.RekkendeRechthoeken.Count() > 0)
                                    {
                                        DhKozijnVulling rr = null;
                                        if (lBinnenSponning)
                                        {
                                            rr = Segment.Serie.VullingRekkendeRechthoeken.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                                        }
                                        else
                                        {
                                            rr = Segment.Serie.VullingRekkendeRechthoeken.Find(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                                        }
                                        if (rr == null)
                                        {
                                            rr = Segment.Serie.VullingRekkendeRechthoeken.FirstOrDefault();
                                        }
                                        if (rr != null)
                                        {
                                            vastvulling = rr;
                                        }
                                    }
                                }

                                // A door with a BCBdeur reference is rebuilt from its wuid, with
                                // glass bars but no colour.
                                if (deurWUID != null)
                                {
                                    DhInstantie deurOrigineel;
                                    // The same registration step as for windows.
                                    Kozijn2025.KozijnModel.VoegWuidStringToe(deurWUID, out deurOrigineel);
                                    DhKozijnVullingKeuzeItem deurKeuze = new DhKozijnVullingKeuzeItem(new DhKozijnVullingRekkendeRechthoek(new DhKozijnRekkendeRechthoek(deurOrigineel)) { Soort = DhKozijnVullingDraaiSoortEnum.Deur }, null);
                                    deurKeuze.GlasRoedes = lureRoldeVerdeling;
                                    vlakKeuzeInformatie = deurKeuze;
                                }
                                else
                                {
                                    // A regular door filling gets the colour and the bars.
                                    vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, glastype) { Kleur = vlakBrushColor, KleurNaam = vlakBrushColorNaam, GlasRoedes = lureRoldeVerdeling };
                                    // Passes the bottom wing identifier on to the placement.
                                    vlakKeuzeInformatie.OnderVleugelWuid = onderVleugelWuid;
                                }
                            }
                            else
                            {
                                // Onbekend type is vast vak
                                if (lBinnenSponning == true)
                                {
                                    draairichting = DhKozijnVullingDraaiRichtingEnum.VastBinnen;
                                }
                                else
                                {
                                    draairichting = DhKozijnVullingDraaiRichtingEnum.VastBuiten;
                                }

                                if (lBinnenSponning == true)
                                {
                                    // First() throws when no filling matches, so the null check
                                    // under it never takes effect.
                                    vastvulling = Segment.Serie.VullingVast.First(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen);
                                }
                                else
                                {
                                    vastvulling = Segment.Serie.VullingVast.First(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);
                                }
                                if (vastvulling == null)
                                {
                                    vastvulling = Segment.Serie.VullingVast.First();
                                }

                                // The unknown type gets no colour.
                                vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, glastype);
                            }

                            // Vind polygoon en zoek gridvlakken die in polygoon binnenvallen.
                            if (vindPolygoon(Element, out polygoon, out afmetingInfo))
                            {
                                // Grid cells are listed again for every plane, so cells merged for
                                // an earlier plane are seen as merged.
                                foreach (FrameGridCell gridCel in Segment.Grid.Vlakken)
                                {
                                    // Each cell's midpoint in global coordinates decides whether
                                    // the plane covers it.
                                    DhGePolygoon omtrek = gridCel.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(gridCel.TekenVlak.Oppervlak.Buitenkant);
                                    // The middle of each cell's bounding box decides coverage.
                                    DhGePunt midden = (omtrek.BoundingBox.LinksOnderVoor + omtrek.BoundingBox.RechtsBovenVoor) * 0.5;
                                    if (polygoon.PuntIn(midden, false))
                                    {
                                        ids.Add(gridCel.TekenVlak.ObjectId);
                                        gridVlakken.Add(gridCel);
                                    }
                                }

                                // A plane that covers no cell midpoint places nothing.
                                if (ids.Count > 0)
                                {
                                    FrameGridCell gridVlak = null;
                                    // Receives the merged cells.
                                    List<FrameGridCell> nieuwgridvlakken = new List<FrameGridCell>();
                                    // maak een rechthoek van alles wat zich daaronder bevindt
                                    if (ids.Count > 1)
                                    {
                                        // Cells that cannot be merged into a rectangle leave
                                        // gridVlak null and the plane is skipped.
                                        if (Segment.Grid.KanSamenvoegen(gridVlakken))
                                        {
                                            // Several covered cells are merged into one cell, and
                                            // the first result is used.
                                            Segment.Grid.Samenvoegen(ids, out nieuwgridvlakken);
                                            gridVlak = nieuwgridvlakken.First();
                                        }
                                    }
                                    else
                                    {
                                        // A single covered cell is used as is.
                                        gridVlak = gridVlakken[0];
                                    }

                                    // Stays null when the plane has no Suskast.
                                    String suskastWUID = null;
                                    if (vullingElement != null)
                                    {
                                        // Recursive, so a roster nested anywhere in the filling
                                        // element is found.
                                        suskastElement = vind("Suskast", vullingElement);
                                        if (suskastElement != null)
                                        {
                                            leesWaarde(suskastElement, out suskastNaam);
                                            // The wuid attribute written by verwerkKozijnVlak.
                                            suskastWUID = leesAttribuut(suskastElement, "wuid");
                                        }
                                        List<XmlElement> tussenstijlen = null;
                                        // Tussenstijl elements inside a filling split it along its
                                        // own mullions.
                                        vindAlle("Tussenstijl", vullingElement, true, out tussenstijlen);
                                        if (tussenstijlen != null && tussenstijlen.Count > 0)
                                        {
                                            // The counts of inner lines, measured in the plane's
                                            // own box, become the split.
                                            lureVENVerdeling = telStijlen(afmetingInfo, tussenstijlen);
                                            lureIsDubbel = true;
                                        }
                                    }

                                    // Voeg vulling en de bijbehorende profielen en varianten toe.
                                    if (gridVlak != null)
                                    {
                                        // Planes without a choice item, such as non-kBCB double
                                        // windows, get a plain one here.
                                        if (vlakKeuzeInformatie == null)
                                        {
                                            vlakKeuzeInformatie = new DhKozijnVullingKeuzeItem(vastvulling, profiel, glastype);
                                        }
                                        DhKozijnPlaatsRequest verzoek;
                                        // A split plane gets a division; others get a plain
                                        // request.
                                        if (lureIsDubbel)
                                        {
                                            // A split with no given division defaults to 2 by 1.
                                            FrameSize verdeling = lureVENVerdeling == Size.Empty ? new FrameSize(2.0, 1.0) : new FrameSize(lureVENVerdeling.Width, lureVENVerdeling.Height);
                                            verzoek = new DhKozijnPlaatsRequest(vlakKeuzeInformatie, draairichting, gridVlak, verdeling);
                                        }
                                        else
                                        {
                                            verzoek = new DhKozijnPlaatsRequest(vlakKeuzeInformatie, draairichting, gridVlak);
                                        }
                                        // suskastNaam starts as "" and leesWaarde never gives
                                        // null, so RoosterWuid is always set, to null when the
                                        // plane has no Suskast.
                                        if (suskastNaam != null)
                                        {
                                            verzoek.Vulling.RoosterWuid = suskastWUID;
                                        }
                                        // The request is only collected here; placement happens
                                        // after the grid sizes are updated.
                                        verzoeken.Add(verzoek);
                                    }
                                }
                            }
                        }
                    }
                }

                // Kolommen en rijen eerst
                if (keuzes.HeeftRijDefinities && keuzes.HeeftKolomDefinities)
                {
                    // Sizes from the choices replace the template's row and column sizes.
                    List<DhKozijnGridKolomRij> r = new List<DhKozijnGridKolomRij>();
                    foreach (Double rkr in keuzes.RijDefinities)
                    {
                        // Going through decimal rounds away binary noise from the doubles.
                        decimal test = ((decimal)rkr);
                        r.Add(new DhKozijnGridKolomRij((double)test));
                    }

                    List<DhKozijnGridKolomRij> k = new List<DhKozijnGridKolomRij>();
                    foreach (Double kkr in keuzes.KolomDefinities)
                    {
                        decimal test = ((decimal)kkr);
                        k.Add(new DhKozijnGridKolomRij((double)test));
                    }
                    
                    // New sizes may replace the cell objects the requests point to.
                    Segment.Grid.UpdateRijKolomDefinities(r, k);

                    foreach (DhKozijnPlaatsRequest verzoek in verzoeken)
                    {
                        // Cells are found again by location, since changing row and column sizes
                        // can replace the cell objects.
                        FrameGridCell vlak = Segment.Grid.Vlakken.Find(c => c.Locatie.Equals(verzoek.Gridvlak.Locatie));
                        if (vlak != null)
                        {
                            verzoek.UpdateGridvlak(vlak);
                        }
                    }
                }
                else
                {
                    // Reached when at least one of the two lists is missing; a total width or
                    // height is then applied to the whole grid instead.
                    if (keuzes.HeeftBreedte && (!keuzes.HeeftKolomDefinities))
                    {
                        Segment.Grid.VeranderGridBreedte(keuzes.Breedte);
                    }
                    if (keuzes.HeeftHoogte && (!keuzes.HeeftRijDefinities))
                    {
                        Segment.Grid.VeranderGridHoogte(keuzes.Hoogte);
                    }
                }
                // The session's frame receives the chosen mark, name and outer-frame flag.
                DhKozijn activeKozijn = Kozijn2025.Kozijn;
                // Each field is set only when the choices hold a value for it.
                if (keuzes.HeeftMerkCode)
                {
                    activeKozijn.MerkCode = keuzes.MerkCode;
                }
                if (keuzes.HeeftMerkVoorvoegsel)
                {
                    activeKozijn.MerkVoorvoegsel = keuzes.MerkVoorvoegsel;
                }
                if (keuzes.HeeftNaam)
                {
                    activeKozijn.Naam = keuzes.Naam;
                }
                if (keuzes.HeeftIsBuitenkozijn)
                {
                    activeKozijn.IsBuitenkozijn = keuzes.IsBuitenkozijn;
                }
                // Set before placement so the placement step uses it.
                Segment.Aanzicht.SnedesOptimaliseren = true;
                // All requests are placed together; false means the combination does not fit the
                // series.
                if (Segment.Aanzicht.PlaatsVullingen(verzoeken, out laaisGeplaatst, false))
                {
                    retval = true;

                    // Kozijn - profielen
                    if (voorkeurKozijnProfiel != null)
                    {
                        // The first profile whose variants include the preferred frame profile.
                        DhKozijnProfielPlaatsing profielPlaatsing = Segment.Aanzicht.Profielen.Find(c => c.Varianten.Heeft(voorkeurKozijnProfiel));
                        if (profielPlaatsing != null)
                        {
                            DhKozijnVervangRequests profielVerzoek = new DhKozijnVervangRequests();
                            // Replaces it as a user choice, keeping its variants and alignment.
                            DhKozijnVervangRequest item = new DhKozijnVervangRequest(profielPlaatsing, voorkeurKozijnProfiel, profielPlaatsing.Varianten, profielPlaatsing.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                            profielVerzoek.Add(item);
                            // HeleRand applies the replacement to the whole edge and its corner
                            // joints.
                            profielVerzoek.MethodeProfiel = DhKozijnVervangMethodeProfiel.HeleRand;
                            profielVerzoek.MethodeKaderaansluiting = DhKozijnVervangMethodeKaderaansluiting.HeleRand;
                            List<DhKozijnProfielPlaatsingVervanging> profielVervanging;
                            // retval takes each replacement's result in turn; the value returned
                            // is that of the last one run.
                            retval = Segment.Aanzicht.VervangProfielPlaatsingen(profielVerzoek, out profielVervanging);
                        }
                    }

                    // heeftBinnenDorpel heeftBuitenDorpel
                    if (keuzes.HeeftBuitenDorpel || keuzes.HeeftBinnenDorpel)
                    {
                        // Bottom sills are recognized by direction and by the description
                        // "onderdorpel", ignoring case.
                        List<DhKozijnProfielKaderPlaatsing> gevondenStijlen = Segment.Aanzicht.Profielen.Where(c => c.Richting == DhKozijnOrientatieEnum.Onder && c.ToepassingOmschrijving.ToLower() == "onderdorpel").ToList();
                        DhKozijnVervangMethodeProfiel methodeProfiel = DhKozijnVervangMethodeProfiel.Selectie;
                        DhKozijnVervangMethodeKaderaansluiting methodeHoek = DhKozijnVervangMethodeKaderaansluiting.Verlengd;
                        DhKozijnVervangRequests verzoekJeMaat = new DhKozijnVervangRequests() { MethodeProfiel = methodeProfiel, MethodeKaderaansluiting = methodeHoek };
                        // First() throws when there is no bottom sill.
                        DhKozijnProfielKaderPlaatsing uitgangspunt = gevondenStijlen.First();
                        // Only sills next to a door are replaced.
                        foreach (DhKozijnProfielKaderPlaatsing stijltje in gevondenStijlen)
                        {
                            // True when any adjacent filling is a turning door.
                            Boolean iszijdelens = false;
                            // Looks at every filling adjacent to this sill.
                            foreach (DhKozijnVullingPlaatsing vlak in stijltje.Relatie.AangrenzendeVullingen)
                            {
                                if (((vlak.Vulling as DhKozijnVullingDraai) != null) && (vlak.Vulling as DhKozijnVullingDraai).Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                                {
                                    iszijdelens = true;
                                }
                            }
                            // Sills next to fixed fillings or windows keep their profile.
                            if (iszijdelens)
                            {
                                // Only sills with the same structure as the first sill found are
                                // replaced.
                                if (keuzes.HeeftBuitenDorpel && stijltje.ProfielSet.EqualsStructuur(uitgangspunt.ProfielSet))
                                {
                                    DhKozijnVervangRequest item = new DhKozijnVervangRequest(stijltje, keuzes.ProfielOnderdorpelBuiten, stijltje.Varianten, stijltje.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                                    verzoekJeMaat.Add(item);
                                }
                                if (keuzes.HeeftBinnenDorpel && stijltje.ProfielSet.EqualsStructuur(uitgangspunt.ProfielSet))
                                {
                                    DhKozijnVervangRequest item = new DhKozijnVervangRequest(stijltje, keuzes.ProfielOnderdorpelBinnen, stijltje.Varianten, stijltje.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                                    verzoekJeMaat.Add(item);
                                }
                            }
                        }
                        // Replaces only when at least one sill qualified.
                        if (verzoekJeMaat.Count != 0)
                        {
                            List<DhKozijnProfielPlaatsingVervanging> profielVervanging;
                            retval = Segment.Aanzicht.VervangProfielPlaatsingen(verzoekJeMaat, out profielVervanging);
                        }
                    }
                    // bovendorpel
                    if( keuzes.HeeftDorpelBovenBuiten  || keuzes.HeeftDorpelBovenBinnen)
                    {
                        // Top sills are recognized by direction and the description "bovendorpel".
                        List<DhKozijnProfielKaderPlaatsing> gevondenStijlen = Segment.Aanzicht.Profielen.Where(c => c.Richting == DhKozijnOrientatieEnum.Boven && c.ToepassingOmschrijving.ToLower() == "bovendorpel").ToList();
                        DhKozijnVervangMethodeProfiel methodeProfiel = DhKozijnVervangMethodeProfiel.Verlengd;
                        DhKozijnVervangMethodeKaderaansluiting methodeHoek = DhKozijnVervangMethodeKaderaansluiting.Verlengd;
                        DhKozijnVervangRequests verzoekJeMaat = new DhKozijnVervangRequests() { MethodeProfiel = methodeProfiel, MethodeKaderaansluiting = methodeHoek };

                        // First() throws when there is no top sill.
                        DhKozijnProfielKaderPlaatsing uitgangspunt = gevondenStijlen.First();
                        // Each top sill of the same structure as the first is considered.
                        foreach (DhKozijnProfielKaderPlaatsing stijltje in gevondenStijlen)
                        {
                            // The chosen top profile must also share that structure.
                            if (keuzes.HeeftDorpelBovenBuiten && stijltje.ProfielSet.EqualsStructuur(uitgangspunt.ProfielSet) && keuzes.ProfielBovendorpelBuiten.EqualsStructuur(uitgangspunt.ProfielSet))
                            {
                                DhKozijnVervangRequest item = new DhKozijnVervangRequest(stijltje, keuzes.ProfielBovendorpelBuiten, stijltje.Varianten, stijltje.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                                verzoekJeMaat.Add(item);
                            }
                            if (keuzes.HeeftDorpelBovenBinnen && stijltje.ProfielSet.EqualsStructuur(uitgangspunt.ProfielSet) && keuzes.ProfielBovendorpelBinnen.EqualsStructuur(uitgangspunt.ProfielSet))
                            {
                                DhKozijnVervangRequest item = new DhKozijnVervangRequest(stijltje, keuzes.ProfielBovendorpelBinnen, stijltje.Varianten, stijltje.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                                verzoekJeMaat.Add(item);
                            }

                        }
                        if (verzoekJeMaat.Count != 0)
                        {
                            List<DhKozijnProfielPlaatsingVervanging> profielVervanging;
                            retval = Segment.Aanzicht.VervangProfielPlaatsingen(verzoekJeMaat, out profielVervanging);
                        }
                    }

                    // Inner mullion and transom profiles are replaced by the chosen ones.
                    if (keuzes.HeeftTussenProfielVerticaal || keuzes.HeeftTussenProfielHorizontaal)
                    {
                        DhKozijnVervangMethodeProfiel methodeProfiel = DhKozijnVervangMethodeProfiel.Verlengd;
                        DhKozijnVervangMethodeKaderaansluiting methodeHoek = DhKozijnVervangMethodeKaderaansluiting.Verlengd;
                        DhKozijnVervangRequests verzoekJeMaat = new DhKozijnVervangRequests() { MethodeProfiel = methodeProfiel, MethodeKaderaansluiting = methodeHoek };

                        // All inner placements of the view.
                        List<DhKozijnProfielKaderPlaatsing> tussenPlaatsingen = Segment.Aanzicht.Profielen.Where(c => c.IsTussenPlaatsing).ToList();
                        // Without inner placements nothing is replaced.
                        if (tussenPlaatsingen.Count != 0)
                        {
                            // The first inner placement sets the structure the others must share.
                            DhKozijnProfielKaderPlaatsing uitgangspunt = tussenPlaatsingen.First();
                            if (keuzes.HeeftTussenProfielVerticaal)
                            {
                                // Only vertical inner placements whose variants include the chosen
                                // profile.
                                foreach (DhKozijnProfielPlaatsing t in tussenPlaatsingen.Where(c => c.IsVerticaal(true) && c.Varianten.Heeft(keuzes.ProfielTussenVerticaal)))
                                {
                                    if (t.ProfielSet.EqualsStructuur(uitgangspunt.ProfielSet))
                                    {
                                        DhKozijnVervangRequest item = new DhKozijnVervangRequest(t, keuzes.ProfielTussenVerticaal, t.Varianten, t.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                                        verzoekJeMaat.Add(item);
                                    }
                                }
                            }
                            if (keuzes.HeeftTussenProfielHorizontaal)
                            {
                                // The same for horizontal inner placements.
                                foreach (DhKozijnProfielPlaatsing t in tussenPlaatsingen.Where(c => !c.IsVerticaal(true) && c.Varianten.Heeft(keuzes.ProfielTussenHorizontaal)))
                                {
                                    if (t.ProfielSet.EqualsStructuur(uitgangspunt.ProfielSet))
                                    {
                                        DhKozijnVervangRequest item = new DhKozijnVervangRequest(t, keuzes.ProfielTussenHorizontaal, t.Varianten, t.Uitlijning, DhKozijnPlaatsingStatusEnum.GebruikerKeuze);
                                        verzoekJeMaat.Add(item);
                                    }
                                }
                            }
                        }
                        if (verzoekJeMaat.Count != 0)
                        {
                            List<DhKozijnProfielPlaatsingVervanging> profielVervanging;
                            retval = Segment.Aanzicht.VervangProfielPlaatsingen(verzoekJeMaat, out profielVervanging);
                        }
                    }
                }
                else
                {
                    // Failure is reported under the wizard heading, and no profile replacement
                    // runs.
                    Kozijn2025.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Wizard", "Vulling combinatie kan niet gemaakt worden met huidige profielserie."));
                    retval = false;
                }
                // True only when the placement succeeded and the last replacement that ran
                // succeeded.
                return retval;
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged, and the caller closes the history action as failed.
                Kozijn2025.Errors.Exception(ex);
                return false;
            }
        }

        /// <summary>
        ///  Lees de preview-afbeelding uit het Xml-document. Deze afbeelding werd samen met het sjabloon opgeslagen.
        /// </summary>
        /// <returns>een byte array met hierin de png, of null.</returns>
        public Byte[] leesPreview()
        {
            // Null is returned when there is no tree or no Preview.
            Byte[] buffer = null;
            // No tree, no image.
            if (mElement == null)
            {
                return buffer;
            }
            // The search starts at the current node; only a null cursor falls back to the root.
            if (mHuidige == null)
            {
                mHuidige = mElement;
            }

            XmlElement subelement;
            // Recursive from the cursor; the first Preview found is used.
            subelement = vind("Preview", mHuidige);

            if (subelement != null)
            {
                // Decodes the Base64 text that schrijfBestand stored.
                leesWaarde(subelement, out buffer);
            }
            return buffer;
        }
        /// <summary>
        /// Same lookup as leesPreview for the Thumbnail element; without one the preview image is
        /// returned instead.
        /// </summary>
        public Byte[] leesThumbnail()
        {
            Byte[] buffer = null;
            if (mElement == null)
            {
                return buffer;
            }
            if (mHuidige == null)
            {
                mHuidige = mElement;
            }

            XmlElement subelement;
            // Recursive from the cursor, like leesPreview.
            subelement = vind("Thumbnail", mHuidige);

            if (subelement != null)
            {
                leesWaarde(subelement, out buffer);
            }
            else
            {
                // Falls back to the preview, which may itself be null.
                return leesPreview();
            }

            return buffer;
        }


        #region Xml
        /// <summary>
        /// Searches direct children first, then each subtree in order, ignoring case. A null
        /// element means searching from mHuidige.
        /// </summary>
        private XmlElement vind(String naam, XmlElement element, Boolean recursief = true)
        {
            // A null or empty name finds nothing.
            if ((naam == null) || (naam.Length <= 0))
            {
                return null;
            }

            // Holds the current candidate during the direct-children pass.
            XmlElement subelement = null;
            // A null element makes the search start from the cursor.
            if (element == null)
            {
                element = mHuidige;
            }
            if (element != null)
            {
                // Eerst de eigen kinderen controleren, dan recursief
                foreach (XmlNode subnode in element.ChildNodes)
                {
                    // Text and other non-element children are skipped.
                    subelement = subnode as XmlElement;
                    if (subelement != null)
                    {
                        // Ignoring case, "geometrie" matches Geometrie.
                        if (naam.Equals(subelement.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            return subelement;
                        }
                        else
                        {
                            // Reset so a non-matching child is not returned by mistake.
                            subelement = null;
                        }
                    }
                }
                // Niet direct gevonden.
                if (recursief == true)
                {
                    // Each child subtree is searched in full before the next child is tried.
                    foreach (XmlNode subnode in element.ChildNodes)
                    {
                        subelement = subnode as XmlElement;
                        if (subelement != null)
                        {
                            // The recursion again checks direct children first at each level.
                            subelement = vind(naam, subelement, recursief);
                        }
                        if (subelement != null)
                        {
                            return subelement;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// As vind by name, but the element must also have the attribute with the given value,
        /// ignoring case.
        /// </summary>
        private XmlElement vind(String naam, String attribuut, String waarde, XmlElement element, Boolean recursief = true)
        {
            // Name, attribute and value must all be non-empty.
            if ((naam == null) || (naam.Length <= 0))
            {
                return null;
            }
            if ((attribuut == null) || (attribuut.Length <= 0))
            {
                return null;
            }
            if ((waarde == null) || (waarde.Length <= 0))
            {
                return null;
            }

            // Holds the current candidate.
            XmlElement subelement = null;
            if (element == null)
            {
                element = mHuidige;
            }
            if (element != null)
            {
                // Eerst de eigen kinderen controleren, dan recursief
                for (Int32 ci = 0; ci < element.ChildNodes.Count; ci++)
                {
                    // The name must match before the attribute is checked.
                    subelement = element.ChildNodes[ci] as XmlElement;
                    if (subelement != null && naam.Equals(subelement.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // heeft compares the attribute value ignoring case.
                        if (heeft(subelement, attribuut, waarde) == true)
                        {
                            return subelement;
                        }
                        subelement = null;
                    }
                }
                // Niet direct gevonden.
                if (recursief == true)
                {
                    // Descends into each child subtree in turn.
                    for (Int32 ci = 0; ci < element.ChildNodes.Count; ci++)
                    {
                        XmlElement child = element.ChildNodes[ci] as XmlElement;
                        if (child != null)
                        {
                            // The recursion checks the same name and attribute rule at every
                            // level.
                            subelement = vind(naam, attribuut, waarde, child, recursief);
                        }
                        if (subelement != null)
                        {
                            return subelement;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects all matches in document order; with recursief on, matches found inside a match
        /// are included too.
        /// </summary>
        private void vindAlle(String naam, XmlElement element, Boolean recursief, out List<XmlElement> resultaat)
        {
            // Always non-null, even for an empty name.
            resultaat = new List<XmlElement>();
            if ((naam == null) || (naam.Length <= 0))
            {
                return;
            }

            // A null element makes the search start from the cursor.
            if (element == null)
            {
                element = mHuidige;
            }
            if (element != null)
            {
                XmlElement subelement = null;
                // In document order: a match is added before the matches nested inside it.
                for (Int32 ci = 0; ci < element.ChildNodes.Count; ci++)
                {
                    subelement = element.ChildNodes[ci] as XmlElement;
                    if (subelement != null)
                    {
                        // Names are compared ignoring case.
                        if (naam.Equals(subelement.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            resultaat.Add(subelement);
                        }
                        // Recursion also looks inside matching elements.
                        if (recursief == true)
                        {
                            List<XmlElement> recurses;
                            vindAlle(naam, subelement, true, out recurses);
                            for (Int32 fi = 0; fi < recurses.Count; fi++)
                            {
                                resultaat.Add(recurses[fi]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as vindAlle by name, with the attribute value as an extra condition.
        /// </summary>
        private void vindAlle(String naam, String attribuut, String waarde, XmlElement element, Boolean recursief, out List<XmlElement> resultaat)
        {
            // Always non-null.
            resultaat = new List<XmlElement>();
            if ((naam == null) || (naam.Length <= 0))
            {
                return;
            }
            if ((attribuut == null) || (attribuut.Length <= 0))
            {
                return;
            }
            if ((waarde == null) || (waarde.Length <= 0))
            {
                return;
            }

            if (element == null)
            {
                element = mHuidige;
            }
            if (element != null)
            {
                XmlElement subelement = null;
                // Every child is tested and, when recursion is on, searched as well.
                for (Int32 ci = 0; ci < element.ChildNodes.Count; ci++)
                {
                    subelement = element.ChildNodes[ci] as XmlElement;
                    if (subelement != null)
                    {
                        // Both name and attribute value must match.
                        if (naam.Equals(subelement.Name, StringComparison.OrdinalIgnoreCase) && heeft(subelement, attribuut, waarde) == true)
                        {
                            resultaat.Add(subelement);
                        }
                        if (recursief == true)
                        {
                            List<XmlElement> recurses;
                            vindAlle(naam, attribuut, waarde, subelement, true, out recurses);
                            for (Int32 fi = 0; fi < recurses.Count; fi++)
                            {
                                resultaat.Add(recurses[fi]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first call creates the root; after that each call adds a child to mHuidige and makes
        /// it current. Every call has to be closed by sluitAf.
        /// </summary>
        private void voegToe(String naam)
        {
            // Without a document no element can be created.
            if (mDocument == null)
            {
                return;
            }
            if ((naam == null) || (naam.Length <= 0))
            {
                return;
            }

            // With nothing current, this call creates at most the root. If a root already exists,
            // naam is ignored and the root simply becomes current.
            if (mHuidige == null)
            {
                // The root is created with the first name given.
                if (mElement == null)
                {
                    mElement = mDocument.CreateElement(naam);
                }
                mHuidige = mElement;
                return;
            }

            // The new element is appended after any existing children, so document order follows
            // call order.
            XmlElement element = mDocument.CreateElement(naam);
            mHuidige.AppendChild(element);
            mHuidige = element;
        }

        /// <summary>
        /// Writes a polygon as one Profielen element holding a Profiel per merged segment.
        /// </summary>
        private void voegToe(DhGePolygoon vorm, Int32 sponning = 0, Boolean dagmaat = false)
        {
            // Requires an open tree and a current node.
            if (mHuidige == null || mElement == null || mDocument == null)
                return;

            if (vorm == null)
                return;

            // Collinear segments are merged before writing, so the number of profiles can be lower
            // than in the outline.
            vorm = vorm.VerlengdenSamensmelten();
            // The list of segments after merging.
            List<DhGeSegment> proff = vorm.Segmenten;
            // One type per segment: 2 writes an arc middle point, 3 an ellipse middle and between
            // point.
            List<Int32> types = vorm.GeefSegmentTypes();
            // An empty outline writes nothing, not even Profielen.
            if (proff.Count <= 0)
                return;

            // The Profielen element is opened under the current node.
            voegToe("Profielen");
            if (dagmaat)
            {
                // Marks the daylight contour so readers can tell it from the outer contour.
                zetAttribuut("dagmaat", "true");
            }
            for (Int32 pi = 0; pi < proff.Count; pi++)
            {
                DhGeSegment seg = proff[pi];
                // No placement is passed, so these profiles get no offset or width attributes.
                voegToe(seg, types[pi], sponning);
            }
            sluitAf("Profielen");
        }

        /// <summary>
        /// Unlike the plain overload, the segments are not merged first, so each one can be matched
        /// to its own placement.
        /// </summary>
        private void voegToeMetSponning(DhGePolygoon vorm, DhKozijnSegment kozijnSegment, Int32 kozijnsponning = 0, Boolean dagmaat = false)
        {
            if (mHuidige == null || mElement == null || mDocument == null)
                return;

            if (vorm == null)
                return;

            // Segments in outline order.
            List<DhGeSegment> proff = vorm.Segmenten;
            List<Int32> types = vorm.GeefSegmentTypes();
            if (proff.Count <= 0)
                return;

            voegToe("Profielen");
            {
                // Each segment gets its own rebate bits.
                for (Int32 pi = 0; pi < proff.Count; pi++)
                {
                    DhKozijnProfielPlaatsing pu = null;
                    // Bits 0-1 give outside glazing on the frame side and bits 2-3 on the filling
                    // side. Example: kozijnsponning 1 gives 4; an outward filling adds 2, giving
                    // 6.
                    Int32 sponning = kozijnsponning * 4;
                    DhGeSegment seg = proff[pi];
                    // The nearest parallel frame placement, not an inner one.
                    pu = zoekPlaatsingBijSegment(seg, false);

                    // Without a placement only the frame-side bits from kozijnsponning apply.
                    if (pu != null)
                    {
                        // First() throws when the profile has no adjacent filling.
                        DhKozijnVullingPlaatsing v = pu.Relatie.AangrenzendeVullingen.First();
                        if (v != null)
                        {
                            if (!vlakHeeftBinnenDraaiendeVulling(v))
                            {
                                // Example: with kozijnsponning 0 an outward filling gives 2, which
                                // voegToe writes as GlasCS "Bu".
                                sponning += 2;
                            }
                        }
                    }
                    // The placement adds offset and width attributes to the profile.
                    voegToe(seg, types[pi], sponning, pu);
                }
            }
            sluitAf("Profielen");
        }

        /// <summary>
        /// Writes one Profiel: optional size attributes, optional Desc with rebate values, then
        /// begin and end points.
        /// </summary>
        private void voegToe(DhGeSegment segment, Int32 segmentType, Int32 sponning = 0, DhKozijnProfielPlaatsing profiel = null)
        {
            // The Profiel is opened under the current Profielen element.
            voegToe("Profiel");
            {
                // Only profiles with a placement get offset and width.
                if (profiel != null)
                {
                    // Two decimals at most, with a point as separator.
                    zetAttribuut("offset", ((Double)(profiel.GeefOffset3D())).ToString("0.##", CultureInfo.InvariantCulture));
                    // The placement's bounding box length stands for the profile width.
                    zetAttribuut("breedte", ((Double)(profiel.BoundingBox.Lengte)).ToString("0.##", CultureInfo.InvariantCulture));
                }
                if( sponning != 0)
                {
                    voegToe("Desc");
                    {
                        // Bits 0-1 give GlasCS "Bu" and bits 2-3 give GlasPS "Bu"; a value of 0
                        // writes no Desc.
                        if( (sponning & 3) != 0)
                        {
                            voegToe("GlasCS");
                            {
                                zetWaarde("Bu");
                            }
                            sluitAf("GlasCS");
                        }

                        if ((sponning & 12) != 0)
                        {
                            voegToe("GlasPS");
                            {
                                zetWaarde("Bu");
                            }
                            sluitAf("GlasPS");
                        }
                    }
                    sluitAf("Desc");
                }
                // Readers look these points up by their aan attribute, ignoring case.
                voegToe("Punt");
                {
                    zetAttribuut("aan", "Begin");
                    // Written as "x,y", or "x,y,z" when z is not zero.
                    zetWaarde(segment.BeginPunt);
                }
                sluitAf("Punt");
                voegToe("Punt");
                {
                    zetAttribuut("aan", "Einde");
                    zetWaarde(segment.EindPunt);
                }
                sluitAf("Punt");
                // Type 2 is an arc and 3 an ellipse segment; the cast has to succeed or MiddelPunt
                // throws.
                if (segmentType == 2)
                {
                    DhGeBoogSegment bg = segment as DhGeBoogSegment;
                    voegToe("Punt");
                    {
                        zetAttribuut("aan", "Midden");
                        zetWaarde(bg.MiddelPunt);
                    }
                    sluitAf("Punt");
                }

                if (segmentType == 3)
                {
                    DhGeEllipsSegment gg = segment as DhGeEllipsSegment;
                    voegToe("Punt");
                    {
                        zetAttribuut("aan", "Midden");
                        zetWaarde(gg.MiddelPunt);
                    }
                    sluitAf("Punt");
                    voegToe("Punt");
                    {
                        zetAttribuut("aan", "Tussen");
                        zetWaarde(gg.TussenPunt);
                    }
                    sluitAf("Punt");
                }
            }
            // The cursor is back on Profielen, ready for the next segment.
            sluitAf("Profiel");
        }

        /// <summary>
        /// Writes an inner profile with rebate bits for each side, taken from the filling on that
        /// side.
        /// </summary>
        private void voegToeTussenstijlMetSponning(DhGeSegment segment)
        {
            // 0 means no filling seen on that side yet.
            int sponninga = 0;
            int sponningb = 0;

            // The nearest parallel inner placement.
            DhKozijnProfielPlaatsing pu = zoekPlaatsingBijSegment(segment, true);
            if (pu == null)
            {
                // Without a placement the segment is written as type 1 with no rebate and no size
                // attributes.
                voegToe(segment, 1);
                return;
            }
            // The first filling found on each side decides that side.
            foreach (DhKozijnVullingPlaatsing v in pu.Relatie.AangrenzendeVullingen)
            {
                // The direction runs from end to start and is normalized.
                DhGeRichting stijlRichting = new DhGeRichting(segment.EindPunt, segment.BeginPunt);
                stijlRichting.Normaliseer();
                // Flipped so it points upward, making the side test independent of how the segment
                // was drawn.
                if (stijlRichting.y < 0)
                {
                    stijlRichting *= -1;
                }
                // Horizontal segments are flipped to point along positive x.
                if (Math.Abs(stijlRichting.y) < 1.0e-6 && stijlRichting.x < 0.0)
                {
                    stijlRichting *= -1;
                }
                // Perpendicular in the plane: (x,y) becomes (y,-x).
                DhGeRichting richtingGlas = new DhGeRichting(stijlRichting.y, -stijlRichting.x, stijlRichting.z);
                // The cross product of two in-plane directions points out of the plane; its sign
                // is the reference side.
                DhGeRichting ge = stijlRichting.UitProduct(richtingGlas).Genormaliseerd();

                // bereken vlakmidden
                DhGePolygoon vlakOmtrek = v.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(v.TekenVlak.Oppervlak.Buitenkant);
                // Now the direction from the origin to the filling's centre.
                richtingGlas = new DhGeRichting((vlakOmtrek.BoundingBox.LinksOnderVoor + vlakOmtrek.BoundingBox.RechtsBovenVoor) * 0.5);
                richtingGlas.Normaliseer();
                // Its sign against the reference tells which side the filling lies on.
                DhGeRichting kant = stijlRichting.UitProduct(richtingGlas);

                // A negative dot product puts the filling on side b, otherwise on side a.
                if (ge.InProduct(kant) < 0)
                {
                    // TegenRichting
                    if (sponningb == 0)
                    {
                        // -1 marks an inward filling and 1 an outward one.
                        sponningb = -1;
                        // Outward fillings get 1 instead of -1.
                        if (vlakHeeftBinnenDraaiendeVulling(v) == false)
                        {
                            sponningb = 1;
                        }
                    }
                }
                else
                {
                    // Medezijde
                    if (sponninga == 0)
                    {
                        // Side a follows the same rule as side b.
                        sponninga = -1;
                        if (vlakHeeftBinnenDraaiendeVulling(v) == false)
                        {
                            sponninga = 1;
                        }
                    }
                }
            }
            // The increment maps inward to 0 and outward to 2. Example: outward on side a and
            // inward on side b give 2 + 4*0 = 2, which writes GlasCS only.
            if (sponninga != 0)
            {
                sponninga++;
            }
            if (sponningb != 0)
            {
                sponningb++;
            }

            // 1 marks a straight segment; arcs and ellipse segments are detected below.
            Int32 typeTV = 1;

            // The segment's runtime type decides which extra points are written.
            DhGeBoogSegment dhGeboog = segment as DhGeBoogSegment;
            DhGeEllipsSegment dhGeEllips = segment as DhGeEllipsSegment;
            if (dhGeboog != null)
            {
                typeTV = 2;
            }
            else if (dhGeEllips != null)
            {
                typeTV = 3;
            }
            // Side a goes in bits 0-1 and side b in bits 2-3, matching the bit test in voegToe.
            voegToe(segment, typeTV, sponninga + (4 * sponningb), pu);
        }

        /// <summary>
        /// Zoekt de dichtstbijzijnde evenwijdige profielplaatsing bij een segment.
        /// </summary>
        private DhKozijnProfielPlaatsing zoekPlaatsingBijSegment(DhGeSegment segment, Boolean isTussenstijl)
        {
            // Null when no parallel placement overlaps the segment.
            DhKozijnProfielPlaatsing gevonden = null;
            Double minAfstand = -1;
            // Searches the current session's view, not a segment passed in by the caller.
            foreach (DhKozijnProfielPlaatsing plaatsing in DhKozijnSessieFactory.Huidig().Aanzicht.AlleProfielen)
            {
                // Only placements of the same kind, frame or inner, that run parallel are
                // compared.
                if (plaatsing.IsTussenPlaatsing == isTussenstijl && segment.IsParallel(plaatsing.Segment))
                {
                    // Perpendicular distance from the placement's start to the segment's infinite
                    // line.
                    Double afstand = segment.BepaalOneindigeAfstand(plaatsing.Segment.BeginPunt);
                    // The two must overlap: either end of the placement projects onto the segment,
                    // or the segment's start projects onto the placement.
                    if (segment.PuntOp(segment.Projecteer(plaatsing.Segment.BeginPunt)) || segment.PuntOp(segment.Projecteer(plaatsing.Segment.EindPunt)) || plaatsing.Segment.PuntOp(plaatsing.Segment.Projecteer(segment.BeginPunt)))
                    {
                        // Negative distances are not used.
                        if (!(afstand < 0))
                        {
                            // The nearest overlapping placement wins.
                            if (minAfstand < 0 || afstand < minAfstand)
                            {
                                minAfstand = afstand;
                                gevonden = plaatsing;
                            }
                        }
                    }
                }
            }
            return gevonden;
        }

        /// <summary>
        /// Everything outside the outward list counts as inward, including fixed inside glazing and
        /// NietVanToepassing.
        /// </summary>
        private Boolean vlakHeeftBinnenDraaiendeVulling(DhKozijnVullingPlaatsing vlak)
        {
            // The direction of the filling decides inward or outward.
            DhKozijnVullingDraaiRichtingEnum richting = vlak.BewegingsKarakteristiek;
            if (DhKozijnVullingDraaiRichtingEnum.VastBuiten == richting
                || DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks == richting
                || DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet == richting
                || DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts == richting
                || DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet == richting
                || DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet == richting
                || DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak == richting)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the current element only when its name matches, ignoring case; a wrong name
        /// leaves the tree where it is. Null closes anything.
        /// </summary>
        private void sluitAf(String naam)
        {
            // Nothing is current, so there is nothing to close.
            if (mHuidige == null)
            {
                return;
            }

            // A null name closes whatever is current.
            if (naam != null)
            {
                if (!naam.Equals(mHuidige.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            // En 1 omlaag
            mHuidige = mHuidige.ParentNode as XmlElement;

            // We hadden het al plat geslagen??
            if (mHuidige == null)
            {
                // The root is not attached to mDocument, so closing it leaves no element parent.
                // The cursor then stays on the root, and further sluitAf calls keep it there.
                mHuidige = mElement;
            }
        }

        /// <summary>
        /// Appends a text node. Repeated calls add separate nodes, and leesWaarde reads only the
        /// first.
        /// </summary>
        private void zetWaarde(String waarde)
        {
            if (mHuidige == null)
            {
                return;
            }

            // The text is escaped when it is written out, not here.
            XmlText tekst = mDocument.CreateTextNode(waarde);
            mHuidige.AppendChild(tekst);
        }

        /// <summary>
        /// Writes a number with at most two decimals.
        /// </summary>
        private void zetWaarde(Double waarde)
        {
            if (mHuidige == null)
            {
                return;
            }

            // At most two decimals, with a point as separator.
            String waardeStr = waarde.ToString("0.##", CultureInfo.InvariantCulture);
            // Example: 62.456 becomes "62.46" and 2315.0 becomes "2315".
            XmlText tekst = mDocument.CreateTextNode(waardeStr);
            mHuidige.AppendChild(tekst);
        }

        /// <summary>
        /// Writes an integer in the current culture's format.
        /// </summary>
        private void zetWaarde(Int32 waarde)
        {
            if (mHuidige == null)
            {
                return;
            }

            // Readers parse it with the invariant culture.
            String waardeStr = waarde.ToString();
            XmlText tekst = mDocument.CreateTextNode(waardeStr);
            mHuidige.AppendChild(tekst);
        }

        /// <summary>
        /// Writes a point as comma-separated coordinates.
        /// </summary>
        private void zetWaarde(DhGePunt waarde)
        {
            if (mHuidige == null)
            {
                return;
            }
            String waardeStr = "";

            String hgt = "";
            String wdt = "";
            String bot = "";

            // "0.##" never gives an empty string, so the "0.00" fallback is never used.
            wdt = waarde.x.ToString("0.##", CultureInfo.InvariantCulture);
            if (wdt.Length <= 0) { wdt = "0.00"; }

            hgt = waarde.y.ToString("0.##", CultureInfo.InvariantCulture);
            if (hgt.Length <= 0){hgt = "0.00";}

            bot = waarde.z.ToString("0.##", CultureInfo.InvariantCulture);
            if (bot.Length <= 0){bot = "0.00";}

            // Example: (100, 250, 0) is written as "100,250".
            waardeStr = wdt + "," + hgt;
            // z is only written when it is not zero, so flat points come out as "x,y".
            if (Math.Abs(waarde.z) > 1e-6)
            {
                waardeStr += ",";
                waardeStr += bot;
            }
            XmlText tekst = mDocument.CreateTextNode(waardeStr);
            mHuidige.AppendChild(tekst);
        }

        /// <summary>
        /// Writes "Ja" or "Nee"; leesWaarde for Boolean reads only "Ja" as true.
        /// </summary>
        private void zetWaarde(Boolean waarde)
        {
            if (mHuidige == null)
            {
                return;
            }

            String waardeStr;
            if (waarde == true)
            {
                // The reader compares with "Ja" ignoring case.
                waardeStr = "Ja";
            }
            else
            {
                waardeStr = "Nee";
            }

            XmlText tekst = mDocument.CreateTextNode(waardeStr);
            mHuidige.AppendChild(tekst);
        }

        /// <summary>
        /// Sets an attribute on the current element, replacing one with the same name.
        /// </summary>
        private void zetAttribuut(String naam, String waarde)
        {
            if (mHuidige == null || mDocument == null)
            {
                return;
            }

            if (naam == null || naam.Length <= 0)
            {
                return;
            }

            // A null value is stored as an empty attribute.
            if (waarde == null)
            {
                waarde = "";
            }

            // The check is exact, so an attribute that differs only in case is kept alongside.
            if (mHuidige.HasAttribute(naam))
            {
                mHuidige.RemoveAttribute(naam);
            }

            // Removing first and appending again moves a replaced attribute to the end of the
            // list.
            XmlAttribute attribuut = mDocument.CreateAttribute(naam);
            attribuut.Value = waarde;
            mHuidige.Attributes.Append(attribuut);
        }

        /// <summary>
        /// Uses only the first text child, so text split by a child element is read in part. A
        /// missing text gives "".
        /// </summary>
        private void leesWaarde(XmlElement element, out String waarde)
        {
            // "" is the result for every missing piece: element, text node or value.
            waarde = "";
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return;
            }

            // Only the first text child is read.
            XmlText teksteltje = vindWaarde(element);
            if (teksteltje == null)
            {
                return;
            }
            if (teksteltje.Value == null)
            {
                return;
            }
            waarde = teksteltje.Value;
        }

        /// <summary>
        /// Reads a number with the invariant culture.
        /// </summary>
        private void leesWaarde(XmlElement element, out Double waarde)
        {
            waarde = 0;
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return;
            }

            XmlText teksteltje = vindWaarde(element);
            if (teksteltje == null)
            {
                return;
            }
            if (teksteltje.Value == null)
            {
                return;
            }
            // A failed parse gives 0, so 0 and a bad value cannot be told apart.
            Double.TryParse(teksteltje.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out waarde);
        }

        /// <summary>
        /// Reads an integer with the invariant culture; "3.0" fails and gives 0.
        /// </summary>
        private void leesWaarde(XmlElement element, out Int32 waarde)
        {
            waarde = 0;
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return;
            }

            XmlText teksteltje = vindWaarde(element);
            if (teksteltje == null)
            {
                return;
            }
            if (teksteltje.Value == null)
            {
                return;
            }
            // NumberStyles.Integer allows a sign and surrounding whitespace.
            Int32.TryParse(teksteltje.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out waarde);
        }

        /// <summary>
        /// Reads a point from "x,y" or "x,y,z"; missing parts stay 0.
        /// </summary>
        private void leesWaarde(XmlElement element, out DhGePunt waarde)
        {
            waarde = new DhGePunt(0, 0, 0);
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return;
            }

            XmlText teksteltje = vindWaarde(element);
            if (teksteltje == null)
            {
                return;
            }
            if (teksteltje.Value == null)
            {
                return;
            }
            // Example: "100.5,20,3" gives (100.5, 20, 3).
            String[] tekstCoordinaat = teksteltje.Value.Split(',');
            Double waardeDbl;
            // Each part is parsed on its own; a bad part leaves that coordinate 0.
            if (tekstCoordinaat.Length > 0)
            {
                Double.TryParse(tekstCoordinaat[0], NumberStyles.Float, CultureInfo.InvariantCulture, out waardeDbl);
                waarde.x = waardeDbl;
            }
            if (tekstCoordinaat.Length > 1)
            {
                Double.TryParse(tekstCoordinaat[1], NumberStyles.Float, CultureInfo.InvariantCulture, out waardeDbl);
                waarde.y = waardeDbl;
            }
            if (tekstCoordinaat.Length > 2)
            {
                Double.TryParse(tekstCoordinaat[2], NumberStyles.Float, CultureInfo.InvariantCulture, out waardeDbl);
                waarde.z = waardeDbl;
            }
        }

        /// <summary>
        /// Only "Ja" gives true; "true" or "1" give false.
        /// </summary>
        private void leesWaarde(XmlElement element, out Boolean waarde)
        {
            waarde = false;
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return;
            }

            XmlText teksteltje = vindWaarde(element);
            if (teksteltje == null)
            {
                return;
            }
            if (teksteltje.Value == null)
            {
                return;
            }
            // "ja" and "JA" also count.
            if (teksteltje.Value.Equals("Ja", StringComparison.OrdinalIgnoreCase))
            {
                waarde = true;
            }
        }

        /// <summary>
        /// Null when there is no text.
        /// </summary>
        private void leesWaarde(XmlElement element, out Byte[] waarde)
        {
            waarde = null;
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return;
            }

            XmlText teksteltje = vindWaarde(element);
            if (teksteltje == null)
            {
                return;
            }
            if (teksteltje.Value == null)
            {
                return;
            }

            // Text that is not valid Base64 throws a FormatException here.
            waarde = Convert.FromBase64String(teksteltje.Value);
        }

        /// <summary>
        /// Null when the element, or the attribute, is missing.
        /// </summary>
        private String leesAttribuut(XmlElement element, String naam)
        {
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return null;
            }

            // The attribute name is matched ignoring case.
            XmlAttribute attribuut = vind(element, naam);
            if (attribuut == null)
            {
                return null;
            }

            return attribuut.Value;
        }

        #endregion

        #region SjabloonLocatie

        /// <summary>
        /// Combines a fixed base folder with KozijnSjablonenSubFolder.
        /// </summary>
        public static String DefaultSjabloonPad()
        {
            // Fixed base folder.
            String pad = "c:\\temp\\BCB";

            pad = Path.Combine(pad, KozijnSjablonenSubFolder());
            return pad;
        }

        /// <summary>
        /// Subfolder name for templates.
        /// </summary>
        public static String KozijnSjablonenSubFolder()
        {
            return "KozijnSjablonen";
        }

        /// <summary>
        /// File name part used for thumbnails.
        /// </summary>
        public static String TumbnailNaamDeel()
        {
            return "Thumbnail" + ".png";
        }

        #endregion

        #region Internal Tools
        /// <summary>
        /// Writes only elements, attributes and text; other node types are left out.
        /// </summary>
        private void schrijfElement(XmlElement element, XmlWriter schrijver)
        {
            // Nothing is written for a null element or writer.
            if (element == null || schrijver == null)
            {
                return;
            }

            // The element name is written as stored.
            schrijver.WriteStartElement(element.Name);

            // Attributes are written in stored order.
            if (element.HasAttributes)
            {
                for (Int32 attcount = 0; attcount < element.Attributes.Count; attcount++)
                {
                    XmlAttribute attribuut = element.Attributes[attcount];
                    // The writer escapes the attribute value.
                    schrijver.WriteAttributeString(attribuut.Name, attribuut.Value);
                }
            }
            // Children are written in order; comments and other node types are skipped.
            if (element.HasChildNodes)
            {
                for (Int32 i = 0; i < element.ChildNodes.Count; i++)
                {
                    XmlNode renode = element.ChildNodes[i];
                    // Elements recurse.
                    if (XmlNodeType.Element == renode.NodeType)
                    {
                        XmlElement subelement = renode as XmlElement;
                        schrijfElement(subelement, schrijver);
                    }
                    else if (XmlNodeType.Text == renode.NodeType)
                    {
                        XmlText zottekst = renode as XmlText;
                        // The writer escapes special characters such as & and <.
                        schrijver.WriteString(zottekst.Value);
                    }
                }
            }
            // Closes the element, or writes it as self-closing when it has no content.
            schrijver.WriteEndElement();
        }

        /// <summary>
        /// Finds an attribute by name ignoring case; null for a null element or empty name.
        /// </summary>
        private XmlAttribute vind(XmlElement element, String attribuut)
        {
            if (element == null || attribuut == null || attribuut.Length <= 0)
            {
                return null;
            }

            if (element.HasAttributes == false)
            {
                return null;
            }

            for (Int32 attcount = 0; attcount < element.Attributes.Count; attcount++)
            {
                XmlAttribute attr = element.Attributes[attcount];
                // The first attribute matching the name ignoring case is returned.
                if (attribuut.Equals(attr.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return attr;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first text child, or null.
        /// </summary>
        private XmlText vindWaarde(XmlElement element)
        {
            if (element == null)
            {
                element = mHuidige;
            }
            if (element == null)
            {
                return null;
            }

            // Only elements carry text here.
            if (XmlNodeType.Element != element.NodeType)
            {
                return null;
            }
            if (element.HasChildNodes == false)
            {
                return null;
            }

            // Children are scanned in order.
            for (Int32 i = 0; i < element.ChildNodes.Count; i++)
            {
                // Elements and other nodes between them are skipped.
                XmlText textchild = element.ChildNodes[i] as XmlText;
                if (textchild != null)
                {
                    return textchild;
                }
            }
            return null;
        }

        /// <summary>
        /// True when the attribute exists and its value matches ignoring case.
        /// </summary>
        private Boolean heeft(XmlElement element, String attribuut, String waarde)
        {
            if ((waarde == null) || (waarde.Length <= 0))
            {
                return false;
            }
            // An element without attributes never matches.
            if (element.HasAttributes == false)
            {
                return false;
            }

            XmlAttribute attr = vind(element, attribuut);
            if (attr == null)
            {
                return false;
            }

            // Example: a data attribute of "alfa" matches a search value of "ALFA".
            return waarde.Equals(attr.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Kijk of het vlak onder een glazen, paneel, deur of raam valt.
        /// </summary>
        /// <param name="vlak">het vlak waarvan je wilt weten welke vulling er in zit.</param>
        /// <param name="materiaal">de naam van het materiaal</param>
        /// <param name="deurmodel">model 0, model 35; 1, Model 38</param>
        /// <returns></returns>
        private Boolean isDitVlakEenDeur(FrameGridCell vlak, out String materiaal, out Int32 deurmodel)
        {
            // Defaults used when the cell is not recognized.
            materiaal = "onbekend";
            // 1 stays the model unless the fixed placement is opaque.
            deurmodel = 1;
            if (vlak == null) { return false; }

            // The cell's filling placement.
            DhKozijnVullingPlaatsing v = vlak.GeefVulling();
            // Fixed placements give a material name and, when opaque, model 0.
            if (v as DhKozijnVullingVastPlaatsing != null)
            {
                // An opaque build-in element means model 0.
                if ((v as DhKozijnVullingVastPlaatsing).InbouwElement.IsDoorzichtig == false)
                {
                    deurmodel = 0;
                }
                materiaal = (v as DhKozijnVullingVastPlaatsing).Vulling.Naam;
            }
            // A turning filling gives its own name and may be a door.
            if (v.Vulling as DhKozijnVullingDraai != null)
            {
                materiaal = (v.Vulling as DhKozijnVullingDraai).Naam;

                // First() throws when the turning part has no wing profiles.
                DhKozijnProfielSetVleugel profielSetVleugel = (v.Vulling as DhKozijnVullingDraai).VleugelProfielen.First();

                // Only a turning filling of kind Deur counts as a door.
                if ( (v.Vulling as DhKozijnVullingDraai).Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                {
                    return true;
                }
            }
            // A stretching rectangle of kind Deur also counts.
            if (v.Vulling as DhKozijnVullingRekkendeRechthoek != null)
            {
                materiaal = (v.Vulling as DhKozijnVullingRekkendeRechthoek).Naam;
                if ((v.Vulling as DhKozijnVullingRekkendeRechthoek).Soort == DhKozijnVullingDraaiSoortEnum.Deur)
                {
                    return true;
                }
            }
            // Everything else is written as a window by verwerkKozijnVlak.
            return false;
        }

        /// <summary>
        /// Bepaalt aantalGlasvlakken, aantalBinnenBeglaasdeGlasvlakken, aantalBuitenBeglaasdeGlasvlakken,
        ///         aantalPanelen, aantalBinnenBeglaasdePanelen, aantalBuitenBeglaasdePanelen,        
        ///         aantalRamen, aantalBinnenDraaiendeRamen, aantalBuitenDraaiendeRamen, 
        ///         aantalDeuren, aantalBinnenDraaiendeDeuren, aantalBuitenDraaiendeDeuren
        /// </summary>
        private void telZelfDeVlakken()
        {
            // Decides whether the stored counts can be kept.
            Boolean ga = true;
            // All counts zero means nothing was stored, so the planes are counted instead.
            if (aantalGlasvlakken <= 0 && aantalPanelen <= 0 && aantalRamen <= 0 && aantalDeuren <= 0 && aantalSuskasten <= 0)
            {
                ga = false;
            }

            // Example: Beglazing "3,2,0" fails because 3 is not 2 + 0, so the planes are counted
            // instead.
            if (ga == true && aantalGlasvlakken != (aantalBinnenBeglaasdeGlasvlakken + aantalBuitenBeglaasdeGlasvlakken))
            {
                ga = false;
            }
            if (ga == true && aantalPanelen != (aantalBinnenBeglaasdePanelen + aantalBuitenBeglaasdePanelen))
            {
                ga = false;
            }
            if (ga == true && aantalRamen != (aantalBinnenDraaiendeRamen + aantalBuitenDraaiendeRamen))
            {
                ga = false;
            }
            if (ga == true && aantalDeuren != (aantalBinnenDraaiendeDeuren + aantalBuitenDraaiendeDeuren))
            {
                ga = false;
            }
            // Consistent stored counts are kept as they are.
            if (ga == true)
            {
                return;
            }

            // The Kozijn plane is found anywhere from the root.
            XmlElement geometrieElement = vind("Vlak", "type", "Kozijn", mElement);
            if (geometrieElement == null)
            {
                return;
            }
            // Only its direct Base child holds the planes.
            geometrieElement = vind("Base", geometrieElement, false);
            List<XmlElement> vlakken;
            // Only the planes directly under Base are counted. A DubbelRaam or an unknown type
            // adds nothing.
            vindAlle("Vlak", geometrieElement, false, out vlakken);
            foreach (XmlElement Element in vlakken)
            {
                String soortVlak = "";
                Boolean lBinnenSponning = true;
                // The type attribute, matched ignoring case.
                soortVlak = leesAttribuut(Element, "type");
                if (soortVlak != null)
                {
                    // Lowered once so the comparisons below are exact.
                    soortVlak = soortVlak.ToLowerInvariant();
                    if (soortVlak == "vast")
                    {
                        // For fixed planes only a Desc directly under the plane counts.
                        XmlElement desc = vind("Desc", Element, false);
                        XmlElement sponning;
                        if (desc != null)
                        {
                            sponning = vind("GlasCS", desc, false);
                            if (sponning != null)
                            {
                                String waarde = "bi";
                                leesWaarde(sponning, out waarde);
                                // An exact "bu" ignoring case means outside glazing.
                                if ("bu" == waarde.ToLowerInvariant())
                                {
                                    lBinnenSponning = false;
                                }
                            }
                        }
                        // Every fixed plane adds one to the total and to the inside or outside
                        // slot.
                        mAantalGlasvlakken[0]++;
                        if (lBinnenSponning)
                            mAantalGlasvlakken[1]++;
                        else
                            mAantalGlasvlakken[2]++;

                        // A Vast plane without Desc passes null here, so the search starts from
                        // mHuidige.
                        XmlElement suskast = vind("Suskast", desc, false);
                        if (suskast != null)
                        {
                            mAantalSuskasten++;
                        }
                    }
                    else if (soortVlak == "paneel")
                    {
                        // Panels use the same direct Desc rule.
                        XmlElement desc = vind("Desc", Element, false);
                        XmlElement sponning;
                        if (desc != null)
                        {
                            sponning = vind("GlasCS", desc, false);
                            if (sponning != null)
                            {
                                String waarde = "bi";
                                leesWaarde(sponning, out waarde);
                                if ("bu" == waarde.ToLowerInvariant())
                                {
                                    lBinnenSponning = false;
                                }
                            }
                        }
                        mAantalPanelen[0]++;
                        if (lBinnenSponning)
                            mAantalPanelen[1]++;
                        else
                            mAantalPanelen[2]++;
                    }
                    else if (soortVlak == "raam")
                    {
                        // For windows the search is recursive, so a Desc on a profile with GlasCS
                        // "Bu", as written for outward sashes, counts as outside.
                        XmlElement desc = vind("Desc", Element);
                        XmlElement sponning;
                        if (desc != null)
                        {
                            sponning = vind("GlasCS", desc, false);
                            if (sponning != null)
                            {
                                String waarde = "bi";
                                leesWaarde(sponning, out waarde);
                                if ("bu" == waarde.ToLowerInvariant())
                                {
                                    lBinnenSponning = false;
                                }
                            }
                        }
                        mAantalRamen[0]++;
                        if (lBinnenSponning)
                            mAantalRamen[1]++;
                        else
                            mAantalRamen[2]++;
                    }
                    else if (soortVlak == "deur")
                    {
                        // Doors use the same recursive Desc search.
                        XmlElement desc = vind("Desc", Element);
                        XmlElement sponning;
                        if (desc != null)
                        {
                            sponning = vind("GlasCS", desc, false);
                            if (sponning != null)
                            {
                                String waarde = "bi";
                                leesWaarde(sponning, out waarde);
                                if ("bu" == waarde.ToLowerInvariant())
                                {
                                    lBinnenSponning = false;
                                }
                            }
                        }
                        mAantalDeuren[0]++;
                        if (lBinnenSponning)
                            mAantalDeuren[1]++;
                        else
                            mAantalDeuren[2]++;
                    }
                }
            }
        }

        /// <summary>
        /// Deze method stampt breedte en hoogte uit de profielen als er geen totaalbreedte en totaalhoogte gevonden wordt
        /// in het sjabloon
        /// </summary>
        private void berekenZelfDeBreedteEnHoogte()
        {
            // Both values are replaced as soon as either one is missing or zero.
            if (mBreedte <= 0 || mHoogte <= 0)
            {
                XmlElement vlakElement = null;
                XmlElement geometrieElement = null;
                List<XmlElement> profielen;
                // Start values where min is above max mark that no point has been read yet.
                Double minBreedte = 1000;
                Double minHoogte = 1000;
                Double maxBreedte = -1000;
                Double maxHoogte = -1000;

                // The Spouw plane holds the outer outline.
                vlakElement = vind("Vlak", "type", "Spouw", mElement);
                if (vlakElement == null)
                {
                    return;
                }

                // Recursive, so the Profielen under the Spouw Base is found.
                geometrieElement = vind("Profielen", vlakElement);
                if (geometrieElement == null)
                {
                    return;
                }

                // Only Profiel elements directly under that Profielen.
                vindAlle("Profiel", geometrieElement, false, out profielen);
                foreach (XmlElement profiel in profielen)
                {
                    XmlElement punt;
                    String waarde = "";
                    Byte count;
                    // Two passes per profile: the start point, then the end point.
                    for (count = 0; count < 2; count++)
                    {
                        if (count == 0)
                        {
                            punt = vind("Punt", "aan", "Begin", profiel, false);
                        }
                        else
                        {
                            punt = vind("Punt", "aan", "Einde", profiel, false);
                        }
                        if (punt != null)
                        {
                            // The text is read as a string and split here; only x and y are used.
                            leesWaarde(punt, out waarde);
                            String[] verdeling = waarde.Split(',');
                            // Text without a comma is skipped.
                            if (verdeling.Length >= 2)
                            {
                                Double x, y;
                                Double.TryParse(verdeling[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
                                Double.TryParse(verdeling[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
                                // The starting values 1000 and -1000 mark "no point yet", so the
                                // first point sets both min and max.
                                if (minBreedte > maxBreedte)
                                {
                                    minBreedte = x;
                                    maxBreedte = x;
                                }
                                if (minHoogte > maxHoogte)
                                {
                                    minHoogte = y;
                                    maxHoogte = y;
                                }
                                if (x < minBreedte)
                                {
                                    minBreedte = x;
                                }
                                if (x > maxBreedte)
                                {
                                    maxBreedte = x;
                                }
                                if (y < minHoogte)
                                {
                                    minHoogte = y;
                                }
                                if (y > maxHoogte)
                                {
                                    maxHoogte = y;
                                }
                            }
                        }
                    } // for count = 0 to 1
                } // foreach profiel profielenelementen
                // Example: points (0,0), (1200,0), (1200,1500) and (0,1500) give a width of 1200.
                if (maxBreedte > minBreedte)
                {
                    mBreedte = maxBreedte - minBreedte;
                }
                // A flat outline leaves the stored value as it was, e.g. -1.
                if (maxHoogte > minHoogte)
                {
                    mHoogte = maxHoogte - minHoogte;
                }
            }
        }

        /// <summary>
        /// Writes Desc and fixed defaults into the current element, which during leesKozijn is
        /// Geometrie.
        /// </summary>
        private void schrijfMerkGegevensVoorALFA(String serie = null)
        {
            // Desc holds the series and the glazing side values that readers look up.
            voegToe("Desc");
            {
                // The series name goes into a BCBSerie attribute, which readers prefer over the
                // text.
                voegToe("Serie");
                {
                    if (serie != null && serie.Length > 0)
                    {
                        zetAttribuut("BCBSerie", serie);
                    }
                    //
                    // ALS DEFAULT SERIE BIJ SJABLONEN MOET GELDEN
                    // 
                    zetWaarde("h67x114");
                }
                sluitAf("Serie");
                // "Bi" here is read back as inside glazing.
                voegToe("GlasCS");
                {
                    zetWaarde("Bi");
                }
                sluitAf("GlasCS");
                // Plane readers look for GlasPS only inside plane descriptions.
                voegToe("GlasPS");
                {
                    zetWaarde("Bi");
                }
                sluitAf("GlasPS");
            }
            sluitAf("Desc");
            // Fixed texts follow; no part of the segment goes into them.
            voegToe("Materiaalloos");
            {
                zetWaarde("Nee");
            }
            sluitAf("Materiaalloos");
            voegToe("Koppenmaat");
            {
                zetWaarde("110.00");
            }
            sluitAf("Koppenmaat");
            voegToe("Lagenmaat");
            {
                zetWaarde("62.50");
            }
            sluitAf("Lagenmaat");
            voegToe("Voegdikte");
            {
                zetWaarde("10.0");
            }
            sluitAf("Voegdikte");
            // verwerkDeVlakken reads this text back and sums its digit groups as the glass
            // daylight widening.
            voegToe("Vastglas");
            {
                zetWaarde("HR++ glas 5-15-6mm");
            }
            sluitAf("Vastglas");
            // Readers look for DraaideelGlas, not this name.
            voegToe("Draaiglas");
            {
                zetWaarde("HR++ glas 4-15-5mm");
            }
            sluitAf("Draaiglas");
            // Its digit groups are summed back as the panel widening.
            voegToe("Paneel");
            {
                zetWaarde("Sandwichpaneel 30mm");
            }
            sluitAf("Paneel");
            voegToe("Rabatdeel");
            {
                zetWaarde("Rabatdeel");
            }
            sluitAf("Rabatdeel");
        }

        /// <summary>
        /// Fixed cavity values written into the Spouw plane.
        /// </summary>
        private void schrijfSpouwGegevensVoorAlfa()
        {
            // Each value is a fixed text.
            voegToe("Binnenblad");
            {
                zetWaarde("100.00");
            }
            sluitAf("Binnenblad");
            voegToe("SpouwDikte");
            {
                zetWaarde("140.00");
            }
            sluitAf("SpouwDikte");
            voegToe("Buitenblad");
            {
                zetWaarde("100.00");
            }
            sluitAf("Buitenblad");
            voegToe("NeggeMaat");
            {
                zetWaarde("70.00");
            }
            sluitAf("NeggeMaat");
            voegToe("Omzetting");
            {
                zetWaarde("0.00");
            }
            sluitAf("Omzetting");
            voegToe("Eigenschap");
            {
                zetWaarde("0");
            }
            sluitAf("Eigenschap");
            voegToe("Spouwlat");
            {
                zetWaarde("Ja");
            }
            sluitAf("Spouwlat");
        }

        /// <summary>
        /// Fixed frame values written into the Kozijn plane.
        /// </summary>
        private void schrijfKozijnGegevensVoorALFA()
        {
            voegToe("Raamdorpel");
            {
                zetWaarde("Comhan 35 Softline");
            }
            sluitAf("Raamdorpel");
            voegToe("RaamdorpelInsteek");
            {
                zetWaarde("0.00");
            }
            sluitAf("RaamdorpelInsteek");
            voegToe("Vensterbank");
            {
                zetWaarde("Standaard");
            }
            sluitAf("Vensterbank");
            voegToe("VensterbankInsteek");
            {
                zetWaarde("0.00");
            }
            sluitAf("VensterbankInsteek");
            // The Set attribute is written alongside the text.
            voegToe("Latei");
            {
                zetAttribuut("Set", "Ja");
                zetWaarde("Staal 120x80 + Beton");
            }
            sluitAf("Latei");
            voegToe("LateiHoogte");
            {
                // Written as comma-separated text.
                zetWaarde("150.00,0.00,17.00");
            }
            sluitAf("LateiHoogte");
            voegToe("FixedLHoogte");
            {
                zetWaarde("150.00,0.00,17.00");
            }
            sluitAf("FixedLHoogte");
            voegToe("LateiInsteek");
            {
                zetWaarde("0.00,0.00");
            }
            sluitAf("LateiInsteek");
            voegToe("StelRuimte");
            {
                zetWaarde("5.00");
            }
            sluitAf("StelRuimte");
            voegToe("HStelRuimte");
            {
                zetWaarde("0.00,0.00");
            }
            sluitAf("HStelRuimte");
            voegToe("BStelRuimte");
            {
                zetWaarde("0.00,0.00");
            }
            sluitAf("BStelRuimte");
            voegToe("OStelRuimte");
            {
                zetWaarde("0.00,0.00");
            }
            sluitAf("OStelRuimte");
        }
        #endregion 

        /// <summary>
        /// Turns a template window type number into a turning direction. Only type 9 asks for a
        /// split plane; 2 and 3 ignore binnenDraaiend.
        /// </summary>
        private DhKozijnVullingDraaiRichtingEnum vertaalSjabloonRaamType(Int32 raamtype, Boolean binnenDraaiend, ref Boolean vlakMoetGesplitstWorden)
        {
            // Stays NietVanToepassing only if no case sets it; default covers every other number.
            DhKozijnVullingDraaiRichtingEnum retval = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
            // Clears the caller's split flag even when it was set before, so a call here can undo
            // an earlier split.
            vlakMoetGesplitstWorden = false;

            // The number picks the direction; binnenDraaiend decides inside or outside only for
            // some cases.
            switch (raamtype)
            {
                // Example: type 0 gives DraaiBinnenRechts inside and DraaiBuitenRechts outside.
                case 0:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                    }
                    break;
                case 1:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                    }
                    break;
                // Always outward, whatever binnenDraaiend says.
                case 2: // Naar buiten open
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet;
                    break;
                case 3:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal;
                    break;
                case 4:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
                    break;
                case 5:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
                    break;
                // These numbers share type 1's result.
                case 6:
                case 7:
                case 8:
                case 10:
                case 11:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                    }
                    break;
                // Type 9 is the only one that asks for a split.
                case 9:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                    }
                    vlakMoetGesplitstWorden = true;
                    break;
                // Always outward, to the left, with the tilt-out part.
                case 15:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet;
                    break;
                case 16:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet;
                    break;
                // Numbers 12 to 14 and any unlisted number, such as 42, give the right-hand
                // direction.
                case 12:
                case 13:
                case 14:
                default:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                    }
                    break;
            }

            return retval;
        }

        /// <summary>
        /// Turns a template door type number into a turning direction. Numbers not listed give
        /// NietVanToepassing.
        /// </summary>
        private DhKozijnVullingDraaiRichtingEnum vertaalSjabloonDeurType(Int32 deurtype, Boolean binnenDraaiend, ref Boolean vlakMoetGesplitstWorden)
        {
            // Numbers not listed keep NietVanToepassing.
            DhKozijnVullingDraaiRichtingEnum retval = DhKozijnVullingDraaiRichtingEnum.NietVanToepassing;
            // Cleared first, so only type 4 leaves it true.
            vlakMoetGesplitstWorden = false;

            // The door number picks the direction.
            switch (deurtype)
            {
                case 0:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                    }
                    break;
                case 1:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                    }
                    break;
                // Types 2 and 3 ignore binnenDraaiend.
                case 2:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
                    break;
                case 3:
                    retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
                    break;
                // Type 4 gives DraaiBinnenLinks when inside and DraaiBinnenRechts otherwise, and
                // asks for a split.
                case 4:
                    if (binnenDraaiend)
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    }
                    else
                    {
                        retval = DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                    }
                    vlakMoetGesplitstWorden = true;
                    break;
            }
            // The caller also reads the split flag through the ref parameter.
            return retval;
        }
    }
}
