/*
 * Converts fill mappings to and from one string of their targets, each target preceded by '$'; for
 * example, targets A and B give "$A$B", and no mappings give an empty string.
 */
using System;
using LorsaLin;
using DhObject;
using DorviNo;
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnVullingBeschrijvingMapper
    {


        public static string Converteer(DhStringMappings map)


        {
            string beschrijving = "";
            foreach (DhStringMapping mapping in map)
            {

                beschrijving = beschrijving + "$" + mapping.Doel;
            }
            return beschrijving;
        }







        public static DhStringMappings Converteer(string str)
        {
            DhStringMappings mappings = new DhStringMappings();
            if (!string.IsNullOrEmpty(str))
            {
                // Splitting "$A$B" yields an empty piece, then A and B. Empty pieces are skipped
                // and sources are numbered vulling0, vulling1 from the kept pieces only, so
                // earlier Bron names are not restored.
                string[] strArray = str.Split(new char[] { '$' });
                int num = 0;
                foreach (string doel in strArray)
                {
                    if (!string.IsNullOrEmpty(doel))
                    {
                        DhStringMapping itm = new DhStringMapping();
                        itm.Bron = string.Format("vulling{0}", num++);
                        itm.Doel = doel;
                        mappings.Add(itm);
                    }
                }
            }
            return mappings;
        }

    }
}
