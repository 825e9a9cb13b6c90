/*
 * Holds width and height for a frame in three measure variants each (Contour, Dag, HartOpHart),
 * plus the width and height that are shown, a lock status per direction and the measure method
 * chosen per direction. BerekenContourMaat fills the contour pair from the placed profile
 * geometry. ZetWaardes writes requested sizes straight into the shown values. BepaalDisplayWaarden
 * copies the variant chosen by each MeetMethode into the shown value. GeefWijzigInfo compares the
 * shown value with that variant to describe a change, and LeesTotaalMaatUit passes the shown sizes
 * and lock flags on. XmlWrite and XmlRead store the state as attributes of one element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using FenleRex;

namespace TelroRix
{
    /// <summary>
    /// Extra informatie voor kozijn op maat. 
    /// </summary>
    public class DhKozijnOpMaatMaakInfo
    {
        /// <summary>
        /// Element name that XmlWrite creates; every DhXml read call in XmlRead also receives it.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnVullingMaatInfo";
        /// <summary>
        /// Version number that XmlWrite stamps on the element through XmlWriteVersion.
        /// </summary>
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Shown, Dag and Hoh measures start at 0, while Contour, UI and Naam stay null. In Contour
        /// mode GeefWijzigInfo therefore has nothing to compare until BerekenContourMaat has run.
        /// </summary>
        public DhKozijnOpMaatMaakInfo()
        {
            MaatStatusBreedte = DhKozijnMaatstatusEnum.Variabel;
            MaatStatusHoogte = DhKozijnMaatstatusEnum.Variabel;
            AfgeleideStatusBreedte = DhKozijnMaatstatusEnum.Variabel;
            AfgeleideStatusHoogte = DhKozijnMaatstatusEnum.Variabel;
            MeetMethodeBreedte = DhKozijnMeetMethode.Dag;
            MeetMethodeHoogte = DhKozijnMeetMethode.Dag;
            DisplayBreedte = 0;
            DagBreedte = 0;
            HohBreedte = 0;
            DisplayHoogte = 0;
            DagHoogte = 0;
            HohHoogte = 0;
        }

        /// <summary>
        /// Builds a text naming which shown sizes differ from the measure variant chosen for that
        /// direction, prefixed by the filling's ToepassingOmschrijving or by "kozijn" when vulling
        /// is null.
        /// </summary>
        internal string GeefWijzigInfo(DhKozijnVullingPlaatsing vulling)
        {
            string breedteInfo = string.Empty;
            // A direction is reported only when both the chosen variant and the shown value have a
            // value and they differ beyond the tolerance of 1 passed to EqualsMetTolerantie.
            switch (MeetMethodeBreedte)
            {
                case DhKozijnMeetMethode.Contour:
                    if (ContourBreedte.HasValue)
                    {
                        if (DisplayBreedte.HasValue)
                        {
                            // Example: ContourBreedte 1200 and DisplayBreedte 1250 give "breedte
                            // naar 1250mm (contour)". A shown value of 1200.5 gives nothing.
                            if(!ContourBreedte.Value.EqualsMetTolerantie(DisplayBreedte.Value, 1d))
                            {
                                breedteInfo = string.Format("breedte naar {0}mm (contour)", DisplayBreedte);
                            }
                        }
                    }
                    break;
                case DhKozijnMeetMethode.Dag:
                    if (DagBreedte.HasValue)
                    {
                        if (DisplayBreedte.HasValue)
                        {
                            if (!DagBreedte.Value.EqualsMetTolerantie(DisplayBreedte.Value, 1d))
                            {
                                // The nullable DisplayBreedte goes to string.Format as is, so the
                                // number is formatted with the current culture, not
                                // DhCultureInfo.Standaard.
                                breedteInfo = string.Format("breedte naar {0}mm (dagmaat)", DisplayBreedte);
                            }
                        }
                    }
                    break;
                case DhKozijnMeetMethode.HartOpHart:
                    if (HohBreedte.HasValue)
                    {
                        if (DisplayBreedte.HasValue)
                        {
                            if (!HohBreedte.Value.EqualsMetTolerantie(DisplayBreedte.Value, 1d))
                            {
                                breedteInfo = string.Format("breedte naar {0}mm (h.o.h.)", DisplayBreedte);
                            }
                        }
                    }
                    break;
            }

            string hoogteInfo = string.Empty;
            // Mirrors the width switch, using the height fields and the height measure method.
            switch (MeetMethodeHoogte)
            {
                case DhKozijnMeetMethode.Contour:
                    if (ContourHoogte.HasValue)
                    {
                        if (DisplayHoogte.HasValue)
                        {
                            if (!ContourHoogte.Value.EqualsMetTolerantie(DisplayHoogte.Value, 1d))
                            {
                                hoogteInfo = string.Format("hoogte naar {0}mm (contour)", DisplayHoogte);
                            }
                        }
                    }
                    break;
                case DhKozijnMeetMethode.Dag:
                    if (DagHoogte.HasValue)
                    {
                        if (DisplayHoogte.HasValue)
                        {
                            if (!DagHoogte.Value.EqualsMetTolerantie(DisplayHoogte.Value, 1d))
                            {
                                hoogteInfo = string.Format("hoogte naar {0}mm (dagmaat)", DisplayHoogte);
                            }
                        }
                    }
                    break;
                case DhKozijnMeetMethode.HartOpHart:
                    if (HohHoogte.HasValue)
                    {
                        if (DisplayHoogte.HasValue)
                        {
                            if (!HohHoogte.Value.EqualsMetTolerantie(DisplayHoogte.Value, 1d))
                            {
                                hoogteInfo = string.Format("hoogte naar {0}mm (h.o.h.)", DisplayHoogte);
                            }
                        }
                    }
                    break;
            }

            // Joins the parts with ", " only when both exist. For example, width and height
            // changes give "breedte naar 1000mm (dagmaat), hoogte naar 2100mm (dagmaat)".
            string omschrijving = string.Empty;
            if (!string.IsNullOrEmpty(breedteInfo))
            {
                omschrijving = breedteInfo;
                if (!string.IsNullOrEmpty(hoogteInfo))
                {
                    omschrijving += ", " + hoogteInfo;
                }
            }
            else if (!string.IsNullOrEmpty(hoogteInfo))
            {
                omschrijving = hoogteInfo;
            }

            // When neither size differs, omschrijving is empty here and the result is just the
            // prefix followed by a space.
            if (vulling != null)
            {
                omschrijving = vulling.ToepassingOmschrijving + " " + omschrijving;
            }
            else
            {
                omschrijving = "kozijn " + omschrijving;
            }

            return omschrijving;
        }

        /// <summary>
        /// Naam.
        /// </summary>
        public string Naam
        {
            get;
            set;
        }

        /// <summary>
        /// Worden als getoonde maten gebruikt.
        /// </summary>
        public double? DisplayBreedte
        {
            get;
            set;
        }

        /// <summary>
        /// Worden als getoonde maten gebruikt.
        /// </summary>
        public double? DisplayHoogte
        {
            get;
            set;
        }
        /// <summary>
        /// Set in the shown code only by BerekenContourMaat and XmlRead.
        /// </summary>
        public double? ContourBreedte
        {
            get;
            set;
        }
        public double? ContourHoogte
        {
            get;
            set;
        }
        public double? DagBreedte
        {
            get;
            set;
        }
        public double? DagHoogte
        {
            get;
            set;
        }
        public double? HohBreedte
        {
            get;
            set;
        }
        public double? HohHoogte
        {
            get;
            set;
        }
        public double? UIBreedte
        {
            get;
            set;
        }
        public double? UIHoogte
        {
            get;
            set;
        }
        /// <summary>
        /// status
        /// </summary>
        public DhKozijnMaatstatusEnum MaatStatusBreedte
        {
            get;
            set;
        }
        /// <summary>
        /// status
        /// </summary>
        public DhKozijnMaatstatusEnum MaatStatusHoogte
        {
            get;
            set;
        }
        /// <summary>
        /// afgeleide status
        /// </summary>
        public DhKozijnMaatstatusEnum AfgeleideStatusBreedte
        {
            get;
            set;
        }
        /// <summary>
        /// afgeleide status
        /// </summary>
        public DhKozijnMaatstatusEnum AfgeleideStatusHoogte
        {
            get;
            set;
        }
        /// <summary>
        /// Picks which variant BepaalDisplayWaarden copies into DisplayBreedte and which one
        /// GeefWijzigInfo compares against.
        /// </summary>
        public DhKozijnMeetMethode MeetMethodeBreedte
        {
            get;
            set;
        }
        public DhKozijnMeetMethode MeetMethodeHoogte
        {
            get;
            set;
        }

        /// <summary>
        /// Overwrites each shown size with the variant its measure method selects, including null
        /// when that variant has no value. A size set earlier by ZetWaardes is lost. A measure
        /// method outside the three cases leaves that shown value unchanged.
        /// </summary>
        public void BepaalDisplayWaarden()
        {
            switch (MeetMethodeBreedte)
            {
                case DhKozijnMeetMethode.Dag:
                    DisplayBreedte = DagBreedte;
                    break;
                case DhKozijnMeetMethode.HartOpHart:
                    DisplayBreedte = HohBreedte;
                    break;
                case DhKozijnMeetMethode.Contour:
                    DisplayBreedte = ContourBreedte;
                    break;
            }

            switch (MeetMethodeHoogte)
            {
                case DhKozijnMeetMethode.Dag:
                    DisplayHoogte = DagHoogte;
                    break;
                case DhKozijnMeetMethode.HartOpHart:
                    DisplayHoogte = HohHoogte;
                    break;
                case DhKozijnMeetMethode.Contour:
                    DisplayHoogte = ContourHoogte;
                    break;
            }
        }

        /// <summary>
        /// Derives the contour size from the outer boundary of the filling and also stores it in
        /// ContourBreedte and ContourHoogte. DisplayBreedte and DisplayHoogte are not touched, so
        /// call BepaalDisplayWaarden afterwards if the contour method is active.
        /// </summary>
        public void BerekenContourMaat(DhKozijnVullingPlaatsing vullingPlaatsing, out double Breedte, out double Hoogte)
        {
            List<DhGeSegment> segmenten = new List<DhGeSegment>();
            foreach (DhGeSegment segment in vullingPlaatsing.Buitenkant.Segmenten)
            {
                // Each boundary segment gets the profile placement that runs parallel to it,
                // looked up among the relation's edge profiles.
                DhKozijnProfielPlaatsing profielPlaatsing = DhKozijnGeometrieHelper.BepaalParallelPlaatsing(segment, vullingPlaatsing.Relatie.BevatRandprofielen);

                // A profile aligned Midden contributes half its 2D bounds length, and any other
                // alignment contributes the full length.
                double aanslagOffSet = profielPlaatsing.Uitlijning.Uitlijning == DhKozijnProfielUitlijningEnum.Midden ? profielPlaatsing.ProfielSet.Bounds2D.Lengte / 2 : profielPlaatsing.ProfielSet.Bounds2D.Lengte;
                // The segment is shifted about the Z axis by minus the offset less
                // PasvormA.Xgewenst. Example: length 60 with Midden gives 30, and Xgewenst 10
                // gives a shift of -20.
                DhGeSegment contourSegment = segment.MaakOffset(DhGeRichting.ZAs(), -(aanslagOffSet - profielPlaatsing.ProfielSet.PasvormA.Xgewenst));
                segmenten.Add(contourSegment);
            }

            // The shifted segments are joined into a polygon, and its bounding box length and
            // height become the contour width and height.
            DhGePolygoon polygoon = DhKozijnGeometrieHelper.MaakPolygoon(segmenten, false);

            Breedte = polygoon.BoundingBox.Lengte;
            Hoogte = polygoon.BoundingBox.Hoogte;

            ContourBreedte = Breedte;
            ContourHoogte = Hoogte;
        }

        /// <summary>
        /// Uses the minimum of each range as the requested size. A null or empty range yields 0,
        /// which the overload below treats as no value for that direction.
        /// </summary>
        public void ZetWaardes(DhBereik breedteBeperking, DhBereik hoogteBeperking)
        {
            double breedte = 0;
            double hoogte = 0;
            if (breedteBeperking != null && breedteBeperking.Count > 0)
            {
                breedte = Convert.ToDouble(breedteBeperking.GeefMinimum());
            }
            if (hoogteBeperking != null && hoogteBeperking.Count > 0)
            {
                hoogte = Convert.ToDouble(hoogteBeperking.GeefMinimum());
            }

            ZetWaardes(breedte, hoogte);
        }

        /// <summary>
        /// A size is taken only when it is above DhGePunt.PuntTolerantie. It is then written to the
        /// shown value and that direction's status is reset to Variabel. Otherwise both stay as
        /// they were.
        /// </summary>
        public void ZetWaardes(double breedte, double hoogte)
        {
            if (breedte > DhGePunt.PuntTolerantie)
            {
                DisplayBreedte = breedte;
                MaatStatusBreedte = DhKozijnMaatstatusEnum.Variabel;
            }
            if (hoogte > DhGePunt.PuntTolerantie)
            {
                DisplayHoogte = hoogte;
                MaatStatusHoogte = DhKozijnMaatstatusEnum.Variabel;
            }
        }

        /// <summary>
        /// Builds the instance purely from XML. Fields missing from the stored element get whatever
        /// the DhXml readers return for them.
        /// </summary>
        public DhKozijnOpMaatMaakInfo(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// MemberwiseClone copies every property. All of them are nullable doubles, enums or a
        /// string, so changes to the copy do not reach the original.
        /// </summary>
        public DhKozijnOpMaatMaakInfo Copy()
        {
            return this.MemberwiseClone() as DhKozijnOpMaatMaakInfo;
        }

        /// <summary>
        /// Leest de maten die horen bij het concept totaal maten (breedte, hoogte en status) uit
        /// </summary>
        /// <returns>het concept van de totaal maten</returns>
        public DhKozijnTotaalMaten LeesTotaalMaatUit()
        {
            // Requires DisplayBreedte and DisplayHoogte to have values, because .Value on a null
            // nullable throws InvalidOperationException. A direction counts as locked only when
            // its MaatStatus is Vast.
            return new DhKozijnTotaalMaten()
            {
                BreedteKozijn = this.DisplayBreedte.Value,
                HoogteKozijn = this.DisplayHoogte.Value,
                BreedteOpSlot = this.MaatStatusBreedte == DhKozijnMaatstatusEnum.Vast,
                HoogteOpSlot = this.MaatStatusHoogte == DhKozijnMaatstatusEnum.Vast,
            };
        }

        /// <summary>
        /// Expects ParentNode to be the parent that XmlWrite wrote into, and reads the attributes
        /// from its first child.
        /// </summary>
        internal void XmlRead(XmlNode ParentNode)
        {
            XmlNode node = ParentNode.FirstChild;
            Naam = DhXml.XmlReadString(node, "Naam", mKlasseNaam);
            DisplayBreedte = DhXml.XmlReadDouble(node, "DisplayBreedte", mKlasseNaam);
            DisplayHoogte = DhXml.XmlReadDouble(node, "DisplayHoogte", mKlasseNaam);
            DagBreedte = DhXml.XmlReadDouble(node, "DagBreedte", mKlasseNaam);
            DagHoogte = DhXml.XmlReadDouble(node, "DagHoogte", mKlasseNaam);
            ContourBreedte = DhXml.XmlReadDouble(node, "ContourBreedte", mKlasseNaam);
            ContourHoogte = DhXml.XmlReadDouble(node, "ContourHoogte", mKlasseNaam);
            HohBreedte = DhXml.XmlReadDouble(node, "HohBreedte", mKlasseNaam);
            HohHoogte = DhXml.XmlReadDouble(node, "HohHoogte", mKlasseNaam);
            // Status and measure method are stored as integers and cast back, so the stored
            // numbers depend on the enum order staying the same.
            MaatStatusBreedte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(node, "MaatStatusBreedte", mKlasseNaam);
            MaatStatusHoogte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(node, "MaatStatusHoogte", mKlasseNaam);
            AfgeleideStatusBreedte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(node, "AfgeleideStatusBreedte", mKlasseNaam);
            AfgeleideStatusHoogte = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(node, "AfgeleideStatusHoogte", mKlasseNaam);
            MeetMethodeBreedte = (DhKozijnMeetMethode)DhXml.XmlReadInt(node, "MeetMethodeBreedte", mKlasseNaam);
            MeetMethodeHoogte = (DhKozijnMeetMethode)DhXml.XmlReadInt(node, "MeetMethodeHoogte", mKlasseNaam);
        }

        /// <summary>
        /// Appends one child element, versioned with mKlasseVersie, holding every field as an
        /// attribute.
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlNode node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            DhXml.XmlWriteAttribute(node, "Naam", Naam);
            // Missing measures are written as the literal "NULL". Numbers use
            // DhCultureInfo.Standaard so the decimal format does not depend on the machine
            // culture.
            DhXml.XmlWriteAttribute(node, "DisplayBreedte", DisplayBreedte != null ? DisplayBreedte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "DisplayHoogte", DisplayHoogte != null ? DisplayHoogte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "ContourBreedte", ContourBreedte != null ? ContourBreedte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "ContourHoogte", ContourHoogte != null ? ContourHoogte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "UIBreedte", UIBreedte != null ? UIBreedte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "UIHoogte", UIHoogte != null ? UIHoogte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "DagBreedte", DagBreedte != null ? DagBreedte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "DagHoogte", DagHoogte != null ? DagHoogte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "HohBreedte", HohBreedte != null ? HohBreedte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            DhXml.XmlWriteAttribute(node, "HohHoogte", HohHoogte != null ? HohHoogte.Value.ToString(DhCultureInfo.Standaard.NumberFormat) : "NULL");
            // Enums are written through Index(), which is the integer that XmlRead casts back.
            DhXml.XmlWriteAttribute(node, "MaatStatusBreedte", MaatStatusBreedte.Index());
            DhXml.XmlWriteAttribute(node, "MaatStatusHoogte", MaatStatusHoogte.Index());
            DhXml.XmlWriteAttribute(node, "AfgeleideStatusBreedte", AfgeleideStatusBreedte.Index());
            DhXml.XmlWriteAttribute(node, "AfgeleideStatusHoogte", AfgeleideStatusHoogte.Index());
            DhXml.XmlWriteAttribute(node, "MeetMethodeBreedte", MeetMethodeBreedte.Index());
            DhXml.XmlWriteAttribute(node, "MeetMethodeHoogte", MeetMethodeHoogte.Index());
        }


    }
}
