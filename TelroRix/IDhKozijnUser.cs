/*
 * Declares the user settings a frame session works with, such as the series, profile width with
 * its tolerance, glass thickness, grid layout, drawing distances and build options.
 * LeesInstellingen loads these values and SchrijfInstellingen stores them.
 */
namespace TelroRix
{
    /// <summary>
    /// De gebruikersinstellingen die een kozijnsessie gebruikt.
    /// </summary>
    public interface IDhKozijnUser
    {
        string ActieveSerie { get; set; }
        /// <summary>
        /// Nullable, so an implementation can hold no profile width at all, while the tolerance
        /// next to it always has a value.
        /// </summary>
        double? ProfielBreedte { get; set; }
        double ProfielBreedteTolerantie { get; set; }
        int Glasdikte { get; set; }
        int Kolommen { get; set; }
        int Rijen { get; set; }
        decimal GridCelBreedte { get; set; }
        decimal GridCelHoogte { get; set; }
        decimal AfstandPlattegrond { get; set; }
        decimal AfstandDoorsnede { get; set; }
        bool MaakOntwerpKozijn { get; set; }
        bool MaakProfielGaten { get; set; }
        bool ProfielSamensmelten3D { get; set; }
        string MerkVoorvoegsel { get; set; }
        bool AutoMergeGridVlakken { get; set; }
        void LeesInstellingen();
        void SchrijfInstellingen();
    }
}
