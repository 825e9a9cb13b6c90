using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using LorsaLin;
using DorviNo;
using System.Xml;

namespace TelroRix
{
    /// <summary>
    /// Klasse voor het bepalen van de plaatsing van een ventilatierooster.
    /// </summary>
    public class DhKozijnVentilatieroosterPlaatsing : DhKozijnPlaatsing
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnVentilatieroosterPlaatsing";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Het ventilatierooster
        /// </summary>
        private DhKozijnVentilatierooster mRooster = null;

        /// <summary>
        /// Het segment waarop het ventilatierooster geplaatst wordt.
        /// </summary>
        private DhGeSegment mSegment = null;

        /// <summary>
        /// Segment op 3D.
        /// </summary>
        private DhGeSegment mSegment3D = null;

        /// <summary>
        /// Resultaatvlak.
        /// </summary>
        private DhGe2DElement mVlak = null;

        protected DhKozijnVerstekInfo mVerstekInfo;

        /// <summary>
        /// Constructor DhKozijnVentilatieroosterPlaatsing
        /// </summary>
        public
            DhKozijnVentilatieroosterPlaatsing(DhKozijnVentilatierooster rooster, 
                                               DhGeSegment segment)
        {
            // The placement works on its own copy of the grille, while the segment is kept as
            // passed in.
            mRooster = rooster.Copy() as DhKozijnVentilatierooster;
            mSegment = segment;
        }

        public DhKozijnVentilatieroosterPlaatsing(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        private DhKozijnVentilatieroosterPlaatsing(DhKozijnVentilatieroosterPlaatsing bron)
        {
            if (bron.mRooster != null)
                mRooster = bron.mRooster.Copy() as DhKozijnVentilatierooster;
            if (bron.mSegment != null)
                mSegment = bron.mSegment.Copy() as DhGeSegment;
        }

        /// <summary>
        /// De schematische aanzicht onafhankelijk van de definitieve uitvoering.
        /// </summary>
        public override DhGeometrie.DhGeGeometrie AanzichtSchematisch
        {
            get
            {
                if (base.AanzichtSchematisch == null)
                {
                    var aanzicht = new DhGeGeometrie();
                    //
                    // Haal het vlak op voor het ventilatierooster.
                    //
                    var snede = new DhGe2DModel(SnedeType.SnedeNaarRechts);
                    aanzicht.Snedes.Add(snede);
                    aanzicht.AfbeeldDefinities.Add(Tekenstijl);
                    DhGe2DElement vlak = GeefVlak();
                    if (vlak != null)
                    {
                        snede.Add(vlak);
                    }
                    base.AanzichtSchematisch = aanzicht;
                }
                return base.AanzichtSchematisch;
            }
        }

        /// <summary>
        /// De geometrie van het geplaatste element in een zo eenvoudig mogelijke vorm.
        /// </summary>
        public override DhGeometrie.DhGeGeometrie Geometrie
        {
            get { return Ventilatierooster.Geometrie; }
        }

        /// <summary>
        /// De geometrie ruimtelijk weergegeven.
        /// </summary>
        public override DhGeGeometrie Geometrie3D
        {
            get
            {
                if (base.Geometrie3D == null)
                {
                    //
                    // Neem het segment op 3d.
                    //
                    DhGeSegment segment3D = this.GeefSegment3D();
                    // Set before Geometrie is copied below, so the copy is taken after the length
                    // change.
                    Ventilatierooster.Lengte = segment3D.Lengte() ;
                    var opbouw = Ventilatierooster.Geometrie.Copy() as DhGeGeometrie;

                    //
                    // positioneer de profilering.
                    //
                    DhGePunt pnt = this.GeefSegment3D().BeginPunt;

                    // Moves the copied geometry to the global position of the 3D segment start,
                    // using the last section of the schematic view for the conversion.
                    DhGeTransformatie mover = new DhGeTransformatie(AanzichtSchematisch.Snedes.Last.TransformeerNaarGlobaal(pnt));
                    opbouw.Transformeer(mover);
                    // This must be assigned before the loop below. The loop reads Geometrie3D,
                    // which only returns the cached base value once it is set; without it, this
                    // getter would enter itself again.
                    base.Geometrie3D = opbouw;

                    // Splits de parametrische plaatsing op in delen.
                    DhGeModelPlaatsing plaatsing = null;
                    for (int idx = 0; idx < Geometrie3D.Model2D5.Count; idx++)
                    {
                        if (Geometrie3D.Model2D5[idx] is DhGe2DObleroParametrischePlaatsing)
                        {
                            Geometrie3D.Model2D5.AddRange((Geometrie3D.Model2D5[idx] as DhGe2DObleroParametrischePlaatsing).Splits());
                            Geometrie3D.Model2D5.Remove(Geometrie3D.Model2D5[idx].ObjectId);
                            // Splits() appends its parts to the end of Model2D5 and the original
                            // is then removed, so idx steps back to revisit the element that moved
                            // into this slot. The appended parts are reached later because Count
                            // is read again on every pass.
                            idx--;
                        }
                        else if (Geometrie3D.Model2D5[idx] is DhGeModelPlaatsing)
                        {
                            plaatsing = Geometrie3D.Model2D5[idx] as DhGeModelPlaatsing;
                        }
                    }
                    // plaatsing is the last DhGeModelPlaatsing found, including ones produced by
                    // splitting, or null when there is none.
                    mVerstekInfo = new DhKozijnVerstekInfo(plaatsing);
                }
                return base.Geometrie3D;
            }
        }

        /// <summary>
        /// De geometrie, die na eventuele correctie en afhankelijk van de uitvoering, ruimtelijk weergegeven wordt.
        /// </summary>
        public override DhGeGeometrie Geometrie3DBewerkt
        {
            get
            {
                if (mGeometrie3DBewerkt == null)
                {
                    DhGeGeometrie geo = Geometrie3D.Copy() as DhGeGeometrie;
                    // In the edited copy the 2.5D model is replaced by a copy of the 3D model;
                    // Geometrie3D keeps its own models.
                    geo.Model2D5 = geo.Model3D.Copy() as DhGe3DModel;
                    base.Geometrie3DBewerkt = geo;
                }
                return base.Geometrie3DBewerkt;
            }
        }

        /// <summary>
        /// De koppelid's van de plaatsing.
        /// </summary>
        public override DhGeometrie.DhGeObjectIds ObjectIds
        {
            get
            {
                var ids = new DhGeObjectIds();
                
                // The face is not built here; it only exists after AanzichtSchematisch or GeefVlak
                // has run, so before that the set is empty.
                if ((Vlak!=null))
                    ids.Add(Vlak.KoppelId);

                return ids;
            }
        }

        /// <summary>
        /// Het ventilatierooster.
        /// </summary>
        public DhKozijnVentilatierooster Ventilatierooster
        {
            get
            {
                return mRooster;
            }
        }
        
        /// <summary>
        /// Het vlak van het ventilatierooster welk op het kozijn geplaatst wordt.
        /// </summary>
        public DhGe2DElement Vlak
        {
            get
            {
                return mVlak;
            }
            internal set
            {
                mVlak = value;
            }
        }

        /// <summary>
        /// Het segment van het ventilatierooster waarop het komt te liggen.
        /// </summary>
        public DhGeSegment Segment
        {
            get
            {
                return mSegment;
            }
        }

        public DhKozijnVerstekInfo VerstekInfo
        {
            get
            {
                return mVerstekInfo;
            }
            private set
            {
                mVerstekInfo = value;
            }
        }

        /// <summary>
        /// Maakt een kopie van deze klasse.
        /// </summary>
        public override DhKozijnPlaatsing Copy()
        {
            return new DhKozijnVentilatieroosterPlaatsing(this); 
        }

        /// <summary>
        /// Neemt een parallel segment van het dagmaatpolygoon.
        /// </summary>
        /// <returns></returns>
        public DhGeSegment GeefSegment3D()
        {
            // Cached until Herteken clears it. XmlRead can also fill it from a stored Segment3D.
            if (mSegment3D == null)
            {
                // The grille must sit in a fixed filling. For any other filling the cast yields
                // null and reading Dikte throws.
                var inbouw = Relatie.ZitInVulling as DhKozijnVullingVastPlaatsing;
                double dikte = inbouw.InbouwElement.Dikte;
                var polygoon = DhKozijnGeometrieHelper.BepaalDagmaatPolygoon(inbouw.Relatie.BevatRandprofielen, inbouw);
                // Lifts the daylight polygon to the z of the first built-in face, so the parallel
                // segment is taken at that height.
                var disp = new DhGeTransformatie(new DhGePunt(0, 0, inbouw.InbouwElementVlak[0].BeginPunt.z));
                polygoon.Transformeer(disp);

                DhGeSegment seg3D = DhKozijnGeometrieHelper.BepaalParallelSegment(Segment, polygoon.Segmenten);

                DhGeBoundingBox addonBox = Ventilatierooster.GlasaftrekPlaatsing;
                if (addonBox != null)
                {
                    DhGeTransformatie trans = new DhGeTransformatie();
                    // Raises the segment by half the box height plus half the glass thickness. For
                    // example, box height 100 and thickness 20 give 100/2 - 20/2 + 20 = 60.
                    double hoogte = addonBox.Hoogte / 2 - dikte / 2;
                    hoogte += dikte;
                    DhGePunt pnt = new DhGePunt(0, 0, hoogte);
                    trans.Verplaats(pnt);
                    seg3D.Transformeer(trans);
                }

                mSegment3D = seg3D;
            }
            return mSegment3D;
        }

        /// <summary>
        /// Levert een 3D snede op met de opgegeven lijn van het vlak.
        /// </summary>
        /// <param name="snedelijn"></param>
        /// <returns>De snede of null als de lijn het grondvlak niet snijdt.</returns>
        public override DhGeometrie.DhGeGeometrie GeefSnede(DhGeometrie.DhGePolylijn snedelijn)
        {
            DhGeGeometrie rv = null;
            DhGePunt snij;
            if (SnijdtLijn(snedelijn, out snij))
            {
                // Works on a copy, so the grille's own geometry is not moved.
                rv = Geometrie.Copy() as DhGeGeometrie;

                DhGeTransformatie plaats = new DhGeTransformatie();

                // Same conversion as in Geometrie3D: the intersection is taken from the local
                // system of the last schematic section to global.
                DhGePunt punt = AanzichtSchematisch.Snedes.Last.TransformeerNaarGlobaal(snij);
                plaats.Verplaats(punt);

                // Plaats de geometrie op het vlak.
                rv.Transformeer(plaats);
            }
            return rv;
        }

        /// <summary>
        /// Zet de 3D volgende keer opnieuw neer.
        /// </summary>
        public override void Herteken()
        {
            base.Herteken();
            // Only the 3D segment is dropped here; the face cached in mVlak is kept.
            mSegment3D = null;
        }

        /// <summary>
        /// Het element voor bepaling van de locatie voor het opslaan van het model.
        /// </summary>
        public override DhGeometrie.DhGeElement ModelLocatie()
        {
            return new DhGe1DElement(new DhGePolylijn(GeefSegment3D()));
        }

        /// <summary>
        /// Sla plaatsing in het model op.
        /// </summary>
        public override bool OpslaanIn(DhGebouwModel.DhInstantiesModel project, DhObject.DhItemOpbouw opbouwrelatie, DhObject.DhInstantie ouder)
        {
            DhObject.DhInstantie nieuw = project.KopieerInstantieBoom(this.Ventilatierooster.Instantie);
            project.WijzigInstantieLokatie(nieuw.ObjectId, this.ModelLocatie());
            
            // Status is reset so the copied instance does not count as changed.
            nieuw.WijzigStatus = eWijzigStatus.DhOnbepaald;
            DhKozijnSessieFactory.Huidig().Aanzicht.ProfielKleuren.OpslaanIn(nieuw, this);
            project.KoppelInstantie(nieuw.ObjectId, opbouwrelatie.ObjectId, ouder.ObjectId);
            // Always reports success.
            return true;
        }

        /// <summary>
        /// Voor het bepalen of het grondvlak snijdt met de opgegeven lijn.
        /// </summary>
        /// <param name="snijlijn"></param>
        /// <returns></returns>
        public override bool SnijdtLijn(DhGeometrie.DhGePolylijn snijlijn, 
                                        out DhGeometrie.DhGePunt snijpunt)
        {
            snijpunt = null;
            DhGePolylijn grondlijn = new DhGePolylijn(GeefSegment3D());
            DhGePolylijn lijnopgegeven = snijlijn.Copy() as DhGePolylijn;
            DhGeTransformatie transform = new DhGeTransformatie();
            // Shifts the given line in z so that its first point lies at the height of the ground
            // line; only plan positions then decide the intersection. Both polylines need at least
            // one point.
            transform.Verplaats(new DhGePunt(0,0, grondlijn.PolylijnPunten[0].z - snijlijn.PolylijnPunten[0].z));
            lijnopgegeven.Transformeer(transform);
            // Berekend snijden
            DhGePunten snijpunten = grondlijn.Snij(lijnopgegeven);
            if ((snijpunten.Count > 0))
            {
                // When the line crosses more than once, only the first intersection is used.
                snijpunt = snijpunten.First();
            }
            return (snijpunten.Count > 0);
        }

        /// <summary>
        /// Tekstomschrijving voor toepassingsgebied binnen een kozijn.
        /// </summary>
        public override string ToepassingOmschrijving
        {
            get { return "Ventilatierooster"; }
        }
        #region XML aanmaak en uitlezen 

        /// <summary>
        /// Schrijft deze plaatsing weg naar de XML definitie.
        /// </summary>
        /// <param name="ParentNode">Node waaronder dit element moet komen.</param>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Own child nodes are written first and the base data last, all inside the same node.
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);

            if (mVlak != null)
            {
                FrameXml.XmlWrite(node, Vlak, "Vlak");
            }
            if (mRooster != null)
            {
                XmlElement roosterNode = DhXml.XmlCreateElement(node, "Rooster");
                mRooster.XmlWrite(roosterNode);
            }
            if (mSegment != null)
            {
                FrameXml.XmlWrite(node, mSegment, "Segment");
            }
            if (mSegment3D != null)
            {
                FrameXml.XmlWrite(node, mSegment3D, "Segment3D");
            }
            base.XmlWrite(node);
        }

        /// <summary>
        /// Leest de XML definitie in de klasse in.
        /// </summary>
        /// <param name="ParentNode">Node die de definitie bevat.</param>
        internal override void XmlRead(XmlNode ParentNode)
        {
            XmlNode node = ParentNode.SelectSingleNode("Rooster");
            mRooster = new DhKozijnVentilatierooster(node);
            mSegment = FrameXml.XmlReadSegment(ParentNode, "Segment");
            mSegment3D = FrameXml.XmlReadSegment(ParentNode, "Segment3D");
            base.XmlRead(ParentNode);
        }
        #endregion
        #region Interne functies

        /// <summary>
        /// Haalt het vlak op voor het ventilatierooster.
        /// </summary>
        /// <returns></returns>
        protected DhGe2DElement GeefVlak()
        {
            // Built once, and only when Glasaftrek is positive. With zero or less it stays null,
            // the schematic view gets an empty section and ObjectIds stays empty.
            if (mVlak == null && Ventilatierooster.Glasaftrek > 0)
            {
                DhGeSegment del1 = Segment.Copy() as DhGeSegment;
                DhGeSegment offset = Segment.MaakOffset(DhGeRichting.ZAs(), Ventilatierooster.Glasaftrek);
                // The outline runs along the offset segment, then a line to the start of the
                // reversed segment, then the reversed segment, then a line back to the offset
                // start. This closes a strip of width Glasaftrek.
                DhGePolygoon polygoon = new DhGePolygoon(offset);
                del1.DraaiOm();
                polygoon.AddLijn(del1.BeginPunt);
                polygoon.Add(del1);
                polygoon.AddLijn(offset.BeginPunt);
                var opp = new DhGeOppervlak(polygoon);
                mVlak = new DhGe2DElement(opp, new DhGeSchaalSet(true));
                mVlak.StijlObjectId = Tekenstijl.ObjectId;
                // The KoppelId ties the face to this placement and is what ObjectIds reports.
                mVlak.KoppelId = new DhGeObjectId(this.ObjectId);
            }
            return mVlak;
        }
        #endregion
    }
}
