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

namespace Stramien.Gevel {
    public class DhKnooplijnBeganegrondVloer_WSW : DhKnooplijnVloer_Wand {

        public DhKnooplijnBeganegrondVloer_WSW(DhInstantie instantie) : base(instantie) {
            if (Analyseer()) { this.Analyseer(); }
            // GhostWand is set after the base constructors have run, with alignment 140 and air
            // cavity 40.
            GhostWand = new DhKnooplijnVoorbeeldWand();
            GhostWand.Uitlijning = 140;
            GhostWand.DikteLuchtSpouw = 40;

        }
        public override List<Guid> OnderscheidendeDOIDs() {
            List<Guid> resterende = base.OnderscheidendeDOIDs();
            // Extends a fresh base list with KNST.WSWVloerBeganeGrond.
            resterende.Add(KNST.WSWVloerBeganeGrond);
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
            // Geometry comes entirely from DhKnooplijnVloer_Wand.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion

    }
}
