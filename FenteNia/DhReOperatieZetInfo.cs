using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using LorsaLin;
using DhAlfaGeometrie;

namespace FenteNia
{
	//--------------------------- InfoOperatie
	/// \brief DhReOperatieZetInfo, een bewerking die info type waarde zet
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieZetInfo : DhReOperatie
	{
		/// <summary>
		/// Used as the XML element name and in read errors, so renaming it makes saved XML
		/// unreadable.
		/// </summary>
		private const string mKlasseNaam  = "FenteNia.DhReOperatieZetInfo";

		/// <summary>
		/// mInfoVar is a plain variable name; mInfoType is an expression that must evaluate to a
		/// string naming the kind of info.
		/// </summary>
		private string mInfoVar, mInfoType;
		private string mWaardeExpressie;

		/// \brief Maakt een DhReOperatieZetInfo object aan
		public DhReOperatieZetInfo( ) : base()
		{
			mWaardeExpressie		= String.Empty;
			mInfoVar				= String.Empty;
			mInfoType				= String.Empty;
		}

		/// \brief Maakt een DhReOperatieZetInfo object aan
		/// \param ObjectId Uniek GUID nummer
		public DhReOperatieZetInfo( Guid ObjectId ) : base( ObjectId )
		{
			mWaardeExpressie		= String.Empty;
			mInfoVar				= String.Empty;
			mInfoType				= String.Empty;
		}

		/// \brief Maakt een DhReOperatieZetInfo object aan
		/// \param Object Het te kopieren DhReOperatieZetInfo object
		public DhReOperatieZetInfo( DhReOperatieZetInfo Object ) : base( ( DhReOperatie ) Object )
		{
			mWaardeExpressie		= Object.mWaardeExpressie;
			mInfoVar				= Object.mInfoVar;			
			mInfoType				= Object.mInfoType;						
		}

		/// \brief Maakt een DhReOperatieZetInfo object aan
		/// \param Operatie Basis waarden waarop het nieuwe object gebaseerd is
		private DhReOperatieZetInfo( DhReOperatie Operatie )
		{
			ObjectId				= Operatie.ObjectId;
			// Copies the base operation fields onto this object; the subclass fields start empty
			// and are filled by ContextCopy.
			base.ContextReplace( Operatie );
			mWaardeExpressie		= String.Empty;
			mInfoVar				= String.Empty;
			mInfoType				= String.Empty;
		}

		/// \brief Maakt een DhReOperatieZetInfo object aan
		/// \param Lezer Lezer waarvan de inhoud gebruikt wordt voor het initialiseren
		/// \param VoorWordt True als voor het wordt getest
		/// \param VoorCommentaar Commentaar dat voor de opdrachttekst staat
		public DhReOperatieZetInfo( DhReTekstOperatieLezer Lezer, List<string> VoorWordt, List<string> VoorCommentaar )
		{
			// The text before the keyword becomes the value expression; the rest is split on " van
			// " into info type (left) and variable (right).
			mWaardeExpressie		= Lezer.MaakVolledigeString( VoorCommentaar );		

			int Pos					= Lezer.ZoekKeyword( VoorWordt, " van " );
			List<string> VoorType	= new List<string>();
			List<string> VoorInfo	= new List<string>();
			Lezer.SplitsOpKeyword( VoorWordt, Pos, " van ", VoorType, VoorInfo );

			mInfoType				= Lezer.MaakVolledigeString( VoorType );
			mInfoVar				= Lezer.MaakVolledigeString( VoorInfo );			
		}

		// Eigenschappen
		public override string Naam
		{
			get
			{
				return "Zet info";
			}
			set
			{
				throw new DhException( "Operatie naam kun je niet veranderen" );
			}
		}

		public override string HelpTekst
		{
			get
			{
				return "Zet info in een variabele";
			}
		}
		
		public string WaardeExpressie
		{
			get
			{
				return mWaardeExpressie;
			}
			set
			{
				mWaardeExpressie = value;
			}
		}
		
		public string InfoVar
		{
			get
			{
				return mInfoVar;
			}
			set
			{
				mInfoVar = value;
			}
		}

		public string InfoType
		{
			get
			{
				return mInfoType;
			}
			set
			{
				mInfoType = value;
			}
		}
		
		// Equality operator, controleer gelijkheid van twee operatie waarde zet info objecten
		public override bool Equals( IDhBasisObject obj )
		{
			if( obj is DhReOperatieZetInfo )// is object een DhReOperatieZetInfo object?
			{
				DhReOperatieZetInfo Object = obj as DhReOperatieZetInfo;// object naar DhReOperatieZetInfo object casten
				if( Object.mWaardeExpressie != mWaardeExpressie )
					return false;
				if( Object.mInfoVar != mInfoVar )
					return false;
				if( Object.mInfoType != mInfoType )
					return false;
			}
			// doe test bij base object
			return base.Equals( obj );
		}

		// Copieer dit DhReOperatieZetInfo object en geef referentie terug naar dit nieuwe object
		public override IDhBasisObject Copy()
		{
			return new DhReOperatieZetInfo( this );
		}

		// Compare object attributten, inclusief ContextCopy, ContextCopy wordt via de callstack aangeroepen voor alle parent objecten
		public override bool ContextEquals( IDhBasisObject Obj )
		{
			// kijk eerst of we van het objecttype zijn
			if( Obj is DhReOperatieZetInfo )
			{
				// kopie vriendelijke casting naar DhReOperatieZetInfo object
				DhReOperatieZetInfo Object = Obj as DhReOperatieZetInfo;
				if( Object.mWaardeExpressie != mWaardeExpressie )
					return false;
				if( Object.mInfoVar != mInfoVar )
					return false;
				if( Object.mInfoType != mInfoType )
					return false;

				// nu nog een check op onze parent classes
				return base.ContextEquals( Obj );
			}

			// Context calls may only pair objects of the same operation type; a mismatch is
			// treated as a program error.
			throw new DhException( "Illegale aanroep van DhReOperatieZetInfo.ContextEqualsTabel" );
		}

		// Copieer attributten van dit object, copieer ook parent attributen
		public override IDhBasisObject ContextCopy()
		{
			// Object op basis van base object maken
			DhReOperatieZetInfo OperatieZetInfo = new DhReOperatieZetInfo( base.ContextCopy() as DhReOperatie );
			OperatieZetInfo.mWaardeExpressie = mWaardeExpressie;
			OperatieZetInfo.mInfoVar = mInfoVar;
			OperatieZetInfo.mInfoType = mInfoType;

			return OperatieZetInfo;
		}

		// Vervang attributten van dit object door die van het object doorgegeven in argument, vervang ook attributen van parent objecten
		public override void ContextReplace( IDhBasisObject Obj )
		{
			// kijk eerst of we van het objecttype zijn
			if( Obj is DhReOperatieZetInfo )
			{
				// kopie vriendelijke casting naar DhReOperatieZetInfo object
				DhReOperatieZetInfo OperatieZetInfo = Obj as DhReOperatieZetInfo;
				mWaardeExpressie = OperatieZetInfo.mWaardeExpressie;
				mInfoVar = OperatieZetInfo.mInfoVar;
				mInfoType = OperatieZetInfo.mInfoType;
				// nu nog een vervang bij onze parent classes
				base.ContextReplace( Obj );
				return;
			}
			throw new DhException( "Illegale aanroep van DhReOperatieZetInfo.ContextReplace" );
		}

		/// \brief Schrijf inhoud van object naar een bestand
		/// \param Bestand Het bestand waarnaar geschreven wordt
		/// \date 28-11-07 Gewijzigd: WaardeExpressie
		public override void Write( BinaryWriter Bestand )
		{
			// Raise this together with the check in Read whenever the field layout changes; files
			// written with version 2 must stay readable.
			const int Versie = 2;
			Bestand.Write( Versie );

			Bestand.Write( mWaardeExpressie );
			Bestand.Write( mInfoVar );

			Bestand.Write( mInfoType );

			base.Write( Bestand );// schrijf rest ohec
		}

		/// \brief Lees inhoud van object uit bestand
		/// \param Bestand Het bestand waaruit gelezen wordt
		/// \note 23-06-06 Toegevoegd bij versie 1
		/// \note 28-11-07 Gewijzigd: WaardeExpressie
		/// \note 28-11-07 Gewijzigd: InfoType gew
		public override void Read( BinaryReader Bestand )
		{
			// Version 1 stored the info type as a literal string; version 2 stores it as an
			// expression.
			int Versie = Bestand.ReadInt32();
			if( Versie < 1 || Versie > 2 )
				throw new DhException( "Illegaal versienummer bij lezen van DhReOperatieZetInfo" );
			if( Versie >= 1 )
			{
				mWaardeExpressie = Bestand.ReadString();
				mInfoVar = Bestand.ReadString();
			}
			// For version 1 the old literal is wrapped in quotes so it evaluates as a string
			// constant, e.g. Kleur becomes "Kleur".
			if( Versie >= 2 )
				mInfoType = Bestand.ReadString();
			else
				mInfoType = "\"" + Bestand.ReadString() + "\"";
			// Always true after the version check; the base fields come last in the stream,
			// matching Write.
			if( Versie >= 1 )
				base.Read( Bestand );// lees rest ohec
		}
		
		/// \brief Schrijf XML inhoud van object naar XML
		/// \param ParentNode Parent waaraan de XML wordt gehangen
		/// \date 28-11-07 Gewijzigd: InfoType gew
		/// \date 10-06-08 Gewijzigd: Naamgeving waarde/info bij attributten
		public override void XmlWrite( XmlNode ParentNode )
		{
			const int Versie = 2;
			XmlElement Node = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
			DhXml.XmlWriteVersion( Node, Versie );

			// Base data is written first so it becomes child node 0, which XmlRead relies on.
			base.XmlWrite( Node );// schrijf rest ohec naar dit node element
			DhXml.XmlWriteAttribute( Node, "WaardeExpressie", mWaardeExpressie );
			DhXml.XmlWriteAttribute( Node, "InfoVar", mInfoVar );
			DhXml.XmlWriteAttribute( Node, "InfoType", mInfoType );
		}

		/// \brief Lees XML inhoud van object uit XML
		/// \param Node XML node waaruit gelezen wordt
		/// \date 28-11-07 Gewijzigd: InfoType gew
		/// \date 10-06-08 Gewijzigd: Naamgeving waarde/info bij attributten
		public override void XmlRead( XmlNode Node )
		{
			XmlElement Element = DhXml.XmlGetElement( Node );
			int Versie = DhXml.XmlReadVersion( Element, 2, mKlasseNaam );
			if( Versie >= 1 )
			{
				// Reads the base from the first child node, so the order of writes in XmlWrite
				// must be kept.
				base.XmlRead( Element.ChildNodes[ 0 ] );// lees rest ohec
				mWaardeExpressie = DhXml.XmlReadString( Element, "WaardeExpressie", mKlasseNaam );
				mInfoVar = DhXml.XmlReadString( Element, "InfoVar", mKlasseNaam );
			}
			// Same version 1 conversion as in Read: the old literal type name is quoted into a
			// string expression.
			if( Versie >= 2 )
				mInfoType = DhXml.XmlReadString( Element, "InfoType", mKlasseNaam );
			else
				mInfoType = "\"" + DhXml.XmlReadString( Element, "InfoType", mKlasseNaam ) + "\"";
		}

		/// \brief Dump de inhoud in ASCII formaat
		/// \date 06-12-07 Gewijzigd: WaardeExpressie
		public override void Dump()
		{
			Console.Write( "Object: " );
			Console.WriteLine( "DhReOperatieZetInfo" );

			Console.Write( "Waarde expressie: " );
			Console.WriteLine( mWaardeExpressie );

			Console.Write( "Info variabele: " );
			Console.WriteLine( mInfoVar );

			Console.Write( "Info type: " );
			Console.WriteLine( mInfoType );

			base.Dump();
		}

		public override string ToString()
		{
			// Used as the message of search results, e.g. "Kleur" van Punt := 3.
			return mInfoType + " van " + mInfoVar + " := " + mWaardeExpressie;
		}

		public override bool VoerUit( DhReRuntimeRecept RuntimeData )
		{
			// Every return path below must pop this entry, with the result, to keep the trace
			// balanced.
			DhStackTrace.Push( DhStackTrace.LogFilter.Recepten, Naam, InfoVar, null );
			// bereken nieuwe waarde
			DhReEval Eval				= new DhReEval();
			Eval.Expressie				= mWaardeExpressie;
			Eval.Variabelen				= RuntimeData.Variabelen;
			// The value is computed before the target variable is checked, so errors in the
			// expression are reported first.
			if( ! Eval.VoerUit() )
			{
				RuntimeData.Resultaat	= Eval.Resultaat;
				RuntimeData.Resultaat.Melding += " bij Zet info operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(  RuntimeData.Resultaat );
				return false;
			}

			object WaardeObject			= Eval.Uitkomst;
			// The variable must already exist; this operation sets info on it and never creates
			// it.
			if( RuntimeData.Variabelen[ mInfoVar ] == null )
			{
				RuntimeData.Resultaat	= new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mInfoVar + " variabele bestaat niet bij Zet info operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}			
			// The same evaluator is reused; Uitkomst is overwritten here, which is why the value
			// was saved in WaardeObject first.
			Eval.Expressie				= mInfoType;
			Eval.Variabelen				= RuntimeData.Variabelen;
			if( ! Eval.VoerUit() )
			{
				RuntimeData.Resultaat	= Eval.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij infotype van Zet info operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}

			// The info type must evaluate to a string; a name held in a variable works, a number
			// does not.
			if( ! ( Eval.Uitkomst is string ) )
			{
				RuntimeData.Resultaat	= new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Verkeerd waardetype bij infotype van Zet info operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}

			// zet informatie, controleer op fouten
			DhResultaat Result			= DhReInfoTypes.VoerZetUit( ( string ) Eval.Uitkomst, RuntimeData.Variabelen[ mInfoVar ], WaardeObject, RuntimeData.Variabelen, RuntimeData.GebruikteReferenties );
			DhStackTrace.Pop( Result );
			RuntimeData.Resultaat		= Result;
			RuntimeData.Resultaat.Object = this;
			// The outcome of DhReInfoTypes decides success; its result object is reused and given
			// this operation as source.
			return RuntimeData.Resultaat.Resultaat;
		}

		public override void Controleer( DhResultaten Resultaten, DhReVariabelen Variabelen )
		{
			DhReEval Eval				= new DhReEval();
			Eval.Expressie				= mWaardeExpressie;
			Eval.Variabelen				= Variabelen;
			// Check collects all problems instead of stopping at the first, so one operation can
			// add up to three results.
			if( ! Eval.Controleer() )
			{
				DhResultaat Result		= Eval.Resultaat;
				Result.Melding += " bij zet info operatie";
				Result.Object = this;
				Resultaten.Add( Result );
			}

			if( ! Variabelen.Controleer( mInfoVar ) )
			{
				DhResultaat Result		= new DhResultaat();
				Result.Resultaat		= false;
				Result.Melding			= "Variabele " + mInfoVar + " van Zet info operatie bestaat niet";
				Result.Object			= this;
				Resultaten.Add( Result );
			}
			
			Eval.Expressie				= mInfoType;
			Eval.Variabelen				= Variabelen;
			if( ! Eval.Controleer() )
			{
				DhResultaat Result		= Eval.Resultaat;
				Result.Melding = Result.Melding + " in infotype van Zet info operatie";
				Result.Object = this;
				Resultaten.Add( Result );
			}
		}

		public override void ZoekenVervangen( DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten )
		{
			// Searching stops at the first place found, so one operation gives at most one result.
			if( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele )
			{
				bool Gevonden			= false;
				string ZoekVar			= ( string ) ZoekenVervangenInfo.ZoekObject;

				// kijk of variabele voorkomt in variabelenlijst
				Gevonden				= ( DhBasisVariabelen.Compare( ZoekVar, mInfoVar ) == 0 );
				
				// kijk of variabele voorkomt in infotype expressie
				DhReEval Eval			= new DhReEval();
				if( ! Gevonden )
				{
					Eval.Expressie		= mInfoType;
					Gevonden			= Eval.ZoekVariabele( ZoekVar );
				}

				// kijk of variabele voorkomt in waarde expressie
				if( ! Gevonden )
				{
					Eval.Expressie		= mWaardeExpressie;
					Gevonden			= Eval.ZoekVariabele( ZoekVar );
				}

				// als variabele ergens voorkomt dan markeer als gevonden
				if( Gevonden )
				{
					// resultaat aan de collectie met gevonden plaatsen toevoegen
					DhResultaat Result	= new DhResultaat();
					Result.Object		= this;
					Result.Melding		= this.ToString();
					Resultaten.Add( Result );
				}
			}
			else if( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele )
			{
				string ZoekVar			= ( string ) ZoekenVervangenInfo.ZoekObject;
				string VervangVar		= ( string ) ZoekenVervangenInfo.VervangObject;
				bool VervangGedaan		= false;

				// vervang variabele als naam gelijk is
				if( DhBasisVariabelen.Compare( ZoekVar, mInfoVar ) == 0 )
				{
					mInfoVar			= VervangVar;
					VervangGedaan		= true;
				}

				// vervang variabele in de expressies
				DhReEval Eval			= new DhReEval();
				Eval.Expressie			= mWaardeExpressie;
				// Replacement is done in every place, unlike search, and only one result is added
				// however many places changed.
				if( Eval.VervangVariabele( ZoekVar, VervangVar ) )
				{
					mWaardeExpressie	= Eval.Expressie;
					VervangGedaan		= true;
				}

				Eval.Expressie			= mInfoType;
				if( Eval.VervangVariabele( ZoekVar, VervangVar ) )
				{
					mInfoType			= Eval.Expressie;
					VervangGedaan		= true;
				}

				// als variabele ergens vervangen markeer als gevonden
				if( VervangGedaan )
				{
					// resultaat aan de collectie met gevonden plaatsen toevoegen
					DhResultaat Result	= new DhResultaat();
					Result.Object		= this;
					Result.Melding		= this.ToString();
					Resultaten.Add( Result );
				}
			}		
			// Also runs for actions not handled here, so base fields are searched or replaced as
			// well.
			base.ZoekenVervangen( ZoekenVervangenInfo, Resultaten );
		}
	}
}
