/*
 * Static helpers that merge the variables of an existing DhMethode into a new geometry, recipe or
 * bestek method for an object. The class also copies a geometry file from the first of two source
 * folders that holds it.
 */
using DhObject;
using System.IO;
using DhDocument;
using JalviRix.Support;
namespace JalviRix.ViewModel.Methode
{
    class MethodeFunctiesUitObjectUiBouwMethode
    {
        internal static void MergeGeoVariabelen(DhMethode Oud, DhMethodeGeometrie Nieuw, DhDbObject obj)
        {
            Nieuw.MergeVariabelen(Oud, obj, false);
        }

        internal static void MergeReceptVariabelen(DhMethode Oud, DhMethodeRecept Nieuw, DhDbObject obj)
        {
            Nieuw.MergeVariabelen(Oud, obj, false);
        }

        internal static void MergeBestekVariabelen(DhMethode Oud, DhMethodeBestek Nieuw, DhDbObject obj)
        {
            Nieuw.MergeVariabelen(Oud, obj, false);
        }


        /// <summary>
        /// BronPad1 takes precedence when both folders hold the file. If neither does, nothing is
        /// copied and no error is raised. Paths are joined with the platform separator, so folder
        /// "a" and name "x" give "a\x" on Windows.
        /// </summary>
        internal static void KopieerGeometrieFile(string BestandsNaam, string BronPad1, string BronPad2, string DoelPad)
        {
            if (DhBestandsSysteem.BestandBestaat(BronPad1 + Path.DirectorySeparatorChar + BestandsNaam))
                DhBestandsSysteem.KopieerBestand(BronPad1 + Path.DirectorySeparatorChar + BestandsNaam, DoelPad + Path.DirectorySeparatorChar + BestandsNaam, true);
            else
                if (DhBestandsSysteem.BestandBestaat(BronPad2 + Path.DirectorySeparatorChar + BestandsNaam))
                DhBestandsSysteem.KopieerBestand(BronPad2 + Path.DirectorySeparatorChar + BestandsNaam, DoelPad + Path.DirectorySeparatorChar + BestandsNaam, true);
        }

    }
}
