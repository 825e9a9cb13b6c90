/*
 * Turns Wavefront OBJ text into interleaved vertex arrays and triangle index arrays, one mesh for
 * each material. Parse reads the text line by line into a private Model. The Model holds shared
 * pools of positions, normals and texture coordinates, and groups faces by the material that was
 * active when each face was read. Lines of unknown kinds are skipped. Compile then works on each
 * material group: it computes missing or replaced normals and optional tangents, splits quads into
 * triangles, merges corners whose attribute indices match into one vertex, and writes them out
 * with a bounding box. The TextReader overload of Load runs both steps and wraps any failure in an
 * Exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DhGeometrieTolk.Wavefront
{
    /// <summary>
    /// Leest een 3D geometrie uit een Wavefront OBJ-bestand.
    /// </summary>
    public sealed class OBJReader
    {
        #region Publieke statische eigenschappen

        /// <summary>
        /// Geeft het bestandstype terug dat door deze tolk verwerkt kan worden.
        /// </summary>
        public static string FileTypeDescription => "Wavefront Object";
        /// <summary>
        /// Geeft de bestandsextensie terug dat door deze tolk verwerkt kan worden.
        /// </summary>
        public static string FileTypeExtension => ".obj";

        #endregion

        #region Publieke eigenschappen

        /// <summary>
        /// Geeft de naam terug van het model zoals deze geschreven is in het bestand.
        /// </summary>
        public string ModelTitel => mModelTitel;
        /// <summary>
        /// Geeft de lijst terug met materiaalnamen zoals gedeclareerd in het bestand.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> MateriaalNaamLijst => mMateriaalNaamLijst;
        /// <summary>
        /// Geeft de lijst terug met namen van materiaalbibliotheekbestanden zoals gedeclareerd in het bestand.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<string> MateriaalBiebLijst => mMateriaalBiebLijst;
        /// <summary>
        /// Geeft de gedefinieerde meshes terug, die uit het bestand geladen zijn.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<OBJMesh> Meshes => mMeshes;

        #endregion

        #region Private datavelden

        private const string cPrefixCommentaar = "#";
        private const string cRegexPatternCommentaar = @"^# ?(.*)";

        private const string cPrefixObjectNaam = "o ";
        /// <summary>
        /// Only the first token without spaces after 'o' is captured, so 'o Box 01' yields 'Box'.
        /// </summary>
        private const string cRegexPatternObjectNaam = @"^o +([^ ]+)";

        private const string cPrefixGroepNaam = "g ";
        private const string cRegexPatternGroepNaam = @"^g +(.+)$";

        private const string cPrefixVertexCoor = "v ";
        /// <summary>
        /// Exactly three numeric fields must follow 'v'. A line with a fourth value fails the end
        /// anchor, and ParseVertexCoor throws a FormatException. Each captured group keeps its
        /// leading spaces, which double.TryParse with NumberStyles.Float accepts.
        /// </summary>
        private const string cRegexPatternVertexCoor = @"^v( +[\d|\.|\+|\-|e|E]+)( +[\d|\.|\+|\-|e|E]+)( +[\d|\.|\+|\-|e|E]+)$";
        private static readonly Regex mRegexVertexCoor = new Regex(cRegexPatternVertexCoor);

        private const string cPrefixNormaal = "vn ";
        /// <summary>
        /// Normals use the same three-field shape as positions; any other field count makes
        /// ParseNormaal throw.
        /// </summary>
        private const string cRegexPatternNormaal = @"^vn( +[\d|\.|\+|\-|e|E]+)( +[\d|\.|\+|\-|e|E]+)( +[\d|\.|\+|\-|e|E]+)$";
        private static readonly Regex mRegexNormaal = new Regex(cRegexPatternNormaal);

        private const string cPrefixTextuurCoor = "vt ";
        /// <summary>
        /// Exactly two values are accepted, so a 'vt u v w' line with a third component does not
        /// match and the load fails.
        /// </summary>
        private const string cRegexPatternTextuurCoor = @"^vt( +[\d|\.|\+|\-|e|E]+)( +[\d|\.|\+|\-|e|E]+)$";
        private static readonly Regex mRegexTextuurCoor = new Regex(cRegexPatternTextuurCoor);

        private const string cPrefixFace = "f ";
        /// <summary>
        /// All four face patterns accept only three or four corners. A fifth corner, or a negative
        /// relative index, matches none of them, because \d+ allows no minus sign. In this form
        /// each corner is a bare position index, as in 'f 1 2 3 4'.
        /// </summary>
        private const string cRegexPatternFaceV = @"^f( +\d+)( +\d+)( +\d+)( +\d+)?$";
        private static readonly Regex mRegexFaceV = new Regex(cRegexPatternFaceV);
        /// <summary>
        /// Corners are position/texture pairs, as in 'f 1/1 2/2 3/3'. Odd groups hold positions and
        /// even groups hold texture indices.
        /// </summary>
        private const string cRegexPatternFaceVT = @"^f(?: +(\d+)\/(\d+))(?: +(\d+)\/(\d+))(?: +(\d+)\/(\d+))(?: +(\d+)\/(\d+))?$";
        private static readonly Regex mRegexFaceVT = new Regex(cRegexPatternFaceVT);
        /// <summary>
        /// Corners are position/texture/normal triples. Groups 1, 4, 7 and 10 are positions, groups
        /// 2, 5, 8 and 11 are texture indices, and groups 3, 6, 9 and 12 are normal indices.
        /// </summary>
        private const string cRegexPatternFaceVTN = @"^f(?: +(\d+)\/(\d+)\/(\d+))(?: +(\d+)\/(\d+)\/(\d+))(?: +(\d+)\/(\d+)\/(\d+))(?: +(\d+)\/(\d+)\/(\d+))?$";
        private static readonly Regex mRegexFaceVTN = new Regex(cRegexPatternFaceVTN);
        /// <summary>
        /// Corners are position//normal with the texture slot left empty, as in 'f 1//1 2//1 3//1'.
        /// </summary>
        private const string cRegexPatternFaceVN = @"^f(?: +(\d+)\/\/(\d+))(?: +(\d+)\/\/(\d+))(?: +(\d+)\/\/(\d+))(?: +(\d+)\/\/(\d+))?$";
        private static readonly Regex mRegexFaceVN = new Regex(cRegexPatternFaceVN);

        private const string cPrefixMateriaalBieb = "mtllib ";
        /// <summary>
        /// Everything after 'mtllib' is captured. ParseMateriaalbieb then splits it on spaces,
        /// because one line may name several library files.
        /// </summary>
        private const string cRegexPatternMateriaalBieb = @"^mtllib +(.+)$";

        private const string cPrefixMateriaalNaam = "usemtl ";
        /// <summary>
        /// Only the first token after 'usemtl' becomes the material name, so text after a space is
        /// dropped.
        /// </summary>
        private const string cRegexPatternMateriaalNaam = @"^usemtl +([^ ]+)";

        /// <summary>
        /// BepaalNormaal, Normaliseer and BepaalTangent share this threshold: lengths or
        /// determinants below it count as zero.
        /// </summary>
        private const double cEpsilon = 1E-06;

        /// <summary>
        /// These fields are set once by the private constructor from the parsed Model and the
        /// compiled meshes, and are only read afterwards.
        /// </summary>
        private readonly string mModelTitel;
        private readonly System.Collections.ObjectModel.ReadOnlyCollection<string> mMateriaalNaamLijst;
        private readonly System.Collections.ObjectModel.ReadOnlyCollection<string> mMateriaalBiebLijst;
        private readonly System.Collections.ObjectModel.ReadOnlyCollection<OBJMesh> mMeshes;

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor is private, so instances come only from Load.
        /// </summary>
        private OBJReader(
                string ModelTitel, 
                System.Collections.ObjectModel.ReadOnlyCollection<string> MateriaalNaamLijst,
                System.Collections.ObjectModel.ReadOnlyCollection<string> MateriaalBiebLijst,
                System.Collections.ObjectModel.ReadOnlyCollection<OBJMesh> Meshes,
                Model Data = null)
        {
            mModelTitel = ModelTitel;
            mMateriaalNaamLijst = MateriaalNaamLijst;
            mMateriaalBiebLijst = MateriaalBiebLijst;
            mMeshes = Meshes;
        }

        #endregion

        #region Publieke methodes

        /// <summary>
        /// Laadt en verwerkt een Wavefront OBJ-bestand met standaardverwerkingsopties.
        /// </summary>
        /// <param name="Bestandsnaam">
        /// Bestandsnaam van het Wavefront OBJ-bestand.
        /// </param>
        /// <returns>
        /// OBJReader object met daarin de 3D meshes ingelezen uit het bestand.
        /// </returns>
        public static OBJReader Load(string Bestandsnaam)
        {
            // Passing null makes the TextReader overload create a default Opties instance.
            return Load(Bestandsnaam, null);
        }

        /// <summary>
        /// Laadt en verwerkt een Wavefront OBJ-bestand.
        /// </summary>
        /// <param name="Bestandsnaam">
        /// Bestandsnaam van het Wavefront OBJ-bestand.
        /// </param>
        /// <param name="VerwerkingsOpties">
        /// Lijst met verwerkingsopties die bepalen op welke manier de data uit het Wavefront OBJ-bestand gelezen worden.
        /// </param>
        /// <returns>
        /// OBJReader object met daarin de 3D meshes ingelezen uit het bestand.
        /// </returns>
        public static OBJReader Load(string Bestandsnaam, Opties VerwerkingsOpties)
        {
            try
            {
                // The file is opened read-only. Both the stream and the reader are disposed
                // whether parsing finishes or throws.
                using (FileStream fileStream = new FileStream(Bestandsnaam, FileMode.Open, FileAccess.Read))
                {
                    using (TextReader tekstLezer = new StreamReader(fileStream))
                    {
                        return Load(tekstLezer, VerwerkingsOpties);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is wrapped again, this time with the file name. For a parse error
                // the original cause sits two InnerException levels down, because the TextReader
                // overload has already wrapped it. For a file that cannot be opened, the cause is
                // one level down.
                throw new Exception($"Het Wavefront OBJ-bestand \"{Bestandsnaam}\" kon niet geladen worden.", ex);
            }
        }

        /// <summary>
        /// Laadt en verwerkt een Wavefront OBJ-bestand met standaardverwerkingsopties.
        /// </summary>
        /// <param name="TekstLezer">
        /// Referentie naar een tekstlezer die toegangt geeft tot de inhoud van het Wavefront OBJ-bestand.
        /// </param>
        /// <returns>
        /// OBJReader object met daarin de 3D meshes ingelezen uit het bestand.
        /// </returns>
        public static OBJReader Load(TextReader TekstLezer) 
        {
            return Load(TekstLezer, null);
        }

        /// <summary>
        /// Laadt en verwerkt een Wavefront OBJ-bestand.
        /// </summary>
        /// <param name="TekstLezer">
        /// Referentie naar een tekstlezer die toegangt geeft tot de inhoud van het Wavefront OBJ-bestand.
        /// </param>
        /// <param name="VerwerkingsOpties">
        /// Lijst met verwerkingsopties die bepalen op welke manier de data uit het Wavefront OBJ-bestand gelezen worden.
        /// </param>
        /// <returns>
        /// OBJReader object met daarin de 3D meshes ingelezen uit het bestand.
        /// </returns>
        public static OBJReader Load(TextReader TekstLezer, Opties VerwerkingsOpties)
        {
            try
            {
                if (VerwerkingsOpties == null)
                {
                    // Default options set InterpoleerNormalen and IsYRichtingOmhoog to true and
                    // all other options to false.
                    VerwerkingsOpties = new Opties();
                }
                // Compile runs only after the whole text is read, so face indices resolve against
                // the complete attribute lists.
                Model data = Parse(TekstLezer, VerwerkingsOpties);
                // Compile changes the Model. It appends computed normals and tangents to the
                // shared lists and fills or overwrites indices on the parsed Face objects.
                List<OBJMesh> meshes = Compile(data, VerwerkingsOpties);
                OBJReader objReader = new OBJReader(
                    data.ObjectNaam, 
                    data.MateriaalNaamLijst, 
                    data.MateriaalBiebLijst, 
                    meshes.AsReadOnly(),
                    data);

                return objReader;
            }
            catch (System.Exception ex)
            {
                // Every exception, including a FormatException from one bad line, surfaces as a
                // plain Exception with the cause as InnerException. One bad line therefore fails
                // the whole load.
                throw new Exception("Het Wavefront OBJ-bestand kon niet geladen worden.", ex);
            }
        }

        #endregion

        #region Private statische methodes

        private static Model Parse(TextReader TekstLezer, Opties VerwerkingsOpties)
        {
            if (TekstLezer == null)
            {
                throw new ArgumentNullException("Geen text-reader aangeleverd.");
            }
            Model data = new Model(VerwerkingsOpties.IsYRichtingOmhoog);
            string regel;
            // Each line is trimmed and dispatched on its prefix; lines matching no prefix, such as
            // 's' or 'l', are ignored. The prefixes include the trailing space, so 'vn ' and 'vt '
            // lines never reach the 'v ' branch.
            while ((regel = TekstLezer.ReadLine()) != null)
            {
                // Trimming lets indented lines and lines with trailing spaces pass the regexes,
                // which are anchored at both ends.
                regel = regel.Trim();
                if (string.IsNullOrWhiteSpace(regel))
                {
                    continue;
                }
                else if (regel.StartsWith(cPrefixCommentaar))
                {
                    ParseCommentaar(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixVertexCoor))
                {
                    ParseVertexCoor(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixNormaal))
                {
                    ParseNormaal(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixTextuurCoor))
                {
                    ParseTextuurCoor(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixFace))
                {
                    ParseFace(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixMateriaalBieb))
                {
                    ParseMateriaalbieb(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixMateriaalNaam))
                {
                    ParseMateriaalnaam(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixObjectNaam))
                {
                    ParseObjectnaam(regel, data);
                    continue;
                }
                else if (regel.StartsWith(cPrefixGroepNaam))
                {
                    ParseGroepnaam(regel, data);
                    continue;
                }
            }
            return data;
        }

        private static void ParseCommentaar(string Regel, Model Data)
        {
        }

        /// <summary>
        /// Each 'v' line is appended as a three-element array, so the n-th 'v' line lands at index
        /// n-1. That matches the one-based to zero-based shift in MaakIndices.
        /// </summary>
        private static void ParseVertexCoor(string Regel, Model Data)
        {
            var match = mRegexVertexCoor.Match(Regel);
            if (!match.Success)
            {
                throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
            }
            System.Text.RegularExpressions.GroupCollection groups = match.Groups;
            const int aantal = 3;
            double[] coor = new double[aantal];
            for (int i = 0; i < aantal; i++)
            {
                if (!double.TryParse(groups[i + 1].Value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out double aCoor))
                {
                    throw new FormatException($"Ongeldige coordinaat in regel \"{Regel}\".");
                }
                // The component is stored in the slot given by the axis map. With the default map
                // {1, 2, 0}, 'v 1 2 3' is stored as {3, 1, 2}.
                int index = Data.CoorSysteemTransformatie[i];
                coor[index] = aCoor;
            }
            Data.VertexCoorLijst.Add(coor);
        }

        /// <summary>
        /// A 'vn' line goes through the same axis map as positions, so normals and positions share
        /// one frame, and is then scaled to unit length. For example, 'vn 0 3 4' has length 5 and
        /// is stored, with the default map, as {0.8, 0, 0.6}.
        /// </summary>
        private static void ParseNormaal(string Regel, Model Data)
        {
            var match = mRegexNormaal.Match(Regel);
            if (!match.Success)
            {
                throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
            }
            System.Text.RegularExpressions.GroupCollection groups = match.Groups;
            const int aantal = 3;
            double[] coor = new double[aantal];
            double lengte = 0.0;
            for (int i = 0; i < aantal; i++)
            {
                if (!double.TryParse(groups[i + 1].Value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out double axCoor))
                {
                    throw new FormatException($"Ongeldige coordinaat in regel \"{Regel}\".");
                }
                int index = Data.CoorSysteemTransformatie[i];
                coor[index] = axCoor;
                // The squared length is summed from the raw values; the permutation does not
                // change the length.
                lengte += axCoor * axCoor;
            }
            lengte = Math.Sqrt(lengte);
            for (int i = 0; i < aantal; i++)
            {
                coor[i] /= lengte;
            }
            Data.NormaalLijst.Add(coor);
        }

        /// <summary>
        /// Texture coordinates get no axis map and are stored in the order read.
        /// </summary>
        private static void ParseTextuurCoor(string Regel, Model Data)
        {
            var match = mRegexTextuurCoor.Match(Regel);
            if (!match.Success)
            {
                throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
            }
            System.Text.RegularExpressions.GroupCollection groups = match.Groups;
            const int aantal = 2;
            double[] coor = new double[aantal];
            for (int i = 0; i < aantal; i++)
            {
                if (!double.TryParse(groups[i + 1].Value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out double aCoor))
                {
                    throw new FormatException($"Ongeldige coordinaat in regel \"{Regel}\".");
                }
                coor[i] = aCoor;
            }
            Data.TextuurCoorLijst.Add(coor);
        }

        /// <summary>
        /// The patterns are tried from plainest to richest. Each is anchored at both ends, so at
        /// most one can match a line, and if none matches a FormatException is thrown.
        /// </summary>
        private static void ParseFace(string Regel, Model Data)
        {
            Face face = null;

            var match = mRegexFaceV.Match(Regel);
            if (match.Success)
            {
                System.Text.RegularExpressions.GroupCollection groups = match.Groups;
                // Group 4 is empty when the line has three corners, and MaakIndices then returns
                // three indices. For example, 'f 1 2 3 4' gives {0, 1, 2, 3}.
                int[] indices = MaakIndices(
                    Regel,
                    groups[1].Value, 
                    groups[2].Value, 
                    groups[3].Value, 
                    groups[4].Value);
                face = new Face(indices);
            }
            else
            {
                match = mRegexFaceVT.Match(Regel);
                if(match.Success)
                {
                    System.Text.RegularExpressions.GroupCollection groups = match.Groups;
                    int[] indicesV = MaakIndices(
                        Regel,
                        groups[1].Value,
                        groups[3].Value,
                        groups[5].Value,
                        groups[7].Value);
                    int[] indicesT = MaakIndices(
                        Regel,
                        groups[2].Value,
                        groups[4].Value,
                        groups[6].Value,
                        groups[8].Value);
                    // The normal slot is left null, so HeeftNormaal is false for this face.
                    // Compile then computes normals unless LaatNormalenWeg is set.
                    face = new Face(indicesV, null, indicesT);
                }
                else
                {
                    match = mRegexFaceVTN.Match(Regel);
                    if (match.Success)
                    {
                        System.Text.RegularExpressions.GroupCollection groups = match.Groups;
                        int[] indicesV = MaakIndices(
                            Regel,
                            groups[1].Value,
                            groups[4].Value,
                            groups[7].Value,
                            groups[10].Value);
                        int[] indicesT = MaakIndices(
                            Regel,
                            groups[2].Value,
                            groups[5].Value,
                            groups[8].Value,
                            groups[11].Value);
                        int[] indicesN = MaakIndices(
                            Regel,
                            groups[3].Value,
                            groups[6].Value,
                            groups[9].Value,
                            groups[12].Value);
                        face = new Face(indicesV, indicesN, indicesT);
                    }
                    else
                    {
                        match = mRegexFaceVN.Match(Regel);
                        if(match.Success)
                        {
                            System.Text.RegularExpressions.GroupCollection groups = match.Groups;
                            int[] indicesV = MaakIndices(
                                Regel,
                                groups[1].Value,
                                groups[3].Value,
                                groups[5].Value,
                                groups[7].Value);
                            int[] indicesN = MaakIndices(
                                Regel,
                                groups[2].Value,
                                groups[4].Value,
                                groups[6].Value,
                                groups[8].Value);
                            face = new Face(indicesV, indicesN);
                        }
                        else
                        {
                            throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
                        }
                    }
                }
            }
            // The face joins the material group that is currently active. AddFace throws if this
            // face differs from earlier faces in that group in having normals or texture indices.
            Data.AddFace(face);
        }

        private static void ParseObjectnaam(string Regel, Model Data)
        {
            var match = Regex.Match(Regel, cRegexPatternObjectNaam);
            if (!match.Success)
            {
                throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
            }
            string naam = match.Groups[1].Value;
            // SetObjectnaam keeps only the first name, so later 'o' lines have no effect on
            // ModelTitel.
            Data.SetObjectnaam(naam);
        }

        private static void ParseGroepnaam(string Regel, Model Data)
        {
        }

        private static void ParseMateriaalbieb(string Regel, Model Data)
        {
            var match = Regex.Match(Regel, cRegexPatternMateriaalBieb);
            if (!match.Success)
            {
                throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
            }
            // Each token separated by spaces becomes one library name, so 'mtllib a.mtl b.mtl'
            // adds two. Names repeated across lines are dropped by AddMateriaalbieb.
            var matches = Regex.Matches(match.Groups[1].Value, @"([^ ]+)");
            foreach (Match aMatch in matches)
            {
                string naam = aMatch.Groups[1].Value;
                Data.AddMateriaalbieb(naam);
            }
        }

        private static void ParseMateriaalnaam(string Regel, Model Data)
        {
            var match = Regex.Match(Regel, cRegexPatternMateriaalNaam);
            if (!match.Success)
            {
                throw new FormatException($"Ongeldige definitie in regel \"{Regel}\".");
            }
            string naam = match.Groups[1].Value;
            // The named group becomes current for the faces that follow. Reusing a name appends to
            // the existing group instead of starting a new one.
            Data.ActiveerFaces(naam);
        }

        private static List<OBJMesh> Compile(Model Data, Opties Opts)
        {
            if (Data == null)
            {
                throw new ArgumentNullException("Geen data aangeleverd.");
            }
            List<OBJMesh> meshes = new List<OBJMesh>();
            // One mesh is built for each material group in the Model. This includes the default
            // group for faces read before any 'usemtl', and groups named by 'usemtl' that never
            // received a face.
            foreach (string materiaalNaam in Data.MateriaalNaamLijst)
            {
                MateriaalFaces matFcs = Data.GetFaces(materiaalNaam);
                var mesh = Compile(matFcs, Data, Opts);
                meshes.Add(mesh);
            }
            return meshes;
        }

        private static OBJMesh Compile(MateriaalFaces MatFcs, Model Data, Opties Opts)
        {
            // A new list is needed because quads are replaced inside it further down. The Face
            // objects themselves are shared with the Model, so index changes made here stay on
            // them.
            List<Face> faces = new List<Face>(MatFcs.GetFaces());

            // Normals are computed when the group has none or VervangNormalen is set, unless
            // LaatNormalenWeg drops them. With file normals and default options nothing is
            // computed, and normalenUitBestand is true.
            bool berekenNormalen = (!MatFcs.HebbenNormaal || Opts.VervangNormalen) && (!Opts.LaatNormalenWeg);
            // Tangents need both texture coordinates and normals, so either exclusion option
            // switches them off.
            bool berekenTangent = Opts.BerekenTangenten && MatFcs.HebbenTextuurCoor && (!Opts.LaatNormalenWeg) && (!Opts.LaatTextureringWeg);
            bool gebruikNormalen = !Opts.LaatNormalenWeg;
            bool normalenUitBestand = gebruikNormalen && MatFcs.HebbenNormaal && (!Opts.VervangNormalen);
            bool berekendeNormalen = gebruikNormalen && berekenNormalen;
            bool interpoleerNormalen = berekendeNormalen && Opts.InterpoleerNormalen;

            // LaatNormalenWeg also disables texture coordinates here, so such a mesh carries
            // positions only.
            bool gebruikTextuur = MatFcs.HebbenTextuurCoor && (!Opts.LaatNormalenWeg) && (!Opts.LaatTextureringWeg);
            bool gebruikTangent = berekenTangent;

            if (berekenNormalen)
            {
                if (!Opts.InterpoleerNormalen)
                {
                    // Geen normalen-interpolatie; normalen berekenen per vlak en toekennen aan de face.
                    for (int i = 0; i < faces.Count; i++)
                    {
                        Face face = faces[i];
                        int[] vcIndices = face.VertexCoorIndices;
                        double[] vc0 = Data.VertexCoorLijst[vcIndices[0]];
                        double[] vc1 = Data.VertexCoorLijst[vcIndices[1]];
                        double[] vc2 = Data.VertexCoorLijst[vcIndices[2]];
                        // For a quad, the face normal comes from corners 0, 1 and 2. All corners
                        // share this one appended normal, and both triangles keep it after
                        // splitting. Collinear corners make BepaalNormaal throw, which aborts the
                        // whole load.
                        double[] normaal = BepaalNormaal(vc0, vc1, vc2);
                        Data.NormaalLijst.Add(normaal);
                        int nIndex = Data.NormaalLijst.Count - 1;
                        // When the file supplied normals and VervangNormalen is set, the existing
                        // array is reused and overwritten. The file normals remain in
                        // NormaalLijst, but these corners no longer point to them.
                        if (face.NormaalIndices == null)
                        {
                            face.NormaalIndices = new int[face.VeelhoekZijdetal];
                        }
                        for (int j = 0; j < face.NormaalIndices.Length; j++)
                        {
                            face.NormaalIndices[j] = nIndex;
                        }
                    }
                }
                else
                {
                    // Normalen-interpolatie; vlaknormalen per vertex optellen en daarna normaliseren.
                    Dictionary<int, int> dict = new Dictionary<int, int>();
                    // dict maps a position index to the normal being summed for it, within this
                    // material group only, so a position shared with another material gets a
                    // separate normal there. Unit face normals are added without weights. A corner
                    // on faces with normals (0,0,1) and (1,0,0) ends as (0.707, 0, 0.707).
                    for (int i = 0; i < faces.Count; i++)
                    {
                        Face face = faces[i];
                        int[] vcIndices = face.VertexCoorIndices;
                        double[] vc0 = Data.VertexCoorLijst[vcIndices[0]];
                        double[] vc1 = Data.VertexCoorLijst[vcIndices[1]];
                        double[] vc2 = Data.VertexCoorLijst[vcIndices[2]];
                        double[] normaal = BepaalNormaal(vc0, vc1, vc2);
                        if (face.NormaalIndices == null)
                        {
                            face.NormaalIndices = new int[face.VeelhoekZijdetal];
                        }
                        for (int j = 0; j < face.VeelhoekZijdetal; j++)
                        {
                            int index = vcIndices[j];
                            if (!dict.TryGetValue(index, out int nIndex))
                            {
                                // A copy of the face normal is stored for each new vertex, so
                                // later additions change only that vertex's own normal.
                                Data.NormaalLijst.Add((double[])normaal.Clone());
                                nIndex = Data.NormaalLijst.Count - 1;
                                dict.Add(index, nIndex);
                            }
                            else
                            {
                                // The sum is written into the stored array in place, so every
                                // earlier corner of this position, which already points to it,
                                // sees the update.
                                double[] bestaandeNormaal = Data.NormaalLijst[nIndex];
                                bestaandeNormaal[0] += normaal[0];
                                bestaandeNormaal[1] += normaal[1];
                                bestaandeNormaal[2] += normaal[2];
                            }
                            face.NormaalIndices[j] = nIndex;
                        }
                    }
                    // Normalising waits until every face has been summed. A sum near zero, such as
                    // from two faces with opposite normals on the same positions, makes
                    // Normaliseer throw.
                    foreach (var nIndex in dict.Values)
                    {
                        double[] normaal = Data.NormaalLijst[nIndex];
                        Normaliseer(normaal);
                    }
                    dict = null;
                }
            }

            // Bepaal tangent.
            if (berekenTangent)
            {
                for (int i = 0; i < faces.Count; i++)
                {
                    // Every face has NormaalIndices here, either read from the file or filled
                    // above, because berekenTangent excludes LaatNormalenWeg. TextuurCoorIndices
                    // is set too, since all faces in the group agree on having texture
                    // coordinates.
                    Face face = faces[i];
                    int[] vcIndices = face.VertexCoorIndices;
                    double[] vc0 = Data.VertexCoorLijst[vcIndices[0]];
                    double[] vc1 = Data.VertexCoorLijst[vcIndices[1]];
                    double[] vc2 = Data.VertexCoorLijst[vcIndices[2]];
                    int[] tcIndices = face.TextuurCoorIndices;
                    double[] tc0 = Data.TextuurCoorLijst[tcIndices[0]];
                    double[] tc1 = Data.TextuurCoorLijst[tcIndices[1]];
                    double[] tc2 = Data.TextuurCoorLijst[tcIndices[2]];
                    // The raw tangent comes from corners 0, 1 and 2, quads included.
                    double[] tangent = BepaalTangent(vc0, vc1, vc2, tc0, tc1, tc2);
                    face.TangentIndices = new int[face.VeelhoekZijdetal];
                    int[] nIndices = face.NormaalIndices;
                    // When all corners point to one normal, as with flat shading, one
                    // orthogonalised tangent serves the whole face. Otherwise each corner gets its
                    // own tangent, orthogonalised against that corner's normal and appended
                    // separately even when the values are equal.
                    bool homogener = true;
                    int nIndex = nIndices[0];
                    for (int j = 1; j < nIndices.Length; j++)
                    {
                        if (nIndices[j] != nIndex)
                        {
                            homogener = false;
                            break;
                        }
                    }
                    if (homogener)
                    {
                        double[] normaal = Data.NormaalLijst[nIndex];
                        tangent = OrthogonaliseerTangent(tangent, normaal);
                        Data.TangentLijst.Add(tangent);
                        nIndex = Data.TangentLijst.Count - 1;
                        for (int j = 0; j < face.TangentIndices.Length; j++)
                        {
                            face.TangentIndices[j] = nIndex;
                        }
                    }
                    else
                    {
                        for (int j = 0; j < face.VeelhoekZijdetal; j++)
                        {
                            double[] normaal = Data.NormaalLijst[nIndices[j]];
                            // OrthogonaliseerTangent returns a new array and leaves tangent
                            // unchanged, so the same raw tangent can be reused for each corner.
                            double[] tangetyp = OrthogonaliseerTangent(tangent, normaal);
                            Data.TangentLijst.Add(tangetyp);
                            nIndex = Data.TangentLijst.Count - 1;
                            face.TangentIndices[j] = nIndex;
                        }
                    }
                }
            }

            // Splits quads.
            for (int i = faces.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so that replacing the quad at i with two triangles
                // leaves the positions of faces not yet visited unchanged. Splitting comes after
                // the normal and tangent steps so that both triangles inherit the quad's indices
                // for each corner. Afterwards every face has exactly three corners, which the
                // vertex loop relies on.
                Face face = faces[i];
                if (face.IsQuad)
                {
                    faces.RemoveAt(i);
                    Face[] faces2 = face.SplitsQuad();
                    faces.InsertRange(i, faces2);
                }
            }

            // Bepaal vertices, gerelateerd aan faces.
            List<Vertex> verticesLijst = new List<Vertex>();
            List<int> indicesLijst = new List<int>();
            // Corners with the same position, normal, texture and tangent indices become one
            // vertex. The key joins the four indices, with -1 for an attribute not used. For
            // example, position 4 with normal 2 and no texture gives '4&2&-1&-1', which every
            // corner with that combination reuses.
            Dictionary<string, int> vertDict = new Dictionary<string, int>();
            for (int i = 0; i < faces.Count; i++)
            {
                Face face = faces[i];
                // Each triangle adds three entries to indicesLijst in corner order, so the winding
                // read from the file is kept.
                for (int j = 0; j < 3; j++)
                {
                    int vcIndex = face.VertexCoorIndices[j];
                    int nIndex = gebruikNormalen ? face.NormaalIndices[j] : -1;
                    int tcIndex = gebruikTextuur ? face.TextuurCoorIndices[j] : -1;
                    int tangentIndex = gebruikTangent ? face.TangentIndices[j] : -1;
                    string key = $"{vcIndex}&{nIndex}&{tcIndex}&{tangentIndex}";
                    if (!vertDict.TryGetValue(key, out int index))
                    {
                        Vertex vertex = new Vertex();
                        double[] vc = Data.VertexCoorLijst[vcIndex];
                        // The vertex refers to the Model's arrays instead of copying them; the
                        // values are copied only into vertexArr.
                        vertex.VertexCoor = vc;
                        if (nIndex != -1)
                        {
                            double[] n = Data.NormaalLijst[nIndex];
                            vertex.Normaal = n;
                        }
                        if (tcIndex != -1)
                        {
                            double[] tc = Data.TextuurCoorLijst[tcIndex];
                            vertex.TextuurCoor = tc;
                        }
                        if (tangentIndex != -1)
                        {
                            double[] tangent = Data.TangentLijst[tangentIndex];
                            vertex.Tangent = tangent;
                        }
                        verticesLijst.Add(vertex);
                        index = verticesLijst.Count - 1;
                        vertDict.Add(key, index);
                    }
                    indicesLijst.Add(index);
                }
            }
            vertDict = null;

            // Offsets give positions within one interleaved vertex, and -1 marks an absent
            // attribute. With normals, texture and tangents the layout is position 0-2, normal
            // 3-5, texture 6-7 and tangent 8-10, a stride of 11. With LaatNormalenWeg only the
            // position remains, a stride of 3.
            int tcOffset = -1, nOffset = -1, tangentOffset = -1;
            const int vcOffset = 0;
            int elementAantal = 3;
            if (gebruikNormalen)
            {
                nOffset = elementAantal;
                elementAantal += 3;
            }
            if (gebruikTextuur)
            {
                tcOffset = elementAantal;
                elementAantal += 2;
            }
            if (gebruikTangent)
            {
                tangentOffset = elementAantal;
                elementAantal += 3;
            }

            // Definieer benodigde array.
            double[] vertexArr = new double[verticesLijst.Count * elementAantal];
            for (int i = 0; i < verticesLijst.Count; i++)
            {
                // Vertex i starts at i times the stride. With a stride of 8 (position, normal and
                // texture), vertex 2 starts at element 16.
                int index = i * elementAantal;
                Vertex vertex = verticesLijst[i];
                System.Array.Copy(vertex.VertexCoor, 0, vertexArr, index, 3);
                if (gebruikNormalen)
                {
                    System.Array.Copy(vertex.Normaal, 0, vertexArr, index + nOffset, 3);
                }
                if (gebruikTextuur)
                {
                    System.Array.Copy(vertex.TextuurCoor, 0, vertexArr, index + tcOffset, 2);
                }
                if (gebruikTangent)
                {
                    System.Array.Copy(vertex.Tangent, 0, vertexArr, index + tangentOffset, 3);
                }
            }

            int[] indexArr = indicesLijst.ToArray();

            // The bounding box covers only the vertices this material's faces use, in the
            // axis-mapped frame. It is stored as xMin, xMax, yMin, yMax, zMin, zMax. A group
            // without faces keeps double.MaxValue as its minimums and double.MinValue as its
            // maximums.
            double xMin = double.MaxValue;
            double yMin = double.MaxValue;
            double zMin = double.MaxValue;
            double xMax = double.MinValue;
            double yMax = double.MinValue;
            double zMax = double.MinValue;
            for (int i = 0; i < verticesLijst.Count; i++)
            {
                Vertex vert = verticesLijst[i];
                double x = vert.VertexCoor[0];
                double y = vert.VertexCoor[1];
                double z = vert.VertexCoor[2];
                xMin = Math.Min(xMin, x);
                xMax = Math.Max(xMax, x);
                yMin = Math.Min(yMin, y);
                yMax = Math.Max(yMax, y);
                zMin = Math.Min(zMin, z);
                zMax = Math.Max(zMax, z);
            }
            double[] omsluitendeRuimte = new double[] { xMin, xMax, yMin, yMax, zMin, zMax };

            // normalenUitBestand and berekendeNormalen cannot both be true, and whenever normals
            // are used exactly one of them is. interpoleerNormalen can be true only together with
            // berekendeNormalen.
            OBJMesh mesh = new OBJMesh(vertexArr, indexArr, elementAantal, vcOffset, nOffset, tcOffset, tangentOffset, omsluitendeRuimte, MatFcs.MateriaalNaam, normalenUitBestand, berekendeNormalen, interpoleerNormalen);
            return mesh;
        }
        /// <summary>
        /// Three or four one-based OBJ indices are parsed and returned zero-based: '1', '2', '3'
        /// and an empty fourth give {0, 1, 2}. Whitespace around a value is allowed because the
        /// plain-face pattern captures each index with its leading spaces. Indices are not compared
        /// with list sizes here; they are first used as list indices in Compile.
        /// </summary>
        private static int[] MaakIndices(string Regel, string TekstIndex0, string TekstIndex1, string TekstIndex2, string TekstIndex3 = null)
        {
            const NumberStyles opmaak = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
            int index0, index1, index2;
            int index3 = -1;
            // An empty or missing fourth value means a triangle, and index3 is then left out of
            // the result.
            bool index3Aanwezig = !string.IsNullOrWhiteSpace(TekstIndex3);
            if (!int.TryParse(TekstIndex0, opmaak, NumberFormatInfo.InvariantInfo, out index0) ||
                !int.TryParse(TekstIndex1, opmaak, NumberFormatInfo.InvariantInfo, out index1) ||
                !int.TryParse(TekstIndex2, opmaak, NumberFormatInfo.InvariantInfo, out index2) ||
                (index3Aanwezig && !int.TryParse(TekstIndex3, opmaak, NumberFormatInfo.InvariantInfo, out index3)))
            {
                throw new FormatException($"Ongeldige index in regel \"{Regel}\".");
            }
            index0--;
            index1--;
            index2--;
            index3--;
            if (!index3Aanwezig)
            {
                return new int[] { index0, index1, index2 };
            }
            else
            {
                return new int[] { index0, index1, index2, index3 };
            }
        }

        /// <summary>
        /// The unit normal is the cross product (v1 - v0) x (v2 - v0), so corners that run
        /// counter-clockwise as seen from the viewer give a normal pointing toward the viewer. For
        /// example, (0,0,0), (1,0,0) and (0,1,0) give (0,0,1).
        /// </summary>
        private static double[] BepaalNormaal(double[] VertexCoor0, double[] VertexCoor1, double[] VertexCoor2)
        {
            double x0 = VertexCoor1[0] - VertexCoor0[0];
            double y0 = VertexCoor1[1] - VertexCoor0[1];
            double z0 = VertexCoor1[2] - VertexCoor0[2];
            double x1 = VertexCoor2[0] - VertexCoor0[0];
            double y1 = VertexCoor2[1] - VertexCoor0[1];
            double z1 = VertexCoor2[2] - VertexCoor0[2];
            double x = y0 * z1 - z0 * y1;
            double y = z0 * x1 - x0 * z1;
            double z = x0 * y1 - y0 * x1;
            double norm = Math.Sqrt(x * x + y * y + z * z);
            // Collinear or coincident corners fall under the threshold, and so do very small
            // triangles. Two perpendicular edges of length 0.0005 give a cross product of length
            // 2.5E-07, which also throws.
            if (norm < cEpsilon)
            {
                throw new Exception("Lengte van uitproduct is nagenoeg nul; aangeleverde vertices liggen op een lijn.");
            }
            x /= norm;
            y /= norm;
            z /= norm;
            return new double[] { x, y, z };
        }

        /// <summary>
        /// The vector is scaled to unit length in place. Compile depends on this to finish the
        /// summed normals, which the faces already point to.
        /// </summary>
        private static void Normaliseer(double[] Vector)
        {
            double norm = Math.Sqrt(Vector[0] * Vector[0] + Vector[1] * Vector[1] + Vector[2] * Vector[2]);
            if (norm < cEpsilon)
            {
                throw new Exception("Lengte van vector is nagenoeg nul; aangeleverde vector is een nulvector.");
            }
            Vector[0] /= norm;
            Vector[1] /= norm;
            Vector[2] /= norm;
        }

        /// <summary>
        /// The tangent is the direction in which the first texture coordinate grows across the
        /// triangle, found by solving each edge as dU times T plus dV times B. For example,
        /// positions (0,0,0), (1,0,0) and (0,1,0) with texture coordinates (0,0), (1,0) and (0,1)
        /// give r = 1 and tangent (1,0,0).
        /// </summary>
        private static double[] BepaalTangent(
                double[] VertexCoor0, double[] VertexCoor1, double[] VertexCoor2,
                double[] TextuurCoor0, double[] TextuurCoor1, double[] TextuurCoor2)
        {
            double x0 = VertexCoor1[0] - VertexCoor0[0];
            double y0 = VertexCoor1[1] - VertexCoor0[1];
            double z0 = VertexCoor1[2] - VertexCoor0[2];
            double x1 = VertexCoor2[0] - VertexCoor0[0];
            double y1 = VertexCoor2[1] - VertexCoor0[1];
            double z1 = VertexCoor2[2] - VertexCoor0[2];
            double dT1X = TextuurCoor1[0] - TextuurCoor0[0];
            double dT1Y = TextuurCoor1[1] - TextuurCoor0[1];
            double dT2X = TextuurCoor2[0] - TextuurCoor0[0];
            double dT2Y = TextuurCoor2[1] - TextuurCoor0[1];
            double r = dT1X * dT2Y - dT2X * dT1Y;
            double x, y, z;
            // A near-zero determinant means the texture coordinates are collinear or repeated, and
            // the fixed direction (1,0,0) is used instead. If the normal also lies along x, the
            // orthogonalisation that follows then throws.
            if (Math.Abs(r) < cEpsilon)
            {
                x = 1.0;
                y = 0.0;
                z = 0.0;
            }
            else
            {
                r = 1.0 / r;
                x = (x0 * dT2Y - x1 * dT1Y) * r;
                y = (y0 * dT2Y - y1 * dT1Y) * r;
                z = (z0 * dT2Y - z1 * dT1Y) * r;
                double norm = Math.Sqrt(x * x + y * y + z * z);
                x /= norm;
                y /= norm;
                z /= norm;
            }
            return new double[] { x, y, z };
        }

        /// <summary>
        /// The normal's component is removed from the tangent and the result is renormalised, which
        /// assumes a unit normal. For example, tangent (1,1,0) with normal (0,1,0) gives a dot
        /// product of 1 and the result (1,0,0). A tangent parallel to the normal leaves a zero
        /// vector, and Normaliseer throws.
        /// </summary>
        private static double[] OrthogonaliseerTangent(double[] Tangent, double[] Normaal)
        {
            double dotProd = Normaal[0] * Tangent[0] + Normaal[1] * Tangent[1] + Normaal[2] * Tangent[2];
            double[] tangenNieuw = new double[] { Tangent[0] - Normaal[0] * dotProd, Tangent[1] - Normaal[1] * dotProd, Tangent[2] - Normaal[2] * dotProd };
            Normaliseer(tangenNieuw);
            return tangenNieuw;
        }

        #endregion

        #region Private helper classes

        /// <summary>
        /// Model holds everything Parse reads: attribute pools addressed by zero-based file index,
        /// faces grouped by material, library names and the object name. NormaalLijst and
        /// TangentLijst also grow during Compile. Computed entries go after the normals from the
        /// file, so file indices stay valid.
        /// </summary>
        private class Model
        {
            public readonly List<double[]> VertexCoorLijst = new List<double[]>();
            public readonly List<double[]> NormaalLijst = new List<double[]>();
            public readonly List<double[]> TextuurCoorLijst = new List<double[]>();
            public readonly List<double[]> TangentLijst = new List<double[]>();

            public System.Collections.ObjectModel.ReadOnlyCollection<string> MateriaalBiebLijst => mMateriaalBiebLijst.AsReadOnly();
            public System.Collections.ObjectModel.ReadOnlyCollection<string> MateriaalNaamLijst
            {
                get
                {
                    // Each call copies the dictionary keys, so the returned list does not change
                    // when groups are added later.
                    List<string> lijst = new List<string>(mMateriaalFacesDict.Keys);
                    return lijst.AsReadOnly();
                }
            }
            public string ObjectNaam => mObjectNaam;

            private readonly Dictionary<string, MateriaalFaces> mMateriaalFacesDict = new Dictionary<string, MateriaalFaces>();
            private readonly List<string> mMateriaalBiebLijst = new List<string>();
            /// <summary>
            /// This is the group that receives new faces. It stays null until the first 'usemtl'
            /// line or the first face.
            /// </summary>
            private MateriaalFaces mActieveFaces;
            private string mObjectNaam;

            /// <summary>
            /// Entry i gives the array slot where the i-th component read from the file is stored.
            /// </summary>
            public readonly int[] CoorSysteemTransformatie = new int[] { 1, 2, 0 };     // Conversie X/Y/Z -> Y/Z/X

            public Model(bool IsYRichtingOmhoog = true)
            {
                if (!IsYRichtingOmhoog) // richting van Y komt overeen met de richting van Z in OpenGL coordinatensysteem
                {
                    CoorSysteemTransformatie = new int[] { 0, 1, 2 };   // Geen conversie van X/Y/Z
                }
            }

            public void ActiveerFaces(string MateriaalNaam)
            {
                if (!mMateriaalFacesDict.TryGetValue(MateriaalNaam, out MateriaalFaces fcs))
                {
                    fcs = new MateriaalFaces(MateriaalNaam);
                    mMateriaalFacesDict.Add(MateriaalNaam, fcs);
                }
                mActieveFaces = fcs;
            }
            /// <summary>
            /// Returns null for a name that has no group.
            /// </summary>
            public MateriaalFaces GetFaces(string MateriaalNaam)
            {
                mMateriaalFacesDict.TryGetValue(MateriaalNaam, out MateriaalFaces fcs);
                return fcs;
            }
            public System.Collections.ObjectModel.ReadOnlyCollection<MateriaalFaces> GetFaces()
            {
                List<MateriaalFaces> lijst = new List<MateriaalFaces>(mMateriaalFacesDict.Values);
                return lijst.AsReadOnly();
            }
            public void AddFace(Face Fc)
            {
                if (mActieveFaces == null)
                {
                    // Faces read before any 'usemtl' go into a group under DefaultMateriaalNaam,
                    // which then becomes a material and a mesh of its own.
                    ActiveerFaces(MateriaalFaces.DefaultMateriaalNaam);
                }
                // Quads are stored unsplit because Compile needs all four corners when it computes
                // normals and tangents.
                mActieveFaces.AddFace(Fc, false);
            }
            public void AddMateriaalbieb(string MateriaalBiebBestandsnaam)
            {
                // The linear duplicate check keeps the first occurrence and the order in which the
                // names were declared.
                if (!mMateriaalBiebLijst.Contains(MateriaalBiebBestandsnaam))
                {
                    mMateriaalBiebLijst.Add(MateriaalBiebBestandsnaam);
                }
            }
            public void SetObjectnaam(string ObjectNaam)
            {
                if (mObjectNaam == null)
                {
                    mObjectNaam = ObjectNaam;
                }
            }
        }

        /// <summary>
        /// MateriaalFaces holds the faces of one material plus two flags set by the first face.
        /// Every later face must agree with those flags, so Compile can treat the whole group
        /// alike. For example, 'f 1/1/1 2/2/1 3/3/1' followed by 'f 4 5 6' in the same group throws
        /// on the normal check.
        /// </summary>
        private class MateriaalFaces
        {
            public static readonly string DefaultMateriaalNaam = string.Empty;
            
            public readonly string MateriaalNaam;
            private bool mHebbenNormaal;
            private bool mHebbenTextuurCoor;

            public bool HebbenNormaal => mHebbenNormaal;
            public bool HebbenTextuurCoor => mHebbenTextuurCoor;

            private readonly List<Face> mFaces = new List<Face>();

            public MateriaalFaces(string MateriaalNaam)
            {
                this.MateriaalNaam = MateriaalNaam;
            }

            public void AddFace(Face Fc, bool SplitsQuad = false)
            {
                if(mFaces.Count == 0)
                {
                    mHebbenNormaal = Fc.HeeftNormaal;
                    mHebbenTextuurCoor = Fc.HeeftTextuurCoor;
                }
                else
                {
                    if(mHebbenNormaal != Fc.HeeftNormaal)
                    {
                        throw new Exception($"Het voorkomen van normalen in de faces van materiaal \"{MateriaalNaam}\" is inconsistent.");
                    }
                    if(mHebbenTextuurCoor != Fc.HeeftTextuurCoor)
                    {
                        throw new Exception($"Het voorkomen van textuurcoordinaten in de faces van materiaal \"{MateriaalNaam}\" is inconsistent.");
                    }
                }
                // With SplitsQuad set, a quad is stored as its two triangles; Model.AddFace passes
                // false.
                if (Fc.IsQuad && SplitsQuad)
                {
                    mFaces.AddRange(Fc.SplitsQuad());
                }
                else
                {
                    mFaces.Add(Fc);
                }
            }
            public System.Collections.ObjectModel.ReadOnlyCollection<Face> GetFaces()
            {
                return mFaces.AsReadOnly();
            }
        }

        /// <summary>
        /// Face holds a triangle's or quad's corner indices into the Model's pools, and every index
        /// array that is present has one entry for each corner. NormaalIndices and TangentIndices
        /// stay writable because Compile fills or replaces them after parsing.
        /// </summary>
        private class Face
        {
            public readonly int[] VertexCoorIndices;
            public int[] NormaalIndices;
            public readonly int[] TextuurCoorIndices;
            public int[] TangentIndices;

            public bool HeeftNormaal => (NormaalIndices != null);
            public bool HeeftTextuurCoor => (TextuurCoorIndices != null);
            public bool HeeftTangent => (TangentIndices != null);
            public bool IsDriehoek => (VertexCoorIndices.Length == 3);
            public bool IsQuad => (VertexCoorIndices.Length == 4);
            public int VeelhoekZijdetal => VertexCoorIndices.Length;

            /// <summary>
            /// This constructor allocates zeroed arrays for SplitsQuad to fill; TangentIndices is
            /// not allocated here.
            /// </summary>
            public Face(int VeelhoekZijdetal, bool HeeftNormaal, bool HeeftTextuurCoor)
            {
                if (VeelhoekZijdetal != 3 && VeelhoekZijdetal != 4)
                {
                    throw new ArgumentException("Veelhoek met ongeldig aantal hoeken aangeleverd: " + VeelhoekZijdetal.ToString() + "; terwijl verwacht: 3 of 4");
                }
                VertexCoorIndices = new int[VeelhoekZijdetal];
                if (HeeftNormaal)
                {
                    NormaalIndices = new int[VeelhoekZijdetal];
                }
                if (HeeftTextuurCoor)
                {
                    TextuurCoorIndices = new int[VeelhoekZijdetal];
                }
            }

            public Face(int[] VertexCoorIndices)
            {
                if (VertexCoorIndices.Length != 3 && VertexCoorIndices.Length != 4)
                {
                    throw new ArgumentException("Veelhoek met ongeldig aantal hoeken aangeleverd: " + VertexCoorIndices.Length.ToString() + "; terwijl verwacht: 3 of 4.");
                }
                this.VertexCoorIndices = VertexCoorIndices;
            }

            /// <summary>
            /// This constructor chains to the position-only constructor, which checks for three or
            /// four corners, and then requires the normal array to be the same length.
            /// </summary>
            public Face(int[] VertexCoorIndices, int[] NormaalIndices = null)
                : this(VertexCoorIndices)
            {
                if (NormaalIndices != null)
                {
                    if (this.VertexCoorIndices.Length != NormaalIndices.Length)
                    {
                        throw new ArgumentException("Data met verschillende veelhoekzijdetallen aangeleverd.");
                    }
                    this.NormaalIndices = NormaalIndices;
                }
            }

            public Face(int[] VertexCoorIndices, int[] NormaalIndices = null, int[] TextuurCoorIndices = null)
                : this(VertexCoorIndices, NormaalIndices)
            {
                if (TextuurCoorIndices != null)
                {
                    if (this.VertexCoorIndices.Length != TextuurCoorIndices.Length)
                    {
                        throw new ArgumentException("Data met verschillende veelhoekzijdetallen aangeleverd.");
                    }
                    this.TextuurCoorIndices = TextuurCoorIndices;
                }
            }

            /// <summary>
            /// Splits along the diagonal 1-3, into triangles 0-1-3 and 1-2-3. The winding order of
            /// the quad is kept. Normal, texture and tangent indices are copied. Returns
            /// null for a triangle.
            /// </summary>
            public Face[] SplitsQuad()
            {
                if (IsQuad)
                {
                    Face face1 = new Face(3, HeeftNormaal, HeeftTextuurCoor);
                    Face face2 = new Face(3, HeeftNormaal, HeeftTextuurCoor);
                    face1.VertexCoorIndices[0] = VertexCoorIndices[0];
                    face1.VertexCoorIndices[1] = VertexCoorIndices[1];
                    face1.VertexCoorIndices[2] = VertexCoorIndices[3];
                    face2.VertexCoorIndices[0] = VertexCoorIndices[1];
                    face2.VertexCoorIndices[1] = VertexCoorIndices[2];
                    face2.VertexCoorIndices[2] = VertexCoorIndices[3];
                    if (HeeftNormaal)
                    {
                        face1.NormaalIndices[0] = NormaalIndices[0];
                        face1.NormaalIndices[1] = NormaalIndices[1];
                        face1.NormaalIndices[2] = NormaalIndices[3];
                        face2.NormaalIndices[0] = NormaalIndices[1];
                        face2.NormaalIndices[1] = NormaalIndices[2];
                        face2.NormaalIndices[2] = NormaalIndices[3];
                    }
                    if (HeeftTextuurCoor)
                    {
                        face1.TextuurCoorIndices[0] = TextuurCoorIndices[0];
                        face1.TextuurCoorIndices[1] = TextuurCoorIndices[1];
                        face1.TextuurCoorIndices[2] = TextuurCoorIndices[3];
                        face2.TextuurCoorIndices[0] = TextuurCoorIndices[1];
                        face2.TextuurCoorIndices[1] = TextuurCoorIndices[2];
                        face2.TextuurCoorIndices[2] = TextuurCoorIndices[3];
                    }
                    // The tangent arrays are created here because the constructor used above does
                    // not allocate them.
                    if (HeeftTangent)
                    {
                        face1.TangentIndices = new int[] { TangentIndices[0], TangentIndices[1], TangentIndices[3] };
                        face2.TangentIndices = new int[] { TangentIndices[1], TangentIndices[2], TangentIndices[3] };
                    }
                    return new Face[] { face1, face2 };
                }
                else
                    return null;    
            }
        }

        /// <summary>
        /// Vertex is one output vertex during Compile. A field stays null for any attribute the
        /// mesh does not use.
        /// </summary>
        private class Vertex
        {
            public double[] VertexCoor;
            public double[] Normaal;
            public double[] TextuurCoor;
            public double[] Tangent;
        }

        #endregion

        /// <summary>
        /// Geeft de mesh terug die hoort bij het opgegeven materiaal.
        /// </summary>
        /// <param name="MateriaalNaam">Materiaalnaam zoals in het model gedefinieerd.</param>
        /// <returns>
        /// Mesh bij het materiaal.
        /// </returns>
        public OBJMesh GetMesh(string MateriaalNaam)
        {
            // The meshes are searched in order and the first one whose material name is equal is
            // returned. FirstOrDefault gives the default value when none matches.
            return mMeshes.FirstOrDefault(msh => msh.MateriaalNaam == MateriaalNaam);
        }

        /// <summary>
        /// Opties die bepalen op welke manier de data uit het Wavefront OBJ-bestand gelezen worden.
        /// </summary>
        public class Opties
        {
            /// <summary>
            /// Returns or sets a boolean indicating whether normals should be ignored.
            /// </summary>
            public bool LaatNormalenWeg
            {
                // In Compile, this option also drops texture coordinates and tangents, not only
                // normals.
                get => mLaatNormalenWeg;
                set => mLaatNormalenWeg = value;
            }
            /// <summary>
            /// Returns or sets a boolean indicating whether texture coordinates should be ignored.
            /// </summary>
            public bool LaatTextureringWeg
            {
                get => mLaatTextureringWeg;
                set => mLaatTextureringWeg = value;
            }
            /// <summary>
            /// De normaal van een vertex wordt per vertex geinterpoleerd uit de normalen van de faces/vlakken waarvan deze vertex deel uitmaakt en niet per vlak bepaald.
            /// </summary>
            public bool InterpoleerNormalen
            {
                // This option applies only when normals are computed, not to normals taken from
                // the file.
                get => mInterpoleerNormalen;
                set => mInterpoleerNormalen = value;
            }
            /// <summary>
            /// De normalen uit het bestand worden vervangen door normalen die berekend worden uit de vertexcoordinaten van de vlakken.
            /// </summary>
            public bool VervangNormalen
            {
                // This option matters only for groups whose faces carry normals. Groups without
                // normals always get computed normals unless LaatNormalenWeg is set.
                get => mVervangNormalen;
                set => mVervangNormalen = value;
            }
            /// <summary>
            /// Tangenten (raaklijnen aan de textuur) worden berekend uit de vertex- en textuurcoordinaten van de vlakken.
            /// </summary>
            public bool BerekenTangenten
            {
                // Tangents are computed only for groups with texture coordinates, and only when
                // neither exclusion option is set.
                get => mBerekenTangenten;
                set => mBerekenTangenten = value;
            }
            /// <summary>
            /// Geeft aan of de richting van de Y-coordinaten uit het Wavefront-bestand overeenkomt met de y-as in OpenGL (True) of met de z-as (False).
            /// </summary>
            public bool IsYRichtingOmhoog
            {
                // When true, Model uses the axis map {1, 2, 0} for positions and normals; when
                // false, components keep the order of the file.
                get => mIsYRichtingOmhoog;
                set => mIsYRichtingOmhoog = value;
            }

            private bool mLaatNormalenWeg;
            private bool mLaatTextureringWeg;
            /// <summary>
            /// Because this defaults to true, computed normals are smoothed across shared positions
            /// unless the caller turns it off.
            /// </summary>
            private bool mInterpoleerNormalen = true;
            private bool mVervangNormalen;
            private bool mBerekenTangenten;
            private bool mIsYRichtingOmhoog = true;
        }
    }
}
