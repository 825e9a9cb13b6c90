using System;
using System.Xml;
using System.IO;
using LorsaLin;
using DhAfbeeldstijl;
using DhDaken;
using DhDocument;
using DhGeometrie;
using TorleVel;
using DhGeometrieBewerkingen;
using DhAlfaGeometrie;
using DhDbData;
using DhObject;
using DhEval;
using BelroRia;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FenteNia
{
  [ClassInterface( ClassInterfaceType.None )]
	public class DhReOperatieModeldefinitieVervangen : DhReOperatie
	{
    private const string mKlasseNaam = "FenteNia.DhReOperatieModeldefinitieVervangen";

    // Geometrie-variabele
    private string mDhg;

    // Snede
    private string mSnedeNaam;

    // Naam van modeldefinitieElement dat vervangen gaat worden
    private string mCodeIn;

    // Naam van de modeldefinitieElement waarmee vervangen gaat worden
    private string mCodeVervang;

    // Geometrie-variabele met alternatieve modeldefinities. Indien leeg dan de nieuwe zoeken in
    // hetzelfde object.
    private string mDhgVervang;

    // Als er in het doel-object al een modeldefinitieElement met de vervangende code voor komt
    // moet die
    // dan overschreven worden?
    private bool mOverschrijfDefinities;


    /// <summary>
    /// Constructor zonder parameters die niets doet.
    /// </summary>
		public DhReOperatieModeldefinitieVervangen()
		{
			Dhg = "";
			SnedeNaam = "";
      CodeIn = "";
      CodeVervang = "";
      DhgVervang = "";
      OverschrijfDefinities = false;
		}

		/// <summary>
    /// Constructor met ObjectId parameter.<br/>
    /// <b>Parameters:</b><br/>
    /// ObjectId: Te gebruiken ObjectId<br/>
		/// <b>Access: </b>Friend<br/>
		/// </summary>
		public DhReOperatieModeldefinitieVervangen( Guid ObjectId ) : base( ObjectId )
    {
			mDhg = "";
			mSnedeNaam = "";
      mCodeIn = "";
      mCodeVervang = "";
      mDhgVervang = "";
      mOverschrijfDefinities = false;
    }

    /// <summary>
    /// Constructor die het object kopiëert.<br/>
    /// <b>Parameters: </b><br/>
    /// Object: Te kopiëren operatie<br/>
    /// <b>Access: </b>Public<br/>
    /// </summary>
    public DhReOperatieModeldefinitieVervangen( DhReOperatieModeldefinitieVervangen Object )
      : base( Object )
    {
      mDhg = Object.Dhg;
      mSnedeNaam = Object.SnedeNaam;
      mCodeIn = Object.CodeIn;
      mCodeVervang = Object.CodeVervang;
      mDhgVervang = Object.DhgVervang;
      mOverschrijfDefinities = Object.OverschrijfDefinities;
    }

    /// <summary>
    /// Constructor die het laatste deel van het object kopiëert.<br/>
    /// <b>Parameters: </b><br/>
    /// Operatie: Te kopiëren operatie<br/>
    /// <b>Access: </b>Private<br/>
    /// </summary>
    private DhReOperatieModeldefinitieVervangen(
      DhReOperatie Operatie )
    {
      // Used only by ContextCopy: takes id and base context from the copied base object and leaves
      // the own fields empty for the caller to fill.
      ObjectId = Operatie.ObjectId;
      base.ContextReplace( Operatie );
      mDhg = "";
      mSnedeNaam = "";
      mCodeIn = "";
      mCodeVervang = "";
      mDhgVervang = "";
      mOverschrijfDefinities = false;
    }

    /// <summary>
    /// Constructor die dit object vult vanuit de tekst uit een recept.<br/>
    /// <b>Parameters:</b><br/>
    /// Lezer: Lezer waarmee we de hele expressie hebben gelezen.<br/>
    /// VoorCommentaar: Lijst met tekst die vóór het commentaar staat.<br/>
    /// <b>Access: </b>Public<br/>
    /// </summary>
    public DhReOperatieModeldefinitieVervangen( DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar )
    {
			mSnedeNaam = "";
      mCodeIn = "";
      mCodeVervang = "";
      mDhgVervang = "";
      mOverschrijfDefinities = false;
			mDhg = "";
      // Drops the first 28 characters of the first text line, which the parser treats as the fixed
      // keyword prefix of this step; the rest is split on " door " and " in ".
      VoorCommentaar[0] = VoorCommentaar[0].Substring( 28, VoorCommentaar[0].Length - 28 );

      // A step without " door " is reported through the reader and the constructor returns with
      // all fields left empty.
      int OutIndex = Lezer.ZoekKeyword( VoorCommentaar, " door " );
      if ( OutIndex < 0 )
      {
        Lezer.MaakFoutmelding( "Illegale Modeldefinitie vervangen operatie" );
        return;
      }
      List<string> In = new List<string>();
      List<string> Rest = new List<string>();
      Lezer.SplitsOpKeyword( VoorCommentaar, OutIndex, " door ", In, Rest );
      mCodeIn = Lezer.MaakVolledigeString( In );

      int In2Index = Lezer.ZoekKeyword( Rest, " in " );
      if ( In2Index < 0 )
      {
        Lezer.MaakFoutmelding( "Illegale Modeldefinitie vervangen operatie" );
        return;
      }
      List<string> VervangMet = new List<string>();
      List<string> Rest2 = new List<string>();
      Lezer.SplitsOpKeyword( Rest, In2Index, " in ", VervangMet, Rest2 );
      mCodeVervang = Lezer.MaakVolledigeString( VervangMet );

      String UitTekst = " geforceerd uit ";
      int UitIndex= Lezer.ZoekKeyword( Rest2, UitTekst );
      // Checks " geforceerd uit " before " uit " because the longer keyword also contains " uit ";
      // the other order would leave "geforceerd" stuck to the geometry name and not set the
      // overwrite flag.
      mOverschrijfDefinities = true;
      if ( UitIndex < 0 )
      {
        UitTekst = " uit ";
        mOverschrijfDefinities = false;
			  UitIndex= Lezer.ZoekKeyword( Rest2, UitTekst );
        if ( UitIndex < 0 )
        {
          // With no source geometry the flag can still be given on its own, as in "... in G
          // geforceerd"; the geometry text is whatever comes before the keyword.
          UitTekst = " geforceerd";
          mOverschrijfDefinities = true;
          int NrIndex= Lezer.ZoekKeyword( Rest2, UitTekst );
          if ( NrIndex < 0 )
          {
            mOverschrijfDefinities = false;
            string DhgNaam;
            string Snede;
            Lezer.LeesGeometrieEnSnede( Rest2, out DhgNaam, out Snede );
            mDhg = DhgNaam;
            mSnedeNaam = Snede;
          }
          else
          {
            List<string> Ding = new List<string>();
            List<string> Rest3 = new List<string>();
            Lezer.SplitsOpKeyword( Rest2, NrIndex, UitTekst, Ding, Rest3 );
            string DhgNaam;
            string Snede;
            Lezer.LeesGeometrieEnSnede( Ding, out DhgNaam, out Snede );
            mDhg = DhgNaam;
            mSnedeNaam = Snede;
          }
				}
			}
      // Only reached when some form of " uit " was found; everything after it names the geometry
      // the new definitions are copied from.
      if ( UitIndex >= 0 )
      {
        List<string> Ding = new List<string>();
        List<string> Rest3 = new List<string>();
        Lezer.SplitsOpKeyword( Rest2, UitIndex, UitTekst, Ding, Rest3 );
        string DhgNaam;
        string Snede;
        Lezer.LeesGeometrieEnSnede( Ding, out DhgNaam, out Snede );
        mDhg = DhgNaam;
        mSnedeNaam = Snede;
        mDhgVervang = Lezer.MaakVolledigeString( Rest3 );
      }
    }

    /// <summary>
    /// Naam van de operatie
    /// </summary>
    public override String Naam
    {
      get
      {
        return "Modeldefinitie Vervangen";
      }
      set
      {
        // The name is fixed per kind of operation and can't be changed.
        throw new DhException( "Operatie naam kun je niet veranderen" );
      }
    }

		public String Dhg
		{
			get
			{
				return mDhg;
			}
			set
			{
				mDhg = value;
			}
		}

		public String SnedeNaam
		{
			get
			{
				return mSnedeNaam;
			}
			set
			{
				mSnedeNaam = value;
			}
		}

    /// <summary>
    /// Property voor veranderen van de naam van de modeldefinitieElement die je wilt vervangen.
    /// </summary>
    public String CodeIn
    {
      get
      {
        return mCodeIn;
      }
      set
      {
        mCodeIn = value;
      }
    }

    /// <summary>
    /// Property voor veranderen van de naam van het modeldefinitieElement waarmee te wilt vervangen
    /// </summary>
    public String CodeVervang
    {
      get
      {
        return mCodeVervang;
      }
      set
      {
        mCodeVervang = value;
      }
    }

    /// <summary>
    /// Geometrie-variabele met alternatieve modeldefinities. Indien leeg dan de nieuwe
    /// zoeken in hetzelfde object
    /// </summary>
    public String DhgVervang
    {
      get
      {
        return mDhgVervang;
      }
      set
      {
        mDhgVervang = value;
      }
    }

    /// <summary>
    /// Als er in het doel-object al een modeldefinitieElement met de vervangende code voor komt moet het dan overschreven worden?
    /// </summary>
    public bool OverschrijfDefinities
    {
      get
      {
        return mOverschrijfDefinities;
      }
      set
      {
        mOverschrijfDefinities = value;
      }
    }

    /// <summary>
    /// Tekst die gegeven wordt als er om help gevraagd wordt.
    /// </summary>
    public override String HelpTekst
    {
      get
      {
        return "De operatie ModelDefinitie Vervangen vervangt een modeldefinitie in een geometrie of snede. Je moet de code opgeven die je wilt vervangen (er mogen ook wildcards ? en * inzitten) en de code waarmee ze je wilt vervangen (met wildcards dan op dezelfde plaats). Eventueel kan je een geometrie aangeven waar de nieuwe modeldefinities in staan. Ze worden dan daaruit gekopiëerd. Daarbij kan je dan aangeven of eventueel bestaande modeldefinities overschreven mogen worden";
      }
    }

		/// <summary>
    /// Deze functie vergelijkt het huidige object met het object dat in <i>Obj</i> meegegeven wordt.<br/>
    /// <b>Parameters: </b><br/>
    /// Obj: Object waarmee vergeleken wordt.<br/>
		/// <b>Access: </b>Public<br/>
		/// </summary>
		public override Boolean Equals( IDhBasisObject obj )
		{
			if ( obj is DhReOperatieModeldefinitieVervangen )
      {
        if ( ! base.Equals( obj ))
        {
          return false;
        }
        DhReOperatieModeldefinitieVervangen dh = obj as DhReOperatieModeldefinitieVervangen;
				if ( dh.mDhg != mDhg)
				{
					return false;
				}
				if ( dh.mSnedeNaam != mSnedeNaam )
				{
					return false;
				}
				if ( dh.mCodeIn != mCodeIn )
				{
					return false;
				}
				if ( dh.mCodeVervang != mCodeVervang )
        {
          return false;
        }
        if ( dh.mDhgVervang != mDhgVervang )
        {
          return false;
        }
        if ( dh.mOverschrijfDefinities != mOverschrijfDefinities )
        {
          return false;
        }
			  return true;
      }
			// An object of another type is never equal.
			return false;
		}

    /// <summary>
    /// Copieert het huidige object en geeft er een referentie naar terug.
    /// </summary>
    public override IDhBasisObject Copy()
    {
      return new DhReOperatieModeldefinitieVervangen( this );
    }

		/// <summary>
    /// Deze functie vergelijkt het huidige object met het object dat in <i>Obj</i> meegegeven wordt (Alleen voor gebruik in de database).<br/>
    /// <b>Parameters: </b><br/>
    /// Obj: Object waarmee vergeleken wordt.<br/>
		/// <b>Access: </b>Friend<br/>
		/// </summary>
		public override Boolean ContextEquals( IDhBasisObject Obj )
    {
			if ( Obj is DhReOperatieModeldefinitieVervangen )
			{
				DhReOperatieModeldefinitieVervangen r = Obj as DhReOperatieModeldefinitieVervangen;
				if ( r.mDhg != mDhg ) return false;
				if ( r.mSnedeNaam != mSnedeNaam ) return false;
				if ( r.mCodeIn != mCodeIn ) return false;
				if ( r.mCodeVervang != mCodeVervang ) return false;
				if ( r.mDhgVervang != mDhgVervang ) return false;
			  // Unlike Equals, only an object of this exact class is allowed; any other type
			  // throws.
			  return r.mOverschrijfDefinities == mOverschrijfDefinities && base.ContextEquals( Obj );
			}
			throw( new DhException( "Illegale aanroep van DhReOperatieModeldefinitieVervangen.ContextEquals" ) );
    }

    /// <summary>
    /// Maakt een kopie van het operatie object (Alleen voor gebruik in de Database).<br/>
    /// Aangeroepen van DhReOperatieModeldefinitieVervangen.ContextCopy<br/>
    /// <b>Parameters: </b><br/>
    /// <b>Returns: </b>Kopie van het object<br/>
    /// <b>Access: </b>Friend<br/>
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      // The base copy is wrapped first, then the own fields are set, since the private constructor
      // clears them.
      DhReOperatieModeldefinitieVervangen rReturn = new DhReOperatieModeldefinitieVervangen( base.ContextCopy() as DhReOperatie );
      rReturn.mDhg = mDhg;
      rReturn.mSnedeNaam = mSnedeNaam;
      rReturn.mCodeIn = mCodeIn;
      rReturn.mCodeVervang = mCodeVervang;
      rReturn.mDhgVervang = mDhgVervang;
      rReturn.mOverschrijfDefinities = mOverschrijfDefinities;
      return rReturn;
    }

    /// <summary>
    /// Vervangt bij referenties een object door een ander object (Alleen voor gebruik in de database).<br/>
    /// <b>Parameters: </b><br/>
    /// Obj: Nieuwe versie van het object.<br/>
    /// <b>Access: </b>Friend<br/>
    /// </summary>
    public override void ContextReplace( IDhBasisObject Obj )
    {
      if ( Obj is DhReOperatieModeldefinitieVervangen )
			{
				DhReOperatieModeldefinitieVervangen r = Obj as DhReOperatieModeldefinitieVervangen;
				mDhg = r.mDhg;
				mSnedeNaam = r.mSnedeNaam;
				mCodeIn = r.mCodeIn;
				mCodeVervang = r.mCodeVervang;
				mDhgVervang = r.mDhgVervang;
			  mOverschrijfDefinities = r.mOverschrijfDefinities;
			  base.ContextReplace( Obj );
        return;
			}
			throw( new DhException( "Illegale aanroep van DhReOperatieModeldefinitieVervangen.ContextReplace" ) );
    }

    /// <summary>
    /// Schrijft de waarden van de data-members van dit object naar <i>Bestand</i>.<br/>
    /// <b>Parameters: </b><br/>
    /// Bestand: Het te gebruiken bestand.<br/>
    /// <b>Access: </b>Public<br/>
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      // The field order and version must match Read; the base data always comes after this class's
      // fields.
      Int32 Versie = 1;
      Bestand.Write( Versie );
      Bestand.Write( mDhg );
			Bestand.Write( mSnedeNaam );
			Bestand.Write( mCodeIn );
			Bestand.Write( mCodeVervang );
			Bestand.Write( mDhgVervang );
		  Bestand.Write( mOverschrijfDefinities );
		  base.Write( Bestand );
    }

    /// <summary>
    /// Leest de waarden voor dit object uit het <i>Bestand</i>.<br/>
    /// <b>Parameters: </b><br/>
    /// Bestand: Het te gebruiken bestand.<br/>
    /// <b>Access: </b>Public<br/>
    /// </summary>
    public override void Read(BinaryReader Bestand)
    {
      Int32 Versie = Bestand.ReadInt32();
      // Only version 1 exists; any other number throws before fields are read, so the stream is
      // never misread.
      if ( Versie < 1 || Versie > 1 )
      {
        throw ( new DhException( "Illegaal versienummer bij lezen van DhReOperatieModeldefinitieVervangen" ) );
      }
      if ( Versie >= 1 )
			{
				mDhg = Bestand.ReadString();
				mSnedeNaam = Bestand.ReadString();
				mCodeIn = Bestand.ReadString();
				mCodeVervang = Bestand.ReadString();
				mDhgVervang = Bestand.ReadString();
				mOverschrijfDefinities = Bestand.ReadBoolean();
			}
		  base.Read( Bestand );
		}

    /// <summary>
    /// Wegscrijven naar een stuk XML.<br/>
    /// <b>Parameters: </b><br/>
    /// ParentNode: XmlNode waar bij toegevoegd kan worden.<br/>
    /// <b>Access: </b>Public<br/>
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement DhElement = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
      DhXml.XmlWriteVersion( DhElement, 1 );
      // The base data is written as the first child element, which XmlRead reads back through
      // ChildNodes[0].
      base.XmlWrite( DhElement );
			DhXml.XmlWriteAttribute( DhElement, "Dhg", mDhg );
			DhXml.XmlWriteAttribute( DhElement, "SnedeNaam", mSnedeNaam );
			DhXml.XmlWriteAttribute( DhElement, "CodeIn", mCodeIn );
			DhXml.XmlWriteAttribute( DhElement, "CodeVervang", mCodeVervang );
			DhXml.XmlWriteAttribute( DhElement, "DhgVervang", mDhgVervang );
		  DhXml.XmlWriteAttribute( DhElement, "OverschrijfDefinities", mOverschrijfDefinities );
    }

    /// <summary>
    /// Inlezen uit een stuk XML.<br/>
    /// <b>Parameters: </b><br/>
    /// Node: XmlNode met daarbij informatie.<br/>
    /// <b>Access: </b>Public<br/>
    /// </summary>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement DhElement = DhXml.XmlGetElement( Node );
      int Versie = DhXml.XmlReadVersion( DhElement, 1, mKlasseNaam );

      if ( Versie >= 1 )
			{
				// Relies on the base element being the first child, as XmlWrite puts it there.
				base.XmlRead( DhElement.ChildNodes[0] );
				mDhg = DhXml.XmlReadString( DhElement, "Dhg", mKlasseNaam );
				mSnedeNaam = DhXml.XmlReadString( DhElement, "SnedeNaam", mKlasseNaam );
				mCodeIn = DhXml.XmlReadString( DhElement, "CodeIn", mKlasseNaam );
				mCodeVervang = DhXml.XmlReadString( DhElement, "CodeVervang", mKlasseNaam );
				mDhgVervang = DhXml.XmlReadString( DhElement, "DhgVervang", mKlasseNaam );
				mOverschrijfDefinities = DhXml.XmlReadBool( DhElement, "OverschrijfDefinities", mKlasseNaam );
			}
		}

		/// <summary>
		/// Schrijft dit DhBasisObject in een leesbaar formaat weg (Voor testdoeleinden)
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieModeldefinitieVervangen");
			Console.Write("Dhg: ");
			Console.WriteLine(mDhg);
			Console.Write("SnedeNaam: ");
			Console.WriteLine(mSnedeNaam);
			Console.Write("CodeIn: ");
			Console.WriteLine(mCodeIn);
			Console.Write("CodeVervang: ");
			Console.WriteLine(mCodeVervang);
			Console.Write("DhgVervang: ");
			Console.WriteLine(mDhgVervang);
			Console.Write("OverschrijfDefinities: ");
			Console.WriteLine(mOverschrijfDefinities);
			base.Dump();
		}

		/// <summary>
		/// Schrijven van het object naar een stream (*.RTF file).<br/>
		/// <b>Parameters: </b><br/>
		/// Schrijver: Te gebruiken schrijver.<br/>
    /// Nivo: In te laten voor inspringen van alles.<br/>
		/// <b>Access: </b>Public<br/>
    /// </summary>
		public override void Write(TextWriter Schrijver, int Nivo)
		{
			WriteBegin(Schrijver);
			DhReTextWriterExtensions.WriteTabs( Schrijver, Nivo, false );
			Schrijver.Write(this.ToString());
			if ( mSnedeNaam != "" )
			{
        Schrijver.Write( " snede " + mSnedeNaam );
			}
      // " geforceerd" is written before " uit " so the line reads " geforceerd uit X", the form
      // the parser checks first.
      if ( mOverschrijfDefinities )
      {
        Schrijver.Write( " geforceerd" );
      }
			if ( mDhgVervang != "" )
      {
        Schrijver.Write( " uit " + mDhgVervang );
      }
      WriteEnd( Schrijver );
		}

    /// <summary>
    /// Uitvoerbare tekst zonder opdracht/commentaar
    /// </summary>
    /// <returns>Deze</returns>
    public override string ToString()
    {
      // Only CodeIn, CodeVervang and Dhg are placed in the text; the snede, overwrite flag and
      // source geometry are added by Write(TextWriter) so the written recipe line can be parsed
      // back.
      return (String.Format( "Vervang modeldefinities met {2} door {3} in {0}", mDhg /*0*/,
        mSnedeNaam /*1*/, mCodeIn /*2*/, mCodeVervang /*3*/, mDhgVervang /*4*/, mOverschrijfDefinities ) );
    }

    /// <summary>
    /// Voer de operatie uit.
    /// </summary>
    /// <param name="RuntimeData">Runtime data van recept</param>
    public override Boolean VoerUit( DhReRuntimeRecept RuntimeData )
    {
      //**** Om in de logfile te kijken ****
      DhStackTrace.Push( DhStackTrace.LogFilter.Recepten, Naam, mDhg );

      // Zoek geometrie variabele en snede uit
      if ( RuntimeData.Variabelen[mDhg] == null ) // Snelle manier om te kijken of het bestaat
      {
        RuntimeData.Resultaat               = new DhResultaat();
        RuntimeData.Resultaat.Resultaat     = false;
        RuntimeData.Resultaat.Melding       = mDhg + " variabele bestaat niet bij Modeldefinitie vervangen operatie";
        RuntimeData.Resultaat.Object        = this;
        DhStackTrace.Pop( RuntimeData.Resultaat );
        return false;
      }

      Object rObject = RuntimeData.Variabelen.GeefWaarde( mDhg );
      if ( !DhReVariabele.IsGeometrieWaarde( rObject ) )
      {
        RuntimeData.Resultaat               = new DhResultaat();
        RuntimeData.Resultaat.Resultaat     = false;
        RuntimeData.Resultaat.Melding       = mDhg + " variabele van verkeerd type bij Modeldefinitie vervangen operatie";
        RuntimeData.Resultaat.Object        = this;
        DhStackTrace.Pop( RuntimeData.Resultaat );
        return false;
      }

      DhReEval rExpressie = new DhReEval();
      if ( mSnedeNaam != "" )
      {
        rExpressie.Expressie = mSnedeNaam;
        rExpressie.Variabelen = RuntimeData.Variabelen;
        if ( !rExpressie.VoerUit() )
        {
          RuntimeData.Resultaat           = rExpressie.Resultaat;
          RuntimeData.Resultaat.Melding   = RuntimeData.Resultaat.Melding +
                                            " bij snede expressie in Modeldefinitie vervangen operatie";
          RuntimeData.Resultaat.Object    = this;
          DhStackTrace.Pop( RuntimeData.Resultaat );
          return false;
        }
        // A snede can only be picked from a collection value; the check follows evaluating the
        // expression, so expression errors are reported first.
        if ( !DhReVerzameling.IsVerzameling( rObject ) )
        {
          RuntimeData.Resultaat           = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding   = mDhg + " variabele van verkeerd type bij Modeldefinitie vervangen operatie";
          RuntimeData.Resultaat.Object    = this;
          DhStackTrace.Pop( RuntimeData.Resultaat );
          return false;
        }
        DhReVerzameling rSnedes = new DhReVerzameling( rObject );
        Object rSnede = null;
        bool rIsInteger;
        // A whole number selects the snede by index and a string by name; any other result fails
        // the step.
        int rSnedeIndex = DhWaarde.ObjectToInt( rExpressie.Uitkomst, out rIsInteger );
        if ( rIsInteger )
        {
          rSnede = rSnedes[rSnedeIndex];
        }
        else if ( rExpressie.Uitkomst is string )
        {
          String rSnedeNaam = rExpressie.Uitkomst as String;
          rSnede = rSnedes[rSnedeNaam];
        }
        else
        {
          RuntimeData.Resultaat           = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding   = "Snede krijgt een niet-compatibele waarde bij Modeldefinitie vervangen operatie";
          RuntimeData.Resultaat.Object    = this;
          DhStackTrace.Pop( RuntimeData.Resultaat );
          return false;
        }
        rObject = rSnede;
      }

      String rCodeIn = "";
      rExpressie.Expressie = mCodeIn;
      rExpressie.Variabelen = RuntimeData.Variabelen;
      if ( !rExpressie.VoerUit() )
      {
        RuntimeData.Resultaat           = rExpressie.Resultaat;
        RuntimeData.Resultaat.Melding   = RuntimeData.Resultaat.Melding +
                                          " bij code expressie in Modeldefinitie vervangen operatie";
        RuntimeData.Resultaat.Object    = this;
        DhStackTrace.Pop( RuntimeData.Resultaat );
        return false;
      }

      // Both codes must evaluate to strings; they may hold the wildcards ? and *, which must line
      // up between CodeIn and CodeVervang.
      if ( ! (rExpressie.Uitkomst is String ) )
      {
        RuntimeData.Resultaat           = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding   = mCodeIn + "  van verkeerd type bij Modeldefinitie vervangen operatie";
        RuntimeData.Resultaat.Object    = this;
        DhStackTrace.Pop( RuntimeData.Resultaat );
        return false;
      }
      rCodeIn = (String) rExpressie.Uitkomst;
      String rCodeVervang = "";
      rExpressie.Expressie = mCodeVervang;
      rExpressie.Variabelen = RuntimeData.Variabelen;
      if ( !rExpressie.VoerUit() )
      {
        RuntimeData.Resultaat                 = rExpressie.Resultaat;
        RuntimeData.Resultaat.Melding         = RuntimeData.Resultaat.Melding +
                                                " bij code expressie in Modeldefinitie vervangen operatie";
        RuntimeData.Resultaat.Object          = this;
        DhStackTrace.Pop( RuntimeData.Resultaat );
        return false;
      }
      if ( ! (rExpressie.Uitkomst is String ) )
      {
        RuntimeData.Resultaat           = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding   = mCodeVervang + "  van verkeerd type bij Modeldefinitie vervangen operatie";
        RuntimeData.Resultaat.Object    = this;
        DhStackTrace.Pop( RuntimeData.Resultaat );
        return false;
      }
      rCodeVervang = (String) rExpressie.Uitkomst;

      DhGeGeometrie rGa = null;
      // An empty DhgVervang means no source geometry: only renaming is done and no definitions are
      // copied.
      if ( mDhgVervang != "" )
      {
        if ( RuntimeData.Variabelen[mDhgVervang] == null ) // Snelle manier om te kijken of het bestaat
        {
          RuntimeData.Resultaat               = new DhResultaat();
          RuntimeData.Resultaat.Resultaat     = false;
          RuntimeData.Resultaat.Melding       = mDhgVervang + " variabele bestaat niet bij Modeldefinitie vervangen operatie";
          RuntimeData.Resultaat.Object        = this;
          DhStackTrace.Pop( RuntimeData.Resultaat );
          return false;
        }

        // The source must be a geometry itself, not a snede or element set.
        rGa = RuntimeData.Variabelen.GeefWaarde( mDhgVervang ) as DhGeGeometrie;
        if ( rGa == null )
        {
          RuntimeData.Resultaat               = new DhResultaat();
          RuntimeData.Resultaat.Resultaat     = false;
          RuntimeData.Resultaat.Melding       = mDhgVervang + " variabele van verkeerd type bij Modeldefinitie vervangen operatie";
          RuntimeData.Resultaat.Object        = this;
          DhStackTrace.Pop( RuntimeData.Resultaat );
          return false;
        }
      }

      List<string> VervangenModelDefCodes = new List<string>();
      DhGeGeometrie rGeDest = null;
      List <DhGeGeometrie> rMogenOverschreven = new List<DhGeGeometrie>();
      // With overwriting on, the source geometry is first in the list, ahead of the destination;
      // without it, the source is added after the destination. The order is passed on to
      // HernoemModelPlaatsingen.
      if ( mOverschrijfDefinities && rGa != null )
      {
        rMogenOverschreven.Add( rGa );
      }
      if ( rObject is DhGeGeometrie )
      {
        DhGeGeometrie rGe = rObject as DhGeGeometrie;
        rGeDest = rGe;
        rMogenOverschreven.Add( rGeDest );
        if ( !mOverschrijfDefinities && rGa != null )
        {
          rMogenOverschreven.Add( rGa );
        }
        rGe.HernoemModelPlaatsingen( rCodeIn, rCodeVervang, rMogenOverschreven, VervangenModelDefCodes );
      }
      else if ( rObject is DhGeElementen )
      {
        DhGeElementen rGe = rObject as DhGeElementen;
        // Definitions live in the container of the element set, so that container is the
        // destination while the renaming runs on the elements themselves.
        DhGeGeometrie rTmp = rGe.NaarContainer();
        rGeDest = rTmp;
        rMogenOverschreven.Add( rGeDest );
        if ( !mOverschrijfDefinities && rGa != null )
        {
          rMogenOverschreven.Add( rGa );
        }
        rGe.HernoemModelPlaatsingen( rCodeIn, rCodeVervang, rMogenOverschreven, VervangenModelDefCodes );
      }
      // Only a geometry or an element set can be processed; for any other geometry value nothing
      // is renamed and the step still reports success.
      if ( rGeDest != null )
      {
        bool GatModDefKopie = false;
        // The list can grow inside the loop: codes needed by a copied definition are appended, so
        // they are also looked up and copied in later passes. Contains keeps each code once, so
        // the loop ends.
        for ( int rIndex = 0; rIndex < VervangenModelDefCodes.Count; rIndex++ )
        {
          IDhGeModelDefinitie rMdOld = rGeDest.ModelDefinities[VervangenModelDefCodes[rIndex]];
          IDhGeModelDefinitie rMdNew = null;
          if ( rGa != null )
          {
            rMdNew = rGa.ModelDefinities[VervangenModelDefCodes[rIndex]];
          }
          // An existing definition in the destination is only replaced when overwriting is on; a
          // missing one is always filled from the source if it has it.
          if ( rMdOld == null || mOverschrijfDefinities )
          {
          if ( rMdNew != null )
          {
            if ( rMdOld != null )
            {
              rGeDest.ModelDefinities.Remove( rMdOld );
            }

            Dictionary<string, string> rSchrap = new Dictionary<string, string>();
            rMdNew.Elementen.GeefAlleBenodigdeCodes( rSchrap );
            foreach ( String rVaria in rSchrap.Keys )
            {
              if ( !VervangenModelDefCodes.Contains( rVaria ) )
              {
                VervangenModelDefCodes.Add( rVaria );
              }
            }

            IDhGeModelDefinitie rMd = rMdNew.Copy() as IDhGeModelDefinitie;
            // The copy keeps the parent of the source definition so its link to the root stays
            // valid.
            rMd.Parent = rMdNew.Parent;  // Zorgen dat link met root weer goedkomt
            rGeDest.ModelDefinities.Add( rMd );
            GatModDefKopie = true;
          }
        }
        }
        // Display definitions are merged only when at least one definition was copied; rGa is
        // never null here because copying needs a source definition.
        if ( GatModDefKopie )
        {
          rGeDest.AfbeeldDefinities.Merge( rGa.AfbeeldDefinities );
        }
      }

      // Return bij succes
      // **** Om in de logfile te kijken ****
      DhStackTrace.Pop( RuntimeData.Resultaat );

      return true;
    }

    /// <summary>
    /// Controleer de operatie
    /// </summary>
    /// <param name="Resultaten">Lijst met resultaten waar evt. resultaten bij toegevoegd worden</param>
    /// <param name="Variabelen">Toekomstige variabelen</param>
    public override void Controleer( DhResultaten Resultaten, DhReVariabelen Variabelen )
    {
      DhReEval rExpressie = new DhReEval();

      if ( !Variabelen.Controleer( mDhg ) )
      {
        DhResultaat rTmp = new DhResultaat();
        rTmp.Resultaat = false;
        rTmp.Melding = mDhg + " variabele bestaat niet bij ModeldefinitieVervangen operatie";
        rTmp.Object = this;
        Resultaten.Add( rTmp );
      }

      // An empty snede expression is still checked; what that returns depends on the evaluator.
      rExpressie.Expressie = mSnedeNaam;
      rExpressie.Variabelen = Variabelen;
      if ( !rExpressie.Controleer() )
      {
        DhResultaat rTmp = rExpressie.Resultaat;
        rTmp.Melding += " in SnedeNaam uit ModeldefinitieVervangen operatie";
        rTmp.Object = this;
        Resultaten.Add( rTmp );
      }

      rExpressie.Expressie = mCodeIn;
      rExpressie.Variabelen = Variabelen;
      if ( !rExpressie.Controleer() )
      {
        DhResultaat rTmp = rExpressie.Resultaat;
        rTmp.Melding += " in CodeIn uit ModeldefinitieVervangen operatie";
        rTmp.Object = this;
        Resultaten.Add( rTmp );
      }

      rExpressie.Expressie = mCodeVervang;
      rExpressie.Variabelen = Variabelen;
      if ( !rExpressie.Controleer() )
      {
        DhResultaat rTmp = rExpressie.Resultaat;
        rTmp.Melding += " in CodeVervang uit ModeldefinitieVervangen operatie";
        rTmp.Object = this;
        Resultaten.Add( rTmp );
      }

      // DhgVervang is only checked as a variable when a source geometry is used.
      if ( mDhgVervang != "" && !Variabelen.Controleer( mDhgVervang ) )
      {
        DhResultaat rTmp = new DhResultaat();
        rTmp.Resultaat = false;
        rTmp.Melding = mDhgVervang + " variabele bestaat niet bij ModeldefinitieVervangen operatie";
        rTmp.Object = this;
        Resultaten.Add( rTmp );
      }
    }

    /// <summary>
    /// Vul lijst met resultaten met alle resultaten waar de gevraagde variabele of het
    /// gevraagde onderdeel onderdeel in voor komt.
    /// </summary>
    /// <param name="ZoekenVervangenInfo">Informatie betreffende het vervangen in het recept</param>
    /// <param name="Resultaten">Lijst met resultaten waarin de vervangen resultaten komen te staan.</param>
    public override void ZoekenVervangen( DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten )
    {
      if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele )
      {
        string rVervangNaam = ( string )ZoekenVervangenInfo.ZoekObject;
        DhReEval rExpressie = new DhReEval();
        // Dhg and DhgVervang hold plain variable names and are compared directly; the other three
        // fields are expressions, so the variable is searched inside them.
        bool rGatToevoegen = DhBasisVariabelen.Compare( rVervangNaam, mDhg ) == 0;
        if ( !rGatToevoegen )
        {
          rExpressie.Expressie = mSnedeNaam;
          rGatToevoegen = rExpressie.ZoekVariabele( rVervangNaam );
        }
        if ( !rGatToevoegen )
        {
          rExpressie.Expressie = mCodeIn;
          rGatToevoegen = rExpressie.ZoekVariabele( rVervangNaam );
        }
        if ( !rGatToevoegen )
        {
          rExpressie.Expressie = mCodeVervang;
          rGatToevoegen = rExpressie.ZoekVariabele( rVervangNaam );
        }
        if ( !rGatToevoegen )
        {
          rGatToevoegen = DhBasisVariabelen.Compare( rVervangNaam, mDhgVervang ) == 0;
        }
        if ( rGatToevoegen )
        {
          DhResultaat rTemp = new DhResultaat();
          rTemp.Object = this;
          rTemp.Melding = ToString();
          Resultaten.Add( rTemp );
        }
      }
      else if ( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele )
      {
        string rVervangNaam = ( string )ZoekenVervangenInfo.ZoekObject;
        string rVervangVooraf = ( string )ZoekenVervangenInfo.VervangObject;
        bool rGatToevoegen = false;
        DhReEval rExpressie = new DhReEval();
        // All five fields are replaced, not only the first match, so every use of the renamed
        // variable is updated in one pass.
        if ( DhBasisVariabelen.Compare( rVervangNaam, mDhg ) == 0 )
        {
          mDhg = rVervangVooraf;
          rGatToevoegen = true;
        }
        rExpressie.Expressie = mSnedeNaam;
        if ( rExpressie.VervangVariabele( rVervangNaam, rVervangVooraf ) )
        {
          mSnedeNaam = rExpressie.Expressie;
          rGatToevoegen = true;
        }
        rExpressie.Expressie = mCodeIn;
        if ( rExpressie.VervangVariabele( rVervangNaam, rVervangVooraf ) )
        {
          mCodeIn = rExpressie.Expressie;
          rGatToevoegen = true;
        }
        rExpressie.Expressie = mCodeVervang;
        if ( rExpressie.VervangVariabele( rVervangNaam, rVervangVooraf ) )
        {
          mCodeVervang = rExpressie.Expressie;
          rGatToevoegen = true;
        }
        if ( DhBasisVariabelen.Compare( rVervangNaam, mDhgVervang ) == 0 )
        {
          mDhgVervang = rVervangVooraf;
          rGatToevoegen = true;
        }
        if ( rGatToevoegen )
        {
          DhResultaat rTemp = new DhResultaat();
          rTemp.Object = this;
          rTemp.Melding = ToString();
          Resultaten.Add( rTemp );
        }
      }
      // The base class also searches or replaces in its own data, whether or not this step
      // matched.
      base.ZoekenVervangen( ZoekenVervangenInfo, Resultaten );
    }
	}
}
