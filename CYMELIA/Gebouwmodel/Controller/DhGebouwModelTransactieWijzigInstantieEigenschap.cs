using System;
using DhGebouwModel;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Property change transaction. It keeps the previous value so that Undo can write it back.
    /// </summary>
    public class DhGebouwModelTransactieWijzigInstantieEigenschap : IDhGebouwModelTransactie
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
        /// Eigenschap van de instantie
        /// </summary>
        private string Eigenschap
        {
            get;set;
        }

        /// <summary>
        /// Waarde van de eigenschap van de instantie
        /// </summary>
        private object Waarde
        {
            get;
            set;
        }

        /// <summary>
        /// Oude waarde van de eigenschap van de instantie
        /// </summary>
        private object OudeWaarde
        {
            get;
            set;
        }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Wijzig instantie eigenschap waarde
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="instantieId"></param>
        /// <param name="eigenschap"></param>
        /// <param name="waarde"></param>
        public DhGebouwModelTransactieWijzigInstantieEigenschap(DhGebouwModel.DhGebouwModel gebouwModel, Guid instantieId, string eigenschap, object waarde)
        {
            GebouwModel = gebouwModel;
            InstantieId = instantieId;
            Eigenschap = eigenschap;
            Waarde = waarde;
        }

        #endregion

        #region IDhGebouwModelInterface

        /// <summary>
        /// Wijzig de eigenschap waarde van de instantie
        /// </summary>
        /// <returns>False: INdien de eigenschap niet kan worden gewijzigd</returns>
        public bool Commit()
        {
            bool resultaat = false;

            try
            {
                // The old value is read before the write. If reading throws, nothing is written
                // and false is returned. Swapping these two lines would make OudeWaarde hold the
                // new value.
                OudeWaarde = this.GebouwModel.GeefInstantieEigenschap(InstantieId, Eigenschap).Waarde;
                resultaat = this.GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, Eigenschap, Waarde);
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        /// <summary>
        /// Zet de oude eigenschap waarde van de instantie terug
        /// </summary>
        /// <returns>False: INdien de eigenschap niet kan worden teruggezet</returns>
        public bool Undo()
        {
            bool resultaat = false;

            try
            {
                // Relies on Commit having run first, since OudeWaarde is set nowhere else. The
                // model's own bool is returned, not just the absence of an exception.
                resultaat = this.GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, Eigenschap, OudeWaarde);
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        #endregion
    }
}
