/*
 * Plain settings holder for a simulator run: one boolean and three integer properties, with no
 * logic.
 */
namespace CylaZo.Performance
{
    public class SimulatorRunArgs
    {
        public bool Warmdraaien { get; set; }
        public int RandomSeed { get; set; }
        public int VastPatroon { get; set; }
        public int MaxSessieStappen { get; set; }
    }
}
