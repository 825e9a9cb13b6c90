/*
 * Internal pair of lighting results, both starting at 0.
 */
namespace Regelgeving.NTA8800Data {
    internal class ResultLighting {
        public ResultLighting(){
        }
        public double W_t { get; set; }
        public double W_L { get; set; }
    }
}
