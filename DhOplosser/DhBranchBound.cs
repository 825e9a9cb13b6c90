/*
 * Searches every combination that takes one option from each option type and keeps the
 * best-scoring ones. It counts through the combinations like an odometer in which type 0 changes
 * fastest. Callers fill OptieTypes, add rules with ZetUitsluiting, ZetVerplichting and
 * ZetBeperking, set DoelFunctie and any VoorwaardeFuncties, and then call LosOp. LosOp compiles
 * all rules into one lookup of forbidden option pairs, which lets VolgendeOplossing skip whole
 * blocks of combinations that contain such a pair. The remaining combinations pass through the
 * condition functions, and each scored survivor goes to VerwerkOplossing, which keeps Oplossingen
 * sorted from highest to lowest value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace DhOplosser
{
    /// <summary>
    /// DhBranchBound: BrancheBoundAlgoritme
    /// </summary>
    public class DhBranchBound
    {
        #region Globale velden


        /// <summary>
        /// The choice dimensions; every Oplossing holds one index into the Opties of each type, in
        /// this order.
        /// </summary>
        List<DhBranchBoundOptieType> mOptieTypes;
        /// <summary>
        /// Pairwise exclusions, stored with the lower type index first; they only take effect when
        /// InitialiseerUitsluitingen compiles them during LosOp.
        /// </summary>
        List<DhBranchBoundUitsluiting> mUitsluitingen;
        /// <summary>
        /// Restriction rules, expanded into exclusion pairs by InitialiseerBeperkingen during
        /// LosOp.
        /// </summary>
        List<DhBranchBoundBeperking> mBeperkingen;

        DhBranchBoundDoelFunctie mDoelFunctie;
        /// <summary>
        /// When above zero, Oplossingen keeps every solution whose value lies no more than this
        /// distance below the best one.
        /// </summary>
        double mDoelTolerantie;
        /// <summary>
        /// A combination is scored only when each of these returns true for it.
        /// </summary>
        List<DhBranchBroundVoorwaardeFunctie> mVoorwaardeFuncties;
        /// <summary>
        /// Polled before every candidate; when it returns true, LosOp stops and keeps the solutions
        /// found so far.
        /// </summary>
        DhBranchBoundOnderbreekFunctie mOnderbreekFunctie;
        /// <summary>
        /// Cap on the length of Oplossingen; 0 means no cap, but LosOp raises a non-positive cap to
        /// 1 when DoelTolerantie is 0.
        /// </summary>
        int mMaxTeVindenOplossingen;

        /// <summary>
        /// Null until LosOp runs; afterwards sorted by Waarde from high to low.
        /// </summary>
        List<DhBranchBoundOplossing> mOplossingen;

        private string mLogBestandsNaam;
        private TextWriter mLog;
        /// <summary>
        /// DateTime ticks (100 ns units) at the start of logging; WriteLog prints time relative to
        /// this.
        /// </summary>
        private long mStartTick;
        
        /// <summary>
        /// Largest option count over all types, set by CheckOpties; it is the row width of the flat
        /// index type * mMaxOptieLengte + option, so every lookup index depends on it.
        /// </summary>
        int mMaxOptieLengte;
        /// <summary>
        /// One slot per flat index, each null or a list of bools indexed by a lower flat index,
        /// where true means the two options may not be combined; it stays null when no rules exist.
        /// </summary>
        List<List<bool>> mUitsluitingZoekLijst;

        /// <summary>
        /// -1 means not yet computed.
        /// </summary>
        long mAantalTeBerekenenOplossingen;
        /// <summary>
        /// Odometer position of the current combination; -1 before the first one.
        /// </summary>
        long mHuidigeOplossingsIndex;

        #endregion

        #region Publieke methoden

        /// <summary>
        /// Constructor van DhBranchBounder
        /// </summary>
        public DhBranchBound()
        {
            mOptieTypes = new List<DhBranchBoundOptieType>();
            mUitsluitingen = new List<DhBranchBoundUitsluiting>();
            mBeperkingen = new List<DhBranchBoundBeperking>();

            mDoelFunctie = null;
            mVoorwaardeFuncties = new List<DhBranchBroundVoorwaardeFunctie>();
            // By default only the single best solution is kept.
            mMaxTeVindenOplossingen = 1;

            mOplossingen = null;
            mLogBestandsNaam = "";
            mLog = null;
            mStartTick = 0;

            mMaxOptieLengte = 0;
            mUitsluitingZoekLijst = null;

            mAantalTeBerekenenOplossingen = -1;
            mHuidigeOplossingsIndex = -1;
        }

        /// <summary>
        /// OptieTypes
        /// </summary>
        public List<DhBranchBoundOptieType> OptieTypes
        {
            get { return mOptieTypes; }
        }

        /// <summary>
        /// DoelFunctie
        /// </summary>
        public DhBranchBoundDoelFunctie DoelFunctie
        {
            get { return mDoelFunctie; }
            set { mDoelFunctie = value; }
        }

        /// <summary>
        /// Betreft de te accepteren afwijking van de min of max waarde bij het berekenen van un "range" van waarden
        /// </summary>
        public double DoelTolerantie
        {
            get { return mDoelTolerantie; }
            set { mDoelTolerantie = value; }
        }

        /// <summary>
        /// MaxTeVindenOplossingen
        /// </summary>
        public int MaxTeVindenOplossingen
        {
            get { return mMaxTeVindenOplossingen; }
            set { mMaxTeVindenOplossingen = value; }
        }

        /// <summary>
        /// VoorwaardeFuncties
        /// </summary>
        public List<DhBranchBroundVoorwaardeFunctie> VoorwaardeFuncties
        {
            get { return mVoorwaardeFuncties; }
        }

        /// <summary>
        /// OnderbreekFunctie
        /// </summary>
        public DhBranchBoundOnderbreekFunctie OnderbreekFunctie
        {
            get { return mOnderbreekFunctie; }
            set { mOnderbreekFunctie = value; }
        }

        /// <summary>
        /// AantalTeBerekenenOplossingen
        /// </summary>
        public long AantalTeBerekenenOplossingen
        {
            get 
            {
                // Computed lazily: for option counts 2, 3 and 4 this gives 24.
                if (mAantalTeBerekenenOplossingen == -1)
                    BerekenAantalOplossingen();
                return mAantalTeBerekenenOplossingen; 
            }
        }

        /// <summary>
        /// HuidigeOplossingsIndex
        /// </summary>
        public long HuidigeOplossingsIndex
        {
            // Position with type 0 as the lowest digit: for counts 2 and 3, combination [1,2] is 1
            // + 2*2 = 5. Skipped blocks are still counted, so the value stays aligned with
            // AantalTeBerekenenOplossingen.
            get { return mHuidigeOplossingsIndex; }
        }

        /// <summary>
        /// Oplossingen
        /// </summary>
        public List<DhBranchBoundOplossing> Oplossingen
        {
            get { return mOplossingen; }
        }

        /// <summary>
        /// LogBestandsNaam
        /// </summary>
        public string LogBestandsNaam
        {
            get { return mLogBestandsNaam; }
            set { mLogBestandsNaam = value; }
        }

        /// <summary>
        /// ZetUitsluiting
        /// </summary>
        public void ZetUitsluiting(int OptieTypeIndex1, int OptieIndex1, int OptieTypeIndex2, int OptieIndex2)
        {
            // The rule is built first so its ToString can go into the error text; its constructor
            // already throws when both type indexes are equal.
            DhBranchBoundUitsluiting U = new DhBranchBoundUitsluiting(OptieTypeIndex1, OptieIndex1, OptieTypeIndex2, OptieIndex2);
            if (OptieTypeIndex1 >= mOptieTypes.Count || OptieTypeIndex2 >= mOptieTypes.Count)
                throw new LorsaLin.DhException("Illegale uitsluiting " + U.ToString() + "in de Branchboundoplosser");
            if (OptieIndex1 >= mOptieTypes[OptieTypeIndex1].Opties.Count)
                throw new LorsaLin.DhException("Illegale uitsluiting " + U.ToString() + "in de Branchboundoplosser");
            if (OptieIndex2 >= mOptieTypes[OptieTypeIndex2].Opties.Count)
                throw new LorsaLin.DhException("Illegale uitsluiting " + U.ToString() + "in de Branchboundoplosser");
            mUitsluitingen.Add(U);
        }

        /// <summary>
        /// ZetVerplichting
        /// </summary>
        public void ZetVerplichting(int OptieTypeIndex1, int OptieIndex1, int OptieTypeIndex2, int OptieIndex2, bool Wederzijds)
        {
            // Choosing OptieIndex1 of the first type forces OptieIndex2 of the second type.
            DhBranchBoundBeperking Beperking = new DhBranchBoundBeperking(OptieTypeIndex1, OptieIndex1, OptieTypeIndex2, OptieIndex2);
            if (OptieTypeIndex1 >= mOptieTypes.Count || OptieTypeIndex2 >= mOptieTypes.Count)
                throw new LorsaLin.DhException("Illegale verplichting " + Beperking.ToString() + "in de Branchboundoplosser");
            if (OptieIndex1 >= mOptieTypes[OptieTypeIndex1].Opties.Count)
                throw new LorsaLin.DhException("Illegale verplichting " + Beperking.ToString() + "in de Branchboundoplosser");
            if (OptieIndex2 >= mOptieTypes[OptieTypeIndex2].Opties.Count)
                throw new LorsaLin.DhException("Illegale verplichting " + Beperking.ToString() + "in de Branchboundoplosser");
            mBeperkingen.Add(Beperking);
            // With Wederzijds the reverse rule is added as well, so each of the two options
            // demands the other.
            if (Wederzijds)
            {
                Beperking = new DhBranchBoundBeperking(OptieTypeIndex2, OptieIndex2, OptieTypeIndex1, OptieIndex1);
                mBeperkingen.Add(Beperking);
            }

        }
        /// <summary>
        /// Choosing OptieIndex1 limits the second type to the listed options; with Wederzijds, each
        /// listed option in turn requires OptieIndex1.
        /// </summary>
        public void ZetBeperking(int OptieTypeIndex1, int OptieIndex1, int OptieTypeIndex2, List<int> OptieIndexen2, bool Wederzijds)
        {
            DhBranchBoundBeperking Beperking = new DhBranchBoundBeperking(OptieTypeIndex1, OptieIndex1, OptieTypeIndex2, OptieIndexen2);
            if (OptieTypeIndex1 >= mOptieTypes.Count || OptieTypeIndex2 >= mOptieTypes.Count)
                throw new LorsaLin.DhException("Illegale beperking " + Beperking.ToString() + "in de Branchboundoplosser");
            if (OptieIndex1 >= mOptieTypes[OptieTypeIndex1].Opties.Count)
                throw new LorsaLin.DhException("Illegale beperking " + Beperking.ToString() + "in de Branchboundoplosser");
            for (int I = 0; I < OptieIndexen2.Count; I++)
                if (OptieIndexen2[I] >= mOptieTypes[OptieTypeIndex2].Opties.Count)
                    throw new LorsaLin.DhException("Illegale beperking " + Beperking.ToString() + "in de Branchboundoplosser");
            mBeperkingen.Add(Beperking);
            if (Wederzijds)
            {
                for (int I = 0; I < OptieIndexen2.Count; I++)
                {
                    Beperking = new DhBranchBoundBeperking(OptieTypeIndex2, OptieIndexen2[I], OptieTypeIndex1, OptieIndex1);
                    mBeperkingen.Add(Beperking);
                }
            }

        }
        /// <summary>
        /// Choosing any option in OptieIndexen1 limits the second type to OptieIndexen2; with
        /// Wederzijds the rule is also added with both sides swapped.
        /// </summary>
        public void ZetBeperking(int OptieTypeIndex1, List<int> OptieIndexen1, int OptieTypeIndex2, List<int> OptieIndexen2, bool Wederzijds)
        {
            DhBranchBoundBeperking Beperking = new DhBranchBoundBeperking(OptieTypeIndex1, OptieIndexen1, OptieTypeIndex2, OptieIndexen2);
            if (OptieTypeIndex1 >= mOptieTypes.Count || OptieTypeIndex2 >= mOptieTypes.Count)
                throw new LorsaLin.DhException("Illegale beperking " + Beperking.ToString() + "in de Branchboundoplosser");
            for (int I = 0; I < OptieIndexen1.Count; I++)
                if (OptieIndexen1[I] >= mOptieTypes[OptieTypeIndex1].Opties.Count)
                    throw new LorsaLin.DhException("Illegale beperking " + Beperking.ToString() + "in de Branchboundoplosser");
            for (int I = 0; I < OptieIndexen2.Count; I++)
                if (OptieIndexen2[I] >= mOptieTypes[OptieTypeIndex2].Opties.Count)
                    throw new LorsaLin.DhException("Illegale beperking " + Beperking.ToString() + "in de Branchboundoplosser");
            mBeperkingen.Add(Beperking);
            if (Wederzijds)
            {
                for (int I = 0; I < OptieIndexen2.Count; I++)
                {
                    Beperking = new DhBranchBoundBeperking(OptieTypeIndex2, OptieIndexen2, OptieTypeIndex1, OptieIndexen1);
                    mBeperkingen.Add(Beperking);
                }
            }

        }

        /// <summary>
        /// LosOp
        /// </summary>
        public bool LosOp()
        {
            // Recomputed on every call because OptieTypes may have changed since the last run.
            BerekenAantalOplossingen();

            // Reset so that the first VolgendeOplossing call yields position 0.
            mHuidigeOplossingsIndex = -1;

            // Eerst een log bestand openen
            StartLogging();

            // Controleer of een doelfunctie gedefinieerd is
            if (mDoelFunctie == null)
                throw new LorsaLin.DhException("Doelfunctie niet gedefiniëerd in de BranchBound oplosser");

            // Controleer de opties
            CheckOpties();

            // Zet maximum aantal te vinden oplossingen
            if ((mMaxTeVindenOplossingen <= 0) && (mDoelTolerantie == 0))
                mMaxTeVindenOplossingen = 1;

            // Initialiseer uitsluitingen en beperkingen
            InitialiseerUitsluitingen();
            // CheckOpties must already have run, because both initialisers build flat indexes from
            // mMaxOptieLengte.
            InitialiseerBeperkingen();

            // Maak venster voor de te vinden oplossingen
            mOplossingen = new List<DhBranchBoundOplossing>();

            // Maak oplossingsobject
            DhBranchBoundOplossing Oplossing = new DhBranchBoundOplossing(mOptieTypes.Count);
            // Starting type 0 at -1 makes the first odometer step land on the all-zero
            // combination, so that combination is examined too.
            Oplossing[0] = -1;

            // Vind vervolgens alle oplossingen
            while (VolgendeOplossing(Oplossing))
            {
                // Test op onderbreekfunctie
                if (mOnderbreekFunctie != null)
                {
                    // Checked before the conditions, so an interrupt also works while no
                    // combination passes them.
                    if (mOnderbreekFunctie())
                    {
                        // Dit als gebruiker de berekening heeft onderbroken
                        if (mLog != null)
                            WriteLog("Berekening door de gebruiker onderbroken");
                        // Oplossingen keeps the solutions found before the interruption.
                        EndLogging();
                        return true;
                    }
                }

                // Als volgende oplossing  gevonden, kijk of deze aan de voorwaarden voldoet
                if (IsValideOplossing(Oplossing))
                {
                    // Bereken doelwaarde
                    Oplossing.Waarde = mDoelFunctie(this, Oplossing);

                    // Verwerk oplossing
                    VerwerkOplossing(Oplossing);

                }
            }


            // Sluit vervolgens logbestand
            EndLogging();
            // The result is true both after a full run and after an interruption; bad input is
            // thrown as DhException instead.
            return true;
        }

        /// <summary>
        /// Writes each chosen option index, then ": name" when the option has a non-empty name,
        /// with " + " between types; for example [2,0], where only option 2 of type 0 is named A,
        /// gives "2: A + 0".
        /// </summary>
        public void OplossingToString(DhBranchBoundOplossing Oplossing, StringBuilder Tekst)
        {
            for (int I = 0; I < Oplossing.Count; I++)
            {
                if (I > 0)
                    Tekst.Append(" + ");
                Tekst.Append(Oplossing[I].ToString());
                string Naam = mOptieTypes[I].Opties[Oplossing[I]].Naam;
                if (Naam != "")
                {
                    Tekst.Append(": ");
                    Tekst.Append(Naam);
                }
            }
        }
        /// <summary>
        /// StartLogging
        /// </summary>
        #endregion

        #region Private methoden

        private void StartLogging()
        {
            // With an empty name mLog stays null, so every WriteLog call does nothing.
            if (mLogBestandsNaam != "")
            {
                try
                {
                    // AppendText adds to an existing file instead of replacing it.
                    mLog = File.AppendText(mLogBestandsNaam);
                }
                catch
                {
                    // A file that cannot be opened switches logging off instead of stopping the
                    // solve.
                    mLog = null;
                    return;
                }
                mLog.WriteLine("----- Logging gestart op " + DateTime.Now.ToString() + "-----");
                mStartTick = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// EndLogging
        /// </summary>
        private void EndLogging()
        {
            if (mLog != null)
            {
                mLog.WriteLine("----- Logging gestopt op " + DateTime.Now.ToString() + "-----");
                mLog.Close();
                // Set to null so that later WriteLog calls are ignored.
                mLog = null;
            }
        }

        /// <summary>
        /// WriteLog
        /// </summary>
        private void WriteLog(string LogTekst)
        {
            if (mLog != null)
            {
                long TickFromStart = DateTime.Now.Ticks - mStartTick;
                mLog.WriteLine(TickFromStart.ToString() + ": " + LogTekst);
                // Flushing after every line keeps the file complete up to the last entry even if
                // the process ends abruptly.
                mLog.Flush();
            }

        }

        /// <summary>
        /// CeckOpties
        /// </summary>
        private void CheckOpties()
        {
            if (mOptieTypes.Count == 0)
                throw new LorsaLin.DhException("Er zijn totaal geen keuzemogelijkheden in de BranchBound oplosser");
            // Seeded with the first count so the loop below can raise it to the largest.
            mMaxOptieLengte = mOptieTypes[0].Opties.Count;
            for (int I = 0; I < mOptieTypes.Count; I++)
            {
                // A type without options would leave no combination at all, so it is rejected.
                if (mOptieTypes[I].Opties.Count == 0)
                    throw new LorsaLin.DhException("Er zijn voor optietype " + I.ToString() + " geen keuzemogelijkheden in de BranchBound oplosser");
                if (mOptieTypes[I].Opties.Count > mMaxOptieLengte)
                    mMaxOptieLengte = mOptieTypes[I].Opties.Count;
            }

        }

        /// <summary>
        /// VolgendeOplossing
        /// </summary>
        private bool VolgendeOplossing(DhBranchBoundOplossing Oplossing)
        {
            // Counts once per call; blocks skipped for exclusions are added further down.
            mHuidigeOplossingsIndex++;
            int I = 0;
            while (I < mOptieTypes.Count)
            {
                // If this digit can still grow, it is incremented; otherwise it resets to 0 and
                // the carry moves to the next type.
                if (Oplossing[I] < mOptieTypes[I].Opties.Count - 1)
                {
                    Oplossing[I]++;
                    // Without a lookup no pair is forbidden, so every step is accepted.
                    if (mUitsluitingZoekLijst == null)
                        return true; // Geen uitsluitingsproblemen: gereed


                    // Only types 0..I changed in this step, so only pairs involving them are
                    // tested; the first combination has not been tested at all, so all its pairs are.
                    int IndexVanUitsGeslotenOptieType = IsOplossingUitgezonderd(Oplossing, mHuidigeOplossingsIndex == 0 ? mOptieTypes.Count - 1 : I);
                    if (IndexVanUitsGeslotenOptieType < 0)
                        return true; // Geen uitsluitingsproblemen: gereed
                    // Oplossing is uitgesloten. Stel Index in op laatste niet uitgezonderde oplossing
                    int Deler = 1;
                    // The forbidden pair involves type K (the returned index) and a higher type,
                    // so every combination that differs only in types below K contains it as well.
                    // Those digits are zero at this point, so the whole block of Deler = product
                    // of their counts is skipped. For counts 2, 3, 4 and K = 2, Deler is 6.
                    for (int J = 0; J < IndexVanUitsGeslotenOptieType; J++)
                    {
                        Deler *= mOptieTypes[J].Opties.Count;
                        Oplossing[J] = 0;
                    }
                    // The loop resumes at type K: it increments that digit, or carries past it
                    // when the digit is already at its last option.
                    I = IndexVanUitsGeslotenOptieType;
                    // Adding the block size keeps the index equal to the odometer position of the
                    // next combination the loop produces.
                    mHuidigeOplossingsIndex+=Deler;
                }
                else
                {
                    Oplossing[I] = 0;
                    I++;
                }
            }
            // Every digit has carried past its last option, so the search space is exhausted.
            return false; // Geen oplossingen meer aanwezig
        }

        private bool IsValideOplossing(DhBranchBoundOplossing Oplossing)
        {
            // Conditions run in list order; the first one that fails ends the test and is logged
            // by its position.
            for (int I = 0; I < mVoorwaardeFuncties.Count; I++)
                if (!mVoorwaardeFuncties[I](this, Oplossing))
                {
                    if (mLog != null)
                        WriteLog(OplossingToString(Oplossing) + " voldoet niet aan voorwaarde " + I.ToString());
                    return false;
                }
            return true;
        }
  

        /// <summary>
        /// IsOplossingUitgezonderd
        /// </summary>
        public int IsOplossingUitgezonderd(DhBranchBoundOplossing Oplossing, int TotEnMetTypeIndex)
        {
            // Returns the lower type index of the first forbidden pair, scanning lower types
            // first, or -1 if none is found. Pair (I, J) with I < J is read from row J at the
            // column of I, which matches how VoegUitsluitingToe stores the larger flat index as
            // the row. With width 3, type 0 option 1 and type 2 option 1 are read at row 7, column
            // 1.
            if (mUitsluitingZoekLijst != null)
            {
                for (int I = 0; I <= TotEnMetTypeIndex; I++)
                {
                    int ZoekIndexI = I * mMaxOptieLengte + Oplossing[I];
                    for (int J = I + 1; J < mOptieTypes.Count; J++)
                    {
                        int ZoekIndexJ = J * mMaxOptieLengte + Oplossing[J];
                        // Rows of options without any exclusion stay null, so null is checked
                        // first.
                        if (mUitsluitingZoekLijst[ZoekIndexJ] != null)
                            if (mUitsluitingZoekLijst[ZoekIndexJ][ZoekIndexI])
                                return I;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// VerwerkOplossing. Vooral de plaatsing in de rij met oplossingen is interessant
        /// </summary>
        private void VerwerkOplossing(DhBranchBoundOplossing Oplossing)
        {
            if (mLog != null)
                WriteLog(OplossingToString(Oplossing) + " heeft doelwaarde " + Oplossing.Waarde.ToString());

            // The first scored solution always enters the empty list. After that, when a tolerance
            // is set, a value more than DoelTolerantie below the current best is dropped.
            if (mOplossingen.Count == 0)
            {
                mOplossingen.Add(Oplossing.Copy());
                return;
            }

            // Kijk eerst of we wel de potentie hebben om in mOplossingen te komen:
            if (mDoelTolerantie > 0)
                if (mOplossingen[0].Waarde > Oplossing.Waarde + mDoelTolerantie)
                    return; // Oplossing te slecht om toe te voegen

            // Zoek de plaats in de lijst waar we deze oplossing willen toevoegen

            int Index=0;
            // The search stops at the first entry with a strictly lower value, so equal values are
            // placed after the existing ones and the list stays descending.
            bool Gevonden = false;
            while (Index < mOplossingen.Count && !Gevonden)
            {
                if (mOplossingen[Index].Waarde < Oplossing.Waarde)
                    Gevonden = true;
                else
                    Index++;

            }
            if (Gevonden)
            {
                // A copy is stored because VolgendeOplossing keeps changing the same working
                // object; storing it directly would let later steps overwrite results.
                mOplossingen.Insert(Index, Oplossing.Copy());
                // When over the cap, the lowest entry falls off the end.
                if (mMaxTeVindenOplossingen>0)
                    if (mOplossingen.Count > mMaxTeVindenOplossingen)
                        mOplossingen.RemoveAt(mOplossingen.Count - 1);
                // A new best raises the threshold, so entries at the bottom may now be out of
                // range.
                if (Index == 0 && mDoelTolerantie > 0)
                {
                    // Alle oplossingen moeten nog getest worden. Mogelijk zijn er inmiddels
                    // oplossingen die niet meer bij de bovenste "range" horen
                    int I = mOplossingen.Count - 1;
                    // Example with tolerance 0.5 and list 10.4, 10, 9.8, 9.6: 10.4 > 9.6 + 0.5
                    // removes 9.6; 10.4 > 9.8 + 0.5 removes 9.8; 10.4 > 10 + 0.5 fails and the
                    // loop stops.
                    bool GrotereWaardeGevonden = true;
                    while (I >= 0 && GrotereWaardeGevonden)
                    {
                        // Because the list is descending, every entry above the first one still in
                        // range is in range too.
                        GrotereWaardeGevonden = mOplossingen[0].Waarde > mOplossingen[I].Waarde + mDoelTolerantie;
                        if (GrotereWaardeGevonden)
                        {
                            mOplossingen.RemoveAt(I);
                            I--;
                        }
                    }
                }


            }
            else
            {
                // A value not above any entry is appended at the end only when there is no cap or
                // there is still room.
                if (mMaxTeVindenOplossingen == 0 || mOplossingen.Count < mMaxTeVindenOplossingen)
                    mOplossingen.Add(Oplossing.Copy());
            }


        }

        /// <summary>
        /// OplossingToString
        /// </summary>
        private string OplossingToString(DhBranchBoundOplossing Oplossing)
        {
            // Adds a "Oplossing " prefix for log lines.
            StringBuilder Tekst = new StringBuilder();
            Tekst.Append("Oplossing ");
            OplossingToString(Oplossing, Tekst);
            return Tekst.ToString();
        }

        /// <summary>
        /// InitialiseerUitsluitingen
        /// </summary>
        private void InitialiseerUitsluitingen()
        {
           // Opmerking: we sluiten altijd vanuit de kleinste optietypeindex naar de grootste !!!!!!!!
           // Hierdoor hebben we in IsOplossingUitgezonderd minder tests te doen
           
           for (int I = 0; I < mUitsluitingen.Count; I++)
           {
                // The lookup is created only when the first rule appears, so without rules it
                // stays null.
                if (mUitsluitingZoekLijst == null)
                    InitialiseerUitsluitingZoekLijst();
                // With width 3, type 1 option 2 maps to 1 * 3 + 2 = 5.
                int Van = mUitsluitingen[I].OptieTypeIndexVan * mMaxOptieLengte + mUitsluitingen[I].OptieIndexVan;
                int Naar = mUitsluitingen[I].OptieTypeIndexNaar * mMaxOptieLengte + mUitsluitingen[I].OptieIndexNaar;
                VoegUitsluitingToe(Van, Naar);
           }

        }

        /// <summary>
        /// InitialiseerBeperkingen
        /// </summary>
        private void InitialiseerBeperkingen()
        {
            for (int I = 0; I < mBeperkingen.Count; I++)
            {
                if (mUitsluitingZoekLijst == null)
                    InitialiseerUitsluitingZoekLijst();
                // Te marks which options of the target type the rule allows.
                int Aantal = mOptieTypes[mBeperkingen[I].OptieTypeIndexNaar].Opties.Count;
                List<bool> Te = new List<bool>(Aantal);
                for (int J = 0; J < Aantal; J++)
                    Te.Add(false);
                for (int J = 0; J < mBeperkingen[I].OptieIndexenNaar.Count; J++)
                    Te[mBeperkingen[I].OptieIndexenNaar[J]] = true;

                // Each source option combined with each option not allowed on the target type
                // becomes one exclusion. For example, type 0 option 1 allowing only options 0 and
                // 2 of a three-option type 2 excludes pair (0,1)-(2,1).
                for (int J = 0; J < mBeperkingen[I].OptieIndexenVan.Count; J++)
                {
                    for (int K = 0; K < Aantal; K++)
                        if (!Te[K])
                        {
                            int Van = mBeperkingen[I].OptieTypeIndexVan * mMaxOptieLengte + mBeperkingen[I].OptieIndexenVan[J];
                            int Naar = mBeperkingen[I].OptieTypeIndexNaar * mMaxOptieLengte + K;
                            // A restriction may point from a higher type to a lower one, so the
                            // smaller flat index is passed first, as VoegUitsluitingToe requires.
                            if (Van < Naar)
                                VoegUitsluitingToe(Van, Naar);
                            else
                                VoegUitsluitingToe(Naar, Van);
                        }
                }
            }
        }

        /// <summary>
        /// InitialiseerUitsluitingZoekLijst
        /// </summary>
        private void InitialiseerUitsluitingZoekLijst()
        {
            // One null slot per type * width; slots beyond a type's own option count stay unused,
            // and rows are created only when needed.
            mUitsluitingZoekLijst = new List<List<bool>>(mOptieTypes.Count * mMaxOptieLengte);
            for (int I = 0; I < mOptieTypes.Count * mMaxOptieLengte; I++)
                mUitsluitingZoekLijst.Add(null);
        }

        /// <summary>
        /// VoegUitsluitingToe
        /// </summary>
        private void VoegUitsluitingToe(int Van, int Naar)
        {
            // Precondition: the smaller flat index comes first.
            if (Van > Naar)
                throw new LorsaLin.DhException("Uitsluitingenlijst wordt verkeerd gevuld");
            if (mUitsluitingZoekLijst[Naar] == null)
            {
                // Row Naar gets one bool for each lower flat index.
                mUitsluitingZoekLijst[Naar] = new List<bool>(Naar - 1);
                for (int I = 0; I < Naar; I++)
                    mUitsluitingZoekLijst[Naar].Add(false);
            }
            mUitsluitingZoekLijst[Naar][Van] = true;
        }

        /// <summary>
        /// BerekenAantalOplossingen
        /// </summary>
        private void BerekenAantalOplossingen()
        {
            // The product of all option counts; an empty OptieTypes list gives 1.
            mAantalTeBerekenenOplossingen = 1;
            for (int I = 0; I < mOptieTypes.Count; I++)
                mAantalTeBerekenenOplossingen *= (long)mOptieTypes[I].Opties.Count;
        }

        #endregion
    }
}
