using System;
using DhGebouwModel;
using DhGeometrie;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Measurement data change transaction. The previous string is kept so that Undo can put it
    /// back.
    /// </summary>
    public class DhGebouwModelTransactieWijzigInstantieLokatieMeetData : IDhGebouwModelTransactie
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
        /// Meetdata van de lokatie van de instantie
        /// </summary>
        private string MeetData
        {
            get;
            set;
        }

        /// <summary>
        /// Oude meetdata van de lokatie van de instantie
        /// </summary>
        private string OudeWaarde
        {
            get;
            set;
        }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Wijzig de meetdata van de lokatie van een instantie
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="instantieId"></param>
        /// <param name="meetData"></param>
        public DhGebouwModelTransactieWijzigInstantieLokatieMeetData(DhGebouwModel.DhGebouwModel gebouwModel, Guid instantieId, string meetData)
        {
            GebouwModel = gebouwModel;
            InstantieId = instantieId;
            MeetData = meetData;
        }

        #endregion

        #region IDhGebouwModelInterface

        /// <summary>
        /// Wijzig de meetdata van de lokatie van de instantie
        /// </summary>
        /// <returns>False: INdien de meetdata niet kan worden gewijzigd</returns>
        public bool Commit()
        {
            bool resultaat = false;

            try
            {
                // The old data is captured before writing. Commit returns the model's own bool, so
                // a false from the model also keeps this transaction off the undo stack.
                this.OudeWaarde = this.GebouwModel.GeefInstantieLokatieMeetData(InstantieId);
                resultaat = this.GebouwModel.WijzigInstantieLokatieMeetData(InstantieId, MeetData);
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        /// <summary>
        /// Zet de oude meetdata van de lokatie van de instantie terug
        /// </summary>
        /// <returns>False: INdien de meetdata niet kan worden teruggezet</returns>
        public bool Undo()
        {
            bool resultaat = false;

            try
            {
                // Writes back exactly what Commit read, and relies on Commit having run first,
                // because OudeWaarde is set nowhere else.
                resultaat = this.GebouwModel.WijzigInstantieLokatieMeetData(InstantieId, this.OudeWaarde);
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        #endregion
    }
}
