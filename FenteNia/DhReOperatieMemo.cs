/*
 * A grouping operation that holds a free-text comment and a list of child operations, and passes
 * execution, debugging and checking on to that list. The memo text and the children are compared,
 * copied and persisted, with binary and XML version 2 adding the children. The context methods, by
 * contrast, cover only the memo and the base context. As text, the memo is written as comment
 * lines with the children indented one level below it.
 */
using System;
using System.IO;
using System.Xml;

using LorsaLin;

namespace FenteNia
{
   #region DhReOperatieMemo operatie
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
   public class DhReOperatieMemo : DhReOperatie
   {
      #region Klasse declaraties
      private const string mKlasseNaam = "FenteNia.DhReOperatieMemo";

      /// <summary>
      /// May hold several lines; text output splits it only on "\r\n".
      /// </summary>
      private string mMemo;
      /// <summary>
      /// Set to a list by every constructor and by the version 1 read paths; the setter can replace
      /// it.
      /// </summary>
      private DhReOperaties mOperaties;
      #endregion
      #region Constructie/destructie
      public DhReOperatieMemo()
      {
         mMemo = "";
         mOperaties = new DhReOperaties();
      }
      public DhReOperatieMemo(Guid ObjectId) : base(ObjectId)
      {
         mMemo = "";
         mOperaties = new DhReOperaties();
      }
      /// <summary>
      /// The copy gets its own DhReOperaties instance, built from the source's list.
      /// </summary>
      public DhReOperatieMemo(DhReOperatieMemo Object) : base(Object)
      {
         mMemo = String.Copy(Object.mMemo);
         mOperaties = new DhReOperaties(Object.mOperaties);
      }
      /// <summary>
      /// Used only by ContextCopy. Children start empty and ContextCopy fills in only the memo, so
      /// a context copy carries no children.
      /// </summary>
      private DhReOperatieMemo(DhReOperatie Operatie)
      {
         ObjectId = Operatie.ObjectId;
         base.ContextReplace(Operatie);
         mMemo = "";
         mOperaties = new DhReOperaties();
      }
      #endregion
      #region IDhReOperatie interface

      #region Properties
      public override string Naam
      {
         get { return "Memo"; }
         set { throw new DhException("Operatie naam kun je niet veranderen"); }
      }
      public override string HelpTekst
      {
         get { return "Schrijf hier een commentaar regel, de operatie doet verder niets behalve onderliggende operaties groeperen"; }
      }
      public override DhReOperaties Operaties
      {
         get
         {
            return mOperaties;
         }
         set
         {
            mOperaties = value;
         }
      }
      public string Memo
      {
         get { return mMemo; }
         set { mMemo = value; }
      }
      /// <summary>
      /// True only when every child is comment-only; with no children it is true. The loop stops at
      /// the first child that is not.
      /// </summary>
      public override bool IsAlleenCommentaar
      {
         get 
         {
            bool Alleen = true;
            for (int i = 0; (i < mOperaties.Count) && Alleen; Alleen &= mOperaties[i].IsAlleenCommentaar, i++);
            return Alleen;
         }
      }
      #endregion
      #region Methoden

      #region Context methoden
      /// <summary>
      /// For two memos, base state, memo text and child lists must all match; other types are
      /// judged by base.Equals alone.
      /// </summary>
      public override bool Equals(IDhBasisObject obj)
      {
         if (obj is DhReOperatieMemo)
         {
            if (!base.Equals(obj)) return false;
            DhReOperatieMemo Info = obj as DhReOperatieMemo;
            if (Info.Memo != mMemo) return false;
            if (!Info.Operaties.Equals(mOperaties)) return false;
            return true;
         }
         return base.Equals(obj);
      }
      public override IDhBasisObject Copy()
      {
         return new DhReOperatieMemo(this);
      }
      /// <summary>
      /// Children are ignored here: two memos with the same text and base context are context-equal
      /// even if their child lists differ.
      /// </summary>
      public override bool ContextEquals(IDhBasisObject obj)
      {
         if (obj is DhReOperatieMemo)
         {
            DhReOperatieMemo Info = obj as DhReOperatieMemo;
            if (mMemo != Info.mMemo) return false;
            return base.ContextEquals(obj);
         }
         else
         {
            throw new DhException("Illegale aanroep van DhReOperatieMemo.ContextEquals");
         }
      }
      public override IDhBasisObject ContextCopy()
      {
         DhReOperatieMemo Info = new DhReOperatieMemo(base.ContextCopy() as DhReOperatie);
         Info.mMemo = mMemo;
         return Info;
      }
      public override void ContextReplace(IDhBasisObject obj)
      {
         if (obj is DhReOperatieMemo)
         {
            DhReOperatieMemo Info = obj as DhReOperatieMemo;
            mMemo = Info.mMemo;
            base.ContextReplace(obj);
            return;
         }
         else
         {
            throw new DhException("Illegale aanroep van DhReOperatieMemo.ContextReplace");
         }
      }
      #endregion
      #region DhBasisObject methoden
      /// <summary>
      /// Layout: version, memo text, children, then the base data, which Read mirrors in the same
      /// order.
      /// </summary>
      public override void Write(BinaryWriter Bestand)
      {
         int Versie = 2;
         Bestand.Write(Versie);
         // Versie 1
         Bestand.Write(mMemo);
         // Versie 2
         mOperaties.Write(Bestand);
         base.Write(Bestand);
         return;
      }
      /// <summary>
      /// Version 1 data has no children, so the list is reset to empty instead of keeping whatever
      /// it held before.
      /// </summary>
      public override void Read(BinaryReader Bestand)
      {
         int Versie = Bestand.ReadInt32();
         if ((Versie < 1) || (Versie > 2))
         {
            throw new DhException("Illegaal versienummer bij lezen van DhReOperatieMemo");
         }
         // Versie 1
         if (Versie >= 1) 
            mMemo = Bestand.ReadString();
         // Versie 2
         if (Versie >= 2)
            mOperaties.Read(Bestand);
         else
            mOperaties = new DhReOperaties();
         base.Read(Bestand);
         return;
      }
      /// <summary>
      /// The base becomes child node 0 and the "Operaties" element child node 1, matching the
      /// indexes XmlRead uses.
      /// </summary>
      public override void XmlWrite(XmlNode ParentNode)
      {
         XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
         DhXml.XmlWriteVersion(Node, 2);
         base.XmlWrite(Node);
         DhXml.XmlWriteAttribute(Node, "Memo", mMemo);
         XmlElement OperatiesNode = DhXml.XmlCreateElement(Node, "Operaties");
         mOperaties.XmlWrite(OperatiesNode);
         return;
      }
      public override void XmlRead(XmlNode Node)
      {
         XmlElement Element = DhXml.XmlGetElement(Node);
         int Versie = DhXml.XmlReadVersion(Element, 2, mKlasseNaam);
         if (Versie >= 1)
         {
            base.XmlRead(Element.ChildNodes[0]);
            mMemo = DhXml.XmlReadString(Element, "Memo", mKlasseNaam);
         }
         if (Versie >= 2)
         {
            XmlElement OperatiesNode = DhXml.XmlGetElement(Element, 1, "Operaties", mKlasseNaam);
            mOperaties.XmlRead(OperatiesNode.ChildNodes[0]);
         }
         else
         {
            mOperaties = new DhReOperaties();
         }

         return;
      }
      public override void Dump()
      {
         Console.Write("Object: ");
         Console.WriteLine("DhReOperatieMemo");
         Console.Write("Memo");
         Console.WriteLine(mMemo);
         Console.Write("Operaties: ");
         mOperaties.Dump();
         base.Dump();
         return;
      }
      /// <summary>
      /// The first memo line goes on the WriteBegin/WriteEnd line after "// ", and each further
      /// line gets its own "/// " line. For example, "A\r\nB" at Nivo 0 gives "// A" and then "///
      /// B", followed by the children at Nivo 1. Split always returns at least one element, so an
      /// empty memo still writes "// ".
      /// </summary>
      public override void Write(TextWriter Schrijver, int Nivo)
      {
         WriteBegin(Schrijver);

         string[] Regels = mMemo.Split(new string[] { "\r\n" }, StringSplitOptions.None);
         if (Regels.Length > 0)
         {
            DhReTextWriterExtensions.WriteTabs(Schrijver, Nivo, false);
            Schrijver.Write("// " + Regels[0]);
         }
         WriteEnd(Schrijver);
         for (int i = 1; i < Regels.Length; i++)
         {
            DhReTextWriterExtensions.WriteTabs(Schrijver, Nivo, false);
            Schrijver.Write("/// " + Regels[i]);
            Schrijver.WriteLine();
         }
         mOperaties.Write(Schrijver, Nivo + 1);
      }
      #endregion
      /// <summary>
      /// Only the first line is shown, with "..." when more follows: "A\nB" becomes "// A...". A
      /// text without "\n" is shown whole.
      /// </summary>
      public override string ToString()
      {
         int i = mMemo.IndexOf("\n");
         if (i == -1)
         {
            return "// " + mMemo;
         }
         else
         {
            return "// " + mMemo.Substring(0, i) + "...";
         }
      }
      /// <summary>
      /// The children's result is returned, and the trace entry is popped with whatever result the
      /// children left in RuntimeData.
      /// </summary>
      public override bool VoerUit(DhReRuntimeRecept RuntimeData)
      {
         DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, Naam, Memo);
         bool Res = mOperaties.VoerUit(RuntimeData);
         DhStackTrace.Pop(RuntimeData.Resultaat);
         return Res;
      }
      /// <summary>
      /// Same as VoerUit for the debugger; the trace is popped with the result held by the last
      /// call-stack entry's runtime data.
      /// </summary>
      public override bool Ontkever(DhReDebug DebugInfo)
      {
         DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, Naam, Memo);
         bool Res = mOperaties.Ontkever(DebugInfo);
         DhStackTrace.Pop(DebugInfo.CallStack.Last.RuntimeData.Resultaat);
         return Res;
      }
      /// <summary>
      /// Only the children are checked; the memo text itself has nothing to validate.
      /// </summary>
      public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
      {
         mOperaties.Controleer(Resultaten, Variabelen);
      }
      public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
      {
         if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenInMemo)
         {
            string Zoek = (string)ZoekenVervangenInfo.ZoekObject;
            // Case-insensitive substring match; an empty search string matches every memo, because
            // IndexOf returns 0 for it.
            if (mMemo.IndexOf(Zoek, StringComparison.OrdinalIgnoreCase) >= 0)
            {
               DhResultaat Res = new DhResultaat();
               Res.Object = this;
               Res.Melding = mMemo;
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
