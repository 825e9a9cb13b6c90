/*
 * Base for analyses that turn a building model into a LabelModel.
 */
using DhGebouwModel;

namespace Regelgeving.Labels
{
    public abstract class LabelAnalyse
    {
        public abstract LabelModel Analyseer(DhInstantiesModel model);
    }
}
