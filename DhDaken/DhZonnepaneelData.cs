/*
 * Stores three panel dimensions and a rotation, filled from fixed defaults, from explicit values
 * or from an instance's part properties.
 */
using DhObject;
using GalreLin;
using System.Xml.Serialization;
using DhGeometrie;

namespace DhDaken {
    public class DhZonnepaneelData {

		public double		Breedte { get; set; }				= 1000.0;
		public double		Lengte { get; set; }				= 1690.0;
		public double		Dikte { get; set; }					= 38.0;

		public DhZonnepaneelData() {
			this.Breedte = 1000.0;
			this.Lengte = 1690.0;
			this.Dikte = 38.0;
			this.Rotatie = 0.0;
			}

		public DhZonnepaneelData(double breedte, double lengte, double dikte, double rotatie) {
			this.Breedte = breedte;
			this.Lengte = lengte;
			this.Dikte = dikte;
			this.Rotatie = rotatie;
			}

		/// <summary>
		/// Only the three dimensions come from the instance; a null instance keeps the 1000, 1690
		/// and 38 defaults from the property initialisers, and rotatie is stored either way.
		/// </summary>
		public DhZonnepaneelData(DhObject.DhInstantie instantie, double rotatie = 0.0) {
			if (instantie != null) {
				Breedte = instantie.GeefEigenschapWaarde<double>(Property.PartWidth, 0.0, true, true);
				Lengte = instantie.GeefEigenschapWaarde<double>(Property.PartLength, 0.0, true, true);
				Dikte = instantie.GeefEigenschapWaarde<double>(Property.PartThickness, 0.0, true, true);
				}
			Rotatie = rotatie;
		}
		 
		public double			Rotatie { get; set; }
		}



	}
