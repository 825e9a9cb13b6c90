/*
 * Abstract base for a chimney body described by a model instance. Its dimensions are read from
 * instance properties, and subclasses supply MaakGeometrie to add their shapes to a shared target
 * geometry. Width and depth fall back to the diameter when below 1, so a round body uses its
 * diameter for both. GeefOpbouwItems gives subclasses a flat list of related instances, each with
 * its lower-cased item name and object id string.
 */
using Stramien.Geometrie;

using LorsaLin;
using DhGeometrie;
using DhObject;
using FenteNia;
using GalreLin;

using System;
using System.Collections.Generic;

namespace Stramien.Schoorsteen
{
    public abstract class DhSchoorsteen
    {
        public DhSchoorsteen(DhInstantie instantie)
        {
            mInstantie = instantie;
        }

        #region eigenschappen
        public DhInstantie Instantie => mInstantie;

        public double Breedte
        {
            get
            {
                double breedte = Instantie.GeefEigenschapWaarde(Property.PartWidth, 0.0, true, true);
                // For example, a PartWidth of 0 or 0.5 with a Diameter of 200 gives 200; if the
                // diameter is also 0, the result is 0.
                if (breedte < 1.0)
                {
                    breedte = Diameter;
                }
                return breedte;
            }
        }

        public double Diepte
        {
            get
            {
                double diepte = Instantie.GeefEigenschapWaarde(Property.PartDepth, 0.0, true, true);
                // Uses the same fallback as Breedte, so a body with only a diameter comes out
                // square.
                if (diepte < 1.0)
                {
                    diepte = Diameter;
                }
                return diepte;
            }
        }

        public double Hoogte
        {
            get { return Instantie.GeefEigenschapWaarde(Property.PartHeight, 0.0, true, true); }
        }

        public double Diameter
        {
            get { return Instantie.GeefEigenschapWaarde(Property.PartDiameter, 0.0, true, true); }
        }

        public double Lengte
        {
            get { return Instantie.GeefEigenschapWaarde(Property.PartLength, -1.0, true, true); }
        }

        #region abstract methoden
        /// <summary>
        /// Bepaal de geometrie voor het Gevelobject en geef de gemaakte geometrie terug
        /// </summary>
        /// <param name="bron">De DhGeGeometrie voor het maken van de geometrie</param>
        /// <returns>De gemaakte geometrie</returns>
        public abstract DhGeGeometrie MaakGeometrie(DhGeGeometrie bron);
        #endregion abstract methoden

        #endregion eigenschappen

        #region methoden
        /// <summary>
        /// Subclass constructors call this first and run their own analysis only when it returns
        /// true.
        /// </summary>
        protected bool Analyseer()
        {
            return true;
        }

        protected List<Tuple<string, DhInstantie, string>> GeefOpbouwItems()
        {
            List<Tuple<string, DhInstantie, string>> list = new List<Tuple<string, DhInstantie, string>>();
            // Items with no relation, or whose first related object is not a DhInstantie, are left
            // out, so the list can be empty.
            foreach (DhItemOpbouw item in Instantie.GeefOpbouwItems())
            {
                if (item.Relatie != null && item.Relatie.Count > 0)
                {
                    DhInstantie instantie = Instantie.Model[item.Relatie[0]] as DhInstantie;
                    if (instantie != null)
                    {
                        // Each entry holds the lower-cased item name, the first related instance,
                        // and the item's object id as a string.
                        list.Add(Tuple.Create(item.Naam.ToLower(), instantie, item.ObjectId.ToString()));
                    }
                }
            }
            return list;
        }
        #endregion methoden

        #region member variabelen
        private readonly DhInstantie mInstantie;
        #endregion member variabelen
    }
}
