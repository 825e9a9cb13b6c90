/*
 * Classifies a building instance by checking whether given ids appear among the part-object ids
 * returned by GeefDeelObjectIds; one method instead compares the ObjectId of the model entry at
 * its BronVerwijzing. Every method is a static predicate on one instance, with no shared state and
 * no required call order. Each two-part room test includes a single-part one, so, for example, a
 * storage room is also a misc room.
 */
namespace GalreLin
{
    // kwalificeringen op basis van bouw subobjecten, geen queries maar eigenschappen gekoppeld aan bouw objecten
    public class DhInstanceQuery
    {
        #region Constructies
        /// <summary>
        /// Unlike the other tests, this one reads the model rather than the part-object ids: it
        /// looks up the entry at the instance's BronVerwijzing and compares that entry's ObjectId.
        /// </summary>
        public static bool IsRoofConstruction(DhObject.DhInstantie instance) { return (instance.Model[instance.BronVerwijzing] as LorsaLin.DhBasisObject).ObjectId == CON.CylebexDakConstructie; }
        #endregion

        #region Bouwwerken
        /// <summary>
        /// These are plain membership checks, and nothing here stops an instance from carrying
        /// several of these ids, so more than one building test may return true.
        /// </summary>
        public static bool IsTerracedHouse(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(GEBOPB.Tussenwoning); }
        public static bool IsSemiDetachedHouse(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(GEBOPB.Tweekapper); }
        public static bool IsDetachedHouse(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(GEBOPB.Vrijstaand); }
        public static bool IsGalleryFlat(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(GEBFNC.Galerijflat); }
        public static bool IsPorchFlat(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(GEBFNC.Portiekflat); }
        public static bool IsUpstairsDownstairs(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(GEBOPB.BovenBeneden); }
        #endregion

        #region Ruimtes
        /// <summary>
        /// Both ids are required: ids {SanitaireRuimte, BadRuimteMetToilet} pass IsBathRoom and
        /// IsSanitaryRoom but fail here.
        /// </summary>
        public static bool IsToiletRoom(DhObject.DhInstantie instance) { var i = (instance as DhObject.DhBouwObject).GeefDeelObjectIds(); return i.Contains(RUSO.SanitaireRuimte) && i.Contains(RUST.ToiletRuimte); }
        public static bool IsResidentialRoom(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(RUSO.VerblijfsRuimte); }
        public static bool IsSanitaryRoom(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(RUSO.SanitaireRuimte); }
        /// <summary>
        /// Either bath id is enough, but only together with SanitaireRuimte, so BadRuimte alone
        /// returns false.
        /// </summary>
        public static bool IsBathRoom(DhObject.DhInstantie instance) { var i = (instance as DhObject.DhBouwObject).GeefDeelObjectIds(); return i.Contains(RUSO.SanitaireRuimte) && (i.Contains(RUST.BadRuimte) || i.Contains(RUST.BadRuimteMetToilet)); }
        public static bool IsMiscRoom(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(RUSO.OverigeRuimte); }
        public static bool IsTechnicalRoom(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(RUSO.TechnischeRuimte); }
        public static bool IsCirculationRoom(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(RUSO.VerkeersRuimte); }
        /// <summary>
        /// The attic and storage tests both require OverigeRuimte, so any room passing them also
        /// passes IsMiscRoom.
        /// </summary>
        public static bool IsAtticNonHeatedRoom(DhObject.DhInstantie instance) { var i = (instance as DhObject.DhBouwObject).GeefDeelObjectIds(); return i.Contains(RUSO.OverigeRuimte) && i.Contains(RUST.OnverwarmdeZolder); }
        public static bool IsStorageRoom(DhObject.DhInstantie instance) { var i = (instance as DhObject.DhBouwObject).GeefDeelObjectIds(); return i.Contains(RUSO.OverigeRuimte) && i.Contains(RUST.BergRuimte); }
        public static bool IsEnergiePrestatieRuimte(DhObject.DhInstantie instance) { return (instance as DhObject.DhBouwObject).GeefDeelObjectIds().Contains(RUSO.EnergiePrestatieRuimte); }
        /// <summary>
        /// The EnergiePrestatieRuimte half goes through IsEnergiePrestatieRuimte, which fetches the
        /// ids again; AangrenzendOnverwarmdeRuimte is checked in the list fetched here.
        /// </summary>
        public static bool IsAdjacentNonHeatedRoom(DhObject.DhInstantie instance) { var i = (instance as DhObject.DhBouwObject).GeefDeelObjectIds(); return IsEnergiePrestatieRuimte(instance) && i.Contains(RUST.AangrenzendOnverwarmdeRuimte); }
        #endregion
    }
}
