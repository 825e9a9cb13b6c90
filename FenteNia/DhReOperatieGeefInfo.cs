/*
 * Runs one step of an operation list: it evaluates the info-type expression to a string and hands
 * it, together with the current values of the info variable and the result variable, to
 * DhReInfoTypes.VoerGeefUit, whose outcome becomes the step's result. The three strings it keeps
 * (result variable name, info variable name, info-type expression) are carried through every copy,
 * comparison, binary and XML round trip, check and search/replace method. The text-file
 * constructor and ToString share the form "result := type van variable", so text output can be
 * parsed back.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using LorsaLin;

namespace FenteNia
{
   #region DhReOperatieGeefInfo operatie
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
   public class DhReOperatieGeefInfo : DhReOperatie
   {
      #region Klasse declaraties
      /// <summary>
      /// Used as the XML element name and passed as context to the DhXml read helpers.
      /// </summary>
      private const string mKlasseNaam = "FenteNia.DhReOperatieGeefInfo";
      /// <summary>
      /// Used as a plain lookup key in RuntimeData.Variabelen at run time, but handled as
      /// expression text by DhReEval during search and replace.
      /// </summary>
      private string mInfoVar;
      /// <summary>
      /// Expression text, not a literal: at run time it must evaluate to a string, so a fixed type
      /// name has to be written quoted.
      /// </summary>
      private string mInfoType;
      /// <summary>
      /// Name of the variable passed to VoerGeefUit as its target; it must already exist before the
      /// operation runs.
      /// </summary>
      private string mResultaatVar;
      #endregion
      #region Constructie/destructie
      public DhReOperatieGeefInfo()
      {
         mResultaatVar = String.Empty;
         mInfoVar = String.Empty;
         mInfoType = String.Empty;
         return;
      }
      public DhReOperatieGeefInfo(System.Guid ObjectId) : base(ObjectId)
      {
         mResultaatVar = String.Empty;
         mInfoVar = String.Empty;
         mInfoType = String.Empty;
         return;
      }
      public DhReOperatieGeefInfo(DhReOperatieGeefInfo Object) : base(Object)
      {
         mResultaatVar = Object.mResultaatVar;
         mInfoVar = Object.mInfoVar;
         mInfoType = Object.mInfoType;
         return;
      }
      /// <summary>
      /// Used only by ContextCopy: takes identity and base context from the operation that
      /// base.ContextCopy produced and leaves the three fields empty for the caller to fill.
      /// </summary>
      private DhReOperatieGeefInfo(DhReOperatie Operatie)
      {
         ObjectId = Operatie.ObjectId;
         base.ContextReplace(Operatie);
         mResultaatVar = String.Empty;
         mInfoVar = String.Empty;
         mInfoType = String.Empty;
         return;
      }
      #endregion
      #region Constructor voor bestandsinladen
      /// <summary>
      /// VarNaam becomes the result variable, and the comment text is split at the " van " keyword
      /// that ZoekKeyword finds. For example, "\"lengte\" van Tekst" gives info type "\"lengte\""
      /// and info variable "Tekst".
      /// </summary>
      public DhReOperatieGeefInfo(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
      {
         mResultaatVar = VarNaam;
         int Index = Lezer.ZoekKeyword(VoorCommentaar, " van ");
         List<string> InfoType = new List<string>();
         List<string> InfoVar = new List<string>();
         Lezer.SplitsOpKeyword(VoorCommentaar, Index, " van ", InfoType, InfoVar);
         mInfoType = Lezer.MaakVolledigeString(InfoType);
         mInfoVar = Lezer.MaakVolledigeString(InfoVar);
      }
      #endregion
      #region IDhReOperatie interface

      #region Properties
      public override string Naam
      {
         get { return "Geef info"; }
         // The name is fixed for this operation type, so the setter always throws.
         set { throw new DhException("Operatie naam kun je niet veranderen"); }
      }
      public override string HelpTekst
      {
         get { return "Geeft info terug over een variabele"; }
      }
      public string ResultaatVar
      {
         get { return mResultaatVar; }
         set { mResultaatVar = value; }
      }
      public string InfoVar
      {
         get { return mInfoVar; }
         set { mInfoVar = value; }
      }
      public string InfoType
      {
         get { return mInfoType; }
         set { mInfoType = value; }
      }
      #endregion
      #region Methoden

      #region Context methoden
      /// <summary>
      /// Any ordinal, case-sensitive mismatch in the three fields gives false; objects of another
      /// type are judged by base.Equals alone.
      /// </summary>
      public override bool Equals(IDhBasisObject obj)
      {
         if (obj is DhReOperatieGeefInfo)
         {
            DhReOperatieGeefInfo Info = obj as DhReOperatieGeefInfo;
            if (!Info.mResultaatVar.Equals(mResultaatVar)) return false;
            if (!Info.mInfoVar.Equals(mInfoVar)) return false;
            if (!Info.mInfoType.Equals(mInfoType)) return false;
         }
         return base.Equals(obj);
      }
      public override IDhBasisObject Copy()
      {
         DhReOperatieGeefInfo Info = new DhReOperatieGeefInfo(this);
         return Info;
      }
      /// <summary>
      /// Unlike Equals, passing an object of another type is treated as an error and throws.
      /// </summary>
      public override bool ContextEquals(IDhBasisObject obj)
      {
         if (obj is DhReOperatieGeefInfo)
         {
            DhReOperatieGeefInfo Info = obj as DhReOperatieGeefInfo;
            if (!Info.mResultaatVar.Equals(mResultaatVar)) return false;
            if (!Info.mInfoVar.Equals(mInfoVar)) return false;
            if (!Info.mInfoType.Equals(mInfoType)) return false;
            return base.ContextEquals(obj);
         }
         else
         {
            throw new DhException("Illegale aanroep van DhReOperatieGeefInfo.ContextEqualsTabel");
         }
      }
      /// <summary>
      /// base.ContextCopy supplies the base context; the private constructor wraps it, and the
      /// three fields are then copied over.
      /// </summary>
      public override IDhBasisObject ContextCopy()
      {
         DhReOperatieGeefInfo Info = new DhReOperatieGeefInfo(base.ContextCopy() as DhReOperatie);
         Info.mResultaatVar = mResultaatVar;
         Info.mInfoVar = mInfoVar;
         Info.mInfoType = mInfoType;
         return Info;
      }
      /// <summary>
      /// The own fields are replaced before the base context. Any other type throws before anything
      /// is changed.
      /// </summary>
      public override void ContextReplace(IDhBasisObject obj)
      {
         if (obj is DhReOperatieGeefInfo)
         {
            DhReOperatieGeefInfo Info = obj as DhReOperatieGeefInfo;
            mResultaatVar = Info.mResultaatVar;
            mInfoVar = Info.mInfoVar;
            mInfoType = Info.mInfoType;
            base.ContextReplace(obj);
            return;
         }
         else
         {
            throw new DhException("Illegale aanroep van DhReOperatieGeefInfo.ContextReplace");
         }
      }
      #endregion
      #region DhBasisObject methoden
      /// <summary>
      /// Layout: version, result variable, info variable, info type, then the base data. Read
      /// consumes exactly this order, so both methods must change together.
      /// </summary>
      public override void Write(BinaryWriter Bestand)
      {
         int Versie = 2;
         Bestand.Write(Versie);
         // Versie 1
         Bestand.Write(mResultaatVar);
         Bestand.Write(mInfoVar);
         // Versie 2
         Bestand.Write(mInfoType);
         base.Write(Bestand);
         return;
      }
      /// <summary>
      /// Only versions 1 and 2 are accepted. Both store three strings before the base data, so the
      /// version test only decides how the third string is interpreted.
      /// </summary>
      public override void Read(BinaryReader Bestand)
      {
         int Versie = Bestand.ReadInt32();
         if ((Versie < 1) || (Versie > 2))
         {
            throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeefInfo");
         }
         // Versie 1
         if (Versie >= 1) 
         {
            mResultaatVar = Bestand.ReadString();
            mInfoVar = Bestand.ReadString();
         }
         // Versie 2
         if (Versie >= 2) 
         {
            mInfoType = Bestand.ReadString();
         }
         else
         {
            // Version 1 stored a bare type name, which is quoted here so it becomes a string
            // literal for DhReEval: a stored lengte becomes "lengte" with quotes.
            mInfoType = "\"" + Bestand.ReadString() + "\"";
         }
         if (Versie >= 1)
         {
            base.Read(Bestand);
         }
         return;
      }
      /// <summary>
      /// The base is written first so it becomes child node 0, which is where XmlRead looks for it;
      /// the own fields go in attributes.
      /// </summary>
      public override void XmlWrite(XmlNode ParentNode)
      {
         XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
         DhXml.XmlWriteVersion(Node, 2);
         base.XmlWrite(Node);
         DhXml.XmlWriteAttribute(Node, "ResultaatVar", mResultaatVar);
         DhXml.XmlWriteAttribute(Node, "InfoVar", mInfoVar);
         DhXml.XmlWriteAttribute(Node, "InfoType", mInfoType);
         return;
      }
      public override void XmlRead(XmlNode Node)
      {
         XmlElement Element = DhXml.XmlGetElement(Node);
         int Versie = DhXml.XmlReadVersion(Element, 2, mKlasseNaam);
         if (Versie >= 1)
         {
            base.XmlRead(Element.ChildNodes[0]);
            mResultaatVar = DhXml.XmlReadString(Element, "ResultaatVar", mKlasseNaam);
            mInfoVar = DhXml.XmlReadString(Element, "InfoVar", mKlasseNaam);
         }
         if (Versie >= 2)
         {
            mInfoType = DhXml.XmlReadString(Element, "InfoType", mKlasseNaam);
         }
         else
         {
            // As in the binary Read, a version 1 attribute value is wrapped in quotes to turn it
            // into a string-literal expression.
            mInfoType = "\"" + DhXml.XmlReadString(Element, "InfoType", mKlasseNaam) + "\"";
         }

         return;
      }
      public override void Dump()
      {
         Console.Write("Object: ");
         Console.WriteLine("DhReOperatieGeefInfo");
         Console.Write("Resultaat variabele: ");
         Console.WriteLine(mResultaatVar);
         Console.Write("Info variabele: ");
         Console.WriteLine(mInfoVar);
         Console.Write("Info type: ");
         Console.WriteLine(mInfoType);
         base.Dump();
         return;
      }
      #endregion
      /// <summary>
      /// Gives, for example, "Res := \"lengte\" van Tekst", which is the same " van " form the
      /// text-loading constructor splits.
      /// </summary>
      public override string ToString()
      {
         return mResultaatVar + " := " + mInfoType + " van " + mInfoVar;
      }
      /// <summary>
      /// Every exit path pops the stack-trace entry pushed at the start, and every path leaves a
      /// result in RuntimeData.Resultaat whose flag is what gets returned.
      /// </summary>
      public override bool VoerUit(DhReRuntimeRecept RuntimeData)
      {
         DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, Naam, InfoType + " van " + InfoVar);
         // Both variables are looked up before the expression is evaluated, so a missing name
         // fails fast with a message that names it.
         if (RuntimeData.Variabelen[mResultaatVar] == null)
         {
            RuntimeData.Resultaat = new DhResultaat();
            RuntimeData.Resultaat.Resultaat = false;
            RuntimeData.Resultaat.Melding = mResultaatVar + " variabele bestaat niet bij Geef info operatie";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return false;
         }
         if (RuntimeData.Variabelen[mInfoVar] == null)
         {
            RuntimeData.Resultaat = new DhResultaat();
            RuntimeData.Resultaat.Resultaat = false;
            RuntimeData.Resultaat.Melding = mInfoVar + " variabele bestaat niet bij Geef info operatie";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return false;
         }
         // The expression is evaluated against the live variables, so the info type may depend on
         // other variables' current values.
         DhReEval Eval = new DhReEval();
         Eval.Expressie = mInfoType;
         Eval.Variabelen = RuntimeData.Variabelen;
         if (Eval.VoerUit() == false)
         {
            // Eval's own result is reused, with context appended to its message, so the
            // evaluator's error text is not lost.
            RuntimeData.Resultaat = Eval.Resultaat;
            RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij infotype van Geef info operatie";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return false;
         }
         // A successful evaluation that yields a non-string, such as a number, is still a failure
         // here.
         if (!(Eval.Uitkomst is string))
         {
            RuntimeData.Resultaat = new DhResultaat();
            RuntimeData.Resultaat.Resultaat = false;
            RuntimeData.Resultaat.Melding = "Verkeerd waardetype bij infotype van Geef info operatie";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return false;
         }
         // The variable values, not their names, are passed on, along with the full variable set
         // and the used references.
         DhResultaat Res = DhReInfoTypes.VoerGeefUit(Eval.Uitkomst as string, RuntimeData.Variabelen[mInfoVar], RuntimeData.Variabelen[mResultaatVar], RuntimeData.Variabelen, RuntimeData.GebruikteReferenties);
         DhStackTrace.Pop(Res);
         RuntimeData.Resultaat = Res;
         RuntimeData.Resultaat.Object = this;
         return RuntimeData.Resultaat.Resultaat;
      }
      /// <summary>
      /// All three checks always run, and each failure adds its own DhResultaat, so one call can
      /// report up to three problems. The checks use names only and run nothing.
      /// </summary>
      public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
      {
         // resultaat controleren
         if (!Variabelen.Controleer(mResultaatVar))
         {
            DhResultaat Res = new DhResultaat();
            Res.Resultaat = false;
            Res.Melding = "Variabele " + mResultaatVar + " van Geef info operatie bestaat niet";
            Res.Object = this;
            Resultaten.Add(Res);
         }
         // info controleren
         if (!Variabelen.Controleer(mInfoVar))
         {
            DhResultaat Res = new DhResultaat();
            Res.Resultaat = false;
            Res.Melding = "Variabele " + mInfoVar + " van Geef info operatie bestaat niet";
            Res.Object = this;
            Resultaten.Add(Res);
         }
         // info type controleren 
         DhReEval Eval = new DhReEval();
         Eval.Expressie = mInfoType;
         Eval.Variabelen = Variabelen;
         if (!Eval.Controleer())
         {
            DhResultaat Res = Eval.Resultaat;
            Res.Melding = Res.Melding + " in infotype van Geef info operatie";
            Res.Object = this;
            Resultaten.Add(Res);
         }
      }
      /// <summary>
      /// In search mode, one match adds at most one result, whichever field matched. In replace
      /// mode, all three fields are updated and one result is added if any changed. In both modes,
      /// base.ZoekenVervangen runs afterwards.
      /// </summary>
      public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
      {
         if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
         {
            string ZoekVar = (string)ZoekenVervangenInfo.ZoekObject;
            DhReEval Eval = new DhReEval();
            // The result variable is compared as a whole name; the other two fields are scanned as
            // expressions, because a name may appear inside them.
            bool Found = DhBasisVariabelen.Compare(ZoekVar, mResultaatVar) == 0 ? true : false;
            if (!Found)
            {
               Eval.Expressie = mInfoVar;
               Found = Eval.ZoekVariabele(ZoekVar);
            }
            if (!Found)
            {
               Eval.Expressie = mInfoType;
               Found = Eval.ZoekVariabele(ZoekVar);
            }
            if (Found)
            {
               DhResultaat Res = new DhResultaat();
               Res.Object = this;
               Res.Melding = this.ToString();
               Resultaten.Add(Res);
            }
         }
         else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
         {
            string ZoekVar = (string)ZoekenVervangenInfo.ZoekObject;
            string Vervang = (string)ZoekenVervangenInfo.VervangObject;
            bool Changed = false;
            // In replace mode there is no short-circuit, so one call can rename the variable in
            // the result, the info variable and the info type together.
            if (DhBasisVariabelen.Compare(ZoekVar, mResultaatVar) == 0)
            {
               mResultaatVar = Vervang;
               Changed = true;
            }
            DhReEval Eval = new DhReEval();
            Eval.Expressie = mInfoVar;
            if (Eval.VervangVariabele(ZoekVar, Vervang))
            {
               mInfoVar = Eval.Expressie;
               Changed = true;
            }
            Eval.Expressie = mInfoType;
            if (Eval.VervangVariabele(ZoekVar, Vervang))
            {
               mInfoType = Eval.Expressie;
               Changed = true;
            }
            if (Changed)
            {
               DhResultaat Res = new DhResultaat();
               Res.Object = this;
               Res.Melding = this.ToString();
               Resultaten.Add(Res);
            }
         }
         base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
      }
      #endregion
      #endregion
   }
   #endregion
}
