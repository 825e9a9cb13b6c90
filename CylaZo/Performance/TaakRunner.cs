using System;
using System.Collections.Generic;

namespace CylaZo.Performance
{
    /// <summary>
    /// What the host thread hands to the tasks it starts (e.g. its logging or timing scope).
    /// </summary>
    public interface IHostTaakContext
    {
    }

    /// <summary>
    /// The context of one task; disposing it ends the task.
    /// </summary>
    public interface ITaakContext : IDisposable
    {
    }

    /// <summary>
    /// Runs the named job's tasks under the context of the thread that started the job: the
    /// registreerder collects that context at the start, gives each task its own and takes all
    /// back when the job ends. Without a registreerder the tasks just run.
    /// </summary>
    public sealed class TaakRunner : IDisposable
    {
        public static ITaakRegistreerder Registreerder { get; set; }

        private readonly ITaakRegistreerder mRegistreerder;
        private readonly IHostTaakContext mHostContext;
        private readonly List<ITaakContext> mTaken = new List<ITaakContext>();

        public string Naam { get; }

        public TaakRunner(string naam)
        {
            Naam = naam;
            mRegistreerder = Registreerder;
            mHostContext = mRegistreerder?.VerzamelContext();
        }

        public int MaxParallelism => mRegistreerder?.MaxParallelism(Naam) ?? Environment.ProcessorCount;

        public IDisposable RegistreerTaak(string tag)
        {
            if (mRegistreerder == null)
                return new LegeTaak();
            var taak = mRegistreerder.ZetTaakContext(mHostContext, tag);
            lock (mTaken)
                mTaken.Add(taak);
            return taak;
        }

        public void Dispose()
        {
            if (mRegistreerder != null)
                lock (mTaken)
                    mRegistreerder.VerwerkContext(mHostContext, mTaken);
        }

        private sealed class LegeTaak : IDisposable
        {
            public void Dispose() { }
        }
    }
}
