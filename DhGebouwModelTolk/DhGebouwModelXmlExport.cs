/*
 * Writes a building model to an XML file with a gebouwmodel root that holds a constructies list
 * and a ruimtes list. Exporteer builds an in-memory XmlDocument from the model set through
 * GebouwModel and then streams it to the file. A construction is written only if its location
 * reduces to one flat surface without holes or arc segments. The list of those ids, pruned in
 * place, then decides which rooms are written: a room goes out only if every construction it
 * references was exported. Problems found are reported in the returned DhResultaten.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using DhGebouwModel;
using DhGeometrie;
using LorsaLin;


namespace DhGebouwModelTolk
{
	//
	// Exports a gebouwmodel using XML
	//
	public class DhGebouwModelXmlExport
	{
		/// <summary>
		/// Must be set through GebouwModel before Exporteer; while it is null the export writes no
		/// content and reports that no model is open.
		/// </summary>
		private DhGebouwModel.DhGebouwModel mGebouwModel;
		/// <summary>
		/// Written as the versie attribute; DhGebouwModelXmlImport accepts only version 1.
		/// </summary>
		const string VersieNr = "1";

		public DhGebouwModelXmlExport()
		{
			mGebouwModel = null;
		}

		public DhGebouwModel.DhGebouwModel GebouwModel
		{
			set { mGebouwModel = value; }
			get { return mGebouwModel; }
		}

		public DhResultaten Exporteer(string BestandsNaam)
		{
			var Resultaten = new DhResultaten();

      // With a null encoding the writer produces UTF-8.
      var myXmlTextWriter = new XmlTextWriter(BestandsNaam, null);

      myXmlTextWriter.WriteStartDocument();

			var myXmlDocument = new XmlDocument();
			// Fills the document; with no model open it stays empty.
			ExporteerGebouwModel(myXmlDocument, Resultaten);
			myXmlDocument.WriteContentTo(myXmlTextWriter);

      // Skipped for an empty document, which leaves only the XML declaration in the file.
      if (myXmlDocument.DocumentElement != null)
        myXmlTextWriter.WriteEndDocument();
      myXmlTextWriter.Flush();
      myXmlTextWriter.Close();
			return Resultaten;
		}

		private void ExporteerGebouwModel(XmlDocument xDoc, DhResultaten Resultaten)
		{
			if (mGebouwModel == null)
			{
				Resultaten.Add(new DhResultaat("Er is geen gebouwmodel open"));
				return;
			}

			XmlNode GebouwModelNode = xDoc.CreateElement("gebouwmodel");
			xDoc.AppendChild(GebouwModelNode);
			var VersieAttribuut = xDoc.CreateAttribute("versie");
			VersieAttribuut.Value = VersieNr;
			GebouwModelNode.Attributes.Append(VersieAttribuut);
			var NaamAttribuut = xDoc.CreateAttribute("naam");
			NaamAttribuut.Value = mGebouwModel.GeefModelNaam();
			GebouwModelNode.Attributes.Append(NaamAttribuut);

			XmlNode ConstructiesNode = xDoc.CreateElement("constructies");
			GebouwModelNode.AppendChild(ConstructiesNode);

			// The same list object goes to both export steps. ExporteerConstructies removes the
			// ids it skips, so the rooms step, which has to run after it, sees only exported
			// constructions.
			var ConstructieIds = mGebouwModel.GeefAlleConstructies();
			ExporteerConstructies(ConstructieIds, ConstructiesNode, Resultaten);


			XmlNode RuimtesNode = xDoc.CreateElement("ruimtes");
			GebouwModelNode.AppendChild(RuimtesNode);

			var RuimteIds = mGebouwModel.GeefAlleRuimtes();
			ExporteerRuimtes(RuimteIds, ConstructieIds, RuimtesNode, Resultaten);
		}

		private void ExporteerConstructies(
			DhBasisGuidLijst ConstructieIds, XmlNode ConstructiesNode, DhResultaten Resultaten)
		{
			// Walks backwards so RemoveAt(i) shifts only entries already visited; constructions
			// therefore appear in the XML in reverse list order, e.g. [A, B, C] is written C, B,
			// A.
			for (int i = ConstructieIds.Count - 1; i >= 0; i--)
			{
				var Exporteer = false;
				var InstantieLokatie = mGebouwModel.GeefInstantieLokatie(ConstructieIds[i]);

				//		* bevat een meetvlak
				if (InstantieLokatie is DhGe3DElement)
        {
					var Element3D = InstantieLokatie as DhGe3DElement;
					// A 3D element with exactly one outer surface is treated as that surface
					// alone, so it can pass the flat-surface test below; with two or more surfaces
					// it stays 3D and is dropped.
					if (Element3D.Buitenkant.Oppervlakken.Count == 1)
					{
						InstantieLokatie = new DhGe2DElement(Element3D.Buitenkant.Oppervlakken[0]);
					}
				}

				if (InstantieLokatie is DhGe2DElement)
        {
					var Element2D = InstantieLokatie as DhGe2DElement;

					//		* bevat 1 meetvlak zonder gaten en boogsegmenten


					if (Element2D.Oppervlak.Gaten.Count == 0 && !Element2D.Oppervlak.Buitenkant.BevatBoogSegmenten())
					{
						// The geometry format holds only the vertices of the outer outline, so
						// surfaces with holes or arc segments could not be represented and are not
						// exported.
						Exporteer = true;
						ExporteerConstructie(ConstructieIds[i], Element2D, ConstructiesNode, Resultaten);
					}
				}
				if (!Exporteer)
				{
					// Anything that is neither 2D nor a one-surface 3D element, or that fails the
					// test, is removed from the id list.
					ConstructieIds.RemoveAt(i);
				}
			}
		}

		private void ExporteerRuimtes(
			DhBasisGuidLijst RuimteIds, DhBasisGuidLijst ConstructieIds, XmlNode RuimtesNode, DhResultaten Resultaten)
		{
			for (int i = RuimteIds.Count - 1; i >= 0; i--)
			{
				var Exporteer = false;
				var RuimteConstructieIds = mGebouwModel.GeefRuimteConstructies(RuimteIds[i]);

				//		* is gekoppeld aan geexporteerde constructies
				var Gekoppeld = true;
				// The loop has an empty body. The increment first tests id j and then advances,
				// and the condition stops at the first id that is missing from the exported
				// constructions. A room with no constructions keeps Gekoppeld true and is
				// exported; for ids [X, Y] with Y not exported, Gekoppeld becomes false after Y
				// and the room is dropped.
				for (int j = 0; 
					(j < RuimteConstructieIds.Count) && Gekoppeld;
					Gekoppeld = ConstructieIds.Contains(RuimteConstructieIds[j]), j++
						) ;
				if (Gekoppeld)
				{
					Exporteer = true;
					ExporteerRuimte(RuimteIds[i], RuimteConstructieIds, RuimtesNode, Resultaten);
				}
				if (!Exporteer)
				{
					// Pruned like the construction list, so afterwards RuimteIds holds only
					// exported rooms.
					RuimteIds.RemoveAt(i);
				}
			}

		}


		private void ExporteerConstructie(
			System.Guid ConstructieId, DhGe2DElement Element2D,
			XmlNode ConstructiesNode, DhResultaten Resultaten)
		{
			var xDoc = ConstructiesNode.OwnerDocument;
			XmlNode ConstructieNode = xDoc.CreateElement("constructie");
			ConstructiesNode.AppendChild(ConstructieNode);

			var IdAttribuut = xDoc.CreateAttribute("id");
			// The Guid is written in its standard hyphenated text form; the importer keeps it as a
			// plain string key.
			IdAttribuut.Value = ConstructieId.ToString();
			ConstructieNode.Attributes.Append(IdAttribuut);
			var NaamAttribuut = xDoc.CreateAttribute("naam");
			NaamAttribuut.Value = mGebouwModel.GeefInstantieNaam(ConstructieId);
			ConstructieNode.Attributes.Append(NaamAttribuut);

			ExporteerGeometrie(Element2D, ConstructieNode, Resultaten);
		}


		private void ExporteerRuimte(
			System.Guid RuimteId, DhBasisGuidLijst ConstructieIds,
			XmlNode RuimtesNode, DhResultaten Resultaten)
		{
			var xDoc = RuimtesNode.OwnerDocument;
			XmlNode RuimteNode = xDoc.CreateElement("ruimte");
			RuimtesNode.AppendChild(RuimteNode);

			var IdAttribuut = xDoc.CreateAttribute("id");
			IdAttribuut.Value = RuimteId.ToString();
			RuimteNode.Attributes.Append(IdAttribuut);
			var NaamAttribuut = xDoc.CreateAttribute("naam");
			NaamAttribuut.Value = mGebouwModel.GeefInstantieNaam(RuimteId); 
			RuimteNode.Attributes.Append(NaamAttribuut);

			// The referenced ids come from GeefRuimteConstructies and were all checked as exported
			// before this call.
			ExporteerConstructieIds(ConstructieIds, RuimteNode, Resultaten);
		}


		private void ExporteerGeometrie(DhGe2DElement Element2D, XmlNode ConstructieNode, DhResultaten Resultaten)
		{
			var xDoc = ConstructieNode.OwnerDocument;
			XmlNode GeometrieNode = xDoc.CreateElement("geometrie");
			ConstructieNode.AppendChild(GeometrieNode);

			var Type = xDoc.CreateAttribute("type");
			Type.Value = "vlak";
			GeometrieNode.Attributes.Append(Type);

			// The outline is stored relative to the surface's base plane, so it is first mapped to
			// global coordinates; the result is used as a DhGePolylijn.
			var VlakLocalePunten = Element2D.Oppervlak.BasisVlak.TransformeerNaarGlobaal(Element2D.Oppervlak.Buitenkant) as DhGePolylijn;
			var Punten = VlakLocalePunten.PolylijnPunten;
			var s = new StringBuilder();
			// Stops one short, so the last polyline point is not written: five points give four x
			// y z triples, twelve numbers. Each number is followed by a space, and the importer
			// drops the trailing one.
			for (int i = 0; i < Punten.Count - 1; i++)
			{
				// Paired on import with DhWaarde.WaardeFromString of the same DhDouble type.
				s.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble,  Punten[i].x));
				s.Append(" ");
				s.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, Punten[i].y));
				s.Append(" ");
				s.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, Punten[i].z));
				s.Append(" ");
			} 
			GeometrieNode.InnerText = s.ToString();
		}

		private void ExporteerConstructieIds(
			DhBasisGuidLijst ConstructieIds, XmlNode RuimteNode, DhResultaten Resultaten)
		{
			var xDoc = RuimteNode.OwnerDocument;
			XmlNode GeometrieNode = xDoc.CreateElement("constructieids");
			RuimteNode.AppendChild(GeometrieNode);

			var Type = xDoc.CreateAttribute("t");
			Type.Value = "vlak";
			 
			var s = new StringBuilder();
			// Ids are separated by single spaces, with a trailing one, which matches the
			// importer's split on spaces.
			for (int i = 0; i < ConstructieIds.Count; i++)
			{
				s.Append(ConstructieIds[i]);
				s.Append(" ");
			}
			GeometrieNode.InnerText = s.ToString();
		}
	}
}
