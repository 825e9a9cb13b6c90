using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using CylaZo.BlokDefinitie;

namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    /// <summary>
    /// Tells whether a material value still appears in at least one of the allowed option sets.
    /// </summary>
    public class NodeKeuzeMogelijkBepalerMaterialen
    {
        private Materiaalbrok mMateriaalbrok;
        /// <summary>
        /// Bevat per materiaalbrok een materiaal-set (voorvoegend met GEEN) van mogelijke opties voor dit materiaalbrok. Geeft dus aan of per materiaal-optie een mogelijke keuze beschikbaar is.
        /// </summary>
        /// <remarks>Volgens de website van Microsoft wordt een Dictionary thread-safe bij lezen: https://msdn.microsoft.com/en-us/library/xfhwa508(v=vs.110).aspx </remarks>
        private Dictionary<int,uint> mOptieMateriaalSets;
        

        /// <summary>
        /// Maps each material index to a mask of the options that contain that material. A material
        /// in options 0 and 2 gets 0b101. Options without a MateriaalSet still take up a bit
        /// position, so bit i always matches Opties[i].
        /// </summary>
        public NodeKeuzeMogelijkBepalerMaterialen(Materiaalbrok materiaalbrok)
        {
            mMateriaalbrok = materiaalbrok;
            var optieMateriaalSets = new Dictionary<int, uint>();

            int counter = 0; // Counter werkt verder zodat deze van kind naar kind wordt doorgegeven
            foreach (var materiaalbrokOptie in mMateriaalbrok.Opties)
            {
                var bit = counter.ToBit();
                if (materiaalbrokOptie.MateriaalSet != null)
                {
                    foreach (var materiaal in materiaalbrokOptie.MateriaalSet.Materialen)
                    {
                        var index = Helpers.WoonConnectGraphHelper.GeefIndexObvMateriaalInMateriaalbrok(mMateriaalbrok, materiaal);

                        if (optieMateriaalSets.ContainsKey(index))
                        {
                            optieMateriaalSets[index] = optieMateriaalSets[index] | bit;
                        }
                        else
                        {
                            optieMateriaalSets.Add(index, bit);
                        }
                    }
                }

                counter++;
            }


            mOptieMateriaalSets = optieMateriaalSets;
        }

        public bool BepaalKeuzeMogelijk(byte waarde, uint mogelijkeSets)
        {
            // Same convention as for the default: bit 0 is not an option and is shifted away.
            uint bitsetAanAllowed = mogelijkeSets >> 1;

            bool keuzeMogelijk = false;
            // Waarde is altijd 0 als er geen default value is.
            var index = waarde - 1;

            if (mOptieMateriaalSets.ContainsKey(index))
            {
                var bitsetMaterialenWaardeToegestaan = mOptieMateriaalSets[index] & bitsetAanAllowed;
                var counter = 0;
                foreach (var materiaalbrokOptie in mMateriaalbrok.Opties)
                {
                    var bit = counter.ToBit();
                    var flag = bitsetMaterialenWaardeToegestaan & bit;
                    if (flag > 0)
                    {
                        keuzeMogelijk = true; // Deze waarde bestaat in minimaal een set
                        break;
                    }
                    counter++;
                }
            }

            return keuzeMogelijk;
        }

        private bool IsOptieToegestaanVoorTypologie(MateriaalbrokOptie optie, Woning definitie, byte typologie)
        {
            if (!definitie.TypologieOverridesOpAlleNiveaus)
            {
                if (optie.Parent.Parent != null)
                {
                    typologie = 0;
                }
            }


            var statusPerTypologie = optie.StatusPerTypologie.ElementAt(typologie).Value;
            if (statusPerTypologie.AlsStandaard)
            {
                statusPerTypologie = optie.StatusPerTypologie.FirstOrDefault(v => v.Key.IsStandaard).Value;
            }

            return statusPerTypologie.IsToegestaan;
        }
    }
}
