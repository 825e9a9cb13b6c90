/*
 * An "else" operation with its own list of child operations. At run time it requires itself to be
 * the top operation of the runtime stack, pops that entry, reads it as
 * DhReRuntimeOperatieAndersAls, and runs its children only when the earlier branch did not run.
 * Controleer checks statically that the nearest previous operation that is not comment only is a
 * DhReOperatieAls. Serialization adds a version and the child list around the base data, and the
 * operation can be converted into the two condition types by handing over its id and children.
 */
using System;
using System.IO;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhDocument;
using DhEval;
using TorleVel;
using BelroRia;
using System.Runtime.InteropServices;

// --------------------------------------------------------------------------
namespace FenteNia
{
	// --------------------------------------------------------------------------
	/// <summary>
	/// Object dat gebruikt wordt in DhReOperaties.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieAnders : DhReOperatie
	{	private const string   mKlasseNaam = "FenteNia.DhReOperatieAnders";
		/// <summary>
		/// The child list; it is never null after construction, but the Operaties setter accepts
		/// any value.
		/// </summary>
		private DhReOperaties  mOperaties;
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatieAnders are created using this constructor.
		/// </summary>
		public DhReOperatieAnders()
		{	mOperaties = new DhReOperaties();}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatieAnders are created using this constructor.
		/// </summary>
		/// <param name="ObjectId">
		/// GUID as a unique identifier for this object.
		/// </param>
		public DhReOperatieAnders(Guid ObjectId)
			: base(ObjectId)
		{	mOperaties = new DhReOperaties();}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatie are created using this constructor.
		/// </summary>
		/// <param name="Object">
		/// Object to copy.
		/// </param>
		public DhReOperatieAnders(DhReOperatieAnders   Object)
			: base(Object)
		{	mOperaties = new DhReOperaties(Object.mOperaties);}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatie are created using this constructor.
		/// </summary>
		/// <param name="Operatie">
		/// Object to copy.
		/// </param>
		private DhReOperatieAnders(DhReOperatie   Operatie)
		{	ObjectId   = Operatie.ObjectId;
			// Calls the base version on purpose, because this class's override throws for anything
			// that is not a DhReOperatieAnders.
			base.ContextReplace(Operatie);
			mOperaties = new DhReOperaties();
		}


		#region Properties
		//------------------------------------------------------------------------
		public override String
			Naam
		{	get { return "Alternatief"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}
		// --------------------------------------------------------------------------
		public override string HelpTekst
		{	get { return "Voert operaties uit als aan de voorafgaande condities niet voldaan wordt"; }
		}
		// --------------------------------------------------------------------------
		public override DhReOperaties
			Operaties
		{	
            // Overrides the base null, so the recursive base helpers (text output, search, used
            // recipes and files, ReceptEquals) go down into this list.
            get { return mOperaties; }
			set { mOperaties = value;}
		}

		#endregion


		#region IDhBasisObject
		// --------------------------------------------------------------------------
		public override bool
			Equals(IDhBasisObject   obj)
		{	if (obj is DhReOperatieAnders)
			{	if (!base.Equals(obj)) return false;
				// Two Anders operations are equal when the base fields match and their child lists
				// are equal; for other types the base comparison decides.
				return   (obj as DhReOperatieAnders).Operaties.Equals(mOperaties);
			}
			return base.Equals(obj);
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Returns a copy of this object.
		/// </summary>
		public override IDhBasisObject
			Copy()
		{	return new DhReOperatieAnders(this);}


		#endregion


		#region IDhBasisContextObject
		// --------------------------------------------------------------------------
		public override bool
			ContextEquals(IDhBasisObject    Obj)
		{	if (Obj is DhReOperatieAnders)	return base.ContextEquals(Obj);
			// Only another Anders may be compared; the base comparison then checks the comment and
			// the active flag.
			throw new DhException("Illegale aanroep van DhReOperatieAnders.ContextEquals");
		}
		// --------------------------------------------------------------------------
		public override IDhBasisObject
			ContextCopy()
		{	return new DhReOperatieAnders(base.ContextCopy() as DhReOperatie);}
		// --------------------------------------------------------------------------
		public override void
			ContextReplace(IDhBasisObject   Obj)
		{	if (Obj is DhReOperatieAnders)
			{	base.ContextReplace(Obj);
				return;
			}
			throw new DhException("Illegale aanroep van DhReOperatieAnders.ContextReplace");
		}


		#endregion
		#region Serialisatie
		// --------------------------------------------------------------------------
		public override void
			Write(BinaryWriter   Bestand)
		{	int    Versie = 1;
			// Layout: own version 1, the child list, then the full base data with its own version.
			// Read follows the same order.
			Bestand.Write(Versie);
			mOperaties.Write(Bestand);
			// base altijd achteraan
			base.Write(Bestand);

		}
		// --------------------------------------------------------------------------
		public override void
			Read(BinaryReader   Bestand)
		{	int Versie = Bestand.ReadInt32();
			// Only version 1 exists, so any other value throws before the stream is read any
			// further.
			if (Versie < 1 || Versie > 1)
			{	throw new DhException("Illegaal versienummer bij lezen van DhReOperatieAnders");}
			// Lees eigen gegevens
			if (Versie >= 1)
			{	mOperaties.Read(Bestand);
			}
			// base altijd achteraan
			base.Read(Bestand);
		}
		// --------------------------------------------------------------------------
		public override void
			XmlWrite(XmlNode ParentNode)
		{	XmlElement XmlThis     = DhXml.XmlCreateElement  (ParentNode, mKlasseNaam);
			// Base data goes first as child 0 and the "Operaties" element second, matching the
			// positions XmlRead looks up.
			DhXml.XmlWriteVersion (XmlThis, 1);
			base.XmlWrite(XmlThis);
			XmlElement  XmlOperaties = DhXml.XmlCreateElement(XmlThis, "Operaties");
			mOperaties.XmlWrite(XmlOperaties);
		}
		// --------------------------------------------------------------------------
		public override void
			XmlRead(XmlNode Node)
		{	XmlElement XmlThis = DhXml.XmlGetElement   (Node);
			int Versie         = DhXml.XmlReadVersion  (XmlThis, 1, mKlasseNaam);
			if (Versie >= 1)
			{	base.XmlRead(XmlThis.ChildNodes[0]);
				// Operaties.
				XmlElement Operaties = DhXml.XmlGetElement  (XmlThis, 1, "Operaties", mKlasseNaam);
				// The child list is stored as the first child node of the "Operaties" element.
				mOperaties.XmlRead(Operaties.ChildNodes[0]);
			}
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Dump the content of the object.
		/// This method is used for debugging purposes only.
		/// </summary>
		public override void
			Dump()
		{
			System.Console.Write("Object: ");
			// Prints the child list before the base fields.
			System.Console.WriteLine("DhReOperatieAnders");
			System.Console.Write("Operaties: ");
			mOperaties.Dump();
			base.Dump();
		}


		#endregion
		#region Text Serialisatie
		// --------------------------------------------------------------------------
		public override String ToString()
		{	return "Anders"; }
        #endregion Text Serialisatie


		// --------------------------------------------------------------------------
		public override bool
			VoerUit(DhReRuntimeRecept    RuntimeData)
		{	
            #pragma warning disable CS0618
            // Every return path below pops the stack-trace entry exactly once, to match this push.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, this.Naam, "");
		
			// A preceding condition must have left this operation on top of the runtime stack;
			// otherwise the result is set to an error and execution stops with false.
			if (RuntimeData.TopOperatie() != this)
			{	RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding   = "Alternatieve conditie zonder voorafgaande conditie";
				RuntimeData.Resultaat.Object    = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// The runtime entry on top is read as DhReRuntimeOperatieAndersAls to learn whether
			// the earlier branch ran.
			DhReRuntimeOperatieAndersAls RuntimeOperatie =
				RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieAndersAls;
			// The entry is removed before the children run, so those children see the stack as it
			// was below it.
			RuntimeData.PopOperatie();
			// The children run only when the earlier branch was not taken; their result is
			// returned. Otherwise this operation is skipped with true.
			if (!RuntimeOperatie.VorigeUitgevoerd)  // voer volgende operaties uit
			{	bool x = mOperaties.VoerUit(RuntimeData);
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return x;
			}
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}
		// --------------------------------------------------------------------------
		public override void
			Controleer(DhResultaten    Resultaten,
				       DhReVariabelen   Variabelen)
		{	DhReOperatie  Operatie = VorigeOperatie;
			// Walks back over comment only operations to the nearest active predecessor. Example:
			// Als, an inactive line, Anders passes the check.
			while (Operatie != null  && Operatie.IsAlleenCommentaar)
				Operatie = Operatie.VorigeOperatie;
			// A missing predecessor also fails the check, because "is" is false for null.
			if (!(Operatie is DhReOperatieAls))
			{	DhResultaat Resultaat = new DhResultaat();
				Resultaat.Resultaat = false;
				Resultaat.Melding   = "Alternatieve conditie zonder voorafgaande conditie";
				Resultaat.Object    = this;
				Resultaten.Add(Resultaat);
			}
			// The children are checked even after an error, so all messages are collected in one
			// pass.
			mOperaties.Controleer(Resultaten, Variabelen);
		}
		// --------------------------------------------------------------------------
		public override bool
			Ontkever(DhReDebug  DebugInfo)
		{	if (DebugInfo.BeginGevonden)
			{	
                #pragma warning disable CS0618
                // Same stack check and pop as VoerUit, done only once the debug start point has
                // been found.
                DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, this.Naam, "");
				
				DhReRuntimeRecept   RuntimeData = DebugInfo.CallStack.Last.RuntimeData;
				if (RuntimeData.TopOperatie() != this)
				{	RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding   = "Alternatieve conditie zonder voorafgaande conditie";
					RuntimeData.Resultaat.Object    = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				DhReRuntimeOperatieAndersAls RuntimeOperatie =
					RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieAndersAls;
				RuntimeData.PopOperatie();
				// The earlier branch ran, so the children are skipped.
				if (RuntimeOperatie.VorigeUitgevoerd)
				{	DhStackTrace.Pop(RuntimeData.Resultaat);
					return true;
				}
				DhStackTrace.Pop(RuntimeData.Resultaat);
			}
			// Reached when the branch has to run, or when the start point has not been found yet,
			// in which case the stack checks are skipped.
			return mOperaties.Ontkever(DebugInfo);
		}
		// --------------------------------------------------------------------------
		public override bool
			KanConverteren(DhReOperatie    Doel)
		{	if (Doel is DhReOperatieAndersAls)	return true;
			// Conversion is offered only to the two condition types.
			if (Doel is DhReOperatieAls)		return true;
			return false;
		}
		// --------------------------------------------------------------------------
		public override void
			Converteer(DhReOperatie    Doel)
		{	if (Doel is DhReOperatieAndersAls)
			{	(Doel as DhReOperatieAndersAls).ObjectId	= ObjectId;
				(Doel as DhReOperatieAndersAls).Operaties = Operaties;
				// The target gets this operation's id and child list. The return keeps the
				// DhReOperatieAls branch for targets that are not DhReOperatieAndersAls.
				return;
			}
			if (Doel is DhReOperatieAls)
			{	(Doel as DhReOperatieAls).ObjectId	= ObjectId;
				(Doel as DhReOperatieAls).Operaties = Operaties;
			}
		}


	}  // class DhReOperatieAnders
}  // namespace FenteNia

// --------------------------------------------------------------------------
