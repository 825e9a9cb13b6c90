namespace Stramien.Gevel {
    using System;
    using System.Collections.Generic;
    using DhGeometrie;
    using DhObject;
    using GalreLin;

    /// <summary>
    /// Flat roof running against a rising wall. There is no roof edge, no upstand and no overhang
    /// correction.
    /// </summary>
    public class DhKnooplijnDak_Wand_Dakrand_Plat_Dak_TegenOpgaandWerk : DhKnooplijnDak_Wand_Dakrand_Plat_Dak {

        #region constructor

        public DhKnooplijnDak_Wand_Dakrand_Plat_Dak_TegenOpgaandWerk(DhInstantie instantie) : base(instantie) {
            // Analyseer runs a second time when the first call returns true.
            if (Analyseer()) {
                Analyseer();
            }
        }

        #endregion

        public override List<Guid> OnderscheidendeDOIDs() {
            var maakDOIDs = base.OnderscheidendeDOIDs();
            // Replaces the roof-edge identifier with the rising-wall one, so this node is told
            // apart from the roof-edge variants.
            maakDOIDs.Remove(KNST.DakrandPlatDak);
            maakDOIDs.Add(KNST.PlatDak_OpgaandWerk);
            maakDOIDs.Add(KNKM.OnderleggerPlatDak_OpgaandWerk);
            return maakDOIDs;
        }

        #region propertiesende

        public override void SetPropertiesAndValues() {
        }

        #endregion propertiesende


        #region L_Tussenmaten

        /// <summary>
        /// De verschuiving is hier de afstand tussen het stramien en het buitenblad.
        /// </summary>
        public override Double TerugleggingDakAfwerking() {
            // The roof finish and roof plane both stop at the outer face of the wall. The offset
            // is negated to turn it into a setback.
            return -GeefOffsetTotBuitenzijdeWand();
        }
        public override Double TerugleggingDakvlak() {
            return -GeefOffsetTotBuitenzijdeWand();
        }

        public override Double TerugleggingDakConstructie() {
            return 0;
        }

        public override Double HoogteOpstand {
            // There is no upstand against rising work, so anything sized from the upstand height
            // gets 0.
            get { return 0; }
        }


        #endregion

        #region overschrijvende functies
        /// <summary>
        /// Als basis voor de wand wordt het tekenresultaat genomen van het zuivere wand object. Dit
        /// principe wordt vaker toegepast bij het presenteren van standaard voorbeeld voor knopend
        /// materiaal (standaard wand).
        /// </summary>
        /// <param name="codeBuitenBlad">De code van het buitenblad.</param>
        /// <param name="codeBinnenBlad">De code van het binnenblad.</param>
        /// <param name="codeIsolatie">De code van de isolatie.</param>
        /// <param name="codeNaIsolatie">De code van het na isolatie gedeelte.</param>
        /// <param name="CodeLijnSegment">De code van het lijnsegment.</param>
        /// <returns>De geometrie van het gerepresenteerde tekening element(en).</returns>
        protected override DhGeElementen VoorbeeldWandVorm(String codeBuitenBlad, String codeBinnenBlad, String codeIsolatie, String codeNaIsolatie, string CodeLijnSegment) {
            var ge = base.VoorbeeldWandVorm(codeBuitenBlad, codeBinnenBlad, codeIsolatie, codeNaIsolatie, CodeLijnSegment);

            var trWalKruipRuimte = new DhGeTransformatie();
            // The sample wall is mirrored and then lifted 1000 up, so that it stands above the
            // roof as rising work.
            trWalKruipRuimte.SpiegelX(HalfPI);
            ge.Transformeer(trWalKruipRuimte);
            trWalKruipRuimte = new DhGeTransformatie(
                new DhGePunt(0, 0, 1000));

            ge.Transformeer(trWalKruipRuimte);
            return ge;
        }

        /// <summary>
        /// An identity transform, so this variant never shifts the overhang.
        /// </summary>
        protected override DhGeTransformatie CorrigeerOverstek() {

            var transCorrigeerOverstek = new DhGeTransformatie();
            return transCorrigeerOverstek;
        }
        #endregion



    }
}
