/*
 * Reads a building model XML file in the layout DhGebouwModelXmlExport writes and adds its
 * constructions and rooms as new instances to the model set through GebouwModel. Importeer loads
 * the file, checks the gebouwmodel root and its version, and then parses constructions and rooms
 * into DhTolkConstructie and DhTolkRuimte records kept in two dictionaries keyed by file id. Model
 * instances are created only after the whole file is parsed, so rooms may come before or after
 * their constructions in the file. Unknown nodes and missing required attributes are reported in
 * DhResultaten, and XML comments are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DhGebouwModel;
using DhGeometrie;
using LorsaLin;
using DhObject;
using CYMELIA.Gebouw;


namespace DhGebouwModelTolk
{
	//
	// Imports a gebouwmodel from XML
	//
	public class DhGebouwModelXmlImport
	{
		/// <summary>
		/// Target model; it is needed only in the final step, so with it null the file is still
		/// parsed but nothing is added.
		/// </summary>
		private DhGebouwModel.DhGebouwModel mGebouwModel;
		/// <summary>
		/// Keyed by the id attribute from the file. That id only links rooms to constructions; the
		/// model gives each instance a new ObjectId.
		/// </summary>
		private Dictionary<string, DhTolkConstructie> mConstructies;
		private Dictionary<string, DhTolkRuimte> mRuimtes;

		public DhGebouwModelXmlImport()
		{
			mGebouwModel = null;
			mConstructies = null;
			mRuimtes = null;
		}

		public DhGebouwModel.DhGebouwModel GebouwModel
		{
			set { mGebouwModel = value; }
			get { return mGebouwModel; }
		}

		public DhResultaten Importeer(string BestandsNaam)
		{
			var Resultaten = new DhResultaten();
			var XmlLezer = new XmlTextReader(BestandsNaam);
			// With no resolver, external references such as DTDs are not fetched while reading.
			XmlLezer.XmlResolver = null;
			// Moves past the declaration and any leading comments or whitespace, so the loaded
			// document starts at the root element and ChildNodes[0] in ImporteerHeader is that
			// element.
			XmlLezer.MoveToContent();
			var xDoc = new XmlDocument();
			xDoc.Load(XmlLezer);
			XmlLezer.Close();
			// New dictionaries on each call, so a second import does not mix in records from the
			// first.
			mConstructies = new Dictionary<string, DhTolkConstructie>();
			mRuimtes = new Dictionary<string, DhTolkRuimte>();

			var GebouwModelNode = ImporteerHeader(xDoc, Resultaten);
			if (GebouwModelNode != null)
			{
				ImporteerGebouwModel(GebouwModelNode, Resultaten);
				// Runs only after a valid header; a bad header adds nothing to the model.
				VoegToeInGebouwModel(Resultaten);
			}
			return Resultaten;
		}

		private XmlNode ImporteerHeader(XmlDocument Document, DhResultaten Resultaten)
		{
			XmlNode GebouwModelNode = Document.ChildNodes[0];
			if (GebouwModelNode.Name != "gebouwmodel")
			{
				Resultaten.Add(new DhResultaat("Het gebouwmodelbestand moet met <gebouwmodel> beginnen"));
				return null;
			}
			var Versie = GebouwModelNode.Attributes["versie"];
			if (Versie == null)
			{
				Resultaten.Add(new DhResultaat("Het gebouwmodelbestand moet een versienummer bevatten"));
				return null;
			}
			// The version must parse as an integer and equal 1, matching the exporter's VersieNr;
			// each failed check ends the import with a message.
			if (
				!DhWaarde.Check(eItemWaardeType.DhInt, Versie.Value).Resultaat
				)
			{
				Resultaten.Add(new DhResultaat("Versienummer is geen getal"));
				return null;
			}
			if (
				(int)DhWaarde.WaardeFromString(eItemWaardeType.DhInt, Versie.Value) != 1
				)
			{
				Resultaten.Add(new DhResultaat("Versienummer moet 1 zijn"));
				return null;
			}

			return GebouwModelNode;
		}

		private void ImporteerGebouwModel(XmlNode GebouwModelNode, DhResultaten Resultaten)
		{
			// Several constructies or ruimtes nodes are all processed; other element names are
			// reported but do not stop the import.
			foreach (XmlNode SubNode in GebouwModelNode.ChildNodes)
			{
				if (SubNode.Name == "constructies")
				{
					ImporteerConstructies(SubNode, Resultaten);
				}
				else if (SubNode.Name == "ruimtes")
				{
					ImporteerRuimtes(SubNode, Resultaten);
				}
				else if (SubNode.NodeType != XmlNodeType.Comment)
				{
					Resultaten.Add(new DhResultaat("Onbekende node " + SubNode.Name + " in gebouwmodel node"));
				}
			}
		}

		private void ImporteerConstructies(XmlNode ConstructiesNode, DhResultaten Resultaten)
		{
			foreach (XmlNode SubNode in ConstructiesNode.ChildNodes)
			{
				if (SubNode.Name == "constructie")
				{
					var Constructie = new DhTolkConstructie();
					ImporteerConstructie(SubNode, Constructie, Resultaten);
					// Dictionary.Add throws on a key that is already present. Two constructions
					// with the same id, or two without an id that both keep the default Id,
					// therefore end the import with an ArgumentException.
					mConstructies.Add(Constructie.Id, Constructie);
				}
				else if (SubNode.NodeType != XmlNodeType.Comment)
				{
					Resultaten.Add(new DhResultaat("Onbekende node " + SubNode.Name + " in constructies node"));
				}
			}
		}


		private void ImporteerRuimtes(XmlNode RuimtesNode, DhResultaten Resultaten)
		{
			foreach (XmlNode SubNode in RuimtesNode.ChildNodes)
			{
				if (SubNode.Name == "ruimte")
				{
					var Ruimte = new DhTolkRuimte();
					ImporteerRuimte(SubNode, Ruimte, Resultaten);
					// Rooms follow the same key rule as constructions.
					mRuimtes.Add(Ruimte.Id, Ruimte);
				}
				else if (SubNode.NodeType != XmlNodeType.Comment)
				{
					Resultaten.Add(new DhResultaat("Onbekende node " + SubNode.Name + " in ruimtes node"));
				}
			}
		}


		private void ImporteerConstructie(XmlNode ConstructieNode, DhTolkConstructie Constructie, DhResultaten Resultaten)
		{
			var Id = ConstructieNode.Attributes["id"];
			if (Id == null)
			{
				Resultaten.Add(new DhResultaat("De constructie node bevat geen id"));
				// Returns before naam and geometrie are read, so the record keeps its defaults but
				// is still added by the caller.
				return;
			}
			Constructie.Id = Id.Value;;
			var Naam = ConstructieNode.Attributes["naam"];
			if (Naam != null)
			{
				Constructie.Naam = Naam.Value;
			}

			var GeometrieFound = false;
			foreach (XmlNode SubNode in ConstructieNode.ChildNodes)
			{
				if (SubNode.Name == "geometrie")
				{
					// Only the first geometrie node is used; any later one is reported and
					// ignored.
					if (GeometrieFound)
					{
						Resultaten.Add(new DhResultaat("Meer dan 1 geometrie node in constructie node"));
					}
					else
					{
						GeometrieFound = true;
						ImporteerGeometrie(SubNode, Constructie, Resultaten);
					}
				}
				else if (SubNode.NodeType != XmlNodeType.Comment)
				{
					Resultaten.Add(new DhResultaat("Onbekende node " + SubNode.Name + " in constructie node"));
				}
			}
		}


		private void ImporteerRuimte(XmlNode RuimteNode, DhTolkRuimte Ruimte, DhResultaten Resultaten)
		{
			var Id = RuimteNode.Attributes["id"];
			if (Id == null)
			{
				Resultaten.Add(new DhResultaat("De ruimte node bevat geen id"));
				return;
			}
			Ruimte.Id = Id.Value; ;
			var Naam = RuimteNode.Attributes["naam"];
			if (Naam != null)
			{
				Ruimte.Naam = Naam.Value;
			}

			var ConstructieIdsFound = false;
			foreach (XmlNode SubNode in RuimteNode.ChildNodes)
			{
				if (SubNode.Name == "constructieids")
				{
					// As with geometrie, only the first constructieids node counts.
					if (ConstructieIdsFound)
					{
						Resultaten.Add(new DhResultaat("Meer dan 1 constructieids node in ruimte node"));
					}
					else
					{
						ConstructieIdsFound = true;
						ImporteerConstructieIds(SubNode, Ruimte, Resultaten);
					}
				}
				else if (SubNode.NodeType != XmlNodeType.Comment)
				{
					Resultaten.Add(new DhResultaat("Onbekende node " + SubNode.Name + " in ruimte node"));
				}
			}
		}
		private void ImporteerGeometrie(XmlNode GeometrieNode, DhTolkConstructie Constructie, DhResultaten Resultaten)
		{
			var Type = GeometrieNode.Attributes["type"];
			if (Type == null)
			{
				Resultaten.Add(new DhResultaat("Een geometrie node moet een type hebben"));
				return;
			}
			// Only the flat vlak type that the exporter writes is understood.
			if (Type .Value != "vlak")
			{
				Resultaten.Add(new DhResultaat("Illegaal type " + Type.Value + " van een geometrie node"));
				return;
			}

			var VlakPunten = ImporteerPuntenArray(GeometrieNode.InnerText, Resultaten);
			// Points are used as read. The exporter wrote them in global coordinates, and no base
			// plane transformation is applied here.
			var Vlak = new DhGePolygoon(VlakPunten);
			Vlak.Sluit();
			var Shape = new DhGe2DElement(new DhGeOppervlak(Vlak), new DhGeSchaalSet(true));

			// Without a valid geometrie node Lokatie stays null, and VoegToeInGebouwModel then
			// sets no geometry.
			Constructie.Lokatie = Shape;
		}

		private void ImporteerConstructieIds(XmlNode ConstructieIdsNode, DhTolkRuimte Ruimte, DhResultaten Resultaten)
		{
			// Ids stay strings and are later matched exactly against the keys of the construction
			// dictionary.
			Ruimte.ConstructieIds = ImporteerStringArray(ConstructieIdsNode.InnerText, Resultaten);
		}

		private DhGePunten ImporteerPuntenArray(string PuntenString, DhResultaten Resultaten)
		{
			// RemoveEmptyEntries drops the trailing space of the exporter's format and any
			// repeated spaces.
			var Array = PuntenString.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// A count not divisible by three is reported, but parsing goes on. Integer division
			// then ignores the leftover numbers: 7 numbers give 2 points and the seventh is
			// dropped.
			if (Array.Length % 3 != 0)
			{
				Resultaten.Add(new DhResultaat("Punten moeten 3 coördinaten hebben"));
			}
			var Punten = new DhGePunten(Array.Length / 3);
			for (int i = 0; i < Array.Length / 3; i++)
			{
				var Punt = new DhGePunt();
				Punt.x = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, Array[3*i]);
				Punt.y = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, Array[3*i+1]);
				Punt.z = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, Array[3*i+2]);
				Punten.Add(Punt);
			}
			return Punten;
		}

		private List<String> ImporteerStringArray(string StringWaarde, DhResultaten Resultaten)
		{
			var Array = StringWaarde.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			return Array;
		}

		private void VoegToeInGebouwModel(DhResultaten Resultaten)
		{
			if (mGebouwModel == null)
			{
				Resultaten.Add(new DhResultaat("Er is geen gebouwmodel open"));
				return;
			}

			// Each import creates one UtiliteitsgebouwMetWonen and one Gebruiksoppervlakte and
			// couples them; every imported room is attached to this Gebruiksoppervlakte.
			var Utiliteitsgebouw = 
				DhGebouwModelFactory.MaakInstantie("UtiliteitsgebouwMetWonen", mGebouwModel);
			var Gebruiksoppervlakte = 
				DhGebouwModelFactory.MaakInstantie("Gebruiksoppervlakte", mGebouwModel);
			mGebouwModel.KoppelInstantie(Gebruiksoppervlakte.ObjectId, Utiliteitsgebouw.ObjectId);

			//		- voor elke constructie
			foreach (var c in mConstructies.Values)
			{
				// - maak Rekenconstructie
				var Constructie = DhGebouwModelFactory.MaakInstantie("Rekenconstructie", mGebouwModel);
				// The new ObjectId is kept on the record because the room loop below links through
				// it, so constructions have to be created before rooms.
				c.ObjectId = Constructie.ObjectId;
				// - Geef de constructie de naam
				mGebouwModel.WijzigInstantieNaam(Constructie.ObjectId, c.Naam);

				// - Zet de geometrie op het element
				if (c.Lokatie is DhGe2DElement)
				{
					// The single flat surface becomes the outer skin of a new 3D element, the
					// reverse of the exporter's reduction of a one-surface 3D element to 2D.
					DhGe3DElement LokaleConstructie = new DhGe3DElement();
					LokaleConstructie.Buitenkant.Add((c.Lokatie as DhGe2DElement).Oppervlak);
					mGebouwModel.WijzigInstantieLokatie(Constructie.ObjectId, LokaleConstructie);
				}
			}

			//		- voor elke ruimte
			foreach (var r in mRuimtes.Values)
			{
				// - maak Overigeruimte
				var Ruimte = DhGebouwModelFactory.MaakInstantie("Overigeruimte", mGebouwModel);
				// - Geef de ruimte de naam
				mGebouwModel.WijzigInstantieNaam(Ruimte.ObjectId, r.Naam);
				// - koppel Overigeruimte aan Gebruiksoppervlakte
				mGebouwModel.KoppelRuimte(Ruimte.ObjectId, Gebruiksoppervlakte.ObjectId);

				// A room without a constructieids node leaves ConstructieIds null and gets no constructions.
				for (int i = 0; r.ConstructieIds != null && i < r.ConstructieIds.Count; i++)
				{
					//		- als de constructie bestaat
					DhTolkConstructie c;
					// Ids with no matching construction in the file are skipped without a message.
					if (mConstructies.TryGetValue(r.ConstructieIds[i], out c))
					{
						//		- koppel Rekenconstructie aan Overigeruimte
						mGebouwModel.KoppelConstructie(c.ObjectId, Ruimte.ObjectId);
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds one parsed room: its file id, its name and the file ids of its constructions, which
	/// stay null until a constructieids node is read.
	/// </summary>
	public class DhTolkRuimte
	{
		private string mId;
		private string mNaam;
		private List<string> mConstructieIds;

		public DhTolkRuimte()
		{
			mId = "";
			mNaam = "";
			mConstructieIds = null;
		}

		public string Id
		{
			set { mId = value; }
			get { return mId; }
		}
		public string Naam
		{
			set { mNaam = value; }
			get { return mNaam; }
		}

		public List<string> ConstructieIds
		{
			set { mConstructieIds = value; }
			get { return mConstructieIds; }
		}
	}

	/// <summary>
	/// Holds one parsed construction. Lokatie is filled from a valid geometrie node, and ObjectId
	/// from the model instance created in VoegToeInGebouwModel; until then ObjectId is Guid.Empty.
	/// </summary>
	public class DhTolkConstructie
	{
		private string mId;
		private string mNaam;
		private DhGeElement mLokatie;
		private System.Guid mObjectId;

		public DhTolkConstructie()
		{
			mId = "";
			mNaam = "";
			mLokatie = null;
			mObjectId = System.Guid.Empty;
		}

		public string Id
		{
			set { mId = value; }
			get { return mId; }
		}
		public string Naam
		{
			set { mNaam = value; }
			get { return mNaam; }
		}
		public DhGeElement Lokatie
		{
			set { mLokatie = value; }
			get { return mLokatie; }
		}

		public Guid ObjectId
		{
			set { mObjectId = value; }
			get { return mObjectId; }
		}
	}
}
