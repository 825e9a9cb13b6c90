/*
 * Defines the kinds of entry in the performance log, the operations that get timed, and the output
 * dimension of a run. Each operation can carry CustomAttribute pairs, made of an attribute kind
 * and a string value. Most of these are a Kleur colour name, so a colour, or for one member a skip
 * flag, is tied to the enum value itself. None of the enums set explicit values, so each member's
 * number is its position, counting from 0. Inserting a member in the middle shifts every later
 * number.
 */
using CylaZo.CustomAttributes;

namespace CylaZo.Performance
{
    /// <summary>
    /// Kind of entry in the performance log.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// BlokOperatie comes first, so it is the value 0 that an unset LogType field holds.
        /// </summary>
        BlokOperatie,
        Info,
        Error,
        Stats,
        /// <summary>
        /// The cache outcomes are separate values from Info and Stats, so each outcome can be told
        /// apart by its LogType alone.
        /// </summary>
        CacheHit,
        CacheHitDisk,
        BlokOperatieCacheDisk,
        CacheMiss,
        NoCache
    }

    /// <summary>
    /// Timed operations; the Kleur attribute gives the display colour of each one.
    /// </summary>
    public enum BlokOperatieType
    {
        /// <summary>
        /// Totaal carries a Kleur text of its own rather than a colour name or "Niks", the value
        /// most operations hold.
        /// </summary>
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "alleen voor totaal")]
        Totaal,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Inlezen,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Nabewerken,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Vervangen,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        InvalshoekVerwerken,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        KnopenOplossen,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        ViewerDeelModellen,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        RDFEngine,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        WebGL,
        /// <summary>
        /// GC and BoundingBox are the only operations with the colour "PURPLE"; the rest hold
        /// "Niks", except Totaal, which holds a text of its own, and TestMetingMaakCopy, which has
        /// no Kleur.
        /// </summary>
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "PURPLE")]
        GC,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Afsnijden,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Getransformeerd,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Afbeelden,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        BPTGeometrie,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        NotitieGeometrie,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        IFCGeometrie,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        UittrekstaatGeometrie,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        AfbeeldenGetransformeerd,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        EindMaterialisatie,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        UpdateWoningXml,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        GeefGeometrieDelenViaCache,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        GeometrieParameters,
        /// <summary>
        /// SkipMeasure marks this operation as excluded from measuring.
        /// </summary>
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        [CustomAttribute(CustomAttributes.CustomAttributes.SkipMeasure, "Het baseline tijdelijk meten")]
        TestMetingBaseline,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        TestMetingNieuweClipping,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        TestMetingOudeSnij,
        /// <summary>
        /// Carries no Kleur attribute, unlike its neighbours.
        /// </summary>
        TestMetingMaakCopy,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "PURPLE")]
        BoundingBox,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        PerimeterGeometrie,
        [CustomAttribute(CustomAttributes.CustomAttributes.Kleur , "Niks")]
        Splitsen

    }

    /// <summary>
    /// Output dimension; Onbekend is the default value.
    /// </summary>
    public enum Uitvoer
    {
        /// <summary>
        /// Onbekend is 0, Uitvoer2D is 1 and Uitvoer3D is 2; a new member added after these keeps
        /// the existing numbers.
        /// </summary>
        Onbekend,
        Uitvoer2D,
        Uitvoer3D
    }

    
}
