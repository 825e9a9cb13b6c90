/*
 * Picks a default choice for a typology, optionally given a possibilities value.
 */
namespace CylaZo.WoonConnectGraph.NodeEvaluators
{
    public interface IDefaultKeuzeBepaler
    {
        byte BepaalDefaultKeuze(byte typologie);

        byte BepaalDefaultKeuze(uint MogelijkHeden, byte typologie);
    }
}
