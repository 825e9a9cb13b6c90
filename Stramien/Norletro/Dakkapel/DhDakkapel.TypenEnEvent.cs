/*
 * Defines the point records and the type enum used by the DhDakkapel partial class, draws the loss
 * surfaces of a saddle dormer, and materializes a dormer from a runtime recipe.
 * TekenVerliesOpperVlakkenZadelDak reads point sets that must already be filled on the instance
 * (wang, gat definitie, kozijn and gevelframe points) together with wall and aansluiting
 * thicknesses, and appends flat placements to the given geometry's Model3D. VoerUitStramienEvent
 * evaluates the dormer type expression, builds a DhDakkapel from the recipe variable
 * InstantieDakkapel, and stores its Geometrie in the operation's output variable, reporting
 * failures through RuntimeData.Resultaat.
 */
using System;
using System.Drawing;
using DhGeometrie;
using DhGeometrieBewerkingen;
using LantaLio;
using TelroRix;
using Stramien.Gevel;
using Stramien.Geometrie;
using Stramien.Dakkapel;
using DhObject;
using Stramien.Ruimte;
using LorsaLin;
using GalreLin;
using System.Windows.Media.Media3D;

namespace Stramien.Dakkapel
{
    public partial class DhDakkapel
    {
        #region Structure PuntenPositie

     

        /// <summary>
        /// Corners of a wang; the saddle loss method moves LAB, LVB and LVO by the wall thickness
        /// along x and uses them for both the side quadrilateral and the triangular end piece.
        /// </summary>
        struct PuntenPositieWang
        {
            public DhGePunt LAB;
            public DhGePunt LVB;
            public DhGePunt LVO;
        }

        /// <summary>
        /// Gevelframe corners; the loss method insets LVO and LVB by the left wall thickness and
        /// RVB and RVO by the right one in x, and shifts all four in +y by the aansluiting
        /// thickness of their side.
        /// </summary>
        struct PuntenPositieGevelFrame
        {
            public DhGePunt LVO;
            public DhGePunt LVB;
            public DhGePunt RVB;
            public DhGePunt RVO;
        }

        /// <summary>
        /// Kozijn corners bounding the geveldeel; the loss method moves the left pair 2 units
        /// right, the right pair 2 units left, and all four +y by the left aansluiting thickness.
        /// </summary>
        struct PuntenPositieKozijn
        {
            public DhGePunt LB;
            public DhGePunt RB;
            public DhGePunt LO;
            public DhGePunt RO;
        }

        /// <summary>
        /// The loss surfaces use only ABM from this record, both as it is and with its y set to 0.
        /// </summary>
        struct PuntenGatDefinitie
        {
            public DhGePunt VB;
            public DhGePunt VO;
            public DhGePunt AB;
            public DhGePunt AO;
            public DhGePunt ABM;
            public double BreedteGat;
        }

        struct PuntenZadelDak
        {
            public DhGePunt LAOpGootHoogte;
            public DhGePunt RAOpGootHoogte;
            public DhGePunt LVOpGootHoogte;
            public DhGePunt RVOpGootHoogte;

            public DhGePunt NokOnderzijdeVoor;
            public DhGePunt NokOnderzijdeAchter;

            public DhGePunt NokBovenzijdeVoor;
            public DhGePunt NokBovenzijdeAchter;

            public DhGeOppervlakken Dakvlakken;
        }

        struct PuntenPositieBoeiboord
        {
            public DhGePunt LB;
            public DhGePunt RB;
            public DhGePunt LO;
            public DhGePunt RO;
            public DhGePunt TussenPuntOnder;
            public DhGePunt TussenPuntBoven;
            public DhGePunt MB;
            public DhGePunt MO;
            public DhGePunt VOHorizontaalDoorgetrokken;
        }

        struct PuntenPositieDakvlak
        {
            public DhGePunt LAB;
            public DhGePunt LVB;
            public DhGePunt LAO;
            public DhGePunt LVO;
        }

        struct PuntenPlatDakMastiek
        {
            public DhGePunt LA;
            public DhGePunt LV;
            public DhGePunt RV;
            public DhGePunt RA;
        }

        #endregion

        /// <summary>
        /// VoerUitStramienEvent maps only the texts sleep and zadel to a type and leaves Plat for
        /// every other result, so it never yields Puntdak.
        /// </summary>
        public enum TypeDakkapel
        {
            Plat = 0,
            Sleep = 1,
            Zadel = 2,
            Puntdak = 3,
        }



        #region Geometrie

        #region zadeldak
        /// <summary>
        /// Adds the saddle dormer's loss surfaces to GeoIn and returns that same object, because
        /// Geo is just a second reference to it. After the base definition for the CAD mode is
        /// made, each surface is a closed polygon turned into a flat placement with height info (0,
        /// 0) and mandatory display; the end pieces, geveldeel and gevelframe surfaces are tagged
        /// with their part's ObjectId when that part has an instance.
        /// </summary>
        private DhGeGeometrie TekenVerliesOpperVlakkenZadelDak(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie Geo = GeoIn;
            // The same CAD mode string goes to the base definition and to every placement below,
            // so changing it here changes all of them.
            string CAD_MODUS = "SMARK-T4";
            MaakBasisDefinitieVlakVormigePlaatsing(CAD_MODUS, Geo, Color.LawnGreen);

            #region verliesoppervlakken


            // Offsets along x: left wang points are moved +x by the left wall thickness and right
            // wang points -x by the right one. Example: LAB at x = 0 with a left thickness of 70
            // becomes x = 70.
            DhGePunt Ac = new DhGePunt(DakkapelWandLinks.SchilDikte, 0.0, 0.0);
            DhGePunt bc = new DhGePunt(DakkapelWandRechts.SchilDikte, 0.0, 0.0);
            DhGePunten LinksVerlies = new DhGePunten();
            // Left quadrilateral: the shifted LAB, ABM, ABM with y = 0, then the shifted LVB;
            // Sluit joins the last point back to the first.
            LinksVerlies.Add(new DhGePunt(m_PuntenWangLinks.LAB + Ac));
            LinksVerlies.Add(new DhGePunt(m_PuntenGatDefinitie.ABM));
            LinksVerlies.Add(new DhGePunt(m_PuntenGatDefinitie.ABM.x, 0, m_PuntenGatDefinitie.ABM.z));
            LinksVerlies.Add(new DhGePunt(m_PuntenWangLinks.LVB + Ac));
            DhGePolylijn PolyLinksVerlies = new DhGePolylijn(LinksVerlies);
            PolyLinksVerlies.Sluit();

            DhGeOppervlak OpLinksVerlies = new DhGeOppervlak(new DhGePolygoon(PolyLinksVerlies));
            DhGe2DVlakvormigePlaatsing ELVL = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpLinksVerlies, new DhGeSchaalSet(true));
            ELVL.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
            ELVL.WeergaveStatus = WeergaveStatusType.Verplicht;
            Geo.Model3D.Add(ELVL);


            // rechts
           
                LinksVerlies.Clear();
                // The point list is cleared and refilled; the right quadrilateral mirrors the left
                // one with the right wang and the -x offset, sharing the same two ABM points.
                LinksVerlies.Add(new DhGePunt(m_PuntenWangRechts.LAB - bc));
                LinksVerlies.Add(new DhGePunt(m_PuntenGatDefinitie.ABM));
                LinksVerlies.Add(new DhGePunt(m_PuntenGatDefinitie.ABM.x, 0, m_PuntenGatDefinitie.ABM.z));
                LinksVerlies.Add(new DhGePunt(m_PuntenWangRechts.LVB - bc));
                DhGePolylijn PolyRechtsVerlies = new DhGePolylijn(LinksVerlies);
                PolyRechtsVerlies.Sluit();

                DhGeOppervlak OpRechtsVerlies = new DhGeOppervlak(new DhGePolygoon(PolyRechtsVerlies));
                DhGe2DVlakvormigePlaatsing ELRV = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpRechtsVerlies, new DhGeSchaalSet(true));
                ELRV.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
                ELRV.WeergaveStatus = WeergaveStatusType.Verplicht;
                Geo.Model3D.Add(ELRV);
            // Onder
            DhGePunten OnderVerlies = new DhGePunten();
            // Triangle between both shifted LVB points and ABM at y = 0, spanning the gap between
            // the two side quadrilaterals.
            OnderVerlies.Add(new DhGePunt(m_PuntenWangLinks.LVB + Ac));
            OnderVerlies.Add(new DhGePunt(m_PuntenGatDefinitie.ABM.x, 0, m_PuntenGatDefinitie.ABM.z));
            OnderVerlies.Add(new DhGePunt(m_PuntenWangRechts.LVB - bc));
            DhGePolylijn PolyOnderVerlies = new DhGePolylijn(OnderVerlies);
            PolyOnderVerlies.Sluit();

            DhGeOppervlak OpBovenverlies = new DhGeOppervlak(new DhGePolygoon(PolyOnderVerlies));
            DhGe2DVlakvormigePlaatsing ELBV = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpBovenverlies, new DhGeSchaalSet(true));
            ELBV.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
            ELBV.WeergaveStatus = WeergaveStatusType.Verplicht;
            Geo.Model3D.Add(ELBV);


            // Sluitstuk verlies
     
            DhGePunten SluitstukVerlies = new DhGePunten();
            // End piece per side: the triangle of the wang's LAB, LVB and LVO, moved by the same
            // wall offset as the side surface.
            SluitstukVerlies.Add(new DhGePunt(m_PuntenWangLinks.LAB + Ac));
            SluitstukVerlies.Add(new DhGePunt(m_PuntenWangLinks.LVB + Ac));
            SluitstukVerlies.Add(new DhGePunt(m_PuntenWangLinks.LVO + Ac));
            DhGePolylijn PolySluitstukVerlies = new DhGePolylijn(SluitstukVerlies);
            PolySluitstukVerlies.Sluit();

            DhGeOppervlak OpSluitstukVerlies = new DhGeOppervlak(new DhGePolygoon(PolySluitstukVerlies));
            DhGe2DVlakvormigePlaatsing ELSV = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpSluitstukVerlies, new DhGeSchaalSet(true));
            ELSV.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
            ELSV.WeergaveStatus = WeergaveStatusType.Verplicht;
            // The wall's ObjectId is attached only when the wall has an instance; without one the
            // surface is still added, untagged.
            if (DakkapelWandLinks.Instantie != null)
            {
                ELSV.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelWandLinks.Instantie.ObjectId.ToString());
            }
            Geo.Model3D.Add(ELSV);

            DhGePunten SluitstukVerliesR = new DhGePunten();
            SluitstukVerliesR.Add(new DhGePunt(m_PuntenWangRechts.LAB - bc));
            SluitstukVerliesR.Add(new DhGePunt(m_PuntenWangRechts.LVB - bc));
            SluitstukVerliesR.Add(new DhGePunt(m_PuntenWangRechts.LVO - bc));
            DhGePolylijn PolySluitstukVerliesR = new DhGePolylijn(SluitstukVerliesR);
            PolySluitstukVerliesR.Sluit();

            DhGeOppervlak OpSluitstukVerliesR = new DhGeOppervlak(new DhGePolygoon(PolySluitstukVerliesR));
            DhGe2DVlakvormigePlaatsing ELSVR = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpSluitstukVerliesR, new DhGeSchaalSet(true));
            ELSVR.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
            ELSVR.WeergaveStatus = WeergaveStatusType.Verplicht;
            if (DakkapelWandRechts.Instantie != null)
            {
                ELSVR.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelWandRechts.Instantie.ObjectId.ToString());
            }
            Geo.Model3D.Add(ELSVR);

            // Geveldeel verlies
            DhGePunten GeveldeelVerlies = new DhGePunten();
            // Subtracting (-2, -s, 0) adds (2, s, 0), and the right points subtract (2, -s, 0), so
            // the left pair moves 2 right, the right pair 2 left, and all move +s in y, s being
            // the left aansluiting thickness. Example: LO = (100, 0, 0) with s = 20 gives (102,
            // 20, 0).
            GeveldeelVerlies.Add(new DhGePunt(m_PuntenKozijn.LO - new DhGePunt(-2, -DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 0)));
            GeveldeelVerlies.Add(new DhGePunt(m_PuntenKozijn.LB - new DhGePunt(-2, -DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 0)));
            GeveldeelVerlies.Add(new DhGePunt(m_PuntenKozijn.RB - new DhGePunt(2, -DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 0)));
            GeveldeelVerlies.Add(new DhGePunt(m_PuntenKozijn.RO - new DhGePunt(2, -DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 0)));
            DhGePolylijn PolyGeveldeelVerlies = new DhGePolylijn(GeveldeelVerlies);
            PolyGeveldeelVerlies.Sluit();
            DhGeOppervlak OpGeveldeelVerlies = new DhGeOppervlak(new DhGePolygoon(PolyGeveldeelVerlies));

            // Gevelframe verlies
            DhGePunten GevelFrameVerlies = new DhGePunten();
            // RVB - (w, -s, 0) equals RVB + (-w, s, 0), so both sides are inset by their own wall
            // thickness w and moved +y by their own aansluiting thickness s.
            GevelFrameVerlies.Add(new DhGePunt(m_PuntenGevelFrame.LVO + new DhGePunt(DakkapelWandLinks.SchilDikte, DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 0)));
            GevelFrameVerlies.Add(new DhGePunt(m_PuntenGevelFrame.LVB + new DhGePunt(DakkapelWandLinks.SchilDikte, DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, 0)));
            GevelFrameVerlies.Add(new DhGePunt(m_PuntenGevelFrame.RVB - new DhGePunt(DakkapelWandRechts.SchilDikte, -DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, 0)));
            GevelFrameVerlies.Add(new DhGePunt(m_PuntenGevelFrame.RVO - new DhGePunt(DakkapelWandRechts.SchilDikte, -DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, 0)));
            DhGePolylijn PolyGevelFrameVerlies = new DhGePolylijn(GevelFrameVerlies);
            PolyGevelFrameVerlies.Sluit();
            DhGeOppervlak OpGevelFrameVerlies = new DhGeOppervlak(new DhGePolygoon(PolyGevelFrameVerlies));

            // The hole is a polyline built from the geveldeel polyline, converted with NaarLokaal
            // into the local coordinates of the frame surface's flat base plane, then added to
            // Gaten, so the frame loss surface has the geveldeel area cut out.
            DhGePolylijn PolyKozijnGat = new DhGePolylijn(PolyGeveldeelVerlies);
            DhGeTransformatie TransKozijnGat = (OpGevelFrameVerlies.BasisVlak as DhGeBasisVlakPlat).NaarLokaal;
            PolyKozijnGat.Transformeer(TransKozijnGat);
            OpGevelFrameVerlies.Gaten.Add(new DhGePolygoon(PolyKozijnGat));

            // The geveldeel surface is placed on its own, next to the frame surface that has its
            // outline as a hole.
            DhGe2DVlakvormigePlaatsing ELGV = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpGeveldeelVerlies, new DhGeSchaalSet(true));
            ELGV.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
            ELGV.WeergaveStatus = WeergaveStatusType.Verplicht;
            if (DakkapelGeveldeel.Instantie != null)
            {
                ELGV.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelGeveldeel.Instantie.ObjectId.ToString());
            }
            Geo.Model3D.Add(ELGV);

            DhGe2DVlakvormigePlaatsing ELGFV = new DhGe2DVlakvormigePlaatsing(CAD_MODUS, OpGevelFrameVerlies, new DhGeSchaalSet(true));
            ELGFV.HoogteInfo = new DhGeHoogteInfo(0.0, 0.0);
            ELGFV.WeergaveStatus = WeergaveStatusType.Verplicht;
            if (DakkapelGeveldeelFrame.Instantie != null)
            {
                ELGFV.ZetTekstWaarde(DhGeCadCode.VerliesOppervlakCode, DakkapelGeveldeelFrame.Instantie.ObjectId.ToString());
            }
            Geo.Model3D.Add(ELGFV);


            #endregion
            return Geo;

        }
        #endregion
        #endregion

        #region Functies.
               
        /// <summary>
        /// Recipe operation entry: picks the dormer type, builds the dormer and writes its geometry
        /// to the output variable. It returns false with a Melding when the type result is not a
        /// string, when DhgUit is null, or when the output rejects the geometry; each return pops
        /// DhStackTrace with RuntimeData.Resultaat first.
        /// </summary>
        internal static bool VoerUitStramienEvent(FenteNia.DhReRuntimeRecept RuntimeData)
        {
            DhDakkapel D = new DhDakkapel();
            {
                // S carries the chosen type into the constructor further down; KapelType is also
                // set on the first D, which is later replaced by the newly built dormer.
                DhDakkapel.TypeDakkapel S = DhDakkapel.TypeDakkapel.Plat;

                // set default
                D.KapelType = DhDakkapel.TypeDakkapel.Plat;

                // Bepaal dakkapeltype
                FenteNia.DhReEval DeEvaluatorType = new FenteNia.DhReEval();
                DeEvaluatorType.Expressie = FenteNia.DhReOperatieDakkapelMaterialisatie.TypeDakkapel;
                DeEvaluatorType.Variabelen = RuntimeData.Variabelen;
                // A failed evaluation is not treated as an error: the type stays Plat and the
                // operation goes on.
                if (!DeEvaluatorType.VoerUit())
                {
                    D.KapelType = DhDakkapel.TypeDakkapel.Plat;
                }
                else
                {
                    // controleer resultaat
                    if (!(DeEvaluatorType.Uitkomst is string) && !(DeEvaluatorType.Uitkomst is string))
                    {
                        RuntimeData.Resultaat = new DhResultaat();
                        RuntimeData.Resultaat.Resultaat = false;
                        RuntimeData.Resultaat.Melding = FenteNia.DhReOperatieDakkapelMaterialisatie.TypeDakkapel + " expressie van verkeerd type bij DakkapelMaterialisatie operatie";
                        DhStackTrace.Pop(RuntimeData.Resultaat);
                        return(false);
                    }
                    // Matching goes through ToLower, so Sleep or SLEEP select Sleep and Zadel
                    // selects Zadel; empty text or any other word keeps Plat.
                    string t = ((DeEvaluatorType.Uitkomst).ToString());
                    if (!String.IsNullOrEmpty(t))
                    {
                        if (t.ToLower() == "sleep")
                        {
                            D.KapelType = DhDakkapel.TypeDakkapel.Sleep;
                            S = DhDakkapel.TypeDakkapel.Sleep;
                        }
                        else
                        if (t.ToLower() == "zadel")
                        {
                            D.KapelType = DhDakkapel.TypeDakkapel.Zadel;
                            S = DhDakkapel.TypeDakkapel.Zadel;
                        }
                    }

                }
                // The dormer instance comes from the recipe variable InstantieDakkapel; the as
                // cast gives null when that value is not a DhInstantie.
                DhGeGeometrie Geo = null;
                // nieuwe dakkapel
                D = new DhDakkapel((RuntimeData.Variabelen.GeefWaarde("InstantieDakkapel") as DhInstantie), S);

                // Geometrie
                Geo = D.Geometrie;

                // uitgang
                FenteNia.DhReVariabele Uit = RuntimeData.Variabelen[FenteNia.DhReOperatieDakkapelMaterialisatie.DhgUit];
                if (FenteNia.DhReOperatieDakkapelMaterialisatie.DhgUit == null)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "DhgUit variabele bestaat niet bij dakkapelMaterialisatie operatie";
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return (false);
                }

                // When the output variable does not accept the geometry, the message names that
                // variable.
                if (!Uit.ControleerEnZetWaarde(Geo))
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Variabele " + Uit.Naam + " krijgt een niet-compatibele waarde";
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return (false);
                }
                // On success the stack is popped with the Resultaat the runtime data already
                // holds; no new result is created here.
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return (true);
            }
        }

        #endregion
    }
}
