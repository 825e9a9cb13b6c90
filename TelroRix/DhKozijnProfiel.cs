/*
 * Defines an abstract profile that adds a SponningA pasvorm to DhKozijnBasisProfiel, reads boolean
 * flags from items of its instance, and writes itself as its own versioned XML element wrapped
 * around the base data. The pasvorm is built from the instance through DhKozijnPasvorm.Maak with a
 * fixed set of item ids in the instance constructors and again after XmlRead, or copied from a
 * source profile. Static helpers compute a minimum profile width and height from the item minima
 * of two instances plus restmaat values from a DhKozijnFlexConfig. Further helpers pick a default
 * value that fits a bouwkundig range and copy ranges and values between items of two instances.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using System.Xml;
using System.Diagnostics;

namespace TelroRix
{
    /// <summary>
    /// Abstract base for profiles with one SponningA pasvorm; equality covers that pasvorm as well
    /// as the base data, and the debugger shows Naam.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public abstract class DhKozijnProfiel : DhKozijnBasisProfiel
    {
        #region blok constanten

        /// <summary>
        /// Name of the XML element that XmlWrite creates, so it must stay in step with any existing
        /// stored data that XmlRead has to read.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfiel";
        /// <summary>
        /// Version number written into that element by DhXml.XmlWriteVersion.
        /// </summary>
        private const int mKlasseVersie = 1;

        #endregion
        
        #region blok variabelen

        /// <summary>
        /// Held per profile and passed as owner to Maak and Copy; the protected parameterless
        /// constructor leaves it null until the property setter assigns it.
        /// </summary>
        private DhKozijnPasvorm mPasvormSponningA;

        #endregion

        #region blok constructie

        /// <summary>
        /// Creates a profile with no pasvorm; HeeftPasvormSponningA returns false until
        /// PasvormSponningA is set.
        /// </summary>
        protected DhKozijnProfiel()
        {
        }

        /// <summary>
        /// Fills the profile from XML; XmlRead also rebuilds the pasvorm from the instance that was
        /// read.
        /// </summary>
        public DhKozijnProfiel(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Builds the pasvorm from the given instance with the same item ids and enum values that
        /// XmlRead uses, so both paths give the same kind of pasvorm.
        /// </summary>
        public DhKozijnProfiel(DhInstantie instantie)
            : base(instantie)
        {
            mPasvormSponningA = DhKozijnPasvorm.Maak(instantie, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"), new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"), new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"), new Guid("a1732679-042c-4396-8d27-2a7e83421083"), new Guid("a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2"), DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningA, this);
        }

        /// <summary>
        /// Same as the instance constructor, but the base also receives the project model.
        /// </summary>
        internal DhKozijnProfiel(DhInstantie instantie, DhInstantiesModel project)
            : base(instantie, project)
        {
            mPasvormSponningA = DhKozijnPasvorm.Maak(instantie, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"), new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"), new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"), new Guid("a1732679-042c-4396-8d27-2a7e83421083"), new Guid("a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2"), DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningA, this);
        }

        /// <summary>
        /// Copies from bron, which must already have a non-null pasvorm; the copy is made with this
        /// profile as its new owner.
        /// </summary>
        protected DhKozijnProfiel(DhKozijnProfiel bron, bool temp)
            : base(bron, temp)
        {
            mPasvormSponningA = bron.mPasvormSponningA.Copy(this);
        }

        #endregion

        #region blok properties

        /// <summary>
        /// True only when the pasvorm exists, its Type is not Geen and it has a non-empty Naam; any
        /// one of these failing gives false.
        /// </summary>
        public bool HeeftPasvormSponningA
        {
            get
            {
                bool heeftPasvorm = false;

                if (PasvormSponningA != null && PasvormSponningA.Type != DhKozijnPasvormTypeEnum.Geen && !String.IsNullOrEmpty(PasvormSponningA.Naam))
                {
                    heeftPasvorm = true;
                }

                return heeftPasvorm;
            }
        }

        public DhKozijnPasvorm PasvormSponningA
        {
            get
            {
                return mPasvormSponningA;
            }
            set
            {
                 mPasvormSponningA = value;
            }
        }

        /// <summary>
        /// Reads the flag from a fixed instance item; a missing item, a null value or text that
        /// Boolean.TryParse rejects all give false, so only a value reading as "True" gives true.
        /// </summary>
        public bool HeeftGlaslatSponningA
        {
            get
            {
                bool heeftGlaslatSponA = false;

                DhItem item = Instantie.Items[new Guid("6c08089e-46c4-4e6e-b3cc-859031ff4a51")];

                if (item != null && item.Waarde != null)
                {
                    bool indicatie = false;

                    if (Boolean.TryParse(item.Waarde.ToString(), out indicatie))
                    {
                        heeftGlaslatSponA = indicatie;
                    }
                }

                return heeftGlaslatSponA;
            }
        }
        
        /// <summary>
        /// Reads its own item only when HeeftGlaslatSponningA is true; otherwise it returns false
        /// even if that item reads "True".
        /// </summary>
        public bool HeeftGlaslatGlaszettingProfielSponningA
        {
            get
            {
                bool heeftGlaslatGlaszettingProfielSponA = false;

                if (HeeftGlaslatSponningA)
                {
                    DhItem item = Instantie.Items[new Guid("c6d5bb29-49b0-4c84-9462-087341370d37")];

                    if (item != null && item.Waarde != null)
                    {
                        bool indicatie = false;

                        if (Boolean.TryParse(item.Waarde.ToString(), out indicatie))
                        {
                            heeftGlaslatGlaszettingProfielSponA = indicatie;
                        }
                    }
                }

                return heeftGlaslatGlaszettingProfielSponA;
            }
        }

        /// <summary>
        /// Same parsing as the flags above, but the item is fetched with GeefItem instead of the
        /// Items indexer; unreadable or missing values give false.
        /// </summary>
        public bool HeeftGlaszettingProfielSponningA
        {
            get
            {
                bool heeftGlaszettingProfielSponA = false;

                DhItem item = Instantie.GeefItem(new Guid("c60aafc5-ec8c-4bee-9db4-0b9293388064"));
                if (item != null && item.Waarde != null)
                {
                    bool indicatie = false;

                    if (Boolean.TryParse(item.Waarde.ToString(), out indicatie))
                    {
                        heeftGlaszettingProfielSponA = indicatie;
                    }
                }

                return heeftGlaszettingProfielSponA;
            }
        }

        #endregion
        
        #region blok methoden

        /// <summary>
        /// Checks the type first so the cast cannot yield null, then compares the pasvorm fully
        /// with EqualsVolledig before leaving the rest to the base; PasvormSponningA on this object
        /// must be non-null.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is DhKozijnProfiel)
                && PasvormSponningA.EqualsVolledig((obj as DhKozijnProfiel).PasvormSponningA)
                && base.Equals(obj);
        }

        /// <summary>
        /// Hashing on the base alone stays consistent with Equals, because two profiles that are
        /// equal here have also passed base.Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region blok data uitwisseling

        /// <summary>
        /// Creates the class element under ParentNode, stamps the version on it and lets the base
        /// write its data inside that element; the pasvorm itself is not written.
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement xmlNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xmlNode, mKlasseVersie);
            base.XmlWrite(xmlNode);
        }

        internal override void XmlRead(XmlNode ParentNode)
        {
            // Expects the layout written by XmlWrite. The A-rebate fit is not stored, so it is
            // rebuilt from the instance after reading.
            base.XmlRead(ParentNode.FirstChild);
            mPasvormSponningA = DhKozijnPasvorm.Maak(Instantie, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"), new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"), new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"), new Guid("a1732679-042c-4396-8d27-2a7e83421083"), new Guid("a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2"), DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningA, this);
        }

        #endregion

        #region blok statische methoden

        /// <summary>
        /// Looks up the opbouw item by id; if it is missing or not a DhItemOpbouw, the as-cast
        /// hands null to the extractor. Returns the ObjectId of the database object of the source
        /// opbouw found in the current search model.
        /// </summary>
        protected static Guid BepaalBronOpbouwDO(DhInstantie instantie, Guid opbouwItemId)
        {
            DhItemOpbouw item = instantie.Items[opbouwItemId] as DhItemOpbouw;
            return CYMELIA.DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(CYMELIA.Zoektocht.Model, item).DbObject.ObjectId;
        }

        /// <summary>
        /// Default split: a profile counts as one piece, so the list holds only this profile;
        /// derived types can override to return several.
        /// </summary>
        protected virtual List<DhKozijnBasisObject> SplitsSponningen()
        {
            return new List<DhKozijnBasisObject>() { this };
        }

        /// <summary>
        /// Convenience overload that uses the flex configuration of the current session.
        /// </summary>
        public static void BepaalMinimaleProfielAfmetingen(DhInstantie sponA, DhInstantie sponB, DhInstantie gat, out double? breedte, out double? hoogte)
        {
            BepaalMinimaleProfielAfmetingen(DhKozijnSessieFactory.Huidig().FlexConfiguratie, sponA, sponB, gat, out breedte, out hoogte);
        }

        /// <summary>
        /// Width comes from the first minimum of both sides, height from the larger second minimum
        /// plus the height restmaat. When sponB is null, the counterpart values are read from gat
        /// under other item ids, so gat must then be non-null.
        /// </summary>
        public static void BepaalMinimaleProfielAfmetingen(DhKozijnFlexConfig flexConfig,DhInstantie sponA, DhInstantie sponB, DhInstantie gat, out double? breedte, out double? hoogte)
        {
            // Both outputs start as null, so a height that works out to zero or less is returned
            // as null instead of 0.
            breedte = null;
            hoogte = null;

            if (flexConfig == null)
            {
                throw new DhKozijnException("Geen configuratie bekend voor variabele profielen. Kan minimale afmetingen niet bepalen.");
            }


            double min_profielsponningA1 = 0;
            double min_contraA1 = 0;
            double min_profielsponningA2 = 0;
            double min_contraA2 = 0;

            // The same three item ids are read from sponA here and from sponB below, so both
            // sponningen must carry these items.
            DhItem profielsponning1Item = sponA.Items[new Guid("d9e2a05a-1682-45f3-92b1-5f1acbccc5f5")];
            DhItem profielsponning2Item = sponA.Items[new Guid("22f351e5-72f1-443c-9688-098b1ae438b9")];
            DhItem pasvormType1Item = sponA.Items[new Guid("123dbca9-be0e-4cc9-a4a3-283a8076cc2a")];

            DhItem contra1Item = null;
            DhItem contra2Item = null;
            DhItem pasvormType2Item = null;

            // Missing items are an error rather than being treated as zero.
            if (profielsponning1Item == null || profielsponning2Item == null || pasvormType1Item == null)
            {
                throw new DhKozijnException("Sponning A is incompleet voor bepaling minimale afmetingen.");
            }

            if (sponB != null)
            {
                contra1Item = sponB.Items[new Guid("d9e2a05a-1682-45f3-92b1-5f1acbccc5f5")];
                contra2Item = sponB.Items[new Guid("22f351e5-72f1-443c-9688-098b1ae438b9")];
                pasvormType2Item = sponB.Items[new Guid("123dbca9-be0e-4cc9-a4a3-283a8076cc2a")];
            }
            else
            {
                contra1Item = gat.Items[new Guid("14c02e8a-88fc-4d07-aab1-04fa23c8aa41")];
                contra2Item = gat.Items[new Guid("7dac83ba-981d-4569-889f-71c46673fdbf")];
                pasvormType2Item = gat.Items[new Guid("28c6910e-a8bc-4761-b439-929ee51ad4b6")];
            }

            if (contra1Item == null || contra2Item == null || pasvormType2Item == null)
            {
                throw new DhKozijnException("Sponning B is incompleet voor bepaling minimale afmetingen.");
            }

            // A bouwkundig range takes priority: its minimum is used and Waarde is ignored even
            // when that minimum is null, which leaves the value at 0. Waarde is used only when
            // there is no range. Both must hold boxed doubles, because the unboxing casts accept
            // no other numeric type.
            if (profielsponning1Item.BouwkundigBereik != null)
            {
                object mindiepte = profielsponning1Item.BouwkundigBereik.GeefMinimum();
                if (mindiepte != null)
                {
                    min_profielsponningA1 = (double)mindiepte;
                }
            }
            else if (profielsponning1Item.Waarde != null)
            {
                min_profielsponningA1 = (double)profielsponning1Item.Waarde;
            }

            if (profielsponning2Item.BouwkundigBereik != null)
            {
                object minbreedte = profielsponning2Item.BouwkundigBereik.GeefMinimum();
                if (minbreedte != null)
                {
                    min_profielsponningA2 = (double)minbreedte;
                }
            }
            else if (profielsponning2Item.Waarde != null)
            {
                min_profielsponningA2 = (double)profielsponning2Item.Waarde;
            }

            // The counterpart's minima follow the same priority rule: range minimum first, else
            // Waarde, else 0.
            if (contra1Item.BouwkundigBereik != null)
            {
                object contraminbreedte = contra1Item.BouwkundigBereik.GeefMinimum();
                if (contraminbreedte != null)
                {
                    min_contraA1 = (double)contraminbreedte;
                }
            }
            else if (contra1Item.Waarde != null)
            {
                min_contraA1 = (double)contra1Item.Waarde;
            }

            if (contra2Item.BouwkundigBereik != null)
            {
                object contramindiepte = contra2Item.BouwkundigBereik.GeefMinimum();
                if (contramindiepte != null)
                {
                    min_contraA2 = (double)contramindiepte;
                }
            }
            else if (contra2Item.Waarde != null)
            {
                min_contraA2 = (double)contra2Item.Waarde;
            }


            // Convert.ToInt16 turns a null Waarde into 0, so two missing type values count as
            // equal types.
            var pasvormType1 = Convert.ToInt16(pasvormType1Item.Waarde);
            var pasvormType2 = (DhKozijnPasvormTypeEnum)(Convert.ToInt16(pasvormType2Item.Waarde));

            // Same pasvorm type on both sides adds the width restmaat between them: 20 and 15 with
            // a restmaat of 5 give 40; with different types the result is 35.
            if (pasvormType1 == (short)pasvormType2)
            {
                breedte = min_profielsponningA1 + flexConfig.MinimaleProfielRestmaatSponningBreedte + min_contraA1;
            }
            else
            {
                breedte = min_profielsponningA1 + min_contraA1;
            }

            // Height is the larger of the two second minima, each plus the height restmaat: 10 and
            // 12 with a restmaat of 3 give max(13, 15) = 15.
            double profielHoogte = 0.0;
            if (min_profielsponningA2 + flexConfig.MinimaleProfielRestmaatSponningHoogte > profielHoogte)
            {
                profielHoogte = min_profielsponningA2 + flexConfig.MinimaleProfielRestmaatSponningHoogte;
            }
            if (min_contraA2 + flexConfig.MinimaleProfielRestmaatSponningHoogte > profielHoogte)
            {
                profielHoogte = min_contraA2 + flexConfig.MinimaleProfielRestmaatSponningHoogte;
            }

            // Only a positive height is returned; 0 for both minima and a restmaat of 0 leave
            // hoogte null.
            if (profielHoogte > 0)
            {
                hoogte = profielHoogte;
            }
        }

        /// <summary>
        /// Convenience overload for a sponning and a contra, using the flex configuration of the
        /// current session.
        /// </summary>
        public static void BepaalMinimaleProfielAfmetingen(DhInstantie sponning, DhInstantie contra, out double? breedte, out double? hoogte)
        {
            BepaalMinimaleProfielAfmetingen(DhKozijnSessieFactory.Huidig().FlexConfiguratie ,sponning, contra, out breedte, out hoogte);
        }

        /// <summary>
        /// Same calculation as the sponA/sponB version, but the contra side reads its three values
        /// from its own item ids instead of the sponning ids.
        /// </summary>
        public static void BepaalMinimaleProfielAfmetingen(DhKozijnFlexConfig flexConfig, DhInstantie sponning, DhInstantie contra, out double? breedte, out double? hoogte)
        {
            breedte = null;
            hoogte = null;

            if (flexConfig == null)
            {
                throw new DhKozijnException("Geen configuratie bekend voor variabele profielen. Kan minimale afmetingen niet bepalen.");
            }

            double min_sponning_profieldikte = 0;
            double min_contra_profieldikte = 0;
            double min_sponning_profielbreedte = 0;
            double min_contra_profielbreedte = 0;

            // The sponning side uses the same three item ids as sponA in the other overload.
            DhItem sponning_dikteMinItem = sponning.Items[new Guid("d9e2a05a-1682-45f3-92b1-5f1acbccc5f5")];
            DhItem sponning_breedteMinItem = sponning.Items[new Guid("22f351e5-72f1-443c-9688-098b1ae438b9")];
            DhItem pasvormType1Item = sponning.Items[new Guid("123dbca9-be0e-4cc9-a4a3-283a8076cc2a")];

            DhItem contra_dikteMinItem = contra.Items[new Guid("6eda571b-909c-4faf-b8e6-9f05978144da")];
            DhItem contra_breedteMinItem = contra.Items[new Guid("050373cb-ed70-47e6-ade7-f4777be18e16")];
            DhItem pasvormType2Item = contra.Items[new Guid("a32348fe-d361-437f-9dc6-ae48b57de94f")];

            // All six items are required; any missing one stops the calculation with a single
            // shared message.
            if (sponning_dikteMinItem == null || sponning_breedteMinItem == null || pasvormType1Item == null || contra_dikteMinItem == null || contra_breedteMinItem == null || pasvormType2Item == null)
                {
                throw new DhKozijnException("Sponning of contra is incompleet voor bepaling minimale afmetingen.");
            }

            // Each minimum again prefers the bouwkundig range minimum, falls back to Waarde only
            // when there is no range, and stays 0 otherwise.
            if (sponning_dikteMinItem.BouwkundigBereik != null)
            {
                object mindiepte = sponning_dikteMinItem.BouwkundigBereik.GeefMinimum();
                if (mindiepte != null)
                {
                    min_sponning_profieldikte = (double)mindiepte;
                }
            }
            else if (sponning_dikteMinItem.Waarde != null)
            {
                min_sponning_profieldikte = (double)sponning_dikteMinItem.Waarde;
            }

            if (sponning_breedteMinItem.BouwkundigBereik != null)
            {
                object minbreedte = sponning_breedteMinItem.BouwkundigBereik.GeefMinimum();
                if (minbreedte != null)
                {
                    min_sponning_profielbreedte = (double)minbreedte;
                }
            }
            else if (sponning_breedteMinItem.Waarde != null)
            {
                min_sponning_profielbreedte = (double)sponning_breedteMinItem.Waarde;
            }

            if (contra_dikteMinItem.BouwkundigBereik != null)
            {
                object contraminbreedte = contra_dikteMinItem.BouwkundigBereik.GeefMinimum();
                if (contraminbreedte != null)
                {
                    min_contra_profieldikte = (double)contraminbreedte;
                }
            }
            else if (contra_dikteMinItem.Waarde != null)
            {
                min_contra_profieldikte = (double)contra_dikteMinItem.Waarde;
            }

            if (contra_breedteMinItem.BouwkundigBereik != null)
            {
                object contramindiepte = contra_breedteMinItem.BouwkundigBereik.GeefMinimum();
                if (contramindiepte != null)
                {
                    min_contra_profielbreedte = (double)contramindiepte;
                }
            }
            else if (contra_breedteMinItem.Waarde != null)
            {
                min_contra_profielbreedte = (double)contra_breedteMinItem.Waarde;
            }


            // Types are compared as short values; a null Waarde on either side becomes 0.
            var pasvormType1 = Convert.ToInt16(pasvormType1Item.Waarde);
            var pasvormType2 = (DhKozijnPasvormTypeEnum)(Convert.ToInt16(pasvormType2Item.Waarde));

            // Example: thicknesses of 18 and 22 with a width restmaat of 4 give 44 when the types
            // match, 40 when they differ.
            if (pasvormType1 == (short)pasvormType2)
            {
                breedte = min_sponning_profieldikte + flexConfig.MinimaleProfielRestmaatSponningBreedte + min_contra_profieldikte;
            }
            else
            {
                breedte = min_sponning_profieldikte + min_contra_profieldikte;
            }


            // Height takes the larger widths plus the height restmaat and is kept only when it is
            // positive, as in the other overload.
            double profielHoogte = 0.0;
            if (min_sponning_profielbreedte + flexConfig.MinimaleProfielRestmaatSponningHoogte > profielHoogte)
            {
                profielHoogte = min_sponning_profielbreedte + flexConfig.MinimaleProfielRestmaatSponningHoogte;
            }
            if (min_contra_profielbreedte + flexConfig.MinimaleProfielRestmaatSponningHoogte > profielHoogte)
            {
                profielHoogte = min_contra_profielbreedte + flexConfig.MinimaleProfielRestmaatSponningHoogte;
            }
            if (profielHoogte > 0)
            {
                hoogte = profielHoogte;
            }
        }

        /// <summary>
        /// Keeps huidig when it fits bouwkundig; otherwise it takes the first courant value that
        /// fits, else the bouwkundig minimum. Example: huidig 50, bouwkundig 60 to 100, courant
        /// list {40, 70, 80} gives 70.
        /// </summary>
        public static double BepaalDefault(double huidig, DhBereik bouwkundig, DhBereik courant)
        {
            // Double.MinValue marks that nothing has been chosen yet; the loops and the final
            // fallback test against it.
            double result = Double.MinValue;

            if (bouwkundig.VoldoetWaarde(huidig, eItemWaardeType.DhDouble))
            {
                result = huidig;
            }
            else
            {
                if (courant != null)
                {
                    // Courant parts are visited in order, and the guard below skips every part
                    // once a value has been found.
                    for (int i = 0; i < courant.Count; i++)
                    {
                        if (result == Double.MinValue)
                        {
                            // In a list, the first value that fits bouwkundig wins; the break
                            // leaves only the inner loop, and the outer guard then skips the
                            // remaining parts.
                            if (courant[i] is DhBereikLijst)
                            {
                                for (int j = 0; j < (courant[i] as DhBereikLijst).Waarden.Count; j++)
                                {
                                    if (bouwkundig.VoldoetWaarde((courant[i] as DhBereikLijst).Waarden[j], eItemWaardeType.DhDouble))
                                    {
                                        result = (double)(courant[i] as DhBereikLijst).Waarden[j];
                                        break;
                                    }
                                }
                            }
                            else if (courant[i] is DhBereikInterval && bouwkundig.VoldoetWaarde(courant[i].GeefMinimum(), eItemWaardeType.DhDouble))
                            {
                                result = (double)courant[i].GeefMinimum();
                                break;
                            }
                        }
                    }

                }

                // Nothing usable in courant, or courant is null: fall back to the bouwkundig
                // minimum, which must be a boxed double for the cast.
                if (result == Double.MinValue)
                {
                    result = (double)bouwkundig.GeefMinimum();
                }
            }

            return result;
        }

        /// <summary>
        /// Item ids come in as strings and go through the Guid constructor, so a malformed id
        /// throws a FormatException. A missing source item does nothing; the target item must exist
        /// whenever the source item does.
        /// </summary>
        public static void BereikEnWaardeOvernemen(DhInstantie vanInst, DhInstantie naarInst, string vanItemId, string naarItemId)
        {
            DhItem vanItem = vanInst.Items[new Guid(vanItemId)];
            if (vanItem != null)
            {
                DhItem naarItem = naarInst.Items[new Guid(naarItemId)];

                // Each part is copied only when the source has it, so null parts in the source
                // leave the target's existing values in place. WijzigStatus is set to DhGewijzigd
                // only when at least one part was copied.
                if (vanItem.BouwkundigBereik != null)
                {
                    naarItem.BouwkundigBereik = DhWaarde.Copy(eItemWaardeType.DhBereik, vanItem.BouwkundigBereik) as DhBereik;
                    naarItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                if (vanItem.CourantBereik != null)
                {
                    naarItem.CourantBereik = DhWaarde.Copy(eItemWaardeType.DhBereik, vanItem.CourantBereik) as DhBereik;
                    naarItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                // Waarde and DefaultWaarde are copied as doubles, while the two ranges are copied
                // as DhBereik.
                if (vanItem.Waarde != null)
                {
                    naarItem.Waarde = DhWaarde.Copy(eItemWaardeType.DhDouble, vanItem.Waarde);
                    naarItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                if (vanItem.DefaultWaarde != null)
                {
                    naarItem.DefaultWaarde = DhWaarde.Copy(eItemWaardeType.DhDouble, vanItem.DefaultWaarde);
                    naarItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
            }
        }

        #endregion
    }
}
