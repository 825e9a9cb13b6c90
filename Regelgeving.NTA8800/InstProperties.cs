using DorviNo;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// The part-object classes the system analysis reads of an installation: the system's kind
    /// (BDSO, e.g. BDSO.Klimaatsysteem) and characteristic (BDKM, e.g. BDKM.VrijeKeuzeCombinatie),
    /// and the kind and characteristic of a generator (a component, OD).
    /// </summary>
    internal static class InstProperties
    {
        internal const DhDbKlasseEnum DeelSysteemTypeGroepId = DhDbKlasseEnum.BDSO;
        internal const DhDbKlasseEnum deelsysteemtypeId = DhDbKlasseEnum.BDKM;
        internal const DhDbKlasseEnum deelsysteemKlasseNaam = DhDbKlasseEnum.ODSO;
        internal const DhDbKlasseEnum klasseNaam = DhDbKlasseEnum.ODKM;
    }

    /// <summary>
    /// The property readers of Common.Analysis in the form the analyses call them.
    /// </summary>
    internal static class ModelExtensions
    {
        internal static string ReadPropertyString(this DhGebouwModel.DhInstantiesModel Model, System.Guid ObjectId, System.Guid PropertyId)
        {
            return Common.Analysis.ReadPropertyString(Model, ObjectId, PropertyId);
        }

        internal static bool ReadPropertyBool(this DhGebouwModel.DhInstantiesModel Model, System.Guid ObjectId, System.Guid PropertyId)
        {
            return Common.Analysis.ReadPropertyBool(Model, ObjectId, PropertyId);
        }
    }
}
