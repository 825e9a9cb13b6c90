/*
 * Decides which of two lines or two materials ranks first where they meet, using a table of code
 * groups that is loaded once into a static cache. Group 0 of the table holds layer numbers, and
 * groups from 1 up hold material ALFA codes. A lower group number, or an earlier position within a
 * group, ranks first. The layer overload tries layer numbers first and falls back to material
 * groups; the material overload compares two materials directly and returns 1, 0 or -1.
 */
using System;
using System.Collections.Generic;
using DhGeometrie;
using DhAppDhInfoLos;

namespace DhGeometrieBewerkingen
{
    public class DhGeVoorrangsRegels
    {
        /// <summary>
        /// Filled from DhVoorrangsRegelsDBInfo by whichever lookup runs first, then kept for the
        /// life of the process; index 0 holds layer numbers and later indexes hold material codes
        /// in ranked order.
        /// </summary>
        static List<List<int>> mAlfaCodesInGroepen;
//        -----------------------------------------------------------------
        public static void BepaalVoorrang(DhGeLaag LaagLijn1, DhGeObjectId Lijn1MateriaalId, DhGeLaag LaagLijn2, DhGeObjectId Lijn2MateriaalId, ref int GroepLijn1, ref int GroepLijn2)
        {
            bool Groep1Gevonden = false;
            bool Groep2Gevonden = false;
            int binGroep1, binGroep2;
            // 1000 marks "no position within a group"; a line ranked by its layer keeps 1000 here,
            // so the tie-break below only acts on material positions.
            binGroep1 = binGroep2 = 1000;
            List<int> LaagGroepen = new List<int>();
            if (GeefGroepMetLagen(LaagGroepen))
            {
                int nr1, nr2;
                nr1 = nr2 = 1000;
                // Layer names are read as whole numbers and looked up in group 0; the index found
                // becomes the line's group, so the first listed layer ranks highest.
                int.TryParse(LaagLijn1.Naam, out nr1);
                int.TryParse(LaagLijn2.Naam, out nr2);
                int i1 = LaagGroepen.IndexOf(nr1);
                int i2 = LaagGroepen.IndexOf(nr2);
                if (i1 >= 0)
                {
                    GroepLijn1 = i1;
                    Groep1Gevonden = true;
                }
                if (i2 >= 0)
                {
                    GroepLijn2 = i2;
                    Groep2Gevonden = true;
                }
            }
 
            if (Groep1Gevonden && Groep2Gevonden)
            {
                return;   // laag regels gaan voor materiaal regels
            }
            // With only one line ranked by layer, that line is put in group 1, ahead of every
            // matched material group (those start at 2); the other line is ranked by material
            // below.
            if (Groep1Gevonden != Groep2Gevonden)
            {
                GroepLijn1 = 1;
                GroepLijn2 = 1;
            }

            if (!Groep1Gevonden)
                GroepLijn1 = BepaalGroep(Lijn1MateriaalId, out binGroep1);
            if (!Groep2Gevonden)
                GroepLijn2 = BepaalGroep(Lijn2MateriaalId, out binGroep2);

            if (GroepLijn1 == GroepLijn2 && binGroep1 < binGroep2)
                ++GroepLijn2;// initieel dient voorrang te worden gegeven op basis van binnen groep voorrang een belangrijker categorie > we wijk over 1 groepsvakje ipv het gevonden verschil te gebruiken

        }
        /// <summary>
        /// Returns 1 when mat1 ranks first, -1 when mat2 does, and 0 on equal group and position;
        /// two materials found in no group both give 1000/1000 and compare as 0.
        /// </summary>
        public static int BepaalVoorrang(DhGeObjectId mat1, DhGeObjectId mat2)
        {
            int binGroep1, binGroep2;
            int groep1 = BepaalGroep(mat1, out binGroep1);
            int groep2 = BepaalGroep(mat2, out binGroep2);
            if (groep1 < groep2) return 1;
            if (groep1 > groep2) return -1;
            if (binGroep1 == binGroep2) return 0;

            if (binGroep1 < binGroep2) return 1;
            return -1;
        }

        /// <summary>
        /// Copies the layer numbers of group 0 into the caller's list and reports whether the rule
        /// table could be loaded.
        /// </summary>
        static bool GeefGroepMetLagen(List<int> LaagNummers)
        {
            bool ret = false;

            if (mAlfaCodesInGroepen == null)
            {
                DhVoorrangsRegelsDBInfo tmpRegels = new DhVoorrangsRegelsDBInfo();
                mAlfaCodesInGroepen = tmpRegels.AlfaCodesInGroepen;
            }
            if (mAlfaCodesInGroepen != null)
            {
                LaagNummers.AddRange(mAlfaCodesInGroepen[0]);
                ret = true;
            }
            else
                LaagNummers = null;
            return ret;
        }
        /// <summary>
        /// Looks up the material's ALFA code and searches groups 1 onward; returns -1 when the
        /// material has no record and 1000 when its code is in no group.
        /// </summary>
        private static int BepaalGroep(DhGeObjectId MateriaalId, out int NrBinnenGroep)
        {
            DhAppDhInfoLos.DhGrondstoffenDbInfo grondstofInfo = new DhAppDhInfoLos.DhGrondstoffenDbInfo();
            NrBinnenGroep = 1000;
            int groepNummer = 1000;
            if (mAlfaCodesInGroepen == null)
            {
                DhVoorrangsRegelsDBInfo tmpRegels = new DhVoorrangsRegelsDBInfo();
                mAlfaCodesInGroepen = tmpRegels.AlfaCodesInGroepen;
            }
            if (mAlfaCodesInGroepen != null)
            {
                DhGrondstofInfo gsInfo = grondstofInfo.GeefGrondstoffenInfo(MateriaalId.Id.ToString());
                if (gsInfo == null)
                    return -1;
                int alfaCode = gsInfo.ALFACode;
                int nrGroepen = mAlfaCodesInGroepen.Count;
                for (int grp = 1; grp < nrGroepen; grp++)
                {
                    int aantal = mAlfaCodesInGroepen[grp].Count;
                    for (int i = 0; i < aantal; i++)
                    {
                        if (mAlfaCodesInGroepen[grp][i] == alfaCode)
                        {
                            NrBinnenGroep = i;
                            // Example: with groups [[21,22],[10,11]], code 11 is found at grp 1, i
                            // 1, which gives group 2 and position 1.
                            groepNummer = grp + 1;// groep 1 wordt vooraan manueel toegevoegd
                            break;
                        }
                    }
                }
            }
            return groepNummer;


        }
    }
}
