/*
 * Collects a host context, derives tagged task contexts from it, then processes them together;
 * also reports each task's maximum parallelism.
 */
using System.Collections.Generic;

namespace CylaZo.Performance
{
    public interface ITaakRegistreerder
    {
        IHostTaakContext VerzamelContext();
        ITaakContext ZetTaakContext(IHostTaakContext hostContext, string tag);
        void VerwerkContext(IHostTaakContext context, IEnumerable<ITaakContext> taken);
        int MaxParallelism(string taak);
    }
}
