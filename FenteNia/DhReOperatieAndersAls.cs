/*
 * Implements the "else if" branch of a recipe's if-chain as a subclass of the plain condition
 * operation. It reuses the base class for the condition text, child operations, serialization and
 * evaluation. At run time it expects the preceding condition to have left this operation on top of
 * the runtime operation stack, together with a runtime record saying whether an earlier branch
 * already ran. If an earlier branch ran, it skips its own operations; otherwise it evaluates like
 * an ordinary condition. Validation, debugging, copying and conversion to a plain condition or
 * else-branch are layered on the same base behaviour.
 */
using LorsaLin;
using FenteNia;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieAndersAls : DhReOperatieAls
    {
        const string mKlasseNaam = "FenteNia.DhReOperatieAndersAls";

        public DhReOperatieAndersAls() { }
        public DhReOperatieAndersAls(Guid ObjectId) : base(ObjectId) { }
        public DhReOperatieAndersAls(DhReOperatieAndersAls Object) : base(Object) { }
        /// <summary>
        /// Used only by ContextCopy to wrap the base class's context copy in this type, keeping the
        /// same ObjectId.
        /// </summary>
        private DhReOperatieAndersAls(DhReOperatieAls Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
        }
        /// <summary>
        /// Builds the operation from parsed text. The first element of the caller's list is changed
        /// in place, losing its first 11 characters, before the lines are joined into the
        /// condition. The list must be non-empty and that first line must be at least 11 characters
        /// long, or Substring throws.
        /// </summary>
        public DhReOperatieAndersAls(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            VoorCommentaar[0] = VoorCommentaar[0].Substring(11);
            Conditie = Lezer.MaakVolledigeString(VoorCommentaar);
        }

        public override string Naam
        {
            get { return "Alternatieve Conditie"; }
            set { throw new DhException("Operatie naam kun je niet veranderen"); }
        }
        public override string HelpTekst
        {
            get { return "Voert alternatieve operaties uit als aan de conditie voldaan wordt"; }
        }
        public override IDhBasisObject Copy()
        {
            return new DhReOperatieAndersAls(this);
        }
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatieAndersAls Obj = new DhReOperatieAndersAls(base.ContextCopy() as DhReOperatieAls);
            Obj.Conditie = Conditie;
            return Obj;
        }
        /// <summary>
        /// The version number is written before the base data, so Read must consume it first to
        /// stay aligned with the stream.
        /// </summary>
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            int Versie = 1;

            Bestand.Write(Versie);
            base.Write(Bestand);
        }
        public override void Read(System.IO.BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other value aborts the read before the base data is
            // touched.
            if (versie < 1 || versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatieAndersAls");
            }

            base.Read(Bestand);
        }
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }
        /// <summary>
        /// The base data sits as the first child of this class's own element, which is the node
        /// XmlWrite created under ParentNode.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement XNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(XNode, 1, mKlasseNaam);
            if (Versie >= 1)
            {
                base.XmlRead(XNode.ChildNodes[0]);
            }
        }
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieAndersAls");
            base.Dump();
        }
        public override string ToString()
        {
            return "Anders Als " + Conditie;
        }
        /// <summary>
        /// The preceding condition is expected to have pushed this operation and its runtime
        /// record. Any other top of stack is reported as an else-if without a condition.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            if (RuntimeData.TopOperatie() != this)            // Voorafgaande operatie is niet deze, zou een conditie moeten zijn
            {
                DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Conditie);
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Alternatieve conditie zonder voorafgaande conditie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            // The runtime record is read before the pop, because popping removes it from the top.
            DhReRuntimeOperatieAndersAls Info = RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieAndersAls;
            RuntimeData.PopOperatie();

            // When an earlier branch in the chain already ran, this branch's operations are
            // skipped. The operation is still put on the runtime stack so the rest of the chain
            // sees it.
            if (Info.VorigeUitgevoerd)    // Alternatieve conditie
            {
                ZetOpRuntimeStack(RuntimeData, true);        // We doen de conditie wel, dit om de debugger te vertellen waar je bent maar operaties zelf niet uitvoeren
                return true;
            }
            else
            {
                return base.VoerUit(RuntimeData);
            }
        }
        /// <summary>
        /// Reports a missing condition unless the nearest preceding operation that is not
        /// comment-only is a DhReOperatieAls, which includes another else-if. The base checks run
        /// in either case.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            DhReOperatie Obj = VorigeOperatie;
            if (Obj != null)
            {
                // Comment-only operations between the condition and this branch are skipped so
                // they do not break the chain; a chain of only comments ends at null and is
                // reported below as a missing condition.
                while (Obj != null && Obj.IsAlleenCommentaar)
                {
                    Obj = Obj.VorigeOperatie;
                }
            }

            if (!(Obj is DhReOperatieAls))
            {
                DhResultaat Res = new DhResultaat();
                Res.Resultaat = false;
                Res.Melding = "Alternatieve conditie zonder voorafgaande conditie";
                Res.Object = this;
                Resultaten.Add(Res);
            }
            base.Controleer(Resultaten, Variabelen);
        }

        /// <summary>
        /// Until the debugger has found its starting point, all work is passed to the base class.
        /// After that, this mirrors VoerUit on the runtime data of the innermost call-stack entry.
        /// </summary>
        public override bool Ontkever(DhReDebug DebugInfo)
        {
            if (DebugInfo.BeginGevonden)
            {
                DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Conditie);

                DhReRuntimeRecept RuntimeData = DebugInfo.CallStack.Last.RuntimeData;
                if (RuntimeData.TopOperatie() != this)            // Voorafgaande operatie is niet deze, zou een conditie moeten zijn
                {
                    DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Conditie);
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Alternatieve conditie zonder voorafgaande conditie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
                DhReRuntimeOperatieAndersAls Info = RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieAndersAls;
                RuntimeData.PopOperatie();
                DhStackTrace.Pop(RuntimeData.Resultaat);

                if (Info.VorigeUitgevoerd)    // Alternatieve conditie
                {
                    ZetOpRuntimeStack(RuntimeData, true);        // We doen de conditie wel, dit om de debugger te vertellen waar je bent maar operaties zelf niet uitvoeren
                    return true;
                }
            }

            // Also reached when no earlier branch ran, so the base evaluates this condition
            // normally.
            return base.Ontkever(DebugInfo);
        }

        /// <summary>
        /// Allowed targets are a plain condition or an else-branch. Converting to another else-if
        /// is refused.
        /// </summary>
        public override bool KanConverteren(DhReOperatie Doel)
        {
            if (Doel is DhReOperatieAls && !(Doel is DhReOperatieAndersAls)) return true;
            if (Doel is DhReOperatieAnders) return true;
            return false;
        }
        public override void Converteer(DhReOperatie Doel)
        {

            // A plain condition keeps the id, condition and operations. An else-branch receives
            // only the id and operations, because it has no condition.
            if (Doel is DhReOperatieAls)
            {
                (Doel as DhReOperatieAls).ObjectId = ObjectId;
                (Doel as DhReOperatieAls).Conditie = Conditie;
                (Doel as DhReOperatieAls).Operaties = Operaties;
            }
            else if (Doel is DhReOperatieAnders)
            {
                (Doel as DhReOperatieAnders).ObjectId = ObjectId;
                (Doel as DhReOperatieAnders).Operaties = Operaties;
            }
        }
    }
}
