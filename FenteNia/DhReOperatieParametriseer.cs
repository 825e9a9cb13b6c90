/*
 * Carries out a recipe step that turns a definition held in a runtime variable (a geometry, an
 * alpha geometry container, a set of specification lines, a display style definition or a pattern
 * string) into a parametrised instance, and stores that instance in a second variable. Parameter
 * names and values come from one of two sources. Either each mapping entry pairs a parameter name
 * with a value expression, or two named collection variables hold all names and all values, and
 * that form is used only when both collection names are set. VoerUit checks the variables,
 * prepares the collections and then hands off to one branch per definition type. Each branch reads
 * names and values through GeefAantalParameters, GeefParameterNaam and GeefParameterWaarde, so it
 * works the same way in either mode. The class also reads and writes its state as binary, XML and
 * recipe text, and supports comparison, copying and search-and-replace of variable names.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TorleVel;
using System.Text;
using System.Runtime.InteropServices;

using IFenteNia;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhAfbeeldstijl;
using BelroRia;
using DhDbData;
using DhAlfaGeometrie;
using DhDocument;

namespace FenteNia
{
////
////
////
////
////
////	DhReOperatieParametriseer
////
////
////
////
////

[ClassInterface( ClassInterfaceType.None)]
public class DhReOperatieParametriseer : DhReOperatie, IDhReOperatieParametriseer
{
#region constructor/destructor interface

	// default constructor
	public							DhReOperatieParametriseer()
	{
		// Fields start as empty strings, not null, because WerkenWeMetVerzamelingen, Controleer
		// and the binary writer all compare with or write these strings directly.
		mVarDefinitie = "";
		mVarMapping = new DhReVariabelenMapping();
		mVarInstantie = "";
		mParameterVerzameling = "";
		mWaardeVerzameling = "";
	}

	/// <summary>
	/// The base class receives the given ObjectId. Every local field gets the same empty defaults
	/// as in the default constructor.
	/// </summary>
	public							DhReOperatieParametriseer(Guid ObjectId)
	: base( ObjectId)
	{
		mVarDefinitie = "";
		mVarMapping = new DhReVariabelenMapping();
		mVarInstantie = "";
		mParameterVerzameling = "";
		mWaardeVerzameling = "";
	}

	// copy constructor
	public							DhReOperatieParametriseer( DhReOperatieParametriseer Object)
	: base( Object)
	{
		mVarDefinitie = Object.mVarDefinitie;
		mVarInstantie = Object.mVarInstantie;
		// A new mapping object is built from the source's mapping, so the copy does not hold the
		// same mapping reference. The strings can be shared because .NET strings are immutable.
		mVarMapping = new DhReVariabelenMapping( Object.mVarMapping);
		mParameterVerzameling = Object.mParameterVerzameling;
		mWaardeVerzameling = Object.mWaardeVerzameling;
	}

	/// <summary>
	/// Used only by ContextCopy. It takes the ObjectId and the base context of an existing
	/// operation and leaves the mapping empty.
	/// </summary>
	private							DhReOperatieParametriseer( DhReOperatie Operatie)
	{
		ObjectId = Operatie.ObjectId;
		base.ContextReplace( Operatie);
		mVarDefinitie = "";
		mVarMapping = new DhReVariabelenMapping();
		mVarInstantie = "";
		mParameterVerzameling = "";
		mWaardeVerzameling = "";
	}

	/// <summary>
	/// Builds the operation from its first recipe text line, which has the same shape that ToString
	/// produces. Parameter and collection lines are read afterwards through ReadText.
	/// </summary>
	public DhReOperatieParametriseer( DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
	{
		// Removes the first 14 characters, which are the thirteen-letter keyword and the space
		// after it. The remainder of the line holds both variable names.
		VoorCommentaar[0] = VoorCommentaar[0].Substring( 14); // parametriseer..

		// For example, "Kozijn naar Inst" is split at " naar " into the definition variable
		// "Kozijn" and the instance variable "Inst".
		int SplitsIndex = Lezer.ZoekKeyword( VoorCommentaar, " naar ");
		List<string> VarDefinitie = new List<string>(), VarInstantie = new List<string>();
		Lezer.SplitsOpKeyword( VoorCommentaar, SplitsIndex, " naar ", VarDefinitie, VarInstantie);
		mVarDefinitie = Lezer.MaakVolledigeString( VarDefinitie);
		mVarInstantie = Lezer.MaakVolledigeString( VarInstantie);
		mVarMapping = new DhReVariabelenMapping();
		mParameterVerzameling = "";
		mWaardeVerzameling = "";
	}
#endregion

#region constanten

	/// <summary>
	/// Serves as the XML element name in XmlWrite and identifies this class in the error messages
	/// from the XML read helpers.
	/// </summary>
	private const string				mKlasseNaam = "FenteNia.DhReOperatieParametriseer";

#endregion

#region locale variabelen

	/// <summary>
	/// Name of the runtime variable whose value is the definition to be parametrised.
	/// </summary>
	private string						mVarDefinitie;
	/// <summary>
	/// Each entry pairs a parameter name (Bron) with a value expression (Doel). The entries are
	/// used only when the collection mode is off.
	/// </summary>
	private DhReVariabelenMapping		mVarMapping;
	/// <summary>
	/// Name of the runtime variable that receives the parametrised result. That variable must
	/// already exist when VoerUit runs.
	/// </summary>
	private string						mVarInstantie;
	/// <summary>
	/// Name of a collection variable holding parameter names. Collection mode needs both this field
	/// and mWaardeVerzameling to be non-empty.
	/// </summary>
	private string						mParameterVerzameling;
	/// <summary>
	/// Name of a collection variable holding the values, matched position by position to the
	/// parameter collection.
	/// </summary>
	private string						mWaardeVerzameling;
#endregion

#region Eigenschappen
	/// <summary>
	/// Returns a fixed name that appears in ToString, in the recipe text and in the stack trace
	/// entry pushed by VoerUit.
	/// </summary>
	public override string Naam
	{
		get { return "Parametriseer"; }
	}

	public override string HelpTekst
	{
		get { return "Parametriseert geometrie, afbeeldstijl of bestek.\r\n" +
					"De parameters zijn nog wel aanwezig maar reeds toegepast in de rekpunten e.d.\r\nLater nogmaals parametriseren heeft geen nut. " +
					"Als alternatief voor het lijstje met parameters en waarden kan ook een parameter verzameling en een waarden verzameling meegegeven worden."; }
	}
	
	public string VarDefinitie
	{
		get { return mVarDefinitie; }
		set { mVarDefinitie = value; }
	}

	/// <summary>
	/// The mapping is exposed as an override so the shared reader code can add mapping lines
	/// through LeesVarMappingRegel.
	/// </summary>
	public override DhReVariabelenMapping VarMapping
	{
		get { return mVarMapping; }
		set { mVarMapping = value; }
	}

	public string VarInstantie
	{
		get { return mVarInstantie; }
		set { mVarInstantie = value; }
	}

	public string ParameterVerzameling
	{
		get { return mParameterVerzameling; }
		set { mParameterVerzameling = value; }
	}

	public string WaardeVerzameling
	{
		get { return mWaardeVerzameling; }
		set { mWaardeVerzameling = value; }
	}


#endregion

#region BasisInterface
	/// <summary>
	/// Full equality: the base state, all four names and the mapping itself must match. Any other
	/// object type is judged by the base class alone.
	/// </summary>
	public override bool 			Equals( IDhBasisObject obj)
	{
		if ( obj is DhReOperatieParametriseer)
		{
			DhReOperatieParametriseer ParametriseerOperatie = obj as DhReOperatieParametriseer;

			if ( !base.Equals( obj))
				return false;
			
			if ( ParametriseerOperatie.VarDefinitie != mVarDefinitie)
				return false;
			
			if ( ParametriseerOperatie.VarInstantie != mVarInstantie)
				return false;
			
			if ( ParametriseerOperatie.mParameterVerzameling != mParameterVerzameling)
				return false;
			
			if ( ParametriseerOperatie.mWaardeVerzameling != mWaardeVerzameling)
				return false;

			// The mapping is compared last, through its own Equals, once all the cheaper string
			// checks have passed.
			return ParametriseerOperatie.VarMapping.Equals( mVarMapping);
		}
		
		return base.Equals( obj);
	}

	public override IDhBasisObject 	Copy()
	{
		return new DhReOperatieParametriseer( this);
	}

	/// <summary>
	/// Context equality compares the names and the base context but leaves out the mapping;
	/// ReceptEquals adds the mapping check.
	/// </summary>
	public override bool			ContextEquals( IDhBasisObject Obj)
	{
		if ( Obj is DhReOperatieParametriseer)
		{
			DhReOperatieParametriseer Operatie = Obj as DhReOperatieParametriseer;

			if ( mVarDefinitie != Operatie.mVarDefinitie)
				return false;

			if ( mVarInstantie != Operatie.mVarInstantie)
				return false;

			if ( Operatie.mParameterVerzameling != mParameterVerzameling)
				return false;
			
			if ( Operatie.mWaardeVerzameling != mWaardeVerzameling)
				return false;
			
			return base.ContextEquals( Obj);
		}
				
		// Comparing with any other type is treated as a programming error and throws, unlike
		// Equals, which falls back to the base class.
		throw new DhException( "Illegale aanroep van DhReOperatieParametriseer.ContextEquals");
	}
		
	/// <summary>
	/// The copy keeps the ObjectId, the base context and the four names, but its mapping starts
	/// empty because the private constructor creates a new one.
	/// </summary>
	public override IDhBasisObject ContextCopy()
	{
		DhReOperatieParametriseer Operatie = new DhReOperatieParametriseer( base.ContextCopy() as DhReOperatie);
		Operatie.mVarDefinitie = mVarDefinitie;
		Operatie.mVarInstantie = mVarInstantie;
		Operatie.mParameterVerzameling = mParameterVerzameling;
		Operatie.mWaardeVerzameling = mWaardeVerzameling;
		return Operatie;
	}

	/// <summary>
	/// Copies only the context fields and leaves the current mapping untouched, which mirrors what
	/// ContextCopy carries over.
	/// </summary>
	public override void			ContextReplace( IDhBasisObject Obj)
	{
		if ( Obj is DhReOperatieParametriseer)
		{
			DhReOperatieParametriseer Operatie = Obj as DhReOperatieParametriseer;
			mVarDefinitie = Operatie.mVarDefinitie;
			mVarInstantie = Operatie.mVarInstantie;
			mParameterVerzameling = Operatie.mParameterVerzameling;
			mWaardeVerzameling = Operatie.mWaardeVerzameling;
			base.ContextReplace( Obj);

			return;
		}
				
		throw new DhException( "Illegale aanroep van DhReOperatieParametriseer.ContextReplace");
	}

	/// <summary>
	/// The layout is a version number of 2, then the definition name, the mapping, the instance
	/// name, both collection names and finally the base state. Read consumes the fields in exactly
	/// this order, so any change must be made in both methods.
	/// </summary>
	public override void			Write( System.IO.BinaryWriter Bestand)
	{
		// schrijf versie nummer
		Int32 Versie = 2;
		Bestand.Write( Versie);

		Bestand.Write( mVarDefinitie);
		mVarMapping.Write( Bestand);
		Bestand.Write( mVarInstantie);
		Bestand.Write( mParameterVerzameling);
		Bestand.Write( mWaardeVerzameling);
		base.Write( Bestand);
	}
	
	/// <summary>
	/// The base state is read last, matching Write. Stream positions go wrong if the field order
	/// drifts from Write.
	/// </summary>
	public override void			Read( System.IO.BinaryReader Bestand)
	{
		// Lees versie nummer
		Int32 Versie = Bestand.ReadInt32();
		// Only versions 1 and 2 are accepted. Version 1 streams end before the two collection
		// names, so those names become empty and collection mode stays off.
		if ( Versie < 1 || Versie > 2)
			throw new DhException( "Illegaal versienummer bij lezen van DhReOperatieParametriseer");
		
		if ( Versie >= 1)
		{
			mVarDefinitie= Bestand.ReadString();
			mVarMapping.Read( Bestand);
			mVarInstantie = Bestand.ReadString();
		}
		if ( Versie >= 2)
		{
			mParameterVerzameling = Bestand.ReadString();
			mWaardeVerzameling = Bestand.ReadString();
		}
		else
		{
			mParameterVerzameling = "";
			mWaardeVerzameling = "";
		}
		
		base.Read( Bestand);
	}

	/// <summary>
	/// Writes an element named after the class with a version attribute. Its first child is the
	/// base operation and its second child is the VarMapping element, and the four names are stored
	/// as attributes.
	/// </summary>
	public override void			XmlWrite( XmlNode ParentNode)
	{

		XmlElement OperatieNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam);
		DhXml.XmlWriteVersion( OperatieNode, 2);
		// The base is written before the VarMapping element is created, which places it at child
		// index 0. XmlRead relies on this position.
		base.XmlWrite( OperatieNode);
		DhXml.XmlWriteAttribute( OperatieNode, "VarDefinitie", mVarDefinitie);
		DhXml.XmlWriteAttribute( OperatieNode, "VarInstantie", mVarInstantie);
		DhXml.XmlWriteAttribute( OperatieNode, "ParameterVerzameling", mParameterVerzameling);
		DhXml.XmlWriteAttribute( OperatieNode, "WaardeVerzameling", mWaardeVerzameling);

		XmlElement VariabelenMappingNode =
			DhXml.XmlCreateElement( OperatieNode, "VarMapping");
		mVarMapping.XmlWrite( VariabelenMappingNode);
	}
	
	/// <summary>
	/// Reads the XML back by position: child 0 is the base operation and child 1 must be the
	/// VarMapping element. The collection attributes are read only for version 2, and older data
	/// gets empty names.
	/// </summary>
	public override void			XmlRead( XmlNode Node)
	{
		XmlElement OperatieNode = DhXml.XmlGetElement( Node);
		int Versie =
			DhXml.XmlReadVersion( OperatieNode, 2, mKlasseNaam);
		if ( Versie >= 1)
		{
			base.XmlRead( OperatieNode.ChildNodes[0]);
			mVarDefinitie = DhXml.XmlReadString( OperatieNode, "VarDefinitie", mKlasseNaam);
			mVarInstantie = DhXml.XmlReadString( OperatieNode, "VarInstantie", mKlasseNaam);

			XmlElement VariabelenMappingNode =
				DhXml.XmlGetElement( OperatieNode, 1, "VarMapping", mKlasseNaam);
			// The mapping element wraps its content, so the content is read from the element's
			// first child.
			mVarMapping.XmlRead( VariabelenMappingNode.ChildNodes[0]);
		}
		if ( Versie >= 2)
		{
			mParameterVerzameling = DhXml.XmlReadString( OperatieNode, "ParameterVerzameling", mKlasseNaam);
			mWaardeVerzameling = DhXml.XmlReadString( OperatieNode, "WaardeVerzameling", mKlasseNaam);
		}
		else
		{
			mParameterVerzameling = "";
			mWaardeVerzameling = "";
		}
			
	}

	public override void			Dump()
	{
		Console.Write("Object: ");
		Console.WriteLine( "DhReOperatieParametriseer");
		Console.Write("Naam van definitie variabele");
		Console.WriteLine( mVarDefinitie);
		Console.Write("Parameter Verzameling: ");
		Console.WriteLine( mParameterVerzameling);
		Console.Write("Waarde Verzameling: ");
		Console.WriteLine( mWaardeVerzameling);
		Console.Write("Parameter - Variabele mapping: ");
		mVarMapping.Dump();
		Console.Write("Naam van instantie variabele");
		Console.WriteLine( mVarInstantie);

		base.Dump();
	}
#endregion	

#region Operatie interface
	/// <summary>
	/// Writes the header line from ToString. In collection mode it then adds an indented line of
	/// the form "Verzameling: P = W", followed by the mapping lines one level deeper. ReadText
	/// parses these lines back.
	/// </summary>
	public override void			Write( System.IO.TextWriter Schrijver, int Nivo)
	{
		WriteBegin( Schrijver);
		Schrijver.WriteTabs( Nivo, false);
		Schrijver.Write( ToString());
		WriteEnd( Schrijver);
		if ( WerkenWeMetVerzamelingen)
		{
			Schrijver.WriteTabs( Nivo + 1, true);
			Schrijver.WriteLine( "Verzameling: " + mParameterVerzameling + " = " + mWaardeVerzameling);
		}
		mVarMapping.Write( Schrijver, Nivo + 1);
	}
	
	/// <summary>
	/// Parses one line that follows the header. A line without a ": " split is passed on as a
	/// mapping line. Otherwise the line must start with "Verzameling" and contain " = ". For
	/// example, "Verzameling: Namen = Waarden" sets the parameter collection to "Namen" and the
	/// value collection to "Waarden".
	/// </summary>
	public override DhResultaat	ReadText( DhReTekstOperatieLezer Lezer)
	{
		List<string> Woorden = new List<string>();
		List<string> OrigWoorden = new List<string>();
		Lezer.SplitsRegel( Woorden, OrigWoorden, ": ");
		// OrigWoorden stays empty when the line has no ": " part, and such a line is treated as a
		// mapping line.
		if ( OrigWoorden.Count == 0)
			return Lezer.LeesVarMappingRegel( this);
		
		// A fresh result is returned unchanged on success, and each format error sets its own
		// message.
		DhResultaat Resultaat = new DhResultaat();
		if ( Woorden[0] != "Verzameling")
		{
			Resultaat.Resultaat = false;
			Resultaat.Melding = "Verzameling: ontbreekt bij verzamelingsregel van de parametriseer operatie";
			return Resultaat;
		}
		int	SplitsIndex = Lezer.ZoekKeyword( OrigWoorden, " = ");
		if ( SplitsIndex < 0)
		{
			Resultaat.Resultaat = false;
			Resultaat.Melding = " = ontbreekt bij verzamelingsregel van de parametriseer operatie";
			return Resultaat;
		}

		List<string> ParameterVerzameling = new List<string>(), WaardeVerzameling = new List<string>();
		Lezer.SplitsOpKeyword( OrigWoorden, SplitsIndex, " = ", ParameterVerzameling, WaardeVerzameling);
		mParameterVerzameling = Lezer.MaakVolledigeString( ParameterVerzameling);
		mWaardeVerzameling = Lezer.MaakVolledigeString( WaardeVerzameling);

		return Resultaat;
	}
	
	/// <summary>
	/// Produces "Parametriseer &lt;definition&gt; naar &lt;instance&gt;", the header format that
	/// the text constructor parses back.
	/// </summary>
	public override string ToString()
	{
		return Naam + " " + mVarDefinitie + " naar " + mVarInstantie;
	}

	/// <summary>
	/// Recipe equality adds an element-wise context comparison of the two mappings to
	/// ContextEquals. The mappings must have the same count and the same order, so reordered
	/// entries count as different.
	/// </summary>
	public override bool			ReceptEquals( DhReOperatie Operatie)
	{
		if ( !ContextEquals( Operatie))
			return false;
		
		// ContextEquals has already thrown for any other type, so this cast cannot produce null
		// here.
		DhReOperatieParametriseer ParametriseerOperatie = Operatie as DhReOperatieParametriseer;

		if ( mVarMapping.Count != ParametriseerOperatie.mVarMapping.Count)
			return false;
		
		for ( int Index = 0; Index < mVarMapping.Count; ++Index)
			if ( !mVarMapping[ Index].ContextEquals( ParametriseerOperatie.mVarMapping[ Index]))
				return false;

		return true;
	}

	/*
     * Beschrijving:
     *		voer operatie uit. Dit document parametriseren en het resultaat
     *		koppelen aan het doelobject.
     * Parameters:
	 *		RuntimeData		runtime data
	 * Werking:
	 *		als geometrie definitie gebruik geometrie parameters
	 *		als alfa geometrie definitie alfa geometrie parameters
	 */
	public override bool			VoerUit( DhReRuntimeRecept RuntimeData)
	{
		// Every exit path below pops the stack trace entry with the final result, so a new early
		// return must pop it as well.
		DhStackTrace.Push( DhStackTrace.LogFilter.Recepten, Naam, VarInstantie);
		
		// kijk of doel geometrie bestaat en goed is
		object DefObj = RuntimeData.Variabelen.GeefWaarde( mVarDefinitie);
		// The definition variable must have a value of one of the five supported types. A missing
		// value and an unsupported type each end the step with their own message.
		if ( DefObj == null)
		{
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mVarDefinitie + " variabele zonder waarde bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return false;
		}
		else if ( !(DefObj is DhGeGeometrie 
					|| DefObj is DhAlfaGeometrieContainer 
					|| DefObj is DhBestekRegels 
					|| DefObj is DhGeAfbeeldstijlDefinitie 
					|| DefObj is string))
		{
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mVarDefinitie + " variabele van verkeerd type bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return false;
		}
		
		// The instance variable must already exist, because every branch assigns its result to
		// that variable's Waarde instead of creating it.
		if ( RuntimeData.Variabelen[ mVarInstantie] == null)
		{
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mVarInstantie + " variabele bestaat niet bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return false;
		}
			
		// initialiseer evt verzamelingen
		DhReVerzameling ParameterCollectie, WaardeCollectie;
		// Collection problems such as a missing variable, a non-collection value or unequal
		// lengths stop the step before any parametrising starts.
		RuntimeData.Resultaat = InitialiseerCollecties( RuntimeData, out ParameterCollectie, out WaardeCollectie);
		if ( !RuntimeData.Resultaat.Resultaat)
		{
			RuntimeData.Resultaat.Melding += " bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return false;
		}

		
		// The type tests run in this order, and the final else handles only the string case,
		// because all other types were rejected earlier.
		if ( DefObj is DhGeGeometrie)
		{
			// A geometry variable typed as a display style is handled through a new, unnamed
			// display style definition built from the geometry's display definitions, not as
			// geometry.
			if ( RuntimeData.Variabelen[ mVarDefinitie].WaardeType == eItemWaardeType.DhAfbeeldStijl)
			{
				DhGeAfbeeldstijlDefinitie AfbeeldstijlDefinitie = 
					new DhGeAfbeeldstijlDefinitie( "", (DefObj as DhGeGeometrie).AfbeeldDefinities);
				
				bool VoerUitResultaat = VoerUitAfbeeldstijl( AfbeeldstijlDefinitie, RuntimeData, ParameterCollectie, WaardeCollectie);			
				if ( !VoerUitResultaat)
				{
					RuntimeData.Resultaat.Object = this;
					RuntimeData.Resultaat.Melding += " bij parametriseer operatie";
				}
				
				DhStackTrace.Pop( RuntimeData.Resultaat);
					
				return VoerUitResultaat;
			}
			else
			{
				// VoerUitGeometrie writes its own error text and sets the result object itself, so
				// nothing is appended here.
				bool VoerUitResultaat = VoerUitGeometrie( DefObj as DhGeGeometrie, RuntimeData, ParameterCollectie, WaardeCollectie);
				
				DhStackTrace.Pop( RuntimeData.Resultaat);
					
				return VoerUitResultaat;
			}
		}
		else if ( DefObj is DhGeAfbeeldstijlDefinitie)
		{
			// For display styles this method adds the object and the suffix, because the
			// parametriser leaves a result without them.
			bool VoerUitResultaat = VoerUitAfbeeldstijl( DefObj as DhGeAfbeeldstijlDefinitie, RuntimeData, ParameterCollectie, WaardeCollectie);
			if ( !VoerUitResultaat)
			{
				RuntimeData.Resultaat.Object = this;
				RuntimeData.Resultaat.Melding += " bij parametriseer operatie";
			}
		
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return VoerUitResultaat;
		}
		else if ( DefObj is DhAlfaGeometrieContainer)
		{
			// Alpha geometry failures already carry the operation and a suffix from VoerUitAlfa.
			bool VoerUitResultaat = VoerUitAlfa( DefObj as DhAlfaGeometrieContainer, RuntimeData, ParameterCollectie, WaardeCollectie);
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return VoerUitResultaat;
		}
		else if ( DefObj is DhBestekRegels)
		{
			bool VoerUitResultaat = VoerUitBestek( DefObj as DhBestekRegels, RuntimeData, ParameterCollectie, WaardeCollectie);
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return VoerUitResultaat;
		}
		else
		{
			// DefObj is known to be a string here, because all other accepted types were handled
			// above.
			bool VoerUitResultaat = VoerUitString( DefObj as string, RuntimeData, ParameterCollectie, WaardeCollectie);
			
			DhStackTrace.Pop( RuntimeData.Resultaat);
					
			return VoerUitResultaat;
		}
	}
	
	/*
     * Beschrijving:
     *			controleer operatie.
     * Parameters:
     *			Resultaten	resultaten
	 *			Variabelen	aanwezige variabelen
	 */
	public override void			Controleer( DhResultaten Resultaten, DhReVariabelen Variabelen)
	{
		// Collects every problem into Resultaten instead of stopping at the first, so a single
		// check can report all missing variables and faulty expressions.
		if ( !Variabelen.Controleer( mVarDefinitie))
		{
			DhResultaat Resultaat = new DhResultaat();
			Resultaat.Resultaat = false;
			Resultaat.Melding = "Definitie variabele van Parametriseer operatie bestaat niet";
			Resultaat.Object = this;
			Resultaten.Add( Resultaat);
		}

		if ( !Variabelen.Controleer( mVarInstantie))
		{
			DhResultaat Resultaat = new DhResultaat();
			Resultaat.Resultaat = false;
			Resultaat.Melding = "Instantie variabele van Parametriseer operatie bestaat niet";
			Resultaat.Object = this;
			Resultaten.Add( Resultaat);
		}

		// The collection names are optional and are checked only when set. A single empty
		// collection name is not reported here, although it does turn collection mode off.
		if ( mParameterVerzameling != "" && !Variabelen.Controleer( mParameterVerzameling))
		{
			DhResultaat Resultaat = new DhResultaat();
			Resultaat.Resultaat = false;
			Resultaat.Melding = "Parameter verzameling variabele van Parametriseer operatie bestaat niet";
			Resultaat.Object = this;
			Resultaten.Add( Resultaat);
		}

		if ( mWaardeVerzameling != "" && !Variabelen.Controleer( mWaardeVerzameling))
		{
			DhResultaat Resultaat = new DhResultaat();
			Resultaat.Resultaat = false;
			Resultaat.Melding = "Waarde verzameling variabele van Parametriseer operatie bestaat niet";
			Resultaat.Object = this;
			Resultaten.Add( Resultaat);
		}
	
		// Each value expression in the mapping is checked against the known variables without
		// being evaluated. The evaluator's own result is extended with this operation's context.
		for ( int i = 0; i < mVarMapping.Count; i++)
		{
			string Formule = mVarMapping[i].Doel;
			
        	DhReEval Eval = new DhReEval();
        	Eval.Expressie = Formule;
        	Eval.Variabelen = Variabelen;
        	if ( !Eval.Controleer())
        	{
        		DhResultaat Resultaat = Eval.Resultaat;
        		Resultaat.Melding += " in Parametriseer operatie";
				Resultaat.Object = this;
				Resultaten.Add( Resultaat);
   			 }
   		}
	}
	
	/*
     * Beschrijving:
	 *			zoek en vervang.
     * Parameters:
	 *			ZoekenVervangenInfo		info
	 *			Resultaten				zoekresultaten
	 * Werking:
	 *			Vervang variabele/veld/node. Als een van de velden in het
	 *			resultaat zit overeenkomstig de opdracht en als er ook
	 *			gewijzigd is voegen we het object aan het resultaat toe.
	 */
	public override void			ZoekenVervangen( DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
	{
		// Searching stops at the first field or mapping expression that contains the name, and
		// reports the operation once. Replacing goes through all four names and every mapping
		// expression. In both cases the base class then processes the same request.
		if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
		{
			// doe een zoek-opdracht
			string Zoekstring = (string)ZoekenVervangenInfo.ZoekObject;

			DhReEval Eval = new DhReEval();

			// Variable names are matched through DhBasisVariabelen.Compare, where a return value
			// of 0 means equal, not through a plain string comparison.
			bool Gevonden = DhBasisVariabelen.Compare( Zoekstring, mVarDefinitie)== 0;
			
			if ( !Gevonden)
				Gevonden = DhBasisVariabelen.Compare( Zoekstring, mVarInstantie) == 0;

			if ( !Gevonden)
				Gevonden = DhBasisVariabelen.Compare( Zoekstring, mParameterVerzameling) == 0;

			if ( !Gevonden)
				Gevonden = DhBasisVariabelen.Compare( Zoekstring, mWaardeVerzameling) == 0;

			// The loop condition ends the search as soon as a mapping expression contains the
			// variable.
			for ( int i = 0; i < mVarMapping.Count && !Gevonden; ++i)
			{
				DhReVariabeleMapping Mapping = mVarMapping[i];
				Eval.Expressie = Mapping.Doel;
				Gevonden = Eval.ZoekVariabele( Zoekstring);
			}
						
			if ( Gevonden)
			{
				DhResultaat Resultaat = new DhResultaat();
				Resultaat.Object = this;
				Resultaat.Melding = ToString();
				Resultaten.Add( Resultaat);
			}
		}
		else if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
		{
			//doe een vervang opdracht
			string Zoekstring = (string)ZoekenVervangenInfo.ZoekObject;
			string Vervangstring = (string)ZoekenVervangenInfo.VervangObject;

			bool Gevonden = false;
			
			// The checks are independent ifs, so a name used in several fields is replaced in all
			// of them.
			if ( DhBasisVariabelen.Compare( Zoekstring, mVarDefinitie) == 0)
			{
				mVarDefinitie = Vervangstring;
				Gevonden = true;
			}
			if ( DhBasisVariabelen.Compare( Zoekstring, mVarInstantie) == 0)
			{
				mVarInstantie = Vervangstring;
				Gevonden = true;
			}
			if ( DhBasisVariabelen.Compare( Zoekstring, mParameterVerzameling) == 0)
			{
				mParameterVerzameling = Vervangstring;
				Gevonden = true;
			}
			if ( DhBasisVariabelen.Compare( Zoekstring, mWaardeVerzameling) == 0)
			{
				mWaardeVerzameling = Vervangstring;
				Gevonden = true;
			}
			
			DhReEval Eval = new DhReEval();
			
			// An expression is written back only when the evaluator reports a replacement, and
			// each changed expression marks the operation as modified.
			for ( int i = 0; i < mVarMapping.Count; ++i)
			{
				DhReVariabeleMapping Mapping = mVarMapping[i];
				Eval.Expressie = Mapping.Doel;
				if ( Eval.VervangVariabele( Zoekstring, Vervangstring))
				{
					Mapping.Doel = Eval.Expressie;
					Gevonden = true;
				}
			}

			if ( Gevonden)
			{
				DhResultaat Resultaat = new DhResultaat();
				Resultaat.Object = this;
				Resultaat.Melding = ToString();
				Resultaten.Add( Resultaat);
			}
		}
		
		// Runs for every action, including actions not handled above, so the base class can search
		// its own fields.
		base.ZoekenVervangen(ZoekenVervangenInfo,Resultaten);
	}
		
#endregion

#region Private methods
	
	/// <summary>
	/// Builds a new geometry whose parameters are a copy of the definition's parameters, sets the
	/// supplied values and parametrises it against the definition. Names that the geometry does not
	/// have are skipped without error, unlike in VoerUitBestek.
	/// </summary>
	private bool VoerUitGeometrie( DhGeGeometrie Def, DhReRuntimeRecept RuntimeData, DhReVerzameling ParameterCollectie, DhReVerzameling WaardeCollectie)
	{
		// maak een nieuwe geometrie aan die we op gaan vullen met de parameters van het document
		DhGeGeometrie NieuweGeometrie = new DhGeGeometrie();
		// The definition's parameter set is not changed, because values are set on the new
		// geometry's own parameter collection.
		NieuweGeometrie.Parameters = new DhGeParameters( Def.Parameters);
		
		// hulp pointers
		DhGeParameter MateriaalId = NieuweGeometrie.Parameters[ DhGeParameter.MateriaalIdParameterNaam];
		// These two parameters are looked up once, before the loop, because they are needed to
		// turn a database object into a display style definition.
		DhGeParameter MateriaalCode = NieuweGeometrie.Parameters[ DhGeParameter.MateriaalCodeParameterNaam];
		
		// loop eerst over de parameters van PARAMETER_LIJST
		int AantalParameters = GeefAantalParameters( ParameterCollectie);
		for ( int i = 0; i < AantalParameters; i++)
		{
			// pak uit param
			DhGeParameter Param = NieuweGeometrie.Parameters[ GeefParameterNaam( ParameterCollectie, i)];

			// kijk of het voorkomt in geometrie
			if ( Param != null)
			{
				// ok, pak de waarde van pprd
				object ParamWaarde;
				RuntimeData.Resultaat = GeefParameterWaarde( WaardeCollectie, i, RuntimeData, out ParamWaarde);
				if ( !RuntimeData.Resultaat.Resultaat)
				{
					RuntimeData.Resultaat.Object = this;
					return false;
				}

				// A database object given for a display style parameter is first converted into a
				// display style definition using the material parameters; other values are passed
				// on unchanged.
				if ( Param.WaardeType == eItemWaardeType.DhAfbeeldStijl && ParamWaarde is DhDbObject)
				{
					ParamWaarde = DhMethodeGeometrie.VanParameterNaarAfbeeldstijlDefinitie( ParamWaarde as DhDbObject, Param.Naam, MateriaalId, MateriaalCode);
				}

				// Values that the parameter rejects end the step with a message naming that
				// parameter.
				if ( !Param.ControleerEnZetWaarde( ParamWaarde))
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = 
						"Parameter " + Param.Naam + 
						" krijgt een niet-compatibele waarde";
					RuntimeData.Resultaat.Object = this;
					
					return false;
				}
			}
		}
		
		// doe de parametriseer opdracht
		DhResultaat Resultaat = NieuweGeometrie.Parametriseer( Def);
		// The geometry's own error text is kept and this operation is added as context.
		if ( !Resultaat.Resultaat)
		{
			RuntimeData.Resultaat = Resultaat;
			RuntimeData.Resultaat.Melding = Resultaat.Melding + " bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			return false;
		}

		// The result is stored only after every parameter and the parametrising have succeeded, so
		// a failure leaves the instance variable as it was.
		RuntimeData.Variabelen[ mVarInstantie].Waarde = NieuweGeometrie;
		
		return true;
	}

	/// <summary>
	/// Builds a fresh list of parameters, each of which must convert to a number, and lets the
	/// container produce a new alpha geometry container from them. Any non-numeric value stops the
	/// step.
	/// </summary>
	private bool VoerUitAlfa( DhAlfaGeometrieContainer Def, DhReRuntimeRecept RuntimeData, DhReVerzameling ParameterCollectie, DhReVerzameling WaardeCollectie)
	{
		// maak een params array aan voor de variabelen die we inclusief hun waarde over willen geven aan de parametriseer
		DhGeParameters Params = new DhGeParameters();
		int AantalParameters = GeefAantalParameters( ParameterCollectie);
		for ( int i = 0; i < AantalParameters; i++)
		{
			// pak de waarde van pprd
			string ParamNaam = GeefParameterNaam( ParameterCollectie, i);
			DhGeParameter Param = new DhGeParameter( ParamNaam);
			object ParamWaarde;
			RuntimeData.Resultaat = GeefParameterWaarde( WaardeCollectie, i, RuntimeData, out ParamWaarde);
			if ( !RuntimeData.Resultaat.Resultaat)
			{
				RuntimeData.Resultaat.Object = this;
				return false;
			}
			
			bool IsDouble;
			// The value is converted to a double, and IsDouble reports whether that worked; on
			// failure the step ends with the parameter's name in the message.
			Param.Waarde = DhWaarde.ObjectToDouble( ParamWaarde, out IsDouble);
			if ( !IsDouble)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = 
					ParamNaam + " parameter van verkeerd type bij Parametriseer operatie";
				RuntimeData.Resultaat.Object = this;
				
				return false;
			}
			
			Params.Add( Param);
		}
		
		// maak een container aan die we op gaan vullen met de gemaakte alfa geometrie
		DhAlfaGeometrieContainer AlfaGeometrieContainer = new DhAlfaGeometrieContainer();
		
		// doe de parametriseer opdracht
		DhResultaat Resultaat = Def.Parametriseer( Params, out AlfaGeometrieContainer);
		// The container created above is replaced through the out parameter, so only
		// Parametriseer's result is stored.
		if ( !Resultaat.Resultaat)
		{
			RuntimeData.Resultaat = Resultaat;
			RuntimeData.Resultaat.Melding = Resultaat.Melding + " bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			return false;
		}

		RuntimeData.Variabelen[ mVarInstantie].Waarde = AlfaGeometrieContainer;
		
		return true;
	}
	
	/// <summary>
	/// Works on a copy of the definition. The parametriser evaluates the supplied values into the
	/// copy's parameters and reports failures through RuntimeData.Resultaat, as the check below
	/// shows.
	/// </summary>
	private bool VoerUitAfbeeldstijl( DhGeAfbeeldstijlDefinitie Def, DhReRuntimeRecept RuntimeData, DhReVerzameling ParameterCollectie, DhReVerzameling WaardeCollectie)
	{
		// maak een kopie aan van het document
		DhGeAfbeeldstijlDefinitie NieuweDef = new DhGeAfbeeldstijlDefinitie( Def);

		DhReAfbeeldstijlParametriseerder AfbeeldstijlParametriseerder =
			new DhReAfbeeldstijlParametriseerder();
		// The parametriser writes into the copy's parameter collection, so Def itself is not
		// changed.
		AfbeeldstijlParametriseerder.Parameters = NieuweDef.Parameters;
		AfbeeldstijlParametriseerder.RuntimeData = RuntimeData;
		AfbeeldstijlParametriseerder.ParameterCollectie = ParameterCollectie;
		AfbeeldstijlParametriseerder.WaardeCollectie = WaardeCollectie;
		AfbeeldstijlParametriseerder.VarMapping = mVarMapping;
		
		// parametriseer alle expressies van de nieuwe geometrie
		AfbeeldstijlParametriseerder.Parametriseer();
		// A parameter that failed leaves its result in the runtime data.
		if ( !RuntimeData.Resultaat.Resultaat)
			return false;
		// When nothing changed, the copy is discarded and the original definition object is stored
		// unchanged. Only a changed copy is parametrised and stored.
		if ( AfbeeldstijlParametriseerder.IsGewijzigd)
		{
			NieuweDef.Parametriseer( false);
			RuntimeData.Variabelen[ mVarInstantie].Waarde = NieuweDef;
		}
		else
		{
			RuntimeData.Variabelen[ mVarInstantie].Waarde = Def;
		}
		return true;
	}

	/// <summary>
	/// Sets each supplied value directly on the matching variable in the definition's own variable
	/// list, and then generates new specification text from that definition into a new object.
	/// </summary>
	private bool VoerUitBestek( DhBestekRegels Def, DhReRuntimeRecept RuntimeData, DhReVerzameling ParameterCollectie, DhReVerzameling WaardeCollectie)
	{
		int AantalParameters = GeefAantalParameters( ParameterCollectie);
		for ( int i = 0; i < AantalParameters; ++i)
		{
			// pak uit param
			string ParamNaam = GeefParameterNaam( ParameterCollectie, i);
			// Unlike the geometry branch, a parameter name that the lines do not define is an
			// error here.
			DhBasisVariabele Param = Def.Variabelen[ ParamNaam];

			// kijk of het voorkomt in bestek regels
			if ( Param == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = 
					ParamNaam + 
					" parameter bestaat niet bij Parametriseer operatie";
					
				RuntimeData.Resultaat.Object = this;
				
				return false;
			}

			// ok, pak de waarde van pprd
			object ParamWaarde;
			RuntimeData.Resultaat = GeefParameterWaarde( WaardeCollectie, i, RuntimeData, out ParamWaarde);
			if ( !RuntimeData.Resultaat.Resultaat)
			{
				RuntimeData.Resultaat.Object = this;
				return false;
			}

			// The value's type is derived from the value itself, so a later assignment of a
			// different kind of value also changes its recorded type.
			Param.Waarde = ParamWaarde;
			Param.WaardeType = DhWaarde.WaardeToType( Param.Waarde);
		}
		
		DhBestekRegels NieuweBestek = new DhBestekRegels();
		NieuweBestek.GenereerBestekstekst( Def);
		RuntimeData.Variabelen[ mVarInstantie].Waarde = NieuweBestek;

		return true;
	}
	
	/// <summary>
	/// Treats the string as a name followed by rows separated by '|', with expressions inside a row
	/// separated by ','. Each expression is evaluated against the supplied parameters only, not
	/// against all runtime variables. For example, "P|a*2,b|c|" with a=3, b=4 and c=5 becomes "P|6,
	/// 4|5|".
	/// </summary>
	private bool VoerUitString( string DefString, DhReRuntimeRecept RuntimeData, DhReVerzameling ParameterCollectie, DhReVerzameling WaardeCollectie)
	{
		DhReVariabelen Variabelen = new DhReVariabelen();
		
		// Verwerk de parameterlijst van de operatie
		int AantalParameters = GeefAantalParameters( ParameterCollectie);
		for ( int i = 0; i < AantalParameters; ++i)
		{
			// These variables make up the only scope of the expressions in the string.
			DhReVariabele Param = new DhReVariabele();
			Param.Naam = GeefParameterNaam( ParameterCollectie, i);
			object ParamWaarde;
			RuntimeData.Resultaat = GeefParameterWaarde( WaardeCollectie, i, RuntimeData, out ParamWaarde);
			if ( !RuntimeData.Resultaat.Resultaat)
			{
				RuntimeData.Resultaat.Object = this;
				return false;
			}
			
			Param.Waarde = ParamWaarde;
			Param.WaardeType = DhWaarde.WaardeToType( Param.Waarde);
			
			Variabelen.Add( Param);
		}

		// verwerk de DefString: Dhpprd|ExpressieLijst|ExpressieLijst|
		
		int PIndex = DefString.IndexOf( '|');
		// Without a '|' the string has no name part, and the step fails.
		if ( PIndex == -1)
		{
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = "Patroon heeft geen naam bij Parametriseer operatie";
			RuntimeData.Resultaat.Object = this;
			
			return false;
		}

		StringBuilder NieuweDef = new StringBuilder();
		// The name and its '|' are copied unchanged, and only the text after it is evaluated.
		NieuweDef.Append( DefString.Substring(0, PIndex + 1));
		
		string StringDef = DefString.Substring( PIndex + 1);
		char[] ScheidingsTekensRegel = new char[1];
		ScheidingsTekensRegel[0] = '|';
		char[] ScheidingsTekens = new char[1];
		ScheidingsTekens[0] = ',';
		// Empty rows and empty expressions are removed by the split, so "P||a|" yields only one
		// row.
		string[] Regels = StringDef.Split( ScheidingsTekensRegel, StringSplitOptions.RemoveEmptyEntries);
		for ( int rij = 0; rij < Regels.Length; rij++)
		{
			string[] Expressies = Regels[ rij ].Split( ScheidingsTekens, StringSplitOptions.RemoveEmptyEntries);

			for ( int kol = 0; kol < Expressies.Length; kol++)
			{
				// Evaluated expressions are joined with ", ", so the rebuilt text has a space
				// after each comma even where the input had none.
				if ( kol > 0)
					NieuweDef.Append( ", ");
					
				DhReEval Eval = new DhReEval();
				Eval.Expressie = Expressies[ kol];
				Eval.Variabelen = Variabelen;
				if ( !Eval.VoerUit())
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = Eval.Resultaat.Melding + " in regel " + (rij+1).ToString() + " in element " + (kol+1).ToString() + " bij patroon in Parametriseer operatie";
					RuntimeData.Resultaat.Object = this;
					
					return false;
				}
				
				string xpr = Eval.Uitkomst.ToString();
				// A decimal comma in the formatted result, for example "2,5" under a culture that
				// uses one, is turned into "2.5" so it cannot be mistaken for an element
				// separator.
				xpr = xpr.Replace( ',', '.');
				NieuweDef.Append( xpr);
			}
			
			// Every row, including the last, ends with '|' in the output.
			NieuweDef.Append( "|");
		}


		// The rebuilt pattern replaces the instance variable's value as a new string.
		RuntimeData.Variabelen[ mVarInstantie].Waarde = NieuweDef.ToString();

		return true;
	}

	/// <summary>
	/// Outside collection mode, both collections stay null and a fresh result is returned, which
	/// the caller treats as success. In collection mode both variables must exist and hold
	/// collections of equal length, and every parameter name must be a string.
	/// </summary>
	private DhResultaat InitialiseerCollecties( DhReRuntimeRecept RuntimeData, out  DhReVerzameling ParameterCollectie, out DhReVerzameling WaardeCollectie)
	{
		// Out parameters must be assigned before any return, so both start as null, and that is
		// the value the mapping-mode helpers expect.
		ParameterCollectie = null;
		WaardeCollectie = null;
		
		DhResultaat Resultaat =	new DhResultaat();
		if ( WerkenWeMetVerzamelingen)
		{
			DhReVariabele PVar = RuntimeData.Variabelen[ mParameterVerzameling];
			if ( PVar == null)
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Parameterverzameling niet gevonden";
				return Resultaat;
			}
			else if ( !DhReVerzameling.IsVerzameling( PVar.Waarde))
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Parameterverzameling is geen verzameling";
				return Resultaat;
			}
			// Each collection is wrapped in a new DhReVerzameling built from the variable's value.
			ParameterCollectie = new DhReVerzameling( PVar.Waarde);

			DhReVariabele WVar = RuntimeData.Variabelen[ mWaardeVerzameling];
			if ( WVar == null)
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Waardeverzameling niet gevonden";
				return Resultaat;
			}
			else if ( !DhReVerzameling.IsVerzameling( WVar.Waarde))
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Waardeverzameling is geen verzameling";
				return Resultaat;
			}
			
			WaardeCollectie = new DhReVerzameling( WVar.Waarde);
			// Names and values are paired by position, so the lengths must match. Collection
			// elements are numbered from 1, which is why the type check runs from 1 to Count.
			if ( ParameterCollectie.Count != WaardeCollectie.Count)
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Parameter- en Waarde-verzameling zijn niet even lang";
				return Resultaat;
			}
			
			// Tests
			for ( int i = 1; i <= ParameterCollectie.Count; i++)
				if ( ! (ParameterCollectie[i] is string))
				{
					Resultaat.Resultaat = false;
					Resultaat.Melding = "Parameterverzameling moet uit teksten bestaan";
					return Resultaat;
				}
		}
		return Resultaat;
	}
	
	/// <summary>
	/// Returns the number of names in the collection in collection mode, and otherwise the number
	/// of mapping entries. The caller's loops count from 0.
	/// </summary>
	private int						GeefAantalParameters( DhReVerzameling ParameterCollectie)
	{
		if ( WerkenWeMetVerzamelingen)
			return ParameterCollectie.Count;
		else
			return mVarMapping.Count;
	}
	
	/// <summary>
	/// The loop index starts at 0 while collection elements start at 1, so index 0 reads element 1.
	/// In mapping mode the name is the entry's Bron.
	/// </summary>
	private string					GeefParameterNaam( DhReVerzameling ParameterCollectie, int Index)
	{
		if ( WerkenWeMetVerzamelingen)
			return ParameterCollectie[ Index+1] as string;
		else
			return mVarMapping[ Index].Bron;
	}
	
	/// <summary>
	/// In collection mode the value is taken from the collection as it is. In mapping mode the
	/// entry's Doel expression is evaluated against all runtime variables, and a failed evaluation
	/// returns the evaluator's result with this operation attached.
	/// </summary>
	private DhResultaat				GeefParameterWaarde( DhReVerzameling WaardeCollectie, int Index, DhReRuntimeRecept RuntimeData, out object Waarde)
	{
		if ( WerkenWeMetVerzamelingen)
		{
			Waarde = WaardeCollectie[ Index+1];
		}
		else
		{
			Waarde = null;
			string Expressie = mVarMapping[ Index].Doel;
			// An empty expression is not an error: the parameter gets a null value and the result
			// reports success.
			if ( Expressie != "")
			{
				DhReEval Parser = new DhReEval();
				Parser.Expressie = Expressie;
				Parser.Variabelen = RuntimeData.Variabelen;
				if ( !Parser.VoerUit())
				{
					DhResultaat Resultaat = Parser.Resultaat;
					Resultaat.Melding += " bij Parametriseer operatie";
					Resultaat.Object = this;
					return Resultaat;
				}
			
				Waarde = Parser.Uitkomst;
			}
		}

		// A fresh result marks success, and callers replace RuntimeData.Resultaat with it.
		return new DhResultaat();
	}
	
	/// <summary>
	/// Collection mode needs both collection names. If only one is set, the mapping is used and the
	/// other name is ignored at run time.
	/// </summary>
	private bool 					WerkenWeMetVerzamelingen
	{
		get { return mWaardeVerzameling != "" && mParameterVerzameling != ""; }
	}
#endregion
}
} // Einde namespace FenteNia
