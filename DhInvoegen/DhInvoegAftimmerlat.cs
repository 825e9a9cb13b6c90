/*
 * Holds the name and width of an aftimmerlat and a geometry container whose model placements it
 * copies into a target container. ZetGeometrie must run before VoegGeometrieToe: it stores the
 * container and checks that the 3D list, the 2D5 list and the left-view section each resolve to a
 * shape-fixed definition. VoegGeometrieToe merges the stored definitions into the target and adds
 * one placement per view, anchored at the BeginAftimmerlat point of the given insertion points.
 * The two private lookups turn a single model placement's code into a definition from the stored
 * container.
 */
using LorsaLin;
using DhObject;
using DhGeometrie;

namespace DhInvoegen
{
    public class DhInvoegAftimmerlat
    {
        /// <summary>
        /// Defaults to 15 mm; DhInvoegBoven subtracts this width from y when it sets the
        /// EindAftimmerlat point.
        /// </summary>
        private double mBreedte;           // mm
        private string mNaam;
        /// <summary>
        /// Stays null until ZetGeometrie is called; while null, VoegGeometrieToe returns without
        /// adding anything.
        /// </summary>
        private DhGeGeometrie mGeometrieContainer;

        public DhInvoegAftimmerlat()
        {
            mBreedte = 15;        // mm
            mNaam = "";
            mGeometrieContainer = null;
        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public double Breedte
        {
            get { return mBreedte; }
            set { mBreedte = value; }
        }

        public override string ToString()
        {
            return mNaam;
        }

        /// <summary>
        /// The container is stored before it is checked, so it stays stored even when false is
        /// returned. True means all three views resolved, so VoegGeometrieToe will not throw on a
        /// missing definition.
        /// </summary>
        public bool ZetGeometrie(DhGeGeometrie Container)
        {
            this.mGeometrieContainer = Container;

            if (this.Geef3DDefinitie(DhGe3DModelType.ModelType3D) == null)
                return false;

            if (this.Geef3DDefinitie(DhGe3DModelType.ModelType2D5) == null)
                return false;

            if (this.Geef2DDefinitie(SnedeType.LinkerAanzicht) == null)
                return false;

            return true;
        }

        /// <summary>
        /// The method adds the geometry of aftimmerlat to the given container 
        /// </summary>
        /// <param name="Container">The geometry container to which the geometry must be added</param>
        /// <param name="kant">The side</param>
        /// <param name="OplossingsPunten">The invoeg points</param>
        /// <param name="ExtrusieSegment">The extrusion segment</param>
        public void VoegGeometrieToe(DhGeGeometrie Container, DhInvoegKant kant, DhInvoegPunten OplossingsPunten, DhGeSegment ExtrusieSegment)
        {
            // make sure geometry container is available
            if (this.mGeometrieContainer == null)
                return;

            // merge the definitions
            Container.MergeDefinities(this.mGeometrieContainer);

            // place it
            DhGeTransformatie schilTrans = new DhGeTransformatie(OplossingsPunten.LokaalStelsel.XAs, -OplossingsPunten.LokaalStelsel.YAs, OplossingsPunten.LokaalStelsel.Normaal, new DhGePunt());
            // Both the 3D and 2D5 placements are moved to this start point and then given the
            // shell orientation built just above (local X, negated local Y, normal).
            DhGePunt aansluit = OplossingsPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat);

            // place 3D model
            DhGe2DVormvasteDefinitie def = this.Geef3DDefinitie(DhGe3DModelType.ModelType3D);

            if (def == null)
                throw new DhException("3D model van aftimmerlat heeft geen modelplaatsing");

            // Each view gets a fresh placement that refers to its definition only by code, so the
            // definitions merged above must already be in the container.
            DhGe2DVormvastePlaatsing plts = new DhGe2DVormvastePlaatsing(def.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            double ll = ExtrusieSegment.Lengte();
            // The height starts at minus half the extrusion length and spans the full length,
            // which centres the extrusion on the anchor; a 1200 segment gives -600 with height
            // 1200.
            plts.HoogteInfo = new DhGeHoogteInfo(-ll / 2, ll);
            DhGeTransformatie trans = new DhGeTransformatie();
            trans.Verplaats(aansluit);
            plts.Transformeer(schilTrans * trans);
            // Carries the side's KnoopLijn onto the placement as its text value.
            DhInvoeging.ZetTekstWaarde(plts, kant.KnoopLijn);
            Container.Model3D.Add(plts);

            // place 2D model
            def = this.Geef3DDefinitie(DhGe3DModelType.ModelType2D5);

            if (def == null)
                throw new DhException("2D5 model van aftimmerlat heeft geen modelplaatsing");

            plts = new DhGe2DVormvastePlaatsing(def.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            ll = ExtrusieSegment.Lengte();
            plts.HoogteInfo = new DhGeHoogteInfo(-ll / 2, ll);
            // Reuses the translation built for the 3D placement, so both views share the same
            // anchor and orientation.
            plts.Transformeer(schilTrans * trans);
            DhInvoeging.ZetTekstWaarde(plts, kant.KnoopLijn);
            Container.Model2D5.Add(plts);

            // place cut
            def = this.Geef2DDefinitie(SnedeType.LinkerAanzicht);

            if (def == null)
                throw new DhException("Snede naar links van aftimmerlat heeft geen modelplaatsing");


            // The target's left-view section is created and added when it is absent, so this
            // placement always has a section to go into.
            DhGe2DModel snede = Container.Snedes[SnedeType.LinkerAanzicht];
            if (snede == null)
            {
                snede = new DhGe2DModel(SnedeType.LinkerAanzicht);
                Container.Snedes.Add(snede);
            }

            plts = new DhGe2DVormvastePlaatsing(def.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));

            // The section has its own local frame; the anchor is converted into it and z is
            // cleared so the placement lies in the section plane.
            DhGePunt aansluitLokaal = snede.TransformeerNaarLokaal(aansluit);
            aansluitLokaal.z = 0;
            DhGeTransformatie trans1 = new DhGeTransformatie();
            trans1.Verplaats(aansluitLokaal);

            plts.Transformeer(trans1);
            DhInvoeging.ZetTekstWaarde(plts, kant.KnoopLijn);
            snede.Add(plts);
        }

        /// <summary>
        /// The method returns the model definition
        /// </summary>
        /// <param name="ModelType">The model type</param>
        /// <returns>The found model definition</returns>
        private DhGe2DVormvasteDefinitie Geef3DDefinitie(DhGe3DModelType ModelType)
        {
            string code = "";
            // get the definition list to be checked
            DhGeElementen mdls = ModelType == DhGe3DModelType.ModelType2D5 ?
                this.mGeometrieContainer.Model2D5 : this.mGeometrieContainer.Model3D;

            // A code is found only when the list holds exactly one element and that element is a
            // model placement; an empty list, several elements or another element type give null.
            if (mdls.Count == 1 && mdls[0] is DhGeModelPlaatsing)
                code =(mdls[0] as DhGeModelPlaatsing).Code;

            if (string.IsNullOrEmpty(code))
                return null;

            // The `as` cast gives null when the stored definition is not shape-fixed, and the
            // caller treats that the same as a missing code.
            return this.mGeometrieContainer.ModelDefinities[code] as DhGe2DVormvasteDefinitie;
        }

        /// <summary>
        /// The method returns the model definition
        /// </summary>
        /// <param name="SnedeType">The model type</param>
        /// <returns>The found model definition</returns>
        private DhGe2DVormvasteDefinitie Geef2DDefinitie(SnedeType SnedeType)
        {
            string code = "";
            // get the definition list to be checked
            DhGeElementen mdls = this.mGeometrieContainer.Snedes[SnedeType];

            // Unlike the model lists, the section lookup can yield null, so that is checked before
            // the count.
            if (mdls != null && mdls.Count == 1 && mdls[0] is DhGeModelPlaatsing)
                code = (mdls[0] as DhGeModelPlaatsing).Code;

            if (string.IsNullOrEmpty(code))
                return null;

            return this.mGeometrieContainer.ModelDefinities[code] as DhGe2DVormvasteDefinitie;
        }
    }
}
