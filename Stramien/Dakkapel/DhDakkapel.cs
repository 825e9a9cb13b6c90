/*
 * Builds the dormer's side cheeks and its lead flashing slabs, and writes them into a geometry
 * that the caller passes in and gets back as the same object. MaakWangen turns three corner points
 * of each cheek into a closed triangle. It positions the triangle with fixed rotations and shifts
 * along x, and adds it as a flat placement, a section outline and an outline line. For the Zadel
 * dormer type it also appends a 3D build-up model. MaakLoodslab places three thin slabs around the
 * cheeks, using a definition read from a CAD file when that file supplies one. The private helpers
 * copy a placement into a section in local coordinates, put elements on the roof layer and rotate
 * points.
 */
using DhBasis.DhHulpObjecten;
using DhGeometrie;
using DhGeometrieBewerkingen;
using GalreLin;
using System.Collections.Generic;
using System.IO;
using Stramien.Gevel;


namespace Stramien.Dakkapel
{
	#region claas DhDakkapel
	public partial class DhDakkapel
	{
        /// <summary>
        /// GeoIn is changed in place: resultaat is the same reference, so every merge and add below
        /// lands in the caller's object, which is also returned.
        /// </summary>
        private DhGeGeometrie MaakWangen(DhGeGeometrie GeoIn, bool Transformeren)
        {
   
            MaakBasisDefinitieVlakVormigVlak("zijwang_Links", GeoIn, colWang);
            MaakBasisDefinitieVlakVormigVlak("zijwang_Rechts", GeoIn, colWang);

            DhGeGeometrie resultaat = GeoIn;
            DhGePunten perspunten = new DhGePunten();
            DhGePunt punt1 = null;
            DhGePunt punt2 = null;
            DhGePunt punt3 = null;

            // Transformeren swaps y and z of each corner; otherwise a corner maps to (-y, z, x).
            // For example, LAB = (1, 2, 3) gives (1, 3, 2) when true and (-2, 3, 1) when false.
            if (Transformeren)
            {
                punt1 = new DhGePunt(m_PuntenWangLinks.LAB.x, m_PuntenWangLinks.LAB.z,m_PuntenWangLinks.LAB.y);
                punt2 = new DhGePunt(m_PuntenWangLinks.LVB.x, m_PuntenWangLinks.LVB.z, m_PuntenWangLinks.LVB.y);
                punt3 = new DhGePunt(m_PuntenWangLinks.LVO.x, m_PuntenWangLinks.LVO.z, m_PuntenWangLinks.LVO.y);
            }
            else
            {
                punt1 = new DhGePunt(-m_PuntenWangLinks.LAB.y, m_PuntenWangLinks.LAB.z, m_PuntenWangLinks.LAB.x);
                punt2 = new DhGePunt(-m_PuntenWangLinks.LVB.y, m_PuntenWangLinks.LVB.z, m_PuntenWangLinks.LVB.x);
                punt3 = new DhGePunt(-m_PuntenWangLinks.LVO.y, m_PuntenWangLinks.LVO.z, m_PuntenWangLinks.LVO.x);
            }
            perspunten.Add(punt1);
            perspunten.Add(punt2);
            perspunten.Add(punt3);

            // These placement values shift the cheeks along x after rotation. The left cheek moves
            // by -aansluitingLinks and the right one by +aansluitingRechts.
            double aansluitingLinks = DakkapelWandLinks.Instantie.GeefEigenschapWaarde<double>(Property.BuildingPartPlacementPoint);
            double aansluitingRechts = DakkapelWandRechts.Instantie.GeefEigenschapWaarde<double>(Property.BuildingPartPlacementPoint);

            // Sluit closes the three corners into a closed triangle. The triangle is the outline
            // used both for the flat placement and, for Zadel, for the 3D build-up.
            DhGePolygoon dhGePolylijn = new DhGePolygoon(perspunten);
            dhGePolylijn.Sluit();
            DhGeOppervlak vlak = new DhGeOppervlak(new DhGePolygoon(dhGePolylijn));
            if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Zadel)
            {
                // Uses the first three columns of the polygon's base-plane-to-global matrix as
                // axes, with the origin at zero, to build the transformation applied to the
                // triangle before the build-up.
                DhGePunten punten = dhGePolylijn.GeefBasisVlak().NaarGlobaal.GeefKolommen();
                DhGeTransformatie t1 = new DhGeTransformatie(punten[0], punten[1], punten[2],new DhGePunt());
           

              
                dhGePolylijn.Transformeer(t1);


                DhGeOppervlak vlak1 = new DhGeOppervlak(new DhGePolygoon(dhGePolylijn));


                DhGeGeometrie geo = VulPakketOpbouw(DakkapelWandLinks, vlak1).Create3DGeometry();

                // The 3D build-up is rotated -90° about Z and then shifted by half the shell
                // thickness. For example, with SchilDikte 100 and aansluitingLinks 20 the net x
                // shift after rotation is +50 - 20 = +30.
                DhGeTransformatie t3 = new DhGeTransformatie();
                t3.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
              

                geo.Transformeer(t3);

                DhGeTransformatie t4 = new DhGeTransformatie();
                t4.Verplaats(new DhGePunt(DakkapelWandLinks.SchilDikte/2, 0, 0));
                geo.Transformeer(t4);
                geo.Transformeer(new DhGeTransformatie(new DhGePunt(-aansluitingLinks, 0, 0)));
               
                // Definitions from the build-up are merged first, then its 3D models are appended
                // to the result.
                resultaat.MergeDefinities(geo);

             
                resultaat.Model3D.AddRange(geo.Model3D);

            }

            // The flat placement spans a height of 0 to SchilDikte. It is rotated -90° about Z and
            // then -90° about Y, both about the origin, before any shift. Shifting first would let
            // the rotations carry the offset onto another axis.
            DhGe2DVlakvormigePlaatsing vlakvormigePlaatsing1 =
         new DhGe2DVlakvormigePlaatsing("zijwang_Links", vlak, new DhGeSchaalSet(true));
            vlakvormigePlaatsing1.HoogteInfo = new DhGeHoogteInfo(0, DakkapelWandLinks.SchilDikte);
            DhGeTransformatie t11 = new DhGeTransformatie();
            DhGeTransformatie t12 = new DhGeTransformatie();
           
            t11.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
            vlakvormigePlaatsing1.Transformeer(t11);
            t12.RoteerY(DhGeRichting.GradNaarRad(-90), new DhGePunt());
            vlakvormigePlaatsing1.Transformeer(t12);
            DhGeTransformatie t122 = new DhGeTransformatie();
            t122.Verplaats(new DhGePunt(DakkapelWandLinks.SchilDikte ,0,0));
            vlakvormigePlaatsing1.Transformeer(t122);
            vlakvormigePlaatsing1.Transformeer(new DhGeTransformatie(new DhGePunt(-aansluitingLinks, 0, 0)));

            // For types other than Zadel, the wall geometry is copied as a flat placement here.
            // For Zadel, the 3D model was already built in the branch above.
            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                Kopieer3DModelAlsVlakvormigePlaatsing(resultaat, DakkapelWandLinks.Geometrie, vlakvormigePlaatsing1, false);
            }

            // The left cheek goes into the KapPlint section and the right cheek into
            // KapPlintRechts.
            VoegVlakvormigePlaatsingToeAanSnede(vlakvormigePlaatsing1, resultaat.Snedes[SnedeType.KapPlint]);

            DhGePunten dhGePolylijnLijst = new DhGePunten();

            // The first two outline points of the placed surface form the line placement for the
            // OmtrekLijn section. The closed triangle always provides at least these two points.
            DhGePunten punten1 = vlakvormigePlaatsing1.GlobaalOppervlak.Buitenkant.PolylijnPunten;

            dhGePolylijnLijst.Add(punten1[0]);
            dhGePolylijnLijst.Add(punten1[1]);
            Kopieer3DModelAlsLijnvormigePlaatsing(resultaat, DakkapelWandLinks.Geometrie, dhGePolylijnLijst, resultaat.Snedes[SnedeType.OmtrekLijn],false);

            // The Hoogte of the box around those two points is stored as
            // BerekendeLengteVoorParametriseren. Only the left cheek sets it.
            var bb = new DhGeBoundingBox();
            bb.Verenig(punten1[0]);
            bb.Verenig(punten1[1]);
            BerekendeLengteVoorParametriseren = bb.Hoogte;


            //2e wang
            DhGePunten perspunten2 = new DhGePunten();
            DhGePunt punt4 = null;
            DhGePunt punt5 = null;
            DhGePunt punt6 = null;
            if (Transformeren)
            {
                punt4 = new DhGePunt(m_PuntenWangRechts.LAB.x, m_PuntenWangRechts.LAB.z, m_PuntenWangRechts.LAB.y);
                punt5 = new DhGePunt(m_PuntenWangRechts.LVB.x, m_PuntenWangRechts.LVB.z, m_PuntenWangRechts.LVB.y);
                punt6 = new DhGePunt(m_PuntenWangRechts.LVO.x, m_PuntenWangRechts.LVO.z, m_PuntenWangRechts.LVO.y);
            }
            else
            {
                punt4 = new DhGePunt(-m_PuntenWangRechts.LAB.y, m_PuntenWangRechts.LAB.z, m_PuntenWangRechts.LAB.x);
                punt5 = new DhGePunt(-m_PuntenWangRechts.LVB.y, m_PuntenWangRechts.LVB.z, m_PuntenWangRechts.LVB.x);
                punt6 = new DhGePunt(-m_PuntenWangRechts.LVO.y, m_PuntenWangRechts.LVO.z, m_PuntenWangRechts.LVO.x);
            }

            perspunten2.Add(punt4);
            perspunten2.Add(punt5);
            perspunten2.Add(punt6);
            DhGePolygoon dhGePolylijn2 = new DhGePolygoon(perspunten2);
            dhGePolylijn2.Sluit();

            DhGeOppervlak vlak2 = new DhGeOppervlak(new DhGePolygoon(dhGePolylijn2));


            // Unlike the left branch, the right triangle is first moved so that punt6 sits at the
            // origin, and only then is the base-plane transformation applied.
            if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Zadel)
            {
                DhGeTransformatie t1 = new DhGeTransformatie();
                t1.Verplaats(-punt6);
                dhGePolylijn2.Transformeer(t1);
           

                DhGePunten punten = dhGePolylijn2.GeefBasisVlak().NaarGlobaal.GeefKolommen();
                DhGeTransformatie t2 = new DhGeTransformatie(punten[0], punten[1], punten[2], new DhGePunt());
                dhGePolylijn2.Transformeer(t2);


                DhGeOppervlak vlak3 = new DhGeOppervlak(new DhGePolygoon(dhGePolylijn2));

                DhGeGeometrie geo = VulPakketOpbouw(DakkapelWandRechts, vlak3).Create3DGeometry();

                // The rotation is applied to geo.Model3D, while the shifts after it are applied to
                // geo itself.
                DhGeTransformatie t3 = new DhGeTransformatie();
                t3.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
                geo.Model3D.Transformeer(t3);


                // This mirrors the left side: -SchilDikte/2 plus aansluitingRechts.
                DhGeTransformatie t4 = new DhGeTransformatie();
                t4.Verplaats(new DhGePunt(-DakkapelWandRechts.SchilDikte / 2, 0, 0));
                geo.Transformeer(t4);
                geo.Transformeer(new DhGeTransformatie(new DhGePunt(aansluitingRechts, 0, 0)));

                resultaat.MergeDefinities(geo);

                // After the definitions are merged, the models are moved by punt6.z along x and
                // then appended.
                DhGeTransformatie t5 = new DhGeTransformatie();
                t5.Verplaats(new DhGePunt(punt6.z, 0, 0));
                geo.Model3D.Transformeer(t5);
                resultaat.Model3D.AddRange(geo.Model3D);

            }



            DhGe2DVlakvormigePlaatsing vlakvormigePlaatsing2 =
                         new DhGe2DVlakvormigePlaatsing("zijwang_Rechts", vlak2, new DhGeSchaalSet(true));
            vlakvormigePlaatsing2.HoogteInfo = new DhGeHoogteInfo(0, DakkapelWandRechts.SchilDikte);

            // The rotations t11 and t12 from the left cheek are reused, so both cheeks get the
            // same orientation.
            vlakvormigePlaatsing2.Transformeer(t11);
            vlakvormigePlaatsing2.Transformeer(t12);
            // Puts the right cheek at 2 * Breedte - SchilDikte, followed by +aansluitingRechts.
            // For example, Breedte 1000, SchilDikte 100 and aansluitingRechts 20 give 1900 + 20 =
            // 1920.
            DhGeTransformatie t233 = new DhGeTransformatie();
            t233.Verplaats(new DhGePunt(-DakkapelWandRechts.SchilDikte + 2 * DakkapelAlgemeen.Breedte, 0, 0));
            vlakvormigePlaatsing2.Transformeer(t233);
            vlakvormigePlaatsing2.Transformeer(new DhGeTransformatie(new DhGePunt(aansluitingRechts, 0, 0)));

            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                // The last argument is true for the right cheek and false for the left, both here
                // and in the line placement below.
                Kopieer3DModelAlsVlakvormigePlaatsing(resultaat, DakkapelWandRechts.Geometrie, vlakvormigePlaatsing2, true);
            }
            VoegVlakvormigePlaatsingToeAanSnede(vlakvormigePlaatsing2, resultaat.Snedes[SnedeType.KapPlintRechts]);


            dhGePolylijnLijst = new DhGePunten();
            var punten2 = vlakvormigePlaatsing2.GlobaalOppervlak.Buitenkant.PolylijnPunten;
            dhGePolylijnLijst.Add(punten2[0]);
            dhGePolylijnLijst.Add(punten2[1]);
            Kopieer3DModelAlsLijnvormigePlaatsing(resultaat, DakkapelWandRechts.Geometrie, dhGePolylijnLijst, resultaat.Snedes[SnedeType.OmtrekLijn],true);

            return resultaat;
        }

        /// <summary>
        /// Builds three slabs, each 3 units thick: one beside the left cheek, one between the
        /// cheeks and one beside the right cheek. All three use the same definition code.
        /// </summary>
        private DhGeGeometrie MaakLoodslab(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie resultaat = GeoIn;
            string naamSlabCad = "LoodSlab";
            string naamSlagDef = "0MZ----2";
            DhGeGeometrie cadFileLead = null;

            // The CAD file is looked up in the CAD folder at the Buro level.
            string naamcadFile = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefCADPad(LorsaLin.DhConfiguratie.NivoType.Buro), "CYLEBEX_dakkapel_zink_slab.dhg");
            bool building = false;

            if (File.Exists(naamcadFile))
            {
                cadFileLead = new DhGeGeometrie();
                cadFileLead.Read(naamcadFile);
                // The file's definition is only used when it contains the code in naamSlagDef.
                // Otherwise building is set, and a basic definition named "LoodSlab" is made from
                // colLoodSlab.
                if (cadFileLead.ModelDefinities[naamSlagDef] != null)
                {
                    GeoIn.MergeDefinities(cadFileLead);
                    naamSlabCad = naamSlagDef;
                }
                else
                    building = true;
            }
            else
                building = true;
            
            if (building) //helaas, toch opgebouwd 
                MaakBasisDefinitieVlakVormigVlak(naamSlabCad, GeoIn, colLoodSlab,colLoodSlab);
            DhGePunten dhGePolylijnLijst1 = new DhGePunten();
            // The edge from the left cheek's LAB to LVO is lengthened by mBreedteLoodSlab, and the
            // new end point becomes ptt2.
            DhGePunt ptt1 = m_PuntenWangLinks.LAB;
            DhGePunt ptt2 = m_PuntenWangLinks.LVO;
            DhGeLijnSegment lijnSegment = new DhGeLijnSegment(ptt1, ptt2);
            lijnSegment.Verleng(mBreedteLoodSlab);
            ptt2 = lijnSegment.EindPunt;
            DhGePunt ptt3 = new DhGePunt();
            DhGePunt verplaatsingLood;  
            // The slab is offset by mBreedteLoodSlab along -x for Zadel and along -y otherwise.
            // For example, with 150 on a non-Zadel dormer, ptt3 = ptt2 + (0, -150, 0).
            if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Zadel)
            {
                verplaatsingLood = new DhGePunt(-mBreedteLoodSlab, 0, 0);
            }
            else
            {
                verplaatsingLood = new DhGePunt(0, -mBreedteLoodSlab, 0);
            }
            
            ptt3 = ptt2 + verplaatsingLood;
            DhGePunt ptt4 = m_PuntenWangLinks.LAB + verplaatsingLood;

            // ptt1, ptt2, ptt3 and ptt4 form a strip of width mBreedteLoodSlab along the left
            // cheek's edge.
            dhGePolylijnLijst1.Add(ptt1);
            dhGePolylijnLijst1.Add(ptt2);
            dhGePolylijnLijst1.Add(ptt3);
            dhGePolylijnLijst1.Add(ptt4);
            DhGePolylijn polyLijn1 = new DhGePolylijn(dhGePolylijnLijst1);
            polyLijn1.Sluit();

            DhGeOppervlak vlak1 = new DhGeOppervlak(new DhGePolygoon(polyLijn1));
            DhGe2DVlakvormigePlaatsing vlakVormigePlaatsingLoodSlab1 = new DhGe2DVlakvormigePlaatsing(naamSlabCad, vlak1, new DhGeSchaalSet(true));
            vlakVormigePlaatsingLoodSlab1.HoogteInfo = new DhGeHoogteInfo(0, 3);
            // The single transLead rotation (-90° about Z) is reused for all three slabs and is
            // applied only to non-Zadel types.
            DhGeTransformatie transLead = new DhGeTransformatie();
            transLead.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());

            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                vlakVormigePlaatsingLoodSlab1.Transformeer(transLead);
            }
            

            
            ZetOpDaklayer(vlakVormigePlaatsingLoodSlab1);
            // The side slabs are added only when their wall has BevindtZichBuiten set. The middle
            // slab is always added.
            if (DakkapelWandLinks.BevindtZichBuiten)
                resultaat.Model3D.Add(vlakVormigePlaatsingLoodSlab1);


            // The middle slab runs from the left LVO across the width of the dormer to the
            // extended point ptt2. Its far corners come from the right LVO or a Breedte shift
            // along y for non-Zadel types, and from Breedte shifts along x for Zadel.
            dhGePolylijnLijst1.Clear();
            dhGePolylijnLijst1.Add(m_PuntenWangLinks.LVO);

            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                dhGePolylijnLijst1.Add(m_PuntenWangRechts.LVO);
                dhGePolylijnLijst1.Add(ptt2 + new DhGePunt(0, DakkapelAlgemeen.Breedte, 0));
            } else
            {
                dhGePolylijnLijst1.Add(m_PuntenWangLinks.LVO + new DhGePunt(DakkapelAlgemeen.Breedte,0,0));
                dhGePolylijnLijst1.Add(ptt2 + new DhGePunt(DakkapelAlgemeen.Breedte, 0, 0));
            }

            dhGePolylijnLijst1.Add(ptt2);
            polyLijn1 = new DhGePolylijn(dhGePolylijnLijst1);
            polyLijn1.Sluit();

            DhGeOppervlak vlak3 = new DhGeOppervlak(new DhGePolygoon(polyLijn1));
            DhGe2DVlakvormigePlaatsing vlakVormigePlaatsingLoodSlab3 = new DhGe2DVlakvormigePlaatsing(naamSlabCad, vlak3, new DhGeSchaalSet(true));
            vlakVormigePlaatsingLoodSlab3.HoogteInfo = new DhGeHoogteInfo(0, 3);

            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                vlakVormigePlaatsingLoodSlab3.Transformeer(transLead);
            }
            
            ZetOpDaklayer(vlakVormigePlaatsingLoodSlab3);
            resultaat.Model3D.Add(vlakVormigePlaatsingLoodSlab3);

            dhGePolylijnLijst1.Clear();
            // The right slab starts at the right cheek's LAB. Its far edge comes from ptt2 shifted
            // by Breedte, so it is derived from the left cheek's extended point. Its offset is
            // +mBreedteLoodSlab, the opposite sign of the left slab's offset.
            DhGePunt p9 = m_PuntenWangRechts.LAB;
            DhGePunt p10;
            DhGePunt p11;
            DhGePunt p12;
            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                p10 = ptt2 + new DhGePunt(0, DakkapelAlgemeen.Breedte, 0);
                p11 = p10 + new DhGePunt(0, mBreedteLoodSlab, 0);
                p12 = p9 + new DhGePunt(0, mBreedteLoodSlab, 0);
            }
            else
            {
                p10 = ptt2 + new DhGePunt(DakkapelAlgemeen.Breedte, 0, 0);
                p11 = p10 + new DhGePunt(mBreedteLoodSlab, 0, 0);
                p12 = p9 + new DhGePunt(mBreedteLoodSlab, 0, 0);
            }

            dhGePolylijnLijst1.Add(p9);
            dhGePolylijnLijst1.Add(p10);
            dhGePolylijnLijst1.Add(p11);
            dhGePolylijnLijst1.Add(p12);
            DhGePolylijn polyLijn2 = new DhGePolylijn(dhGePolylijnLijst1);
            polyLijn2.Sluit();

            DhGeOppervlak vlak2 = new DhGeOppervlak(new DhGePolygoon(polyLijn2));
            DhGe2DVlakvormigePlaatsing vlakVormigePlaatsingLoodSlab2 = new DhGe2DVlakvormigePlaatsing(naamSlabCad, vlak2, new DhGeSchaalSet(true));
            vlakVormigePlaatsingLoodSlab2.HoogteInfo = new DhGeHoogteInfo(0, 3);

            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                vlakVormigePlaatsingLoodSlab2.Transformeer(transLead);
            }
            
            ZetOpDaklayer(vlakVormigePlaatsingLoodSlab2);
            if (DakkapelWandRechts.BevindtZichBuiten)
                resultaat.Model3D.Add(vlakVormigePlaatsingLoodSlab2);

            return resultaat;

        }
        #region Extra methoden


        /// <summary>
        /// Throws DhException when either argument is null. The source's outer boundary is copied
        /// and converted into the target section's local coordinates, and then re-placed with the
        /// source's code. The new placement is added to the section and returned, though the
        /// callers here ignore the return value.
        /// </summary>
        private DhGe2DVlakvormigePlaatsing VoegVlakvormigePlaatsingToeAanSnede(DhGe2DVlakvormigePlaatsing bron, DhGe2DModel doelSnede)
        {
            if (doelSnede == null)
                throw new LorsaLin.DhException("Doelsnede bij VoegVlakvormigePlaatsingToeAanSnede is null");
            if (bron == null)
                throw new LorsaLin.DhException("Bron bij VoegVlakvormigePlaatsingToeAanSnede is null");
            DhGePolygoon polygoonGlobaal = bron.GlobaalOppervlak.Buitenkant.Copy() as DhGePolygoon;
            DhGePolygoon polygoonLokaal = new DhGePolygoon(doelSnede.TransformeerNaarLokaal(polygoonGlobaal));

            DhGe2DVlakvormigePlaatsing vlakvormigePlaatsing =
                new DhGe2DVlakvormigePlaatsing(bron.Code, new DhGeOppervlak(polygoonLokaal), new DhGeSchaalSet(true));

            doelSnede.Add(vlakvormigePlaatsing);

            return vlakvormigePlaatsing;
        }


        /// <summary>
        /// Builds an extrusion from the outer boundary of the given outline through a
        /// DhKnoopLijnOnderdeelBoei for the dormer roof frame, and puts the result on the roof
        /// layer.
        /// </summary>
        private void VoegBoeiboordToe(DhGeGeometrie doelGeom, DhGePolylijn vorm, DhGeTransformatie trans)
        {
            var knoop = new DhKnoopLijnOnderdeelBoei(DakkapelDakFrame.Instantie);
            DhGeOppervlak oppervlak = new DhGeOppervlak(new DhGePolygoon(vorm));

            DhGeMassiefElement dhMassiefElement = knoop.GeefExtrusieMassiefElement(doelGeom,oppervlak.Buitenkant , trans);
            ZetOpDaklayer(dhMassiefElement);
        }

        /// <summary>
        /// A null element is ignored. Each call assigns a new layer object named "NLSfb
        /// 37.Standaard".
        /// </summary>
        private void ZetOpDaklayer(DhGeElement element)
        {
            if(element != null) { 
            DhGeLaag mDaklaag=new DhGeLaag("NLSfb 37.Standaard");
            element.Laag = mDaklaag;
            }
        }


        

        /// <summary>
        /// Maps (x, y, z) to (y, -x, z), which is a -90° rotation about Z. For example, (3, 4, 5)
        /// becomes (4, -3, 5).
        /// </summary>
        private DhGePunt FixCoordinaat(DhGePunt invoer)
        {
            return new DhGePunt(invoer.y, -invoer.x, invoer.z);
        }


        #endregion




    }
	#endregion
}
