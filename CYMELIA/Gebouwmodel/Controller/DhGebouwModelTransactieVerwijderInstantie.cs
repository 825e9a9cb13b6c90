using System;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Removal transaction. Commit snapshots the instance's location and measurement data before
    /// removing it, because Undo has to add the instance back with both.
    /// </summary>
    public class DhGebouwModelTransactieVerwijderInstantie : IDhGebouwModelTransactie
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
        /// Door te voeren instantie
        /// </summary>
        private DhInstantie Instantie
        {
            get;set;
        }

        /// <summary>
        /// Lokatie van de instantie
        /// </summary>
        private IDhGeometrie.IDhGeElement Element
        {
            get;set;
        }

        /// <summary>
        /// Meetdata van de lokatie van de instantie
        /// </summary>
        private string MeetData
        {
            get;
            set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Transactie voor het verwijderen van een instantie uit het gebouwmodel
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="instantie"></param>
        public DhGebouwModelTransactieVerwijderInstantie(DhGebouwModel.DhGebouwModel gebouwModel, DhInstantie instantie)
        {
            GebouwModel = gebouwModel;
            Instantie = instantie;
        }

        #endregion

        #region IDhGebouwModelInterface

        /// <summary>
        /// Verwijder de instantie uit het gebouwmodel
        /// </summary>
        /// <returns>False: INdien de instantie niet kan worden verwijderd</returns>
        public bool Commit()
        {
            bool resultaat = false;

            try
            {
                // An instance that is not in the model still counts as success, so the transaction
                // is recorded. In that case Element and MeetData stay unset.
                if (GebouwModel.BestaatInstantie(this.Instantie.ObjectId))
                {
                    // Location and measurement data must be read before VerwijderInstantie,
                    // because after removal there is no instance left to read them from.
                    this.Element = GebouwModel.GeefInstantieLokatie(this.Instantie.ObjectId);
                    this.MeetData = GebouwModel.GeefInstantieLokatieMeetData(this.Instantie.ObjectId);
                    this.GebouwModel.VerwijderInstantie(Instantie.ObjectId);
                    resultaat = true;
                }
                else
                {
                    resultaat = true;
                }
            }
            catch (Exception)
            {
            }

            return resultaat;
        }

        /// <summary>
        /// Voeg de instantie weer toe aan het gebouwmodel
        /// </summary>
        /// <returns>False: INdien de instantie niet kan worden toegevoegd</returns>
        public bool Undo()
        {
            bool resultaat = false;

            try
            {
                // The instance is added back with its saved location first. Measurement data can
                // only be set on an instance that exists again, hence the check on resultaat. If
                // setting the data throws after a successful add, resultaat stays true.
                resultaat = this.GebouwModel.VoegInstantieToe(Instantie, Element);

                if(resultaat)
                {
                    this.GebouwModel.WijzigInstantieLokatieMeetData(this.Instantie.ObjectId, this.MeetData);
                }
            }
            catch 
            {
            }

            return resultaat;
        }

        #endregion
    }
}
