/*
 * Models a fill made from a RekkendeRechthoek, either a door or a window. Find searches the fills
 * of the active series for the one whose field search yields a valid BO matching an instance's
 * BronVerwijzing. The constructor names the fill after the rectangle's part object and aligns the
 * rectangle with a matching rectangle of the active series. LTA and ZTA come from the rectangle
 * instance's items and the rebate side from its left fit's flags. GeefPasvorm picks a side fit by
 * angle; XmlWrite stores the rectangle before the base data, and the static XmlRead finds the
 * series fill holding an equal rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGeometrieBewerkingen;
using DhDbData;
using DhGeometrie;
using DhOplosser;
using DhObject;
using System.Diagnostics;
using static DhDbData.DhDbZoekApi;
using DhDbData.MemoryDb;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnVullingRekkendeRechthoek : DhKozijnVulling
    {
        #region statics

        private const string mKlasseNaam = "TelroRix.DhKozijnVullingRekkendeRechthoek";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Returns the first fill of the active series that matches, or null when there is no
        /// active series or no match. serieKeuze is set to a new empty list and nothing is added to
        /// it.
        /// </summary>
        public static DhKozijnVullingRekkendeRechthoek Find(DhInstantie instantie, out List<DhKozijnSerie> serieKeuze)
        {
            serieKeuze = new List<DhKozijnSerie>();
            DhKozijnSerie serieActief = DhKozijnSessieFactory.Huidig().ActieveSerie;

            if (serieActief != null)
            {
                foreach (DhKozijnVullingRekkendeRechthoek vldg in serieActief.VullingRekkendeRechthoeken)
                {
                    {
                        // The field is the first build-up item, or the second when the first is
                        // absent; fills with neither are skipped.
                        DhItemOpbouw optellingVeld = vldg.RekkendeRechthoek.Instantie.Items["0ff30362-cde7-464b-93dc-98f31a86418e"] as DhItemOpbouw; // 0ff30362-cde7-464b-93dc-98f31a86418e  Enkel
                        if (optellingVeld == null)
                            optellingVeld = vldg.RekkendeRechthoek.Instantie.Items["00856118-e5fd-4a40-9fd4-fb3e8d7ce9e8"] as DhItemOpbouw; // Dubbel
                        if (optellingVeld != null)
                        {
                            Guid deel_object = Guid.Empty;
                            if (optellingVeld.KenmerkItem != null && optellingVeld.KenmerkItem.DbObject != null)
                            {
                                deel_object = optellingVeld.KenmerkItem.DbObject.ObjectId;
                            }
                            // No search is run for a fill without a part object behind the field's
                            // KenmerkItem.
                            if (deel_object != Guid.Empty)
                            {
                                // Three sub-requests run in this order: search from the build-up
                                // field, return the result, then reset, all in the current
                                // session's search session.
                                List<iDhDbZoekDeelOpdracht> zoek = new List<iDhDbZoekDeelOpdracht>();
                                // Ga van het veld naar de geometrie
                                DhDbZoekVanuitOpbouwZoekDeelOpdracht veld2object__opdracht = new DhDbZoekVanuitOpbouwZoekDeelOpdracht(deel_object, optellingVeld.ObjectId);
                                DhDbGeefZoekResultaatZoekDeelOpdracht geefresultaat = new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
                                DhDbResetZoekDeelOpdracht reset = new DhDbResetZoekDeelOpdracht();

                                zoek.Add(veld2object__opdracht);
                                zoek.Add(geefresultaat);
                                zoek.Add(reset);

                                foreach (iDhDbDatabaseZoekResultaat dbzoekresultaat in DhDbZoekApi.VerwerkZoekDeelOpdrachten(DhKozijnSessieFactory.Huidig().ZoekSessieId, zoek).ToArray())
                                {
                                    DhDbDatabaseZoekResultaat dbzoekresultaatMem = (DhDbDatabaseZoekResultaat)dbzoekresultaat;
                                    // The result is read only when the BOT index for MA is set; a
                                    // negative index skips it.
                                    if (dbzoekresultaatMem != null && DhKozijnConst.BotIndex_MA >= 0)
                                    {
                                        // The BO entries of one BOT run from its BoIndex up to the
                                        // next BOT's BoIndex; with 4 and 7, entries 4, 5 and 6 are
                                        // checked. The DO entries of each BO follow the same
                                        // layout.
                                        for (int o = dbzoekresultaatMem.BotZoekRes[DhKozijnConst.BotIndex_MA].BoIndex; o < dbzoekresultaatMem.BotZoekRes[DhKozijnConst.BotIndex_MA + 1].BoIndex; o++)
                                        {
                                            bool geldig = true;
                                            DhBasisGuidLijst data_objecten = new DhBasisGuidLijst();
                                            for (int b = dbzoekresultaatMem.BoZoekRes[o].DoIndex; b < dbzoekresultaatMem.BoZoekRes[o + 1].DoIndex; b++)
                                            {
                                                // A BO is invalid as soon as any of its DOs has
                                                // Populariteit 90, 95 or 96, and the scan of that BO
                                                // stops there.
                                                if (dbzoekresultaatMem.DoZoekRes[b].Populariteit == 95 || dbzoekresultaatMem.DoZoekRes[b].Populariteit == 90 || dbzoekresultaatMem.DoZoekRes[b].Populariteit == 96)
                                                {
                                                    geldig = false;
                                                    break;
                                                }
                                                data_objecten.Add(dbzoekresultaatMem.DoZoekRes[b].DoId);
                                            }
                                            // The fill is returned as soon as a valid BO of its
                                            // own field matches.
                                            if (geldig && dbzoekresultaatMem.BoZoekRes[o].BoId == instantie.BronVerwijzing)
                                            {
                                                return vldg;

                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        #endregion
        #region private

        private DhKozijnRekkendeRechthoek mRekkendeRechthoek;
        private DhKozijnVullingDraaiSoortEnum mSoort = DhKozijnVullingDraaiSoortEnum.Raam;

        #endregion

        #region constructor
        /// <summary>
        /// Soort is Deur when the rectangle is a door, otherwise Raam. The name comes from the part
        /// object that the instance's Kenmerk item relates to first.
        /// </summary>
        public DhKozijnVullingRekkendeRechthoek(DhKozijnRekkendeRechthoek rekkendeRechthoek)
        {
            RekkendeRechthoek = rekkendeRechthoek;
            Soort = rekkendeRechthoek.IsDeur ? DhKozijnVullingDraaiSoortEnum.Deur : DhKozijnVullingDraaiSoortEnum.Raam;
            DhItemDeelObject item_deel_object = rekkendeRechthoek.Instantie.Items["Kenmerk"] as DhItemDeelObject;
            DhDeelObject deel_object = rekkendeRechthoek.Instantie.Model[item_deel_object.Relatie[0]] as DhDeelObject;
            Naam = deel_object.Naam;

            // The rebate side is prefixed unless the name already mentions either side, in any
            // case. For example, "Deur" with a left fit flagged Binnen becomes "binnen Deur",
            // while "Buitendeur" stays unchanged.
            if (Naam.IndexOf("binnen", StringComparison.InvariantCultureIgnoreCase) == -1 &&
                Naam.IndexOf("buiten", StringComparison.InvariantCultureIgnoreCase) == -1)
            {
                Naam = SponningNaam + " " + Naam;
            }

            DhKozijnSessie huidigeSessie = DhKozijnSessieFactory.Huidig();
            // Alignment runs only when there is a session whose active series holds rectangles.
            if (huidigeSessie != null && huidigeSessie.ActieveSerie.RekkendeRechthoeken.Count > 0)
            {
                List<DhKozijnRekkendeRechthoek> bestaande = huidigeSessie.ActieveSerie.RekkendeRechthoeken.FindAll(delegate(DhKozijnRekkendeRechthoek c)
                {
                    return (c.KenmerkNaam.Equals(RekkendeRechthoek.KenmerkNaam));
                });

                // With no rectangle of the same KenmerkNaam, an error is logged and the search
                // falls back to rectangles whose Naam contains the rebate side. This Contains test
                // is case-sensitive, unlike the prefix test above.
                if (bestaande.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Deur conversie", "Geen geldige deuren gevonden."));
                    bestaande = huidigeSessie.ActieveSerie.RekkendeRechthoeken.FindAll(delegate(DhKozijnRekkendeRechthoek c)
                    {
                        return (c.Naam.Contains(SponningNaam));
                    });
                }

                if (bestaande.Count > 0)
                {

                    // Only the first candidate is used, and wijzigPasvorm runs only when the left
                    // fits are not fully equal.
                    DhKozijnRekkendeRechthoek overeenkomst = bestaande.First();
                    if (!RekkendeRechthoek.PasvormLinks.EqualsVolledig(overeenkomst.PasvormLinks))
                    {
                        RekkendeRechthoek.wijzigPasvorm(overeenkomst);
                    }

                }
            }
            // vervang met overeenkomst in model deuren.
        }

        #endregion

        #region properties

        /// <summary>
        /// Always false for this fill type.
        /// </summary>
        internal override bool KanVerdelen
        {
            get
            {
                return false;
            }
        }

        public DhKozijnRekkendeRechthoek RekkendeRechthoek
        {
            get { return mRekkendeRechthoek; }
            set { mRekkendeRechthoek = value; }
        }

        public DhKozijnVullingDraaiSoortEnum Soort
        {
            get { return mSoort; }
            set { mSoort = value; }
        }

        public bool IsDoorzichtig
        {
            get
            {
                // The test ignores case, so a name holding "Glas" also counts as transparent.
                return (Naam.IndexOf("glas", StringComparison.InvariantCultureIgnoreCase) != -1);
            }
        }

        #region
        /// <summary>
        /// De lichttoetredingsactor van het doorzichtge deel de Rekkende Rechthoek
        /// </summary>
        public double? LTAwaarde
        {
            get
            {
                DhItem item_ltawaarde = RekkendeRechthoek.Instantie.Items[new Guid("65d257f5-dd56-4e0f-a047-bd9492dfcc39")];
                double ltawaarde = 0.0;
                // Waarde is used first, and DefaultWaarde is tried only when Waarde is null. A
                // Waarde that does not parse as a double returns null without trying the default.
                // Both go through ToString and current-culture parsing; for example, a null Waarde
                // with DefaultWaarde 0.6 yields 0.6.
                if (item_ltawaarde != null)
                {
                    if (item_ltawaarde.Waarde != null)
                    {
                        if (Double.TryParse(item_ltawaarde.Waarde.ToString(), out ltawaarde))
                        {
                            return ltawaarde;

                        }
                    }
                    else
                    {
                        if (item_ltawaarde.DefaultWaarde != null)
                        {
                            if (Double.TryParse(item_ltawaarde.DefaultWaarde.ToString(), out ltawaarde))
                            {
                                return ltawaarde;

                            }
                        }
                    }
                }
                return null;
            }
        }
        #endregion

        #region
        /// <summary>
        /// De zon toetredingsactor van het doorzichtge deel de Rekkende Rechthoek
        /// </summary>
        public double? ZTAwaarde
        {
            get
            {
                // Same lookup as LTAwaarde, with this item's id: a missing item, a Waarde that
                // does not parse, or a null Waarde with no parsable default each give null.
                DhItem item_ztawaarde = RekkendeRechthoek.Instantie.Items["2426d7fe-35c5-4df5-b077-88788f7098a7"];
                double ztawaarde = 0.0;
                if (item_ztawaarde != null)
                {
                    if (item_ztawaarde.Waarde != null)
                    {
                        if (Double.TryParse(item_ztawaarde.Waarde.ToString(), out ztawaarde))
                        {
                            return ztawaarde;

                        }
                    }
                    else
                    {
                        if (item_ztawaarde.DefaultWaarde != null)
                        {
                            if (Double.TryParse(item_ztawaarde.DefaultWaarde.ToString(), out ztawaarde))
                            {
                                return ztawaarde;

                            }
                        }
                    }
                }
                return null;
            }
        }
        #endregion

        public override string SponningNaam
        {
            get
            {

                // Only the Binnen flag of the left fit is tested, so any other type, even one with
                // neither flag, reads as "buiten"; SponningType below throws in that case instead.
                if (RekkendeRechthoek.PasvormLinks.Type.HasFlag(DhKozijnPasvormTypeEnum.Binnen))
                    return "binnen";
                else
                    return "buiten";
            }
        }

        public override DhKozijnVullingSponningTypeEnum SponningType
        {
            get
            {
                // Binnen is checked before Buiten, so a type with both flags counts as inner; a
                // type with neither flag throws.
                if (RekkendeRechthoek.PasvormLinks.Type.HasFlag(DhKozijnPasvormTypeEnum.Binnen))
                    return DhKozijnVullingSponningTypeEnum.Binnen;
                else if (RekkendeRechthoek.PasvormLinks.Type.HasFlag(DhKozijnPasvormTypeEnum.Buiten))
                    return DhKozijnVullingSponningTypeEnum.Buiten;
                else
                    throw new DhKozijnException("Ongeldig sponningtype voor rekkende rechthoek.");

            }
        }

        #endregion

        #region implementaties

        #region GeefPasvorm

        public override DhKozijnPasvorm GeefPasvorm(double toepassingOrientatie)
        {
            // The angle in degrees from GeefToepassingHoek is traced before the side is chosen.
            // Each bound belongs to the next band, so exactly 45 gives right, 135 top, 225 left
            // and 315 bottom.
            double gradenToepassing = DhKozijnGeometrieHelper.GeefToepassingHoek(toepassingOrientatie, false);
            DhKozijnSessieFactory.Huidig().Errors.Trace(String.Format("Geefpasvorm van {0} onder hoek {1} [{2}].",Naam,gradenToepassing,DhKozijnGeometrieHelper.ToepassingHoekToString(toepassingOrientatie)));

            // The angle picks a side. For example, 100° gives right, 200° gives top and 300° gives
            // left. Each band is 90 wide; from 315 on the side is bottom again.
            if (gradenToepassing < 45)
                return RekkendeRechthoek.PasvormOnder;
            else if (gradenToepassing < 135)
                return RekkendeRechthoek.PasvormRechts;
            else if (gradenToepassing < 225)
                return RekkendeRechthoek.PasvormBoven;
            else if (gradenToepassing < 315)
                return RekkendeRechthoek.PasvormLinks;
            else
                return RekkendeRechthoek.PasvormOnder;
        }

        #endregion
        #region XmlWrite,XmlRead

        /// <summary>
        /// Writes a class element with its version, then the rectangle, then the base data inside
        /// that element; the static XmlRead takes the rectangle from the first child.
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            RekkendeRechthoek.XmlWrite(node);
            base.XmlWrite(node);
        }
        #endregion
        #endregion

        /// <summary>
        /// Rebuilds only a rectangle from the first child and returns the active series' fill whose
        /// rectangle Equals it, or null when none does; the stored base data is not read here.
        /// </summary>
        internal static DhKozijnVullingRekkendeRechthoek XmlRead(XmlNode Node)
        {
            DhKozijnRekkendeRechthoek rr = new DhKozijnRekkendeRechthoek(Node.FirstChild);
            return DhKozijnSessieFactory.Huidig().ActieveSerie.VullingRekkendeRechthoeken.Find(c => { return c.RekkendeRechthoek.Equals(rr); });
        }
    }
}
