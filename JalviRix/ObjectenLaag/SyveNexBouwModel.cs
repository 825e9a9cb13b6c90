using LorsaLin;
using JalviRix.BouwModel;
using DhDocument;
using DhObject;
using System;

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// Singleton reached through Instantie; the private constructor keeps other code from making a
    /// second one.
    /// </summary>
    public class SyveNexBouwModel
    {
        static SyveNexBouwModel _Instantie;

        private SyveNexBouwModel()
        {
        }

        /// <summary>
        /// Opvragen van het digitaal huis model
        /// </summary>
        public DhModel Model
        {
            get { return SyveNexObjectDocument.Model; }
        }

         /// <summary>
        /// De instantie van het syvenex model
        /// </summary>
        public static SyveNexBouwModel Instantie
        {
            get
            {
                // Lazy creation without a lock, so it is only sure to be single when first reached
                // from one thread.
                if (_Instantie == null)
                {
                    _Instantie = new SyveNexBouwModel();
                }
                return _Instantie;
            }
        }

        /// <summary>
        /// Deze roept onderstaande dienst aan die in een andere thread opgestart wordt
        /// wennneer het klaar is wordt de callbackAction aangeroepen
        /// </summary>
        /// <param name="pad"></param>
        /// <param name="MeldingActie"></param>
        /// <param name="directSubmit"></param>
        public void MaakVerbinding(string pad, Action<string> MeldingActie, bool directSubmit, Action callbackAction)
        {
            // Runs before the store is opened, on the calling thread; the connect itself happens
            // inside the submitted work.
            BouwModel.BouwModel.MaakNieuwModel(pad);
            Context.SubmitObjectDocument(() =>
            {
                // Runs on the worker thread, so ZetDocument and the callback below also run there.
                var DhObjectDocument = DocumentDiensten.MaakVerbinding(pad, MeldingActie);
                SyveNexObjectDocument.Instantie.ZetDocument(DhObjectDocument);
                // Direct aroepen in gui thread
                if (directSubmit)
                {
                    // With directSubmit the callback runs on the worker thread, not the GUI
                    // thread, so it must not touch WPF objects directly.
                    callbackAction();
                }
                else // Uitstellen naar gui thread
                {
                    Context.UiDispatcher.BeginInvoke(callbackAction);
                }
            });
        }

        internal DhDbObject ZoekObject(Guid guid)
        {
            return Model[guid];
        }

        internal void SluitVerbinding(Action<string> meldingActie, Action eventHandler)
        {
            // Communication is paused around the close and the handler, and resumed afterwards; if
            // either throws, SetRunning is never reached.
            ObjectenCommunicator.Instantie.SetIdle();
            DocumentDiensten.SluitVerbinding(meldingActie);
            eventHandler();
            ObjectenCommunicator.Instantie.SetRunning();
        }
    }
}
