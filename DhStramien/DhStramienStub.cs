/*
 * Implements IDhStramienModel fully in memory. It starts with two named grids and two named
 * buildings and keeps them in two lists for the life of the object. Status, file name, opening and
 * saving keep no state: the status is always DhOnbepaald, the name is always empty, both setters
 * discard their value, and OpenMagazijn returns a new DhResultaat. The add and remove methods act
 * directly on the lists, and removal is always allowed.
 */
using System;
using System.Runtime.CompilerServices;
using LorsaLin;
using DhGeometrie;
using DhEval;
using DorviNo;
using System.Collections.Generic;

namespace DhStramien
{
    public class DhStramienStub : IDhStramienModel
    {
        private List<DhGebouw> mGebouwen;
        private List<DhStramienObject> mStramienen;

        public DhStramienStub()
        {
            this.mGebouwen = new List<DhGebouw>();
            this.mStramienen = new List<DhStramienObject>();
            DhStramienObject lStramienObject = new DhStramienObject();
            lStramienObject.Naam = "Stramien1";
            this.mStramienen.Add(lStramienObject);
            lStramienObject = new DhStramienObject();
            lStramienObject.Naam = "Stramien2";
            this.mStramienen.Add(lStramienObject);
            DhGebouw lGebouw = new DhGebouw();
            lGebouw.Naam = "Gebouw1";
            this.mGebouwen.Add(lGebouw);
            lGebouw = new DhGebouw();
            lGebouw.Naam = "Gebouw2";
            this.mGebouwen.Add(lGebouw);
        }

        public eWijzigStatus WijzigStatus
        {
            get
            {
                return eWijzigStatus.DhOnbepaald;
            }
            // The value is discarded, so the getter keeps returning DhOnbepaald.
            set 
            {
            }
        }

        public String BestandsNaam
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        public DhResultaat OpenMagazijn()
        {
            return new DhResultaat();
        }

        public void OpslaanMagazijn()
        {
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that adds to it or removes from it changes
        /// the stub's contents.
        /// </summary>
        public List<DhStramienObject> GeefAlleStramienen()
        {
            return this.mStramienen;
        }

        public void VoegStramienToe(DhStramienObject Stramien)
        {
            this.mStramienen.Add(Stramien);
        }

        public Boolean MagStramienVerwijderdWorden(DhStramienObject Stramien)
        {
            return true;
        }

        public void VerwijderStramien(DhStramienObject Stramien)
        {
            // Removing a grid that is not in the list leaves the list unchanged, and no error is
            // raised.
            this.mStramienen.Remove(Stramien);
        }

        public List<DhGebouw> GeefAlleGebouwen()
        {
            return this.mGebouwen;
        }

        public void VoegGebouwToe(DhGebouw Gebouw)
        {
            this.mGebouwen.Add(Gebouw);
        }

        public Boolean MagGebouwVerwijderdWorden(DhGebouw Gebouw)
        {
            return true;
        }

        public void VerwijderGebouw(DhGebouw Gebouw)
        {
            // Like VerwijderStramien, a building that is not in the list is ignored without error.
            this.mGebouwen.Remove(Gebouw);
        }
    }
}
