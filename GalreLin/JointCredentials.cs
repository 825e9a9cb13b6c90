/*
 * Bundles five Guid values into one object that cannot be changed after it is built, and offers a
 * fixed set of named presets whose values come from static Guid fields in other classes, KNKM
 * among them. The constructor is private, so the static properties below are the only way to get
 * an instance. Callers pick a preset by name and read its five properties. Presets with related
 * names often share most of their arguments and differ only in the last one.
 */
using System;

namespace GalreLin
{
    /// <summary>
    /// No Equals or GetHashCode override is declared, so two instances with identical values still
    /// compare unequal by reference; compare the Guid properties instead.
    /// </summary>
    public class JointCredentials
    {
        /// <summary>
        /// Each property is get-only, so it can be set only in the constructor and stays fixed for
        /// the life of the instance.
        /// </summary>
        public System.Guid BouwObject { get; }
        public System.Guid SoortType { get; }
        public System.Guid Soort { get; }
        public System.Guid Opbouw { get; }
        public System.Guid Kenmerk { get; }

        /// <summary>
        /// Arguments are stored by position, one per property. All five parameters are Guid, so
        /// passing two of them in swapped order would still compile but would silently put each
        /// value in the wrong property.
        /// </summary>
        private JointCredentials(System.Guid kn, System.Guid knSt, System.Guid knSo, System.Guid knOpb, System.Guid knKm)
        {
            BouwObject = kn;
            SoortType = knSt;
            Soort = knSo;
            Opbouw = knOpb;
            Kenmerk = knKm;
        }

        /// <summary>
        /// Expression-bodied (=&gt;) properties run the constructor on every read, so two reads of
        /// RidgeJoint return two separate objects holding equal values. RidgeJoint and
        /// RidgeJointLead differ only in the Kenmerk argument.
        /// </summary>
        public static JointCredentials RidgeJoint => new JointCredentials(KN.NokNokStandaardOnderlegger, KNST.Nok, KNSO.KnoopDak_dak, KNOPB.NokStandaard, KNKM.Onderlegger);
        public static JointCredentials RidgeJointLead => new JointCredentials(KN.NokNokStandaardOnderlegger, KNST.Nok, KNSO.KnoopDak_dak, KNOPB.NokStandaard, KNKM.OnderleggerNokLood);
        /// <summary>
        /// These flat-roof presets pass the same KNST, KNSO and KNOPB values.
        /// FlatroofSideContinuousMasonryJoint and FlatroofExtendedOuterwallSideJoint share
        /// KNKM.OnderleggerDoorgaandMetselwerk and differ only in their first argument.
        /// </summary>
        public static JointCredentials FlatroofOffsetSideJoint => new JointCredentials(KN.DakrandPlatDak_dakrandStandaardOnderlegger, KNST.DakrandPlatDak, KNSO.KnoopDak_wand, KNOPB.DakrandStandaard, KNKM.OnderleggerBoeibord_overstek);
        public static JointCredentials FlatroofSideContinuousMasonryJoint => new JointCredentials(KN.DakrandPlatDak_dakrandStandaardOnderleggerDoorgaandMetselwerk, KNST.DakrandPlatDak, KNSO.KnoopDak_wand, KNOPB.DakrandStandaard, KNKM.OnderleggerDoorgaandMetselwerk);
        public static JointCredentials FlatroofExtendedOuterwallSideJoint => new JointCredentials(KN.DakrandPlatDak_dakrandStandaardOnderlegger, KNST.DakrandPlatDak, KNSO.KnoopDak_wand, KNOPB.DakrandStandaard, KNKM.OnderleggerDoorgaandMetselwerk);
        public static JointCredentials FlatroofEdgeAgainstFacade => new JointCredentials(KN.PlatDak_OpgaandWerkKnoopDak_wandDakrandStandaardOnderleggerOpgaandWerk, KNST.PlatDak_OpgaandWerk, KNSO.KnoopDak_wand, KNOPB.DakrandStandaard, KNKM.OnderleggerPlatDak_OpgaandWerk);
        public static JointCredentials FlatroofExtendedOuterwallSideWideEavesJoint => new JointCredentials(KN.DakrandPlatDak_dakrandStandaardOnderlegger, KNST.DakrandPlatDak, KNSO.KnoopDak_wand, KNOPB.DakrandStandaard, KNKM.OnderleggerDoorgaandMetselwerkEnBredeDakrand);
        /// <summary>
        /// PitchedroofRidgeJointOffset, PitchedroofRidgeJointDefault and PitchedroofRidgeWallJoint
        /// share their first four arguments and differ only in Kenmerk.
        /// </summary>
        public static JointCredentials PitchedroofRidgeJointOffset => new JointCredentials(KN.NokLessenaarStandaardOnderlegger, KNST.NokLessenaarsDak, KNSO.KnoopDak_wand, KNOPB.NokLessenaarStandaard, KNKM.OnderleggerNokMetOverstek);
        public static JointCredentials ValleyGutter => new JointCredentials(KN.KilkeperStandaardOnderlegger, KNST.Kilkeper, KNSO.KnoopDak_dak, KNOPB.Standaard, KNKM.OnderleggerKilkeper);
        public static JointCredentials PitchedroofRidgeJointDefault => new JointCredentials(KN.NokLessenaarStandaardOnderlegger, KNST.NokLessenaarsDak, KNSO.KnoopDak_wand, KNOPB.NokLessenaarStandaard, KNKM.OnderleggerNokOpMuur);
        public static JointCredentials PitchedroofRidgeWallJoint => new JointCredentials(KN.NokLessenaarStandaardOnderlegger, KNST.NokLessenaarsDak, KNSO.KnoopDak_wand, KNOPB.NokLessenaarStandaard, KNKM.OnderleggerNokTegenOpgaandWerk);
        /// <summary>
        /// The gutter presets from here through GutterOnWallJoint share their first four arguments.
        /// OverAngledGutterJoint and PrefabOverAngledGutterJoint pass identical arguments, and so
        /// do GutterInsideWallJoint and GutterOnWallJoint. Nothing read from an instance of either
        /// pair can show which name produced it.
        /// </summary>
        public static JointCredentials GutterJoint => new JointCredentials(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerGootOpBeugels);
        public static JointCredentials OverAngledGutterJoint => new JointCredentials(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerOverhoekseGoot);
        public static JointCredentials PrefabOverAngledGutterJoint => new JointCredentials(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerOverhoekseGoot);
        public static JointCredentials TimberGutterJoint => new JointCredentials(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerGetimmerdeBakgoot);
        public static JointCredentials GutterInsideWallJoint => new JointCredentials(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerGootBinnenMuur);
        public static JointCredentials GutterOnWallJoint => new JointCredentials(KN.DakvoetStandaardOnderlegger, KNST.Dakvoet, KNSO.KnoopDak_wand, KNOPB.DakvoetStandaard, KNKM.OnderleggerGootBinnenMuur);
        /// <summary>
        /// ZakgootRoofRoofJoint, ValleyGutter, RoofCornerRafter, MansardKnik and Gullwing all pass
        /// KNSO.KnoopDak_dak and KNOPB.Standaard, and differ in their other three arguments.
        /// </summary>
        public static JointCredentials ZakgootRoofRoofJoint => new JointCredentials(KN.ZakgootOnderlegger, KNST.Zakgoot, KNSO.KnoopDak_dak, KNOPB.Standaard, KNKM.OnderleggerZakGoot);
        public static JointCredentials RoofCornerRafter => new JointCredentials(KN.HoekkeperStandaardOnderlegger, KNST.Hoekkeper, KNSO.KnoopDak_dak, KNOPB.Standaard, KNKM.OnderleggerHoekkeper);
        public static JointCredentials MansardKnik => new JointCredentials(KN.Mansarde_knikOnderlegger, KNST.MansardeKnik, KNSO.KnoopDak_dak, KNOPB.Standaard, KNKM.OnderleggerMansardeKnik);
        public static JointCredentials Gullwing => new JointCredentials(KN.InwendigeKnikOnderlegger, KNST.InwendigeKnik, KNSO.KnoopDak_dak, KNOPB.Standaard, KNKM.OnderleggerInwendigeKnik);
        /// <summary>
        /// RoofFacadeWallRoofEdge, RoofFacadeWallInsideEdge and RoofFacadeWallRoofEdgeOffset differ
        /// only in Kenmerk.
        /// </summary>
        public static JointCredentials RoofFacadeWallRoofEdge => new JointCredentials(KN.ZijkantSchuinDakZijkantDakStandaardOnderlegger, KNST.ZijkantSchuinDak, KNSO.KnoopDak_wand, KNOPB.ZijkantDakStandaard, KNKM.OnderleggerDakOpMuur);
        public static JointCredentials RoofFacadeWallInsideEdge => new JointCredentials(KN.ZijkantSchuinDakZijkantDakStandaardOnderlegger, KNST.ZijkantSchuinDak, KNSO.KnoopDak_wand, KNOPB.ZijkantDakStandaard, KNKM.OnderleggerDakTegenMuur);
        public static JointCredentials RoofFacadeWallRoofEdgeOffset => new JointCredentials(KN.ZijkantSchuinDakZijkantDakStandaardOnderlegger, KNST.ZijkantSchuinDak, KNSO.KnoopDak_wand, KNOPB.ZijkantDakStandaard, KNKM.OnderleggerMetOverstek);
        /// <summary>
        /// The two common-wall presets share KNSO.KnoopDak_wand and KNOPB.Standaard but use
        /// different values in the other three positions.
        /// </summary>
        public static JointCredentials RoofCommonWallRoofEdge => new JointCredentials(KN.SchuinDakWoningscheidendeWand, KNST.SchuinDakWoningscheidendeWand, KNSO.KnoopDak_wand, KNOPB.Standaard, KNKM.OnderleggerSchuinDakWSW);
        public static JointCredentials FlatRoofCommonWallEdge => new JointCredentials(KN.PlatDakWoningscheidendeWand, KNST.PlatDakWoningscheidendeWand, KNSO.KnoopDak_wand, KNOPB.Standaard, KNKM.OnderleggerPlatDakWSW);
        /// <summary>
        /// All four wall-to-wall presets pass KNSO.KnoopWandWand and KNOPB.Standaard. Through KNKM,
        /// InteriorWallCommonWall's Kenmerk equals KNKM.Empty4.
        /// </summary>
        public static JointCredentials InteriorWallWall => new JointCredentials(KN.CylebexBinnenwandBinnenwand, KNST.BinnenwandBinnenwand, KNSO.KnoopWandWand, KNOPB.Standaard, KNKM.OnderleggerWandWandKnoop);
        public static JointCredentials ExteriorWallWall => new JointCredentials(KN.GevelBuitenhoekOnderlegger, KNST.GevelBuitenhoek, KNSO.KnoopWandWand, KNOPB.Standaard, KNKM.OnderleggerBuitenhoek);
        public static JointCredentials InteriorWallCommonWall => new JointCredentials(KN.Binnenwand_woningscheidendeWandOnderlegger, KNST.Binnenwand_woningscheidendeWand, KNSO.KnoopWandWand, KNOPB.Standaard, KNKM.BinnenwandwoningscheidendeWandOnderlegger);
        public static JointCredentials InteriorWallFacade => new JointCredentials(KN.Gevel_binnenwandOnderlegger, KNST.Gevel_binnenwand, KNSO.KnoopWandWand, KNOPB.Standaard, KNKM.Gevel_binnenwandOnderlegger);
        /// <summary>
        /// The three dormer presets share KNSO.KnoopDak_dakkapel and KNOPB.DakkapelAansluitingDak,
        /// and each has its own values in the other three positions.
        /// </summary>
        public static JointCredentials DormerUpperJoint => new JointCredentials(KN.BovenaansluitingDakkapelOnderlegger, KNST.BovenaansluitingDakkapel, KNSO.KnoopDak_dakkapel, KNOPB.DakkapelAansluitingDak, KNKM.OnderleggerDakkapelBovenaansluiting);
        public static JointCredentials DormerUnderJoint => new JointCredentials(KN.OnderaansluitingDakkapelOnderlegger, KNST.OnderaansluitingDakkapel, KNSO.KnoopDak_dakkapel, KNOPB.DakkapelAansluitingDak, KNKM.OnderleggerDakkapelOnderaansluiting);
        public static JointCredentials DormerSideJoint => new JointCredentials(KN.ZijaansluitingDakkapelOnderlegger, KNST.ZijaansluitingDakkapel, KNSO.KnoopDak_dakkapel, KNOPB.DakkapelAansluitingDak, KNKM.OnderleggerDakkapelZijaansluiting);
        /// <summary>
        /// The balcony and loggia presets share KNSO.KnoopVloer_wand_vloer and KNOPB.Standaard.
        /// </summary>
        public static JointCredentials BalconyWallFloorJoint => new JointCredentials(KN.BalkonAansluitingGevelEnVloerOnderlegger, KNST.BalkonAansluitingGevelEnVloer, KNSO.KnoopVloer_wand_vloer, KNOPB.Standaard, KNKM.OnderleggerBalkonAansluiting);
        public static JointCredentials LoggiaFloorWallFloorJoint => new JointCredentials(KN.VloerLoggiaTegenGevelEnVloerOnderlegger, KNST.VloerLoggiaTegenGevelEnVloer, KNSO.KnoopVloer_wand_vloer, KNOPB.Standaard, KNKM.OnderleggerLoggiaAansluiting);
        /// <summary>
        /// Uses the same KNSO and KNOPB values as the RoofFacadeWall presets, but a different value
        /// in each of the other three positions.
        /// </summary>
        public static JointCredentials RoofCornerFacadeWall => new JointCredentials(KN.ZijkantSchuinDak_OpgaandWerkZijkantDakStandaardOnderlegger, KNST.ZijkantSchuinDak_OpgaandWerk, KNSO.KnoopDak_wand, KNOPB.ZijkantDakStandaard, KNKM.OnderleggerZijkantSchuinDakOpgaandWerk);
    }
}
