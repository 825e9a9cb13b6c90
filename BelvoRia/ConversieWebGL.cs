/*
 * Converts geometric models into JSON fragments for a WebGL viewer, and writes the viewer's
 * scripts from embedded resources. Serialiseer clears the per-fragment colour and texture lists.
 * Genereer then filters each sub-model's elements by scale, type, display status and layer, and
 * passes each one by type to an overload that resolves its style, colour and texture indices and
 * fills one of four geometry buffers. The buffers are drained into opaque and transparent item
 * lists, which are wrapped with a header, a resource list and an optional transformation list.
 * Genereer must run before GenereerBronnen, because it fills the lists that the resource list
 * writes out.
 */
using LorsaLin;
using DhDocument;
using DhGeometrie;
using OpenGL;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static FenleRex.Debug;


namespace BelvoRia
{
    /// <summary>
    /// The converter's own scale, filters, layers and colours act as defaults. Each DeelModel in
    /// mModellen may override the scale and the element and display filters for its own elements,
    /// and those overrides are read again in Genereer and GenereerHeader.
    /// </summary>
    public class ConversieWebGL : FenleRex.IFenleRexKern
    {
        #region CONSTANTS

        /// <summary>
        /// The same bound is passed to SplitsInLijnen for polylines and to SplitsInVlakken for
        /// surface fills, so arcs in outlines and in fills are divided with the same limit.
        /// </summary>
        private const int cBoogSegmentAantalMax = 36;
        /// <summary>
        /// Used when GebruikMinifiedScripts is false; SchrijfScripts appends one of these two
        /// extensions to the viewer and query script names.
        /// </summary>
        private const string cScriptExt = ".js";
        private const string cMinifiedScriptExt = ".min.js";
        /// <summary>
        /// Base names of the two viewer variants; SchrijfScripts picks one of them according to the
        /// requested Toepassing.
        /// </summary>
        private const string cViewerScript = "WebGLViewer";
        private const string cViewerLightScript = "WebGLViewerLight";
        /// <summary>
        /// The query script is written for both viewer variants.
        /// </summary>
        private const string cQueryScript = "WebGLQuery";

        /// <summary>
        /// Lookup table for AppendFloat, where entry n is ten to the power n. It serves both as the
        /// rounding divisor and as the threshold for leading zeros in the fraction.
        /// </summary>
        private static readonly int[] cMachtenVan10 = { 1, 10, 100, 1000, 10000, 100000, 1000000 };
        /// <summary>
        /// Names written as they are, without the minified or plain extension choice, so this file
        /// keeps the same name under either setting.
        /// </summary>
        private static readonly string[] cAuxScripts = { "gl-matrix.min.js" };

        /// <summary>
        /// Written into every fragment header and into the standalone transformation JSON under the
        /// key "versie", so the reader can tell which format it receives.
        /// </summary>
        private const int cVersie = 15;

        #endregion CONSTANTS

        #region FIELDS

        /// <summary>
        /// Static, so the setting applies to every instance and to the static SchrijfScripts alike.
        /// </summary>
        private static bool mGebruikMinifiedScripts = true;

        /// <summary>
        /// Sub-models to serialise. The Model property reads and writes only index 0, and the
        /// ObservableNonNullList type suggests null entries are refused by the list itself.
        /// </summary>
        private FenleRex.ObservableNonNullList<DeelModel> mModellen = new FenleRex.ObservableNonNullList<DeelModel>();
        /// <summary>
        /// Source of line, fill and texture styles for all style lookups; the setter replaces null
        /// with an empty instance.
        /// </summary>
        private DhGeDefinities mAfbeeldDefinities = new DhGeDefinities();

        /// <summary>
        /// Index into each element's SchaalSet. Elements whose set does not contain this index are
        /// left out unless a DeelModel supplies its own scale.
        /// </summary>
        private int mSchaal = 0;
        /// <summary>
        /// A null array switches layer filtering off completely; see IsLaagActief.
        /// </summary>
        private DhGeLaag[] mLagen = null;
        private bool mLagenOmgekeerd = false;
        /// <summary>
        /// Directories searched in order for texture files. The setter turns null into an empty
        /// array and clears the texture URL cache.
        /// </summary>
        private string[] mPaden = new string[] { };

        private FenleRex.ElementFilters mElementFilter = FenleRex.ElementFilters.Alle;
        private FenleRex.WeergaveFilters mWeergaveFilter = FenleRex.WeergaveFilters.Alle;
        private FenleRex.GedragFilters mGedragFilter;
        /// <summary>
        /// Exactly five single-flag types. The constructor checks this count, and
        /// ZetWeergaveMapping and GeefWeergaveMapping iterate or test against this list.
        /// </summary>
        private readonly ReadOnlyCollection<FenleRex.ElementFilters> cOndersteundeElementTypen = new ReadOnlyCollection<FenleRex.ElementFilters>(new[]
        {
            FenleRex.ElementFilters.Elementen0D,
            FenleRex.ElementFilters.Elementen1D,
            FenleRex.ElementFilters.Elementen2D,
            FenleRex.ElementFilters.Elementen3D,
            FenleRex.ElementFilters.ElementenMesh
        });
        /// <summary>
        /// Element type, then display status, gives the display mode used by
        /// BepaalElementAttributen. It is filled in the constructor for every supported type and
        /// all five statuses, so lookups with those keys find an entry.
        /// </summary>
        private readonly Dictionary<FenleRex.ElementFilters, Dictionary<WeergaveStatusType, FenleRex.WeergaveWijze>> mWeergaveMapping;

        /// <summary>
        /// Both default colours already have alpha 255, the same as the setters enforce.
        /// </summary>
        private Color mAchtergrondKleur = Color.Black;
        private Color mHulpKleur = Color.Red;
        /// <summary>
        /// Colour table of RGBA byte quadruples. An item's "kleur" value is an index into this
        /// list, so it is cleared per fragment and rebuilt while geometry is generated.
        /// </summary>
        private readonly List<byte[]> mKleurenLijst = new List<byte[]>();
        /// <summary>
        /// Texture URLs in first-use order; the "tableau", "bumpmap" and "texNamen" entries of a
        /// fragment refer to positions in this list.
        /// </summary>
        private readonly List<string> mTexturenLijst = new List<string>();
        /// <summary>
        /// Maps a lowercased file name to its URL, or to null when lookup or callback failed.
        /// Unlike the two lists above it survives across fragments, and it is cleared only when
        /// Paden or the callback change.
        /// </summary>
        private readonly Dictionary<string, string> mTextuurUrlCache = new Dictionary<string, string>();
        /// <summary>
        /// When null, no texture fills are produced and BepaalVullingOpmaak falls back to the solid
        /// fill.
        /// </summary>
        private FenleRex.TextureVlakstijlCallbackDelegate mTextureVlakstijlCallback = null;

        /// <summary>
        /// The four buffers collect geometry during Genereer. They are emptied by their own
        /// Genereer calls with AutoClear true, which is how this class calls them.
        /// </summary>
        private readonly MarkeerpuntenBuffer mMarkeerpuntenBuffer = new MarkeerpuntenBuffer();
        private readonly LijnenBuffer mLijnenBuffer = new LijnenBuffer();
        private readonly VlakkenBuffer mVlakkenBuffer = new VlakkenBuffer();
        private readonly VolumesBuffer mVolumesBuffer = new VolumesBuffer();

        #endregion FIELDS

        #region PROPERTIES

        public static bool GebruikMinifiedScripts
        {
            get { return mGebruikMinifiedScripts; }
            set { mGebruikMinifiedScripts = value; }
        }

        public static int Versie { get { return cVersie; } }

        /// <summary>
        /// Shortcut to the first sub-model only; other entries of Modellen stay untouched by this
        /// property.
        /// </summary>
        public ICollection<DhGeElement> Model
        {
            get { return mModellen.Count > 0 ? mModellen[0].Model : null; }
            set
            {
                // A null or empty collection removes the first sub-model, if any, so a second
                // entry would move up to index 0.
                if (value is null || value.Count == 0)
                {
                    if (mModellen.Count > 0)
                    {
                        mModellen.RemoveAt(0);
                    }

                    return;
                }

                // A DhGe3DModel is passed to its own DeelModel constructor overload; any other
                // collection goes to the general one.
                DeelModel model = value is DhGe3DModel
                    ? new DeelModel(value as DhGe3DModel)
                    : new DeelModel(value);

                // The first entry is replaced rather than a new one appended, so repeated
                // assignments keep a single model at index 0.
                if (mModellen.Count > 0)
                {
                    mModellen[0] = model;
                }
                else
                {
                    mModellen.Add(model);
                }
            }
        }

        /// <summary>
        /// Gives direct access to all sub-models, so callers can add several models, each with its
        /// own scale and filter overrides.
        /// </summary>
        public FenleRex.INonNullList<DeelModel> Modellen
        {
            get { return mModellen; }
        }

        public DhGeDefinities AfbeeldDefinities
        {
            get { return mAfbeeldDefinities; }
            set
            {
                // Keeps the field non-null, so Genereer never has to test it before calling
                // ZoekStijl.
                mAfbeeldDefinities = value is null ? new DhGeDefinities() : value;
            }
        }

        public int Schaal
        {
            get { return mSchaal; }
            set
            {
                // Values outside 0 to MaxAantal minus 1 are ignored without an error, and the
                // previous scale stays in effect.
                if (value >= 0 && value < DhGeSchaalSet.MaxAantal)
                {
                    mSchaal = value;
                }
            }
        }

        public DhGeLaag[] Lagen
        {
            get { return mLagen; }
            // The array is stored as given, so later changes the caller makes to it affect
            // IsLaagActief.
            set { mLagen = value; }
        }
        public bool LagenOmgekeerd
        {
            // When true, the layers in Lagen are the hidden ones instead of the shown ones.
            get { return mLagenOmgekeerd; }
            set { mLagenOmgekeerd = value; }
        }

        public string[] Paden
        {
            get { return mPaden; }
            set
            {
                // The cache is cleared because a file found, or not found, under the old search
                // paths may resolve differently under the new ones.
                mPaden = value != null ? value : Array.Empty<string>();
                mTextuurUrlCache.Clear();
            }
        }

        public FenleRex.ElementFilters ElementFilter
        {
            get { return mElementFilter; }
            set { mElementFilter = value; }
        }

        public FenleRex.WeergaveFilters WeergaveFilter
        {
            get { return mWeergaveFilter; }
            set { mWeergaveFilter = value; }
        }

        public FenleRex.GedragFilters GedragFilter
        {
            get { return mGedragFilter; }
            set { mGedragFilter = value; }
        }

        public ReadOnlyCollection<FenleRex.ElementFilters> OndersteundeElementTypen
        {
            // Returns the read-only list, so callers cannot change the set that the display
            // mapping is built on.
            get { return cOndersteundeElementTypen; }
        }

        /// <remarks>
        /// De Alpha-waarde van de aangeleverde kleur wordt genegeerd.
        /// </remarks>
        public Color AchtergrondKleur
        {
            get { return mAchtergrondKleur; }
            // Color.FromArgb(255, value) keeps the red, green and blue of value and replaces its
            // alpha.
            set { mAchtergrondKleur = Color.FromArgb(255, value); }
        }

        /// <remarks>
        /// De Alpha-waarde van de aangeleverde kleur wordt genegeerd.
        /// </remarks>
        public Color HulpKleur
        {
            get { return mHulpKleur; }
            // The help colour replaces the element colour for every element whose display mode is
            // Hulp, in GeefKleurIndex and BepaalVullingOpmaak.
            set { mHulpKleur = Color.FromArgb(255, value); }
        }

        public FenleRex.TextureVlakstijlCallbackDelegate TextureVlakstijlCallback
        {
            get { return mTextureVlakstijlCallback; }
            set
            {
                mTextureVlakstijlCallback = value;
                // A new callback may cancel or rename files differently, so previously cached URLs
                // are discarded.
                mTextuurUrlCache.Clear();
            }
        }

        #endregion PROPERTIES

        /// <exception cref="System.Exception"/>
        public ConversieWebGL()
        {
            DhDll.Opstarten();

            // The display mapping below is filled for exactly five status values and five element
            // types; a changed enum or list must be mapped here too.
            if (Enum.GetValues(typeof(WeergaveStatusType)).Length != 5)
            {
                // The status check covers the enum's value count only, not its names; a renamed
                // value would still pass here but fail at the Add calls below.
                throw new Exception("Onbekend weergavestatustype.");
            }
            if (cOndersteundeElementTypen.Count != 5)
            {
                throw new Exception("Onbekend ondersteund elementtype.");
            }
            // Built once per instance, so changes made through ZetWeergaveMapping do not leak into
            // other converters.
            mWeergaveMapping = new Dictionary<FenleRex.ElementFilters, Dictionary<WeergaveStatusType, FenleRex.WeergaveWijze>>(5);
            foreach (FenleRex.ElementFilters etf in cOndersteundeElementTypen)
            {
                var subDict = new Dictionary<WeergaveStatusType, FenleRex.WeergaveWijze>(5);
                // Default mapping: selected and deleted elements are highlighted, invisible ones
                // skipped, the rest drawn normally.
                subDict.Add(WeergaveStatusType.Verplicht, FenleRex.WeergaveWijze.Standaard);
                subDict.Add(WeergaveStatusType.Optioneel, FenleRex.WeergaveWijze.Standaard);
                // Informatief and Tekenhulp elements are drawn in the help colour, and Markering
                // elements are skipped entirely unless ZetWeergaveMapping changes this.
                subDict.Add(WeergaveStatusType.Informatief, FenleRex.WeergaveWijze.Hulp);
                subDict.Add(WeergaveStatusType.Tekenhulp, FenleRex.WeergaveWijze.Hulp);
                subDict.Add(WeergaveStatusType.Markering, FenleRex.WeergaveWijze.Negeren);
                mWeergaveMapping.Add(etf, subDict);
            }
        }

        #region STATIC METHODS

        /// <summary>
        /// Writes three files into Doelmap: the chosen viewer script, the query script and
        /// gl-matrix. Existing files are overwritten, and an unknown Toepassing throws before any
        /// file is written.
        /// </summary>
        public static void SchrijfScripts(string Doelmap, Toepassing Aanwending)
        {
            // Only the two viewer names and the query name get this extension; the auxiliary
            // scripts already carry their full names.
            string scriptExt = mGebruikMinifiedScripts ? cMinifiedScriptExt : cScriptExt;

            List<string> scripts = new List<string>();
            switch (Aanwending)
            {
                case Toepassing.Online3DViewer:
                    scripts.Add(cViewerScript + scriptExt);
                    break;
                case Toepassing.Online3DViewerLight:
                    scripts.Add(cViewerLightScript + scriptExt);
                    break;
                default:
                    throw new ArgumentException("Ongeldige toepassing aangetroffen.");
            }
            // The query script is added after the viewer, whichever variant was chosen.
            scripts.Add(cQueryScript + scriptExt);
            scripts.AddRange(cAuxScripts);

            foreach (string script_N in scripts)
            {
                // Path.Combine returns script_N unchanged if it were rooted; all names here are
                // plain file names, so the files land in Doelmap.
                string scriptPad = Path.Combine(Doelmap, script_N);

                // Resource names replace "-" by "__" and "." by "_", so "gl-matrix.min.js" is read
                // as "gl__matrix_min_js".
                string resourceNaam = script_N.Replace("-", "__");
                resourceNaam = resourceNaam.Replace('.', '_');
                // The false argument truncates any existing file instead of appending to it.
                using (StreamWriter streamWriter = new StreamWriter(scriptPad, false, Encoding.UTF8))
                {
                    // ResourceManager.GetString returns null for a name with no resource, and
                    // writing null to a TextWriter writes nothing, so a missing resource yields an
                    // empty file rather than an exception.
                    streamWriter.Write(BelvoRia.Properties.Resources.ResourceManager.GetString(resourceNaam,
                        BelvoRia.Properties.Resources.Culture));
                }
            }
        }

        public static string NaarURL(string Pad)
        {
            // A UNC root starts with two backslashes and is excluded, so network paths are not
            // given the file scheme.
            if (Path.IsPathRooted(Pad) && !Path.GetPathRoot(Pad).StartsWith(@"\\"))
            {
                Pad = $"file:///{Pad}";
            }
            // Only the platform separator is replaced; on Windows that turns each backslash into a
            // forward slash.
            Pad = Pad.Replace(Path.DirectorySeparatorChar, '/');

            return Pad;
        }

        /// <summary>
        /// Writes a float without culture-dependent formatting and with at most seven significant
        /// digits; trailing zeros in the fraction are dropped.
        /// </summary>
        private static void AppendFloat(StringBuilder SB, float Waarde, int AantalDecimalen, char DecimaalTeken = '.')
        {
            //
            // Speciale gevallen.
            //
            if (Waarde == 0f)
            {
                // Exact 0, 1 and -1 are written without decimals, which keeps the most common
                // vertex and normal values short.
                SB.Append('0');
                return;
            }
            if (Waarde == 1f)
            {
                SB.Append('1');
                return;
            }
            if (Waarde == -1f)
            {
                SB.Append('-');
                SB.Append('1');
                return;
            }

            // Decimals are limited to 0..7 because cMachtenVan10 only holds powers up to 10^6 as
            // index 6; 7 would index past the table at deler.
            AantalDecimalen = Math.Max(0, Math.Min(7, AantalDecimalen));

            //
            // Negatieven.
            //
            bool negatief = false;
            // The sign is stripped here and added again once the rounded digits are known, so
            // rounding works on the absolute value.
            if (Waarde < 0f)
            {
                Waarde = -Waarde;
                negatief = true;
            }

            //
            // Decimaalteken.
            //
            if (Waarde >= 1f)
            {
                const int coderingsLengte = 7;

                // Number of digits before the decimal point, e.g. 1234.5 gives 4.
                int geheel_N = Math.Max(0, (int)(Math.Floor(Math.Log10(Waarde))) + 1);
                // For 7 or more integer digits the value is rounded to 7 significant digits and
                // padded with zeros, e.g. 123456789 becomes 1234568 followed by "00".
                if (geheel_N >= coderingsLengte)
                {
                    int voegNullenToe_N = geheel_N - coderingsLengte;
                    // For very large values the shift exceeds the table, so Math.Pow supplies the
                    // divisor, e.g. 1e14 gives shift 8 and divisor 1e8.
                    double delerSpecial = voegNullenToe_N < 7
                        ? cMachtenVan10[voegNullenToe_N]
                        : Math.Pow(10, voegNullenToe_N);

                    // Adding half the divisor before the truncating cast rounds half up, e.g.
                    // 123456750 with divisor 100 gives 1234568.
                    long wissenAfgerond = (long)((Waarde + 0.5 * delerSpecial) / delerSpecial);
                    if (negatief) { SB.Append('-'); }
                    SB.Append(wissenAfgerond);
                    // The appended zeros restore the magnitude removed by the divisor, so the
                    // written integer has as many digits as the value.
                    SB.Append('0', voegNullenToe_N);

                    return;
                }

                // Integer and fraction digits together are capped at seven, e.g. 12345.678 with 3
                // requested decimals keeps only 2: "12345.68".
                int decimalenInWaarde_N = Math.Max(0, coderingsLengte - geheel_N);
                AantalDecimalen = Math.Min(AantalDecimalen, decimalenInWaarde_N);
            }

            //
            // Decimalen gebruiken voor exactere weergave.
            //
            int deler = cMachtenVan10[AantalDecimalen];

            // Rounds half up on the absolute value, e.g. 0.125 with 2 decimals gives 13, written
            // as "0.13".
            long afgerond = (long)((Waarde * deler) + 0.5);

            // Despite its name, decimalen holds the integer part and mod holds the fraction as an
            // integer scaled by deler, e.g. 1.5 with 2 decimals gives 150, then 1 and 50.
            long decimalen = afgerond / deler;
            long mod = afgerond % deler;
            // A value that rounds to zero is written without a minus sign.
            if (negatief && (decimalen != 0 || mod != 0)) { SB.Append('-'); }
            SB.Append(decimalen);
            // A zero fraction writes no decimal sign, e.g. 2.0004 with 3 decimals rounds to 2000
            // and is written as "2".
            if (mod > 0)
            {
                SB.Append(DecimaalTeken);

                // Adds leading zeros of the fraction, e.g. mod 5 with 3 decimals must print "005"
                // before trailing zeros are stripped.
                for (int decimaal_N = AantalDecimalen - 1; decimaal_N > 0; decimaal_N--)
                {
                    // Counts down from the highest fraction position and stops at the first digit
                    // that is not zero, e.g. mod 250 with 3 decimals is not below 100, so no zero
                    // is added.
                    if (mod < cMachtenVan10[decimaal_N])
                    {
                        SB.Append('0');
                        continue;
                    }

                    break;
                }

                // Trailing zeros are removed; mod is above zero here, so this loop ends.
                while (mod % 10 == 0)
                {
                    mod /= 10;
                }
                // After the trailing zeros go, 0.25 with 3 decimals gives mod 250, reduced to 25,
                // and is written as "0.25".
                SB.Append(mod);
            }
        }

        #endregion STATIC METHODS

        /// <summary>
        /// Convenience overload with no transformations, so the output has no "transLijst" and no
        /// "bbTrans".
        /// </summary>
        public string Serialiseer(DhGeObjectId FragmentID)
        {
            return Serialiseer(FragmentID, null);
        }

        public string Serialiseer(DhGeObjectId FragmentID, List<DhGeTransformatie> Transformaties)
        {
            // A null ID object gives a null string, which IsValidID rejects with a FormatException
            // in the main overload.
            string objId = FragmentID?.Id.ToString("N");

            return Serialiseer(objId, Transformaties);
        }

        public string Serialiseer(Guid FragmentID)
        {
            return Serialiseer(FragmentID, null);
        }

        public string Serialiseer(Guid FragmentID, List<DhGeTransformatie> Transformaties)
        {
            // The "N" format writes the GUID as 32 hex digits without hyphens, which matches the
            // 32-character limit in IsValidID.
            string objId = FragmentID.ToString("N");

            return Serialiseer(objId, Transformaties);
        }

        public string Serialiseer(string FragmentID)
        {
            return Serialiseer(FragmentID, null);
        }

        /// <exception cref="FormatException"/>
        public string Serialiseer(string FragmentID, List<DhGeTransformatie> Transformaties)
        {
            // The ID is written unescaped into the JSON header, so quotes and plus signs are
            // refused up front.
            if (!IsValidID(FragmentID))
            {
                throw new FormatException("Geen geldige ID aangeleverd.");
            }

            // Colour and texture indices are counted per fragment; the lists are reset so every
            // fragment gets its own resource table.
            mKleurenLijst.Clear();
            mTexturenLijst.Clear();
            // Genereer fills the buffers and, through the index lookups, the colour and texture
            // lists, so it must run before GenereerBronnen reads those lists.
            string strModel = Genereer(mModellen);
            // No visible geometry means no fragment at all, not one with an empty item list.
            if (strModel is null) { return null; }
            // The header's box is computed from the same sub-models at the converter's own scale,
            // and the transformed box is added only when transformations are given.
            string strHeader = GenereerHeader(mModellen, FragmentID, Transformaties);
            string strBronnenLijst = GenereerBronnen(mKleurenLijst, mTexturenLijst);
            string strTransformaties = GenereerTransformatielijst(Transformaties);

            // The transformation list is included only when there are transformations; the second
            // format skips argument 2.
            string result = strTransformaties != null
                ? string.Format("{{{0},{1},{2},{3}}}", strHeader, strBronnenLijst, strTransformaties, strModel)
                : string.Format("{{{0},{1},{3}}}", strHeader, strBronnenLijst, strTransformaties, strModel);

            return result;
        }

        /// <summary>
        /// Genereert per afzonderlijke Guid uit het interne model een JSON. Het resultaat is een lijst met JSONs,
        /// of <c>null</c> als er niets te serialiseren is.
        /// </summary>
        /// <param name="NegeerNulGuid">Indien <c>True</c> dan wordt geometrie met Guid.Empty genegeerd. Indien <c>False</c> dan wordt al deze geometrie
        /// gelijktijdig verstrekt.
        /// </param>
        public List<string> Serialiseer(bool NegeerNulGuid = true)
        {
            // Unlike the single-ID overloads, this one splits the model by the KoppelId of each
            // element, giving one fragment per distinct link ID.
            var guidLijsten = new List<string>();
            // Outer key is the link GUID; inner key is the triple of scale, element filter and
            // display filter, so elements from sub-models with different options stay apart.
            Dictionary<Guid, Dictionary<Tuple<int, int, int>, List<DhGeElement>>> guidModellen
                = new Dictionary<Guid, Dictionary<Tuple<int, int, int>, List<DhGeElement>>>();

            foreach (DeelModel fragmentModel in mModellen)
            {
                //
                // Serialisatieopties op basis van 3D-model.
                //
                int schaal = Schaal;
                // The three overrides below mirror those in Genereer, so grouping and later
                // generation agree on which options apply.
                if (fragmentModel.Schaal.HasValue) { schaal = fragmentModel.Schaal.Value; }

                FenleRex.ElementFilters elementfilter = ElementFilter;
                if (fragmentModel.ElementFilter.HasValue) { elementfilter = fragmentModel.ElementFilter.Value; }

                FenleRex.WeergaveFilters weergaveFilter = WeergaveFilter;
                if (fragmentModel.WeergaveFilter.HasValue) { weergaveFilter = fragmentModel.WeergaveFilter.Value; }

                // Elements with the same options are grouped so each group can be serialised with
                // its own scale and filters.
                Tuple<int, int, int> drieTal = new Tuple<int, int, int>(schaal, (int)elementfilter, (int)weergaveFilter);

                foreach (DhGeElement element_N in fragmentModel.Model)
                {
                    // The element's link ID decides which fragment it joins, whatever sub-model it
                    // came from.
                    Guid fragGuid = element_N.KoppelId.Id;

                    // Geometry without a link ID is skipped unless asked for; otherwise it is
                    // collected into one extra fragment.
                    if (NegeerNulGuid && fragGuid == Guid.Empty) { continue; }

                    // Groups are created lazily, so only GUIDs that actually occur get an entry.
                    if (!guidModellen.TryGetValue(fragGuid, out var drieTalModellen))
                    {
                        drieTalModellen = new Dictionary<Tuple<int, int, int>, List<DhGeElement>>();
                        guidModellen.Add(fragGuid, drieTalModellen);
                    }

                    if (!drieTalModellen.TryGetValue(drieTal, out var drieTalElementen))
                    {
                        drieTalElementen = new List<DhGeElement>();
                        drieTalModellen.Add(drieTal, drieTalElementen);
                    }
                    drieTalElementen.Add(element_N);
                }
            }

            foreach (var guidPaar in guidModellen)
            {
                string guidStr = guidPaar.Key.ToString("N");

                //
                // 3D-modellen met specifieke serialisatieopties.
                //
                var drieTalModellen = new List<DeelModel>();
                foreach (var drieTalPaar in guidPaar.Value)
                {
                    // Each triple becomes a new DeelModel with explicit overrides, so the second
                    // pass in Genereer applies exactly the options the elements were grouped
                    // under.
                    DeelModel drieTalModel = new DeelModel(drieTalPaar.Value);
                    drieTalModel.Schaal = drieTalPaar.Key.Item1;
                    drieTalModel.ElementFilter = (FenleRex.ElementFilters)drieTalPaar.Key.Item2;
                    drieTalModel.WeergaveFilter = (FenleRex.WeergaveFilters)drieTalPaar.Key.Item3;

                    drieTalModellen.Add(drieTalModel);
                }

                // Reset per GUID, so colour and texture indices start again at zero in every
                // fragment and each fragment's resource list stands on its own.
                mKleurenLijst.Clear();
                mTexturenLijst.Clear();
                string strModel = Genereer(drieTalModellen);
                // A group whose elements are all filtered out or invisible yields null and gets no
                // fragment, so the number of results can be lower than the number of GUIDs.
                if (strModel != null)
                {
                    // No transformations are passed, so these fragments carry only the plain
                    // bounding box.
                    string strHeader = GenereerHeader(drieTalModellen, guidStr, null);
                    string strBronnenLijst = GenereerBronnen(mKleurenLijst, mTexturenLijst);

                    // Same layout as the single-fragment output, without the transformation list.
                    string result = string.Format("{{{0},{1},{2}}}", strHeader, strBronnenLijst, strModel);
                    guidLijsten.Add(result);
                }
            }

            // Returns null rather than an empty list when nothing produced output.
            if (guidLijsten.Count == 0) { guidLijsten = null; }
            return guidLijsten;
        }

        /// <summary>
        /// Produces only the transformation list, wrapped with the version, e.g.
        /// {"versie":15,"transLijst":{...}}. Null or empty input returns null.
        /// </summary>
        public string Serialiseer(List<DhGeTransformatie> Transformaties)
        {
            string str = GenereerTransformatielijst(Transformaties);
            if (str is null) { return null; }

            str = string.Format("{{\"versie\":{0},{1}}}", cVersie, str);

            return str;
        }

        #region PRIVATE METHODS

        #region Serialisatie.

        /// <summary>
        /// Fills the buffers from every element of the given sub-models, then drains them into
        /// JSON. Returns the two item arrays as one string without braces, or null when neither has
        /// items.
        /// </summary>
        private string Genereer(IList<DeelModel> FragmentDeelModellen)
        {
            //
            // Maak per DeelModel lijsten met samengevoegde items.
            //
            foreach (DeelModel fragmentModel in FragmentDeelModellen)
            {
                //
                // Serialisatieopties op basis van 3D-model.
                //
                int schaal = Schaal;
                // A sub-model's own scale and filters override the converter's, e.g. Schaal 0 on
                // the converter with Schaal 2 on the DeelModel tests SchaalSet[2].
                if (fragmentModel.Schaal.HasValue) { schaal = fragmentModel.Schaal.Value; }

                FenleRex.ElementFilters elementfilter = ElementFilter;
                if (fragmentModel.ElementFilter.HasValue) { elementfilter = fragmentModel.ElementFilter.Value; }

                FenleRex.WeergaveFilters weergaveFilter = WeergaveFilter;
                if (fragmentModel.WeergaveFilter.HasValue) { weergaveFilter = fragmentModel.WeergaveFilter.Value; }

                var fragmentElementLijst = fragmentModel.Model;

                foreach (DhGeElement element_N in fragmentElementLijst)
                {
                    FenleRex.WeergaveWijze weergave;
                    FenleRex.ElementFilters elementtype;
                    // The element type comes from the element's class, and the display mode from
                    // the mapping; a type excluded by the filter comes back as Negeren.
                    BepaalElementAttributen(element_N, elementfilter, out elementtype, out weergave);

                    // Negeren covers unsupported classes, types excluded by the element filter and
                    // statuses mapped to Negeren.
                    if (weergave == FenleRex.WeergaveWijze.Negeren) { continue; }
                    // Elements not present in the chosen scale are left out.
                    if (!element_N.SchaalSet[schaal]) { continue; }
                    // The layer test comes last, after the cheaper type and scale checks.
                    if (!IsLaagActief(element_N.Laag)) { continue; }

                    // The per-element scale and display filter are passed on, because style
                    // lookups and the outline and fill switches depend on them.
                    Genereer(element_N, elementtype, weergave, schaal, weergaveFilter);
                }
            }

            //
            // Verzamel de verwerkte data en stop in Json-text.
            //
            var itemsOpaakLijst = new List<string>();
            var itemsTransparantLijst = new List<string>();

            // Markers and lines are always opaque; surfaces and volumes are split by the IsOpaak
            // flag of their fill.
            mMarkeerpuntenBuffer.Genereer(itemsOpaakLijst, true);
            mLijnenBuffer.Genereer(itemsOpaakLijst, true);
            mVlakkenBuffer.Genereer(itemsOpaakLijst, itemsTransparantLijst, true);
            mVolumesBuffer.Genereer(itemsOpaakLijst, itemsTransparantLijst, true);

            // Stays null when both lists are empty, which is the signal Serialiseer uses to return
            // no fragment.
            string strResult = null;
            if (itemsOpaakLijst.Count > 0)
            {
                strResult = string.Format("\"itemsOpaak\":[{0}]", string.Join(",", itemsOpaakLijst));
            }
            if (itemsTransparantLijst.Count > 0)
            {
                // The comma is added only when an opaque part was written before, so the string
                // never starts with a comma.
                strResult = strResult + (strResult != null ? "," : string.Empty)
                    + string.Format("\"itemsTransparant\":[{0}]", string.Join(",", itemsTransparantLijst));
            }

            return strResult;
        }

        /// <exception cref="ArgumentException"/>
        private void Genereer(DhGeElement HetElement, FenleRex.ElementFilters ElementType, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            // Repeats the caller's check, so this overload can be called directly without
            // producing output for ignored elements.
            if (Weergave == FenleRex.WeergaveWijze.Negeren || ElementType == FenleRex.ElementFilters.Geen) { return; }

            // Each case catches its own exceptions and reports them through Fail, so one broken
            // element does not stop the rest of the model.
            switch (ElementType)
            {
                case FenleRex.ElementFilters.Elementen0D:
                    // An error in one element is reported and the rest of the model is still
                    // serialised.
                    try { Genereer(HetElement as DhGe0DElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception ex) { Fail("Fout bij serialiseren van 0D element.", ex.Message); }
                    break;

                case FenleRex.ElementFilters.Elementen1D:
                    try { Genereer(HetElement as DhGe1DElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception ex) { Fail("Fout bij serialiseren van 1D element.", ex.Message); }
                    break;

                case FenleRex.ElementFilters.Elementen2D:
                    try { Genereer(HetElement as DhGe2DElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception ex) { Fail("Fout bij serialiseren van 2D element.", ex.Message); }
                    break;

                case FenleRex.ElementFilters.Elementen3D:
                    try
                    {
                        // Both 3D classes share one element type; the runtime class decides
                        // between the shell-based overload and the solid one with vertex data.
                        if (HetElement is DhGe3DElement)
                        {
                            Genereer(HetElement as DhGe3DElement, Weergave, Schaal, WeergaveFilter);
                        }
                        else
                        {
                            Genereer(HetElement as DhGeMassiefElement, Weergave, Schaal, WeergaveFilter);
                        }
                    }
                    catch (Exception ex) { Fail("Fout bij serialiseren van 3D element.", ex.Message); }
                    break;

                case FenleRex.ElementFilters.ElementenMesh:
                    try { Genereer(HetElement as DhGeometrieTolk.DhMeshElement, Weergave, Schaal, WeergaveFilter); }
                    catch (Exception ex) { Fail("Fout bij serialiseren van mesh-element.", ex.Message); }
                    break;

                default:
                    // Reached only with a value other than the five single types, which
                    // BepaalElementAttributen does not return to Genereer.
                    throw new ArgumentException("Onbekend of ongeldig elementtype: " + ElementType.ToString());
            }
        }

        /// <summary>
        /// Markers carry only a colour and a position. The scale and display filter are not used,
        /// so markers do not depend on the Lijnen or Vlakvullingen flags.
        /// </summary>
        private void Genereer(DhGe0DElement Markeerpunt, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            // The Opaak flag stores the colour with alpha 255; a colour with alpha 0 returns -1
            // and the marker is dropped.
            int colorIndex = GeefKleurIndex(Markeerpunt.Kleur, Weergave, true);
            if (colorIndex == -1) { return; }

            // The runtime type is stored, so the JSON subtype can later be named by
            // Marker3D.Marker.GeefNaam.
            mMarkeerpuntenBuffer.Add(Markeerpunt.GetType(), Markeerpunt.Punt, colorIndex);
        }

        /// <summary>
        /// Stand-alone lines use the Lijnen flag of the display filter, because IsOmlijning is
        /// false here.
        /// </summary>
        private void Genereer(DhGe1DElement Lijnelement, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            DhGeTekenStijl tekenstijl = null;
            // The style is looked up by the element's StijlObjectId; an unknown ID leaves
            // tekenstijl null, which is reported below.
            AfbeeldDefinities.ZoekStijl(Lijnelement.StijlObjectId, out tekenstijl);
            if (tekenstijl is null)
            {
                Fail("Fout bij serialiseren van 1D element.", "Tekenstijl ontbreekt.");
                return;
            }

            LijnOpmaakTas lijnOpmaak = BepaalLijnOpmaak(tekenstijl.LijnStijl, Weergave, Schaal, WeergaveFilter, false);
            if (lijnOpmaak == null) { return; }

            // The whole polyline is passed on, and visibility splitting and arc splitting happen
            // in the polyline overload.
            Genereer(Lijnelement.Polylijn, lijnOpmaak);
        }

        /// <summary>
        /// Outline and fill are decided independently; the element is drawn if either one is
        /// available.
        /// </summary>
        private void Genereer(DhGe2DElement Vlakelement, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            DhGeTekenStijl tekenstijl = null;
            AfbeeldDefinities.ZoekStijl(Vlakelement.StijlObjectId, out tekenstijl);
            if (tekenstijl is null)
            {
                Fail("Fout bij serialiseren van 2D element.", "Tekenstijl ontbreekt.");
                return;
            }

            // IsOmlijning true lets the Omlijningen flag, not the Lijnen flag, control the border
            // of a surface.
            LijnOpmaakTas lijnOpmaak = BepaalLijnOpmaak(tekenstijl.LijnStijl, Weergave, Schaal, WeergaveFilter, true);
            VullingOpmaakTas vullingOpmaak = BepaalVullingOpmaak(tekenstijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
            if (vullingOpmaak is null && lijnOpmaak is null) { return; }

            Genereer(Vlakelement.Oppervlak, lijnOpmaak, vullingOpmaak);
        }

        /// <summary>
        /// A volume is drawn as its outer shell surfaces followed by the surfaces of each hole
        /// shell, all with the same outline and fill formatting.
        /// </summary>
        private void Genereer(DhGe3DElement Volumeelement, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            DhGeTekenStijl tekenstijl = null;
            AfbeeldDefinities.ZoekStijl(Volumeelement.StijlObjectId, out tekenstijl);
            if (tekenstijl is null)
            {
                Fail("Fout bij serialiseren van 3D element.", "Tekenstijl ontbreekt.");
                return;
            }

            LijnOpmaakTas lijnOpmaak = BepaalLijnOpmaak(tekenstijl.LijnStijl, Weergave, Schaal, WeergaveFilter, true);
            VullingOpmaakTas vullingOpmaak = BepaalVullingOpmaak(tekenstijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
            if (vullingOpmaak is null && lijnOpmaak is null) { return; }

            var polyvlak = Volumeelement.Buitenkant;
            for (int index = 0; index < polyvlak.Oppervlakken.Count; index++)
            {
                DhGeOppervlak oppervlak = polyvlak.Oppervlakken[index];

                Genereer(oppervlak, lijnOpmaak, vullingOpmaak);
            }
            // Hole shells go through the same surface path, so their faces appear in the same
            // buffers as the outer faces.
            for (int gat_N = 0; gat_N < Volumeelement.Gaten.Count; gat_N++)
            {
                polyvlak = Volumeelement.Gaten[gat_N];

                for (int index = 0; index < polyvlak.Oppervlakken.Count; index++)
                {
                    DhGeOppervlak oppervlak = polyvlak.Oppervlakken[index];

                    Genereer(oppervlak, lijnOpmaak, vullingOpmaak);
                }
            }
        }

        /// <summary>
        /// Solid elements get no outline; the solid itself supplies interleaved vertex data and
        /// indices, which go to the volume buffer.
        /// </summary>
        private void Genereer(DhGeMassiefElement Volumeelement, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            DhGeTekenStijl tekenstijl = null;
            AfbeeldDefinities.ZoekStijl(Volumeelement.StijlObjectId, out tekenstijl);
            if (tekenstijl is null)
            {
                Fail("Fout bij serialiseren van 3D element.", "Tekenstijl ontbreekt.");
                return;
            }

            VullingOpmaakTas vullingOpmaak = BepaalVullingOpmaak(tekenstijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
            // Without a fill format nothing is drawn, since there is no outline path for this
            // class.
            if (vullingOpmaak == null) { return; }

            float[] dataWis;
            int[] indicesWissen;

            if (vullingOpmaak.VlakTexture is null)
            {
                // Without a texture the vertex data carries no uv values, matching the stride of 6
                // that VolumesBuffer derives when both texture indices are -1.
                Volumeelement.GeefVertices(out dataWis, out indicesWissen);
                if (dataWis.Length == 0) { return; }
            }
            else
            {
                DhGeVlakTexture vlakTexture = vullingOpmaak.VlakTexture;

                // Offsets are passed in texture units, i.e. divided by the scale factors, matching
                // the translation used for flat surfaces.
                Volumeelement.GeefVertices(out dataWis, out indicesWissen,
                    vlakTexture.Offset.x / vlakTexture.SchaalFactorX, vlakTexture.Offset.y / vlakTexture.SchaalFactorY,
                    vlakTexture.SchaalFactorX, vlakTexture.SchaalFactorY, vlakTexture.Hoek,
                    vullingOpmaak.TextuurIndexBumpmap != -1, vlakTexture.AbsoluteOorsprong);
                if (dataWis.Length == 0) { return; }
            }

            // The same material data as for meshes, so solids and meshes with equal materials can
            // merge into one draw group.
            mVolumesBuffer.Add(dataWis, indicesWissen, vullingOpmaak.IsOpaak, vullingOpmaak.KleurIndex,
                vullingOpmaak.SchitteringMateriaal, vullingOpmaak.TextuurIndexTableau, vullingOpmaak.TextuurIndexBumpmap,
                vullingOpmaak.MengKleurIndex);
        }

        /// <summary>
        /// A mesh may carry its own style; only when it has none is the style looked up by
        /// StijlObjectId.
        /// </summary>
        private void Genereer(DhGeometrieTolk.DhMeshElement Meshelement, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            DhGeTekenStijl tekenstijl = Meshelement.TekenStijl;

            if (tekenstijl is null)
            {
                AfbeeldDefinities.ZoekStijl(Meshelement.StijlObjectId, out tekenstijl);
            }
            if (tekenstijl is null)
            {
                Fail("Fout bij serialiseren van mesh-element.", "Tekenstijl ontbreekt.");
                return;
            }

            VullingOpmaakTas vullingOpmaak = BepaalVullingOpmaak(tekenstijl.VlakStijl, Weergave, Schaal, WeergaveFilter);
            if (vullingOpmaak is null) { return; }

            // Mesh data that carries uv or tangent values needs the matching texture; without it
            // the vertex stride would not fit the data.
            if (Meshelement.Mesh.HeeftTextuurCoor && vullingOpmaak.TextuurIndexTableau == -1)
            {
                Fail("Fout bij serialiseren van mesh-element.", "Textuur ontbreekt.");
                return;
            }

            if (Meshelement.Mesh.HeeftTangent && vullingOpmaak.TextuurIndexBumpmap == -1)
            {
                Fail("Fout bij serialiseren van mesh-element.", "Bumpmap ontbreekt.");
                return;
            }

            // The mesh data goes unchanged to the volume buffer, so its layout must match the
            // stride derived there from the two texture indices.
            float[] data = Meshelement.Mesh.GetVerticesDataAsFloat();
            int[] indices = Meshelement.Mesh.Indices;

            mVolumesBuffer.Add(data, indices, vullingOpmaak.IsOpaak, vullingOpmaak.KleurIndex,
                vullingOpmaak.SchitteringMateriaal, vullingOpmaak.TextuurIndexTableau, vullingOpmaak.TextuurIndexBumpmap,
                vullingOpmaak.MengKleurIndex);
        }

        /// <summary>
        /// Draws the visible sections of a polyline as line segments in the style's colour and
        /// pattern.
        /// </summary>
        private void Genereer(DhGePolylijn Polylijn, LijnOpmaakTas Opmaak)
        {
            // Each part returned has one visibility, so testing segment 0 decides for the whole
            // part.
            DhGePolylijnen verzameling = Polylijn.SplitsOpZichtbaarheid();
            for (int pl_N = 0; pl_N < verzameling.Count; pl_N++)
            {
                DhGePolylijn partial = verzameling[pl_N];
                // Only visible sections are drawn; SplitsOpZichtbaarheid makes each section
                // uniform, so its first segment decides.
                if (!partial.GeefZichtbaarheid(0)) { continue; }

                // Arcs are approximated by at most 36 straight segments.
                DhGePunten punten = partial.SplitsInLijnen(cBoogSegmentAantalMax, 0.0);
                // A part that yields no points is reported and skipped, and the remaining parts
                // are still drawn.
                if (punten is null || punten.Count == 0)
                {
                    Fail("Fout bij serialiseren polylijn.", "Geen gesplitste lijnen opgeleverd.");
                    continue;
                }

                // The pattern is applied inside the buffer, where the points are cut into dashes
                // or paired into plain segments.
                mLijnenBuffer.Add(punten, Opmaak.KleurIndex, Opmaak.Lijnpatroon);
            }
        }

        /// <summary>
        /// Draws a surface's boundary lines and its tessellated fill. Either format may be null,
        /// and each is handled on its own.
        /// </summary>
        private void Genereer(DhGeOppervlak Oppervlak, LijnOpmaakTas LijnOpmaak, VullingOpmaakTas VullingOpmaak)
        {
            if (LijnOpmaak != null)
            {
                DhGePolygonen polygonen = new DhGePolygonen();
                // Boundaries are stored in the base plane's local coordinates and are moved to
                // global coordinates before drawing; holes are outlined too.
                polygonen.Add(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant));
                polygonen.AddRange(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Gaten));

                for (int index = 0; index < polygonen.Count; index++)
                {
                    DhGePolygoon poly = polygonen[index];

                    Genereer(poly, LijnOpmaak);
                }
            }

            if (VullingOpmaak != null)
            {
                // The surface is split into sub-surfaces with the same arc limit as lines, and
                // each one is tessellated separately.
                DhGeOppervlakken gekoppeld = Oppervlak.SplitsInVlakken(cBoogSegmentAantalMax, 0.0);

                if (gekoppeld is null || gekoppeld.Count == 0)
                {
                    Fail("Fout bij genereren vlak-afbeeldingen.", "Geen gesplitste vlakken opgeleverd.");
                    return;
                }

                for (int index_1 = 0; index_1 < gekoppeld.Count; index_1++)
                {
                    DhGeOppervlak subOppervlak = gekoppeld[index_1];
                    // One ring per boundary: the outer ring first, then each hole, as the
                    // tesselator expects several contours.
                    DhGePunten[] punten = new DhGePunten[1 + subOppervlak.Gaten.Count];
                    punten[0] = subOppervlak.Buitenkant.PolylijnPunten;
                    // The closing point equals the first and is removed before tessellation.
                    punten[0].RemoveLast();
                    for (int index = 0; index < subOppervlak.Gaten.Count; index++)
                    {
                        punten[index + 1] = subOppervlak.Gaten[index].PolylijnPunten;
                        punten[index + 1].RemoveLast();
                    }

                    // A new tesselator is used for each sub-surface and disposed at the end of the
                    // using block, even when break leaves the loop.
                    using (Tesselator tesselator = new Tesselator())
                    {
                        double[] opgepakteVertexCoor;
                        uint geldigeVerticesAantal;

                        try
                        {
                            tesselator.Tesseleer(punten, out opgepakteVertexCoor, out geldigeVerticesAantal);
                        }
                        catch (Exception ex)
                        {
                            // break ends the loop over sub-surfaces, so a failure drops the rest
                            // of this surface's fill but keeps its outlines.
                            Fail("Tesselatie is niet gelukt.", ex.Message); break;
                        }
                        // At least one triangle (3 vertices of 3 coordinates) is needed; on
                        // failure the remaining sub-surfaces are skipped.
                        if (opgepakteVertexCoor is null || opgepakteVertexCoor.Length < 1 * 3 * 3)
                        {
                            Fail("Tesselatie is niet gelukt."); break;
                        }

                        // One normal per sub-surface, computed from the tessellated coordinates;
                        // the buffer writes it once for all its triangles.
                        double[] normaal = Afbeelden3D.VlakAfbeelding.BepaalBelichtingNormaal(opgepakteVertexCoor);

                        // Without a texture only positions and the normal are stored, and the
                        // item's opacity comes from the fill colour's alpha.
                        if (VullingOpmaak.VlakTexture is null)
                        {
                            mVlakkenBuffer.Add(opgepakteVertexCoor, normaal,
                                VullingOpmaak.IsOpaak, VullingOpmaak.KleurIndex, VullingOpmaak.SchitteringMateriaal);
                        }
                        else
                        {
                            // De textuur is een vlak met uv-coordinaten. De uv-coordinaten zijn gerelateerd
                            // aan het basisvlak van het oppervlak.
                            DhGeVlakTexture vlakTexture = VullingOpmaak.VlakTexture;

                            // Builds the mapping from base-plane coordinates to uv: the inverse
                            // scale, then the texture angle, then the offset in texture units.
                            DhGeTransformatie transformatieTex = new DhGeTransformatie();
                            // Inverse scale turns model lengths into texture repeats, e.g. a scale
                            // factor of 2 maps 4 units to uv 2.
                            transformatieTex.SchaalX(1 / vlakTexture.SchaalFactorX);
                            transformatieTex.SchaalY(1 / vlakTexture.SchaalFactorY);
                            transformatieTex.RoteerZ(vlakTexture.Hoek);

                            DhGePunt offset = vlakTexture.Offset;
                            // With an absolute origin the texture is anchored to a global point
                            // rather than to each surface's own base plane.
                            if (vlakTexture.AbsoluteOorsprong != null) { offset += subOppervlak.BasisVlak.TransformeerNaarLokaal(vlakTexture.AbsoluteOorsprong); }

                            // The offset is negated and divided by the scale factor, e.g. an
                            // offset x of 2 with scale factor 4 shifts u by -0.5.
                            transformatieTex.Verplaats(new DhGePunt(
                                -offset.x / vlakTexture.SchaalFactorX,
                                -offset.y / vlakTexture.SchaalFactorY,
                                0.0));

                            // opgepakteVertexCoor holds three doubles per vertex, so its length
                            // divided by 3 gives the vertex count.
                            int uv_geldigeVerticesAantal = opgepakteVertexCoor.Length / 3;
                            DhGePunten uv_Vertex_Punten = new DhGePunten(uv_geldigeVerticesAantal);
                            for (int i = 0, i3 = 0; i < uv_geldigeVerticesAantal; i++, i3 += 3)
                            {
                                uv_Vertex_Punten.Add(new DhGePunt(opgepakteVertexCoor[i3], opgepakteVertexCoor[i3 + 1], opgepakteVertexCoor[i3 + 2]));
                            }
                            // The uv values are the local x and y on the base plane of the whole
                            // surface, so textures line up across its sub-surfaces.
                            uv_Vertex_Punten = Oppervlak.BasisVlak.TransformeerNaarLokaal(uv_Vertex_Punten);
                            uv_Vertex_Punten.Transformeer(transformatieTex);

                            // Produces two values per vertex, which VlakkenBuffer reads in steps
                            // of two next to the three position values.
                            double[] uvCoor = uv_Vertex_Punten.ToXYDoubleArray();

                            double[] tangentNormaalBlokken = null;
                            double[] bitangentNormaalBlokken = null;

                            // Tangent and bitangent are needed only for normal mapping, so they
                            // are computed only when a bumpmap index was resolved.
                            if (VullingOpmaak.TextuurIndexBumpmap != -1)
                            {
                                // Start from the unit x and y axes of uv space and turn them by
                                // the texture angle, so they follow the rotated texture.
                                DhGeRichting uvXas = DhGeRichting.XAs();
                                DhGeRichting uvYas = DhGeRichting.YAs();

                                transformatieTex = new DhGeTransformatie();
                                transformatieTex.RoteerZ(vlakTexture.Hoek);
                                transformatieTex.Transformeer(uvXas);
                                transformatieTex.Transformeer(uvYas);

                                // Tangents are only derived for flat base planes; other base plane
                                // types give null here.
                                var basisVlakPlat = subOppervlak.BasisVlak as DhGeBasisVlakPlat;
                                if (basisVlakPlat != null)
                                {
                                    // The turned axes are mapped to global coordinates through the
                                    // flat base plane, taken relative to its origin, then
                                    // normalised to unit length.
                                    uvXas = new DhGeRichting(basisVlakPlat.Oorsprong, basisVlakPlat.TransformeerNaarGlobaal(uvXas));
                                    uvYas = new DhGeRichting(basisVlakPlat.Oorsprong, basisVlakPlat.TransformeerNaarGlobaal(uvYas));
                                    uvXas.Normaliseer();
                                    uvYas.Normaliseer();

                                    tangentNormaalBlokken = uvXas.ToDoubleArray();
                                    bitangentNormaalBlokken = uvYas.ToDoubleArray();
                                }
                            }

                            // The bumpmap index is passed only when tangents exist; otherwise -1
                            // is passed and the JSON gets no bumpmap entry.
                            mVlakkenBuffer.Add(opgepakteVertexCoor, uvCoor, normaal, tangentNormaalBlokken, bitangentNormaalBlokken,
                                VullingOpmaak.IsOpaak, VullingOpmaak.KleurIndex, VullingOpmaak.SchitteringMateriaal,
                                VullingOpmaak.TextuurIndexTableau, tangentNormaalBlokken != null ? VullingOpmaak.TextuurIndexBumpmap : -1,
                                VullingOpmaak.MengKleurIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the header fields: kind, version, ID, the bounding box and, with transformations,
        /// the box of the transformed elements. Returns null when the plain box is empty.
        /// </summary>
        private string GenereerHeader(IList<DeelModel> FragmentDeelModellen, string FragmentID, List<DhGeTransformatie> Transformaties, bool MetBoundingBoxRaming = true)
        {
            DhGeBoundingBox bb = new DhGeBoundingBox();
            // The header box covers all sub-models at the converter's scale; an empty box makes
            // the header null.
            foreach (var dm in FragmentDeelModellen) { bb.Verenig(dm.GeefBoundingBox(Schaal, false)); }
            if (bb.Empty) { return null; }

            DhGeBoundingBox bbTrans = null;
            // The transformed box is the union over every transformation, every sub-model and
            // every element visible at that sub-model's scale.
            if (Transformaties != null && Transformaties.Count > 0)
            {
                bbTrans = new DhGeBoundingBox();
                foreach (var transformatie in Transformaties)
                {
                    foreach (var dm in FragmentDeelModellen)
                    {
                        int schaal = Schaal;
                        // Unlike the plain box above, which uses the converter's scale, this part
                        // honours each sub-model's own scale.
                        if (dm.Schaal.HasValue) { schaal = dm.Schaal.Value; }

                        foreach (var element in dm.Model)
                        {
                            if (!element.SchaalSet[schaal]) { continue; }

                            DhGeBoundingBox elBB = null;
                            // Estimating transforms the element's box corners; the exact route
                            // copies and transforms the element itself, which is slower but
                            // tighter.
                            if (MetBoundingBoxRaming)
                            {
                                elBB = element.GeefBoundingBox(schaal);
                                elBB = elBB.Transformeer(transformatie);
                            }
                            else
                            {
                                // The copy keeps the original element untouched while it is
                                // transformed.
                                DhGeElement elementCopy = element.Copy() as DhGeElement;
                                elementCopy.Transformeer(transformatie);
                                elBB = elementCopy.GeefBoundingBox(schaal);
                            }

                            bbTrans.Verenig(elBB);
                        }
                    }
                }
            }

            // Fixed "wat" value followed by the format version; the ID was checked by IsValidID
            // before it is written here unquoted.
            string result = "\"wat\":\"fragment\",\"versie\":" + cVersie;
            result = string.Format("{0},\"ID\":\"{1}\"", result, FragmentID);

            // The format writes at most two decimals with invariant culture, e.g. 12.3456 becomes
            // 12.35 and 3.0 becomes 3.
            string decimalenformaat = "[{0:0.##},{1:0.##},{2:0.##},{3:0.##},{4:0.##},{5:0.##}]";
            // The previous text is passed as argument 6, so the bounding box is appended after it.
            result = string.Format(CultureInfo.InvariantCulture, "{6},\"bb\":" + decimalenformaat,
                bb.XMin, bb.XMax, bb.YMin, bb.YMax, bb.ZMin, bb.ZMax, result);

            if (bbTrans != null)
            {
                result = string.Format(CultureInfo.InvariantCulture, "{6},\"bbTrans\":" + decimalenformaat,
                    bbTrans.XMin, bbTrans.XMax, bbTrans.YMin, bbTrans.YMax, bbTrans.ZMin, bbTrans.ZMax, result);
            }

            return result;
        }

        /// <summary>
        /// Writes the colour table and, when textures are used, the texture names. Positions in
        /// these arrays are the indices that items refer to.
        /// </summary>
        private string GenereerBronnen(List<byte[]> KleurenLijst, List<string> TexturenLijst)
        {
            StringBuilder sb = new StringBuilder();
            // Each colour is written as four bytes, e.g. opaque red is [255,0,0,255].
            foreach (var array in KleurenLijst) { sb.AppendFormat("[{0}],", string.Join(",", array)); }
            // Removes the trailing comma; this assumes at least one colour, which holds whenever
            // geometry produced an item.
            sb.Remove(sb.Length - 1, 1);

            string bronnenLijst = string.Format("\"kleurBronnen\":[{0}]", sb.ToString()); sb.Clear();

            // The "texNamen" key is left out when no texture was used, rather than written as an
            // empty array.
            if (TexturenLijst.Count > 0)
            {
                // URLs are written between quotes without escaping; NaarURL has already replaced
                // backslashes with forward slashes.
                foreach (var str in TexturenLijst) { sb.AppendFormat("\"{0}\",", str); }
                sb.Remove(sb.Length - 1, 1);
                bronnenLijst = string.Format("{0},\"texNamen\":[{1}]", bronnenLijst, sb.ToString());
                sb.Clear();
            }

            return bronnenLijst;
        }

        /// <summary>
        /// For each transformation writes the full 4x4 matrix, a rotation matrix without scaling
        /// and a mirror flag, in three parallel arrays in input order.
        /// </summary>
        private string GenereerTransformatielijst(List<DhGeTransformatie> Transformaties)
        {
            if (Transformaties is null || Transformaties.Count == 0) { return null; }

            StringBuilder sbDefMat = new StringBuilder();
            StringBuilder sbRotMat = new StringBuilder();
            StringBuilder sbSpiegelMat = new StringBuilder();
            foreach (DhGeTransformatie transformatie in Transformaties)
            {
                //
                // Consolideren.
                //
                Matrix4x4 defMatrix = new Matrix4x4();
                // Fills the matrix column by column (r is the row), giving the column-major order
                // that gl-matrix reads.
                for (int v
                   = 0, vIndex = 0;
                     v < 4;
                     v++)
                {
                    for (int r = 0; r < 4; r++, vIndex++)
                    {
                        // Values are narrowed to float for Matrix4x4; the output later keeps at
                        // most three decimals.
                        defMatrix.Raw[vIndex] = (float)transformatie.GeefVeld(r, v);
                    }
                }

                Matrix4x4 localModel = new Matrix4x4(defMatrix);
                // Scaling is removed so the 3x3 part is a pure rotation, usable for turning
                // normals.
                localModel.RemoveScaling();
                // The 3x3 part of the scale-free matrix is taken for the "rotMats" entry.
                Matrix3x3 rotMatrix = new Matrix3x3(localModel);

                // The mirror flag is written next to the matrices as "spiegelMats".
                bool spiegeling = transformatie.IsSpiegeling();

                //
                // Vastleggen.
                //
                sbDefMat.AppendFormat("[{0}],",
                    string.Join(",", Array.ConvertAll(defMatrix.Raw, MtrxElem => MtrxElem.ToString("0.###", CultureInfo.InvariantCulture))));

                sbRotMat.AppendFormat("[{0}],",
                    string.Join(",", Array.ConvertAll(rotMatrix.Raw, MtrxElem => MtrxElem.ToString("0.###", CultureInfo.InvariantCulture))));

                sbSpiegelMat.Append(spiegeling ? "true," : "false,");
            }

            // Each builder ends with a comma; the list has at least one entry here, so removing
            // the last character is valid.
            sbDefMat.Remove(sbDefMat.Length - 1, 1);
            sbRotMat.Remove(sbRotMat.Length - 1, 1);
            sbSpiegelMat.Remove(sbSpiegelMat.Length - 1, 1);

            // "aantal" equals the number of matrices in each of the three arrays.
            return string.Format("\"transLijst\":{{\"aantal\":{0},\"transMats\":[{1}],\"rotMats\":[{2}],\"spiegelMats\":[{3}]}}",
                Transformaties.Count, sbDefMat.ToString(), sbRotMat.ToString(), sbSpiegelMat.ToString());
        }

        #endregion SERIALISE

        #region Opmaak.
        /// <summary>
        /// Resolved line format: the colour table index and an optional dash pattern, which is null
        /// for a plain line.
        /// </summary>
        private class LijnOpmaakTas
        {
            public int KleurIndex;
            public double[] Lijnpatroon;
        }

        /// <summary>
        /// Resolved fill format. A texture index of -1 means that texture is absent, and
        /// VlakTexture is set only when a texture fill was chosen.
        /// </summary>
        private class VullingOpmaakTas
        {
            public int KleurIndex;

            public float SchitteringMateriaal;

            public DhGeVlakTexture VlakTexture;
            public int TextuurIndexTableau = -1;
            public int TextuurIndexBumpmap = -1;

            /// <summary>
            /// Waarde -1 komt overeen met geen mengkleur.
            /// </summary>
            public int MengKleurIndex = -1;

            /// <summary>
            /// Defaults to opaque; only the solid-colour branch of BepaalVullingOpmaak sets it from
            /// the colour's alpha.
            /// </summary>
            public bool IsOpaak = true;
        }

        /// <summary>
        /// Returns null, and the line is then not drawn, when the filter excludes it, the style is
        /// missing, no style exists for the scale or the colour is fully transparent.
        /// </summary>
        private LijnOpmaakTas BepaalLijnOpmaak(DhGeLijnStijl LijnStijl, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter, bool IsOmlijning)
        {
            // Outlines of surfaces and stand-alone lines are switched on separately by the display
            // filter.
            if ((IsOmlijning && (WeergaveFilter & FenleRex.WeergaveFilters.Omlijningen) == FenleRex.WeergaveFilters.Geen) ||
                (!IsOmlijning && (WeergaveFilter & FenleRex.WeergaveFilters.Lijnen) == FenleRex.WeergaveFilters.Geen))
            {
                return null;
            }

            if (LijnStijl is null)
            {
                Fail("Fout bij bepalen opmaakeigenschappen van lijn.", "Lijnstijl ontbreekt.");
                return null;
            }

            DhGeSchaalLijnStijl schaalLijnStijl = null;
            // The line style is resolved for the given scale, so a line may look different or be
            // absent at other scales.
            AfbeeldDefinities.ZoekStijl(LijnStijl, Schaal, out schaalLijnStijl);

            // A style without a variant for this scale is skipped silently, with no Fail report.
            if (schaalLijnStijl is null) { return null; }

            LijnOpmaakTas opmaak = new LijnOpmaakTas();

            // In help mode this yields the help colour; a fully transparent style colour returns
            // -1 and the line is dropped.
            opmaak.KleurIndex = GeefKleurIndex(schaalLijnStijl.Kleur, Weergave, true);
            if (opmaak.KleurIndex == -1) { return null; }

            if (schaalLijnStijl.LijnPatroon is null)
            {
                // Without an explicit pattern one is taken from the line type at factor 1, so it
                // does not follow the drawing scale.
                double[] lijnpatroon = Lijn3D.GeefLijnpatroon(schaalLijnStijl.LijnType, 1);
                opmaak.Lijnpatroon = lijnpatroon;
            }
            else
            {
                double[] lijnpatroon = schaalLijnStijl.LijnPatroon;
                // An absolute pattern is multiplied by the scale factor; LijnPatroon returns a
                // copy, so the style's own array keeps its values.
                if (schaalLijnStijl.AfstandAbsoluut)
                {
                    // A pattern with absolute distances is multiplied by the scale factor, e.g. a
                    // factor of 50 turns a dash of 2 into 100.
                    double factor = DhGeSchaalSet.GeefSchaal(Schaal);
                    for (int eenLijn = 0; eenLijn < lijnpatroon.Length; eenLijn++)
                    {
                        lijnpatroon[eenLijn] *= factor;
                    }
                }

                opmaak.Lijnpatroon = lijnpatroon;
            }

            return opmaak;
        }

        /// <summary>
        /// Picks a texture fill or a solid fill for a surface, or returns null when neither can be
        /// drawn.
        /// </summary>
        private VullingOpmaakTas BepaalVullingOpmaak(DhGeVlakStijl VlakStijl, FenleRex.WeergaveWijze Weergave, int Schaal, FenleRex.WeergaveFilters WeergaveFilter)
        {
            //
            // Het uiterlijk van vlakvulling is afhankelijk van de input.
            //
            DhGeVlakMassief vlakMassief = null;
            DhGeVlakTexture vlakTexture = null;
            if (VlakStijl != null)
            {
                // Both variants are looked up, because the texture branch also uses the solid
                // colour as its base colour.
                AfbeeldDefinities.ZoekStijl(VlakStijl, Schaal, out vlakMassief);
                AfbeeldDefinities.ZoekStijl(VlakStijl, Schaal, out vlakTexture);
            }

            if (vlakMassief is null && vlakTexture is null)
            {
                Fail("Fout bij bepalen opmaakeigenschappen van vlakvulling.", "Massieve en texture vlakstijlen ontbreken.");
                return null;
            }

            VullingOpmaakTas opmaak = new VullingOpmaakTas();
            // Starts with the standard shine; the branches below replace it with the style's
            // value, except in help mode.
            opmaak.SchitteringMateriaal = Afbeelden3D.Afbeeldingen.StdSchitteringMateriaal;

            // Texture is used only when present, allowed by the filter and a callback can supply
            // the URL; otherwise the solid fill is used.
            if (vlakTexture is null || WeergaveFilter.HasFlag(FenleRex.WeergaveFilters.Textuurvullingen) is false || mTextureVlakstijlCallback is null)
            {
                // Also reached when a texture exists but is filtered out or has no callback, so
                // such a surface falls back to its solid colour.
                if (vlakMassief is null || WeergaveFilter.HasFlag(FenleRex.WeergaveFilters.Vlakvullingen) is false) { return null; }

                if (Weergave == FenleRex.WeergaveWijze.Hulp)
                {
                    // Help mode ignores the style's colour and shine and draws the help colour
                    // opaque.
                    opmaak.KleurIndex = GeefKleurIndex(mHulpKleur, true);
                }
                else
                {
                    Color kleur = vlakMassief.KleurMetAlpha;

                    // Opaak false keeps the style's alpha in the colour table, so a translucent
                    // fill stays translucent in the viewer.
                    opmaak.KleurIndex = GeefKleurIndex(kleur, false);
                    // Alpha below 255 sends the fill to the transparent list, which the viewer
                    // draws separately.
                    opmaak.IsOpaak = (kleur.A == 255);
                    // The style's shine is a percentage, e.g. 40 becomes 0.4.
                    opmaak.SchitteringMateriaal = vlakMassief.WeerschijnFactor / 100.0f;
                }
            }
            else
            {
                if (Weergave == FenleRex.WeergaveWijze.Hulp)
                {
                    opmaak.KleurIndex = GeefKleurIndex(mHulpKleur, true);
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(vlakTexture.BestandsNaam))
                    {
                        // Each file name is resolved through GeefTextuurIndex, which finds the
                        // file, runs the callback and returns its position in the texture list or
                        // -1.
                        opmaak.TextuurIndexTableau = GeefTextuurIndex(vlakTexture.BestandsNaam);
                    }
                    if (!string.IsNullOrWhiteSpace(vlakTexture.NormalMap))
                    {
                        opmaak.TextuurIndexBumpmap = GeefTextuurIndex(vlakTexture.NormalMap);
                    }
                    // A texture style whose files all fail falls back to nothing drawn.
                    if (opmaak.TextuurIndexTableau == -1 && opmaak.TextuurIndexBumpmap == -1) { return null; }

                    // The base colour is stored opaque; with no solid variant it is white.
                    opmaak.KleurIndex = GeefKleurIndex(vlakMassief != null ? vlakMassief.KleurMetAlpha : Color.White, true);
                    opmaak.SchitteringMateriaal = vlakTexture.WeerschijnFactor / 100.0f;

                    opmaak.VlakTexture = vlakTexture;
                    if (vlakTexture.MengKleurMetAlpha.HasValue)
                    {
                        // The blend colour keeps its alpha and is added to the same colour table
                        // as the fill colours.
                        opmaak.MengKleurIndex = GeefKleurIndex(vlakTexture.MengKleurMetAlpha.Value, false);
                    }
                }
            }

            return opmaak;
        }
        #endregion Opmaak.

        #endregion ANDERS

        /// <summary>
        /// Colour lookup for elements: help mode swaps in the help colour before the transparency
        /// check, so help colours never return -1 while their alpha is 255.
        /// </summary>
        private int GeefKleurIndex(Color Kleur, FenleRex.WeergaveWijze Weergave, bool Opaak = false)
        {
            // Highlighted elements always use the help colour; a fully transparent colour returns
            // -1 so the element is skipped.
            Kleur = Weergave == FenleRex.WeergaveWijze.Hulp ? mHulpKleur : Kleur;
            if (Kleur.A == 0) { return -1; }

            return GeefKleurIndex(Kleur, Opaak);
        }

        /// <summary>
        /// Returns the colour's position in the colour table and adds the colour when it is new,
        /// e.g. asking for opaque red twice gives the same index both times.
        /// </summary>
        private int GeefKleurIndex(Color Kleur, bool Opaak = false)
        {
            // Opaque colours are stored with alpha 255, so the same RGB with different alpha can
            // share one entry.
            byte alpha = Opaak ? (byte)255 : Kleur.A;
            // A linear search; the table holds only the distinct colours of one fragment.
            int index = mKleurenLijst.FindIndex(TestKleur =>
                Kleur.R == TestKleur[0] && Kleur.G == TestKleur[1] && Kleur.B == TestKleur[2] && alpha == TestKleur[3]);
            if (index == -1)
            {
                mKleurenLijst.Add(new byte[] { Kleur.R, Kleur.G, Kleur.B, alpha });
                // A new colour gets the next index, so indices follow the order of first use
                // within the fragment.
                index = mKleurenLijst.Count - 1;
            }
            return index;
        }

        /// <summary>
        /// Resolves a texture file to an index in the texture list. Returns -1 when there is no
        /// callback, the file is not found, the callback cancels or returns no name, or the
        /// callback throws.
        /// </summary>
        private int GeefTextuurIndex(string Bestandsnaam)
        {
            if (mTextureVlakstijlCallback is null) { return -1; }

            string url = null;
            // Cache keys are case-insensitive, and failed lookups are cached as null so each
            // missing file is reported once.
            string urlCacheKey = Bestandsnaam.ToLowerInvariant();
            if (!mTextuurUrlCache.TryGetValue(urlCacheKey, out url))
            {
                string[] paden;
                if (mPaden is null || mPaden.Length == 0)
                {
                    // Without search paths the name is tried as given, relative to the working
                    // directory or as an absolute path.
                    paden = (new string[] { string.Empty });
                }
                else
                {
                    paden = mPaden;
                }

                string bestandsNaam = null;
                // The first search path that contains the file wins, so the order of Paden decides
                // between files with the same name.
                for (int index = 0; index < paden.Length; index++)
                {
                    // An empty path component leaves the name unchanged, and Path.Combine returns
                    // a rooted Bestandsnaam as it is, ignoring the search path.
                    string zoekpad1_N = Path.Combine(paden[index], Bestandsnaam);

                    if (DhBestandsSysteem.BestandBestaat(zoekpad1_N))
                    {
                        bestandsNaam = zoekpad1_N;
                        break;
                    }
                }

                if (bestandsNaam is null)
                {
                    Fail($"Fout bij vinden van textuur \"{Bestandsnaam}\".");
                    mTextuurUrlCache.Add(urlCacheKey, null);
                    return -1;
                }

                try
                {
                    var args = new FenleRex.TextureVlakstijlCallbackArgs(bestandsNaam);
                    // The callback gets the found path and may cancel or supply the name the
                    // viewer should use, for example a copied or renamed file.
                    mTextureVlakstijlCallback(args);

                    if (args.Cancel || string.IsNullOrWhiteSpace(args.NieuweBestandsnaam))
                    {
                        mTextuurUrlCache.Add(urlCacheKey, null);
                        return -1;
                    }

                    url = NaarURL(args.NieuweBestandsnaam);
                    // URLs are lowercased so differently cased names map to one texture entry.
                    url = url.ToLowerInvariant();
                }
                catch (Exception ex)
                {
                    Fail($"Fout bij afhandelen van textuur \"{Bestandsnaam}\".", ex.Message);
                    mTextuurUrlCache.Add(urlCacheKey, null);
                    return -1;
                }

                // Success is cached too, so the callback runs once per file name until the cache
                // is cleared.
                mTextuurUrlCache.Add(urlCacheKey, url);
            }

            if (url is null) { return -1; }

            // Two file names that resolve to the same URL share one texture entry and one index.
            int result = mTexturenLijst.IndexOf(url);
            if (result == -1)
            {
                mTexturenLijst.Add(url);
                result = mTexturenLijst.Count - 1;
            }

            return result;
        }

        /// <summary>
        /// Accepts IDs that can be placed unescaped inside the JSON quotes, e.g. a GUID in "N"
        /// format passes while a 33-character string or one containing a double quote fails.
        /// </summary>
        private bool IsValidID(string ID)
        {
            // At most 32 characters, the length of a GUID in "N" format.
            return  !string.IsNullOrWhiteSpace(ID) &&
                     ID.Length <= 32 && // GUID = 128 bit i.e. 32 character.
                    !ID.StartsWith("_") &&
                    !ID.StartsWith(" ") &&
                    !ID.EndsWith(" ") &&
                     ID.IndexOfAny(new[] { '\'', '"', '+' }) == -1;
        }

        /// <summary>
        /// Classifies the element and reads its display mode. Both outputs start as Negeren and
        /// Geen, and stay that way for unknown classes and for types the filter excludes.
        /// </summary>
        private void BepaalElementAttributen(DhGeElement HetElement, FenleRex.ElementFilters ElementFilter, out FenleRex.ElementFilters ElementType, out FenleRex.WeergaveWijze Weergave)
        {
            Weergave = FenleRex.WeergaveWijze.Negeren;
            ElementType = FenleRex.ElementFilters.Geen;
            // Solid and shell-based volumes both count as 3D; this check comes first, so those
            // classes are tested before the lower dimensions.
            if (HetElement is DhGeMassiefElement || HetElement is DhGe3DElement)
            {
                ElementType = FenleRex.ElementFilters.Elementen3D;
            }
            else if (HetElement is DhGe2DElement)
            {
                ElementType = FenleRex.ElementFilters.Elementen2D;
            }
            else if (HetElement is DhGe1DElement)
            {
                ElementType = FenleRex.ElementFilters.Elementen1D;
            }
            else if (HetElement is DhGe0DElement)
            {
                ElementType = FenleRex.ElementFilters.Elementen0D;
            }
            else if (HetElement is DhGeometrieTolk.DhMeshElement)
            {
                ElementType = FenleRex.ElementFilters.ElementenMesh;
            }
            else
            {
                // These helper elements carry no drawable geometry and are ignored silently.
                if (HetElement is DhGeGatMaker ||
                    HetElement is DhGeRandAfschuiner ||
                    HetElement is DhGeMaatDrager)
                {
                    // Deze elementen worden niet afgebeeld.
                    return;
                }

                // Any other class is reported with its type name and full class name, and the
                // element is then skipped.
                Fail("Fout bij bepalen van element-attributen.",
                    "Ongeldig of onbekend elementtype: " + HetElement.TypeNaam + " (" + HetElement.GetType().FullName + ")");
                return;
            }

            // A type excluded by the filter stays invisible.
            if ((ElementFilter & ElementType) == FenleRex.ElementFilters.Geen) { return; }

            // Every supported type has all five statuses in the mapping, so this double lookup
            // finds an entry for any status value of the five.
            Weergave = mWeergaveMapping[ElementType][HetElement.WeergaveStatus];
        }

        /// <summary>
        /// Layer filter: the layer is matched against Lagen with Equals. A match returns true, or
        /// false when LagenOmgekeerd is set, and no match returns the opposite.
        /// </summary>
        private bool IsLaagActief(DhGeLaag Laag)
        {
            // Without a layer list every layer is shown; with LagenOmgekeerd the list names the
            // hidden layers instead.
            if (mLagen is null) { return true; }

            // Linear search; the first equal layer decides, so duplicates in Lagen change nothing.
            foreach (DhGeLaag l in mLagen)
            {
                if (l.Equals(Laag))
                {
                    return mLagenOmgekeerd ? false : true;
                }
            }

            return mLagenOmgekeerd ? true : false;
        }

        private bool IsLaagActief(string LaagNaam)
        {
            if (mLagen is null) { return true; }

            foreach (DhGeLaag l in mLagen)
            {
                if (l.Naam == LaagNaam)
                {
                    return mLagenOmgekeerd ? false : true;
                }
            }

            return mLagenOmgekeerd ? true : false;
        }

        /// <summary>
        /// Changes the display mode for one status across one or more element types, e.g.
        /// Elementen1D combined with Elementen2D updates both sub-dictionaries.
        /// </summary>
        public void ZetWeergaveMapping(FenleRex.ElementFilters ElementType, WeergaveStatusType WeergaveStatus, FenleRex.WeergaveWijze WeergaveWz)
        {
            foreach (FenleRex.ElementFilters etf in cOndersteundeElementTypen)
            {
                // ElementType may combine several flags; every supported type fully contained in
                // it is updated.
                if ((ElementType & etf) != etf) { continue; }
                var subDict = mWeergaveMapping[etf];
                if (WeergaveWz != subDict[WeergaveStatus])
                {
                    subDict[WeergaveStatus] = WeergaveWz;
                }
            }
        }

        /// <summary>
        /// Reads the mode for exactly one supported type. A combined flag value is not in the list,
        /// so Contains fails and an ArgumentException is thrown.
        /// </summary>
        public FenleRex.WeergaveWijze GeefWeergaveMapping(FenleRex.ElementFilters ElementType, WeergaveStatusType WeergaveStatus)
        {
            if (!cOndersteundeElementTypen.Contains(ElementType))
            {
                throw new ArgumentException("Ongeldig elementtype: " + ElementType.ToString());
            }
            return mWeergaveMapping[ElementType][WeergaveStatus];
        }

        #region INTERNE KLASSEN

        #region Groeperen van geometrie.
        /// <summary>
        /// Keeps markers in insertion order, one JSON item each, with no merging by colour or type.
        /// </summary>
        private class MarkeerpuntenBuffer
        {
            public int Count { get { return mLijst.Count; } }

            public void Add(Type MarkeerpuntType, DhGePunt Positie, int KleurIndex)
            {
                Data data = new Data(MarkeerpuntType, Positie, KleurIndex);

                mLijst.Add(data);
            }

            public void Clear()
            {
                mLijst.Clear();
            }

            /// <exception cref="ArgumentNullException"/>
            public void Genereer(List<string> ItemsOpaakJSONs, bool AutoClear = true)
            {
                if (ItemsOpaakJSONs is null)
                {
                    throw new ArgumentNullException("Geen lijst aangeleverd.");
                }

                // Nothing to write; the list is already empty, so skipping the AutoClear step
                // changes nothing.
                if (mLijst.Count == 0) { return; }

                foreach (Data data in mLijst)
                {
                    //
                    // Vastleggen als JSON.
                    //
                    const int TYPE_MARKER = 0;

                    // Markers are type 0 with the marker's name as subtype and the position
                    // rounded to two decimals.
                    string strItem = string.Format(
                        CultureInfo.InvariantCulture,
                        @"{{""type"":{0},""subtype"":""{1}"",""kleur"":{2},""positie"":[{3:0.##},{4:0.##},{5:0.##}]}}",
                        TYPE_MARKER,
                        Marker3D.Marker.GeefNaam(data.mMarkeerpuntType),
                        data.mKleurIndex,
                        data.mPositie.x,
                        data.mPositie.y,
                        data.mPositie.z);

                    ItemsOpaakJSONs.Add(strItem);
                }

                if (AutoClear) { Clear(); }
            }
            /// <summary>
            /// Variant that returns null instead of an empty list when the buffer holds nothing.
            /// </summary>
            public void Genereer(out List<string> ItemsOpaakJSONs, bool AutoClear = true)
            {
                if (mLijst.Count == 0)
                {
                    ItemsOpaakJSONs = null;
                    return;
                }

                ItemsOpaakJSONs = new List<string>();
                Genereer(ItemsOpaakJSONs, AutoClear);
            }

            private readonly List<Data> mLijst = new List<Data>();

            private class Data
            {
                public readonly Type mMarkeerpuntType;
                public readonly DhGePunt mPositie;
                public readonly int mKleurIndex;

                public Data(Type MarkeerpuntType, DhGePunt Positie, int KleurIndex)
                {
                    mMarkeerpuntType = MarkeerpuntType;
                    mKleurIndex = KleurIndex;
                    mPositie = Positie;
                }
            }
        }

        /// <summary>
        /// Merges all line segments of one colour into a single item, keyed by the colour index.
        /// </summary>
        private class LijnenBuffer
        {
            public int Count { get { return mTabel.Count; } }

            /// <summary>
            /// Lines are grouped only by colour; line patterns are already cut into segments before
            /// grouping.
            /// </summary>
            private string GetHashCode(int KleurIndex)
            {
                return $"{KleurIndex}";
            }

            /// <summary>
            /// A polyline of n points becomes n-1 point pairs, e.g. three points give four stored
            /// points; a single point gives none.
            /// </summary>
            public void Add(DhGePunten Punten, int KleurIndex)
            {
                DhGePunten lijnstukkenPunten = new DhGePunten();
                // Each polyline is stored as separate point pairs so the viewer can draw it as
                // independent segments.
                for (int pt = 0; pt < Punten.Count - 1; pt++)
                {
                    lijnstukkenPunten.Add(Punten[pt]);
                    lijnstukkenPunten.Add(Punten[pt + 1]);
                }

                AddIntern(lijnstukkenPunten, KleurIndex);
            }

            public void Add(DhGePunten Punten, int KleurIndex, double[] Lijnpatroon)
            {
                if (Lijnpatroon is null)
                {
                    Add(Punten, KleurIndex);
                    return;
                }

                // The pattern variant lets Lijn3D cut the points into the drawn pieces; an empty
                // result, for example from a very short line, adds nothing.
                DhGePunten lijnstukkenPunten = Lijn3D.KnipVolgensLijnpatroon(Punten, Lijnpatroon);

                if (lijnstukkenPunten.Count == 0) { return; }

                AddIntern(lijnstukkenPunten, KleurIndex);
            }

            private void AddIntern(DhGePunten LijnstukkenPunten, int KleurIndex)
            {

                string key = GetHashCode(KleurIndex);
                if (mTabel.TryGetValue(key, out Data data))
                {
                    // An existing colour group grows by appending; the first list added for a
                    // colour becomes that group's stored list.
                    data.mPunten.AddRange(LijnstukkenPunten);
                }
                else
                {
                    // A new colour gets its own group, so the number of line items equals the
                    // number of distinct colours used.
                    data = new Data(LijnstukkenPunten, KleurIndex);

                    mTabel.Add(key, data);
                }
            }

            public void Clear()
            {
                mTabel.Clear();
            }

            /// <exception cref="ArgumentNullException"/>
            public void Genereer(List<string> ItemsOpaakJSONs, bool AutoClear = true)
            {
                if (ItemsOpaakJSONs == null)
                {
                    throw new ArgumentNullException("Geen lijst aangeleverd.");
                }

                if (mTabel.Count == 0) { return; }

                StringBuilder sb = new StringBuilder();
                foreach (Data data in mTabel.Values)
                {
                    //
                    // Samenvoegen punten.
                    //
                    foreach (var pt in data.mPunten)
                    {
                        // Points are written as a flat x,y,z list with two decimals, which the
                        // viewer reads in pairs of points as segments.
                        sb.AppendFormat(CultureInfo.InvariantCulture,
                            "{0:0.##},{1:0.##},{2:0.##},", pt.x, pt.y, pt.z);
                    }
                    sb.Remove(sb.Length - 1, 1);

                    //
                    // Vastleggen als JSON.
                    //
                    const int TYPE_LIJN = 1;

                    // Lines are type 1 and carry only a colour and vertex data; the pattern is
                    // already applied to the points.
                    string strItem = string.Format(
                        CultureInfo.InvariantCulture,
                        @"{{""type"":{0},""kleur"":{1},""vertexData"":[{2}]}}",
                        TYPE_LIJN, data.mKleurIndex, sb.ToString());
                    ItemsOpaakJSONs.Add(strItem);

                    sb.Clear();
                }

                if (AutoClear) { Clear(); }
            }
            public void Genereer(out List<string> ItemsOpaakJSONs, bool AutoClear = true)
            {
                if (mTabel.Count == 0)
                {
                    ItemsOpaakJSONs = null;
                    return;
                }

                ItemsOpaakJSONs = new List<string>();
                Genereer(ItemsOpaakJSONs, AutoClear);
            }

            private readonly Dictionary<string, Data> mTabel = new Dictionary<string, Data>();

            private class Data
            {
                public readonly DhGePunten mPunten;

                public readonly int mKleurIndex;

                public Data(DhGePunten Punten, int KleurIndex)
                {
                    mPunten = Punten;
                    mKleurIndex = KleurIndex;
                }
            }
        }

        /// <summary>
        /// Stores one entry per tessellated sub-surface, without merging, so each becomes its own
        /// JSON item.
        /// </summary>
        private class VlakkenBuffer
        {
            public int Count { get { return mLijst.Count; } }

            public void Add(double[] VertexCoor, double[] Normaal,
                bool IsOpaak, int KleurIndex, float SchitteringMateriaal)
            {
                // The arrays are stored by reference, not copied, so callers must not change them
                // after adding.
                Data data = new Data(VertexCoor, Normaal, IsOpaak, KleurIndex, SchitteringMateriaal);

                mLijst.Add(data);
            }

            public void Add(double[] VertexCoor, double[] TextuurCoor, double[] Normaal,
                double[] Tangent, double[] BiTangent, bool IsOpaak, int KleurIndex, float SchitteringMateriaal,
                int TextuurIndexTableau, int TextuurIndexBumpmap, int MengKleurIndex)
            {
                Data data = new Data(VertexCoor, TextuurCoor, Normaal, Tangent, BiTangent, IsOpaak, KleurIndex, SchitteringMateriaal,
                    TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);

                mLijst.Add(data);
            }

            public void Clear()
            {
                mLijst.Clear();
            }

            /// <exception cref="ArgumentNullException"/>
            public void Genereer(List<string> ItemsOpaakJSONs, List<string> ItemsTransparantJSONs,
                bool AutoClear = true)
            {
                if (ItemsOpaakJSONs == null || ItemsTransparantJSONs == null)
                {
                    throw new ArgumentNullException("Geen lijsten aangeleverd.");
                }

                if (mLijst.Count == 0) { return; }

                StringBuilder sb = new StringBuilder();
                foreach (Data data in mLijst)
                {
                    // An entry without texture coordinates was added through the plain overload
                    // and is written without texture fields.
                    if (data.mTextuurCoor is null)
                    {
                        //
                        // Samenvoegen punten.
                        //
                        foreach (double eenCoordDouble in data.mVertexCoor)
                        {
                            // Values are cast to float first, so the two-decimal output is taken
                            // from the float value, not the double.
                            float eenCoord = (float)eenCoordDouble;

                            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.##},", eenCoord);
                        }
                        sb.Remove(sb.Length - 1, 1);

                        //
                        // Vastleggen als JSON.
                        //
                        const int TYPE_VLAK = 2;

                        string strItem = string.Format(
                            CultureInfo.InvariantCulture,
                            @"{{""type"":{0},""kleur"":{1},""schitteringMat"":{2:0.##},""vertexData"":[{3}],""normaal"":[{4:0.###},{5:0.###},{6:0.###}]}}",
                            TYPE_VLAK, data.mKleurIndex, data.mSchitteringMateriaal, sb.ToString(),
                            data.mNormaal[0], data.mNormaal[1], data.mNormaal[2]);

                        // Plain surfaces are sorted by the opacity decided from their fill colour
                        // in BepaalVullingOpmaak.
                        if (data.mIsOpaak)
                        {
                            ItemsOpaakJSONs.Add(strItem);
                        }
                        else
                        {
                            ItemsTransparantJSONs.Add(strItem);
                        }

                        sb.Clear();
                    }
                    else
                    {
                        int geldigeVerticesAantal = data.mVertexCoor.Length / 3;
                        double[] vertexCoor = data.mVertexCoor;
                        double[] textuurCoor = data.mTextuurCoor;

                        // Writes five numbers per vertex, x, y, z, u and v, e.g. three vertices
                        // give fifteen values.
                        for (int v = 0, i3 = 0, i2 = 0; v < geldigeVerticesAantal; v++, i3 += 3, i2 += 2)
                        {
                            for (int xyz = 0; xyz < 3; xyz++)
                            {
                                var element = vertexCoor[i3+ xyz];
                                sb.AppendFormat(CultureInfo.InvariantCulture,
                                    "{0:0.##},", element);
                            }

                            for (int uv = 0; uv < 2; uv++)
                            {
                                var element = textuurCoor[i2 + uv];
                                sb.AppendFormat(CultureInfo.InvariantCulture,
                                    "{0:0.###},", element);
                            }
                        }
                        sb.Remove(sb.Length - 1, 1);

                        //
                        // Textuur-tableau index.
                        // Textuur-bumpmap index.
                        //
                        string strTableau = string.Empty;
                        // The optional fields are added only for indices other than -1, so absent
                        // textures leave no keys behind.
                        if (data.mTextuurIndexTableau != -1)
                        {
                            strTableau = string.Format(@",""tableau"":{0}",
                                data.mTextuurIndexTableau);
                        }
                        string strBumpmap = string.Empty;
                        if (data.mTextuurIndexBumpmap != -1)
                        {
                            // Flat surfaces carry one tangent and bitangent for the whole item,
                            // since these are constant across a flat base plane.
                            strBumpmap = string.Format(CultureInfo.InvariantCulture,
                                @",""bumpmap"":{0},""tangent"":[{1:0.###},{2:0.###},{3:0.###}],""biTangent"":[{4:0.###},{5:0.###},{6:0.###}]",
                                data.mTextuurIndexBumpmap,
                                data.mTangent[0], data.mTangent[1], data.mTangent[2],
                                data.mBiTangent[0], data.mBiTangent[1], data.mBiTangent[2]);
                        }
                        string strMengKleur = string.Empty;
                        if (data.mMengKleurIndex != -1)
                        {
                            strMengKleur = string.Format(@",""mengKleur"":{0}",
                                data.mMengKleurIndex);
                        }

                        //
                        // Vastleggen als JSON.
                        //

                        const int TYPE_VLAK = 2;

                        // Textured surfaces are type 2 like plain ones; the viewer can tell them
                        // apart by the extra uv values and texture fields.
                        string strItem = string.Format(
                            CultureInfo.InvariantCulture,
                            @"{{""type"":{0},""kleur"":{1},""schitteringMat"":{2},""vertexData"":[{3}],""normaal"":[{4:0.###},{5:0.###},{6:0.###}]{7}{8}{9}}}",
                            TYPE_VLAK, data.mKleurIndex, data.mSchitteringMateriaal, sb.ToString(),
                            data.mNormaal[0],
                            data.mNormaal[1],
                            data.mNormaal[2],
                            strTableau,
                            strBumpmap,
                            strMengKleur);
                        sb.Clear();

                        // Textured surfaces always go to the opaque list, whatever their IsOpaak
                        // flag.
                        ItemsOpaakJSONs.Add(strItem);
                    }
                }

                if (AutoClear) { Clear(); }
            }
            public void Genereer(out List<string> ItemsOpaakJSONs, out List<string> ItemsTransparantJSONs,
                bool AutoClear = true)
            {
                if (mLijst.Count == 0)
                {
                    ItemsOpaakJSONs = null;
                    ItemsTransparantJSONs = null;
                    return;
                }

                ItemsOpaakJSONs = new List<string>();
                ItemsTransparantJSONs = new List<string>();
                Genereer(ItemsOpaakJSONs, ItemsTransparantJSONs, AutoClear);
            }

            private readonly List<Data> mLijst = new List<Data>();

            /// <summary>
            /// Holds one tessellated item. The texture fields stay null or 0 when the plain
            /// constructor was used, and the texture indices are then not read.
            /// </summary>
            private class Data
            {
                public readonly double[] mVertexCoor;
                public readonly double[] mTextuurCoor;
                public readonly double[] mNormaal;

                public readonly double[] mTangent;
                public readonly double[] mBiTangent;

                public readonly bool mIsOpaak;

                public readonly float mSchitteringMateriaal;

                public readonly int mKleurIndex;
                public readonly int mTextuurIndexTableau;
                public readonly int mTextuurIndexBumpmap;
                public readonly int mMengKleurIndex;

                public Data(double[] VertexCoor, double[] Normaal,
                    bool IsOpaak, int KleurIndex, float SchitteringMateriaal)
                {
                    mVertexCoor = VertexCoor;
                    mNormaal = Normaal;

                    mIsOpaak = IsOpaak;
                    mKleurIndex = KleurIndex;
                    mSchitteringMateriaal = SchitteringMateriaal;
                }

                /// <summary>
                /// Calls the plain constructor first, then adds the texture fields.
                /// </summary>
                public Data(double[] VertexCoor, double[] TextuurCoor, double[] Normaal,
                    double[] Tangent, double[] BiTangent, bool IsOpaak, int KleurIndex, float SchitteringMateriaal,
                    int TextuurIndexTableau, int TextuurIndexBumpmap, int MengKleurIndex)
                    : this(VertexCoor, Normaal, IsOpaak, KleurIndex, SchitteringMateriaal)
                {
                    mTextuurCoor = TextuurCoor;
                    mTangent = Tangent;
                    mBiTangent = BiTangent;
                    mTextuurIndexTableau = TextuurIndexTableau;
                    mTextuurIndexBumpmap = TextuurIndexBumpmap;
                    mMengKleurIndex = MengKleurIndex;
                }
            }
        }

        /// <summary>
        /// Groups solid and mesh triangle data by material key and keeps each group within 16-bit
        /// index range.
        /// </summary>
        private class VolumesBuffer
        {
            public int Count { get { return mTabel.Count; } }

            /// <summary>
            /// Key is the material string from GetHashCode; full groups are kept under prefixed
            /// keys.
            /// </summary>
            private readonly Dictionary<string, Data> mTabel = new Dictionary<string, Data>();

            private class Data
            {
                public readonly List<float> mVertexDataLijst;
                public readonly List<int> mIndicesLijst;

                /// <summary>
                /// Floats per vertex, derived once from the two texture indices; all data merged
                /// into a group must share this layout.
                /// </summary>
                public readonly int mStride;

                public readonly bool mIsOpaak;

                public readonly float mSchitteringMateriaal;

                public readonly int mKleurIndex;
                public readonly int mTextuurIndexTableau;
                public readonly int mTextuurIndexBumpmap;
                public readonly int mMengKleurIndex;

                public Data(float[] VertexData, int[] Indices, bool IsOpaak, int KleurIndex,
                    float SchitteringMateriaal,
                    int TextuurIndexTableau, int TextuurIndexBumpmap, int MengKleurIndex)
                {
                    // The List constructor copies the arrays, so later merges do not change the
                    // caller's data.
                    mVertexDataLijst = new List<float>(VertexData);
                    mIndicesLijst = new List<int>(Indices);

                    mIsOpaak = IsOpaak;
                    mSchitteringMateriaal = SchitteringMateriaal;

                    mKleurIndex = KleurIndex;
                    mTextuurIndexTableau = TextuurIndexTableau;
                    mTextuurIndexBumpmap = TextuurIndexBumpmap;
                    mMengKleurIndex = MengKleurIndex;

                    mStride = BepaalStride(mTextuurIndexTableau != -1, mTextuurIndexBumpmap != -1);
                }

                /// <summary>
                /// Floats per vertex: 6 for position and normal, 8 with texture coordinates, 11
                /// with bumpmap tangent data; a bumpmap takes 11 even without a tableau texture.
                /// </summary>
                public static int BepaalStride(bool HeeftTableau, bool HeeftBumpmap)
                {
                    int stride = 6;

                    if (HeeftBumpmap) { stride = 11; }
                    else if (HeeftTableau) { stride = 8; }

                    return stride;
                }
            }

            /// <summary>
            /// Key combining all material attributes; elements with equal colour, shine (to 2
            /// decimals), textures and blend colour land in one draw group.
            /// </summary>
            private string GetHashCode(int KleurIndex,
                float SchitteringMateriaal, int TextuurIndexTableau, int TextuurIndexBumpmap, int MengKleurIndex)
            {
                // Example key: colour 3, shine 0.5 and no textures give "3;0.5;-1;-1;-1".
                return $"{KleurIndex};{SchitteringMateriaal:0.##};{TextuurIndexTableau};{TextuurIndexBumpmap};{MengKleurIndex}";
            }

            /// <summary>
            /// Adds vertex data with its triangle indices. Data at or above 65535 vertices is split
            /// first, and each part then goes to AddGelimiteerd.
            /// </summary>
            public void Add(float[] VertexData, int[] Indices, bool IsOpaak, int KleurIndex, float SchitteringMateriaal,
                int TextuurIndexTableau, int TextuurIndexBumpmap, int MengKleurIndex)
            {
                int stride = Data.BepaalStride(TextuurIndexTableau != -1, TextuurIndexBumpmap != -1);
                // The vertex count comes from the same stride that Data will use, e.g. 80 floats
                // with stride 8 give 10 vertices.
                int vertexAantal = VertexData.Length / stride;
                // A vertex buffer larger than 65535 vertices is split so each group stays
                // addressable with 16-bit indices; the first part keeps vertices 0..65535 and the
                // triangles before the first index above 65535.
                if (vertexAantal >= 65535)
                {
                    //
                    // Het aantal vertices overschrijdt de limiet; de data wordt opgesplitst.
                    //
                    int firstSplitIndex = Array.FindIndex(Indices, EenIndex => EenIndex > 65535);
                    // No index exceeds 65535, so vertex count alone is too large but the indices
                    // still fit; the data is added as one group.
                    if (firstSplitIndex == -1)
                    {
                        AddGelimiteerd(VertexData, Indices, IsOpaak, KleurIndex, SchitteringMateriaal,
                           TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);
                        return;
                    }

                    // Rounds down to whole triangles, e.g. firstSplitIndex 301 gives 100 triangles
                    // and 300 indices in the first part.
                    int firstSplitTriAant = firstSplitIndex / 3;
                    int aantSplitInd = firstSplitTriAant * 3;
                    // The first part always takes exactly 65536 vertices; with stride 8 that is
                    // 524288 floats.
                    int aantSplitVert = 65536 * stride;

                    if (firstSplitTriAant > 0)
                    {
                        int tri3Limiet = firstSplitTriAant * 3;
                        int[] resSplitIndices = new int[tri3Limiet];
                        Array.Copy(Indices, resSplitIndices, resSplitIndices.Length);

                        float[] resSplitVertice = new float[aantSplitVert];
                        Array.Copy(VertexData, resSplitVertice, aantSplitVert);

                        AddGelimiteerd(resSplitVertice, resSplitIndices, IsOpaak, KleurIndex, SchitteringMateriaal,
                           TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);
                    }

                    // The tail starts at the triangle that holds the first large index, e.g.
                    // firstSplitIndex 301 lets the tail begin at index 300.
                    int[] tails = new int[Indices.Length - aantSplitInd];
                    Array.Copy(Indices, aantSplitInd, tails, 0, tails.Length);

                    // Vertices left after the first part; tail indices above 65535 are shifted
                    // down by 65536 to point into this range.
                    int tailVertAant = (VertexData.Length - aantSplitVert) / stride;

                    //
                    // Splits van verdeelde indices.
                    //
                    Dictionary<int, int> remapper = new Dictionary<int, int>();
                    List<float> sHoekLijst = new List<float>();
                    for (int tailIndex_N = 0; tailIndex_N < tails.Length; tailIndex_N++)
                    {
                        int oudeInd = tails[tailIndex_N];
                        int nieuweInd;
                        // Tail indices that refer into the first 65536 vertices are handled in the
                        // else branch: each such vertex is copied once to the end of the tail, and
                        // remapper makes repeated uses share that copy.
                        if (oudeInd > 65535)
                        {
                            // Indices into the second range move down by 65536, e.g. 65540 becomes
                            // 4.
                            nieuweInd = oudeInd - 65536;
                        }
                        else if (!remapper.TryGetValue(oudeInd, out nieuweInd))
                        {
                            // A first-part vertex used by the tail gets the next free index, e.g.
                            // with 1000 tail vertices vertex 12 becomes 1000 and the next such
                            // vertex 1001.
                            nieuweInd = tailVertAant;
                            tailVertAant++;

                            remapper.Add(oudeInd, nieuweInd);

                            float[] splitsBlok = new float[stride];
                            // The full block of stride floats is copied, so normals, uv and
                            // tangents come along with the position.
                            Array.Copy(VertexData, oudeInd * stride, splitsBlok, 0, stride);
                            sHoekLijst.AddRange(splitsBlok);
                        }

                        tails[tailIndex_N] = nieuweInd;
                    }

                    // Room for the remaining vertices plus the copied shared ones collected in
                    // sHoekLijst.
                    float[] resVertice = new float[tailVertAant * stride];
                    // Tail vertices keep their order at the start of resVertice; copied shared
                    // vertices follow behind them.
                    Array.Copy(VertexData, aantSplitVert, resVertice, 0, VertexData.Length - aantSplitVert);

                    if (sHoekLijst.Count > 0)
                    {
                        float[] eenVlakVertice = sHoekLijst.ToArray();
                        Array.Copy(eenVlakVertice, 0, resVertice, VertexData.Length - aantSplitVert, eenVlakVertice.Length);
                    }

                    // Recursive call: the tail may itself still hold 65535 or more vertices and is
                    // split again.
                    Add(resVertice, tails, IsOpaak, KleurIndex, SchitteringMateriaal,
                        TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);
                }
                else
                {
                    AddGelimiteerd(VertexData, Indices, IsOpaak, KleurIndex, SchitteringMateriaal,
                        TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);
                }
            }

            /// <summary>
            /// Adds data that fits within 16-bit indices to the group for its material, or starts a
            /// new group.
            /// </summary>
            private void AddGelimiteerd(float[] VertexData, int[] Indices, bool IsOpaak, int KleurIndex, float SchitteringMateriaal,
               int TextuurIndexTableau, int TextuurIndexBumpmap, int MengKleurIndex)
            {
                // IsOpaak is not part of the key, so data with the same material joins the same
                // group.
                string key = GetHashCode(KleurIndex, SchitteringMateriaal, TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);
                if (mTabel.TryGetValue(key, out Data data))
                {
                    // Groups are merged only while their combined vertex count stays at or below
                    // 65535, so merged indices stay within 16 bits.
                    if ((VertexData.Length + data.mVertexDataLijst.Count) / data.mStride <= 65535)
                    {
                        // Incoming indices are offset by the vertex count already in the group,
                        // e.g. 1000 existing vertices turn index 5 into 1005.
                        int oudeStomeLengte = data.mVertexDataLijst.Count / data.mStride;
                        foreach (int eenIndex in Indices)
                        {
                            data.mIndicesLijst.Add(eenIndex + oudeStomeLengte);
                        }
                        // Indices are offset before the vertices are appended, because the offset
                        // is the old vertex count.
                        data.mVertexDataLijst.AddRange(VertexData);
                    }
                    else
                    {
                        int offset = 0;
                        string newKey;

                        // A full group is moved to a free key "0_key", "1_key", …, so the plain
                        // key is free for a new group with the same material.
                        do
                        {
                            newKey = $"{offset}_{key}";
                            ++offset;
                        } while (mTabel.ContainsKey(newKey));

                        // The full group moves under its new key, e.g. "0_3;0.5;-1;-1;-1", and the
                        // next full group of that material goes to "1_3;0.5;-1;-1;-1".
                        mTabel.Remove(key);
                        mTabel.Add(newKey, data);
                        data = null; // De volle groep blijft bewaard onder newKey.
                    }
                }

                if (data is null)
                {
                    // The new group copies the incoming arrays and takes the plain key.
                    data = new Data(VertexData, Indices, IsOpaak, KleurIndex, SchitteringMateriaal,
                        TextuurIndexTableau, TextuurIndexBumpmap, MengKleurIndex);

                    mTabel.Add(key, data);
                }
            }

            public void Clear()
            {
                mTabel.Clear();
            }

            /// <exception cref="ArgumentNullException"/>
            public void Genereer(List<string> ItemsOpaakJSONs, List<string> ItemsTransparantJSONs,
                bool AutoClear = true)
            {
                if (ItemsOpaakJSONs == null || ItemsTransparantJSONs == null)
                {
                    throw new ArgumentNullException("Geen lijsten aangeleverd.");
                }

                if (mTabel.Count == 0) { return; }

                StringBuilder sb = new StringBuilder();
                foreach (Data data in mTabel.Values)
                {
                    var vertexDataLijst = data.mVertexDataLijst;
                    for (int index = 0; index < vertexDataLijst.Count; index++)
                    {
                        // The first three floats of each vertex are positions, written with 2
                        // decimals; the rest (normals, uv, tangents) get 3.
                        int decimalen = (index % data.mStride) < 3 ? 2 : 3;

                        // AppendFloat writes without culture and with at most seven significant
                        // digits, e.g. a position of 1.5 becomes "1.5" and 2.0 becomes "2".
                        AppendFloat(sb, vertexDataLijst[index], decimalen);
                        sb.Append(',');
                    }
                    sb.Remove(sb.Length - 1, 1);

                    string strTableau = string.Empty;
                    if (data.mTextuurIndexTableau != -1) { strTableau = string.Format(@",""tableau"":{0}", data.mTextuurIndexTableau); }
                    string strBumpmap = string.Empty;
                    // Volumes keep their tangents inside the vertex data at stride 11, so only the
                    // bumpmap index is written, unlike flat surfaces.
                    if (data.mTextuurIndexBumpmap != -1) { strBumpmap = string.Format(@",""bumpmap"":{0}", data.mTextuurIndexBumpmap); }

                    string strMengKleur = string.Empty;
                    if (data.mMengKleurIndex != -1) { strMengKleur = string.Format(@",""mengKleur"":{0}", data.mMengKleurIndex); }

                    //
                    // Vastleggen als JSON.
                    //
                    const int TYPE_VOLUME = 3;

                    // Volumes are type 3 and are the only items with an index list, which refers
                    // to vertices by position within the group's vertex data.
                    string strItem = string.Format(
                        CultureInfo.InvariantCulture,
                            @"{{""type"":{0},""kleur"":{1},""schitteringMat"":{2:0.##},""vertexData"":[{3}],""vertexIndices"":[{4}]{5}{6}{7}}}",
                        TYPE_VOLUME,
                        data.mKleurIndex, data.mSchitteringMateriaal, sb.ToString(),
                        string.Join(",", data.mIndicesLijst),
                            strTableau, strBumpmap, strMengKleur);

                    sb.Clear();

                    // The group's opacity comes from the data that created it.
                    if(data.mIsOpaak)
                    {
                        ItemsOpaakJSONs.Add(strItem);
                    }
                    else
                    {
                        ItemsTransparantJSONs.Add(strItem);
                    }
                }

                if (AutoClear) { Clear(); }
            }
            /// <summary>
            /// Variant that returns null lists instead of empty ones when no groups exist.
            /// </summary>
            public void Genereer(out List<string> ItemsOpaakJSONs, out List<string> ItemsTransparantJSONs,
                bool AutoClear = true)
            {
                if (mTabel.Count == 0)
                {
                    ItemsOpaakJSONs = null;
                    ItemsTransparantJSONs = null;
                    return;
                }
                ItemsOpaakJSONs = new List<string>();
                ItemsTransparantJSONs = new List<string>();

                Genereer(ItemsOpaakJSONs, ItemsTransparantJSONs, AutoClear);
            }
        }
        #endregion Groeperen van geometrie.

        #endregion INTERNE KLASSEN

        /// <summary>
        /// Chooses which viewer script SchrijfScripts writes beside the query script and gl-matrix.
        /// </summary>
        public enum Toepassing
        {
            /// <summary>
            /// Writes the WebGLViewer script.
            /// </summary>
            Online3DViewer,
            /// <summary>
            /// Writes the WebGLViewerLight script instead.
            /// </summary>
            Online3DViewerLight
        };
    }
}
