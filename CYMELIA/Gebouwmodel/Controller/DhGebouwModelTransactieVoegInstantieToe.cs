using System;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace CYMELIA.Gebouwmodel.Controller
{
    /// <summary>
    /// Add transaction. Commit adds Instantie at Element, and Undo removes it again by ObjectId.
    /// </summary>
    public class DhGebouwModelTransactieVoegInstantieToe : IDhGebouwModelTransactie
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

        #endregion
        
        #region Constructor

        /// <summary>
        /// Transactie voor het toevoegen van een nieuwe instantie aan het gebouwmodel
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="instantie"></param>
        /// <param name="element"></param>
        public DhGebouwModelTransactieVoegInstantieToe(DhGebouwModel.DhGebouwModel gebouwModel, DhInstantie instantie, IDhGeometrie.IDhGeElement element)
        {
            GebouwModel = gebouwModel;
            Instantie = instantie;
            Element = element;
        }

        #endregion

        #region IDhGebouwModelInterface

        /// <summary>
        /// Voeg instantie toe aan het gebouw model
        /// </summary>
        /// <returns>False: INdien de instantie niet kan worden toegevoegd</returns>
        public bool Commit()
        {
            bool resultaat = false;

            try
            {
                // An instance whose ObjectId already exists counts as success, and the model is
                // not touched.
                if (GebouwModel.BestaatInstantie(this.Instantie.ObjectId) == false)
                {
                    //Voeg toe
                    resultaat = this.GebouwModel.VoegInstantieToe(Instantie, Element);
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
        /// Verwijder de instantie uit het gebouwmodel
        /// </summary>
        /// <returns>False: INdien de instantie niet kan worden verwijderd</returns>
        public bool Undo()
        {
            bool resultaat = false;

            try
            {
                // Only the ObjectId is needed to remove the instance. Exceptions become false.
                this.GebouwModel.VerwijderInstantie(Instantie.ObjectId);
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
