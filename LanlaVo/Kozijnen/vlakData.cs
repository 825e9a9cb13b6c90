/*
 * Holds one area's curve loop together with its fill and door settings. Assigning vlak recomputes
 * bbox, which is created with the instance so that the setter can write to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace LanlaVo.Kozijnen
{
    public class vlakData
    {
        public vlakData(int tp) { vulling = tp; }
        private List<Curve> _vlak;
        public List<Curve> vlak
        {
            get
            {
                return _vlak;
            }

            set
            {
                _vlak = value;

                // An empty list makes First throw. The box is seeded from the first endpoint, so
                // no sentinel values are needed.
                Curve crv = _vlak.First();
                bbox.Min = bbox.Max = crv.GetEndPoint(0);
                foreach (Curve cu in _vlak)
                {
                    // Only the two endpoints of each curve enter the box: curves (0,0,0)-(1,0,0)
                    // and (1,0,0)-(1,0,2) give Min (0,0,0) and Max (1,0,2).
                    for (int i = 0; i < 2; i++)
                    {
                        XYZ p = cu.GetEndPoint(i);
                        bbox.Min = new XYZ(Math.Min(bbox.Min.X, p.X), Math.Min(bbox.Min.Y, p.Y), Math.Min(bbox.Min.Z, p.Z));
                        bbox.Max = new XYZ(Math.Max(bbox.Max.X, p.X), Math.Max(bbox.Max.Y, p.Y), Math.Max(bbox.Max.Z, p.Z));
                    }
                }
            }
        }
        public int vulling;
        public int type;
        public int glasCS;
        public int glasPS;
        public int Deurmodel;
        public int Deurtype;
        public int Klinksymbool;
        public int Materiaalloos;
        public string Materiaal = string.Empty;
        public string Suskast = string.Empty;
        public double Deurbreedte;
        public double Deurhoogte;
        public bool Dubbeledeur;
        /// <summary>
        /// Changing the list in place, rather than assigning vlak, leaves bbox as it was.
        /// </summary>
        public BoundingBoxXYZ bbox = new BoundingBoxXYZ();
        public string MateriaalVoorkeur = string.Empty;
    }
}
