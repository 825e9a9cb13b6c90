using System;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Reversible link transaction. Commit links InstantieOnderId to InstantieBovenId and Undo
    /// unlinks the same pair. The ids are set once in the constructor and never change afterwards.
    /// </summary>
    public class DhGebouwModelTransactieKoppelInstantie : IDhGebouwModelTransactie
    {
        #region Properties

        /// <summary>
        /// Gebouwmodel waaraan de transactie wordt doorgevoerd
        /// </summary>
        private DhGebouwModel.DhGebouwModel GebouwModel
        {
            get;set;
        }

        /// <summary>
        /// Id van de instantie die te kop wordt gekoppeld
        /// </summary>
        private Guid InstantieOnderId
        {
            get;
            set;
        }

        /// <summary>
        /// Id van de instantie waar te kop wordt aan gekoppeld.
        /// </summary>
        private Guid InstantieBovenId
        {
            get;
            set;
        }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Transactie voor het koppelen van twee instanties in het gebouwmodel
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="instantieOnderId"></param>
        /// <param name="instantieBovenId"></param>
        public DhGebouwModelTransactieKoppelInstantie(DhGebouwModel.DhGebouwModel gebouwModel, Guid instantieOnderId, Guid instantieBovenId)
        {
            GebouwModel = gebouwModel;
            InstantieOnderId = instantieOnderId;
            InstantieBovenId = instantieBovenId;
        }

        #endregion

        #region IDhGebouwModelInterface

        /// <summary>
        /// Koppel de instanties in het gebouw model
        /// </summary>
        /// <returns>False: INdien de instanties niet kunnen worden gekoppeld</returns>
        public bool Commit()
        {
            bool resultaat = false;

            // Any exception from the model is swallowed and returned as false.
            // DhGebouwModelTransacties only records a transaction on true, so a failed link never
            // lands on the undo stack.
            try
            {
                this.GebouwModel.KoppelInstantie(this.InstantieOnderId, this.InstantieBovenId);
                resultaat = true;
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        /// <summary>
        /// Ontkoppel de instanties in het gebouwmodel
        /// </summary>
        /// <returns>False: INdien de instanties niet kunnen worden ontkoppeld</returns>
        public bool Undo()
        {
            bool resultaat = false;

            try
            {
                // Uses the same ids in the same order as Commit, so this undoes exactly the link
                // Commit made. A failure here only yields false.
                this.GebouwModel.OntkoppelInstantie(this.InstantieOnderId, this.InstantieBovenId);
                resultaat = true;
            }
            catch (Exception)
            {

            }

            return resultaat;
        }

        #endregion
    }
}
