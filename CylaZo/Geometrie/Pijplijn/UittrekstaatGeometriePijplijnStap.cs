/*
 * Pipeline step that derives the bill-of-quantities geometry ("uittrekstaat") from the output of
 * the post-processed geometry step, through a cache named for this operation. On a request,
 * CacheGeometrie receives two functions. One fetches the post-processed geometry for the derived
 * request, and the other turns that geometry into the uittrekstaat variant. That variant is made
 * by resolving nodes on a copy, materialising window frames for the dwelling instance and running
 * the uittrekstaat editor.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using CylaZo.Performance;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;

namespace CylaZo.Geometrie.Pijplijn;

public class UittrekstaatGeometriePijplijnStap : GeometriePijplijnStap<DhGeGeometrie, DhGeGeometrie>
{
    private readonly NabewerkteGeometriePijplijnStap mNabewerkteGeometriePijplijnStap;

    public UittrekstaatGeometriePijplijnStap(SessieManager sessieManager, NabewerkteGeometriePijplijnStap nabewerkteGeometriePijplijnStap)
    {
        SessieManager = sessieManager;
        mNabewerkteGeometriePijplijnStap = nabewerkteGeometriePijplijnStap;

        CacheMananager = GeometrieCacheManager<DhGeGeometrie, string>.MaakCacheManager("Uittrekstaat geometrie", BlokOperatieType.UittrekstaatGeometrie);
    }

    public DhGeGeometrie GeefGeometrie(HerkleurdGeometrieVerzoek verzoek)
    {
        return CacheGeometrie(verzoek,
            () => mNabewerkteGeometriePijplijnStap.GeefGeometrie(verzoek.MaakNabewerkteGeometrieVerzoek()),
            geometrie => BerekenUittrekstaatGeometrie(geometrie, verzoek.WoningInstantie)
        );
    }

    private DhGeGeometrie BerekenUittrekstaatGeometrie(DhGeGeometrie geometrie, WoningInstantie.WoningInstantie woningInstantie)
    {
        // A missing source geometry gives null rather than an exception.
        if (geometrie == null)
        {
            return null;
        }

        // Nodes are resolved on a copy, so the geometry returned by the previous step is not
        // passed to LosKnopenOp itself.
        DhGeGeometrie loGeometrie = DhGeKnoopOplosser.LosKnopenOp(geometrie.Copy() as DhGeGeometrie, false, false, true, true).Copy() as DhGeGeometrie;

        KozijnMaterialisatie.MaterialiseerKozijnen(loGeometrie, woningInstantie);
        DhGeGeometrie uittrekStaatGeometrie = UittrekstaatGeometrieBewerker.BewerkGeometrie(loGeometrie);

        return uittrekStaatGeometrie;
    }
}
