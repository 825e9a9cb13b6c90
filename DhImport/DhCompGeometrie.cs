/*
 * Holds a record made of an identifier, a description, a geometry directory and file name, a CAD
 * drawing reference, and lists of DhSnede and DhEigenschapRecord items, and persists it as XML.
 * XmlWrite and XmlRead mirror each other at format version 3, and XmlRead also accepts older
 * layouts. SchrijfGeometrieInfo completes a file name and makes sure its directory exists. It then
 * saves the record through a DhGeoVoorportaalDocument that takes this object as its content. The
 * geometry file name is derived from the identifier unless one has been set explicitly.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

using LorsaLin;
using DhDocument;
using System.IO;

namespace DhImport
{
	[ClassInterface(ClassInterfaceType.None) ]
	[Guid("60FC3440-0049-4A17-B932-7321721DB0E2")]
	public class DhCompGeometrie : DhBasisObject, IDhCompGeometrie 
	{
		#region declarations

		const string mKlasseNaam = "DhImport.DhCompGeometrie";
        string mGuid;
		string mOmschrijving;
		string mGeometrieDirectory;
		string mGeometrieFileNaam;
        string mDefinitieCadTekening;
        ArrayList mSnedes;
        ArrayList mEigenschappen;

		#endregion

        public DhCompGeometrie() 
        {
			// The directory ends in a separator because GeometrieFileNaam appends the file name
			// directly to it. A value set later through GeometrieDirectory needs the same trailing
			// separator.
			mGeometrieDirectory = DhCompDb.TijdelijkeDhCompDirectory + Path.DirectorySeparatorChar;
			mGeometrieFileNaam = "";
			mDefinitieCadTekening = "";
			mSnedes = new ArrayList();
			mEigenschappen = new ArrayList();
        }

		public string Guid
		{
			get
			{
                return mGuid;
			}
			set 
			{
                // Trim removes any run of leading or trailing braces, so "{A1}" and "{{A1}" both
                // become "A1". Braces inside the value stay.
                string AccoladeRe = "{}";

                mGuid = value.Trim(AccoladeRe.ToCharArray());
            }
		}
		
		public string Omschrijving 
		{
			get 
			{
				return mOmschrijving;
			}
			set 
			{
				mOmschrijving = value;
			}
		}

		public string GeometrieFileNaam
		{
			get
			{
				// With no explicit name, the path is derived from the identifier: directory "tmp/"
				// and Guid "A1" give "tmp/A1.dhg". An explicit name is returned unchanged.
				if (mGeometrieFileNaam == "") 
				{
					String FileNaam = Guid.Trim();

					return mGeometrieDirectory + FileNaam + ".dhg";
				} 
				else 
				{
					return mGeometrieFileNaam;
				}
			}
			set 
			{
				mGeometrieFileNaam = value;
			}
		}
		
		public string GeometrieDirectory 
		{
			get 
			{
				return mGeometrieDirectory;
			}
			set 
			{
				mGeometrieDirectory = value;
			}
		}

		public string DefinitieCadTekening 
		{
			get 
			{
				return mDefinitieCadTekening;
			}
			set 
			{
				mDefinitieCadTekening = value;
			}
		}

		/// <summary>
		/// This returns the live list, so items added through it land in the same collection that
		/// XmlWrite serialises, just as with VoegSnedeToe.
		/// </summary>
		public ArrayList Snedes 
		{
			get 
			{
				return mSnedes;
			}
		}

		public ArrayList Eigenschappen 
		{
			get 
			{
				return mEigenschappen;
			}
		}

		/// <summary>
		/// Fixed location used by SchrijfGeometrieInfo when the given file name has no directory
		/// part.
		/// </summary>
		public string GeefVoorportaalPad() 
		{
			return @"\\fileserver.example\ontwikkeling\HDH\Objecten\00 Algemeen\OverzichtBestaandeData\Voorportaal";
		}

		/// <summary>
		/// Returns the zero-based index at which the item was added, as given by ArrayList.Add.
		/// </summary>
		public int VoegSnedeToe(DhSnede Snede) 
		{
			return Snedes.Add(Snede);
		}

		public int AantalEigenschappen() 
		{
			return Eigenschappen.Count;
		}
		
		public int VoegEigenschapToe(DhEigenschapRecord Eigenschap) 
		{
			return Eigenschappen.Add(Eigenschap);
		}
		
		/// <summary>
		/// The name is completed step by step. "geo1" gets ".xml" and then, having no directory, is
		/// placed under the GeefVoorportaalPad location; a name that already has an extension or
		/// directory keeps that part. The target directory is created if missing, and then the
		/// document is saved with this object as content. There is no path that returns false.
		/// </summary>
		public bool SchrijfGeometrieInfo(string BestandsNaam) 
		{
			string LocalBestandsNaam = BestandsNaam;
            if (Path.GetExtension(LocalBestandsNaam) == "")
            {
                LocalBestandsNaam += ".xml";
            }
			
			if ( Path.GetDirectoryName(LocalBestandsNaam) == "" ) 
			{
				LocalBestandsNaam = GeefVoorportaalPad() + Path.DirectorySeparatorChar + LocalBestandsNaam;
			}

			if (!DhBestandsSysteem.DirectoryBestaat(Path.GetDirectoryName(LocalBestandsNaam))) 
			{
				DhBestandsSysteem.MaakDirectory(Path.GetDirectoryName(LocalBestandsNaam));
			}

            DhGeoVoorportaalDocument GeoVooDoc = new DhGeoVoorportaalDocument();
		    GeoVooDoc.ForceerBestandsNaam(LocalBestandsNaam);
		    GeoVooDoc.Inhoud = this;
            GeoVooDoc.Opslaan();
            return true;
		}
		
		/// <summary>
		/// Writes version 3: the scalar fields as attributes, then a Snedes element and an
		/// Eigenschappen element, each holding its items' own XML in list order. mGeometrieFileNaam
		/// is written raw, so an empty value stays empty and the derived name is not stored.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode) 
		{

			int Versie = 3;
			XmlElement cNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(cNode, Versie);
            DhXml.XmlWriteAttribute(cNode, "Guid", mGuid);
			DhXml.XmlWriteAttribute(cNode,"Omschrijving", mOmschrijving);

			DhXml.XmlWriteAttribute(cNode,"GeometrieDirectory", mGeometrieDirectory);
			DhXml.XmlWriteAttribute(cNode,"GeometrieFileNaam", mGeometrieFileNaam);
			DhXml.XmlWriteAttribute(cNode,"DefinitieCadTekening", mDefinitieCadTekening);

			XmlElement cSnedes = DhXml.XmlCreateElement(cNode,"Snedes");
			
			for (int i=0;i<mSnedes.Count;i++) 
			{
				DhSnede Snede = ((DhSnede)mSnedes[i]);
				Snede.XmlWrite(cSnedes);
			}

			XmlElement cEigenschappen = DhXml.XmlCreateElement(cNode,"Eigenschappen");

			for (int i=0;i<mEigenschappen.Count;i++) 
			{
                DhEigenschapRecord Eigenschap = ((DhEigenschapRecord)mEigenschappen[i]);
				Eigenschap.XmlWrite(cEigenschappen);
			}

		}
		
		/// <summary>
		/// Reads any version up to 3. Versions below 3 carry Volgnummer, Materiaal, CompCodeFormaat
		/// and ObjectType, which are read and discarded. DefinitieCadTekening exists from version 2
		/// on; for older data it keeps its empty default.
		/// </summary>
		public override void XmlRead(XmlNode Node) 
		{
			XmlElement cNode = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(cNode, 3, mKlasseNaam);

			if (Versie < 3) 
			{
				DhXml.XmlReadInt(cNode,"Volgnummer",mKlasseNaam);
				DhXml.XmlReadString(cNode,"Materiaal",mKlasseNaam);
				DhXml.XmlReadString(cNode,"CompCodeFormaat",mKlasseNaam);
			} 
			mGuid = DhXml.XmlReadString(cNode,"Guid",mKlasseNaam);
			mOmschrijving = DhXml.XmlReadString(cNode,"Omschrijving",mKlasseNaam);
			if (Versie < 3) 
			{
				DhXml.XmlReadString(cNode,"ObjectType",mKlasseNaam);
			}
			mGeometrieDirectory = DhXml.XmlReadString(cNode,"GeometrieDirectory",mKlasseNaam);
			mGeometrieFileNaam = DhXml.XmlReadString(cNode,"GeometrieFileNaam",mKlasseNaam);

			if (Versie >= 2) 
			{
				mDefinitieCadTekening = DhXml.XmlReadString(cNode,"DefinitieCadTekening",mKlasseNaam);
			} 

			// The Snedes element is read unconditionally, while Eigenschappen is looked up first
			// and skipped when XmlFindNode gives a negative index. Each child is created from the
			// class name recorded in its node via DhRegistratie.Maak and then reads itself. Items
			// are appended to the existing lists, which are not cleared first.
			XmlNode cSnedes = DhXml.XmlGetElement(cNode,0,"Snedes",mKlasseNaam);
			
			for (int i=0;i<cSnedes.ChildNodes.Count;i++) 
			{
				XmlNode cNodeChild = cSnedes.ChildNodes[i];
				
				DhSnede Snede = (DhSnede)DhRegistratie.Maak(DhXml.XmlGetClassName(cNodeChild));
				Snede.XmlRead(cNodeChild);
				
				mSnedes.Add(Snede);
			}
			
			int CNode = DhXml.XmlFindNode(cNode, "Eigenschappen");
			
			if (CNode >= 0) 
			{
				cSnedes = DhXml.XmlGetElement(cNode,CNode,"Eigenschappen",mKlasseNaam);
				
				for (int i=0;i<cSnedes.ChildNodes.Count;i++) 
				{
					XmlNode cNodeChild = cSnedes.ChildNodes[i];
					
					DhEigenschapRecord Eigenschap = (DhEigenschapRecord)DhRegistratie.Maak(DhXml.XmlGetClassName(cNodeChild));
					Eigenschap.XmlRead(cNodeChild);
					
					mEigenschappen.Add(Eigenschap);
				}
			}
		}
	}
}
