using System;
using System.Collections.Generic;
using LorsaLin;
using DhDaken;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;
using FenteNia;
using LantaLio;
using GalreLin;
using Stramien.Geometrie;



namespace Stramien.Gevel{
    public class DhKnooplijnVloer_Dak_VloerVerdieping_Dak : DhKnooplijnVloer_Dak {

        public DhKnooplijnVloer_Dak_VloerVerdieping_Dak(DhInstantie instantie) : base(instantie) {
            // Runs the local check after the base constructor. It always returns true.
            if (Analyseer()) { this.Analyseer(); }
        }
        /// <summary>
        /// Extends the base list with KNST.DakVloerVerdieping. The base builds a new list on each
        /// call, so the addition never reaches it.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs() {
            List<Guid> resterende = base.OnderscheidendeDOIDs();
            resterende.Add(KNST.DakVloerVerdieping);
            return resterende;
        }
        private bool Analyseer() {
            return true;
        }

        #region set properties
        /// <summary>
        /// wijs eigenschappen aan object, mits aanwezig in XML-schema en met directe relatie tot deze mutable. 
        /// Parent properties zoals datum en time stamps worden daar getraceerd door verwante concrete klasses
        /// </summary>
        public override void SetPropertiesAndValues() {
        }
        #endregion

        #region knooprelated
        /// <summary>
        /// Verwerk de constructie van deze knoop, met name plaatsen knooponderdelen en -details, wanneer dit object door MeubelMakerDotNet in state knoopInConstructie wordt geplaatst
        /// <remarks>
        /// Het object zelf is altijd Skeleton
        /// De Interieur Constructeur (en een paar anderen)doen iets met de Skeletons en dus met de stramienlijnen
        /// </remarks>
        /// </summary>
        /// <param name="doelGeometrie">het doelmodel waar geometrie wordt toegevoegd</param>        

        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie) {
            // Adds nothing of its own. The geometry is the base junction line.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion


    }
}
