/*
 * Provides the public operations on "onderdeel" (class OD) instances of the open building model:
 * detaching them from a parent, reading and writing their location geometry, reading the names of
 * their part objects, listing related instances in both directions, and creating a material
 * instance. Every method first throws a DhException when mGebouwModel is null, then looks the id
 * up and throws unless it resolves to an instance of the expected class. Relation queries come in
 * three overloads: the default mStandaardRelatie, an explicit relation id, or a relation name.
 * Forward lists go through GeefRelaties and reverse lists through GeefRelatiesTerug. Detaching
 * goes through VerwijderRelatie, and location goes through MaakLokatieEigenschap and
 * GeefLokatieEigenschap.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhGebouwModel;
using IDhGeometrie;
using IDhDocument;
using DorviNo;
using System.Windows.Forms;


namespace DhGebouwModel
{
	public partial class DhInstantiesModel
	{
        #region Onderdeel
        /// <summary>
        /// Detaches an onderdeel from its parent along the given relation id. It checks that the
        /// child is class OD and that the parent is a bouwdeel, onderdeel, ruimte or knooplijn,
        /// then lets VerwijderRelatie remove the link from the parent's side.
        /// </summary>
        public void OntkoppelOnderdeel(Guid OnderdeelId, Guid RelatieId,
			Guid RuimteKnooplijnBouwdeelOfOnderdeelId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject Object = mGebouwModel[OnderdeelId];
			// The is test is false for a null lookup result too, so an unknown id ends up in this
			// exception, not a null dereference.
			if (! (Object is DhInstantie))	throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie Onderdeel = Object as DhInstantie;
			if (! (Onderdeel.Klasse == DhDbKlasseEnum.OD))
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			DhInstantie RuimteKnooplijnBouwdeelOfOnderdeel = mGebouwModel[RuimteKnooplijnBouwdeelOfOnderdeelId] as DhInstantie;
			if (RuimteKnooplijnBouwdeelOfOnderdeel == null)	throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " niet gevonden");
			// Only the four classes BD, OD, RU and KL pass; a parent of any other class, such as
			// MAT, is rejected before anything is removed.
			if ((RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.BD) &&
				(RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.OD) &&
				(RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.RU) &&
				(RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.KL))
				throw new DhException(RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " is geen ruimte, knooplijn, bouwdeel of onderdeel");
			VerwijderRelatie(RuimteKnooplijnBouwdeelOfOnderdeel, RelatieId, Onderdeel);
        }

		/// <summary>
		/// Same as the relation-id overload, except the relation is given by name and first
		/// resolved to an id on the parent.
		/// </summary>
		public void OntkoppelOnderdeel(Guid OnderdeelId, string RelatieNaam,
			Guid RuimteKnooplijnBouwdeelOfOnderdeelId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject Object = mGebouwModel[OnderdeelId];
			if (! (Object is DhInstantie))	throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie Onderdeel = Object as DhInstantie;
			if (! (Onderdeel.Klasse == DhDbKlasseEnum.OD))
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			DhInstantie RuimteKnooplijnBouwdeelOfOnderdeel = mGebouwModel[RuimteKnooplijnBouwdeelOfOnderdeelId] as DhInstantie;
			if (RuimteKnooplijnBouwdeelOfOnderdeel == null)	throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " niet gevonden");
			if ((RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.BD) &&
				(RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.OD) &&
				(RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.RU) &&
				(RuimteKnooplijnBouwdeelOfOnderdeel.Klasse != DhDbKlasseEnum.KL))
				throw new DhException(RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() + " is geen bouwdeel of onderdeel");
			// The name is looked up in the parent's Items, not in the onderdeel's. The as cast
			// makes a missing name and an item that is not a DhItemOpbouw both yield null, and
			// both give the exception below.
			DhItemOpbouw Item = RuimteKnooplijnBouwdeelOfOnderdeel.Items[RelatieNaam] as DhItemOpbouw;
			if (Item == null) throw new DhException("Object " + RuimteKnooplijnBouwdeelOfOnderdeelId.ToString() +
				" kent geen relatie " + RelatieNaam);
			// The relation item's ObjectId serves as the relation id, exactly as the first
			// overload takes it from its argument.
			VerwijderRelatie(RuimteKnooplijnBouwdeelOfOnderdeel, Item.ObjectId, Onderdeel);
        }

        public void WijzigOnderdeelLokatie(Guid OnderdeelId, DhGeometrie.DhGeElement Element)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject Object = mGebouwModel[OnderdeelId];
			if (!(Object is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
			// A direct cast cannot fail here because the is test above already passed.
			DhInstantie Onderdeel = (DhInstantie)Object;
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			// Writes the geometry as the onderdeel's location property, using the same helper that
			// VoegMateriaalToe uses for a material surface.
			MaakLokatieEigenschap(Onderdeel, Element);
		}

		/// <summary>
		/// Reads back the location that WijzigOnderdeelLokatie stored, after the same model,
		/// instance and class checks.
		/// </summary>
		public DhGeometrie.DhGeElement GeefOnderdeelLokatie(Guid OnderdeelId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject Object = mGebouwModel[OnderdeelId];
			if (!(Object is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie Onderdeel = (DhInstantie)Object;
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			DhItemEigenschap Lokatie = GeefLokatieEigenschap(Onderdeel);
			// An onderdeel without a location property gives null rather than an exception.
			if (Lokatie == null) return null;
			// The as cast also returns null when a location exists but its value is not a
			// DhGeElement.
			return Lokatie.Waarde as DhGeometrie.DhGeElement;
		}
        #endregion

        #region  Delen van een Onderdeel
        /// <summary>
        /// Fills all five part-object names of an onderdeel in one call, in the fixed order soort,
        /// patroon, opbouw, merkserie, kenmerk. Each part class must yield exactly one object; zero
        /// or two matches both throw, and any earlier out values are then lost to the caller.
        /// </summary>
        public void GeefOnderdeelDeelObjecten(Guid OnderdeelId, out string Soort, out string Patroon,
        	out string Opbouw, out string MerkSerie, out string Kenmerk)
        {
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject Object = mGebouwModel[OnderdeelId];
			if (!(Object is DhInstantie)) throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie Onderdeel = (DhInstantie)Object;
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
        	}
			// Treats the instance as a DhBouwObject to ask for its part objects of one class; ODSO
			// gives the soort.
			DhDbObjectenLijst Objecten = (Onderdeel as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.ODSO);
			// Count must be exactly 1; for example, two ODSO parts make Count 2 and end the call
			// here.
			if (Objecten.Count != 1) throw new DhException("Onderdeel instantie heeft geen soort");
			Soort = Objecten[0].Naam;
			Objecten = (Onderdeel as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.ODPA);
			if (Objecten.Count != 1) throw new DhException("Onderdeel instantie heeft geen patroon");
			Patroon = Objecten[0].Naam;
			Objecten = (Onderdeel as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.ODOPB);
			if (Objecten.Count != 1) throw new DhException("Onderdeel instantie heeft geen opbouw");
			Opbouw = Objecten[0].Naam;
			Objecten = (Onderdeel as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.ODMS);
			if (Objecten.Count != 1) throw new DhException("Onderdeel instantie heeft geen merkserie");
			MerkSerie = Objecten[0].Naam;
			Objecten = (Onderdeel as DhBouwObject).GeefDeelObjecten(DhDbKlasseEnum.ODKM);
			if (Objecten.Count != 1) throw new DhException("Onderdeel instantie heeft geen kenmerk");
			Kenmerk = Objecten[0].Naam;
		}

        /// <summary>
        /// Single-class form of GeefOnderdeelDeelObjecten: the caller picks the part class, for
        /// example ODPA for the patroon, and gets its one name back under the same exactly-one
        /// rule.
        /// </summary>
        public string GeefOnderdeelDeelObjectNaam(Guid OnderdeelId, DhDbKlasseEnum Klasse)
        {
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			// Unlike the methods above, this uses an as cast, so a missing object and a
			// non-instance both fail on the null check below.
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object is geen instantie in het gebouwmodel");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))			 
				throw new DhException("Object is geen onderdeel in het gebouwmodel");
			DhDbObjectenLijst Objecten = (Onderdeel as DhBouwObject).GeefDeelObjecten(Klasse);
			if (Objecten.Count != 1)	
				throw new DhException("Instantie heeft het gewenste deelobjecttype niet");
			return Objecten[0].Naam;
		}
        #endregion

        #region  Onderdelen Relaties
        /// <summary>
        /// Lists the onderdelen that a bouwdeel points to over the default relation
        /// mStandaardRelatie. GeefRelaties follows the relation forward from the bouwdeel and keeps
        /// only targets of class OD.
        /// </summary>
        public DhBasisGuidLijst GeefBouwdeelOnderdelen(Guid BouwdeelId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
			if (Bouwdeel == null) throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
			if (!(Bouwdeel.Klasse == DhDbKlasseEnum.BD))
			{
				throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
        	}
			return GeefRelaties(Bouwdeel, DhDbKlasseEnum.OD, mStandaardRelatie);
        }

		/// <summary>
		/// Same query over a caller-supplied relation id instead of the default.
		/// </summary>
		public DhBasisGuidLijst GeefBouwdeelOnderdelen(Guid BouwdeelId, Guid RelatieId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
			if (Bouwdeel == null) throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
			if (!(Bouwdeel.Klasse == DhDbKlasseEnum.BD))
			{
				throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
			}
			return GeefRelaties(Bouwdeel, DhDbKlasseEnum.OD, RelatieId);
		}

		/// <summary>
		/// Same query over a relation given by name, resolved on the bouwdeel itself.
		/// </summary>
		public DhBasisGuidLijst GeefBouwdeelOnderdelen(Guid BouwdeelId, string RelatieNaam)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Bouwdeel = mGebouwModel[BouwdeelId] as DhInstantie;
			if (Bouwdeel == null) throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
			if (!(Bouwdeel.Klasse == DhDbKlasseEnum.BD))
			{
				throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
			}
			// The name must exist in the bouwdeel's Items as a DhItemOpbouw; otherwise the call
			// throws instead of returning an empty list.
			DhItemOpbouw Item = Bouwdeel.Items[RelatieNaam] as DhItemOpbouw;
			if (Item == null) throw new DhException("Object " + BouwdeelId.ToString() + " kent geen relatie " + RelatieNaam);

			// The item's ObjectId is passed on as the relation id, so this matches the relation-id
			// overload once the name is resolved.
			return GeefRelaties(Bouwdeel, DhDbKlasseEnum.OD, Item.ObjectId);
		}

		/// <summary>
		/// Ruimte counterpart of GeefBouwdeelOnderdelen: the onderdelen a ruimte (class RU) points
		/// to over the default relation.
		/// </summary>
		public DhBasisGuidLijst GeefRuimteOnderdelen(Guid RuimteId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
			if (Ruimte == null) throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
			if (!(Ruimte.Klasse == DhDbKlasseEnum.RU))
			{
				throw new DhException(RuimteId.ToString() + " is geen ruimte");
			}
			return GeefRelaties(Ruimte, DhDbKlasseEnum.OD, mStandaardRelatie);
		}

		/// <summary>
		/// Ruimte query over an explicit relation id.
		/// </summary>
		public DhBasisGuidLijst GeefRuimteOnderdelen(Guid RuimteId, Guid RelatieId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
			if (Ruimte == null) throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
			if (!(Ruimte.Klasse == DhDbKlasseEnum.RU))
			{
				throw new DhException(RuimteId.ToString() + " is geen ruimte");
			}
			return GeefRelaties(Ruimte, DhDbKlasseEnum.OD, RelatieId);
		}

		/// <summary>
		/// Ruimte query over a relation name, resolved in the ruimte's own Items to the relation's
		/// ObjectId.
		/// </summary>
		public DhBasisGuidLijst GeefRuimteOnderdelen(Guid RuimteId, string RelatieNaam)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Ruimte = mGebouwModel[RuimteId] as DhInstantie;
			if (Ruimte == null) throw new DhException("Object " + RuimteId.ToString() + " niet gevonden");
			if (!(Ruimte.Klasse == DhDbKlasseEnum.RU))
			{
				throw new DhException(RuimteId.ToString() + " is geen ruimte");
			}
			DhItemOpbouw Item = Ruimte.Items[RelatieNaam] as DhItemOpbouw;
			if (Item == null) throw new DhException("Object " + RuimteId.ToString() + " kent geen relatie " + RelatieNaam);

			return GeefRelaties(Ruimte, DhDbKlasseEnum.OD, Item.ObjectId);
		}

		/// <summary>
		/// Knooplijn counterpart: the onderdelen a knooplijn (class KL) points to over the default
		/// relation.
		/// </summary>
		public DhBasisGuidLijst GeefKnooplijnOnderdelen(Guid KnooplijnId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Knooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
			if (Knooplijn == null) throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
			if (!(Knooplijn.Klasse == DhDbKlasseEnum.KL))
			{
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			}
			return GeefRelaties(Knooplijn, DhDbKlasseEnum.OD, mStandaardRelatie);
		}

		/// <summary>
		/// Knooplijn query over an explicit relation id.
		/// </summary>
		public DhBasisGuidLijst GeefKnooplijnOnderdelen(Guid KnooplijnId, Guid RelatieId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Knooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
			if (Knooplijn == null) throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
			if (!(Knooplijn.Klasse == DhDbKlasseEnum.KL))
			{
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			}
			return GeefRelaties(Knooplijn, DhDbKlasseEnum.OD, RelatieId);
		}

		/// <summary>
		/// Knooplijn query over a relation name, resolved in the knooplijn's own Items.
		/// </summary>
		public DhBasisGuidLijst GeefKnooplijnOnderdelen(Guid KnooplijnId, string RelatieNaam)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Knooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
			if (Knooplijn == null) throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
			if (!(Knooplijn.Klasse == DhDbKlasseEnum.KL))
			{
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			}
			DhItemOpbouw Item = Knooplijn.Items[RelatieNaam] as DhItemOpbouw;
			if (Item == null) throw new DhException("Object " + KnooplijnId.ToString() + " kent geen relatie " + RelatieNaam);

			return GeefRelaties(Knooplijn, DhDbKlasseEnum.OD, Item.ObjectId);
		}
		#endregion

		#region  SubOnderdelen Relaties
		/// <summary>
		/// Looks downward: the onderdelen that this onderdeel itself points to, so both source and
		/// target are class OD.
		/// </summary>
		public DhBasisGuidLijst GeefOnderdeelSubOnderdelen(Guid OnderdeelId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			}
			return GeefRelaties(Onderdeel, DhDbKlasseEnum.OD, mStandaardRelatie);
		}

		/// <summary>
		/// Downward query over an explicit relation id.
		/// </summary>
		public DhBasisGuidLijst GeefOnderdeelSubOnderdelen(Guid OnderdeelId, Guid RelatieId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			}
			return GeefRelaties(Onderdeel, DhDbKlasseEnum.OD, RelatieId);
		}

		/// <summary>
		/// Downward query over a relation name, resolved in the onderdeel's own Items.
		/// </summary>
		public DhBasisGuidLijst GeefOnderdeelSubOnderdelen(Guid OnderdeelId, string RelatieNaam)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			}
			DhItemOpbouw Item = Onderdeel.Items[RelatieNaam] as DhItemOpbouw;
			if (Item == null) throw new DhException("Object " + OnderdeelId.ToString() + " kent geen relatie " + RelatieNaam);

			return GeefRelaties(Onderdeel, DhDbKlasseEnum.OD, Item.ObjectId);
		}

		/// <summary>
		/// Looks upward, the reverse of GeefOnderdeelSubOnderdelen: GeefRelatiesTerug returns the
		/// OD instances that point to this onderdeel over the default relation.
		/// </summary>
		public DhBasisGuidLijst GeefSubOnderdeelOnderdelen(Guid OnderdeelId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			}
			// Throws when the model has no relation type from onderdeel to onderdeel, before any
			// reverse search is made.
			Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.OD, DhDbKlasseEnum.OD);
			if (RelatieId == Guid.Empty) throw new DhException("Relatie tussen bouwdeel en onderdeel ontbreekt");
			// The reverse helper takes a list of accepted source classes; here it holds only OD,
			// so holders of any other class are left out.
			List<DhDbKlasseEnum> Klassen = new List<DhDbKlasseEnum>();
			Klassen.Add(DhDbKlasseEnum.OD);
			return GeefRelatiesTerug(Onderdeel, Klassen, mStandaardRelatie, true, true);
		}

		/// <summary>
		/// Upward query over an explicit relation id. It does not make the OD-to-OD relation-type
		/// check of the other two overloads.
		/// </summary>
		public DhBasisGuidLijst GeefSubOnderdeelOnderdelen(Guid OnderdeelId, Guid RelatieId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			}
			List<DhDbKlasseEnum> Klassen = new List<DhDbKlasseEnum>();
			Klassen.Add(DhDbKlasseEnum.OD);
			return GeefRelatiesTerug(Onderdeel, Klassen, RelatieId, true, true);
		}

		/// <summary>
		/// Upward query over a relation name. Unlike the forward name overloads, this does not
		/// resolve the name on the instance but passes it to a GeefRelatiesTerug overload that
		/// takes the class and the name.
		/// </summary>
		public DhBasisGuidLijst GeefSubOnderdeelOnderdelen(Guid OnderdeelId, string RelatieNaam)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Onderdeel = mGebouwModel[OnderdeelId] as DhInstantie;
			if (Onderdeel == null) throw new DhException("Object " + OnderdeelId.ToString() + " niet gevonden");
			if (!(Onderdeel.Klasse == DhDbKlasseEnum.OD))
			{
				throw new DhException(OnderdeelId.ToString() + " is geen onderdeel");
			}
			Guid RelatieId = GeefObjectTypeRelatieId(DhDbKlasseEnum.OD, DhDbKlasseEnum.OD);
			if (RelatieId == Guid.Empty) throw new DhException("Relatie tussen bouwdeel en onderdeel ontbreekt");
			return GeefRelatiesTerug(Onderdeel, DhDbKlasseEnum.OD, RelatieNaam);
		}
		#endregion

		#region  Materialen van een Onderdeel
		/// <summary>
		/// Reverse query from a material (class MAT): the onderdelen that point to it over the
		/// default relation, with OD as the only accepted source class.
		/// </summary>
		public DhBasisGuidLijst GeefMateriaalOnderdelen(Guid MateriaalId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
			if (Materiaal == null) throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
			if (!(Materiaal.Klasse == DhDbKlasseEnum.MAT))
			{
				throw new DhException(MateriaalId.ToString() + " is geen materiaal");
			}
			List<DhDbKlasseEnum> Klassen = new List<DhDbKlasseEnum>();
			Klassen.Add(DhDbKlasseEnum.OD);
			return GeefRelatiesTerug(Materiaal, Klassen, mStandaardRelatie, true, true);
		}

		/// <summary>
		/// Reverse material query over an explicit relation id.
		/// </summary>
		public DhBasisGuidLijst GeefMateriaalOnderdelen(Guid MateriaalId, Guid RelatieId)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
			if (Materiaal == null) throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
			if (!(Materiaal.Klasse == DhDbKlasseEnum.MAT))
			{
				throw new DhException(MateriaalId.ToString() + " is geen materiaal");
			}
			List<DhDbKlasseEnum> Klassen = new List<DhDbKlasseEnum>();
			Klassen.Add(DhDbKlasseEnum.OD);
			return GeefRelatiesTerug(Materiaal, Klassen, RelatieId, true, true);
		}

		/// <summary>
		/// Reverse material query over a relation name, handed to GeefRelatiesTerug unresolved as
		/// in the name overload of GeefSubOnderdeelOnderdelen.
		/// </summary>
		public DhBasisGuidLijst GeefMateriaalOnderdelen(Guid MateriaalId, string RelatieNaam)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie Materiaal = mGebouwModel[MateriaalId] as DhInstantie;
			if (Materiaal == null) throw new DhException("Object " + MateriaalId.ToString() + " niet gevonden");
			if (!(Materiaal.Klasse == DhDbKlasseEnum.MAT))
			{
				throw new DhException(MateriaalId.ToString() + " is geen Materiaal");
			}

			return GeefRelatiesTerug(Materiaal, DhDbKlasseEnum.OD, RelatieNaam);
		}
		#endregion

		#region  Materiaal toevoegen
		/// <summary>
		/// Creates a material instance from five part names. Each name is resolved within its own
		/// part class, and the resulting ids, in the order soort, grondstof, vorm, merkserie,
		/// kenmerk, must match an existing MAT definition. If, for example, the vorm name is not
		/// found, the call throws before merkserie and kenmerk are looked up and before any
		/// instance is made. The new instance's ObjectId is returned.
		/// </summary>
		public Guid VoegMateriaalToe(string Soort, string Grondstof, string Vorm, string MerkSerie, string Kenmerk,
			IDhGeometrie.IDhGeElement Oppervlak)
		{
			if (mGebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");
			DhBasisGuidLijst DelenLijst = new DhBasisGuidLijst();
			// ZoekDeelObject returns Guid.Empty when no MATSO part carries this name, and the
			// check below turns that into an exception.
			Guid DeelId = ZoekDeelObject(DhDbKlasseEnum.MATSO, Soort);
			if(DeelId == Guid.Empty) throw new DhException("Materiaal Soort " + Soort + " niet gevonden");
			DelenLijst.Add(DeelId);
			DeelId = ZoekDeelObject(DhDbKlasseEnum.MATGRS, Grondstof);
			if(DeelId == Guid.Empty) throw new DhException("Materiaal Grondstof " + Grondstof + " niet gevonden");
			DelenLijst.Add(DeelId);
			DeelId = ZoekDeelObject(DhDbKlasseEnum.MATVO, Vorm);
			if(DeelId == Guid.Empty) throw new DhException("Materiaal Vorm " + Vorm + " niet gevonden");
			DelenLijst.Add(DeelId);
			DeelId = ZoekDeelObject(DhDbKlasseEnum.MATMS, MerkSerie);
			if(DeelId == Guid.Empty) throw new DhException("Materiaal MerkSerie " + MerkSerie + " niet gevonden");
			DelenLijst.Add(DeelId);
			DeelId = ZoekDeelObject(DhDbKlasseEnum.MATKM, Kenmerk);
			if(DeelId == Guid.Empty) throw new DhException("Materiaal Kenmerk " + Kenmerk + " niet gevonden");
			DelenLijst.Add(DeelId);
			// ZoekBouwObject searches for the MAT definition built from exactly these five part
			// ids. Five valid names that no definition combines still end in the exception below.
			Guid MateriaalDefinitieId = ZoekBouwObject(DhDbKlasseEnum.MAT, DelenLijst);
			if(MateriaalDefinitieId == Guid.Empty) throw new DhException("Materiaal met Soort " + Soort + " Grondstof " + Grondstof +
				" Vorm " + Vorm +" MerkSerie " + MerkSerie + " Kenmerk " + Kenmerk + " niet gevonden");
			// The instance is built on the found definition with the same part list, so it carries
			// the five parts that selected the definition.
			DhInstantie Materiaal = new DhInstantieDefinitie(mGebouwModel, MateriaalDefinitieId, DelenLijst);
			// Marks the instance as newly created in its change status.
			Materiaal.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
			// The surface is optional; with null the material gets no location property at all.
			if (Oppervlak != null)
			{
				// The interface value is cast to the concrete geometry type that
				// MaakLokatieEigenschap takes; a value of another type becomes null through the as
				// cast.
				DhGeometrie.DhGeElement DhOppervlak = Oppervlak as DhGeometrie.DhGeElement;
				MaakLokatieEigenschap(Materiaal, DhOppervlak);
			}
			return Materiaal.ObjectId;
		}
		#endregion

	}

}
