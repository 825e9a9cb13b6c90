using System;
using System.Collections.Generic;
using DhGeometrie;
using DhObject;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Utility class voor het tracken van alle transacties die op het gebouwmodel 
    /// worden uitgevoerd
    /// </summary>
    public class DhGebouwModelTransacties
    {
        #region Properties

        /// <summary>
        /// Gebouwmodel waaraan de transactie wordt doorgevoerd
        /// </summary>
        public DhGebouwModel.DhGebouwModel GebouwModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Master lijst van alle doorgevoerde transacties
        /// </summary>
        private Stack<IDhGebouwModelTransactie> mTransacties = new Stack<IDhGebouwModelTransactie>();

        #endregion

        #region Constructor
        
        /// <summary>
        /// Maak transactie object aan voor het doorvoeren van transacties op het gebouwmodel
        /// </summary>
        /// <param name="GebouwModel"></param>
        public DhGebouwModelTransacties(DhGebouwModel.DhGebouwModel GebouwModel)
        {
            this.GebouwModel = GebouwModel;
            mTransacties.Clear();
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Voeg de meegegeven instantie toe via de transactie class
        /// </summary>
        /// <param name="instantie"></param>
        public bool VoegInstantieToe(DhInstantie instantie)
        {
            // Without an explicit location, the instance gets a fresh DhGe0DElement.
            return this.VoegInstantieToe(instantie, new DhGe0DElement());
        }

        /// <summary>
        /// Voeg de meegegeven instantie toe via de transactie class
        /// </summary>
        /// <param name="instantie"></param>
        public bool VoegInstantieToe(DhInstantie instantie, IDhGeometrie.IDhGeElement element)
        {
            // A null instance is rejected before any transaction exists, so nothing is pushed.
            if (instantie == null)
                return false;

            //Maak een nieuw toevoegings object aan
            DhGebouwModelTransactieVoegInstantieToe Toevoeging = new DhGebouwModelTransactieVoegInstantieToe(GebouwModel, instantie, element);

            //Doe commit van de toevoeging
            return Commit(Toevoeging);
        }

        /// <summary>
        /// Verwijder de meegegeven instantie via de transactie class
        /// </summary>
        public bool VerwijderInstantie(DhInstantie instantie)
        {
            if (instantie == null)
                return false;
            return Commit(new DhGebouwModelTransactieVerwijderInstantie(GebouwModel, instantie));
        }

        /// <summary>
        /// Koppel een instantie aan een andere instantie als deze nog niet gekoppeld is.
        /// </summary>
        /// <param name="instantieOnderId"></param>
        /// <param name="instantieBovenId"></param>
        /// <returns></returns>
        public bool KoppelInstantie(Guid instantieOnderId, Guid instantieBovenId)
        {
            // Guid.Empty for either id is rejected without touching the model or the undo stack.
            if (instantieOnderId == Guid.Empty || instantieBovenId == Guid.Empty)
                return false;

            // Maak een nieuwe toevoeging aan
            DhGebouwModelTransactieKoppelInstantie toevoeging = new DhGebouwModelTransactieKoppelInstantie(GebouwModel, instantieOnderId, instantieBovenId);

            // Doe commit van de vevoeging
            return Commit(toevoeging);
        }

        /// <summary>
        /// Wijzig van de instantie eigenschap
        /// </summary>
        /// <param name="instantieId"></param>
        /// <param name="eigenschap"></param>
        /// <param name="waarde"></param>
        /// <returns></returns>
        public bool WijzigInstantieEigenschapWaarde(Guid instantieId, string eigenschap, Object waarde)
        {
            // The same guard applies to the instance id, plus a null or empty property name. The
            // waarde argument itself may be null.
            if (instantieId == Guid.Empty || String.IsNullOrEmpty(eigenschap))
                return false;

            // Maak een nieuwe toevoeging aan
            DhGebouwModelTransactieWijzigInstantieEigenschap toevoeging = new DhGebouwModelTransactieWijzigInstantieEigenschap(GebouwModel, instantieId, eigenschap, waarde);

            // Doe commit van de vevoeging
            return Commit(toevoeging);
        }

        /// <summary>
        /// Wijzig van de lokatie van de instantie
        /// </summary>
        /// <param name="instantieId"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool WijzigInstantieLokatie(Guid instantieId, DhGeometrie.DhGeElement element)
        {
            // Maak een nieuwe toevoeging aan
            DhGebouwModelTransactieWijzigInstantieLokatie toevoeging = new DhGebouwModelTransactieWijzigInstantieLokatie(GebouwModel, instantieId, element);

            // Doe commit van de vevoeging
            return Commit(toevoeging);
        }

        /// <summary>
        /// Wijzig van de meetdata van de lokatie van de instantie
        /// </summary>
        /// <param name="instantieId"></param>
        /// <param name="meetData"></param>
        /// <returns></returns>
        public bool WijzigInstantieLokatieMeetData(Guid instantieId, string meetData)
        {
            // Maak een nieuwe toevoeging aan
            DhGebouwModelTransactieWijzigInstantieLokatieMeetData toevoeging = new DhGebouwModelTransactieWijzigInstantieLokatieMeetData(GebouwModel, instantieId, meetData);

            // Doe commit van de vevoeging
            return Commit(toevoeging);
        }


        /// <summary>
        /// Undo alle transacties
        /// </summary>
        public bool Undo()
        {
            // The loop count is fixed at the start, and each pass pops one transaction, newest
            // first. For example, with three recorded transactions Undo(1) runs three times and
            // the stack ends empty. Only the result of the last undo is returned, and an empty
            // stack gives true.
            bool resultaat = true;
            for(int i = mTransacties.Count - 1; i >= 0; i--)
            {
                resultaat = this.Undo(1);
            }

            return resultaat;
        }


        /// <summary>
        /// Undo het aantal meegegeven transacties
        /// </summary>
        /// <param name="aantal"></param>
        public bool Undo(int aantal)
        {
            bool resultaat = true;
            // An aantal of zero or less undoes nothing and returns true. An aantal larger than the
            // number of recorded transactions makes Pop throw InvalidOperationException, which is
            // not caught here. A transaction is popped even when its Undo fails, so it is not
            // retried.
            for(int i = 1; i <= aantal; i++)
            {
                resultaat = mTransacties.Pop().Undo();
            }

            return resultaat;
        }


        /// <summary>
        /// Only transactions whose Commit returned true are pushed, so the stack holds successful
        /// commits only, newest on top.
        /// </summary>
        private bool Commit(IDhGebouwModelTransactie transactie)
        {
            if (transactie.Commit())
            {
                this.mTransacties.Push(transactie);
                return true;
            }

            return false;
        }

        #endregion

    }
}
