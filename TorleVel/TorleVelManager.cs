using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using TorleVel.Kleurruimten;
using NivoType = LorsaLin.DhConfiguratie.NivoType;



namespace TorleVel
{
    public static class DhKleurenManager
    {
        public class CustomCompare : IComparer<DhKleurverwijzing>
        {
            public enum Sorteerbasis
            {
                NaamOplopend = 1,
                NaamAflopend = -1,
                AliasOplopend = 2,
                AliasAflopend = -2,
                GammaOplopend = 3,
                GammaAflopend = -3,
                BibliotheekOplopend = 4,
                BibliotheekAflopend = -4,
                RGBAOplopend = 5,
                RGBAAflopend = -5,
            }

            private List<Sorteerbasis> mSorteerbases = new List<Sorteerbasis>();

            public CustomCompare(Sorteerbasis[] Sorteerbases)
            {
                if (Sorteerbases == null)
                {
                    throw new Exception(Properties.Resources.excArgumentNull);
                }
                if (Sorteerbases.Length == 0)
                {
                    throw new Exception(Properties.Resources.excArgumentInvalid);
                }
                foreach (Sorteerbasis lBasis in Sorteerbases)
                {
                    if (!mSorteerbases.Contains(lBasis) && !mSorteerbases.Contains((Sorteerbasis)(-(Int32)lBasis)))
                    {
                        mSorteerbases.Add(lBasis);
                    }
                }
            }

            public int Compare(DhKleurverwijzing X, DhKleurverwijzing Y)
            {
                Int32 lResult = 0;
                foreach (Sorteerbasis lBasis in mSorteerbases)
                {
                    switch (lBasis)
                    {
                        case Sorteerbasis.NaamAflopend: 
                        case Sorteerbasis.NaamOplopend: 
                            lResult = CompareMetLettersVoorrang(X.Kleur.Naam, Y.Kleur.Naam);
                            break;
                        case Sorteerbasis.AliasAflopend: 
                        case Sorteerbasis.AliasOplopend:
                            lResult = CompareMetLettersVoorrang(X.Kleur.Alias, Y.Kleur.Alias);
                            break;
                        case Sorteerbasis.GammaAflopend: 
                        case Sorteerbasis.GammaOplopend:
                            lResult = CompareMetLettersVoorrang(X.Kleur.Gamma, Y.Kleur.Gamma);
                            break;
                        case Sorteerbasis.BibliotheekAflopend:
                        case Sorteerbasis.BibliotheekOplopend:
                            lResult = CompareMetBibliotheek(X.BiebNiveau, Y.BiebNiveau);
                            break;
                        case Sorteerbasis.RGBAOplopend:
                        case Sorteerbasis.RGBAAflopend:
                            lResult = CompareTo(X.Kleur.RGBA, Y.Kleur.RGBA);
                            break;
                    }
                    lResult *= Math.Sign((Int32)lBasis);
                    if (lResult != 0)
                    {
                        break;
                    }
                }
                return lResult;
            }
        }

        public enum BenamingVeld
        {
            Naam = 0, 
            Alias = 1,
            Gamma = 2,
        }

        public enum TekenHint
        {
            Geen = 0,
            Uitgebreid = 1,
            Beknopt = 2,
            Summier = 3
        }


        private static Type mKleurenDbType = typeof(DhKleurenDbSqlServerCe);

        private static DhKleurenDb[] mKleurenDbs = new DhKleurenDb[(Int32)NivoType.Project + 1];

        private static readonly List<NivoType> cAlleNiveaus = new List<NivoType>(new NivoType[] { NivoType.Project, NivoType.Buro, NivoType.DigiHuis });

        private static readonly XmlSchema mSerialisatieSchema = null;
        private const string cNodeDatabase = "kleuren_database";
        private const string cNodeTabel = "kleuren_tabel";
        private const string cNodeRecord = "kleuren_record";
        private const string cNodeId = "id";
        private const string cNodeNaam = "naam";
        private const string cNodeAlias = "alias";
        private const string cNodeGamma = "gamma";
        private const string cNodeR = "r";
        private const string cNodeG = "g";
        private const string cNodeB = "b";
        private const string cNodeA = "a";

        private const string cGeenKleurTekst = "Geen";

        private const Int32 cMaxLengte = 100;

        private static Bitmap mGeenRGB = null;
        private static Bitmap mGeenKleur = null;

        private static EventLog mWindowsEventLog = null;

        private static Bitmap[] mBiebIconen = new Bitmap[(int)NivoType.Project + 2];

        private static Bitmap mIcoonOog = null; 

        public static KleurbeheerDialoog KleurbeheerDialoog
        {
            get
            {
                return new KleurbeheerDialoog();
            }
        }
 
        public static KleurkeuzeDialoog KleurkeuzeDialoog
        {
            get
            {
                return new KleurkeuzeDialoog();
            }
        }

        public static RGBADialoog RGBDialoog
        {
            get
            {
                return new RGBADialoog(true);
            }
        }

        public static RGBADialoog RGBADialoog
        {
            get
            {
                return new RGBADialoog(false);
            }
        }

        public static RGBCMYKHSBDialoog RGBCMYKHSBDialoog
        {
            get
            {
                return new RGBCMYKHSBDialoog();
            }
        }

        public static Bitmap IcoonGeenRGB
        {
            get
            {
                if (mGeenRGB == null)
                {
                    mGeenRGB = Properties.Resources.GeenRGB;
                }
                return mGeenRGB;
            }
        }

        public static Bitmap IcoonGeenKleur
        {
            get
            {
                if (mGeenKleur == null)
                {
                    mGeenKleur = Properties.Resources.GeenKleur;
                }
                return mGeenKleur;
            }
        }

        public static EventLog WindowsEventLog
        {
            get
            {
                return mWindowsEventLog;
            }
            set
            {
                mWindowsEventLog = value;
            }
        }
 

        internal delegate void BibliotheekVeranderdDelegate(NivoType Niveau);
        internal static event BibliotheekVeranderdDelegate BibliotheekVeranderd;


        static DhKleurenManager()
        {
            DhKleurenDb.BibliotheekVeranderd += (Niveau) => { OnBibliotheekVeranderd(Niveau); };

            using (StringReader lReader = new StringReader(Properties.Resources.TorleVel_xsd))
            {
                mSerialisatieSchema = XmlSchema.Read(lReader, (sender, e) => { throw new Exception(Properties.Resources.excXsdSyntaxError, e.Exception); });
            }

            mIcoonOog = Properties.Resources.Oog;
        }


        public static TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, Boolean Disabled, DhKleur Kleur)
        {
            return Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Kleur, TekenHint.Geen);
        }

        public static TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, Boolean Disabled, DhKleur Kleur, NivoType? Niveau)
        {
            return Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Kleur, TekenHint.Geen, Niveau);
        }

        public static TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, Boolean Disabled, DhKleur Kleur, TekenHint Hint)
        {
            return Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, Kleur, Hint, null);
        }

        public static TekenHint Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Focused, Boolean Disabled, DhKleur Kleur, TekenHint Hint, NivoType? Niveau)
        {
            TekenHint lHint = DhKleurenManager.TekenHint.Geen;
            Int32 lSamenvattingBreedte = Bounds.Height * 2;
            if (Bounds.Width < 2 * lSamenvattingBreedte)
            {
                lHint = TekenHint.Summier;
            }
            else if (Bounds.Height < TextFont.Height)
            {
                lHint = TekenHint.Summier;
            }
            else if (Bounds.Height < 2 * TextFont.Height)
            {
                lHint = TekenHint.Beknopt;
            }
            else
            {
                lHint = TekenHint.Uitgebreid;
            }

            using (SolidBrush lSolidBrush = new SolidBrush(Selected ? SystemColors.Highlight : BackColour))
            {
                Graph.FillRectangle(lSolidBrush, Bounds);
            }

            Rectangle lZijkant = Bounds;
            if (Niveau != null)
            {
                lZijkant.Width = 16;
                Graph.DrawImageUnscaled(IcoonBibliotheek(Niveau.Value), lZijkant);
                lZijkant = Bounds;
                lZijkant.X += 16;
                lZijkant.Width -= 16;
            }


            Hint = (TekenHint)Math.Max((Int32)lHint, (Int32)Hint);
            switch (Hint)
            {
                case TekenHint.Summier:
                    TekenSummier(Graph, lZijkant, BackColour, ForeColour, TextFont, Selected, Disabled, Kleur);
                    break;
                case TekenHint.Beknopt:
                    TekenBeknopt(Graph, lZijkant, BackColour, ForeColour, TextFont, Selected, Disabled, Kleur);
                    break;
                case TekenHint.Uitgebreid:
                    TekenUitgebreid(Graph, lZijkant, BackColour, ForeColour, TextFont, Selected, Disabled, Kleur);
                    break;
            }

            if (Focused)
            {
                ControlPaint.DrawFocusRectangle(Graph, Bounds, ForeColour, Selected ? SystemColors.Highlight : BackColour);
            }

            return Hint;
        }

        private static void TekenSummier(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Disabled, DhKleur Kleur)
        {
            Rectangle lKleurbalk = Bounds;
            lKleurbalk.Inflate(-1, -1);

            TekenKleurvlak(Graph, lKleurbalk, Disabled ? ControlPaint.LightLight(ForeColour) : ForeColour, Kleur);
        }

        private static void TekenBeknopt(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Disabled, DhKleur Kleur)
        {
            Int32 lSamenvattingBreedte = Bounds.Height * 2;
            Rectangle lTekstvlak = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width - lSamenvattingBreedte, Bounds.Height);
            Rectangle lKleurbalk = new Rectangle(Bounds.Left + lTekstvlak.Width, Bounds.Top, lSamenvattingBreedte, Bounds.Height);

            Rectangle lTekstkader = lTekstvlak; 
            if (Kleur != null)
            {
                Color lTekstKleur = Selected ? SystemColors.HighlightText : ForeColour;
                lTekstKleur = Disabled ? ControlPaint.LightLight(ForeColour) : lTekstKleur;
                TextRenderer.DrawText(Graph, Kleur.Naam, TextFont, lTekstkader, lTekstKleur, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }
            else
            {
                Color lTekstKleur = Selected ? SystemColors.HighlightText : ControlPaint.LightLight(ForeColour);
                TextRenderer.DrawText(Graph, cGeenKleurTekst, TextFont, lTekstkader, lTekstKleur, TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }

            Rectangle lKleurkader = lKleurbalk;
            lKleurkader.Inflate(-1, -1);
            TekenKleurvlak(Graph, lKleurkader, Disabled ? ControlPaint.LightLight(ForeColour) : ForeColour, Kleur);
        }

        private static void TekenUitgebreid(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, Boolean Selected, Boolean Disabled, DhKleur Kleur)
        {
            Int32 lSamenvattingBreedte = Bounds.Height * 2;
            Rectangle lTekstvlak = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width - lSamenvattingBreedte, Bounds.Height);
            Rectangle lKleurbalk = new Rectangle(Bounds.Left + lTekstvlak.Width, Bounds.Top, lSamenvattingBreedte, Bounds.Height);

            Rectangle lTekstkader = lTekstvlak; 
            if (Kleur != null)
            {
                lTekstkader.Height /= 2; 
                Color lTekstKleur = Selected ? SystemColors.HighlightText : ForeColour;
                lTekstKleur = Disabled ? ControlPaint.LightLight(ForeColour) : lTekstKleur;
                String lNaam = string.Format(Kleur.Alias != string.Empty ? @"{0}     ""{1}""": "{0}", Kleur.Naam, Kleur.Alias);
                TextRenderer.DrawText(Graph, lNaam, TextFont, lTekstkader, lTekstKleur, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
                lTekstkader.Y += lTekstkader.Height; 
                lTekstKleur = Selected ? SystemColors.HighlightText : ControlPaint.LightLight(ForeColour);
                TextRenderer.DrawText(Graph, Kleur.Gamma, TextFont, lTekstkader, lTekstKleur, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }
            else
            {
                lTekstkader.Height /= 2;
                Color lTekstKleur = Selected ? SystemColors.HighlightText : ControlPaint.LightLight(ForeColour);
                TextRenderer.DrawText(Graph, cGeenKleurTekst, TextFont, lTekstkader, lTekstKleur, TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);
            }

            Rectangle lKleurkader = lKleurbalk;
            lKleurkader.Inflate(-1, -1);
            TekenKleurvlak(Graph, lKleurkader, Disabled ? ControlPaint.LightLight(ForeColour) : ForeColour, Kleur);
        }

        internal static void TekenKleurvlak(Graphics Graph, Rectangle Bounds, Color Kaderkleur, DhKleur Vlakkleur)
        {
            if (Vlakkleur == null)
            {
                TekenKleurvlakIcoon(Graph, Bounds, IcoonGeenKleur);
            }
            else if (Vlakkleur.IsAfbeeldbaar)
            {
                Color lAlphaKleur = Vlakkleur.RGBA.Value;
                if (lAlphaKleur.A == KleurruimteRGB.Max)
                {
                    using (SolidBrush lSolidBrush = new SolidBrush(lAlphaKleur))
                    {
                        Graph.FillRectangle(lSolidBrush, Bounds);
                    }
                }
                else
                {
                    Int32 lInset = Bounds.Width / 2;

                    Rectangle lLinksErvoor = new Rectangle(Bounds.Location, Bounds.Size);
                    lLinksErvoor.Width = lInset;

                    using (SolidBrush lSolidBrush = new SolidBrush(Color.FromArgb(KleurruimteRGB.Max, lAlphaKleur)))
                    {
                        Graph.FillRectangle(lSolidBrush, lLinksErvoor);
                    }

                    lLinksErvoor.X = lLinksErvoor.X + lInset;
                    lLinksErvoor.Width = Bounds.Width - lInset;
                    Graph.FillRectangle(Brushes.White, lLinksErvoor);

                    TekenKleurvlakIcoon(Graph, lLinksErvoor, mIcoonOog);

                    using (SolidBrush lSolidBrush = new SolidBrush(lAlphaKleur))
                    {
                        Graph.FillRectangle(lSolidBrush, lLinksErvoor);
                    }
                }
            }
            else
            {
                TekenKleurvlakIcoon(Graph, Bounds, IcoonGeenRGB);
            }

            Bounds.Width -= 1;
            Bounds.Height -= 1;
            using (Pen lPen = new Pen(Kaderkleur))
            {
                Graph.DrawRectangle(lPen, Bounds);
            }
        }

        private static void TekenKleurvlakIcoon(Graphics Graph, Rectangle Bounds, Bitmap Icoon)
        {
            Graph.FillRectangle(Brushes.White, Bounds);
            Rectangle lIcoonvlak = new Rectangle(
                Bounds.Left + (Bounds.Width - Icoon.Width) / 2,
                Bounds.Top + (Bounds.Height - Icoon.Height) / 2,
                Icoon.Width,
                Icoon.Height
                );
            lIcoonvlak.Intersect(Bounds);
            Graph.DrawImageUnscaledAndClipped(Icoon, lIcoonvlak);
        }

        public static Int32 CompareMetNaam(DhKleurverwijzing X, DhKleurverwijzing Y)
        {
            Int32 lResult = CompareMetLettersVoorrang(X.Kleur.Naam, Y.Kleur.Naam);
            if (lResult == 0)
            {
                lResult = CompareMetLettersVoorrang(X.Kleur.Gamma, Y.Kleur.Gamma);
                if (lResult == 0)
                {
                    lResult = CompareMetBibliotheek(X.BiebNiveau, Y.BiebNiveau);
                }
            }
            return lResult;
        }

        public static Int32 CompareMetAlias(DhKleurverwijzing X, DhKleurverwijzing Y)
        {
            Int32 lResult = CompareMetLettersVoorrang(X.Kleur.Alias, Y.Kleur.Alias);
            if (lResult == 0)
            {
                lResult = CompareMetNaam(X, Y);
            }
            return lResult;
        }

        public static Int32 CompareMetGamma(DhKleurverwijzing X, DhKleurverwijzing Y)
        {
            Int32 lResult = CompareMetLettersVoorrang(X.Kleur.Gamma, Y.Kleur.Gamma);
            if (lResult == 0)
            {
                lResult = CompareMetLettersVoorrang(X.Kleur.Naam, Y.Kleur.Naam);
                if (lResult == 0)
                {
                    lResult = CompareMetBibliotheek(X.BiebNiveau, Y.BiebNiveau);
                }
            }
            return lResult;
        }

        public static Int32 CompareMetRGBA(DhKleurverwijzing X, DhKleurverwijzing Y)
        {
            Int32 lResult = CompareTo(X.Kleur.RGBA, Y.Kleur.RGBA);
            if (lResult == 0)
            {
                lResult = CompareMetNaam(X, Y);
            }
            return lResult;
        }

        public static Int32 CompareMetBibliotheek(DhKleurverwijzing X, DhKleurverwijzing Y)
        {
            Int32 lResult = CompareMetBibliotheek(X.BiebNiveau, Y.BiebNiveau);
            if (lResult == 0)
            {
                lResult = CompareMetLettersVoorrang(X.Kleur.Naam, Y.Kleur.Naam);
                if (lResult == 0)
                {
                    lResult = CompareMetLettersVoorrang(X.Kleur.Gamma, Y.Kleur.Gamma);
                }
            }
            return lResult;
        }

        private static Int32 CompareMetBibliotheek(NivoType X, NivoType Y)
        {
            Int32 lResult;
            if (X > Y)
            {
                lResult = -1;
            }
            else if (X < Y)
            {
                lResult = 1;
            }
            else
            {
                lResult = 0;
            }
            return lResult;
        }

        public static Int32 CompareMetLettersVoorrang(String X, String Y)
        {
            Boolean lIsXLeeg = string.IsNullOrEmpty(X);
            Boolean lIsYLeeg = string.IsNullOrEmpty(Y);
            if (lIsXLeeg)
            {
                if (lIsYLeeg)
                {
                    return 0;
                }
                return 1;
            }
            else if (lIsYLeeg)
            {
                return -1;
            }

            Boolean lIsXLetter = char.IsLetter(X[0]);
            Boolean lIsYLetter = char.IsLetter(Y[0]);
            if (lIsXLetter)
            {
                if (lIsYLetter)
                {
                    return String.Compare(X, Y);
                }
                else
                {
                    return -1;
                }
            }
            else if (lIsYLetter)
            {
                return 1;
            }
            return String.Compare(X, Y);
        }

        public static Int32 CompareTo(Color? x, Color? y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                return 1;
            }
            else if (y == null)
            {
                return -1;
            }

            return CompareTo(x.Value, y.Value);
        }

        public static Int32 CompareTo(Color x, Color y)
        {
            if (x.R > y.R)
            {
                return 1;
            }
            else if (x.R < y.R)
            {
                return -1;
            }
            else if (x.G > y.G)
            {
                return 1;
            }
            else if (x.G < y.G)
            {
                return -1;
            }
            else if (x.B > y.B)
            {
                return 1;
            }
            else if (x.B < y.B)
            {
                return -1;
            }
            else if (x.A > y.A)
            {
                return 1;
            }
            else if (x.A < y.A)
            {
                return -1;
            }
            return 0;
        }

        public static void SetDatabaseFolder(NivoType Niveau, String Map)
        {
            if (Niveau == (NivoType)(-1))
            {
                return;
            }

            if (Map != null)
            {
                try
                {
                    Map = Path.GetFullPath(Map);
                }
                catch (Exception lException)
                {
                    throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excPathInvalid, Map), lException);
                }
            }

            if (Map != null)
            {
                for (NivoType lNiveau = NivoType.DigiHuis; lNiveau <= NivoType.Project; lNiveau += 1)
                {
                    if (lNiveau == Niveau)
                    {
                        continue;
                    }
                    String lMap = GetDatabaseFolder(lNiveau);
                    if (StringComparer.OrdinalIgnoreCase.Equals(Map, lMap))
                    {
                        throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excCrossingPaths, Map));
                    }
                }
            }

            SetDatabaseFolderInternal(Niveau, Map);
        }


        public static void SetDatabaseFolders(String[] Mappen)
        {
            if (Mappen == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (Mappen.Length != (Int32)NivoType.Project + 1)
            {
                throw new Exception(Properties.Resources.excArgumentInvalid);
            }

            for (NivoType lNiveau = NivoType.DigiHuis; lNiveau <= NivoType.Project; lNiveau += 1)
            {
                String lMap = Mappen[(Int32)lNiveau];
                if (lMap != null)
                {
                    try
                    {
                        lMap = Path.GetFullPath(lMap);
                    }
                    catch (Exception lException)
                    {
                        throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excPathInvalid, lMap), lException);
                    }
                    Mappen[(Int32)lNiveau] = lMap;
                }
            }

            if (Mappen[(Int32)NivoType.DigiHuis] != null && Mappen[(Int32)NivoType.Buro] != null)
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(Mappen[(Int32)NivoType.DigiHuis], Mappen[(Int32)NivoType.Buro]))
                {
                    throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excCrossingPaths, Mappen[(Int32)NivoType.DigiHuis]));
                }
            }
            if (Mappen[(Int32)NivoType.Buro] != null && Mappen[(Int32)NivoType.Project] != null)
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(Mappen[(Int32)NivoType.Buro], Mappen[(Int32)NivoType.Project]))
                {
                    throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excCrossingPaths, Mappen[(Int32)NivoType.Buro]));
                }
            }
            if (Mappen[(Int32)NivoType.Project] != null && Mappen[(Int32)NivoType.DigiHuis] != null)
            {
                if (StringComparer.OrdinalIgnoreCase.Equals(Mappen[(Int32)NivoType.Project], Mappen[(Int32)NivoType.DigiHuis]))
                {
                    throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excCrossingPaths, Mappen[(Int32)NivoType.Project]));
                }
            }

            for (NivoType lNiveau = NivoType.DigiHuis; lNiveau <= NivoType.Project; lNiveau += 1)
            {
                SetDatabaseFolderInternal(lNiveau, Mappen[(Int32)lNiveau]);
            }
        }

        private static void SetDatabaseFolderInternal(NivoType Niveau, String Map)
        {
            if (Niveau == (NivoType)(-1))
            {
                return;
            }

            DhKleurenDb lOudeKleurenDb = mKleurenDbs[(Int32)Niveau];
            if (Map == null)
            {
                if (lOudeKleurenDb != null)
                {
                    lOudeKleurenDb.Dispose();
                }
                mKleurenDbs[(Int32)Niveau] = null;
            }
            else
            {
                if (lOudeKleurenDb != null && StringComparer.OrdinalIgnoreCase.Equals(Map, lOudeKleurenDb.DatabaseMap))
                {
                    return;
                }

                DhKleurenDb lKleurenDb = null;
                try
                {
                    lKleurenDb = (DhKleurenDb)Activator.CreateInstance(mKleurenDbType);
                    lKleurenDb.Init(Map, Niveau);
                }
                catch (Exception lException)
                {
                    mKleurenDbs[(Int32)Niveau] = null;
                    throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excNotAvailable, Map), lException);
                }
                finally
                {
                    if (lOudeKleurenDb != null)
                    {
                        lOudeKleurenDb.Dispose();
                    }
                }

                mKleurenDbs[(Int32)Niveau] = lKleurenDb;
            }
        }

        public static String GetDatabaseFolder(NivoType Niveau)
        {
            if (Niveau == (NivoType)(-1))
            {
                return null;
            }

            DhKleurenDb lKleurenDb = mKleurenDbs[(Int32)Niveau];
            if (lKleurenDb == null)
            {
                return null;
            }

            return lKleurenDb.DatabaseMap;
        }

        public static String[] GetDatabaseFolders()
        {
            String[] lMappen = new String[(Int32)NivoType.Project + 1];
            for (NivoType lNiveau = NivoType.DigiHuis; lNiveau <= NivoType.Project; lNiveau += 1)
            {
                lMappen[(Int32)lNiveau] = GetDatabaseFolder(lNiveau);
            }
            return lMappen;
        }

        public static Boolean IsNiveauAanwezig(NivoType Niveau)
        {
            if (Niveau == (NivoType)(-1))
            {
                return false;
            }

            return mKleurenDbs[(Int32)Niveau] != null;
        }

        public static Boolean NieuweDatabase(String Doelmap)
        {
            DhKleurenDb lKleurenDb = (DhKleurenDb)Activator.CreateInstance(mKleurenDbType);
            return lKleurenDb.NieuweDatabase(Doelmap, false);
        }

        public static Boolean KopieerDatabase(String Bronmap, String Doelmap)
        {
            DhKleurenDb lKleurenDb = (DhKleurenDb)Activator.CreateInstance(mKleurenDbType);
            return lKleurenDb.KopieerDatabase(Bronmap, Doelmap, false);
        }


        internal static Boolean ImporteerDatabase(String Bronpad, String Doelmap)
        {
            List<DhKleurverwijzing> lLijst = DeserializeFromXml(Bronpad);
            DhKleurenDb lKleurenDb = (DhKleurenDb)Activator.CreateInstance(mKleurenDbType);
            return lKleurenDb.NieuweDatabase(lLijst, Doelmap, false);
        }

        internal static Boolean ExporteerDatabase(String Bronmap, String Doelpad)
        {
            DhKleurenDb lKleurenDb = null; 
            try
            {
                lKleurenDb = (DhKleurenDb)Activator.CreateInstance(mKleurenDbType);
                lKleurenDb.Init(Bronmap, NivoType.Project);
            }
            catch(Exception lException)
            {
                throw new Exception(Properties.Resources.excNotAvailable, lException);
            }

            return SerializeToXml(lKleurenDb.Find(String.Empty, String.Empty, String.Empty), Doelpad, false);
        }

        private static Boolean SerializeToXml(List<DhKleurverwijzing> Lijst, String Doelpad)
        {
            return SerializeToXml(Lijst, Doelpad, true);
        }

        private static Boolean SerializeToXml(List<DhKleurverwijzing> Lijst, String Doelpad, Boolean Overschrijven)
        {
            if (!File.Exists(Doelpad) || Overschrijven)
            {
                XmlDocument lDoc = SerializeToXml(Lijst);
                if (lDoc == null)
                {
                    return false;
                }

                String lFolder = Path.GetDirectoryName(Doelpad);
                if (!Directory.Exists(lFolder))
                {
                    Directory.CreateDirectory(lFolder);
                }
                try
                {
                    lDoc.Save(Doelpad);
                }
                catch (Exception lException)
                {
                    throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excIOWriteError, Doelpad), lException);
                }
                return true;
            }
            return false;
        }

        private static XmlDocument SerializeToXml(List<DhKleurverwijzing> Lijst)
        {
            if (Lijst == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            XmlDocument lDocument = new XmlDocument();
            lDocument.AppendChild(lDocument.CreateXmlDeclaration("1.0", null, null));
            lDocument.AppendChild(lDocument.CreateComment("KLB kleuren DB *** DO NOT EDIT"));

            XmlElement lDatabaseNode = lDocument.CreateElement(cNodeDatabase);
            lDocument.AppendChild(lDatabaseNode);

            XmlElement lTabelNode = lDocument.CreateElement(cNodeTabel);
            lDatabaseNode.AppendChild(lTabelNode);

            foreach (DhKleurverwijzing lVerwijzing in Lijst)
            {
                XmlElement lRecordNode = lDocument.CreateElement(cNodeRecord);
                if (SerializeToXml(lRecordNode, lVerwijzing))
                {
                    lTabelNode.AppendChild(lRecordNode);
                }
            }

            lDocument.Schemas.Add(mSerialisatieSchema);
            lDocument.Validate((sender, e) => { throw new Exception(Properties.Resources.excXsdValidationError, e.Exception); });

            return lDocument;
        }

        private static Boolean SerializeToXml(XmlElement RecordNode, DhKleurverwijzing Verwijzing)
        {
            if (RecordNode == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (RecordNode.Name != cNodeRecord)
            {
                throw new Exception(Properties.Resources.excIllegalUse);
            }
            else if (Verwijzing == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (Verwijzing.IsEmptyOrDisconnected())
            {
                return false;
            }

            XmlDocument lDoc = RecordNode.OwnerDocument;

            XmlElement lElement = lDoc.CreateElement(cNodeId);
            lElement.InnerText = Verwijzing.ID.ToString();
            RecordNode.AppendChild(lElement);

            DhKleur lKleur = Verwijzing.Kleur;

            lElement = lDoc.CreateElement(cNodeNaam);
            lElement.AppendChild(lDoc.CreateCDataSection(lKleur.Naam));
            RecordNode.AppendChild(lElement);

            if (!string.IsNullOrEmpty(lKleur.Alias))
            {
                lElement = lDoc.CreateElement(cNodeAlias);
                lElement.AppendChild(lDoc.CreateCDataSection(lKleur.Alias));
                RecordNode.AppendChild(lElement);
            }

            lElement = lDoc.CreateElement(cNodeGamma);
            lElement.AppendChild(lDoc.CreateCDataSection(lKleur.Gamma));
            RecordNode.AppendChild(lElement);

            if (lKleur.IsAfbeeldbaar)
            {
                lElement = lDoc.CreateElement(cNodeR);
                lElement.InnerText = lKleur.RGBA.Value.R.ToString();
                RecordNode.AppendChild(lElement);

                lElement = lDoc.CreateElement(cNodeG);
                lElement.InnerText = lKleur.RGBA.Value.G.ToString();
                RecordNode.AppendChild(lElement);

                lElement = lDoc.CreateElement(cNodeB);
                lElement.InnerText = lKleur.RGBA.Value.B.ToString();
                RecordNode.AppendChild(lElement);

                if (lKleur.RGBA.Value.A < 255)
                {
                    lElement = lDoc.CreateElement(cNodeA);
                    lElement.InnerText = lKleur.RGBA.Value.A.ToString();
                    RecordNode.AppendChild(lElement);
                }
            }

            return true;
        }

        private static List<DhKleurverwijzing> DeserializeFromXml(String Bronpad)
        {
            if (!File.Exists(Bronpad))
            {
                throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excSourcePathAbsent, Bronpad));
            }
            
            XmlDocument lDoc = new XmlDocument();
            lDoc.XmlResolver = null;
            try
            {
                lDoc.Load(Bronpad);
            }
            catch (Exception lException)
            {
                throw new Exception(String.Format("{0} : '{1}'", Properties.Resources.excIOReadError, Bronpad), lException);
            }

            return DeserializeFromXml(lDoc);
        }

        private static List<DhKleurverwijzing> DeserializeFromXml(XmlDocument Doc)
        {
            if (Doc == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            Doc.Schemas.Add(mSerialisatieSchema);
            Doc.Validate((sender, e) => { throw new Exception(Properties.Resources.excXsdValidationError, e.Exception); });

            List<DhKleurverwijzing> lLijst = new List<DhKleurverwijzing>();
            foreach (XmlElement lRecordNode in Doc.GetElementsByTagName(cNodeRecord))
            {
                DhKleurverwijzing lVerwijzing = DeserializeFromXml(lRecordNode);
                if (lVerwijzing != null)
                {
                    lLijst.Add(lVerwijzing);
                }
            }

            return lLijst;
        }

        private static DhKleurverwijzing DeserializeFromXml(XmlElement RecordNode)
        {
            if (RecordNode == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (RecordNode.Name != cNodeRecord)
            {
                throw new Exception(Properties.Resources.excIllegalUse);
            }

            XmlElement lIDNode = RecordNode[cNodeId];
            if (lIDNode == null || string.IsNullOrEmpty(lIDNode.InnerText))
            {
                throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeId));
            }

            Guid lID;
            try
            {
                lID = new Guid(lIDNode.InnerText);
            }
            catch (Exception lException)
            {
                throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeId), lException);
            }

            String  lNaam;
            String  lAlias = null;
            String  lGamma;
            Color?  lRGBA = null;

            XmlElement lNaamNode = RecordNode[cNodeNaam];
            if (lNaamNode == null || string.IsNullOrEmpty(lNaamNode.InnerText))
            {
                throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeNaam));
            }
            lNaam = lNaamNode.InnerText;

            XmlElement lAliasNode = RecordNode[cNodeAlias];
            if (lAliasNode != null)
            {
                lAlias = lAliasNode.InnerText;
            }

            XmlElement lGammaNode = RecordNode[cNodeGamma];
            if (lGammaNode == null || string.IsNullOrEmpty(lGammaNode.InnerText))
            {
                throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeGamma));
            }
            lGamma = lGammaNode.InnerText;

            Byte lAlfa = 0xFF;
            XmlElement lAlfaNode = RecordNode[cNodeA];
            if (lAlfaNode != null && !string.IsNullOrEmpty(lAlfaNode.InnerText) && !Byte.TryParse(lAlfaNode.InnerText, out lAlfa))
            {
                throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeA));
            }

            XmlElement lRNode = RecordNode[cNodeR];
            if (lRNode != null && !string.IsNullOrEmpty(lRNode.InnerText))
            {
                Byte lR, lG, lB;
                if (!Byte.TryParse(lRNode.InnerText, out lR))
                {
                    throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeR));
                }
                XmlElement lGNode = RecordNode[cNodeG];
                if (lGNode != null && !string.IsNullOrEmpty(lGNode.InnerText))
                {
                    if (!Byte.TryParse(lGNode.InnerText, out lG))
                    {
                        throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeG));
                    }
                    XmlElement lBNode = RecordNode[cNodeB];
                    if (lBNode != null && !string.IsNullOrEmpty(lBNode.InnerText))
                    {
                        if (!Byte.TryParse(lBNode.InnerText, out lB))
                        {
                            throw new Exception(String.Format("{0} : node '{1}'", Properties.Resources.excEntryWrongFormat, cNodeB));
                        }

                        lRGBA = Color.FromArgb(lAlfa, lR, lG, lB);
                    }
                }
            }

            DhKleurverwijzing lVerwijzing = new DhKleurverwijzing(lID);
            DhKleur lKleur = new DhKleur(lNaam, lAlias, lGamma, lRGBA);
            lVerwijzing.ZetCache(lKleur, (NivoType)(-1));
            return lVerwijzing;
        }


        internal static DhKleur Find(Guid ID)
        {
            NivoType lDummy;
            return Find(cAlleNiveaus, ID, out lDummy);
        }

        internal static DhKleur Find(Guid ID, out NivoType Niveau)
        {
            return Find(cAlleNiveaus, ID, out Niveau);
        }

        internal static DhKleur Find(List<NivoType> ZoekNiveaus, Guid ID, out NivoType Niveau)
        {
            if (ZoekNiveaus == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (ID == Guid.Empty)
            {
                Niveau = (NivoType)(-1);
                return null;
            }

            for (Niveau = NivoType.Project; Niveau >= NivoType.DigiHuis; Niveau -= 1)
            {
                if (!ZoekNiveaus.Contains(Niveau))
                {
                    continue;
                }

                DhKleur lKleur = Find(Niveau, ID);
                if (lKleur != null)
                {
                    return lKleur;
                }
            }
            Niveau = (NivoType)(-1);
            return null;
        }

        internal static DhKleur Find(NivoType ZoekNiveau, Guid ID)
        {
            if (!IsNiveauAanwezig(ZoekNiveau))
            {
                return null;
            }
            return mKleurenDbs[(Int32)ZoekNiveau].Find(ID);
        }

        internal static Boolean Exists(Guid ID)
        {
            if (ID == Guid.Empty)
            {
                return false;
            }
            return Find(ID) != null;
        }

        internal static Boolean Exists(NivoType Niveau, Guid ID)
        {
            if (ID == Guid.Empty)
            {
                return false;
            }
            return Find(Niveau, ID) != null;
        }

        internal static NivoType Where(Guid ID)
        {
            if (ID == Guid.Empty)
            {
                return (NivoType)(-1);
            }

            NivoType lNiveau;
            Find(ID, out lNiveau);
            return lNiveau; 
        }

        public static List<DhKleurverwijzing> Find(String Naam, String Alias, String Gamma)
        {
            return Find(cAlleNiveaus, Naam, Alias, Gamma);
        }

        public static List<DhKleurverwijzing> Find(List<NivoType> ZoekNiveaus, String Naam, String Alias, String Gamma)
        {
            if (ZoekNiveaus == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            List<DhKleurverwijzing> lResultaat = new List<DhKleurverwijzing>();
            for (NivoType lNiveau = NivoType.Project; lNiveau >= NivoType.DigiHuis; lNiveau -= 1)
            {
                if (ZoekNiveaus.Contains(lNiveau))
                {
                    lResultaat.AddRange(Find(lNiveau, Naam, Alias, Gamma));
                }
            }
            return lResultaat;
        }

        public static List<DhKleurverwijzing> Find(NivoType ZoekNiveau, String Naam, String Alias, String Gamma)
        {
            if (!IsNiveauAanwezig(ZoekNiveau))
            {
                return new List<DhKleurverwijzing>();
            }
            return mKleurenDbs[(Int32)ZoekNiveau].Find(Naam, Alias, Gamma);
        }

        public static Boolean Exists(String Naam, String Gamma)
        {
            return Find(Naam, string.Empty, Gamma).Count > 0;
        }

        public static Boolean Exists(NivoType Niveau, String Naam, String Gamma)
        {
            return Find(Niveau, Naam, string.Empty, Gamma).Count > 0;
        }

        public static List<NivoType> Where(String Naam, String Gamma)
        {
            List<NivoType> lNiveaus = new List<NivoType>();
            for (NivoType lNiveau = NivoType.Project; lNiveau >= NivoType.DigiHuis; lNiveau -= 1)
            {
                if (Exists(lNiveau, Naam, Gamma))
                {
                    lNiveaus.Add(lNiveau);
                }
            }
            return lNiveaus;
        }


        public static List<String> Compile(BenamingVeld Veld)
        {
            return Compile(cAlleNiveaus, Veld);
        }

        public static List<String> Compile(List<NivoType> ZoekNiveaus, BenamingVeld Veld)
        {
            if (ZoekNiveaus == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            IEnumerable<String> lCombinatie = null;
            for (NivoType lNiveau = NivoType.Project; lNiveau >= NivoType.DigiHuis; lNiveau -= 1)
            {
                if (!ZoekNiveaus.Contains(lNiveau))
                {
                    continue;
                }
                List<String> lSamenstelling = Compile(lNiveau, Veld);
                if (lCombinatie == null && lSamenstelling.Count > 0)
                {
                    lCombinatie = lSamenstelling;
                }
                else if (lCombinatie != null)
                {
                    lCombinatie = lCombinatie.Union(lSamenstelling);
                }
            }

            if (lCombinatie == null)
            {
                return new List<String>();
            }
            return lCombinatie.ToList();
        }

        public static List<String> Compile(NivoType ZoekNiveau, BenamingVeld Veld)
        {
            if (!IsNiveauAanwezig(ZoekNiveau))
            {
                return new List<String>();
            }
            return mKleurenDbs[(Int32)ZoekNiveau].Compile(Veld);
        }


        internal static Boolean Add(NivoType DoelNiveau, Guid ID, DhKleur Kleur, out DhKleurenDb.MutatieResultaat Resultaat)
        {
            if (!IsNiveauAanwezig(DoelNiveau))
            {
                Resultaat = DhKleurenDb.MutatieResultaat.ToegangOnverkrijgbaar;
                return false;
            }
            DhKleurenDb lKleurenDb = mKleurenDbs[(Int32)DoelNiveau];
            Resultaat = lKleurenDb.Add(ID, Kleur);
            return Resultaat == DhKleurenDb.MutatieResultaat.Geslaagd;
        }

        public static Boolean Add(NivoType DoelNiveau, Guid ID, DhKleur Kleur)
        {
            DhKleurenDb.MutatieResultaat lDummy;
            return Add(DoelNiveau, ID, Kleur, out lDummy);
        }


        internal static Boolean Remove(DhKleurverwijzing Verwijzing, out DhKleurenDb.MutatieResultaat Resultaat)
        {
            if (Verwijzing == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (!IsNiveauAanwezig(Verwijzing.BiebNiveau))
            {
                Resultaat = DhKleurenDb.MutatieResultaat.ToegangOnverkrijgbaar;
                return false;
            }
            DhKleurenDb lKleurenDb = mKleurenDbs[(Int32)Verwijzing.BiebNiveau];
            Resultaat = lKleurenDb.Remove(Verwijzing.ID);
            return Resultaat == DhKleurenDb.MutatieResultaat.Geslaagd;
        }

        public static Boolean Remove(DhKleurverwijzing Verwijzing)
        {
            DhKleurenDb.MutatieResultaat lDummy;
            return Remove(Verwijzing, out lDummy);
        }


        internal static Boolean Modify(DhKleurverwijzing Verwijzing, DhKleur NieuweKleur, out DhKleurenDb.MutatieResultaat Resultaat)
        {
            if (Verwijzing == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }
            else if (!IsNiveauAanwezig(Verwijzing.BiebNiveau))
            {
                Resultaat = DhKleurenDb.MutatieResultaat.ToegangOnverkrijgbaar;
                return false;
            }
            DhKleurenDb lKleurenDb = mKleurenDbs[(Int32)Verwijzing.BiebNiveau];
            Resultaat = lKleurenDb.Modify(Verwijzing.ID, NieuweKleur);
            return Resultaat == DhKleurenDb.MutatieResultaat.Geslaagd;
        }

        public static Boolean Modify(DhKleurverwijzing Verwijzing, DhKleur NieuweKleur)
        {
            DhKleurenDb.MutatieResultaat lDummy;
            return Modify(Verwijzing, NieuweKleur, out lDummy);
        }


        /// <summary>
        /// Sift keeps its values per reference: one ID can stand in several levels, and such
        /// references are Equal.
        /// </summary>
        private sealed class ReferentieVergelijker : IEqualityComparer<DhKleurverwijzing>
        {
            public Boolean Equals(DhKleurverwijzing X, DhKleurverwijzing Y)
            {
                return Object.ReferenceEquals(X, Y);
            }

            public Int32 GetHashCode(DhKleurverwijzing Waarde)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Waarde);
            }
        }

        public static List<DhKleurverwijzing> Sift(List<DhKleurverwijzing> Verwijzingen, Color? RGB, Byte Radius)
        {
            if (Verwijzingen == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            List<DhKleurverwijzing> lResult = new List<DhKleurverwijzing>(Verwijzingen);
            lResult.RemoveAll((Verwijzing) => Verwijzing.IsEmptyOrDisconnected());

            if (RGB != null)
            {
                Color lBasisRGB = RGB.Value;
                Int32 lMaxAfstand2 = Radius * Radius;

                Dictionary<DhKleurverwijzing, Int32> lAfstand2Verwijzing = new Dictionary<DhKleurverwijzing, Int32>(new ReferentieVergelijker());

                lResult.RemoveAll
                (
                    (Verwijzing) =>
                    {
                        if (Verwijzing.Kleur.RGBA == null)
                        {
                            return true;
                        }

                        Color lKleurRGB = Verwijzing.Kleur.RGBA.Value;
                        Int32 lDR = lKleurRGB.R - lBasisRGB.R;
                        Int32 lDG = lKleurRGB.G - lBasisRGB.G;
                        Int32 lDB = lKleurRGB.B - lBasisRGB.B;
                        Int32 lAfstand2 = lDR * lDR + lDG * lDG + lDB * lDB;

                        if (lAfstand2 > lMaxAfstand2)
                        {
                            return true;
                        }

                        lAfstand2Verwijzing.Add(Verwijzing, lAfstand2);

                        return false;
                    }
                );

                lResult.Sort
                (
                    (VerwA, VerwB) =>
                    {
                        int lAfstandA = lAfstand2Verwijzing[VerwA];
                        int lAfstandB = lAfstand2Verwijzing[VerwB];
                        if (lAfstandA < lAfstandB)
                        {
                            return -1;
                        }
                        else if (lAfstandA > lAfstandB)
                        {
                            return 1;
                        }
                        return 0;
                    }
                );
            }
            else
            {
                lResult.RemoveAll(Verwijzing => Verwijzing.Kleur.RGBA != null);
            }

            return lResult;
        }

        public static List<DhKleurverwijzing> Sift(List<DhKleurverwijzing> Verwijzingen, Byte Radius)
        {
            if (Verwijzingen == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            List<DhKleurverwijzing> lResult = new List<DhKleurverwijzing>(Verwijzingen);
            lResult.RemoveAll((Verwijzing) => Verwijzing.IsEmptyOrDisconnected());

            Int32 lMaxAfstand2 = Radius * Radius;

            Dictionary<DhKleurverwijzing, Int32> lAfstand2Verwijzing = new Dictionary<DhKleurverwijzing, Int32>(new ReferentieVergelijker());
            Dictionary<DhKleurverwijzing, Byte> lGrijsheidVerwijzing = new Dictionary<DhKleurverwijzing, Byte>(new ReferentieVergelijker());

            lResult.RemoveAll
            (
                (Verwijzing) =>
                {
                    if (Verwijzing.Kleur.RGBA == null)
                    {
                        return true;
                    }

                    Color lKleurRGB = Verwijzing.Kleur.RGBA.Value;
                    Byte lGrijsheid = (Byte)Math.Round((Double)((Double)lKleurRGB.R + (Double)lKleurRGB.G + (Double)lKleurRGB.B) / 3, MidpointRounding.AwayFromZero);
                    Int32 lDR = lKleurRGB.R - lGrijsheid;
                    Int32 lDG = lKleurRGB.G - lGrijsheid;
                    Int32 lDB = lKleurRGB.B - lGrijsheid;
                    Int32 lAfstand2 = lDR * lDR + lDG * lDG + lDB * lDB;

                    if (lAfstand2 > lMaxAfstand2)
                    {
                        return true;
                    }

                    lAfstand2Verwijzing.Add(Verwijzing, lAfstand2);
                    lGrijsheidVerwijzing.Add(Verwijzing, lGrijsheid);

                    return false;
                }
            );

            lResult.Sort
            (
                (VerwA, VerwB) =>
                {
                    Byte lGrijsheidA = lGrijsheidVerwijzing[VerwA];
                    Byte lGrijsheidB = lGrijsheidVerwijzing[VerwB];
                    if (lGrijsheidA < lGrijsheidB)
                    {
                        return 1;
                    }
                    else if (lGrijsheidA > lGrijsheidB)
                    {
                        return -1;
                    }

                    int lAfstandA = lAfstand2Verwijzing[VerwA];
                    int lAfstandB = lAfstand2Verwijzing[VerwB];
                    if (lAfstandA < lAfstandB)
                    {
                        return -1;
                    }
                    else if (lAfstandA > lAfstandB)
                    {
                        return 1;
                    }
                    return 0;
                }
            );

            return lResult;
        }


        public static void Refresh()
        {
            Refresh(cAlleNiveaus);
        }

        public static void Refresh(List<NivoType> Niveaus)
        {
            if (Niveaus == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            for (NivoType lNiveau = NivoType.DigiHuis; lNiveau <= NivoType.Project; lNiveau += 1)
            {
                if (Niveaus.Contains(lNiveau))
                {
                    Refresh(lNiveau);
                }
            }
        }

        public static void Refresh(NivoType Niveau)
        {
            if (!IsNiveauAanwezig(Niveau))
            {
                return;
            }

            mKleurenDbs[(Int32)Niveau].Refresh();
        }


        public static Boolean IsNaamGeldig(String Naam, out String Melding)
        {
            Naam = Naam.Trim();
            if (string.IsNullOrEmpty(Naam))
            {
                Melding = "De naam van de kleur is niet gedefinieerd. De naam moet uit minstens één karakter bestaan.   ";
            }
            else if (Naam.Length > cMaxLengte)
            {
                Melding = String.Format("De naam van de kleur is te lang. Gebruik niet meer dan {0} karakters.   ", cMaxLengte);
            }
            else if (Naam.IndexOfAny(DhKleurenDb.cNietToegestaneKarakters) >= 0)
            {
                Melding = String.Format("De naam bevat het niet toegestane karakter \"{0}\".   ", Naam[Naam.IndexOfAny(DhKleurenDb.cNietToegestaneKarakters)]);
            }
            else
            {
                Melding = string.Empty;
                return true;
            }

            return false;
        }

        public static Boolean IsAliasGeldig(String Alias, out String Melding)
        {
            Alias = Alias.Trim();
            if (Alias.Length > cMaxLengte)
            {
                Melding = String.Format("De alias van de kleur is te lang. Gebruik niet meer dan {0} karakters.   ", cMaxLengte);
            }
            else if (Alias.IndexOfAny(DhKleurenDb.cNietToegestaneKarakters) >= 0)
            {
                Melding = String.Format("De alias bevat het niet toegestane karakter \"{0}\".   ", Alias[Alias.IndexOfAny(DhKleurenDb.cNietToegestaneKarakters)]);
            }
            else
            {
                Melding = string.Empty;
                return true;
            }   

            return false;
        }

        public static Boolean IsGammaGeldig(String Gamma, out String Melding)
        {
            Gamma = Gamma.Trim();
            if (string.IsNullOrEmpty(Gamma))
            {
                Melding = "De gamma van de kleur is niet gedefinieerd. De gamma moet uit minstens één karakter bestaan.   ";
            }
            else if (Gamma.Length > cMaxLengte)
            {
                Melding = String.Format("De gamma van de kleur is te lang. Gebruik niet meer dan {0} karakters.   ", cMaxLengte);
            }
            else if (Gamma.IndexOfAny(DhKleurenDb.cNietToegestaneKarakters) >= 0)
            {
                Melding = String.Format("De gamma bevat het niet toegestane karakter \"{0}\".   ", Gamma[Gamma.IndexOfAny(DhKleurenDb.cNietToegestaneKarakters)]);
            }
            else
            {
                Melding = string.Empty;
                return true;
            }

            return false;
        }

        internal static String MaakNieuweNaam(String Basistekst, List<String> NamenInGebruik, String FormatString)
        {
            String lMelding;
            if (!IsNaamGeldig(Basistekst, out lMelding))
            {
                return Guid.NewGuid().ToString();
            }

            if (NamenInGebruik.Contains(Basistekst))
            {
                for (Int32 i = 2; i < Int32.MaxValue; i += 1)
                {
                    String lNieuwNaam = String.Format(FormatString, Basistekst, i.ToString());
                    if (lNieuwNaam.Length > cMaxLengte)
                    {
                        return Guid.NewGuid().ToString(); 
                    }
                    lNieuwNaam = Truncate(lNieuwNaam, cMaxLengte);
                    if (!NamenInGebruik.Contains(lNieuwNaam))
                    {
                        return lNieuwNaam;
                    }
                }
                return Guid.NewGuid().ToString();
            }
            return Basistekst;
        }

        internal static String Truncate(String Tekst, Int32 MaximaleLengte)
        {
            if (MaximaleLengte <= 0)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(Tekst))
            {
                return Tekst;
            }

            return Tekst.Substring(0, Math.Min(Tekst.Length, MaximaleLengte));
        }

        private static void OnBibliotheekVeranderd(NivoType Niveau)
        {
            if (Niveau == (NivoType)(-1))
            {
                return;
            }

            if (BibliotheekVeranderd != null)
            {
                BibliotheekVeranderd(Niveau);
            }
        }

        internal static Bitmap IcoonBibliotheek(NivoType Niveau)
        {
            if (mBiebIconen[(Int32)Niveau +1] == null)
            {
                Bitmap lIcoon = null;
                switch (Niveau)
                {
                    case NivoType.DigiHuis: lIcoon = Properties.Resources.SolsaRenBieb; break;
                    case NivoType.Buro: lIcoon = Properties.Resources.BuroBieb; break;
                    case NivoType.Project: lIcoon = Properties.Resources.ProjectBieb; break;
                    default: lIcoon = Properties.Resources.OnbepaaldBieb; break;
                }

                lIcoon.MakeTransparent(Color.Magenta);
                mBiebIconen[(Int32)Niveau + 1] = lIcoon;
            }
            return mBiebIconen[(Int32)Niveau + 1];
        }

        internal static void ClampDesktopLocation(Form Dialoog)
        {
            ClampDesktopLocation(Dialoog, new Padding(0));
        }

        internal static void ClampDesktopLocation(Form Dialoog, Padding Marge)
        {
            Rectangle lWerkvlak = Screen.FromPoint(Dialoog.Location).WorkingArea;
            Rectangle lDialoog = Dialoog.Bounds;
            if (!lWerkvlak.Contains(lDialoog))
            {
                Int32 lX = Math.Max(lDialoog.Left, lWerkvlak.Left + Marge.Left);
                lX = Math.Min(lX, lWerkvlak.Right - Marge.Right - lDialoog.Width);
                Int32 lY = Math.Max(lDialoog.Top, lWerkvlak.Top + Marge.Top);
                lY = Math.Min(lY, lWerkvlak.Bottom - Marge.Bottom - lDialoog.Height);
                Dialoog.DesktopLocation = new Point(lX, lY);
            }
        }
    }
}
