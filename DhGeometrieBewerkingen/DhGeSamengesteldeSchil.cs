/*
 * Builds one combined DhGeGeometrie (DhgUit) from an ordered list of DhGeEnkelvoudigeSchil parts,
 * stacked along Y when IsWand is true and along Z otherwise. Each part is offset by the summed
 * Dikte of the parts before it, counting down from DikteTotaal minus Lokatie. MaakSchil drives the
 * build in a fixed order: boundaries and total Dikte first, then a design part spanning the whole
 * Dikte, then correction of the parts, and finally definitions, 3D model, 2.5D model and named
 * sections in a freshly created DhgUit. ZetDhg goes the other way and reads parts back from a
 * combined 2.5D model with the layout that Maak2D5Model writes.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    public class DhGeSamengesteldeSchil
    {

        #region private vars:

        /// <summary>
        /// Ordered parts. Index 0 gets the highest coordinate, starting at DikteTotaal - Lokatie,
        /// and each following part sits directly below the previous one.
        /// </summary>
        private List<DhGeEnkelvoudigeSchil> mSchildelen;

        /// <summary>
        /// Shift subtracted from every placement coordinate. It can only be written from outside.
        /// </summary>
        private double mLokatie;

        /// <summary>
        /// Passed only to the design part built in MaakOntwerpSchil.
        /// </summary>
        private string mWuid;

        /// <summary>
        /// Selects the stacking axis: Y when true, Z when false. CorrigeerSchildelen forces this
        /// value onto every part, and ZetDhg overwrites it with the value of the last part it
        /// reads.
        /// </summary>
        private bool mIsWand;

        /// <summary>
        /// Result of MaakSchil. Each call replaces it with a new instance, so a reference taken
        /// before the call does not see the new result.
        /// </summary>
        private DhGeGeometrie mDhgUit;

        /// <summary>
        /// Sum of all part Dikte values. Only BerekenLokatieBereik sets it.
        /// </summary>
        private double mDikteTotaal;

        /// <summary>
        /// Sorted cumulative part boundaries, plus the midpoint when no boundary already lies on
        /// it.
        /// </summary>
        private List<double> mLokatieBereik;
        #endregion

        #region Constructor:
        public DhGeSamengesteldeSchil()
        {
            mSchildelen = new List<DhGeEnkelvoudigeSchil>();
            mLokatie = 0;
            mWuid = "";
            mIsWand = false;
            mDhgUit = new DhGeGeometrie();
            mDikteTotaal = 0;
            mLokatieBereik = new List<double>();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The getter returns the live list, so parts that callers add here are the ones the next
        /// MaakSchil uses.
        /// </summary>
        public List<DhGeEnkelvoudigeSchil> Schildelen
        {
            get
            {
                return mSchildelen;
            }
            set
            {
                mSchildelen = value;
            }
        }

        public double Lokatie
        {
            set
            {
                mLokatie = value;
            }
        }

        public string Wuid
        {
            set
            {
                mWuid = value;
            }
        }

        public bool IsWand
        {
            get
            {
                return mIsWand;
            }
            set
            {
                mIsWand = value;
            }
        }

        public DhGeGeometrie DhgUit
        {
            get 
            { 
                return mDhgUit; 
            }
        }

        public double DikteTotaal
        {
            get
            {
                return mDikteTotaal;
            }
        }

        /// <summary>
        /// Returns the live list. It is refreshed only by a MaakSchil call that has at least one
        /// part.
        /// </summary>
        public List<double> LokatieBereik
        {
            get 
            { 
                return mLokatieBereik; 
            }
        }
        #endregion

        #region Public methoden:

        /// <summary>
        /// The order of these steps matters. BerekenLokatieBereik must run first because
        /// MaakOntwerpSchil reads mDikteTotaal. CorrigeerSchildelen must run before the Maak steps
        /// because they read each part's DhgUit.
        /// </summary>
        public void MaakSchil()
        {
            mDhgUit = new DhGeGeometrie();
            // With no parts, DhgUit stays empty, and DikteTotaal and LokatieBereik keep their
            // values from an earlier call.
            if(mSchildelen.Count == 0)
            {
                return;
            }

            BerekenLokatieBereik();
            DhGeGeometrie ontwerpDhg = MaakOntwerpSchil();
            CorrigeerSchildelen();
            MaakDefinities(ontwerpDhg);
            Maak3DModel(ontwerpDhg);
            Maak2D5Model(ontwerpDhg);
            MaakSnedes(ontwerpDhg);
        }

        /// <summary>
        /// Leest de schildelen uit een samengestelde geometrie
        /// </summary>
        /// <param name="DhgIn">Samengestelde geometrie met 2,5D model</param>
        public DhResultaat ZetDhg(DhGeGeometrie DhgIn)
        {
            // The list is cleared before any check runs. A rejected input therefore leaves no
            // parts, and a failure inside the loop leaves only the parts read before it.
            mSchildelen.Clear();

            if (DhgIn.Model2D5.Count == 0)
            {
                return new DhResultaat("2,5D model is leeg");
            }
            // Maak2D5Model always writes a DhGeAanklikPunt as the first element, so its absence
            // marks input this class did not produce.
            if (!(DhgIn.Model2D5[0] is DhGeAanklikPunt))
            {
                return new DhResultaat("2,5D model representeert geen samengestelde schil, want het heeft geen aanklikpunt");
            }

            // Example: 5 elements become 4, and the loop reads indices 1 to 3. With exactly 2
            // elements the count stays 2 and only index 1 is read. With 1 element nothing is read
            // and the result is success.
            int totaalSchilDelenInBestand = DhgIn.Model2D5.Count;
            if (totaalSchilDelenInBestand > 2)
            {
                totaalSchilDelenInBestand--; // het laatste is het ontwerpvlak, die niet meelezen
            }

            for (int i = 1; i < totaalSchilDelenInBestand; i++)
            {
                DhGeEnkelvoudigeSchil enkelvoudigeSchil = new DhGeEnkelvoudigeSchil();
                // The part reads its own data from element i of the combined geometry.
                DhResultaat dhr = enkelvoudigeSchil.UitSamengesteldeDhg(DhgIn, i);

                // Ik wil eenvoudig stoppen als het niet lukt om de data in te lezen met foutmelding
                if (!dhr.Resultaat)
                {
                    return dhr;
                }

                // This is overwritten on every iteration, so the IsWand of the last part read
                // wins.
                mIsWand = enkelvoudigeSchil.IsWand;
                mSchildelen.Add(enkelvoudigeSchil);
            }
            return new DhResultaat();
        }

        /// <summary>
        /// Sums the Dikte of the parts before Index, clamped to the list length. An Index of zero
        /// or below gives 0. Example: Dikte 100, 50, 20 gives GeefDikteTot(2) = 150 and
        /// GeefDikteTot(9) = 170.
        /// </summary>
        public double GeefDikteTot(int Index)
        {
            double som = 0;
            for (int i = 0; i < Index && i < mSchildelen.Count; i++)
            {
                som += mSchildelen[i].Dikte;
            }
            return som;
        }

        #endregion

        #region Private methoden:

        /// <summary>
        /// Example: Dikte 100, 50, 20 gives boundaries [0, 100, 150, 170] and a total of 170. The
        /// midpoint 85 matches no boundary, so it is added and the list is sorted to [0, 85, 100,
        /// 150, 170]. Dikte 100, 100 gives [0, 100, 200], and the midpoint 100 already exists, so
        /// nothing is added.
        /// </summary>
        private void BerekenLokatieBereik()
        {
            mLokatieBereik = new List<double>();
            double lokatie = 0;
            mLokatieBereik.Add(lokatie);

            for (int i = 0; i < mSchildelen.Count; i++)
            {
                lokatie += mSchildelen[i].Dikte;
                mLokatieBereik.Add(lokatie);
            }
            // The total equals the last boundary. It is stored before the midpoint search because
            // both the search and MaakOntwerpSchil need it.
            mDikteTotaal = lokatie;

            bool isMiddenLokatieNogToeTeVoegen = true;
            double middenLokatie = mDikteTotaal / 2;

            lokatie = 0;
            // The loop stops at the first boundary within DhGeRichting.HoekTolerantie of the
            // midpoint.
            for (int i = 0; i < mLokatieBereik.Count && isMiddenLokatieNogToeTeVoegen; i++)
            {
                isMiddenLokatieNogToeTeVoegen = Math.Abs(mLokatieBereik[i] - middenLokatie) > DhGeRichting.HoekTolerantie;
            }

            if (isMiddenLokatieNogToeTeVoegen)
            {
                mLokatieBereik.Add(middenLokatie);
                mLokatieBereik.Sort();
            }
        }

        /// <summary>
        /// A part that already has geometry is rebuilt only when its IsWand differs from the
        /// combined value. A part without DhgUit, or whose DhgUit has no geometry, always gets
        /// IsWand set and is rebuilt.
        /// </summary>
        private void CorrigeerSchildelen()
        {
            for (int i = 0; i < mSchildelen.Count; i++)
            {
                if(mSchildelen[i].DhgUit != null && mSchildelen[i].DhgUit.BevatGeometrie)
                {
                    if (mIsWand != mSchildelen[i].IsWand)
                    {
                        mSchildelen[i].IsWand = mIsWand;
                        mSchildelen[i].MaakSchil();
                    }
                }
                else
                {
                    mSchildelen[i].IsWand = mIsWand;
                    mSchildelen[i].MaakSchil();
                }
                
            }
        }

        /// <summary>
        /// Builds a single part spanning the full DikteTotaal with OffsetType Halverwege and a
        /// fixed CadCode_Grondstof and GrondstofId. Its DhgUit is used only when there is more than
        /// one part.
        /// </summary>
        private DhGeGeometrie MaakOntwerpSchil()
        {
            DhGeEnkelvoudigeSchil ontwerpSchil = new DhGeEnkelvoudigeSchil()
            {
                Dikte = mDikteTotaal,
                CadCode_Grondstof = "ON",
                GrondstofId = new Guid("549df119-33b1-459d-a46c-060c46acef8a"),
                IsWand = mIsWand,
                OffsetType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.Halverwege,
                Wuid = mWuid
                
            };
            ontwerpSchil.MaakSchil();

            return ontwerpSchil.DhgUit;
        }

        /// <summary>
        /// The design definitions are merged only when there is more than one part, which matches
        /// the cases where the design element is also placed in the models and sections.
        /// </summary>
        private void MaakDefinities(DhGeGeometrie OntwerpDhg)
        {
            for (int i = 0; i < mSchildelen.Count; i++)
            {
                mDhgUit.MergeDefinities(mSchildelen[i].DhgUit);
            }
            if (mSchildelen.Count > 1)
            {
                mDhgUit.MergeDefinities(OntwerpDhg);
            }
            
        }

        /// <summary>
        /// lokatie starts at the upper boundary of part 0 (DikteTotaal - Lokatie). AchterOfBoven
        /// places a part at its upper boundary, VoorOfOnder at its lower boundary, and any other
        /// OffsetType at its middle. Example: Dikte 100 and 50 with Lokatie 0 give a total of 150.
        /// A Halverwege part 0 goes to 150 - 50 = 100, and a VoorOfOnder part 1 goes to 50 - 50 =
        /// 0.
        /// </summary>
        private void Maak3DModel(DhGeGeometrie OntwerpDhg)
        {
            double lokatie = mDikteTotaal - mLokatie;
            for (int i = 0; i < mSchildelen.Count; i++)
            {
                // Each part's first 3D element is used. The copy is transformed, not the part's
                // own element.
                DhGeModelPlaatsing mp = mSchildelen[i].DhgUit.Model3D[0] as DhGeModelPlaatsing;
                if (mp != null)
                {
                    mp = mp.Copy() as DhGeModelPlaatsing;
                    DhGePunt punt;
                    if (mIsWand)
                    {
                        punt = new DhGePunt(0, lokatie, 0);

                        switch (mSchildelen[i].OffsetType)
                        {
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven:
                                punt = new DhGePunt(0, lokatie, 0);
                                break;
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.VoorOfOnder:
                                punt = new DhGePunt(0, lokatie - mSchildelen[i].Dikte, 0);
                                break;
                            default:
                                punt = new DhGePunt(0, lokatie - mSchildelen[i].Dikte / 2, 0);
                                break;
                        }

                    }
                    else
                    {
                        punt = new DhGePunt(0, 0, lokatie);

                        switch (mSchildelen[i].OffsetType)
                        {
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven:
                                punt = new DhGePunt(0, 0, lokatie);
                                break;
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.VoorOfOnder:
                                punt = new DhGePunt(0, 0, lokatie - mSchildelen[i].Dikte);
                                break;
                            default:
                                punt = new DhGePunt(0, 0, lokatie - mSchildelen[i].Dikte / 2);
                                break;
                        }
                    }
                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.Verplaats(punt);
                    mp.Transformeer(transformatie);
                    mDhgUit.Model3D.Add(mp as DhGe0DElement);
                }
                // lokatie still decreases when a part's element is skipped, so later parts keep
                // their positions.
                lokatie -= mSchildelen[i].Dikte;
            }
            if (mSchildelen.Count > 1)
            {
                // Unlike the per-part elements, this element is taken from OntwerpDhg without Copy
                // and then modified and added.
                DhGeModelPlaatsing mp = OntwerpDhg.Model3D[0] as DhGeModelPlaatsing;
                mp.SchaalSet = new DhGeSchaalSet(true);
                mp.SchaalSet[0] = false;
                mp.SchaalSet[1] = false;
                mp.SchaalSet[2] = false;
                mp.SchaalSet[3] = false;
                mp.SchaalSet[4] = false;
                mp.SchaalSet[5] = false;
                mp.SchaalSet[6] = false;
                DhGePunt punt;
                if (mIsWand)
                {
                    // This centres the design element at DikteTotaal / 2 - Lokatie, the same spot
                    // a Halverwege part spanning the whole Dikte would get.
                    punt = new DhGePunt(0, (mDikteTotaal / 2) - mLokatie, 0);
                }
                else
                {
                    punt = new DhGePunt(0, 0, (mDikteTotaal / 2) - mLokatie);
                }
                DhGeTransformatie transformatie = new DhGeTransformatie();
                transformatie.Verplaats(punt);
                mp.Transformeer(transformatie);
                mDhgUit.Model3D.Add(mp as DhGe0DElement);
            }
        }

        /// <summary>
        /// Writes the layout that ZetDhg expects. A DhGeAanklikPunt comes first, then one element
        /// per part in list order, and the design element comes last when there is more than one
        /// part. ZetDhg drops that last element when the count exceeds 2. Placement and offsets
        /// follow the same rules as Maak3DModel.
        /// </summary>
        private void Maak2D5Model(DhGeGeometrie OntwerpDhg)
        {

            DhGePunt orgineel;
            if (mIsWand)
            {
                orgineel = new DhGePunt(0, mDikteTotaal - mLokatie, 0);
            }
            else
            {
                orgineel = new DhGePunt(0, 0, mDikteTotaal - mLokatie);
            }

            // The click point sits at the upper boundary of part 0 on the stacking axis.
            DhGeAanklikPunt aanklikPunt = new DhGeAanklikPunt(orgineel, new DhGeSchaalSet(false));
            mDhgUit.Model2D5.Add(aanklikPunt);

            double lokatie = mDikteTotaal - mLokatie;

            for (int i = 0; i < mSchildelen.Count; i++)
            {
                DhGeModelPlaatsing mp = mSchildelen[i].DhgUit.Model2D5[0] as DhGeModelPlaatsing;
                if (mp != null)
                {
                    mp = mp.Copy() as DhGeModelPlaatsing;

                    DhGePunt punt;
                    if (mIsWand)
                    {
                        punt = new DhGePunt(0, lokatie, 0);

                        switch (mSchildelen[i].OffsetType)
                        {
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven:
                                punt = new DhGePunt(0, lokatie, 0);
                                break;
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.VoorOfOnder:
                                punt = new DhGePunt(0, lokatie - mSchildelen[i].Dikte, 0);
                                break;
                            default:
                                punt = new DhGePunt(0, lokatie - mSchildelen[i].Dikte / 2, 0);
                                break;
                        }
                    }
                    else
                    {
                        punt = new DhGePunt(0, 0, lokatie);

                        switch (mSchildelen[i].OffsetType)
                        {
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven:
                                punt = new DhGePunt(0, 0, lokatie);
                                break;
                            case DhGeEnkelvoudigeSchil.OffsetTypeEnum.VoorOfOnder:
                                punt = new DhGePunt(0, 0, lokatie - mSchildelen[i].Dikte);
                                break;
                            default:
                                punt = new DhGePunt(0, 0, lokatie - mSchildelen[i].Dikte / 2);
                                break;
                        }
                    }
                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.Verplaats(punt);
                    mp.Transformeer(transformatie);
                    mDhgUit.Model2D5.Add(mp as DhGe0DElement);
                }
                lokatie -= mSchildelen[i].Dikte;
            }
            if (mSchildelen.Count > 1)
            {
                DhGeModelPlaatsing mp = OntwerpDhg.Model2D5[0] as DhGeModelPlaatsing;
                mp.SchaalSet = new DhGeSchaalSet(true);
                mp.SchaalSet[0] = false;
                mp.SchaalSet[1] = false;
                mp.SchaalSet[2] = false;
                mp.SchaalSet[3] = false;
                mp.SchaalSet[4] = false;
                mp.SchaalSet[5] = false;
                mp.SchaalSet[6] = false;
                DhGePunt punt;
                if (mIsWand)
                {
                    punt = new DhGePunt(0, (mDikteTotaal / 2) - mLokatie, 0);
                }
                else
                {
                    punt = new DhGePunt(0, 0, (mDikteTotaal / 2) - mLokatie);
                }
                DhGeTransformatie transformatie = new DhGeTransformatie();
                transformatie.Verplaats(punt);
                mp.Transformeer(transformatie);
                mDhgUit.Model2D5.Add(mp as DhGe0DElement);
            }

            // Marks the 2.5D model with the info key PlaatsGedrag and the value Schil.
            mDhgUit.Model2D5.ZetInfo("PlaatsGedrag", "Schil");
        }

        /// <summary>
        /// The order of these calls sets the order of the sections in DhgUit.Snedes. Each call adds
        /// nothing when the needed named section is missing.
        /// </summary>
        private void MaakSnedes(DhGeGeometrie OntwerpDhg)
        {
            if (mIsWand)
            {
                MaakSnedesInDeHoogte("binnenaanzicht", false);
                MaakSnedesInDeHoogte("buitenaanzicht", true);
                MaakSnedesInDeHoogte("niet omlijnd buitenaanzicht", true);

                MaakSnedesNaastElkaar("aanzicht", OntwerpDhg);
                MaakSnedesNaastElkaar("snede", OntwerpDhg);
            }
            else
            {
                MaakSnedesInDeHoogte("onderaanzicht", false);

                MaakSnedesNaastElkaar("vooraanzicht", OntwerpDhg);

                MaakSnedesInDeHoogte("bovenaanzicht", true);
                MaakSnedesNaastElkaar("snede naar achter", OntwerpDhg);

                MaakSnedesInDeHoogte("niet omlijnd bovenaanzicht", true);
            }
        }

        /// <summary>
        /// Uses part 0's section named SnedeNaam as an element-free template and places each part
        /// at the middle of its height band. When Oplopend is true, y starts at DikteTotaal -
        /// Lokatie, falls by each Dikte, and parts are appended. Otherwise y starts at Lokatie -
        /// DikteTotaal, rises, and parts are inserted at index 0, so the parts end up in reverse
        /// order ahead of the click point. Example: Dikte 100 and 50 with Lokatie 0 give 100 and 25
        /// when rising, or -100 and -25 otherwise.
        /// </summary>
        private void MaakSnedesInDeHoogte(string SnedeNaam, bool Oplopend)
        {
           
            // When part 0 lacks this section, nothing is built for this name.
            int index = mSchildelen[0].DhgUit.Snedes.IndexOf(SnedeNaam);
            if (index < 0)
            {
                return;
            }
            DhGe2DModel snede = mSchildelen[0].DhgUit.Snedes[index].CopyElementloos() as DhGe2DModel;

            // Aanklikpunt onder aan de samengestelde snede
            DhGeAanklikPunt aanklikPunt = new DhGeAanklikPunt(new DhGeSchaalSet(true));
            double y;
            if (Oplopend)
            {
                y = mDikteTotaal - mLokatie;
            }
            else
            {
                y = mLokatie - mDikteTotaal;
            }
            aanklikPunt.HoogteInfo = new DhGeHoogteInfo(y, 0);
            snede.Add(aanklikPunt);

            for (int i = 0; i < mSchildelen.Count; i++ )
            {
                index = mSchildelen[i].DhgUit.Snedes.IndexOf(SnedeNaam);
                if (index < 0)
                {
                    // When any later part lacks the section, the method returns before the final
                    // Add, so this section is left out of DhgUit entirely.
                    return;
                }
                // Only the first element of the part's section is placed.
                DhGeModelPlaatsing mp = mSchildelen[i].DhgUit.Snedes[index][0] as DhGeModelPlaatsing;
                if (mp != null)
                {
                    mp = mp.Copy() as DhGeModelPlaatsing;

                    double lokatie;
                    if (Oplopend)
                    {
                        lokatie = y - mSchildelen[i].Dikte / 2;
                    }
                    else
                    {
                        lokatie = y + mSchildelen[i].Dikte / 2;
                    }
                    mp.HoogteInfo = new DhGeHoogteInfo(lokatie, 0);

                    if (Oplopend)
                    {
                        snede.Add(mp as DhGe0DElement);
                    }
                    else
                    {
                        snede.Insert(0, mp as DhGe0DElement);
                    }
                }


                if (Oplopend)
                {
                    // y moves to the next part's boundary whether or not the part's element was
                    // placed.
                    y -= mSchildelen[i].Dikte;
                }
                else
                {
                    y += mSchildelen[i].Dikte;
                }
            }

            mDhgUit.Snedes.Add(snede);
        }

        /// <summary>
        /// Places the parts side by side along Y, whatever IsWand is, with the same offset rules as
        /// Maak3DModel. "vooraanzicht" falls back to a section named "aanzicht" and "snede naar
        /// achter" falls back to "snede". The result always carries the requested SnedeNaam.
        /// </summary>
        private void MaakSnedesNaastElkaar(string SnedeNaam, DhGeGeometrie OntwerpDhg)
        {

            int index = mSchildelen[0].DhgUit.Snedes.IndexOf(SnedeNaam);
            if (index < 0)
            {
                // Reserve
                if (SnedeNaam == "vooraanzicht")
                {
                    index = mSchildelen[0].DhgUit.Snedes.IndexOf("aanzicht");
                }
                else if (SnedeNaam == "snede naar achter")
                {
                    index = mSchildelen[0].DhgUit.Snedes.IndexOf("snede");
                }

                if (index < 0)
                {
                    return;
                }
            }
            DhGe2DModel snede = mSchildelen[0].DhgUit.Snedes[index].CopyElementloos() as DhGe2DModel;
            // The name is set explicitly because the template may come from the fallback section.
            snede.SnedeNaam = SnedeNaam;

            // Aanklikpunt onder aan de samengestelde snede
            DhGeAanklikPunt aanklikPunt = new DhGeAanklikPunt(new DhGeSchaalSet(true));
            // Starts at part 0's upper boundary. The click point uses the same value as its Y
            // coordinate.
            double lokatie = mDikteTotaal - mLokatie;
            aanklikPunt.Punt = new DhGePunt(0, lokatie, 0);
            snede.Add(aanklikPunt);

            for (int i = 0; i < mSchildelen.Count; i++)
            {
                index = mSchildelen[i].DhgUit.Snedes.IndexOf(SnedeNaam);
                if (index < 0)
                {
                    // Reserve
                    if (SnedeNaam == "vooraanzicht")
                    {
                        index = mSchildelen[i].DhgUit.Snedes.IndexOf("aanzicht");
                    }
                    else if (SnedeNaam == "snede naar achter")
                    {
                        index = mSchildelen[i].DhgUit.Snedes.IndexOf("snede");
                    }

                    if (index < 0)
                    {
                        // When a part has neither the section nor its fallback, the section is
                        // dropped without being added.
                        return;
                    }
                }
                DhGeModelPlaatsing mp = mSchildelen[i].DhgUit.Snedes[index][0] as DhGeModelPlaatsing;
                if (mp != null)
                {
                    mp = mp.Copy() as DhGeModelPlaatsing;
                    // Each part copy gets a fresh SchaalSet that is true everywhere except flags 7
                    // to 14.
                    mp.SchaalSet = new DhGeSchaalSet(true);
                    mp.SchaalSet[7] = false;
                    mp.SchaalSet[8] = false;
                    mp.SchaalSet[9] = false;
                    mp.SchaalSet[10] = false;
                    mp.SchaalSet[11] = false;
                    mp.SchaalSet[12] = false;
                    mp.SchaalSet[13] = false;
                    mp.SchaalSet[14] = false;

                    DhGePunt punt = new DhGePunt(0, lokatie, 0);
                    switch (mSchildelen[i].OffsetType)
                    {
                        case DhGeEnkelvoudigeSchil.OffsetTypeEnum.AchterOfBoven:
                            punt = new DhGePunt(0, lokatie, 0);
                            break;
                        case DhGeEnkelvoudigeSchil.OffsetTypeEnum.VoorOfOnder:
                            punt = new DhGePunt(0, lokatie - mSchildelen[i].Dikte, 0);
                            break;
                        default:
                            punt = new DhGePunt(0, lokatie - mSchildelen[i].Dikte / 2, 0);
                            break;
                    }

                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.Verplaats(punt);
                    mp.Transformeer(transformatie);
                    snede.Add(mp as DhGe0DElement);
                }

                // lokatie moves on by Dikte even when the element was skipped, so later parts keep
                // their positions.
                lokatie -= mSchildelen[i].Dikte;
            }
            if (mSchildelen.Count > 1)
            {
                // The design section is looked up only under SnedeNaam, with no fallback name.
                // When it is missing, the method returns before the final Add, so the parts placed
                // above are not added to DhgUit.
                index = OntwerpDhg.Snedes.IndexOf(SnedeNaam);
                if (index < 0)
                {
                    return;
                }
                DhGeModelPlaatsing mp = OntwerpDhg.Snedes[index][0] as DhGeModelPlaatsing;
                if (mp != null)
                {
                    mp = mp.Copy() as DhGeModelPlaatsing;
                    // Unlike the parts, the design copy clears flags 0 to 6, the same flags
                    // cleared for the design element in the 3D and 2.5D models.
                    mp.SchaalSet = new DhGeSchaalSet(true);
                    mp.SchaalSet[0] = false;
                    mp.SchaalSet[1] = false;
                    mp.SchaalSet[2] = false;
                    mp.SchaalSet[3] = false;
                    mp.SchaalSet[4] = false;
                    mp.SchaalSet[5] = false;
                    mp.SchaalSet[6] = false;

                    // Centred at half the total Dikte minus Lokatie, which matches the design
                    // placement in the other models.
                    DhGePunt punt = new DhGePunt(0, DikteTotaal / 2 - mLokatie, 0);

                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.Verplaats(punt);
                    mp.Transformeer(transformatie);
                    snede.Add(mp as DhGe0DElement);
                }
            }

            mDhgUit.Snedes.Add(snede);
        }
        #endregion
    }
}
