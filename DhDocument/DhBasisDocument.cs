using System;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;

//*******************************************************************
//ORIGINEEL
//*******************************************************************
namespace DhDocument
{
    // De hoofdclasse voor verwerking aan een bestand
    /*
     * LET OP! in de COM interface wordt deze vervangen door een eigen definitie
     * Wijzigingen in deze klasse dienen dus ook gemaakt te worden in de COM interface!!
     */
    [ClassInterface( ClassInterfaceType.None )]
	[Guid( "60C5F829-2748-4EE8-8258-26CDB3686E36" )]
    public class DhBasisDocument : DhBasisObject
    {
		// deze constantes zijn voor de xml leesbaarheid van het document
        private const string mKlasseNaam = "DhDocument.DhBasisDocument";
        private string mBestandsNaam;
        private string mOmschrijving;
        private string mOpmerkingen;
        private DhBestandsWachter mWachter;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBasisDocument()
        {
            mBestandsNaam = "";
            mOmschrijving = "";
            mOpmerkingen = "";
            // The content lives in the DhDocumentBeheer cache keyed by file name. With an empty
            // name there is normally nothing to reset, so this setter does nothing.
            WijzigStatus = eWijzigStatus.DhOnbepaald;
            mWachter = null;
        }

        /// <summary>
        /// Kopierende constructor
        /// </summary>
        public DhBasisDocument( DhBasisDocument obj ) : base( obj )
        {
			// In deze functie worden de locale variabelen een-op-een gekopieerd, 
			// net zoals de inhoud als XML string uit de cache wordt opgehaald.
			// In mWachter komt null te staan; default argument voor de nieuwe wachter.
			mBestandsNaam = obj.mBestandsNaam;
            mOmschrijving = obj.mOmschrijving;
            mOpmerkingen = obj.mOpmerkingen;
            WijzigStatus = obj.WijzigStatus;
            mWachter = null;
        }

        /// <summary>
        /// Eigenschap voor het wijzigen van de wijzig status
        /// </summary>
        public override eWijzigStatus WijzigStatus
        {
            get
            {
                DhBasisObject Inhoud_;
                // The change status belongs to the cached content, not to the document; with no
                // cached content the status is Leeg.
                Inhoud_ = DhDocumentBeheer.GeefInhoud( mBestandsNaam );
                if (Inhoud_ == null)
                    return eWijzigStatus.DhOnbepaald;
                else
                    return Inhoud_.WijzigStatus;
            }
            set
            {
                DhBasisObject Inhoud_;
                Inhoud_ = DhDocumentBeheer.GeefInhoud( mBestandsNaam );
                if( Inhoud_ != null )
                {
                    // we hebben net de cache opgehaald, dit blijft een bron, dus een storm hierboven doorlaten.
                    DhBasisObject BewaardeOuder = Inhoud_.Ouder;
                    Inhoud_.Ouder = null;
                    Inhoud_.WijzigStatus = value;
                    Inhoud_.Ouder = BewaardeOuder;
                }
                
            }
        }

        /// <summary>
        /// Wijzig de bestandsnaam.
        /// </summary>
        public string BestandsNaam
        {
            get
            {
                return mBestandsNaam;
            }
            set
            {
                string OudeBestandsNaam = mBestandsNaam;
                // The name is stored as a path relative to a known folder; the cache and the
                // watcher are then moved over to the new name.
                mBestandsNaam = DhBestandsSysteem.GeefRelatiefPad( value );
                WijzigDocumentBeheer( OudeBestandsNaam );
            }
        }

        /// <summary>
        /// De omschrijving van het bestand.
        /// </summary>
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

        /// <summary>
        /// De opmerkingen bij het bestand.
        /// </summary>
        public string Opmerkingen
        {
            get
            {
                return mOpmerkingen;
            }
            set
            {
                mOpmerkingen = value;
            }
        }

        /// <summary>
        /// Wijzig de inhoud.
        /// </summary>
        public DhBasisObject Inhoud
        {
            get
            {
				// pak uit de cache
                DhBasisObject PA_inhoud = DhDocumentBeheer.GeefInhoud( mBestandsNaam );

				// haal uit de filesystem de inhoud op.
                if( PA_inhoud == null )
                {
                    // Lazy load: a cache miss reads the file, which fills the cache. If the file
                    // is missing, null is still returned.
                    Lezen();
                    return DhDocumentBeheer.GeefInhoud( mBestandsNaam );
                }
                else
                    return PA_inhoud;
            }
            set
            {
				// Eerst doorgeven aan de cache en dan pas aan de ouder toekennen.
				// Voorkom dat gebeurtenissen falen bij toekennen aan ouder, omdat de Source-attribuut in de event emitter leeg is. 
				if( value != null && mBestandsNaam == "")
					mBestandsNaam = System.Guid.NewGuid().ToString();
                // Stored in the cache first, then linked, so events raised by setting Ouder
                // already find the content under this key.
                DhDocumentBeheer.ZetInhoud( mBestandsNaam, value );

                // WijzigStatus.Bron -> verspreid naar ouder
                if( value != null )
                    value.Ouder = this;
            }
        }

        /// <summary>
        /// Vergelijk basisklasse met object door eigenschappen van basis- en 
        /// basisbasisklasse te vergelijken met het object.
        /// </summary>
        /// <param name="PA">Het te vergelijken object.</param>
        /// <returns>Of de gevraagde eigenschappen gelijk zijn voor zowel dit object als het vergeleken object.</returns>
        public override bool Equals( IDhBasisObject PA )
        {
			// Only the file name, description and remarks are compared here; the content in the
			// cache is not.
			if( PA is DhBasisDocument )
			{
				DhBasisDocument cast_PA = PA as DhBasisDocument;
				if( mBestandsNaam != cast_PA.mBestandsNaam )
					return false;
				if( mOmschrijving != cast_PA.mOmschrijving )
					return false;
				if( mOpmerkingen != cast_PA.mOpmerkingen )
					return false;
			}
			return base.Equals( PA );
        }

		/// <summary>
		/// Kopieer deze instantie naar een nieuwe, aan de hand van de kopierende constructor van deze klasse.
		/// </summary>
		/// <returns>De kopie.</returns>
		public override IDhBasisObject Copy()
        {
            return new DhBasisDocument( this );
        }

		/// <summary>
		/// Vergelijk de server context
		/// </summary>
		/// <param name="Obj"></param>
		/// <returns></returns>
		public override bool ContextEquals( IDhBasisObject Obj )
		{
			bool result = false;
			if( Obj is DhBasisDocument )
			{
                DhBasisDocument PA = Obj as DhBasisDocument;
				if( mBestandsNaam != PA.mBestandsNaam )
					return false;
				if( mOmschrijving != PA.mOmschrijving )
					return false;
				if( mOpmerkingen != PA.mOpmerkingen )
					return false;
				return true;
			}
			return result;
		}

		/// <summary>
		/// Maak een kopie van de gegevens die de server context bepalen.
		/// </summary>
		/// <returns></returns>
		public override IDhBasisObject ContextCopy()
		{
			DhBasisDocument result = new DhBasisDocument();
			result.ObjectId = this.ObjectId;
			result.mBestandsNaam = this.mBestandsNaam;
			result.mOmschrijving = this.mOmschrijving;
			result.mOpmerkingen = this.mOpmerkingen;
			return result;
		}

		/// <summary>
		/// Vervang server context door stackobject.
		/// </summary>
		/// <param name="stackobject"></param>
		public override void ContextReplace( IDhBasisObject stackobject )
		{
            // De types van beide objecten zijn gecheckt bij Stack.Replace, net zoals de afwezigheid van ingeworpen transactie events.
            DhBasisDocument PA = stackobject as DhBasisDocument;
			// ContextReplace may change only the data, never the identity of the object.
			if( ObjectId != PA.ObjectId )
				throw new DhException( "ObjectId verandert bij DhBasisDocument.ContextReplace" );
			mBestandsNaam = PA.mBestandsNaam;
			mOmschrijving = PA.mOmschrijving;
			mOpmerkingen = PA.mOpmerkingen;
		}

		/// <summary>
		/// Schrijf de klasse als binary data.
		/// </summary>
		/// <param name="Bestand">Het binary bestand.</param>
		public override void Write( BinaryWriter Bestand )
        {
            // Version 2 added Omschrijving and Opmerkingen; Read still accepts version 1 and fills
            // those with empty strings.
            int versie = 2;

			// schrijf klasse-afhankelijke gegevens
			Bestand.Write( versie );
            Bestand.Write( mBestandsNaam );
            Bestand.Write( mOmschrijving );
            Bestand.Write( mOpmerkingen );

			// schrijf klasse-onafhankelijke gegevens
			base.Write( Bestand );
        }

        /// <summary>
		/// Lees de klasse als binary data.
		/// </summary>
		/// <param name="Bestand">Het binary bestand.</param>
		public override void Read( BinaryReader Bestand )
        {
			// Lees de klasse-afhankelijke gegevens
			int versie = Bestand.ReadInt32();
			// Versions outside 1..2 are rejected, so every branch below can assume the version is
			// at least 1.
			if( versie < 1 || versie > 2 )
				throw new DhException( "Illegaal versienummer bij lezen van DhBasisDocument" );
			if( versie >= 1 )
				mBestandsNaam = Bestand.ReadString();
			if( versie >= 2 )
			{
				mOmschrijving = Bestand.ReadString();
				mOpmerkingen = Bestand.ReadString();
			}
			else
			{
				mOmschrijving = "";
				mOpmerkingen = "";
			}

			// Lees de klasse-onafhankelijke gegevens
			if( versie >= 1 )
				base.Read( Bestand );
        }

        /// <summary>
		/// Schrijf de klasse als xml.
		/// </summary>
		/// <param name="ParentNode">Het xml object waarvan deze klasse persistent gemaakt moet worden.</param>
		public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Xml = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );

          
            // Version 5 is the highest that XmlRead understands. Versions 3 and up store a
            // relative BestandsNaam, versions 4 and up add the description and remarks, and
            // versions 2 and up have a base child node.
            DhXml.XmlWriteVersion( Xml, 5 );

            DhXml.XmlWriteAttribute( Xml, "BestandsNaam", mBestandsNaam );
            DhXml.XmlWriteAttribute( Xml, "Omschrijving", mOmschrijving );
            DhXml.XmlWriteAttribute( Xml, "Opmerkingen", mOpmerkingen );
            base.XmlWrite( Xml );
            // documentinhoud wordt opgeslagen in XmlOpslaan !!!!
        }

		/// <summary>
		/// Lees de klasse uit een xml element.
		/// </summary>
		/// <param name="Node">Het xml element.</param>
		public override void XmlRead(XmlNode Node)
        {
			// Lees de klasse-afhankelijke gegevens
			XmlElement Xml = DhXml.XmlGetElement( Node );
            string Klasse = DhXml.XmlGetClassName( Xml );

            int versie = DhXml.XmlReadVersion( Xml, 5, Klasse );
			// Version 1 has no base node, and reading it is refused.
			if( versie == 1 )
			{
				throw new DhException( "Oude versie van DhBasisDocument niet geldig in XmlRead" );
			}
			else
				if( versie >= 3 )
				{
					mBestandsNaam = DhXml.XmlReadString( Xml, "BestandsNaam", Klasse );
				}
				else
				{
					// Versions 2 and below stored the folder and name separately; the extension
					// defaults to .xml.
					string Naam = DhXml.XmlReadString( Xml, "Bestand", Klasse );
					string Map = DhXml.XmlReadString( Xml, "Directory", Klasse );
					string VP = Map + Path.DirectorySeparatorChar + Naam;
					if( Path.GetExtension( VP ) == "" )
						VP += ".xml";

					mBestandsNaam = DhBestandsSysteem.GeefRelatiefPad( VP );
					// GeefRelatiefPad returns its input unchanged when the path is outside the
					// known folders, so equality means that the path could not be made relative.
					if( mBestandsNaam == VP )
						throw new DhException( VP + " zit niet in een DigiHuis-, Buro- of Project-directory" );
				}

			// Lees de klasse-afhankelijke gegevens
			if( versie >= 4 )
			{
				mOmschrijving = DhXml.XmlReadString( Xml, "Omschrijving", Klasse );
				mOpmerkingen = DhXml.XmlReadString( Xml, "Opmerkingen", Klasse );
			}
			else
			{
				mOmschrijving = "";
				mOpmerkingen = "";
			}

			// Lees de klasse-onafhankelijke gegevens
			if( versie >= 2 )
				base.XmlRead( Xml.ChildNodes[0] );
        }

        /// <summary>
        /// Forceert de bestandsnaam naar een opgegeven Naam. Hierbij wordt de hernoemde file losgezet van het gedrag van het digihuismodel
        /// Gebruik hiervan is alleen bedoeld voor het indirect toekennen van een naam!!
        /// </summary>
        /// <param name="VolledigPad">de volledige bestandsnaam in de vorm van X:\....\Bestandsnaam</param>
        public void ForceerBestandsNaam(String VolledigPad)
        {
            string OudeBestandsNaam = mBestandsNaam;
            // The full path is stored as given and is not made relative, unlike the BestandsNaam
            // setter.
            mBestandsNaam = VolledigPad;
            WijzigDocumentBeheer( OudeBestandsNaam );
        }

        /// <summary>
        /// Sla een document op.
        /// </summary>
        public virtual DhResultaat Opslaan()
        {
            DhResultaat Res = new DhResultaat();
            string Pad = DhBestandsSysteem.GeefVolledigPad( mBestandsNaam );

			string directory = Path.GetDirectoryName( Pad );
			if( !DhBestandsSysteem.DirectoryBestaat( directory ) )
				DhBestandsSysteem.MaakDirectory( directory );

			// In verband met de file system watcher, onderbreek de
			// watcher dan wel hervat hem.
			
			OnderbreekWachter();
			DhBestandsSysteem.SchrijfXmlDocument( this, Pad );
			HervatWachter();

            // After saving, the cached content is marked unchanged.
            WijzigStatus = eWijzigStatus.DhOnbepaald;
            return Res;
        }

		/// <summary>
		/// Maak een bestandsnaam bestand die geen ongeldige karakters bevat
		/// </summary>
		/// <param name="Naam">De te controleren bestandsnaam.</param>
		/// <returns>De gecorrigeerde bestandsnaam.</returns>
		static public string MaakLegaleNaam(string Naam)
        {
            // Each invalid character is replaced by '~', so "a/b" becomes "a~b". An empty name
            // stays empty.
            char[] f = System.IO.Path.GetInvalidFileNameChars();
            string s = Naam;
            foreach (char ch in f)
                s = s.Replace(ch, '~');
            return s;
        }

        #region server
        /// <summary>
		/// Schrijf het document op in een voor communicatie met een server geschikt xml bestand.
		/// </summary>
		/// <param name="ParentNode">Het xml document waarvan deze klasse persistent gemaakt moet worden.</param>
		public virtual void XmlOpslaan(XmlNode ParentNode)
        {
            XmlElement Xml = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// This server format is independent of the version number used by XmlWrite.
			DhXml.XmlWriteVersion( Xml, 2 );

            DhXml.XmlWriteAttribute( Xml, "Omschrijving", mOmschrijving );
            
			base.XmlWrite(Xml);
			// Sla de inhoud altijd op:
			if( Inhoud != null )
			{
                XmlElement Xml2 = DhXml.XmlCreateElement(Xml, "Inhoud");
                Inhoud.XmlWrite(Xml2);
			}
        }

        /// <summary>
        /// Lees een document vanaf een willekeurige begin bestandsnaam plaats, als het document nog 
        /// niet bestaat in de cache.
        /// In het geval dat de inhoud onvindbaar is, wordt dit als fout gerapporteerd.
        /// </summary>
        public virtual DhResultaat Lezen()
        {
            DhResultaat Res = new DhResultaat();
            // Reads from disk only on a cache miss; cached content, including unsaved edits, is
            // never overwritten.
            if( DhDocumentBeheer.GeefInhoud( mBestandsNaam ) == null )
            {
                string Pad = DhBestandsSysteem.GeefVolledigPad( mBestandsNaam );
                // An empty Pad means the relative name could not be resolved to a full path.
                if( Pad == "" || !DhBestandsSysteem.BestandBestaat( Pad ) )
                {
                    Res.Resultaat = false;
                    Res.Melding = "Bestand " + mBestandsNaam + " bestaat niet in de syvenex, buro of project map";
                    return Res;
                }
           
                DhBestandsSysteem.LeesXmlDocument( this, Pad );
                // Freshly loaded content counts as unchanged.
                WijzigStatus = eWijzigStatus.DhOnbepaald;
            }
            return Res;
        }

		/// <summary>
		/// Lees een document vanaf een server programma.
		/// </summary>
		/// <param name="Node"></param>
		public virtual void XmlLezen(XmlNode Node)
        {
			// Lees de klasse-afhankelijke gegevens
			XmlElement Xml = DhXml.XmlGetElement( Node );
            string Klasse = DhXml.XmlGetClassName( Xml );
            int versie = DhXml.XmlReadVersion( Xml, 2, Klasse );
			if( versie >= 1 )
			{
				mOmschrijving = DhXml.XmlReadString( Xml, "Omschrijving", Klasse );

				// Document-inhoud wordt in deze functie opgelezen en niet in XmlRead
				base.XmlRead( Xml.ChildNodes[ 0 ] );

				// When there is no Inhoud node, the cached content is cleared by assigning null.
				int i = DhXml.XmlFindNode(Xml, "Inhoud");
				if (i >= 0)
				{
					XmlElement InhoudXml = DhXml.XmlGetElement(Xml, i, "Inhoud", Klasse);
					string Klasse2 = DhXml.XmlGetClassName(InhoudXml.ChildNodes[0]);
                    // The content type is created from the class name stored in the XML. If that
                    // name is not registered, the cast gives null and the next line throws.
                    Inhoud = DhRegistratie.Maak(Klasse2) as DhBasisObject;
					Inhoud.XmlRead(InhoudXml.ChildNodes[0]);
				}
				else
					Inhoud = null;
            }
        }
        #endregion

        #region virtuele functies
        /// <summary>
        /// Exporteer het document naar een ander formaat. Bij default wordt er geen geexporteerd.
        /// </summary>
        public virtual void Exporteren()
        {
            throw new DhException("Export formaat van dit document is niet gedefiniëerd");
        }

        /// <summary>
        /// Importeer een ander bestand naar de interne opslag van Digihuis, en wijzig derhalve de bestandsnaam
        /// </summary>
        public virtual DhResultaat Importeren()
        {
            throw new DhException( "Export formaat van dit document is niet gedefiniëerd" );
        }
        #endregion

        /// <summary>
		/// Maak een bestand dat niet kan botsen met andere bestanden, obv een te kiezen suggestie
		/// </summary>
		/// <param name="Pad">De directory van het document.</param>
		/// <param name="Suggestie">De basis naam van het bestand.</param>
		/// <param name="Extensie">De extensie van het bestand.</param>
		public void MaakUniekBestand(string Pad, string Suggestie, string Extensie)
        {
            string Bestand = "";
            int ct = 0;

            // Tries "name.ext", then "name1.ext", "name2.ext" and so on until a name is free.
            do
            {
                if (ct == 0)
                    Bestand = Path.Combine(Pad, Suggestie + Extensie);
                else
                    Bestand = Path.Combine(Pad, Suggestie + ct.ToString() + Extensie);
                ct++;
            }
            while (DhBestandsSysteem.BestandBestaat(Bestand));

            if ( ! DhBestandsSysteem.DirectoryBestaat( Pad ) )
                DhBestandsSysteem.MaakDirectory( Pad );

            // An empty file is written straight away to claim the name, so the next call finds it
            // taken.
            DhBestandsSysteem.SchrijfBinair( (DhBasisObject)null, Bestand );
            // Goes through the setter so the name is stored relative and the cache is updated.
            BestandsNaam = Bestand;
        }

		/// <summary>
		/// Start het document in het geassocieerde programma.
		/// </summary>
		public DhResultaat StartDocument()
        {
            string pad = DhBestandsSysteem.GeefVolledigPad( mBestandsNaam );
            DhResultaat dhr = new DhResultaat();
            try
            {
                // Opens the file with the program that Windows associates with its extension; a
                // missing association raises Win32Exception.
                System.Diagnostics.Process.Start( pad );
            }
            catch(System.ComponentModel.Win32Exception) {
                dhr.Resultaat = false;
                dhr.Melding = "Bestand is niet met een applicatie geassocieerd";
            }
            catch(System.Exception ex) {
                dhr.Resultaat = false;
                dhr.Melding = "Kan dit bestand niet extern tonen: " + ex.Message;
            }

            return dhr;
        }

		/// <summary>
		/// Verwijder het document eenmalig uit de documentencache.
		/// </summary>
		public void VerwijderCache()
        {
            DhDocumentBeheer.VerwijderInhoud( mBestandsNaam );
        }

		/// <summary>
		/// Verwerkingsconstructie voor het opbouwen van een filter tekenreeks zoals een FileOpenDialog hem nodig heeft.
		/// </summary>
		/// <param name="WaardeType">Het type bestand.</param>
		/// <returns>De bestandsfilter tekenreeks.</returns>
		public static string GeefBestandenFilter( eItemWaardeType WaardeType )
        {
            // Types without a case get an empty filter.
            string Filter = "";
            switch( WaardeType )
            {
                case eItemWaardeType.DhAfbeeldStijl:
                    Filter = "Afbeeldstijlbestanden (*.dha; *.dhg; *.xml)|*.dha; *.dhg; *.xml";
                    break;
                case eItemWaardeType.DhBestek:
                    Filter = "XML Bestek (*.xml)|*.xml";
                    break;
                case eItemWaardeType.DhGeometrie:
                    Filter = "Geometriebestanden (*.dhg; *.xml; *.dwg)|*.dhg; *.xml; *.dwg";
                    break;
                case eItemWaardeType.DhAfbeeldingen:
                    string afbeeldingsExtensies = "*.jpg; *.jpeg; *.jpe; *.png; *.bmp; *.gif";
                    Filter = "Afbeeldingsbestanden (" + afbeeldingsExtensies + ")|" + afbeeldingsExtensies;
                    break;
                case eItemWaardeType.DhTekstBestanden:
                    Filter = "Alle ondersteunde bestanden(*.rtf; *.txt; *.asc; *.utxt; *.htm; *.html; *.xml; *.svg)|*.rtf; *.txt; *.asc; *.utxt; *.htm; *.html; *.xml; *.svg|"
                           + "Alle tekstbestanden(*.rtf; *.txt; *.asc; *.utxt)|*.rtf; *.txt; *.asc; *.utxt|"
                           + "Rich text bestanden (*.rtf)|*.rtf|"
                           + "ANSI en UTF8 bestanden (*.txt)|*.txt|"
                           + "ASCII bestanden (*.asc)|*.asc|"
                           + "Unicode bestanden (*.utxt)|*.utxt|"
                           + "Alle webbestanden(*.htm; *.html; *.xml; *.svg)|*.htm; *.html; *.xml; *.svg;|"
                           + "Html bestanden (*.htm; *.html)|*.htm; *.html|"
                           + "Xml bestanden (*.xml)|*.xml|"
                           + "Svg bestanden (*.svg)|*.svg|"
                           + "Alle bestanden (*.*)|*.*";
                    break;
                case eItemWaardeType.DhBestanden:
                    Filter = "Alle bestanden (*.*)|*.*";
                    break;
            }
            return Filter;
        }

        /// <summary>
        /// Zet een wachter op het bestand zodat alle aanpassingen (ook extern) opgevangen worden
        /// De instantievariabele wordt in deze functie gezet
        /// </summary>
        /// <param name="SynchronisatieForm"> een IDE-form waarin de wachter dan wel de wijzigingen opgevangen worden</param>
        /// <param name="OnBijWijzigingen"> De functie die aangeroepen wordt als er wijzigingen zijn</param>
        public void ZetWachter( ISynchronizeInvoke SynchronisatieForm, FileSystemEventHandler OnBijWijzigingen )
        {
            // Replaces any earlier watcher, so only one watcher per document raises events.
            VerwijderWachter();
            string Pad = DhBestandsSysteem.GeefVolledigPad( mBestandsNaam );
            mWachter = new DhBestandsWachter( Pad, SynchronisatieForm );
            mWachter.BijWijzigingen += OnBijWijzigingen;
            mWachter.Enabled = true;
        }
        /// <summary>
        /// Schakel een wachter uit
        /// </summary>
        public void OnderbreekWachter()
        {
            if( mWachter != null)
                mWachter.Enabled = false;
        }
        /// <summary>
        /// Hervat een onderbroken wachter
        /// </summary>
        public void HervatWachter()
        {
            if( mWachter != null)
                mWachter.Enabled = true;
        }

        /// <summary>
        /// Verwijder een wachter als de instantie wordt verwijderd
        /// </summary>
        public void VerwijderWachter()
        {
            OnderbreekWachter();
            // The old watcher is only disabled; its finalizer disables it again.
            mWachter = null;
        }

		/// <summary>
		/// Pas naam DocumentBeheer aan volgens de ingegeven parameters.
		/// </summary>
		/// <param name="OudeBestandsNaam">OudeBestandsNaam</param>
		private void WijzigDocumentBeheer(string OudeBestandsNaam)
        {
            // nieuwe gegevens doorgeven aan het document beheer.
            if( OudeBestandsNaam != mBestandsNaam )
				DhDocumentBeheer.VeranderBestandsNaam( OudeBestandsNaam, mBestandsNaam );

			// aanpassingen doorgeven aan bestandswachter
			if( mWachter != null )
			{
				// The watcher needs the full path, while mBestandsNaam can be relative.
				string Pad = DhBestandsSysteem.GeefVolledigPad( mBestandsNaam );
                mWachter.VeranderBestandsNaam( Pad );
			}
		}
    }
}
