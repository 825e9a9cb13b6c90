/*
 * Base class for recipe operations. It holds a comment, an active flag, a break flag and links to
 * the previous and next operation, and it saves itself as binary, XML and indented text. Run and
 * check throw unless a subclass overrides them. Child operations are reached through the virtual
 * Operaties property, which is null here, so the recursive helpers (equality, used recipes and
 * files, search) go down into children only when a subclass supplies a list. Binary and XML reads
 * must mirror the write order, with the base data last in binary and first in XML.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhDocument;
using TorleVel;
using BelroRia;
using DhEval;
using IFenteNia;
using System.Runtime.InteropServices;

// --------------------------------------------------------------------------
namespace FenteNia
{
	// --------------------------------------------------------------------------
	/// <summary>
	/// Object dat gebruikt wordt in DhReOperaties.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatie : DhBasisObject, IDhReOperatie
	{	private const string   mKlasseNaam = "FenteNia.DhReOperatie";
		/// <summary>
		/// Free text shown after " // " in the text format and searched by the ZoekenInMemo action;
		/// it takes part in Equals and the Context methods.
		/// </summary>
		private string         mCommentaar;
		/// <summary>
		/// False marks the operation as comment only: IsAlleenCommentaar returns true, the text
		/// format prefixes the line with "/ ", and Controleer in subclasses skips it.
		/// </summary>
		private bool           mUitvoeren;
		/// <summary>
		/// Saved in binary (version 3 and up) and printed by Dump, but it is not part of Equals,
		/// ContextEquals, ContextCopy or the XML format.
		/// </summary>
		private bool           mOnderbreek;
		/// <summary>
		/// Links to the neighbouring operations. They are not saved, compared or copied, and
		/// whoever builds the sequence sets them through the properties.
		/// </summary>
		private DhReOperatie   mVolgendeOperatie;
		private DhReOperatie   mVorigeOperatie;
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatie are created using this constructor.
		/// </summary>
		public DhReOperatie()
		{	mOnderbreek        = false;
			// A new operation starts active, with an empty comment, no break flag and no
			// neighbours.
			mCommentaar        = "";
			mUitvoeren         = true;
			mVolgendeOperatie  = null;
			mVorigeOperatie    = null;
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatie are created using this constructor.
		/// </summary>
		/// <param name="ObjectId">
		/// GUID as a unique identifier for this object.
		/// </param>
		public DhReOperatie(Guid ObjectId)
			: base(ObjectId)
		{	mOnderbreek        = false;
			mCommentaar        = "";
			mUitvoeren         = true;
			mVolgendeOperatie  = null;
			mVorigeOperatie    = null;
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatie are created using this constructor.
		/// </summary>
		/// <param name="Object">
		/// Object to copy.
		/// </param>
		public DhReOperatie(DhReOperatie   Object)
			: base(Object)
		{	mOnderbreek        = Object.mOnderbreek;
			mCommentaar        = Object.mCommentaar;
			mUitvoeren         = Object.mUitvoeren;
			// A copy starts unlinked, so it can be placed in another sequence without pointing
			// into the list of the source.
			mVolgendeOperatie  = null;
			mVorigeOperatie    = null;
		}

		#region Properties

		// --------------------------------------------------------------------------
		public virtual string Naam
		{	get { return "Operatie"; }
			// The name is fixed per subclass through the getter override, so the setter always
			// throws.
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}
		// --------------------------------------------------------------------------
		public virtual string HelpTekst
		{	get { return "Had je gedacht"; }
		}
		// --------------------------------------------------------------------------
		public String Commentaar
		{	get { return mCommentaar; }
			set { mCommentaar = value; }
		}
		/// <summary>
		/// Setting this to false turns the operation into a comment only line, as
		/// IsAlleenCommentaar returns its negation.
		/// </summary>
		public bool Uitvoeren
		{	get { return mUitvoeren; }
			set { mUitvoeren = value; }
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Deze property is alleen van belang voor
		/// de operaties die onderliggende hebben.
		/// </summary>
		public virtual DhReOperaties
			Operaties
		{	
            // A plain operation has no children; callers test for null before they recurse, and
            // assigning a list throws.
            get { return null; }
			set { throw new DhException("Deze operatie heeft geen onderliggende operaties");}
		}
		// --------------------------------------------------------------------------
		public DhReOperatie
			VolgendeOperatie
		{
            // No check keeps VolgendeOperatie and VorigeOperatie consistent with each other; each
            // is set on its own.
            get { return mVolgendeOperatie; }
			set { mVolgendeOperatie = value; }
		}
		// --------------------------------------------------------------------------
		public DhReOperatie
			VorigeOperatie
		{
            get { return mVorigeOperatie; }
			set { mVorigeOperatie = value; }
		}
		// --------------------------------------------------------------------------
		public virtual DhReVariabelenMapping
			VarMapping
		{	
            // The base class has no variable mapping: reading gives null and assigning throws.
            get { return null; }
			set { throw new DhException("Deze operatie heeft geen mapping van variabelen");}
		}
		// --------------------------------------------------------------------------
		public bool Onderbreek
		{	get { return mOnderbreek; }
			set { mOnderbreek = value; }
		}
		// --------------------------------------------------------------------------
		public virtual bool IsAlleenCommentaar
		{	get { return !mUitvoeren; }
		}

		#endregion


		#region IDhBasisObject
		// --------------------------------------------------------------------------
		public override bool Equals(IDhBasisObject   obj)
		{	if (obj is DhReOperatie)
			{	DhReOperatie Operatie = obj as DhReOperatie;
				// For another DhReOperatie only the comment and the active flag are compared here
				// before the base comparison; for other objects the base comparison alone decides.
				if (mCommentaar != Operatie.mCommentaar) return false;
				if (mUitvoeren  != Operatie.mUitvoeren)  return false;
			}
			// Reached both when the fields match and when obj is not a DhReOperatie at all.
			return base.Equals(obj);
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		public override IDhBasisObject Copy()
		{	return new DhReOperatie(this);
		}


		#endregion
		#region IDhBasisContextObject
		// --------------------------------------------------------------------------
		public override bool
			ContextEquals(IDhBasisObject    Obj)
		{	if (Obj is DhReOperatie)
			{	DhReOperatie Operatie = Obj as DhReOperatie;
				// Compares only the editable context fields (comment and active flag); the object
				// id and the children are not compared.
				if (mCommentaar != Operatie.mCommentaar) return false;
				if (mUitvoeren  != Operatie.mUitvoeren)  return false;
				return true;
			}
			// Passing anything that is not a DhReOperatie throws instead of returning false.
			throw new DhException("Illegale aanroep van DhReOperatie.ContextEquals");
		}
		// --------------------------------------------------------------------------
		public override IDhBasisObject 
			ContextCopy()
		{	DhReOperatie   Operatie = new DhReOperatie(ObjectId);
			// The context copy keeps the same ObjectId and carries only the comment and the active
			// flag; subclasses wrap this result to build their own type.
			Operatie.mCommentaar    = mCommentaar;
			Operatie.mUitvoeren     = mUitvoeren;
		  return Operatie;
		}
		// --------------------------------------------------------------------------
		public override void ContextReplace(IDhBasisObject   Obj)
		{	if (Obj is DhReOperatie)
			{	DhReOperatie Operatie = Obj as DhReOperatie;
				// Overwrites only the comment and the active flag; any other type throws.
				mCommentaar = Operatie.mCommentaar;
				mUitvoeren  = Operatie.mUitvoeren;
				return;
			}
			throw new DhException("Illegale aanroep van DhReOperatie.ContextReplace");
		}


		#endregion
		#region Serialisatie
		// --------------------------------------------------------------------------
		public override void Write(BinaryWriter   Bestand)
		{	int Versie = 5;
			// Version 5 layout: version, Onderbreek, Commentaar, Uitvoeren, then the base data
			// last. Read consumes exactly this order, so both methods must change together.
			Bestand.Write(Versie);
			Bestand.Write(mOnderbreek);
			Bestand.Write(mCommentaar);
			Bestand.Write(mUitvoeren);
			// base altijd achteraan
			base.Write(Bestand);
		}
		// --------------------------------------------------------------------------
		public override void Read(BinaryReader   Bestand)
		{
			int Versie = Bestand.ReadInt32();
			// Versions 1 to 5 are accepted, and each step adds one field.
			if (Versie < 1 || Versie > 5)
			{	throw new DhException("Illegaal versienummer bij lezen van DhReOperatie");}
			// Example: a version 3 stream gives Onderbreek, then Commentaar "" and Uitvoeren true
			// as defaults, then the base data; a version 1 stream has no base data, so a fresh
			// Guid is made.
			if (Versie >= 3) mOnderbreek = Bestand.ReadBoolean();
			else             mOnderbreek = false;
			if (Versie >= 4) mCommentaar = Bestand.ReadString();
			else             mCommentaar = "";
			if (Versie >= 5) mUitvoeren  = Bestand.ReadBoolean();
			else             mUitvoeren  = true;
			// base altijd achteraan
			if (Versie >= 2) base.Read(Bestand);
			else             ObjectId = Guid.NewGuid();
		}
		// --------------------------------------------------------------------------
		public override void XmlWrite(XmlNode ParentNode)
		{	XmlElement XmlThis     = DhXml.XmlCreateElement  (ParentNode, mKlasseNaam);
			// The XML version (3) is counted apart from the binary version (5).
			DhXml.XmlWriteVersion (XmlThis, 3);
			// The base data is written before the attributes so that it becomes the first child
			// node, which XmlRead expects at ChildNodes[0].
			base.XmlWrite(XmlThis);
			DhXml.XmlWriteAttribute(XmlThis, "Commentaar", mCommentaar);
			DhXml.XmlWriteAttribute(XmlThis, "Uitvoeren" , mUitvoeren);
		}
		// --------------------------------------------------------------------------
		public override void XmlRead(XmlNode Node)
		{	XmlElement XmlThis = DhXml.XmlGetElement   (Node);
			int Versie         = DhXml.XmlReadVersion  (XmlThis, 3, mKlasseNaam);
			// The base element is taken by position, so no other child may be added in front of
			// it.
			if (Versie >= 1) base.XmlRead(XmlThis.ChildNodes[0]);
			if (Versie >= 2) mCommentaar = DhXml.XmlReadString(XmlThis, "Commentaar", mKlasseNaam);
			else             mCommentaar = "";
			// Version 1 XML gets an empty comment and version 1 or 2 gets an active operation, the
			// same defaults as the constructors.
			if (Versie >= 3) mUitvoeren  = DhXml.XmlReadBool  (XmlThis, "Uitvoeren", mKlasseNaam);
			else             mUitvoeren  = true;
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Dump the content of the object.
		/// This method is used for debugging purposes only.
		/// </summary>
		public override void Dump()
		{
			// Prints this level's fields, then the base's fields.
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhReOperatie");
			System.Console.Write("Onderbreek: ");
			System.Console.WriteLine(mOnderbreek);
			System.Console.Write("Commentaar: ");
			System.Console.WriteLine(mCommentaar);
			System.Console.Write("Uitvoeren: ");
			System.Console.WriteLine(mUitvoeren);
			base.Dump();
		}

		#endregion
		#region Text Serialisatie
		// --------------------------------------------------------------------------
		/* Het text-format voor de meta-taal ziet er als volgt uit:

		 Element    : [<tab>]Naam( opties )[ //TAB#Commentaar]<CR>
					  {
						[<tab>]Element, of
						[<tab>]Element( opties, ...) ;parameter, ... <CR>
						{
							<tab> Element
							Element...
						}
					  }
		 opties	    : element van het type variant
		 parameters	: element van het type variant

		 
		 Tab's en CR's worden gebruikt als layout voor de text, en hebben geen
		 betekenis voor de data.
		 '/'-commentaar (door CR gescheiden) blijft behouden in het text-format.

		 Opmerkingen:
		 Als het eerste karakter van een element een '/' is, dan wordt de eerste
		 serie '/' gezien als commentaar. In dat geval worden operaties als inactief
		 beschouwd (Uitvoeren is dan false).
		 Na de begin-accolade openen is alles dat volgt commentaar, tot het eerste
		 CR.
		 */
		// --------------------------------------------------------------------------
		public virtual void Write(TextWriter   Schrijver, int Nivo)
		{	WriteBegin(Schrijver);
			// An inactive line starts with "/ " (WriteBegin), then indentation for Nivo, then
			// ToString, then a newline or " // " plus the comment (WriteEnd). Example: an inactive
			// Anders with comment "test" gives "/ ", the indentation, "Anders // test".
			Schrijver.WriteTabs(Nivo, false);
			Schrijver.Write(ToString());
			WriteEnd(Schrijver);
			// Children are written one level deeper, which makes the text format nested.
			if (Operaties != null) Operaties.Write(Schrijver, Nivo+1);
		}
		// --------------------------------------------------------------------------
		public virtual DhResultaat
			ReadText(DhReTekstOperatieLezer Lezer)
		{	DhResultaat Resultaat = new DhResultaat();
			// The default multi-line reader always fails with this message; subclasses that span
			// several lines override it.
			Resultaat.Resultaat   = false;
			Resultaat.Melding     = "Onbekende operatie over meerdere regels";
		  return Resultaat;
		}
		// --------------------------------------------------------------------------
		public override String ToString()
		{	return this.Naam; }
        #endregion Text Serialisatie
        // --------------------------------------------------------------------------
		public virtual bool
			ReceptEquals(DhReOperatie    Operatie)
		{	if (!this.ContextEquals(Operatie)) return false;
			// ContextEquals of the runtime type is called first and may throw when the two
			// operations differ in type. Children are compared only when this operation has a
			// list.
			if (this.Operaties==null) return true;
		  return this.Operaties.ReceptEquals(Operatie.Operaties);
		}
		// --------------------------------------------------------------------------
		public virtual bool
			VoerUit(DhReRuntimeRecept    RuntimeData)
		{	throw new DhException("Geen override van DhReOperatie.VoerUit");}
		// --------------------------------------------------------------------------
		public virtual void
			Controleer(DhResultaten    Resultaten,
				       DhReVariabelen   Variabelen)
		{	throw new DhException("Geen override van DhReOperatie.Controleer");}
		// --------------------------------------------------------------------------
		public virtual bool
			Ontkever(DhReDebug  DebugInfo)
		{	if (DebugInfo.BeginGevonden)
			{	
				#pragma warning disable CS0618
                // When the debug start point has been found, the operation runs normally against
                // the runtime data of the last call-stack entry, wrapped in a stack-trace push and
                // pop.
                DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, this.GetType().Name, "");
				
				DhReRuntimeRecept   RuntimeData = DebugInfo.CallStack.Last.RuntimeData;
				bool x = VoerUit(RuntimeData);
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return x;
			}
			// Before the start point is found, nothing runs and true lets the debugger go on.
			return true;
		}
		// --------------------------------------------------------------------------
		public virtual bool
			KanConverteren(DhReOperatie    Doel)
		{	return false;}
		// --------------------------------------------------------------------------
		public virtual void
			Converteer(DhReOperatie   Doel)
		{
		}
		// --------------------------------------------------------------------------
		public virtual void
			GeefGebruikteRecepten(DhReRecepten  Recepten)
		{	if (Operaties != null)
			{	Operaties.GeefGebruikteRecepten(Recepten);}
		}
		// --------------------------------------------------------------------------
		public virtual void
			GeefGebruikteBestanden(List<String>  Bestanden,
			                       DhReVariabelen Variabelen, bool FilterDubbele)
		{	if (Operaties != null) Operaties.GeefGebruikteBestanden(Bestanden, Variabelen, FilterDubbele);}
		// --------------------------------------------------------------------------
		public virtual void
			ZoekenVervangen(DhReZoekenVervangen   ZoekenVervangenInfo,
				            DhResultaten          Resultaten)
		{	switch (ZoekenVervangenInfo.Aktie)
			{	case eZoekenVervangenAktie.ZoekenOperatie:
				{	DhReOperatie  Operatie = ZoekenVervangenInfo.ZoekObject as DhReOperatie;
					// The search object must be an operation; any other type or null throws.
					if (Operatie == null)
						throw new DhException("Zoeken met null object niet toegestaan");
					// The match uses the exact full type name, so searching for a base type does
					// not match its subclasses.
					if (Operatie.GetType().FullName == this.GetType().FullName)
					{	DhResultaat Result = new  DhResultaat();
						Result.Object	 = this;
						Result.Melding	 = this.ToString();
						Resultaten.Add(Result);
					}
					break;}
				case eZoekenVervangenAktie.ZoekenInMemo:
				{	String  Zoek = (String) ZoekenVervangenInfo.ZoekObject;
					// A case-insensitive ordinal substring search in the comment; ZoekObject is
					// cast to string and any other type fails that cast.
					if (mCommentaar.IndexOf(Zoek, StringComparison.OrdinalIgnoreCase) >= 0)
					{	DhResultaat Result = new  DhResultaat();
						Result.Object	 = this;
						Result.Melding	 = this.mCommentaar;
						Resultaten.Add(Result);
				}	}
				break;
			}
			// Children are searched for every action, including actions this level ignores.
			if (Operaties!=null)
				Operaties.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
		// --------------------------------------------------------------------------
		public static string
			ScheidingsTekenToString(String  ScheidingsTeken)
		{	String  Tekst = String.Empty;
			switch (ScheidingsTeken)
			{	case "\t": 	Tekst = "TAB";		break;
				case " ":	Tekst = "SPATIE";   break;
				case "\r": 	Tekst = "ENTER";	break;
				default:	Tekst = ScheidingsTeken;	break;
			}
		  return Tekst;
		}
		// --------------------------------------------------------------------------
		public static string
			StringToScheidingsTeken(String  Waarde)
		{	switch (Waarde)
			{	case "TAB":		return "\t";
				case "SPATIE":	return " ";
				case "ENTER":   return "\r";
				default:		return Waarde;
			}
		}
		// --------------------------------------------------------------------------
		protected void
			WriteBegin(TextWriter   Schrijver)
		{	if (!Uitvoeren) Schrijver.Write("/ ");}
		// --------------------------------------------------------------------------
		protected void
			WriteEnd(TextWriter   Schrijver)
		{	if (Commentaar=="") Schrijver.WriteLine();
			else                Schrijver.WriteLine(" // "+Commentaar);
		}


	}  // class DhReOperatie
}  // namespace FenteNia

// --------------------------------------------------------------------------
