/*
 * Writes one tab-separated report listing, for each part object of the classes BDPDO, BDSDO and
 * BDPLDO, the properties it carries. RapporteerEigenschappenPerSoortDo deletes and recreates the
 * file, writes the title line, and runs the per-class routine three times on the same writer
 * before closing it. For each class, the properties of the class's item container set the column
 * slots, ordered by item name. They also supply fallback values through DhDbEigIcInfo. Each part
 * object then gets a marker line followed by one line per property it has, in that slot order.
 * Missing values, defaults, fixed values and ranges are taken from the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ValleZa;
using DhDbData.MemoryDb;
using LorsaLin;
using DorviNo;

namespace DhDbData.HealthChecks
{
    internal class DhDbRpEigsPerSoortDo
    {
        internal Opdrachten.DhDbOpdrachtHealthCheck HC;
        internal DhDbRpEigsPerSoortDo(Opdrachten.DhDbOpdrachtHealthCheck HC) { this.HC = HC; }

        internal void RapporteerEigenschappenPerSoortDo(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            // The classification column names are joined by tabs, so the title line has one column
            // per classification, placed just before the explanation column.
            string DelimiterStr = DhDbEigenschap.AlleClassificatiesToString("\t");
            string TitelStr = "naam\tsynoniemen\tverkorte naam\teenheid\tgetoonde eenheid\twaardetype\twaarde\tbereik\tdefault waarde\tforfaitaire waarde\tverplicht\tzoekbaar\taltijd tonen\tmethode\t" + DelimiterStr + "\ttoelichting\topmerkingen";
            string LogDirPad = DhDbFiler.GeefLogDirPad();
            string BestandsNaam = "RAPPORT_EIGS_PER_SOORT_DO.xls";
            DhDbFiler.DeleteFile(DhDbFiler.PathCombine(LogDirPad, BestandsNaam), "oud rapport", "RPEIGPSODO_RAPEIGPSODO_OLDRAP");
            // The sections for all three classes go into this one file, in the order of the calls
            // below.
            StreamWriter SWriter = new StreamWriter(DhDbFiler.PathCombine(LogDirPad, BestandsNaam), false, System.Text.Encoding.Default);
            SWriter.WriteLine(TitelStr);
            RapporteerEigenschappenPerSoortDoSub(DhDbKlasseEnum.BDPDO, SWriter, ref AantError);
            RapporteerEigenschappenPerSoortDoSub(DhDbKlasseEnum.BDSDO, SWriter, ref AantError);
            RapporteerEigenschappenPerSoortDoSub(DhDbKlasseEnum.BDPLDO, SWriter, ref AantError);
            if (SWriter != null) SWriter.Close();
        }
        void RapporteerEigenschappenPerSoortDoSub(DhDbKlasseEnum DotKlasseEnum, StreamWriter SWriter, ref int AantError)
        {
            DhDbAlgObjectTypeRec AlgObjectTypeL3DO_ID1 = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DorviNo.DhDbAlgObjectTypeEnum.L3DO_ID1];
            DhDbKlasseRec DotKlasse = HC.MemDbpManager.KlasseSet.Verzameling[(int)DotKlasseEnum];
            // Maps an item Guid to the container's parsed information for that property, used as
            // the fallback source for every object of the class.
            Hashtable EigIcHash_by_Item_dot = new Hashtable();
            Hashtable Eigs_dot = new Hashtable(); // Keywaarde = Item Guid (doet weinig). Waarde = Eig Seq
            List<DhDbItemRec> SubSetVanEigs = new List<DhDbItemRec>();

            DhDbEigenschapRec[] InvoerEigsArray;
            // A tab followed by 100 '<' characters, appended to each object's header line so that
            // object blocks stand out in the report.
            string FeestReiger = "\t" + "".PadRight(100, '<');

            DhDbAlgObjectRec ItContainerDot = DotKlasse.ItemContainer;
            DhDbLog.LogAssert(ItContainerDot != null, "RPEIGPSODO_RAPEIGPSODOS_NOICDO");
            // Hashtable.Add throws on a duplicate key, so the container must hold at most one
            // property per item.
            for (DhDbQueueItem Q = ItContainerDot.QOmvatEigenschappen.Next; Q != Q.QHead; Q = Q.Next)
            {
                DhDbEigenschapRec EigRec = (DhDbEigenschapRec)Q.Data;
                DhDbItemRec IEigRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                SubSetVanEigs.Add(IEigRec);
                DhDbEigIcInfo Info = new DhDbEigIcInfo(IEigRec, EigRec, true);
                EigIcHash_by_Item_dot.Add(IEigRec.Id, Info);
            }
            // After sorting by name, each item's position becomes its slot number; for example,
            // with items "b" and "a", "a" gets slot 0 and "b" slot 1.
            SubSetVanEigs.Sort(DhDbItemRec.CompareItemsOpNaam);
            for (int i = 0; i < SubSetVanEigs.Count; i++)
            {
                DhDbItemRec IEigRec = SubSetVanEigs[i];
                Eigs_dot.Add(IEigRec.Id, i);
            }
            // One slot per container property, reused and cleared for every object.
            InvoerEigsArray = new DhDbEigenschapRec[SubSetVanEigs.Count];

            List<DhDbAlgObjectRec> MyDoSubSet = new List<DhDbAlgObjectRec>();
            DhDbKlasseEnAoTypeRec MDotAoRec = DotKlasse.GeefKlasseEnAoTypeRec(AlgObjectTypeL3DO_ID1);
            if (MDotAoRec.QOmvatAlgObjecten != null) // Kan voorkomen
            {
                for (DhDbQueueItem Q = MDotAoRec.QOmvatAlgObjecten.Next; Q != Q.QHead; Q = Q.Next)
                {
                    DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)Q.Data;
                    // Objects with a Populariteit above 96 are left out of the report.
                    if (DoRec.Populariteit <= 96)
                    {
                        MyDoSubSet.Add(DoRec);
                    }
                }
            }
            // Objects are listed by name within each class section.
            MyDoSubSet.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpNaam);
            for (int i = 0; i < MyDoSubSet.Count; i++)
            {
                DhDbAlgObjectRec DoRec = MyDoSubSet[i];
                SWriter.WriteLine(DoRec.Naam + "\t" + DotKlasseEnum.ToString() + FeestReiger);

                // Slots from the previous object must be cleared, or its properties would be
                // reported again for this object.
                for (int j = 0; j < InvoerEigsArray.Length; j++)
                {
                    InvoerEigsArray[j] = null;
                }
                for (DhDbQueueItem Q = DoRec.QOmvatEigenschappen.Next; Q != Q.QHead; Q = Q.Next)
                {
                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)Q.Data;
                    DhDbItemRec IEigRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
                    // The Hashtable indexer returns null for an unknown key, so a property that is
                    // missing from the container is caught by the assert.
                    Object Drol = Eigs_dot[IEigRec.Id];
                    DhDbLog.LogAssert(Drol != null, "RPEIGPSODO_RAPEIGPSODOS_NOVNROBJ");
                    int VnrObj = (int)Drol;
                    // Two properties of the same item on one object would map to the same slot;
                    // the assert flags that case.
                    DhDbLog.LogAssert(InvoerEigsArray[VnrObj] == null, "RPEIGPSODO_RAPEIGPSODOS_EIGDUBL");
                    InvoerEigsArray[VnrObj] = EigRec;
                }
                // Empty slots are skipped, so each object lists only the properties it has, in
                // name order.
                for (int j = 0; j < InvoerEigsArray.Length; j++)
                {
                    DhDbEigenschapRec IC = InvoerEigsArray[j];
                    if (IC != null)
                    {
                        DhDbItemRec ItemIc = (DhDbItemRec)IC.QHoortBijItem.QHead.Data;
                        DhDbEigIcInfo Info = (DhDbEigIcInfo)EigIcHash_by_Item_dot[ItemIc.Id];
                        DhDbLog.LogAssert(Info != null, "RPEIGPSODO_RAPEIGPSODOS_NOICINF");

                        // Methode
                        bool HeeftMethode = IC.HeeftMethode();
                        // A method counts as present if either the object's property or the
                        // container's property has one.
                        HeeftMethode = HeeftMethode || Info.HeeftMethode;

                        // Waardestr
                        string WaardeStrWerk = PolijstWaardeStrVoorRapportEigsPerSoortDo(IC.Waarde, Info.WaardeStr, ItemIc.WaardeType);

                        // DefaultWaardestr
                        string DefaultWaardeStrWerk;
                        string DefaultWaardeStr = IC.GeefDefaultWaardeInFlexdata(ItemIc.WaardeType);
                        DefaultWaardeStrWerk = PolijstWaardeStrVoorRapportEigsPerSoortDo(DefaultWaardeStr, Info.DefaultWaardeStr, ItemIc.WaardeType);

                        // ForfaitaireWaardestr
                        string ForfaitaireWaardeStrWerk;
                        string ForfaitaireWaardeStr = IC.GeefForfaitaireWaardeInFlexdata(ItemIc.WaardeType);
                        ForfaitaireWaardeStrWerk = PolijstWaardeStrVoorRapportEigsPerSoortDo(ForfaitaireWaardeStr, Info.ForfaitaireWaardeStr, ItemIc.WaardeType);

                        // Bereik
                        DhDbBereik BereikWerk = IC.GeefBereik(true);
                        string BereikCourantStrWerk  = null;
                        string BereikBouwkundigStrWerk = null;
                        string BereikAbsoluutStrWerk = null;
                        if (BereikWerk != null)
                        {
                            BereikWerk.BereikToStringAlleCats(out BereikCourantStrWerk, out BereikBouwkundigStrWerk, out BereikAbsoluutStrWerk);
                        }
                        // Each range category falls back on its own: an empty object string takes
                        // the container's string for that category.
                        if (String.IsNullOrEmpty(BereikCourantStrWerk))
                        {
                            BereikCourantStrWerk = Info.BereikCourantStr;
                        }
                        if (String.IsNullOrEmpty(BereikBouwkundigStrWerk))
                        {
                            BereikBouwkundigStrWerk = Info.BereikBouwKundigStr;
                        }
                        if (String.IsNullOrEmpty(BereikAbsoluutStrWerk))
                        {
                            BereikAbsoluutStrWerk = Info.BereikAbsoluutStr;
                        }
                        // Each present part gets a leading comma, which Substring(1) then drops.
                        // Example: courant "1-5", no bouwkundig, absoluut "0-10" gives ",1-5,0-10"
                        // and then "[1-5,0-10]". With no parts the value stays null, which the
                        // concatenation writes as an empty cell.
                        string BereikStr = null;
                        if (!String.IsNullOrEmpty(BereikCourantStrWerk))
                        {
                            BereikStr = "," + BereikCourantStrWerk;
                        }
                        if (!String.IsNullOrEmpty(BereikBouwkundigStrWerk))
                        {
                            BereikStr = BereikStr + "," + BereikBouwkundigStrWerk;
                        }
                        if (!String.IsNullOrEmpty(BereikAbsoluutStrWerk))
                        {
                            BereikStr = BereikStr + "," + BereikAbsoluutStrWerk;
                        }
                        if (BereikStr != null)
                        {
                            BereikStr = "[" + BereikStr.Substring(1) + "]";
                        }


                        // Bit 8 of EigVlaggen gives Zb, bit 16 gives Verpl, and bit 1 gives Wens.
                        bool Zb = 0 != (IC.EigVlaggen & 8);
                        bool Verpl = 0 != (IC.EigVlaggen & 16);
                        bool Wens = 0 != (IC.EigVlaggen & 1);

                        string ClassificatiesWerk = DhDbEigenschap.ClassificatiesToStringIntern(IC.Classificaties, "\t", false);

                        // Eenheid fills both unit columns; the trailing tab leaves the last title
                        // column empty.
                        SWriter.WriteLine(ItemIc.Naam + "\t" + ItemIc.Synoniemen + "\t" + ItemIc.VerkorteNaam + "\t" + ItemIc.Eenheid + "\t" + ItemIc.Eenheid + "\t" + Info.WaardeTypeStr + "\t" + WaardeStrWerk + "\t" + BereikStr + "\t" + DefaultWaardeStrWerk + "\t" + ForfaitaireWaardeStrWerk + "\t" + DhDbTools.Bool2JaNeeString(Verpl) + "\t" + DhDbTools.Bool2JaNeeString(Wens) + "\t" + DhDbTools.Bool2JaNeeString(Zb) + "\t" + DhDbTools.Bool2JaNeeString(HeeftMethode) + "\t" + ClassificatiesWerk + "\t" + ItemIc.Toelichting + "\t");
                    }
                } // for j
            } // for DoNr
        } // sub

        /// <summary>
        /// Falls back to the container's value when the object's value is null, turns
        /// "True"/"False" into "Ja"/"Nee" for bool items only, and wraps any non-null result in
        /// brackets. Example: null and "True" with DhBool gives "[Ja]"; two nulls return null.
        /// </summary>
        private string PolijstWaardeStrVoorRapportEigsPerSoortDo(string WaardeStr, string EigIcInfoWaardeStr , LorsaLin.eItemWaardeType WaardeType)
        {
            if (WaardeStr == null) WaardeStr = EigIcInfoWaardeStr;
            if (WaardeStr != null)
            {
                // Waarde bestaat.
                if (WaardeType == LorsaLin.eItemWaardeType.DhBool)
                {
                    if (WaardeStr == "True")
                    {
                        WaardeStr = "Ja";
                    }
                    else if (WaardeStr == "False")
                    {
                        WaardeStr = "Nee";
                    }
                }
                WaardeStr = "[" + WaardeStr + "]";
            }
            return WaardeStr;
        }

        /// <summary>
        /// Holds the container property's details, worked out once per item and then reused for
        /// every object line of the class.
        /// </summary>
        class DhDbEigIcInfo
        {
            internal DhDbItemRec ItemRec;
            internal DhDbEigenschapRec IcEigRec;
            internal bool HeeftMethode;
            internal DhDbBereik Bereik;
            internal string WaardeTypeStr;
            internal string WaardeStr;
            internal string DefaultWaardeStr;
            internal string ForfaitaireWaardeStr;
            internal string BereikCourantStr;
            internal string BereikBouwKundigStr;
            internal string BereikAbsoluutStr;

            internal DhDbEigIcInfo(DhDbItemRec ItemRec, DhDbEigenschapRec IcEigRec, bool StrengParse)
            {
                this.ItemRec = ItemRec;
                this.IcEigRec = IcEigRec;
                this.HeeftMethode = IcEigRec.HeeftMethode();
                this.Bereik = IcEigRec.GeefBereik(StrengParse);

                if (Bereik != null)
                {
                    Bereik.BereikToStringAlleCats(out BereikCourantStr, out BereikBouwKundigStr, out BereikAbsoluutStr);
                }

                WaardeTypeStr = ItemRec.WaardeType.ToString();
                // The "Dh" prefix is stripped before translation; for example, DhBool becomes
                // "Bool" and then "JaNee", while other type names keep their stripped form.
                if (WaardeTypeStr.StartsWith("Dh"))
                {
                    WaardeTypeStr = WaardeTypeStr.Substring(2);
                }
                switch (WaardeTypeStr)
                {
                    case "Bool": WaardeTypeStr = "JaNee"; break;
                    case "Int": WaardeTypeStr = "GeheelGetal"; break;
                    case "Double": WaardeTypeStr = "Getal"; break;
                    case "String": WaardeTypeStr = "Tekst"; break;
                    default: break;
                }

                WaardeStr = IcEigRec.Waarde;
                DefaultWaardeStr = IcEigRec.GeefDefaultWaardeInFlexdata(ItemRec.WaardeType);
                ForfaitaireWaardeStr = IcEigRec.GeefForfaitaireWaardeInFlexdata(ItemRec.WaardeType);
            }
        }
    } // class
} // namespace
