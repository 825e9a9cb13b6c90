/*
 * Implements a recipe operation that computes the bounding box of the geometry held in a named
 * variable, or of one item that a slice expression picks from that collection, and writes the
 * minimum, maximum and length per axis into up to nine named variables. The settings are three
 * flags (whether dimensions, texts and special points count), a scale set, the geometry name, the
 * slice expression and the output names. Controleer checks these settings against the known
 * variables, and VoerUit uses them at run time. The same fields travel through a binary stream,
 * XML and a readable text form, and each writer and reader pair must keep the same field order and
 * version numbers. Copy, ContextCopy and ContextReplace move the settings between objects and
 * contexts, and the base class handles the shared operation data.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using DhAlfaGeometrie;
using LorsaLin;
using DhGeometrie;
using System.Runtime.InteropServices;

namespace FenteNia
{
	/// <summary>
	/// Exposed to COM with no generated class interface, so COM clients reach it only through the
	/// interfaces it implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieOmhullende : DhReOperatie
	{
		#region constructors
		/// <summary>
		/// Starts with empty names and expression, all three flags off and a scale set built with
		/// the true argument. An empty output name means that value is never written.
		/// </summary>
		public DhReOperatieOmhullende()
		{
			mGeometrie = "";
			mSnedeExpressie = "";
			mMatenTellenMee = false;
			mTekstenTellenMee = false;
			mPuntenTellenMee = false;
			mSchaalSet = new DhGeSchaalSet( true );
			mVarMinX = "";
			mVarMinY = "";
			mVarMinZ = "";
			mVarMaxX = "";
			mVarMaxY = "";
			mVarMaxZ = "";
			mVarLenX = "";
			mVarLenY = "";
			mVarLenZ = "";
		}

		/// <summary>
		/// Same defaults as the parameterless constructor; the object identity is passed on to the
		/// base class.
		/// </summary>
		public DhReOperatieOmhullende( Guid ObjectId) : 
			base( ObjectId)
		{
			mGeometrie = "";
			mSnedeExpressie = "";
			mMatenTellenMee = false;
			mTekstenTellenMee = false;
			mPuntenTellenMee = false;
			mSchaalSet = new DhGeSchaalSet( true );
			mVarMinX = "";
			mVarMinY = "";
			mVarMinZ = "";
			mVarMaxX = "";
			mVarMaxY = "";
			mVarMaxZ = "";
			mVarLenX = "";
			mVarLenY = "";
			mVarLenZ = "";
		}

		/// <summary>
		/// Copy constructor used by Copy. The base copy constructor takes the inherited data, and
		/// the string and flag settings are taken over as values.
		/// </summary>
		public DhReOperatieOmhullende( DhReOperatieOmhullende Object)
			: base( Object)
		{
			mGeometrie = Object.mGeometrie;
			mSnedeExpressie = Object.mSnedeExpressie;
			mMatenTellenMee = Object.mMatenTellenMee;
			mTekstenTellenMee = Object.mTekstenTellenMee;
			mPuntenTellenMee = Object.mPuntenTellenMee;
			// The scale set gets a new instance built from the source, so changing the scales of
			// one copy does not reach the other.
			mSchaalSet = new DhGeSchaalSet( Object.mSchaalSet);
			mVarMinX = Object.mVarMinX;
			mVarMinY = Object.mVarMinY;
			mVarMinZ = Object.mVarMinZ;
			mVarMaxX = Object.mVarMaxX;
			mVarMaxY = Object.mVarMaxY;
			mVarMaxZ = Object.mVarMaxZ;
			mVarLenX = Object.mVarLenX;
			mVarLenY = Object.mVarLenY;
			mVarLenZ = Object.mVarLenZ;
		}

		/// <summary>
		/// Used only by ContextCopy. It takes the identity and context data from the base copy
		/// through ContextReplace, then sets defaults that the object initializer in ContextCopy
		/// overwrites straight away.
		/// </summary>
		private DhReOperatieOmhullende( DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace( Operatie);
			mGeometrie = "";
			mSnedeExpressie = "";
			mMatenTellenMee = false;
			mTekstenTellenMee = false;
			mPuntenTellenMee = false;
			mSchaalSet = new DhGeSchaalSet( true );
			mVarMinX = "";
			mVarMinY = "";
			mVarMinZ = "";
			mVarMaxX = "";
			mVarMaxY = "";
			mVarMaxZ = "";
			mVarLenX = "";
			mVarLenY = "";
			mVarLenZ = "";
		}

		/// <summary>
		/// Builds the operation from its text form. The flags, scale set and output names stay at
		/// their defaults here, because ReadText is the method that sets them from the text lines.
		/// </summary>
		public DhReOperatieOmhullende( DhReTekstOperatieLezer Lezer, List<String> VoorCommentaar)
		{
			mMatenTellenMee = false;
			mTekstenTellenMee = false;
			mPuntenTellenMee = false;
			mSchaalSet = new DhGeSchaalSet( true );
			mVarMinX = "";
			mVarMinY = "";
			mVarMinZ = "";
			mVarMaxX = "";
			mVarMaxY = "";
			mVarMaxZ = "";
			mVarLenX = "";
			mVarLenY = "";
			mVarLenZ = "";
			// Drops the first 33 characters, which is the length of the prefix "Omhullende
			// rechthoek bepalen van " that Write(TextWriter, int) puts before the geometry name.
			// The list element is replaced in place, so the caller also sees the shortened line,
			// and a line shorter than 33 characters makes Substring throw.
			VoorCommentaar[0] = VoorCommentaar[0].Substring( 33);
			String geometrie = "";
			String snedeExpressie = "";
			// Takes the geometry name and the slice expression from the shortened heading through
			// out parameters before they are stored in the fields.
			Lezer.LeesGeometrieEnSnede( VoorCommentaar, out geometrie, out snedeExpressie);
			mGeometrie = geometrie;
			mSnedeExpressie = snedeExpressie;
		}
		#endregion

		/// <summary>Operatie naam</summary>
		public override string Naam
		{
			// Fixed display name; VoerUit also pushes it on the stack trace.
			get { return "Omhullende rechthoek"; }
			// The name belongs to the operation type, so any attempt to set it throws DhException.
			set { throw new DhException( "Operatie naam kun je niet veranderen"); }
		}

		#region DhBasisObject
		#region HelpTekst
		/// <summary>
		/// User help text. It says that with a slice the box uses the item's local axes, and
		/// without one the global axes, and that all nine output variables are optional.
		/// </summary>
		public override string HelpTekst
		{
			get { return "Bepaalt de omhullende rechthoek (bounding box) van geometrie of een snede. Als aangegeven wordt welke snede bekeken moet worden betreft het het lokale assenstelsel (ook bij \"vooraanzicht\" dus XY en geen XZ), als er geen snede opgegeven wordt, wordt het globale assenstelsel aangehouden (bij \"vooraanzicht\" dus XZ).\r\n\r\n" +
					"Er kan aangegeven worden of maten, teksten en speciale punten meetellen en op welke schalen gekeken moet worden.\r\n" +
					"Het resultaat wordt in 9 mogelijke variabelen teruggegeven, namelijk het minimum, het maximum en de lengte van elk van de drie richtingen. Alle variabelen zijn optioneel.";
			}
		}
		#endregion
		#endregion

		#region Properties
		public string Geometrie
		{
			get{return mGeometrie;}
			set{mGeometrie = value;}
		}

		public string SnedeExpressie
		{
			get{return mSnedeExpressie;}
			set{mSnedeExpressie = value;}
		}

		public bool MatenTellenMee
		{
			get{return mMatenTellenMee;}
			set{mMatenTellenMee = value;}
		}

		public bool TekstenTellenMee
		{
			get{return mTekstenTellenMee;}
			set{mTekstenTellenMee = value;}
		}

		public bool PuntenTellenMee
		{
			get{return mPuntenTellenMee;}
			set{mPuntenTellenMee = value;}
		}

		/// <summary>
		/// The setter stores the given instance itself, so later changes made through the caller's
		/// reference show up in this operation too.
		/// </summary>
		public DhGeSchaalSet SchaalSet
		{
			get{return mSchaalSet;}
			set{mSchaalSet = value;}
		}

		public string VarMinX
		{
			get{return mVarMinX;}
			set{mVarMinX = value;}
		}

		public string VarMinY
		{
			get{return mVarMinY;}
			set{mVarMinY = value;}
		}

		public string VarMinZ
		{
			get{return mVarMinZ;}
			set{mVarMinZ = value;}
		}

		public string VarMaxX
		{
			get{return mVarMaxX;}
			set{mVarMaxX = value;}
		}

		public string VarMaxY
		{
			get{return mVarMaxY;}
			set{mVarMaxY = value;}
		}

		public string VarMaxZ
		{
			get{return mVarMaxZ;}
			set{mVarMaxZ = value;}
		}

		public string VarLenX
		{
			get{return mVarLenX;}
			set{mVarLenX = value;}
		}

		public string VarLenY
		{
			get{return mVarLenY;}
			set{mVarLenY = value;}
		}

		public string VarLenZ
		{
			get{return mVarLenZ;}
			set{mVarLenZ = value;}
		}
		#endregion
		#region DhDocumentObject
		#region Equals
		/// <summary>
		/// Vergelijk dit item met de meegegeven object
		/// </summary>
		/// <param name="obj">IDhBasisObject:  het te vergelijken object</param>
		/// <returns>bool:  ja of nee</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// Objects of another type skip the field checks and fall through to base.Equals, so
			// only two objects of this type are compared field by field. The first mismatch
			// returns false.
			if ( obj is DhReOperatieOmhullende)
			{
				DhReOperatieOmhullende omhullende = obj as DhReOperatieOmhullende;
				// The string fields use Equals here and the != operator further down; both compare
				// the string content.
				if ( !omhullende.mGeometrie.Equals( mGeometrie)) return false;
				if ( !omhullende.mSnedeExpressie.Equals( mSnedeExpressie)) return false;
				if ( omhullende.mMatenTellenMee != mMatenTellenMee) return false;
				if ( omhullende.mTekstenTellenMee != mTekstenTellenMee) return false;
				if ( omhullende.mPuntenTellenMee != mPuntenTellenMee) return false;
				// Scale sets are compared through their own Equals method.
				if ( !omhullende.mSchaalSet.Equals( mSchaalSet)) return false;
				if ( omhullende.mVarMinX != mVarMinX) return false;
				if ( omhullende.mVarMinY != mVarMinY) return false;
				if ( omhullende.mVarMinZ != mVarMinZ) return false;
				if ( omhullende.mVarMaxX != mVarMaxX) return false;
				if ( omhullende.mVarMaxY != mVarMaxY) return false;
				if ( omhullende.mVarMaxZ != mVarMaxZ) return false;
				if ( omhullende.mVarLenX != mVarLenX) return false;
				if ( omhullende.mVarLenY != mVarLenY) return false;
				if ( omhullende.mVarLenZ != mVarLenZ) return false;
			}
			return base.Equals( obj);
		}
		#endregion
		#region Copy
		/// <summary>
		/// Maakt een deep-copy van dit object
		/// </summary>
		/// <returns>IDhBasisObject:  de copy</returns>
		public override IDhBasisObject Copy()
		{
			// Relies on the copy constructor, which also runs the base copy constructor for the
			// inherited data.
			return new DhReOperatieOmhullende( this);
		}
		#endregion
		#endregion
		#region DhDocumentContextObject
		#region ContextEquals
		/// <summary>
		/// Vergelijk dit item met de meegegeven object
		/// </summary>
		/// <param name="Obj">IDhBasisObject:  het te vergelijken object</param>
		/// <returns>bool:  ja of nee</returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Same field checks as Equals, but here the base context data is compared only after
			// every local field matches.
			if ( Obj is DhReOperatieOmhullende)
			{
				DhReOperatieOmhullende omhullende = Obj as DhReOperatieOmhullende;
				if ( !omhullende.mGeometrie.Equals( mGeometrie)) return false;
				if ( !omhullende.mSnedeExpressie.Equals( mSnedeExpressie)) return false;
				if ( omhullende.mMatenTellenMee != mMatenTellenMee) return false;
				if ( omhullende.mTekstenTellenMee != mTekstenTellenMee) return false;
				if ( omhullende.mPuntenTellenMee != mPuntenTellenMee) return false;
				if ( !omhullende.mSchaalSet.Equals( mSchaalSet)) return false;
				if ( omhullende.mVarMinX != mVarMinX) return false;
				if ( omhullende.mVarMinY != mVarMinY) return false;
				if ( omhullende.mVarMinZ != mVarMinZ) return false;
				if ( omhullende.mVarMaxX != mVarMaxX) return false;
				if ( omhullende.mVarMaxY != mVarMaxY) return false;
				if ( omhullende.mVarMaxZ != mVarMaxZ) return false;
				if ( omhullende.mVarLenX != mVarLenX) return false;
				if ( omhullende.mVarLenY != mVarLenY) return false;
				if ( omhullende.mVarLenZ != mVarLenZ) return false;
				return base.ContextEquals( Obj);
			}
			// Throws DhException for any other type, unlike Equals, which falls back to the base
			// comparison.
			throw new DhException( "Illegale aanroep van DhReOperatieOmhullende.ContextEqualsTabel");
		}
		#endregion
		#region ContextCopy
		/// <summary>
		/// Maakt een deep-copy van dit object
		/// </summary>
		/// <returns>IDhBasisObject:  de copy</returns>
		public override IDhBasisObject ContextCopy()
		{
			// base.ContextCopy must return a DhReOperatie; otherwise the as-cast yields null and
			// the private constructor throws when it reads ObjectId. The initializer then replaces
			// the defaults with this object's settings and gives the copy a fresh scale set.
			return new DhReOperatieOmhullende( base.ContextCopy() as DhReOperatie)
			                       	{
			                       		mGeometrie = mGeometrie,
			                       		mSnedeExpressie = mSnedeExpressie,
			                       		mMatenTellenMee = mMatenTellenMee,
			                       		mTekstenTellenMee = mTekstenTellenMee,
										mPuntenTellenMee = mPuntenTellenMee,
			                       		mSchaalSet = new DhGeSchaalSet( mSchaalSet),
			                       		mVarMinX = mVarMinX,
			                       		mVarMinY = mVarMinY,
			                       		mVarMinZ = mVarMinZ,
			                       		mVarMaxX = mVarMaxX,
			                       		mVarMaxY = mVarMaxY,
			                       		mVarMaxZ = mVarMaxZ,
			                       		mVarLenX = mVarLenX,
			                       		mVarLenY = mVarLenY,
			                       		mVarLenZ = mVarLenZ
			                       	};
		}
		#endregion

		#region ContextReplace
		/// <summary>
		/// Maakt het object gelijk aan een object van hetzelfde type in een ander context
		/// </summary>
		/// <param name="Obj">IDhBasisObject het object waarmee vergeleken moet worden en waarvan de gegevens gekopieerd moeten worden</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			// Only an object of this type is accepted; the method returns after copying, so the
			// throw at the end is reached only for other types.
			if ( Obj is DhReOperatieOmhullende)
			{
				DhReOperatieOmhullende omhullende = Obj as DhReOperatieOmhullende;
				mGeometrie = omhullende.mGeometrie;
				mSnedeExpressie = omhullende.mSnedeExpressie;
				mMatenTellenMee = omhullende.mMatenTellenMee;
				mTekstenTellenMee = omhullende.mTekstenTellenMee;
				mPuntenTellenMee = omhullende.mPuntenTellenMee;
				// Stores the other object's scale set instance itself, so both objects share it
				// after this call, whereas the copy paths build a new one.
				mSchaalSet = omhullende.mSchaalSet;
				mVarMinX = omhullende.mVarMinX;
				mVarMinY = omhullende.mVarMinY;
				mVarMinZ = omhullende.mVarMinZ;
				mVarMaxX = omhullende.mVarMaxX;
				mVarMaxY = omhullende.mVarMaxY;
				mVarMaxZ = omhullende.mVarMaxZ;
				mVarLenX = omhullende.mVarLenX;
				mVarLenY = omhullende.mVarLenY;
				mVarLenZ = omhullende.mVarLenZ;
				// The base part is replaced after the local fields.
				base.ContextReplace( Obj);
				return;
			}
			throw new DhException( "Illegale aanroep van DhReOperatieOmhullende.ContextReplace");
		}
		#endregion
		#endregion
		#region IDhDocumentStreamObject Members
		#region Write
		/// <summary>
		/// Schrijf object naar een stream.
		/// </summary>
		/// <param name="Bestand">Te schrijven stream</param>
		public override void Write(BinaryWriter Bestand)
		{
			// Version 2 added the points flag, and Read still accepts version 1 records without
			// it. A new field needs a higher version and a matching branch in Read.
			int versie = 2;
			Bestand.Write( versie);
			Bestand.Write( mGeometrie);
			Bestand.Write( mSnedeExpressie);
			Bestand.Write( mMatenTellenMee);
			Bestand.Write( mTekstenTellenMee);
			Bestand.Write( mPuntenTellenMee);
			// The scale set writes itself in the middle of the record, so Read must call
			// mSchaalSet.Read at exactly this position.
			mSchaalSet.Write( Bestand);
			Bestand.Write( mVarMinX);
			Bestand.Write( mVarMinY);
			Bestand.Write( mVarMinZ);
			Bestand.Write( mVarMaxX);
			Bestand.Write( mVarMaxY);
			Bestand.Write( mVarMaxZ);
			Bestand.Write( mVarLenX);
			Bestand.Write( mVarLenY);
			Bestand.Write( mVarLenZ);
			// Base data comes last, after all local fields, in both Write and Read.
			base.Write( Bestand);
		}
		#endregion
		#region Read
		/// <summary>
		/// Lees object van een stream.
		/// </summary>
		/// <param name="Bestand">Te lezen stream</param>
		public override void Read(BinaryReader Bestand)
		{
			// Example: a version 1 record holds the geometry, the slice, two flags, the scale set
			// and nine names. Reading it leaves the points flag false and keeps the stream
			// aligned, because that one boolean is simply not read.
			int versie = Bestand.ReadInt32();
			// Only versions 1 and 2 get past this check, so the versie >= 1 tests below always
			// hold and only mark which fields each version has.
			if ( versie < 1 || versie > 2) throw new DhException( "Illegaal versienummer bij lezen van DhReOperatieOmhullende");
			if ( versie >= 1)
			{
				mGeometrie = Bestand.ReadString();
				mSnedeExpressie = Bestand.ReadString();
				mMatenTellenMee = Bestand.ReadBoolean();
				mTekstenTellenMee = Bestand.ReadBoolean();
			}
			if ( versie >= 2)
				mPuntenTellenMee = Bestand.ReadBoolean();
			else
				mPuntenTellenMee = false;
			if ( versie >= 1)
			{
				// Reads into the existing scale set instance rather than creating a new one, so an
				// instance shared through ContextReplace or the SchaalSet setter changes as well.
				mSchaalSet.Read( Bestand);
				mVarMinX = Bestand.ReadString();
				mVarMinY = Bestand.ReadString();
				mVarMinZ = Bestand.ReadString();
				mVarMaxX = Bestand.ReadString();
				mVarMaxY = Bestand.ReadString();
				mVarMaxZ = Bestand.ReadString();
				mVarLenX = Bestand.ReadString();
				mVarLenY = Bestand.ReadString();
				mVarLenZ = Bestand.ReadString();
				base.Read( Bestand);
			}
		}
		#endregion
		#endregion
		#region IDhBasisXmlObject Implementatie
		#region XmlWrite
		/// <summary>
		/// Schrijf de inhoud van dit object weg in een XML structuur
		/// </summary>
		/// <param name="ParentNode">De bovenliggende node</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			// Root Node
			XmlElement nodeElement = DhXml.XmlCreateElement( ParentNode, mKlasseNaam);
			// Version 2 marks that the Punten attribute is present; XmlRead accepts older nodes
			// without it.
			DhXml.XmlWriteVersion( nodeElement, 2);
			// The base class is written first so that its node is the first child, which XmlRead
			// reads back from ChildNodes[0].
			base.XmlWrite( nodeElement);
			// Andere tags
			DhXml.XmlWriteAttribute( nodeElement, "Geometrie", mGeometrie);
			DhXml.XmlWriteAttribute( nodeElement, "SnedeExpressie", mSnedeExpressie);
			DhXml.XmlWriteAttribute( nodeElement, "Maten", mMatenTellenMee);
			DhXml.XmlWriteAttribute( nodeElement, "Teksten", mTekstenTellenMee);
			DhXml.XmlWriteAttribute( nodeElement, "Punten", mPuntenTellenMee);
			// The scale set gets its own child element after the base node, and XmlRead looks it
			// up at index 1 under the name SchaalSet. The other settings are attributes, so their
			// order does not matter.
			XmlElement schaalSetNode = DhXml.XmlCreateElement( nodeElement, "SchaalSet");
			mSchaalSet.XmlWrite( schaalSetNode);
			DhXml.XmlWriteAttribute( nodeElement, "VarMinX", mVarMinX);
			DhXml.XmlWriteAttribute( nodeElement, "VarMinY", mVarMinY);
			DhXml.XmlWriteAttribute( nodeElement, "VarMinZ", mVarMinZ);
			DhXml.XmlWriteAttribute( nodeElement, "VarMaxX", mVarMaxX);
			DhXml.XmlWriteAttribute( nodeElement, "VarMaxY", mVarMaxY);
			DhXml.XmlWriteAttribute( nodeElement, "VarMaxZ", mVarMaxZ);
			DhXml.XmlWriteAttribute( nodeElement, "VarLenX", mVarLenX);
			DhXml.XmlWriteAttribute( nodeElement, "VarLenY", mVarLenY);
			DhXml.XmlWriteAttribute( nodeElement, "VarLenZ", mVarLenZ);
		}
		#endregion
		#region XmlRead
		/// <summary>
		/// Lees de inhoud van dit object uit een XML structuur
		/// </summary>
		/// <param name="Node">De node van dit object</param>
		public override void XmlRead(XmlNode Node)
		{
			// Root Node
			XmlElement nodeElement = DhXml.XmlGetElement( Node);
			// Gives the version stored on the node; 2 is the highest version this class writes.
			int versie = DhXml.XmlReadVersion( nodeElement, 2, mKlasseNaam);
			// Andere tags
			if ( versie >= 1)
			{
				// The base data is expected as the first child node, where XmlWrite placed it.
				base.XmlRead( nodeElement.ChildNodes[0]);
				mGeometrie = DhXml.XmlReadString( nodeElement, "Geometrie", mKlasseNaam);
				mSnedeExpressie = DhXml.XmlReadString( nodeElement, "SnedeExpressie", mKlasseNaam);
				mMatenTellenMee = DhXml.XmlReadBool( nodeElement, "Maten", mKlasseNaam);
				mTekstenTellenMee = DhXml.XmlReadBool( nodeElement, "Teksten", mKlasseNaam);
			}
			// Version 1 nodes have no Punten attribute, so the points flag falls back to false.
			if ( versie >= 2)
				mPuntenTellenMee = DhXml.XmlReadBool( nodeElement, "Punten", mKlasseNaam);
			else
				mPuntenTellenMee = false;
			if ( versie >= 1)
			{
				XmlElement schaalSetNode = DhXml.XmlGetElement( nodeElement, 1, "SchaalSet", mKlasseNaam);
				// The scale set's own data is the first child of the SchaalSet element, because
				// XmlWrite passed that element as the parent to mSchaalSet.XmlWrite.
				mSchaalSet.XmlRead( schaalSetNode.ChildNodes[0]);
				mVarMinX = DhXml.XmlReadString( nodeElement, "VarMinX", mKlasseNaam);
				mVarMinY = DhXml.XmlReadString( nodeElement, "VarMinY", mKlasseNaam);
				mVarMinZ = DhXml.XmlReadString( nodeElement, "VarMinZ", mKlasseNaam);
				mVarMaxX = DhXml.XmlReadString( nodeElement, "VarMaxX", mKlasseNaam);
				mVarMaxY = DhXml.XmlReadString( nodeElement, "VarMaxY", mKlasseNaam);
				mVarMaxZ = DhXml.XmlReadString( nodeElement, "VarMaxZ", mKlasseNaam);
				mVarLenX = DhXml.XmlReadString( nodeElement, "VarLenX", mKlasseNaam);
				mVarLenY = DhXml.XmlReadString( nodeElement, "VarLenY", mKlasseNaam);
				mVarLenZ = DhXml.XmlReadString( nodeElement, "VarLenZ", mKlasseNaam);
			}
		}
		#endregion
		#endregion

		#region IDhDocumentDebugObject Implementatie
		/// <summary>
		/// Stuur de inhoud van dit object naar het console
		/// </summary>
		public override void Dump()
		{
			// Writes each setting to the console, then the base data; the scale set prints through
			// its own Dump.
			Console.Write( "Object: ");
			Console.WriteLine( "DhReOperatieOmhullende");
			Console.Write( "Geometrie: ");
			Console.WriteLine( mGeometrie);
			Console.Write( "Snede Expressie: ");
			Console.WriteLine( mSnedeExpressie);
			Console.Write( "Maten tellen mee: ");
			Console.WriteLine( mMatenTellenMee);
			Console.Write( "Teksten tellen mee: ");
			Console.WriteLine( mTekstenTellenMee);
			Console.Write("Punten tellen mee: ");
			Console.WriteLine(mPuntenTellenMee);
			Console.Write( "Schaalset: ");
			mSchaalSet.Dump();
			Console.Write( "Min: ");
			Console.Write( mVarMinX + " ");
			Console.Write( mVarMinY + " ");
			Console.WriteLine( mVarMinZ);
			Console.Write( "Max: ");
			Console.Write( mVarMaxX + " ");
			Console.Write( mVarMaxY + " ");
			Console.WriteLine( mVarMaxZ);
			Console.Write( "Lengte: ");
			Console.Write( mVarLenX + " ");
			Console.Write( mVarLenY + " ");
			Console.WriteLine( mVarLenZ);
			base.Dump();
		}
		#endregion

		#region IDhBasisTextObject Implementatie
		/// <summary>
		/// Schrijf het object met de bijhorende subobjecten naar een tekst bestand
		/// </summary>
		/// <param name="Schrijver">StreamWriter het tekst bestand</param>
		/// <param name="Nivo">Int32 het nivo van inspringen</param>
		public override void Write( TextWriter Schrijver, int Nivo)
		{
			// Produces the text form that the text constructor and ReadText read back: a heading
			// with the geometry and an optional slice, a line with the counted element kinds and
			// the scale set, then one line each for the minimum, maximum and length names.
			WriteBegin( Schrijver);
			Schrijver.WriteTabs( Nivo, false);
			Schrijver.Write( "Omhullende rechthoek bepalen van " + mGeometrie);
			// The slice part is written only for a non-empty expression, so a heading without it
			// means the whole geometry is measured.
			if ( mSnedeExpressie != "")
				Schrijver.Write( " snede " + mSnedeExpressie);
			WriteEnd( Schrijver);
			// The flag line always names the normal elements first and then each enabled kind.
			// ReadText detects the kinds by searching this line for the words maten, teksten and
			// punten.
			Schrijver.WriteTabs( Nivo + 1, true);
			Schrijver.Write( "normale elementen  ");
			if ( mMatenTellenMee) Schrijver.Write( ", maten ");
			if ( mTekstenTellenMee) Schrijver.Write( ", teksten ");
			if (mPuntenTellenMee) Schrijver.Write(", punten ");
			Schrijver.Write( "tellen mee; Schaalset: ");
			// ReadText takes the scale set from the last 15 characters of this line, so the scale
			// set text must end the line.
			Schrijver.Write( mSchaalSet.BoomViewerInfo);
			Schrijver.WriteLine();
			Schrijver.WriteTabs( Nivo + 1, true);
			// Each coordinate line starts with a label that ReadText matches with StartsWith; an
			// unset name is written as empty text.
			Schrijver.Write( "Minimum: X: ");
			Schrijver.Write( mVarMinX);
			Schrijver.Write( " Y: ");
			Schrijver.Write( mVarMinY);
			Schrijver.Write( " Z: ");
			Schrijver.Write( mVarMinZ);
			Schrijver.WriteLine();
			Schrijver.WriteTabs( Nivo + 1, true);
			Schrijver.Write( "Maximum: X: ");
			Schrijver.Write( mVarMaxX);
			Schrijver.Write( " Y: ");
			Schrijver.Write( mVarMaxY);
			Schrijver.Write( " Z: ");
			Schrijver.Write( mVarMaxZ);
			Schrijver.WriteLine();
			Schrijver.WriteTabs( Nivo + 1, true);
			Schrijver.Write( "Lengte: X: ");
			Schrijver.Write( mVarLenX);
			Schrijver.Write( " Y: ");
			Schrijver.Write( mVarLenY);
			Schrijver.Write( " Z: ");
			Schrijver.Write( mVarLenZ);
			Schrijver.WriteLine();
		}

		/// <summary>
		/// Lees een regel van het object uit het meegegeven bestand en geef het resultaat van het lezen terug
		/// </summary>
		/// <param name="Lezer">Het te lezen bestand</param>
		public override DhResultaat ReadText(DhReTekstOperatieLezer Lezer)
		{
			// Handles one text line per call, chosen by the first element from SplitsRegel.
			// Coordinate lines are recognized by their label, any other one-element line is taken
			// as the flag and scale set line, and anything else is an error. Problems come back in
			// the DhResultaat rather than as an exception.
			DhResultaat _res = new DhResultaat();
			List<String> regel = new List<String>();
			Lezer.SplitsRegel( regel);
			if ( regel[0].StartsWith( "Minimum: "))
			{
				List<String> coordinaten = new List<string>();
				// LeesXYZ fills coordinaten with the X, Y and Z names. The fields change only when
				// it reports success, so a bad line leaves the earlier names in place.
				_res = Lezer.LeesXYZ( regel, "Minimum", "Omhullende operatie", coordinaten);
				if ( _res.Resultaat)
				{
					mVarMinX = coordinaten[0];
					mVarMinY = coordinaten[1];
					mVarMinZ = coordinaten[2];
				}
			}
			else if ( regel[0].StartsWith( "Maximum: "))
			{
				List<String> coordinaten = new List<string>();
				_res = Lezer.LeesXYZ( regel, "Maximum", "Omhullende operatie", coordinaten);
				if ( _res.Resultaat)
				{
					mVarMaxX = coordinaten[0];
					mVarMaxY = coordinaten[1];
					mVarMaxZ = coordinaten[2];
				}
			}
			else if ( regel[0].StartsWith( "Lengte: "))
			{
				List<String> coordinaten = new List<string>();
				_res = Lezer.LeesXYZ( regel, "Lengte", "Omhullende operatie", coordinaten);
				if ( _res.Resultaat)
				{
					mVarLenX = coordinaten[0];
					mVarLenY = coordinaten[1];
					mVarLenZ = coordinaten[2];
				}
			}
			else if ( regel.Count == 1)
			{
				// Each flag is set from whether its word occurs anywhere in the line, so a missing
				// word switches that flag off rather than leaving it unchanged.
				int idx = regel[0].IndexOf( "maten");
				mMatenTellenMee = (idx >= 0);
				idx = regel[0].IndexOf( "teksten");
				mTekstenTellenMee = (idx >= 0);
				idx = regel[0].IndexOf("punten");
				mPuntenTellenMee = (idx >= 0);
				// The scale set is taken from the last 15 characters of the line; a line shorter
				// than 15 characters makes Substring throw instead of returning an error result.
				String schaalSetString = regel[0].Substring( regel[0].Length - 15);
				// LeesSchaalSet returns null when the length differs from DhGeSchaalSet.MaxAantal,
				// so this line only succeeds when MaxAantal is 15.
				DhGeSchaalSet newSchaalSet = LeesSchaalSet( schaalSetString);
				// On failure the old scale set is kept, but the three flags have already been
				// updated from this line.
				if ( newSchaalSet == null)
				{
					_res.Resultaat = false;
					_res.Melding = "Illegale schaalset in Omhullende operatie";
					return _res;
				}
				mSchaalSet = newSchaalSet;
			}
			else
			{
				_res.Resultaat = false;
				_res.Melding = "Illegale schaalset regel in Omhullende operatie";
				return _res;
			}
			return _res;
		}

		/// <summary>
		/// Geef de tekstuele inhoud van het object terug
		/// </summary>
		/// <returns>De tekstuele weergave van het object</returns>
		public override String ToString()
		{
			// Also serves as the message of the search results that ZoekenVervangen adds.
			return "Omhullende rechthoek bepalen van " + mGeometrie;
		}
		#endregion

		#region Public Methoden
		/// <summary>
		/// Voer de operatie uit
		/// </summary>
		/// <param name="RuntimeData">De runtime data</param>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			// Every return path pops this entry again with the current result, which keeps the
			// trace stack balanced; any new early return must do the same.
			DhStackTrace.Push( DhStackTrace.LogFilter.Recepten, Naam, Geometrie);

			// The geometry variable must exist and hold a geometry value; otherwise the operation
			// returns false with a message in RuntimeData.Resultaat.
			if ( RuntimeData.Variabelen[mGeometrie] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGeometrie + " variabele bestaat niet bij Omhullende rechthoek operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat);
				return false;
			}
			Object itemObject = RuntimeData.Variabelen.GeefWaarde( mGeometrie);
			if ( !DhReVariabele.IsGeometrieWaarde( itemObject))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Omhullende rechthoek operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat);
				return false;
			}
			DhReEval eval = new DhReEval();
			// With a slice expression the geometry must be a collection, and the evaluated outcome
			// picks one item from it, either by index or by name.
			if ( mSnedeExpressie != "")
			{
				eval.Expressie = mSnedeExpressie;
				eval.Variabelen = RuntimeData.Variabelen;
				if ( !eval.VoerUit())
				{
					// An evaluation error keeps the evaluator's own result and adds this
					// operation's context to its message.
					RuntimeData.Resultaat = eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij expressie in Omhullende rechthoek operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat);
					return false;
				}
				// This check comes after the evaluation, so an error in the expression is reported
				// before a wrong geometry type.
				if ( !DhReVerzameling.IsVerzameling( itemObject))
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Omhullende rechthoek operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat);
					return false;
				}
				// Wraps the collection value so it can be indexed by number or by name.
				DhReVerzameling _geometrie = new DhReVerzameling( itemObject);
				Object obj = null;
				bool intConversie;
				// The integer conversion is tried first, so the name lookup is reached only when
				// ObjectToInt reports failure and the outcome is a string. Example: an outcome of
				// 2 selects _geometrie[2], while a string that cannot be converted selects the
				// item with that name.
				int itemIdx = DhWaarde.ObjectToInt( eval.Uitkomst, out intConversie);
				if ( intConversie)
				{
					obj = _geometrie[itemIdx];
				}
				else if ( eval.Uitkomst is String)
				{
					String itemNaam = eval.Uitkomst as String;
					obj = _geometrie[itemNaam];
				}
				else
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Illegaal waardetype bij snede expressie in Geometrie materialiseren operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat);
					return false;
				}
				// From here on, the selected item takes the place of the whole collection as the
				// object to measure.
				itemObject = obj;
			}
			// A single element is placed in an element-less copy of its parent collection, and
			// that copy gets the same parent. The element is then measured through the
			// DhGeElementen branch below, with that parent in place.
			if ( itemObject is DhGeElement)
			{
				DhGeElementen elementen = (itemObject as DhGeModelPlaatsing).Parent as DhGeElementen;
				DhGeElementen newElementen = elementen.CopyElementloos() as DhGeElementen;
				newElementen.Parent = elementen.Parent;
				newElementen.Add( itemObject as DhGeElement);
				itemObject = newElementen;
			}
			// The box starts empty. An item that is none of the three measurable types leaves it
			// empty, in which case no variable is written and the operation still returns true.
			DhGeBoundingBox bounds = new DhGeBoundingBox();
			if ( itemObject is DhGeElementen)
			{
				bounds = (itemObject as DhGeElementen).GeefBoundingBox(mMatenTellenMee, mTekstenTellenMee, mPuntenTellenMee, mSchaalSet);
			}
			else if ( itemObject is DhGeGeometrie)
			{
				bounds = (itemObject as DhGeGeometrie).GeefBoundingBox(mMatenTellenMee, mTekstenTellenMee, mPuntenTellenMee, mSchaalSet);
			}
			else if ( itemObject is DhAlfaGeometrieContainer)
			{
				bounds = (itemObject as DhAlfaGeometrieContainer).GeefBoundingBox(mMatenTellenMee, mTekstenTellenMee, mPuntenTellenMee, mSchaalSet);
			}
			// An empty box writes no output variables at all, so they keep their previous values.
			if ( !bounds.Empty)
			{
				// Each output is optional, and an empty name skips it. A named variable must exist
				// and have double or string type before the box value is assigned. Outputs are
				// written in the order minima, maxima, lengths, so a failure on a later one leaves
				// the earlier ones already changed.
				if ( mVarMinX != "")
				{
					if ( RuntimeData.Variabelen[mVarMinX] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarMinX + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varXMin = RuntimeData.Variabelen[mVarMinX];
					if ( varXMin.WaardeType != eItemWaardeType.DhDouble && varXMin.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varXMin.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					// Example: for a box running from X 2 to 10, this stores 2, and the max X
					// branch below stores 10.
					varXMin.Waarde = bounds.XMin;
				}
				if ( mVarMinY != "")
				{
					if ( RuntimeData.Variabelen[mVarMinY] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarMinY + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varYMin = RuntimeData.Variabelen[mVarMinY];
					if ( varYMin.WaardeType != eItemWaardeType.DhDouble && varYMin.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varYMin.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varYMin.Waarde = bounds.YMin;
				}
				if ( mVarMinZ != "")
				{
					if ( RuntimeData.Variabelen[mVarMinZ] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarMinZ + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varZMin = RuntimeData.Variabelen[mVarMinZ];
					if ( varZMin.WaardeType != eItemWaardeType.DhDouble && varZMin.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varZMin.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varZMin.Waarde = bounds.ZMin;
				}
				if ( mVarMaxX != "")
				{
					if ( RuntimeData.Variabelen[mVarMaxX] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarMaxX + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varXMax = RuntimeData.Variabelen[mVarMaxX];
					if ( varXMax.WaardeType != eItemWaardeType.DhDouble && varXMax.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varXMax.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varXMax.Waarde = bounds.XMax;
				}
				if ( mVarMaxY != "")
				{
					if ( RuntimeData.Variabelen[mVarMaxY] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarMaxY + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varYMax = RuntimeData.Variabelen[mVarMaxY];
					if ( varYMax.WaardeType != eItemWaardeType.DhDouble && varYMax.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varYMax.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varYMax.Waarde = bounds.YMax;
				}
				if ( mVarMaxZ != "")
				{
					if ( RuntimeData.Variabelen[mVarMaxZ] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarMaxZ + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varZMax = RuntimeData.Variabelen[mVarMaxZ];
					if ( varZMax.WaardeType != eItemWaardeType.DhDouble && varZMax.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varZMax.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varZMax.Waarde = bounds.ZMax;
				}
				if ( mVarLenX != "")
				{
					if ( RuntimeData.Variabelen[mVarLenX] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarLenX + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varLenX = RuntimeData.Variabelen[mVarLenX];
					if ( varLenX.WaardeType != eItemWaardeType.DhDouble && varLenX.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varLenX.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					// The X length comes from the box's Lengte; Y below uses Hoogte and Z uses
					// Diepte.
					varLenX.Waarde = bounds.Lengte;
				}
				if ( mVarLenY != "")
				{
					if ( RuntimeData.Variabelen[mVarLenY] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarLenY + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varLenY = RuntimeData.Variabelen[mVarLenY];
					if ( varLenY.WaardeType != eItemWaardeType.DhDouble && varLenY.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varLenY.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varLenY.Waarde = bounds.Hoogte;
				}
				if ( mVarLenZ != "")
				{
					if ( RuntimeData.Variabelen[mVarLenZ] == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mVarLenZ + " variabele bestaat niet bij omhullende rechthoek operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					DhReVariabele varLenZ = RuntimeData.Variabelen[mVarLenZ];
					if ( varLenZ.WaardeType != eItemWaardeType.DhDouble && varLenZ.WaardeType != eItemWaardeType.DhString)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Variabele " + varLenZ.Naam + " krijgt een niet-compatibele waarde";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat);
						return false;
					}
					varLenZ.Waarde = bounds.Diepte;
				}
			}
			// Pops with whatever result RuntimeData already holds, because a successful run does
			// not set a new one.
			DhStackTrace.Pop( RuntimeData.Resultaat);
			return true;
		}

		/// <summary>
		/// Controleer de variabelen
		/// </summary>
		/// <param name="Resultaten">De verzameling resultaten</param>
		/// <param name="Variabelen">De verzameling variabelen</param>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			// Collects every problem as a separate result instead of stopping at the first. One
			// call can therefore report a missing geometry, a bad slice expression and several
			// missing output variables together.
			if ( !Variabelen.Controleer( mGeometrie))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mGeometrie + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mSnedeExpressie != "")
			{
				DhReEval eval = new DhReEval();
				eval.Expressie = mSnedeExpressie;
				eval.Variabelen = Variabelen;
				// Only the expression's variables are checked here; the type of its outcome and
				// the item it selects are checked at run time in VoerUit.
				if ( !eval.Controleer())
				{
					DhResultaat resultaat = eval.Resultaat;
					resultaat.Melding = resultaat.Melding + " in Omhullende rechthoek operatie";
					resultaat.Object = this;
					Resultaten.Add( resultaat);
				}
			}
			// Empty output names are skipped, matching VoerUit, where every output is optional.
			if ( mVarMinX != "" && !Variabelen.Controleer( mVarMinX))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarMinX + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarMinY != "" && !Variabelen.Controleer( mVarMinY))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarMinY + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarMinZ != "" && !Variabelen.Controleer( mVarMinZ))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarMinZ + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarMaxX != "" && !Variabelen.Controleer( mVarMaxX))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarMaxX + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarMaxY != "" && !Variabelen.Controleer( mVarMaxY))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarMaxY + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarMaxZ != "" && !Variabelen.Controleer( mVarMaxZ))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarMaxZ + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarLenX != "" && !Variabelen.Controleer( mVarLenX))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarLenX + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarLenY != "" && !Variabelen.Controleer( mVarLenY))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarLenY + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
			if ( mVarLenZ != "" && !Variabelen.Controleer( mVarLenZ))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = "Variabele " + mVarLenZ + " van Omhullende rechthoek operatie bestaat niet";
				resultaat.Object = this;
				Resultaten.Add( resultaat);
			}
		}

		/// <summary>
		/// Zoek vervang een tekst of een variabele in een operatie
		/// </summary>
		/// <param name="ZoekenVervangenInfo">De te zoeken of te vervangen object</param>
		/// <param name="Resultaten">De resultaten terugserver in deze lijst</param>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			// Searching stops at the first matching name and looks into the slice expression only
			// when no name matched. At most one result is added for this operation.
			if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				String zoekTekst = ZoekenVervangenInfo.ZoekObject as String;
				DhReEval eval = new DhReEval();
				bool gevonden = DhBasisVariabelen.Compare( zoekTekst, mGeometrie) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarMinX) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarMinY) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarMinZ) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarMaxX) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarMaxY) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarMaxZ) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarLenX) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarLenY) == 0;
				if ( !gevonden) gevonden = DhBasisVariabelen.Compare( zoekTekst, mVarLenZ) == 0;
				if ( !gevonden)
				{
					// Checked last, because one match among the variable names is already enough
					// to report this operation.
					eval.Expressie = mSnedeExpressie;
					gevonden = eval.ZoekVariabele( zoekTekst);
				}
				if ( gevonden)
				{
					DhResultaat resultaat = new DhResultaat();
					resultaat.Object = this;
					resultaat.Melding = ToString();
					Resultaten.Add( resultaat);
				}
			}
			else if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				String zoekTekst = ZoekenVervangenInfo.ZoekObject as String;
				String vervangTekst = ZoekenVervangenInfo.VervangObject as String;
				// Unlike searching, replacing checks every name and the slice expression, so all
				// occurrences change in one pass. Still only one result is added.
				bool gevonden = false;
				if ( DhBasisVariabelen.Compare( zoekTekst, mGeometrie) == 0)
				{
					mGeometrie = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarMinX) == 0)
				{
					mVarMinX = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarMinY) == 0)
				{
					mVarMinY = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarMinZ) == 0)
				{
					mVarMinZ = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarMaxX) == 0)
				{
					mVarMaxX = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarMaxY) == 0)
				{
					mVarMaxY = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarMaxZ) == 0)
				{
					mVarMaxZ = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarLenX) == 0)
				{
					mVarLenX = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarLenY) == 0)
				{
					mVarLenY = vervangTekst;
					gevonden = true;
				}
				if ( DhBasisVariabelen.Compare( zoekTekst, mVarLenZ) == 0)
				{
					mVarLenZ = vervangTekst;
					gevonden = true;
				}
				DhReEval eval = new DhReEval();
				eval.Expressie = mSnedeExpressie;
				// The rewritten expression is stored back only when VervangVariabele reports a
				// change.
				if ( eval.VervangVariabele( zoekTekst, vervangTekst))
				{
					mSnedeExpressie = eval.Expressie;
					gevonden = true;
				}
				if ( gevonden)
				{
					DhResultaat resultaat = new DhResultaat();
					resultaat.Object = this;
					resultaat.Melding = ToString();
					Resultaten.Add( resultaat);
				}
			}
			// The base class handles its own data for every action, including actions this method
			// does not handle itself.
			base.ZoekenVervangen( ZoekenVervangenInfo, Resultaten);
		}
		#endregion

		#region Interne methoden
		/// <summary>
		/// Turns a string into a scale set with one character per scale, where only '1' switches a
		/// scale on. Example: with 15 scales, "110000000000000" enables scales 0 and 1. A string of
		/// any other length gives null.
		/// </summary>
		private DhGeSchaalSet LeesSchaalSet( String SchaalSetString)
		{
			if ( SchaalSetString.Length != DhGeSchaalSet.MaxAantal)
				return null;
			// Uses the parameterless constructor, unlike the defaults elsewhere that pass true;
			// the loop then sets every position explicitly.
			DhGeSchaalSet _schaalSet = new DhGeSchaalSet();
			for ( int schaal = 0; schaal < DhGeSchaalSet.MaxAantal; schaal++)
			{
				_schaalSet[schaal] = ( SchaalSetString[schaal] == '1');
			}
			return _schaalSet;
		}
		#endregion

		/// <summary>
		/// Name of the variable that holds the geometry to measure.
		/// </summary>
		private String mGeometrie;
		/// <summary>
		/// Expression that selects one item from the geometry collection by index or name; when
		/// empty, the whole geometry is measured.
		/// </summary>
		private String mSnedeExpressie;
		/// <summary>
		/// Whether dimensions count in the box; this flag and the next two are passed together to
		/// GeefBoundingBox.
		/// </summary>
		private bool mMatenTellenMee;
		private bool mTekstenTellenMee;
		private bool mPuntenTellenMee;
		/// <summary>
		/// Scales taken into account when measuring. This object owns it, except after
		/// ContextReplace or the setter, which store another instance.
		/// </summary>
		private DhGeSchaalSet mSchaalSet;
		/// <summary>
		/// Names of the variables that receive the box minima; an empty name means that value is
		/// not written.
		/// </summary>
		private String mVarMinX;
		private String mVarMinY;
		private String mVarMinZ;
		/// <summary>
		/// Names of the variables that receive the box maxima; an empty name means that value is
		/// not written.
		/// </summary>
		private String mVarMaxX;
		private String mVarMaxY;
		private String mVarMaxZ;
		/// <summary>
		/// Names of the variables that receive the lengths, filled from Lengte, Hoogte and Diepte;
		/// an empty name means that value is not written.
		/// </summary>
		private String mVarLenX;
		private String mVarLenY;
		private String mVarLenZ;
		/// <summary>
		/// Element name for the XML node, also passed to the XML readers as the class name.
		/// </summary>
		private const String mKlasseNaam = "FenteNia.DhReOperatieOmhullende";
	}
}
