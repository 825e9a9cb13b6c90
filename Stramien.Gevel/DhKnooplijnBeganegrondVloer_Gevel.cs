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
    public class DhKnooplijnBeganegrondVloer_Gevel : DhKnooplijnVloer_Wand {

        public DhKnooplijnBeganegrondVloer_Gevel(DhInstantie instantie) : base(instantie) {
            if (Analyseer()) { this.Analyseer(); }
        }

        public override List<Guid> OnderscheidendeDOIDs() {
            List<Guid> resterende = base.OnderscheidendeDOIDs();
            // Extends a fresh base list with KNST.GevelVloerBeganeGrond.
            resterende.Add(KNST.GevelVloerBeganeGrond);
            return resterende;
        }
        
        private bool Analyseer() {
            return true;
        }

        /// <summary>
        /// Offset from the wall alignment is the distance to the inner side plus the inner pack
        /// thickness. For example, 90 + 100 gives 190.
        /// </summary>
        public override double Offset() {
            double mOff = 0;
            DhSchilPakketOpbouw mSchil = GeefSchilOpbouw(WallParent);
            if (mSchil != null) {
                mOff = mSchil.AfstandUitlijningTotBinnenkant() + mSchil.DikteBinnenPakket();
            } else {
                // Without a shell build-up for the wall parent, a fixed -170 is used.
                mOff = -170;
            }
            return mOff;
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
