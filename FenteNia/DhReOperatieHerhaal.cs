/*
 * A recipe operation that runs its child operations again and again while an optional condition
 * holds, and at most an optional number of times. The condition and the count are expression
 * strings, and both are evaluated before every pass by VoerConditieUit. The normal run (VoerUit)
 * and the step-by-step debug run (Ontkever) share that method. Ontkever keeps the pass number in a
 * runtime entry on the recipe's operation stack, so a paused debug run can resume the loop. The
 * text constructor and ToString use the same "Herhaal <n> maal zolang <condition>" form, and the
 * other members carry the two expressions and the children through copying, equality, persistence,
 * checking and find and replace.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhAlfaGeometrie;

namespace FenteNia
	{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieHerhaal : DhReOperatie
		{
		private const string mKlasseNaam = "FenteNia.DhReOperatieHerhaal";
		/// <summary>
		/// Boolean expression checked before each pass; empty means no condition.
		/// </summary>
		private string mConditie;
		/// <summary>
		/// Expression giving the maximum number of passes; empty means no limit. At least one of
		/// the two must be set, or running and checking report an endless loop.
		/// </summary>
		private string mAantalKeer;
		/// <summary>
		/// Child operations run on each pass; they are deep-copied by the copy constructor, but not
		/// by ContextCopy.
		/// </summary>
		private DhReOperaties mOperaties;

		public DhReOperatieHerhaal()
			{
			mConditie = "";
			mAantalKeer = "";
			mOperaties = new DhReOperaties();
			}

		public DhReOperatieHerhaal(Guid ObjectId)
			: base(ObjectId)
			{
			mConditie = "";
			mAantalKeer = "";
			mOperaties = new DhReOperaties(); 
			}

		public DhReOperatieHerhaal(DhReOperatieHerhaal Object)
			: base(Object)
			{
			mConditie = Object.mConditie;
			mAantalKeer = Object.mAantalKeer;
			mOperaties = new DhReOperaties(Object.mOperaties);
			}

		/// <summary>
		/// Used only by ContextCopy. The child list is left empty, so a context copy carries no
		/// children.
		/// </summary>
		private DhReOperatieHerhaal(DhReOperatie Operatie)
			{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			mConditie = "";
			mAantalKeer = "";
			mOperaties = new DhReOperaties();
			}

		/// <summary>
		/// Drops the first 8 characters of the first line. If " maal " occurs, the part before it
		/// becomes the count and parsing goes on with the rest. A rest starting with "zolang "
		/// gives the condition. For example, "3 maal zolang x &lt; 5" yields a count of "3" and a
		/// condition of "x &lt; 5". A rest without "zolang " is ignored.
		/// </summary>
		public DhReOperatieHerhaal(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
			{
			mConditie = "";
			mAantalKeer = "";
			mOperaties = new DhReOperaties();
			
			VoorCommentaar[0] = VoorCommentaar[0].Substring(8);
			//lees maal gedeelte
			int j = Lezer.ZoekKeyword(VoorCommentaar, " maal ");
			if (j >= 0)
				{
				List<string> StrArray1 = new List<string>();
				List<string> StrArray2 = new List<string>();
				Lezer.SplitsOpKeyword(VoorCommentaar, j, " maal ", StrArray1, StrArray2);
				mAantalKeer = Lezer.MaakVolledigeString(StrArray1);
				VoorCommentaar = StrArray2;
				}
			//lees zolang gedeelte
			if (VoorCommentaar[0].StartsWith("zolang "))
				{
				VoorCommentaar[0] = VoorCommentaar[0].Substring(7);
				mConditie = Lezer.MaakVolledigeString(VoorCommentaar);
				}
			}

		public override string Naam
			{
			get { return "Herhaal"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
			}

		public override string HelpTekst
			{
			get { return "Voert onderliggende operaties uit zolang aan de conditie wordt voldaan, eventueel een maximum aantal keer"; }
			}

		public override DhReOperaties Operaties
			{
			get{return mOperaties;}
			set{mOperaties = value;}
			}

		public string Conditie
			{
			get{return mConditie;}
			set{mConditie = value;}
			}

		public string AantalKeer
			{
			get{return mAantalKeer;}
			set{mAantalKeer = value;}
			}

		/// <summary>
		/// Equal only when the context (condition, count and base context), the base state and the
		/// child operations all match. ContextEquals cannot throw here, because the type has
		/// already been checked.
		/// </summary>
		public override Boolean Equals(IDhBasisObject obj)
			{
			if (obj is DhReOperatieHerhaal)
				{
				DhReOperatieHerhaal Herhaal = obj as DhReOperatieHerhaal;
				if (!ContextEquals(Herhaal))
					return false; 
				if (!base.Equals(obj))
					return false;
				return Herhaal.Operaties.Equals(mOperaties);
				}
			return base.Equals(obj);
		}

		public override IDhBasisObject Copy()
			{
			return new DhReOperatieHerhaal(this);
			}

		public override Boolean ContextEquals(IDhBasisObject Obj)
			{
			if (Obj is DhReOperatieHerhaal)
				{
				DhReOperatieHerhaal ar = Obj as DhReOperatieHerhaal;
				if (mConditie != ar.mConditie)
					return false;
				if (mAantalKeer != ar.mAantalKeer)
					return false;
				return base.ContextEquals(Obj);
				}
			else
				throw new DhException("Illegale aanroep van DhReOperatieHerhaal.ContextEquals");
			}

		/// <summary>
		/// Copies condition and count only; the children stay empty through the private
		/// constructor.
		/// </summary>
		public override IDhBasisObject ContextCopy()
			{
			return new DhReOperatieHerhaal(base.ContextCopy() as DhReOperatie) 
				{mConditie = mConditie, mAantalKeer = mAantalKeer};
			}

		/// <summary>
		/// Child operations are left unchanged; only condition, count and base context are
		/// replaced.
		/// </summary>
		public override void ContextReplace(IDhBasisObject Obj)
			{
			if (Obj is DhReOperatieHerhaal)
				{
				DhReOperatieHerhaal Op = Obj as DhReOperatieHerhaal;
				mConditie = Op.mConditie;
				mAantalKeer = Op.mAantalKeer;
				base.ContextReplace(Obj);
				}
			else
				throw new DhException("Illegale aanroep van DhReOperatieHerhaal.ContextReplace");
			}

		/// <summary>
		/// Version 2 adds the count. The order is condition, count, children, then base data, and
		/// Read mirrors it.
		/// </summary>
		public override void Write(BinaryWriter Bestand)
			{
			int Versie = 2;
			Bestand.Write(Versie);
			Bestand.Write(mConditie);
			Bestand.Write(mAantalKeer);
			mOperaties.Write(Bestand);
			base.Write(Bestand);
			}

		/// <summary>
		/// Both version 1 and version 2 files are read; a version 1 file has no count, so the count
		/// becomes empty, meaning no limit.
		/// </summary>
		public override void Read(BinaryReader Bestand)
			{
			int Versie = Bestand.ReadInt32();
			if ((Versie < 1) || (Versie > 2))
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieHerhaal");
			if (Versie >= 1)
				{
				mConditie = Bestand.ReadString();
				}
			if (Versie >= 2)
				{
				mAantalKeer = Bestand.ReadString();
				}
			else
				{
				mAantalKeer = "";
				}
			if (Versie >= 1)
				{
				mOperaties.Read(Bestand);
				}
			base.Read(Bestand);
			}

		/// <summary>
		/// The base data goes in as the first child, and the children go in their own "Operaties"
		/// element; XmlRead relies on that layout.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
			{
			XmlElement El = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(El, 1);
			base.XmlWrite(El);
			DhXml.XmlWriteAttribute(El, "Conditie", mConditie);
			DhXml.XmlWriteAttribute(El, "Aantal", mAantalKeer);
			XmlElement El1 = DhXml.XmlCreateElement(El, "Operaties");
			mOperaties.XmlWrite(El1);
			}

		public override void XmlRead(XmlNode Node)
			{
			XmlElement El = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(El, 1, mKlasseNaam) >= 1)
				{
				base.XmlRead(El.ChildNodes[0]);
				mConditie = DhXml.XmlReadString(El, "Conditie", mKlasseNaam);
				mAantalKeer = DhXml.XmlReadString(El, "Aantal", mKlasseNaam);
				XmlElement El1 = DhXml.XmlGetElement(El, 1, "Operaties", mKlasseNaam);
				mOperaties.XmlRead(El1.ChildNodes[0]);
				}
			}

		public override void Dump()
			{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieHerhaal");
			Console.Write("Conditie: ");
			Console.WriteLine(mConditie);
			Console.Write("Maximum aantal keer: ");
			Console.WriteLine(mAantalKeer);
			Console.Write("Operaties: ");
			mOperaties.Dump();
			base.Dump();
			}

		/// <summary>
		/// Produces the same text form the text constructor parses, for example "Herhaal 3 maal
		/// zolang x &lt; 5".
		/// </summary>
		public override string ToString()
			{
			string TekstRegel = "Herhaal ";
			if (mAantalKeer != "")
				{
				TekstRegel += mAantalKeer + " maal ";
				}
			if (mConditie != "")
				{
				TekstRegel += "zolang ";
				TekstRegel += mConditie;
				}
			return TekstRegel;
			}

		/// <summary>
		/// The pass counter starts at 1, and the condition is tested before every pass, including
		/// the first. With only a count of "3", passes 1 to 3 run and the test for pass 4 ends the
		/// loop.
		/// </summary>
		public override Boolean VoerUit(DhReRuntimeRecept RuntimeData)
			{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, AantalKeer);
			RuntimeData.Resultaat = new DhResultaat();
			DhReEval Evaluator = new DhReEval();
			// A failing child operation stops the loop with false, and a recipe-end signal from a
			// child stops it with true.
			for (int i = 1; VoerConditieUit(Evaluator, RuntimeData, i); i++)
				{
				if (!mOperaties.VoerUit(RuntimeData))
					{
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
					}
				if (RuntimeData.ReceptEinde)
					{
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return true;
					}
				}
			// VoerConditieUit stores a failing result when evaluation fails, so this tells an
			// error apart from a loop that simply ended.
			if (!RuntimeData.Resultaat.Resultaat)
				{
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
				}
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
			}

		/// <summary>
		/// Each non-empty expression is checked separately with one reused evaluator, a loop with
		/// neither a condition nor a count is reported, and the children are then checked.
		/// </summary>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
			{
			DhReEval Evaluator = new DhReEval();
			if (mConditie != "")
				{
				Evaluator.Expressie = mConditie;
				Evaluator.Variabelen = Variabelen;
				if (Evaluator.Controleer() == false)
					{
					DhResultaat Res = Evaluator.Resultaat;
					Res.Melding += " in conditie van herhaal operatie";
					Res.Object = this;
					Resultaten.Add(Res);
					}
				}
			if (mAantalKeer != "")
				{
				Evaluator.Expressie = mAantalKeer;
				Evaluator.Variabelen = Variabelen;
				if (Evaluator.Controleer() == false)
					{
					DhResultaat Res = Evaluator.Resultaat;
					Res.Melding += " in aantal keer van herhaal operatie";
					Res.Object = this;
					Resultaten.Add(Res);
					}
				}
			if ((mAantalKeer == "") && (mConditie == ""))
				{
				DhResultaat Res = new DhResultaat();
				Res.Resultaat = false;
				Res.Melding = "De herhaal operatie gaat tot St. Juttemis duren";
				Res.Object = this;
				Resultaten.Add(Res);
				}
			mOperaties.Controleer(Resultaten, Variabelen);
			}

		/// <summary>
		/// Debug stepping through the loop. When the start point has been reached, a runtime entry
		/// with pass number 1 is pushed, unless this operation is already on top of the stack
		/// because a paused run is resuming. The condition is then tested for the current pass. The
		/// child loop returns early while the start point has not been found or once the end point
		/// has been found, and leaves the entry on the stack so a later call can continue from it.
		/// </summary>
		public override bool Ontkever(DhReDebug DebugInfo)
			{

			DhReRuntimeRecept RuntimeData = DebugInfo.CallStack.Last.RuntimeData;

			DhReEval Evaluator = new DhReEval();
			DhReRuntimeOperatieHerhaal Herhaal = null;

			if (DebugInfo.BeginGevonden)
				{
				DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, AantalKeer);

				if (RuntimeData.TopOperatie() != this)
					{
					Herhaal = new DhReRuntimeOperatieHerhaal(this);
					Herhaal.HuidigAantal = 1;
					RuntimeData.PushOperatie(Herhaal);
					}
				else
					Herhaal = RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieHerhaal;

				RuntimeData.Resultaat = new DhResultaat();
				Boolean Uit = VoerConditieUit(Evaluator, RuntimeData, Herhaal.HuidigAantal);
				DhStackTrace.Pop(RuntimeData.Resultaat);
				// A false test either means an evaluation error, which is returned as false, or
				// means the loop is finished, in which case the runtime entry is removed.
				if (Uit == false)
					{
					if ((RuntimeData.Resultaat != null) && (RuntimeData.Resultaat.Resultaat == false))
						{
						return RuntimeData.Resultaat.Resultaat;
						}
					RuntimeData.PopOperatie();
					return true;
					}
				}

			do
				{
				if (mOperaties.Ontkever(DebugInfo) == false)
					return false;

				if (!DebugInfo.BeginGevonden)
					return true;

				//achter dit begin volgt een einde ?
				if (DebugInfo.EindeGevonden)
					return true;

				// we zijn nog bezig hetzelfde receptfragment te doorlopen, dan
				// de stack nog even updaten
				RuntimeData = DebugInfo.CallStack.Last.RuntimeData;

				// The call stack is read again above, because stepping through the children can
				// replace the current runtime data.
				if (RuntimeData.ReceptEinde)
					return true;
				// The top runtime entry must belong to this loop; any other state means the debug
				// stack is inconsistent.
				if (RuntimeData.TopOperatie() == this)
					Herhaal = RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieHerhaal;
				else
					throw new DhException("Er klopt geen bal meer van de debug runtime stack");
				// Moves to the next pass number before the condition is tested again.
				Herhaal.HuidigAantal++;
				} while (VoerConditieUit(Evaluator, RuntimeData, Herhaal.HuidigAantal));
			if (Herhaal != null)
				RuntimeData.PopOperatie();

			return true;
			}

		/// <summary>
		/// A search reports the operation once, even when both the condition and the count mention
		/// the variable. A replace rewrites both expressions and still adds only one result.
		/// </summary>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
			{
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
				{
				String ZoekVariabele = (String)ZoekenVervangenInfo.ZoekObject;
				DhReEval Evaluator = new DhReEval();

				Boolean Waar = false;
				if (!Waar)
					{
					Evaluator.Expressie = mConditie;
					Waar = Evaluator.ZoekVariabele(ZoekVariabele);
					}

				if (!Waar)
					{
					Evaluator.Expressie = mAantalKeer;
					Waar = Evaluator.ZoekVariabele(ZoekVariabele);
					}

				if (Waar)
					{
					DhResultaat Res = new DhResultaat();
					Res.Object = this;
					Res.Melding = ToString();
					Resultaten.Add(Res);
					}
				}
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
				{
				String ZoekVariabele = (String)ZoekenVervangenInfo.ZoekObject;
				String VervangVariabele = (String)ZoekenVervangenInfo.VervangObject;
				Boolean ObjectIsVeranderd = false;
				DhReEval Evaluator = new DhReEval();
				Evaluator.Expressie = mConditie;
				if (Evaluator.VervangVariabele(ZoekVariabele, VervangVariabele))
					{
					mConditie = Evaluator.Expressie;
					ObjectIsVeranderd = true;
					}
				Evaluator.Expressie = mAantalKeer;
				if (Evaluator.VervangVariabele(ZoekVariabele, VervangVariabele))
					{
					mAantalKeer = Evaluator.Expressie;
					ObjectIsVeranderd = true;
					}
				if (ObjectIsVeranderd)
					{
					DhResultaat Res = new DhResultaat();
					Res.Object = this;
					Res.Melding = ToString();
					Resultaten.Add(Res);
					}
				}
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
			}

		/// <summary>
		/// Returns whether pass number HuidigAantal may run. It returns false with a failing
		/// Resultaat on errors, and with Resultaat untouched when the loop simply ends.
		/// </summary>
		private bool VoerConditieUit(DhReEval Evaluator, DhReRuntimeRecept RuntimeData, int HuidigAantal)
			{
			Boolean Waar = true;
			if ((mConditie == "") && (mAantalKeer == ""))
				{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "De herhaal operatie gaat tot St. Juttemis duren";
				RuntimeData.Resultaat.Object = this;
				return false;
				}
			if (mConditie != "")
				{
				Evaluator.Expressie = mConditie;
				Evaluator.Variabelen = RuntimeData.Variabelen;
				if (Evaluator.VoerUit() == false)
					{
					RuntimeData.Resultaat = Evaluator.Resultaat;
					RuntimeData.Resultaat.Melding += " bij conditie van herhaal operatie";
					RuntimeData.Resultaat.Object = this;
					return false;
					}
				// The condition must evaluate to a Boolean; any other type is an error rather than
				// a loop end.
				if (!(Evaluator.Uitkomst is Boolean))
					{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Conditie van verkeerd type bij herhaal operatie";
					RuntimeData.Resultaat.Object = this;
					return false;
					}
				Waar = (Boolean)Evaluator.Uitkomst;
				}
			if (mAantalKeer != "")
				{
				Evaluator.Expressie = mAantalKeer;
				Evaluator.Variabelen = RuntimeData.Variabelen;
				if (Evaluator.VoerUit() == false)
					{
					RuntimeData.Resultaat = Evaluator.Resultaat;
					RuntimeData.Resultaat.Melding += " bij aantal keer van herhaal operatie";
					RuntimeData.Resultaat.Object = this;
					return false;
					}
				// The count may be an int or a double, and a pass runs while HuidigAantal <=
				// count, so a count of 0 or less means no passes.
				if (Evaluator.Uitkomst is int)
					{
					int AantalKeer = (int)Evaluator.Uitkomst;
					Waar = (Waar && (HuidigAantal <= AantalKeer));
					}
				else if (Evaluator.Uitkomst is double)
					{
					// The small offset keeps a value just below a whole number from falling short
					// before rounding: 2.9999999 becomes 3.0000009, which Convert.ToInt32 rounds
					// to 3.
					int AantalKeer = Convert.ToInt32((double)Evaluator.Uitkomst + 0.000001);
					Waar = (Waar && (HuidigAantal <= AantalKeer));
					}
				else
					{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Aantal keer van verkeerd type bij herhaal operatie";
					RuntimeData.Resultaat.Object = this;
					return false;
					}
				}
			return Waar;
			}

		}
	}
