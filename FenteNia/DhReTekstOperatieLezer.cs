/*
 * Turns one line of recipe text into an operation object, using the previous line's indent level
 * and operation to decide whether the line continues that operation or starts a new one.
 * Interpreteer strips the comment-out marker and the indentation, handles memo lines and passes
 * continuation lines to OperatieIn.ReadText. Any other line is split at " := ", and MaakOperatie
 * picks the operation class by its leading text. The split and search helpers work on lists made
 * by splitting at double quotes: even positions lie outside quotes and odd positions inside. Each
 * operation constructor receives this reader, and errors reach Resultaat with the line number.
 */
using System.Collections.Generic;

using DhAlfaGeometrie;
using LorsaLin;

namespace FenteNia
{

    /// <summary>
    /// The input properties must be set before Interpreteer runs. BenMetMultiRegelBezig is both
    /// read and updated by it, and NivoUit, OperatieUit and Resultaat hold its outcome.
    /// </summary>
    public class DhReTekstOperatieLezer
    {
        #region Constructies

        public DhReTekstOperatieLezer()
        {
            mRegel = "";
            mRegelNummer = 0;
            mVersie = 0;

            mNivoIn = 0;
            mOperatieIn = null;
            mBenMetMultiRegelBezig = false;

            mNivoUit = 0;
            mOperatieUit = null;

            mResultaat = new DhResultaat();
        }

        /// <summary>
        /// Sets up a reader for one line. The level, previous operation and continuation flag start
        /// at zero, null and false, and are set separately through their properties when the line
        /// follows another.
        /// </summary>
        public DhReTekstOperatieLezer(int VersieNr, string TekstRegel, int RegelNr)
        {
            mRegel = TekstRegel;
            mRegelNummer = RegelNr;
            mVersie = VersieNr;

            mNivoIn = 0;
            mOperatieIn = null;
            mBenMetMultiRegelBezig = false;

            mNivoUit = 0;
            mOperatieUit = null;

            mResultaat = new DhResultaat();
        }

        #endregion

        #region Attributen

        #region Alle Operaties
        public int Versie
        {
            get { return mVersie; }
            set { mVersie = value; }
        }
        #endregion

        #region Input Attributen

        /// <summary>
        /// Interpreteer strips the comment-out marker and the indentation from this text in place.
        /// After the call it returns the remaining line, which is what ReadText and the split
        /// helpers see.
        /// </summary>
        public string Regel
        {
            get { return mRegel; }
            set { mRegel = value; }
        }

        public int RegelNummer
        {
            get { return mRegelNummer; }
            set { mRegelNummer = value; }
        }

        public int NivoIn
        {
            get { return mNivoIn; }
            set { mNivoIn = value; }
        }

        public DhReOperatie OperatieIn
        {
            get { return mOperatieIn; }
            set { mOperatieIn = value; }
        }

        public bool BenMetMultiRegelBezig
        {
            get { return mBenMetMultiRegelBezig; }
            set { mBenMetMultiRegelBezig = value; }
        }

        #endregion

        #region Output Attributen

        public int NivoUit
        {
            get { return mNivoUit; }
        }

        public DhReOperatie OperatieUit
        {
            get { return mOperatieUit; }
        }

        #region foutmelding

        public DhResultaat Resultaat
        {
            get { return mResultaat; }
        }

        #endregion

        #endregion

        #endregion

        #region interface functies

        /// <summary>
        /// Order matters: the "/ " marker counts only at the very start of the raw line, before the
        /// tabs are counted, while memo markers are tested after the tabs are removed.
        /// </summary>
        public void Interpreteer()
        {

            //--- uitgecommentarieerd ([ / ]) --------------------------------

            bool Uitvoeren = BepaalUitgecommentarieerd();

            //--- BepaalNivo -------------------------------------------------

            BepaalNivoUit();

            //--- memo's -----------------------------------------------------

            int Kandidaat = BepaalMemoNivo();
            // A line may go at most one level deeper than the previous one; for example NivoIn 1
            // with NivoUit 3 fails.
            if (mNivoUit > mNivoIn + 1)
            {
                MaakFoutmelding("Er wordt te diep ingesprongen");
                return;
            }

            // A "/// " line appends its text to the previous memo with a CRLF in between and keeps
            // the continuation flag set. The memo's Uitvoeren flag is not changed on this path.
            if (Kandidaat == ecMemoLevelVrijLaatstePosterioriteit)
            {
                DhReOperatieMemo OpMemo = OperatieIn as DhReOperatieMemo;
                if (OpMemo == null)
                {
                    MaakFoutmelding("Memo operatie verwacht");
                    return;
                }
                mBenMetMultiRegelBezig = true;
                OpMemo.Memo = OpMemo.Memo + "\r\n" + mRegel.Substring(ecMemoLevel + 2); // vier tekens niet mee nemen
                mOperatieUit = OpMemo;
                return;
            }
            else if (OperatieIn is DhReOperatieMemo && mBenMetMultiRegelBezig)
            { // naam memo niet ingesprongen dus beschouwen als commentarie
                mBenMetMultiRegelBezig = false;
            }

            //--- BepaalMultiRegel -------------------------------------------

            if (mNivoUit > mNivoIn && OperatieIn == null)
            {
                MaakFoutmelding("Ingesprongen regel zonder voorgaande operatie");
                return;
            }

            // Deeper indentation under an operation whose Operaties is null makes the line part of
            // that operation. Under an operation with child operations, the line falls through and
            // becomes a new operation. Going back out ends the continuation, and an equal level
            // keeps the flag as it was.
            if (mNivoUit > mNivoIn && OperatieIn.Operaties == null) //Niet voor operaties zonder regels
            {
                mBenMetMultiRegelBezig = true;
            }
            else if (mNivoUit < mNivoIn)
            {
                mBenMetMultiRegelBezig = false;
            }

            if (mBenMetMultiRegelBezig)
            {
                // The operation is given this reader, whose Regel now holds the stripped line, and
                // its result becomes this line's result.
                DhResultaat Res = OperatieIn.ReadText(this);
                if (!Res.Resultaat)
                {
                    MaakFoutmelding(Res.Melding);
                    return;
                }
                mOperatieUit = OperatieIn;
                return;
            }

            //--- Memo en multiregel uitgesloten, dus single regel -----------

            if (Kandidaat == ecMemoLevel)
            {
                DhReOperatieMemo OpMemo = new DhReOperatieMemo();
                // Three characters are skipped, ecMemoLevel plus one, the length of "// ". A
                // following " // " separates memo from comment, so "// a // b" yields Memo "a" and
                // Commentaar "b".
                string MemoInclCommentaar = mRegel.Substring(ecMemoLevel + 1);
                int Index = MemoInclCommentaar.IndexOf(" // ");
                if (Index >= 0)
                {
                    OpMemo.Commentaar = MemoInclCommentaar.Substring(Index + 4);
                    OpMemo.Memo = MemoInclCommentaar.Substring(0, Index);
                }
                else
                {
                    OpMemo.Memo = MemoInclCommentaar;
                }
                mOperatieUit = OpMemo as DhReOperatie;
                return;
            }

            List<string> VoorWordt = new List<string>();
            List<string> NaWordt = new List<string>();
            // Only the first " := " outside quotes splits the line. With none, NaWordt stays empty
            // and MaakOperatie treats the line as a context operation.
            SplitsRegel(VoorWordt, NaWordt, " := ");
            mOperatieUit = MaakOperatie(VoorWordt, NaWordt);
            if (mOperatieUit == null)
            {
                MaakFoutmelding("Onbekende operatie");
                return;
            }
            // The local flag is true for a commented-out line, so such an operation is built with
            // Uitvoeren false.
            mOperatieUit.Uitvoeren = !Uitvoeren;
        }

        /// <summary>
        /// Splits de gegeven Stringlijst op in een lijst met alleen nog maar teksten
        /// </summary>
        /// <param name="StringLijst">Stringlijst waarin de elementen worden gesplist</param>
        /// <param name="Scheiding">Scheidingsstring waarop wordt gesplist</param>
        /// <param name="GescheidenLijst">Gescheiden lijst</param>
        public void SplitsStringLijst(List<string> StringLijst, string Scheiding, List<string> GescheidenLijst)
        {
            List<string> Lijst = StringLijst;

            int idx = 0;

            // Each round cuts at the first separator outside quotes and brackets, then continues
            // with the rest. The loop ends when none is left, and the list always gets at least
            // one entry. A list holding only "Punt: X: 1 Y: 2 Z: 3", split on ": ", gives "Punt",
            // "X", "1 Y", "2 Z" and "3".
            while (idx >= 0)
            {
                idx = ZoekKeyword(Lijst, Scheiding);
                if (idx < 0)
                {
                    string GeconstrueerdeString = MaakVolledigeString(Lijst);
                    GescheidenLijst.Add(GeconstrueerdeString);
                }
                else
                {
                    List<string> VoorScheiding = new List<string>();
                    List<string> NaScheiding = new List<string>();

                    SplitsOpKeyword(Lijst, idx, Scheiding, VoorScheiding, NaScheiding);

                    string GeconstrueerdeString = MaakVolledigeString(VoorScheiding);
                    GescheidenLijst.Add(GeconstrueerdeString);
                    Lijst = NaScheiding;
                }
            }
        }

        /// <summary>
        /// Splits een regel op in Stringlijst zodat de dubbele quotes als aparte elementen komen
        /// </summary>
        public void SplitsRegel(List<string> StringLijst)
        {
            // Even positions of the result lie outside quotes and odd positions inside, so a "b c"
            // d gives "a ", "b c" and " d".
            string[] Woorden = mRegel.Split('"');
            for (int i = 0; i < Woorden.Length; i++)
            {
                StringLijst.Add(Woorden[i]);
            }
        }

        /// <summary>
        /// Split de gegeven regel in de VoorWords en de NaWooord delen op
        /// de scheiding. Een scheiding binnen dubbele quotes wordt genegeerd
        /// </summary>
        public void SplitsRegel(List<string> VoorWordt, List<string> NaWordt, string Scheiding)
        {
            string[] Delen = mRegel.Split('"');
            bool IsVoorlieden = true;
            // Only the parts outside quotes, at even positions, are searched, and only the first
            // match splits. Each quoted part goes to the same side as the part before it, so both
            // lists keep the layout with even positions outside quotes and odd positions inside.
            // For x := "a := b" + y the parts are "x := ", "a := b" and " + y", giving VoorWordt
            // "x" and NaWordt "", "a := b", " + y".
            for (int i = 0; i < Delen.Length; i += 2)
            {
                if (IsVoorlieden)
                {
                    int index = Delen[i].IndexOf(Scheiding);
                    if (index < 0)
                    {
                        VoorWordt.Add(Delen[i]);
                        if (i < Delen.Length - 1)
                        {
                            VoorWordt.Add(Delen[i + 1]);
                        }
                    }
                    else
                    {
                        VoorWordt.Add(Delen[i].Substring(0, index));
                        NaWordt.Add(Delen[i].Substring(index + Scheiding.Length));
                        if (i < Delen.Length - 1)
                        {
                            NaWordt.Add(Delen[i + 1]);
                        }
                        IsVoorlieden = false;
                    }
                }
                else
                {
                    NaWordt.Add(Delen[i]);
                    if (i < Delen.Length - 1)
                    {
                        NaWordt.Add(Delen[i + 1]);
                    }
                }
            }
        }

        public string MaakVolledigeString(List<string> StringLijst)
        {
            // Reverses a split at double quotes by joining elements with a quote between each
            // pair. "", "a := b", " + y" becomes "a := b" + y, and an empty list gives "".
            string Geconstrueerd = "";
            for (int i = 0; i < StringLijst.Count; i++)
            {
                if (i > 0)
                {
                    Geconstrueerd += "\"";
                }
                Geconstrueerd += StringLijst[i];
            }
            return Geconstrueerd;
        }

        public DhResultaat LeesVarMappingRegel(DhReOperatie Operatie)
        {
            DhResultaat Resultaat = new DhResultaat();

            List<string> BronWoordt = new List<string>();
            List<string> DoelWoordt = new List<string>();

            // The source is the text before the first " = " outside quotes and the target is the
            // text after it; without that separator the target is empty. The returned result is
            // never set to failure here.
            SplitsRegel(BronWoordt, DoelWoordt, " = ");
            DhReVariabeleMapping VarMapping = new DhReVariabeleMapping();

            VarMapping.Bron = MaakVolledigeString(BronWoordt);
            VarMapping.Doel = MaakVolledigeString(DoelWoordt);
            Operatie.VarMapping.Add(VarMapping);

            return Resultaat;
        }

        public DhResultaat LeesXYZ(List<string> StringLijst, string Keyword, string OperatieNaam, List<string> XYZStrings)
        {
            DhResultaat Resultaat = new DhResultaat();
            List<string> StringLijstTotDelen = new List<string>();
            // Expects exactly five parts: the keyword, X, the X value ending in " Y", the Y value
            // ending in " Z", and the Z value. "Punt: X: 1 Y: 2 Z: 3" gives "1", "2" and "3".
            SplitsStringLijst(StringLijst, ": ", StringLijstTotDelen);

            if (StringLijstTotDelen.Count != 5)
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Illegale " + Keyword + " regel in " + OperatieNaam;
                return Resultaat;
            }
            if (!StringLijstTotDelen[0].StartsWith(Keyword))
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Illegale " + Keyword + " regel in " + OperatieNaam;
                return Resultaat;
            }

            if (StringLijstTotDelen[1].StartsWith("X"))
            {
                // The last two characters, " Y", are cut off before that ending is checked below.
                // Values already added stay in XYZStrings when a later check fails.
                XYZStrings.Add(StringLijstTotDelen[2].Substring(0, StringLijstTotDelen[2].Length - 2));
            }
            else
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Illegale x-" + Keyword + " regel in " + OperatieNaam;
                return Resultaat;
            }

            if (StringLijstTotDelen[2].EndsWith(" Y"))
            {
                XYZStrings.Add(StringLijstTotDelen[3].Substring(0, StringLijstTotDelen[3].Length - 2));
            }
            else
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Illegale y-" + Keyword + " regel in " + OperatieNaam;
                return Resultaat;
            }

            if (StringLijstTotDelen[3].EndsWith(" Z"))
            {
                XYZStrings.Add(StringLijstTotDelen[4]);
            }
            else
            {
                Resultaat.Resultaat = false;
                Resultaat.Melding = "Illegale z-" + Keyword + " regel in " + OperatieNaam;
                return Resultaat;
            }
            return Resultaat;
        }

        public int ZoekKeyword(List<string> StringLijst, string Keyword)
        {
            for (int i = 0; i < StringLijst.Count; i = i + 2) // de woorden buiten quotes hebben even nummers
            {
                // A match inside square brackets is not counted. The index of the first element
                // holding a match is returned, or -1 when there is none.
                if (ZoekKeywordBuitenHaken(StringLijst[i], Keyword) >= 0)
                {
                    return i;
                }
            }
            return ecNietGevonden;

        }

        public void SplitsOpKeyword(List<string> StringLijst, int Index, string Keyword, List<string> VoorKeyword, List<string> NaKeyword)
        {
            // Elements before Index go to VoorKeyword and those after it go to NaKeyword, with
            // element Index cut around the keyword. Index must be one that ZoekKeyword returned
            // for the same list and keyword. Both output lists keep the layout with even positions
            // outside quotes.
            for (int i = 0; i < Index; i++)
            {
                VoorKeyword.Add(StringLijst[i]);
            }

            // The keyword is looked up again outside brackets, so the cut falls on the same
            // match that ZoekKeyword found.
            int KeywordPos = ZoekKeywordBuitenHaken(StringLijst[Index], Keyword);
            VoorKeyword.Add(StringLijst[Index].Substring(0, KeywordPos));
            NaKeyword.Add(StringLijst[Index].Substring(KeywordPos + Keyword.Length));

            for (int i = Index + 1; i < StringLijst.Count; i++)
            {
                NaKeyword.Add(StringLijst[i]);
            }

        }

        public void MaakFoutmelding(string Boodschap)
        {
            mResultaat.Resultaat = false;
            mResultaat.Melding = Boodschap + " in regel " + mRegelNummer.ToString();
        }

        public void LeesGeometrieEnSnede(List<string> StringLijst, out string Geometrie, out string Snede)
        {
            Geometrie = "";
            Snede = "";

            // Everything before " snede " is the geometry and everything after it is the section;
            // without the keyword Snede stays empty.
            int idx = ZoekKeyword(StringLijst, " snede ");

            if (idx < 0)
            {
                Geometrie = MaakVolledigeString(StringLijst);
            }
            else
            {
                List<string> MetKeyword;
                List<string> NaSnede;
                MetKeyword = new List<string>();
                NaSnede = new List<string>();
                SplitsOpKeyword(StringLijst, idx, " snede ", MetKeyword, NaSnede);
                Geometrie = MaakVolledigeString(MetKeyword);
                Snede = MaakVolledigeString(NaSnede);
            }
        }

        #endregion

        #region les interne functies

        private bool BepaalUitgecommentarieerd()
        {
            // The two marker characters are removed so that indentation counting sees the tabs
            // that follow.
            if (mRegel.StartsWith("/ "))
            {
                mRegel = mRegel.Remove(0, 2);
                return true;
            }
            else
            {
                return false;
            }
        }

        private int BepaalMemoNivo()
        {
            // "/// " cannot match "// " because its third character is a slash, so the order of
            // these two tests does not matter.
            if (mRegel.StartsWith("// "))
            {
                return ecMemoLevel;
            }
            else if (mRegel.StartsWith("/// "))
            {
                return ecMemoLevelVrijLaatstePosterioriteit;
            }
            return 0;
        }

        private void BepaalNivoUit()
        {
            mNivoUit = 0;
            // Each leading tab is one level and is removed. A following " |", tab adds one more
            // level, so tab, tab, " |", tab gives level 3, which is the form
            // DhReTextWriterExtensions.WriteTabs writes for multi-line operations.
            while (mRegel.Length > 0 && (mRegel[0] == '\t'))
            {
                mNivoUit++;
                mRegel = mRegel.Remove(0, 1);
            }
            if (mRegel.StartsWith(" |\t"))
            {
                mNivoUit++;
                mRegel = mRegel.Remove(0, 3);
            }                
        }

        private DhReOperatie MaakOperatie(List<string> VoorWordt, List<string> NaWordt)
        {
            DhReOperatie obj = null;
            string Commentaar = "";
            List<string> StringLijst = new List<string>();
            List<string> CommentaarLijst = new List<string>();

            // A line with " := " is an assignment, and a trailing " // " comment is cut off its
            // right side first. This branch always produces an operation, because the last cases
            // fall back to GeefInfo, Index or Expressie.
            if (NaWordt.Count > 0)
            {
                //-check commentaar op einde
                int idx = ZoekKeyword(NaWordt, " // ");
                if (idx >= 0)
                {
                    SplitsOpKeyword(NaWordt, idx, " // ", StringLijst, CommentaarLijst);
                    Commentaar = MaakVolledigeString(CommentaarLijst);
                }
                else
                {
                    StringLijst = NaWordt;
                }

                //---------- Operatie met NA en VOOR wordt
                idx = ZoekKeyword(VoorWordt, " van ");
                // A " van " on the left side takes precedence over every form of the right side.
                if (idx >= 0)
                {
                    obj = new DhReOperatieZetInfo(this, VoorWordt, StringLijst);
                }
                else
                {
                    string WrdObject = MaakVolledigeString(VoorWordt);
                    // Tests run in this order and the first matching prefix wins. StringLijst
                    // holds at least one element here because NaWordt was non-empty.
                    if (StringLijst[0].StartsWith("n-tallig ("))
                    {
                        obj = new DhReOperatieConverteerNTallig(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Lees "))
                    {
                        obj = new DhReOperatieLees(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Selecteer van "))
                    {
                        obj = new DhReOperatieObjectQuery(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Zoek "))
                    {
                        obj = new DhReOperatieZoeken(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Tabelwaarde "))
                    {
                        obj = new DhReOperatieTabelWaarde(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Knip "))
                    {
                        obj = new DhReOperatieKnip(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Snij "))
                    {
                        obj = new DhReOperatieDoorsnede(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Maak Patroon van "))
                    {
                        obj = new DhReOperatieMaakPatroon(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Maak vullingen uit "))
                    {
                        obj = new DhReOperatieMaakVullingen(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Punt ("))
                    {
                        obj = new DhReOperatieMaakPunt(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Los "))
                    {
                        obj = new DhReOperatieWCGOplossen(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Geef Modelobject met Id "))
                    {
                        obj = new DhReOperatieGeefModelObject(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Bewerk geometrie "))
                    {
                        obj = new DhReOperatieGeometrieNabewerken(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Enkelvoudige schil met dikte "))
                    {
                        obj = new DhReOperatieEnkelvoudigeSchil(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("Samengestelde schil uit "))
                    {
                        obj = new DhReOperatieSamengesteldeSchil(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("GeveldeelMaterialisatie "))
                    {
                        obj = new DhReOperatieGeveldeelMaterialisatie(this, WrdObject, StringLijst);
                    }
                    else if (StringLijst[0].StartsWith("IndelingMaterialisatie "))
                    {
                        obj = new DhReOperatieConfiguratorIndeling(this, WrdObject, StringLijst);
                    }
                    else if (ZoekKeyword(StringLijst, " van ") >= 0)
                    {
                        obj = new DhReOperatieGeefInfo(this, WrdObject, StringLijst);
                    }
                    else if (ZoekKeyword(StringLijst, " plaats ") >= 0)
                    {
                        obj = new DhReOperatieIndex(this, WrdObject, StringLijst);
                    }
                    else
                    {
                        obj = new DhReOperatieExpressie(this, WrdObject, StringLijst);
                    }
                }
            }
            else if (VoorWordt.Count > 0)
            {
                //--------------- Context met VOOR Wordt


                //-check commentaar op einde
                int idx = ZoekKeyword(VoorWordt, " // ");
                // Without " := " the whole line names a context operation. An unmatched prefix
                // leaves obj null, which Interpreteer reports as an unknown operation.
                if (idx >= 0)
                {
                    SplitsOpKeyword(VoorWordt, idx, " // ", StringLijst, CommentaarLijst);
                    Commentaar = MaakVolledigeString(CommentaarLijst);
                }
                else
                {
                    StringLijst = VoorWordt;
                }

                //------------ Parsen van context operaties
                if (StringLijst[0].StartsWith("Als "))
                {
                    obj = new DhReOperatieAls(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Anders Als "))
                {
                    // "Anders Als " is tested before the bare "Anders", which would also match it,
                    // just as the two longer "Voeg" forms come before "Voeg ".
                    obj = new DhReOperatieAndersAls(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Anders"))
                {
                    obj = new DhReOperatieAnders();
                }
                else if (StringLijst[0].StartsWith("BeslissingsTabel voor "))
                {
                    obj = new DhReOperatieBeslissingsTabel(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Einde Recept"))
                {
                    obj = new DhReOperatieEindeRecept();
                }
                else if (StringLijst[0].StartsWith("Forceer afbeeldstijl van "))
                {
                    obj = new DhReOperatieForceerAfbeeldstijl(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Foutmelding: "))
                {
                    obj = new DhReOperatieFoutmelding(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Geometrie plaatsen van "))
                {
                    obj = new DhReOperatieGeometriePlaatsen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Geometrie plaats poly van "))
                {
                    obj = new DhReOperatieGeometriePlaatsPoly(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Geometrie samenstellen in "))
                {
                    obj = new DhReOperatieGeometrieSamenstellen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Herhaal "))
                {
                    obj = new DhReOperatieHerhaal(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Kopieer "))
                {
                    obj = new DhReOperatieKopieren(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Materialiseer "))
                {
                    obj = new DhReOperatieMaterialiseer(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Omhullende rechthoek bepalen van "))
                {
                    obj = new DhReOperatieOmhullende(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Parametriseer "))
                {
                    obj = new DhReOperatieParametriseer(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Schrijf "))
                {
                    obj = new DhReOperatieSchrijf(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Voeg elementen "))
                {
                    obj = new DhReOperatieVerzamelingToevoegen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Voeg bestand "))
                {
                    obj = new DhReOperatieBestandToevoegen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Voeg "))
                {
                    obj = new DhReOperatieToevoegen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Transformeer "))
                {
                    obj = new DhReOperatieTransformeer(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Verwijder elementen "))
                {
                    obj = new DhReOperatieVerwijderen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Verwijder modelplaatsingen "))
                {
                    obj = new DhReOperatieVerwijderModelplaatsingen(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Maak "))
                {
                    obj = new DhReOperatieVerzamelingMaken(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Voer recept "))
                {
                    obj = new DhReOperatieVoerUit(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Voor elk "))
                {
                    obj = new DhReOperatieVoorAlle(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Cadcode aanpassen van "))
                {
                    obj = new DhReOperatieZetCadCode(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Combineer "))
                {
                    obj = new DhReOperatieGeometrieCombineren(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Plaats 2P in 3D van en naar "))
                {
                    obj = new DhReOperatiePlaats2Pin3D(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Meet "))
                {
                    obj = new DhReOperatieMeten(this, StringLijst);
                }
                else if (StringLijst[0].StartsWith("Vervang modeldefinities "))
                {
                    obj = new DhReOperatieModeldefinitieVervangen(this, StringLijst);
                }
            }

            // An empty comment leaves the operation's Commentaar untouched.
            if ((obj != null) && (Commentaar != ""))
            {
                obj.Commentaar = Commentaar;
            }
            return obj;
        }

        private int ZoekKeywordBuitenHaken(string Kandidaat, string Keyword)
        {
            // Only matches outside [ ] pairs count, pairing each opening bracket with the next
            // closing one. For "a[b van c] van d" and " van ", the match at 3 lies inside 1..9, so
            // the search moves on to 10. Position 10 is past the bracket and no further pair
            // exists, so 10 is returned.
            int HaakAuf = Kandidaat.IndexOf('[');
            int HaakZu = Kandidaat.IndexOf(']');
            int pos = Kandidaat.IndexOf(Keyword);
            while (pos >= 0)
            {
                if (HaakAuf < 0 || HaakZu < 0) // as there is no bracket [] then return found position
                {
                    return pos;
                }
                else
                {
                    if (pos < HaakAuf) return pos;
                    if (pos < HaakZu)
                    {
                        pos = Kandidaat.IndexOf(Keyword, pos + 1);
                    }
                    else
                    {
                        HaakAuf = Kandidaat.IndexOf('[', HaakAuf + 1);
                        HaakZu = Kandidaat.IndexOf(']', HaakZu + 1);
                    }
                }
            }
            return pos;
        }

        #endregion

        #region les protected variable
        private string mRegel;
        private int mRegelNummer;
        private int mVersie;

        private int mNivoIn;
        private DhReOperatie mOperatieIn;
        /// <summary>
        /// Set when the current line continues the previous operation, either as indented text or
        /// as a "/// " memo line.
        /// </summary>
        private bool mBenMetMultiRegelBezig;

        private int mNivoUit;
        private DhReOperatie mOperatieUit;

        /// <summary>
        /// Starts as a fresh DhResultaat, and only MaakFoutmelding changes it.
        /// </summary>
        private DhResultaat mResultaat;

        private const int ecNietGevonden = -1;
        /// <summary>
        /// Both memo constants also serve as offsets: ecMemoLevel + 1 skips "// " and ecMemoLevel +
        /// 2 skips "/// ".
        /// </summary>
        private const int ecMemoLevel = 2;
        private const int ecMemoLevelVrijLaatstePosterioriteit = 3;
        #endregion
    }

  
}
