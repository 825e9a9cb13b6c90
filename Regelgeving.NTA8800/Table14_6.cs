using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Tabel 14.6
    /// NTA 8800:2024, tabel 14.6
    /// </summary>
    internal class Table14_6
    {
        /// <summary>
        /// formule 14.25
        /// NTA 8800:2024, formule 14.25
        /// </summary>
        internal static double F_oc(LightingDectectionSystem detectionsSystem)
        {
            // Maps each presence-detection arrangement to an occupancy factor in the range 0.8 to
            // 1.0, where 1.0 means no reduction. A lower value means more reduction, so 0.8 cuts
            // the lighting result by a fifth.
            switch (detectionsSystem)
            {
                case LightingDectectionSystem.None: return 1.0;  //No lighting control
                // Two different arrangements share 0.95 here, and two share 0.9 below.
                case LightingDectectionSystem.DetectionIn5PercentArea: return 0.95; //Detection in at least 5% of the area per control unit
                case LightingDectectionSystem.DetectionInCirculation: return 0.95; //Detection in rooms for circulation
                case LightingDectectionSystem.DetectionIn2xNeighbour5PercentArea: return 0.9; //Detection in adjanced rooms for circulation where the space has 2 neighbour zones with signficant presence of humans, where they are signaficant contributors to its lighting needs and a dense lighting scheme.
                case LightingDectectionSystem.DetectionIn2xNeighbourCirculation: return 0.9; //Detection in rooms for circulation where the space has 2 neighbour zones with signficant presence of humans, where they are signaficant contributors to its lighting needs and a dense lighting scheme.
                case LightingDectectionSystem.DetectionIn6mx6mArea: return 0.8; //Detection in squares of 6m x 6m per control unit.
                // Any enum value not listed, including one added to the enum later, gets 1.0, the
                // same as no control, so it gives no reduction.
                default: return 1.0;
            }
        }
    }
}
