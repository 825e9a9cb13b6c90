using System;
using DhGebouwModel;
using DhGeometrie;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Location change transaction. The previous location element is kept for Undo.
    /// </summary>
    public class DhGebouwModelTransactieWijzigInstantieLokatie : IDhGebouwModelTransactie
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
        /// Id van de instantie
        /// </summary>
        private Guid InstantieId
        {
            get;
            set;
        }

        /// <summary>
        /// Lokatie van de instantie
        /// </summary>
        private DhGeElement Element
        {
            get;set;
        }

        /// <summary>
        /// Oude lokatie van de instantie
        /// </summary>
        private DhGeElement OudeWaarde
        {
            get;
            set;
        }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Wijzig locatie element van een instantie
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="instantieId"></param>
        /// <param name="element"></param>
        public DhGebouwModelTransactieWijzigInstantieLokatie(DhGebouwModel.DhGebouwModel gebouwModel, Guid instantieId, DhGeElement element)
        {
            GebouwModel = gebouwModel;
            InstantieId = instantieId;
            Element = element;
        }

        #endregion

        #region IDhGebouwModelInterface

        /// <summary>
        /// Wijzig de lokatie van de instantie
        /// </summary>
        /// <returns>False: INdien de lokatie niet kan worden gewijzigd</returns>
        public bool Commit()
        {
            bool resultaat = false;

            try
            {
                // The current location is read before it is overwritten, and this order is what
                // makes Undo possible.
                this.OudeWaarde = this.GebouwModel.GeefInstantieLokatie(InstantieId);
                this.GebouwModel.WijzigInstantieLokatie(InstantieId, Element);
                resultaat = true;
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        /// <summary>
        /// Zet de oude lokatie van de instantie terug
        /// </summary>
        /// <returns>False: INdien de lokatie niet kan worden teruggezet</returns>
        public bool Undo()
        {
            bool resultaat = false;

            try
            {
                // Restores the location captured in Commit, so it only makes sense after a
                // successful Commit. Success is assumed whenever no exception is thrown.
                this.GebouwModel.WijzigInstantieLokatie(InstantieId, this.OudeWaarde);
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
