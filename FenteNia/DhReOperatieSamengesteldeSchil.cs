/*
 * Defines a recipe operation that builds one composite shell from a collection of geometry
 * containers and writes its results into recipe variables. Its settings are kept as expression and
 * variable-name strings, which are set through the constructors or properties, saved and loaded
 * through binary, XML and text forms, and copied or compared through the context methods. VoerUit
 * evaluates those strings against the runtime variables, turns every container into one or more
 * single shells and hands them to DhGeSamengesteldeSchil.MaakSchil. It then stores the shell
 * geometry, total thickness and location range in whichever output variables are named. Controleer
 * and ZoekenVervangen work on the same seven fields without running anything.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;
using DhGeometrie;
using TorleVel;
using DhDocument;
using DhDaken;
using DhObject;
using DhAlfaGeometrie;
using BelroRia;
using DhAfbeeldstijl;

using DhEval;
using DhGeometrieBewerkingen;
using System.Collections.Generic;

namespace FenteNia {
	/*	<summary>
		Operatie die een samengestelde schil maakt.
		</summary>
	*/
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieSamengesteldeSchil : DhReOperatie {
		/// <summary>
		/// Used as the XML element name and passed to the XML read helpers along with each
		/// attribute name.
		/// </summary>
		private	const	string			mKlasseNaam = "FenteNia.DhReOperatieSamengesteldeSchil";
		#region member variabelen
		/// <summary>
		/// Expression naming the variable whose value must be a collection of geometry containers.
		/// </summary>
		private string mSchildelen;
		/// <summary>
		/// Optional expression for the location; when empty, or when it evaluates to null, VoerUit
		/// uses 0.
		/// </summary>
		private string mLokatie;
		/// <summary>
		/// Expression that must evaluate to a string at run time; that string becomes the shell's
		/// Wuid.
		/// </summary>
		private string mWuid;
		/// <summary>
		/// Stored as a literal value, not as an expression, and passed unchanged to the shell.
		/// </summary>
		private bool   mIsWand;
		/// <summary>
		/// Name of the variable that receives the resulting geometry; empty means no geometry is
		/// written out.
		/// </summary>
		private string mDhgUit;
		/// <summary>
		/// Name of the variable that receives the total thickness; empty means it is not written
		/// out.
		/// </summary>
		private string mDikteTotaal;
		/// <summary>
		/// Name of the variable that receives the location range; empty means it is not written
		/// out.
		/// </summary>
		private string mLokatieBereik;
		#endregion
		#region constructor/destructor
		/*<summary>
		  Default constructor voor DhReOperatieSamengesteldeSchil.
		  </summary>
		  Opm: De basis constructor wordt ook aangeroepen.
		*/
		public DhReOperatieSamengesteldeSchil() {
			// All strings start empty rather than null, so the != "" tests in VoerUit and
			// Controleer treat them as not set.
			Schildelen  = "";
			Lokatie     = "";
			Wuid        = "";
			IsWand      = false;
			DhgUit      = "";
			DikteTotaal = "";
			LokatieBereik = "";
		}
		public DhReOperatieSamengesteldeSchil( Guid ObjectId ) : base( ObjectId ) { 
			Schildelen  = "";
			Lokatie     = "";
			Wuid        = "";
			IsWand      = false;
			DhgUit      = "";
			DikteTotaal = "";
			LokatieBereik = "";
		}
		/*<summary>
		  Copy constructor voor DhReOperatieSamengesteldeSchil.
		  </summary>
		*/
		public DhReOperatieSamengesteldeSchil( DhReOperatieSamengesteldeSchil Object ) : base( Object )	{
			Schildelen  = Object.Schildelen;
			Lokatie     = Object.Lokatie;
			Wuid        = Object.Wuid;
			IsWand      = Object.IsWand;
			DhgUit      = Object.DhgUit;
			DikteTotaal = Object.DikteTotaal;
			LokatieBereik = Object.LokatieBereik;
		}
		/// <summary>
		/// Used only by ContextCopy: it takes the object id and context from an already copied base
		/// operation, and ContextCopy then fills in the shell fields through its initializer.
		/// </summary>
		private DhReOperatieSamengesteldeSchil( DhReOperatie Operatie ) {
			ObjectId = Operatie.ObjectId;
			base.ContextReplace( Operatie );
			Schildelen  = "";
			Lokatie     = "";
			Wuid        = "";
			IsWand      = false;
			DhgUit      = "";
			DikteTotaal = "";
			LokatieBereik = "";
		}
		/// <summary>
		/// Rebuilds the operation from its text form. VarNaam becomes the output variable, and the
		/// keyword pieces are taken from the first comment entry after its first 24 characters are
		/// dropped. For example, a remainder of "Delen; Lokatie: 2; Wuid: W; IsWand: True;
		/// DikteTotaal: D; LokatieBereik: B" gives Schildelen "Delen", Lokatie "2", Wuid "W",
		/// IsWand true, DikteTotaal "D" and LokatieBereik "B".
		/// </summary>
		public DhReOperatieSamengesteldeSchil( DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar ) {
			Schildelen  = "";
			Lokatie     = "";
			Wuid        = "";
			IsWand      = false;
			DikteTotaal = "";
			LokatieBereik = "";
			DhgUit = VarNaam;
			// This throws if the first entry has fewer than 24 characters or if the list is empty.
			VoorCommentaar[0] = VoorCommentaar[0].Substring( 24 );
			// Each keyword must appear in turn. On the first one missing, an error is reported and
			// the method returns, so the fields after it keep their empty defaults.
			int		Index = Lezer.ZoekKeyword( VoorCommentaar, "; Lokatie: " );
			if( Index < 0 ) {
				Lezer.MaakFoutmelding( "Illegale samengestelde schil operatie" ); return;
			}
			List<string> VoorTeken = new List<string>();
			List<string> NaTeken = new List<string>();
			Lezer.SplitsOpKeyword( VoorCommentaar, Index, "; Lokatie: ", VoorTeken, NaTeken );
			mSchildelen = Lezer.MaakVolledigeString( VoorTeken );

			Index = Lezer.ZoekKeyword( NaTeken, "; Wuid: " );
			if( Index < 0 ) {
				Lezer.MaakFoutmelding( "Illegale samengestelde schil operatie" ); return;
			}
			List<string> Rest = NaTeken;
			VoorTeken = new List<string>(); NaTeken = new List<string>();
			Lezer.SplitsOpKeyword( Rest, Index, "; Wuid: ", VoorTeken, NaTeken );
			mLokatie = Lezer.MaakVolledigeString( VoorTeken );
			
			Index = Lezer.ZoekKeyword( NaTeken, "; IsWand: " );
			if( Index < 0 ) {
				Lezer.MaakFoutmelding( "Illegale samengestelde schil operatie" ); return;
			}
			Rest = NaTeken;
			VoorTeken = new List<string>(); NaTeken = new List<string>();
			Lezer.SplitsOpKeyword( Rest, Index, "; IsWand: ", VoorTeken, NaTeken );
			mWuid = Lezer.MaakVolledigeString( VoorTeken );

			Index = Lezer.ZoekKeyword( NaTeken, "; DikteTotaal: " );
			if( Index < 0 ) {
				Lezer.MaakFoutmelding( "Illegale samengestelde schil operatie" ); return;
			}
			Rest = NaTeken;
			VoorTeken = new List<string>(); NaTeken = new List<string>();
			Lezer.SplitsOpKeyword( Rest, Index, "; DikteTotaal: ", VoorTeken, NaTeken );
			// The text between "; IsWand: " and "; DikteTotaal: " is converted to a bool, unlike
			// the other fields, which stay strings.
			mIsWand = (bool)DhWaarde.WaardeFromString( eItemWaardeType.DhBool, Lezer.MaakVolledigeString( VoorTeken )   );

			Index = Lezer.ZoekKeyword( NaTeken, "; LokatieBereik: " );
			if( Index < 0 ) {
				Lezer.MaakFoutmelding( "Illegale samengestelde schil operatie" ); return;
			}
			Rest = NaTeken;
			VoorTeken = new List<string>(); NaTeken = new List<string>();
			Lezer.SplitsOpKeyword( Rest, Index, "; LokatieBereik: ", VoorTeken, NaTeken );
			mDikteTotaal = Lezer.MaakVolledigeString( VoorTeken );
			// Everything after the last keyword, up to the end of the pieces, is the LokatieBereik
			// name.
			mLokatieBereik = Lezer.MaakVolledigeString( NaTeken );
		}
		#endregion
		#region interfaces
		#region DhReOperatie
		public override string Naam {
			get { return "SamengesteldeSchil"; }
			// The name is fixed to the operation type, so any attempt to set it throws.
			set { throw new DhException( "Operatie naam kun je niet veranderen" ); }
		}
		#endregion
		#region DhReOperatieSamengesteldeSchil
		public string Schildelen {
			get { return mSchildelen; }
			set { mSchildelen = value; }
		}
		public string Lokatie {
			get { return mLokatie; }
			set { mLokatie = value; }
		}
		public string Wuid {
			get { return mWuid; }
			set { mWuid = value; }
		}
		public bool IsWand {
			get { return mIsWand; }
			set { mIsWand = value; }
		}
		public string DhgUit {
			get { return mDhgUit; }
			set { mDhgUit = value; }
		}
		public string DikteTotaal {
			get { return mDikteTotaal; }
			set { mDikteTotaal = value; }
		}
		public string LokatieBereik {
			get { return mLokatieBereik; }
			set { mLokatieBereik = value; }
		}
		#endregion
		#region DhReItem
		public override string HelpTekst {
			get { return "DhReOperatieSamengesteldeSchil stelt een schil samen bestaande uit enkelvoudige schillen"; }
		}
		#endregion
		#region IDhBasisObject
		/// <summary>
		/// An object of another type falls through to the base comparison. For this type, the base
		/// state must match and then all seven fields must match.
		/// </summary>
		public override bool Equals( IDhBasisObject obj ) {
			if( obj is DhReOperatieSamengesteldeSchil ) {
				if( !base.Equals( obj ) ) return false;
				DhReOperatieSamengesteldeSchil	Object = obj as DhReOperatieSamengesteldeSchil;
				if( Object.mSchildelen != mSchildelen )		return false;
				if( Object.mLokatie != mLokatie )		return false;
				if( Object.mWuid != mWuid )		return false;
				if( Object.mIsWand != mIsWand )		return false;
				if( Object.mDhgUit != mDhgUit )		return false;
				if( Object.mDikteTotaal != mDikteTotaal )		return false;
				if( Object.mLokatieBereik != mLokatieBereik )		return false;
				return true;
			} else {
				return base.Equals( obj );
			}
		}
		public override IDhBasisObject Copy() {
			return new DhReOperatieSamengesteldeSchil( this );
		}
		/// <summary>
		/// Compares only the shell fields and the base context, not identity. Passing any other
		/// type is treated as a programming error and throws.
		/// </summary>
		public override bool ContextEquals( IDhBasisObject Obj ) {
			if( Obj is DhReOperatieSamengesteldeSchil ) {
				DhReOperatieSamengesteldeSchil Operatie		= Obj as DhReOperatieSamengesteldeSchil;
				if( Operatie.mSchildelen != mSchildelen )		return false;
				if( Operatie.mLokatie != mLokatie )		return false;
				if( Operatie.mWuid != mWuid )		return false;
				if( Operatie.mIsWand != mIsWand )		return false;
				if( Operatie.mDhgUit != mDhgUit )		return false;
				if( Operatie.mDikteTotaal != mDikteTotaal )		return false;
				if( Operatie.mLokatieBereik != mLokatieBereik )		return false;
				return base.ContextEquals( Obj );
			} else {
				throw new DhException( "Illegale aanroep van DhReOperatieSamengesteldeSchil.ContextEquals" );
			}
		}
		/// <summary>
		/// Creates the base context copy first, then wraps it with the private constructor and sets
		/// the shell fields on the new object.
		/// </summary>
		public override IDhBasisObject ContextCopy() {
			return new DhReOperatieSamengesteldeSchil( base.ContextCopy() as DhReOperatie ) {
				mSchildelen = mSchildelen,
				mLokatie = mLokatie,
				mWuid = mWuid,
				mIsWand = mIsWand,
				mDhgUit = mDhgUit,
				mDikteTotaal = mDikteTotaal,
				mLokatieBereik = mLokatieBereik
			};
		}
		/// <summary>
		/// Overwrites the shell fields before the base context, and throws for any other type.
		/// </summary>
		public override void ContextReplace( IDhBasisObject Obj ) {
			if( Obj is DhReOperatieSamengesteldeSchil ) {
				DhReOperatieSamengesteldeSchil	Operatie		= Obj as DhReOperatieSamengesteldeSchil;
				mSchildelen = Operatie.mSchildelen;
				mLokatie = Operatie.mLokatie;
				mWuid = Operatie.mWuid;
				mIsWand = Operatie.mIsWand;
				mDhgUit = Operatie.mDhgUit;
				mDikteTotaal = Operatie.mDikteTotaal;
				mLokatieBereik = Operatie.mLokatieBereik;
				base.ContextReplace( Obj );
			} else {
				throw new DhException( "Illegale aanroep van DhReOperatieSamengesteldeSchil.ContextReplace" );
			}
		}
		/// <summary>
		/// The layout is a version number (1), then the seven fields in a fixed order, then the
		/// base data. Read must consume them in exactly this order.
		/// </summary>
		public override void Write( BinaryWriter Bestand ) {
			int	Versie = 1; Bestand.Write( Versie );
			Bestand.Write( mSchildelen );
			Bestand.Write( mLokatie );
			Bestand.Write( mWuid );
			Bestand.Write( mIsWand );
			Bestand.Write( mDhgUit );
			Bestand.Write( mDikteTotaal );
			Bestand.Write( mLokatieBereik );
			base.Write( Bestand );
		}
		public override void Read( BinaryReader Bestand ) {
			int	Versie = Bestand.ReadInt32();
			// Only version 1 is accepted. Adding a field means writing a higher version and
			// widening this range, while still reading version 1 files.
			if( Versie < 1 || Versie > 1 )
				throw new DhException( "Illegaal versienummer bij lezen van DhReOperatieSamengesteldeSchil" );
			if( Versie >= 1 ) {
				mSchildelen = Bestand.ReadString();
				mLokatie = Bestand.ReadString();
				mWuid = Bestand.ReadString();
				mIsWand = Bestand.ReadBoolean();
				mDhgUit = Bestand.ReadString();
				mDikteTotaal = Bestand.ReadString();
				mLokatieBereik = Bestand.ReadString();
			}
			// The base data follows the shell fields, matching the order in which Write writes
			// them.
			base.Read( Bestand );
		}

		public override void XmlWrite( XmlNode ParentNode ) {
			XmlElement	Node = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
			DhXml.XmlWriteVersion( Node, 1 );
			// The base data is written before the attributes are added. XmlRead expects that base
			// data in the first child node of this element.
			base.XmlWrite( Node );
			DhXml.XmlWriteAttribute( Node, "Schildelen",  mSchildelen );
			DhXml.XmlWriteAttribute( Node, "Lokatie",  mLokatie );
			DhXml.XmlWriteAttribute( Node, "Wuid",  mWuid );
			DhXml.XmlWriteAttribute( Node, "IsWand",  mIsWand );
			DhXml.XmlWriteAttribute( Node, "DhgUit",  mDhgUit );
			DhXml.XmlWriteAttribute( Node, "DikteTotaal",  mDikteTotaal );
			DhXml.XmlWriteAttribute( Node, "LokatieBereik",  mLokatieBereik );
		}

		public override void XmlRead( System.Xml.XmlNode Node ) {
			XmlElement Element = DhXml.XmlGetElement( Node );
			int Versie = DhXml.XmlReadVersion( Element, 1, mKlasseNaam );
			if( Versie >= 1 ) {
				// The base reads from the first child, so no other child may be placed ahead of it
				// in XmlWrite.
				base.XmlRead( Element.ChildNodes[ 0 ] );
				mSchildelen = DhXml.XmlReadString( Element, "Schildelen", mKlasseNaam );
				mLokatie = DhXml.XmlReadString( Element, "Lokatie", mKlasseNaam );
				mWuid = DhXml.XmlReadString( Element, "Wuid", mKlasseNaam );
				mIsWand = DhXml.XmlReadBool( Element, "IsWand", mKlasseNaam );
				mDhgUit = DhXml.XmlReadString( Element, "DhgUit", mKlasseNaam );
				mDikteTotaal = DhXml.XmlReadString( Element, "DikteTotaal", mKlasseNaam );
				mLokatieBereik = DhXml.XmlReadString( Element, "LokatieBereik", mKlasseNaam );
			}
		}

		public override void Dump() {
			Console.Write( "Object: " );
			Console.WriteLine( "DhReOperatieSamengesteldeSchil" );
			Console.Write( "Schildelen: " ); Console.WriteLine( mSchildelen );
			Console.Write( "Lokatie: " ); Console.WriteLine( mLokatie );
			Console.Write( "Wuid: " ); Console.WriteLine( mWuid );
			Console.Write( "IsWand: " ); Console.WriteLine( mIsWand );
			Console.Write( "DhgUit: " ); Console.WriteLine( mDhgUit );
			Console.Write( "DikteTotaal: " ); Console.WriteLine( mDikteTotaal );
			Console.Write( "LokatieBereik: " ); Console.WriteLine( mLokatieBereik );
			base.Dump();
		}
		/// <summary>
		/// Writes the line that the text constructor parses: ToString supplies the output variable
		/// and Schildelen, and the format adds the keyword sections. The format indices skip
		/// arguments 0 and 4 because ToString has already written them.
		/// </summary>
		public override void Write( TextWriter Schrijver, int Nivo ) {
			WriteBegin( Schrijver );
			Schrijver.WriteTabs( Nivo, false );
			Schrijver.Write( ToString() );
			Schrijver.Write( string.Format( "; Lokatie: {1}; Wuid: {2}; IsWand: {3}; DikteTotaal: {5}; LokatieBereik: {6}", Schildelen, Lokatie, Wuid, IsWand, DhgUit, DikteTotaal, LokatieBereik ) );
			WriteEnd( Schrijver );
		}
		public override string ToString() {
			// Only arguments 0 and 4 are used; the remaining arguments are ignored by this format.
			return string.Format( "{4} := Samengestelde schil uit {0}", Schildelen, Lokatie, Wuid, IsWand, DhgUit, DikteTotaal, LokatieBereik );
		}
		#endregion
		#region DhReItem
		/// <summary>
		/// Runs the operation against the runtime variables. It returns false with
		/// RuntimeData.Resultaat filled in on the first error, and true after all named outputs are
		/// written. Every exit path pops the stack trace entry pushed on the first line, so any new
		/// early return must also call DhStackTrace.Pop.
		/// </summary>
		public override bool VoerUit( DhReRuntimeRecept RuntimeData ) {
			DhStackTrace.Push( DhStackTrace.LogFilter.Recepten, Naam, mSchildelen );
			object SchildObject = RuntimeData.Variabelen.GeefWaarde( mSchildelen );
			if( !DhReVerzameling.IsVerzameling( SchildObject ) ) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mSchildelen + " variabele van verkeerd type bij samengestelde schil operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}
			// The single shells from all containers are gathered here, in collection order.
			DhReVerzameling SchildDelen = new DhReVerzameling( SchildObject );
			List<DhGeEnkelvoudigeSchil> Schilden = new List<DhGeEnkelvoudigeSchil>();
			DhReEval Eval = new DhReEval();
			double Lokatie = 0;
			if( mLokatie != "" ) {
				Eval.Expressie = mLokatie;
				Eval.Variabelen = RuntimeData.Variabelen;
				if( !Eval.VoerUit() ) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij lokatie in Samengestelde schil operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat );
					return false;
				}
				// Both int and double results are accepted and converted to double. For example,
				// an expression that evaluates to 3 gives Lokatie 3.0, and an expression that
				// gives null leaves it at 0.
				if( Eval.Uitkomst != null ) {
					if( !( Eval.Uitkomst is double ) && !( Eval.Uitkomst is int ) ) {
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = mLokatie + " expressie van verkeerd type bij Samengestelde schil operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat );
						return false;
					}
					bool Gelukt;
					Lokatie = DhWaarde.ObjectToDouble( Eval.Uitkomst, out Gelukt );
				}
			}
			string WUID = "";
			// A fresh evaluator is used so that nothing from the location evaluation carries over.
			// The Wuid expression is always evaluated, even when it is empty.
			Eval = new DhReEval();
			Eval.Expressie = mWuid;
			Eval.Variabelen = RuntimeData.Variabelen;
			if( !Eval.VoerUit() ) {
				RuntimeData.Resultaat = Eval.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij WUID in Samengestelde schil operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}
			if( !( Eval.Uitkomst is string ) ) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mWuid + "  van verkeerd type bij Samengestelde schil operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}
			WUID = (string)Eval.Uitkomst;
			// All named output variables are checked to exist before any geometry is built, so a
			// missing name fails early and no variable is written.
			if( mDhgUit != "" ) {
				if( RuntimeData.Variabelen[ mDhgUit ] == null ) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mDhgUit + " variabele bestaat niet bij Samengestelde schil operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat );
					return false;
				}
			}
			if( mDikteTotaal != "" ) {
				if( RuntimeData.Variabelen[ mDikteTotaal ] == null ) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mDikteTotaal + " variabele bestaat niet bij Samengestelde schil operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat );
					return false;
				}
			}
			if( mLokatieBereik != "" ) {
				if( RuntimeData.Variabelen[ mLokatieBereik ] == null ) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mLokatieBereik + " variabele bestaat niet bij Samengestelde schil operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat );
					return false;
				}
			}
			// EindIndex is inclusive. Every element must be a geometry container, and the first
			// element that is not one stops the operation.
			for( int x = SchildDelen.StartIndex; x <= SchildDelen.EindIndex; x++ ) {
				DhGeGeometrie Container = SchildDelen[ x ] as DhGeGeometrie;
				if( Container == null ) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mSchildelen + " bevat geen geometrie containers bij Samengestelde schil operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat );
					return false;
				}
				DhGeEnkelvoudigeSchil NieuweSchil = new DhGeEnkelvoudigeSchil();
				// Each container is tried as a single shell first. If that fails, it is tried as a
				// composite shell, and that shell's parts are added one by one. For example, two
				// single containers and one composite of two parts give four shell parts.
				DhResultaat Res =  NieuweSchil.ZetDhg( Container );
				if( Res.Resultaat ) {
					Schilden.Add( NieuweSchil );
				}
				else {
					DhGeSamengesteldeSchil SamenSchil = new DhGeSamengesteldeSchil();
					Res = SamenSchil.ZetDhg( Container );
					if( !Res.Resultaat ) {
						RuntimeData.Resultaat = Res;
						RuntimeData.Resultaat.Melding = Res.Melding + " in geometrie containers bij Samengestelde schil operatie";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop( RuntimeData.Resultaat );
						return false;
					}
					Schilden.AddRange( SamenSchil.Schildelen );
				}
			}
			// The flattened list of parts, the evaluated location and Wuid, and the stored IsWand
			// flag are all set before MaakSchil is called.
			DhGeSamengesteldeSchil Schil = new DhGeSamengesteldeSchil();
			Schil.Schildelen = Schilden;
			Schil.Lokatie = Lokatie;
			Schil.Wuid = WUID;
			Schil.IsWand = mIsWand;
			try {
				Schil.MaakSchil();
			}
			catch( Exception E ) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = E.Message + " in Samengestelde schil operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop( RuntimeData.Resultaat );
				return false;
			}
			if( mDhgUit != "" ) {
				// The geometry is assigned directly, while the thickness below goes through
				// ControleerEnZetWaarde, which can reject a value that is not compatible with the
				// variable.
				RuntimeData.Variabelen[ mDhgUit ].Waarde = Schil.DhgUit;
			}
			if( mDikteTotaal != "" ) {
				if( !RuntimeData.Variabelen[ mDikteTotaal ].ControleerEnZetWaarde( Schil.DikteTotaal ) ) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Variabele " + mDikteTotaal + " krijgt een niet-compatibele waarde";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop( RuntimeData.Resultaat );
					return false;
				}
			}
			if( mLokatieBereik != "" ) {
				// The range values are wrapped in one DhBereik holding a single DhBereikLijst, in
				// the order MaakSchil produced them.
				DhBereik Bereik = new DhBereik();
				DhBereikLijst BereikLijst = new DhBereikLijst();
				Bereik.Add( BereikLijst );
				foreach( double d in Schil.LokatieBereik ) {
					BereikLijst.Waarden.Add( d );
				}
				RuntimeData.Variabelen[ mLokatieBereik ].Waarde = Bereik;
			}
			// On success, the result pushed here is whatever RuntimeData.Resultaat already holds,
			// because this method sets no new one on this path.
			DhStackTrace.Pop( RuntimeData.Resultaat );
			return true;
		}
		#endregion
		#region DhReOperatie
		/// <summary>
		/// Adds one result for each field that fails its check instead of stopping at the first
		/// error. Schildelen and Wuid are always checked, and the other four fields only when they
		/// are not empty. A single evaluator is reused, with its expression replaced before each
		/// check.
		/// </summary>
		public override void Controleer( DhResultaten Resultaten, DhReVariabelen Variabelen ){
			DhReEval Eval = new DhReEval();
			Eval.Expressie = mSchildelen;
			Eval.Variabelen = Variabelen;
			if( !Eval.Controleer() ) {
				DhResultaat Resultaat = Eval.Resultaat;
				Resultaat.Melding = Resultaat.Melding + " in Schildelen uit SamengesteldeSchil operatie";
				Resultaat.Object = this;
				Resultaten.Add( Resultaat );
			}
			if( mLokatie != "" ) {
				Eval.Expressie = mLokatie;
				Eval.Variabelen = Variabelen;
				if( !Eval.Controleer() ) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in Lokatie uit SamengesteldeSchil operatie";
					Resultaat.Object = this;
					Resultaten.Add( Resultaat );
				}
			}
			Eval.Expressie = mWuid;
			Eval.Variabelen = Variabelen;
			if( !Eval.Controleer() ) {
				DhResultaat Resultaat = Eval.Resultaat;
				Resultaat.Melding = Resultaat.Melding + " in Wuid uit SamengesteldeSchil operatie";
				Resultaat.Object = this;
				Resultaten.Add( Resultaat );
			}
			if( mDhgUit != "" ) {
				Eval.Expressie = mDhgUit;
				Eval.Variabelen = Variabelen;
				if( !Eval.Controleer() ) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in DhgUit uit SamengesteldeSchil operatie";
					Resultaat.Object = this;
					Resultaten.Add( Resultaat );
				}
			}
			if( mDikteTotaal != "" ) {
				Eval.Expressie = mDikteTotaal;
				Eval.Variabelen = Variabelen;
				if( !Eval.Controleer() ) {
					DhResultaat Res = Eval.Resultaat;
					Res.Melding = Res.Melding + " in DikteTotaal uit SamengesteldeSchil operatie";
					Res.Object = this;
					Resultaten.Add( Res );
				}
			}
			if( mLokatieBereik != "" ) {
				Eval.Expressie = mLokatieBereik;
				Eval.Variabelen = Variabelen;
				if( !Eval.Controleer() ) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in LokatieBereik uit SamengesteldeSchil operatie";
					Resultaat.Object = this;
					Resultaten.Add( Resultaat );
				}
			}
		}
		public override void ZoekenVervangen( DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten ) {
			// The search stops at the first field that mentions the variable, so a match adds a
			// single result per operation, which shows its ToString text.
			if( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele ) {
				string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
				DhReEval Eval = new DhReEval();
				Eval.Expressie = mSchildelen;
				bool Gevonden = Eval.ZoekVariabele( ZoekVariabele );
				if( !Gevonden ) {
					Eval.Expressie = mLokatie;
					Gevonden = Eval.ZoekVariabele( ZoekVariabele );
				}
				if( !Gevonden ) {
					Eval.Expressie = mWuid;
					Gevonden = Eval.ZoekVariabele( ZoekVariabele );
				}
				if( !Gevonden ) {
					Eval.Expressie = mDhgUit;
					Gevonden = Eval.ZoekVariabele( ZoekVariabele );
				}
				if( !Gevonden ) {
					Eval.Expressie = mDikteTotaal;
					Gevonden = Eval.ZoekVariabele( ZoekVariabele );
				}
				if( !Gevonden ) {
					Eval.Expressie = mLokatieBereik;
					Gevonden = Eval.ZoekVariabele( ZoekVariabele );
				}
				if( Gevonden ) {
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add( Resultaat );
				}
			}
			else if( ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele ) {
				string VariabeleNaam = (string)ZoekenVervangenInfo.ZoekObject;
				string VervangVariabeleNaam = (string)ZoekenVervangenInfo.VervangObject;
				bool Gevonden = false;
				DhReEval Eval = new DhReEval();
				Eval.Expressie = mSchildelen;
				if( Eval.VervangVariabele( VariabeleNaam, VervangVariabeleNaam ) ) {
					mSchildelen = Eval.Expressie;
					Gevonden = true;
				}
				Eval.Expressie = mLokatie;
				if( Eval.VervangVariabele( VariabeleNaam, VervangVariabeleNaam ) ) {
					mLokatie = Eval.Expressie;
					Gevonden = true;
				}
				Eval.Expressie = mWuid;
				if( Eval.VervangVariabele( VariabeleNaam, VervangVariabeleNaam ) ) {
					mWuid = Eval.Expressie;
					Gevonden = true;
				}
				Eval.Expressie = mDhgUit;
				if( Eval.VervangVariabele( VariabeleNaam, VervangVariabeleNaam ) ) {
					mDhgUit = Eval.Expressie;
					Gevonden = true;
				}
				Eval.Expressie = mDikteTotaal;
				if( Eval.VervangVariabele( VariabeleNaam, VervangVariabeleNaam ) ) {
					mDikteTotaal = Eval.Expressie;
					Gevonden = true;
				}
				Eval.Expressie = mLokatieBereik;
				if( Eval.VervangVariabele( VariabeleNaam, VervangVariabeleNaam ) ) {
					mLokatieBereik = Eval.Expressie;
					Gevonden = true;
				}
				if( Gevonden ) {
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add( Resultaat );
				}
			}
			// The base operation always gets the same search or replace request after the shell
			// fields have been handled.
			base.ZoekenVervangen( ZoekenVervangenInfo, Resultaten );
		}
		#endregion
		#endregion
	}
}
