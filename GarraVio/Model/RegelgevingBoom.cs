/*
 * Declares two enums for document and tree kinds. The internal one picks the key prefix letters
 * used in NavigatieBoom.
 */
using Activa.CoolStorage;

namespace GarraVio.Model
{
    public enum DocumentType
    {
        Artikel = 0,
        ArtikelToelichting = 1,
        DiverseRegelgeving = 2,
        DiverseRegelgevingStructuur = 3
    }

    internal enum RegelgevingBoomType
    {
        Map = 0,
        DiverseRegelgeving = 1,
        Bouwbesluit = 2,
        BouwbesluitToelichting = 3,
        DiverseRegelgevingStructuur = 4
    }    
}
