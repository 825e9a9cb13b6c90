/*
 * Keeps an ordered list of recipe operations, where an operation may hold a nested list in its
 * Operaties property, so the lists form a tree. Running, checking and debugging walk this level in
 * order, and each first links the enabled (Uitvoeren) operations to their neighbours through
 * VerbindOperaties. Lookup, replacement, insertion, removal and position queries search the tree
 * depth-first by ObjectId and stop at the first match. Serialization wraps the base list with a
 * version number, while the typed indexer and the Add and Insert overloads narrow the base list to
 * DhReOperatie.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperaties : LorsaLin.DhBasisObjectenLijst, IFenteNia.IDhReOperaties
    {

        /// <summary>
        /// Used as the XML element name and passed to the XML version read.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperaties";

        public DhReOperaties() : base() {}

        public DhReOperaties(DhReOperaties Objecten) : base(Objecten) {}

        public DhReOperaties(int Aantal) : base(Aantal) {}

        public override LorsaLin.IDhBasisObject Copy()
        {
            return new DhReOperaties(this);
        }

        /// <summary>
        /// Writes version 1 followed by the base list data; Read expects the same order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int mVersieNummer = 1;
            Bestand.Write(mVersieNummer);
            base.Write(Bestand);
        }

        /// <summary>
        /// Only version 1 is accepted; the version test below is then always true.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int mVersieNummer = Bestand.ReadInt32();
            if (mVersieNummer < 1 || mVersieNummer > 1)
            {
                throw new LorsaLin.DhException("Versienummer bij lezen van DhReOperaties onjuist");
            }
            if (mVersieNummer >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement me = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(me, 1);
            base.XmlWrite(me);
        }

        /// <summary>
        /// The list data is read from the first child of this element, where XmlWrite placed it
        /// through the base call.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement me = LorsaLin.DhXml.XmlGetElement(Node);
            int mVersieNummer = LorsaLin.DhXml.XmlReadVersion(me, 1, mKlasseNaam);
            if (mVersieNummer >= 1)
            {
                base.XmlRead(me.ChildNodes[0]);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperaties");
            Console.Write("Operaties: ");
            base.Dump();
        }

        /// <summary>
        /// Writes the text form of each operation in list order, all at the same level Nivo.
        /// </summary>
        public void Write(TextWriter Schrijver, int Nivo)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].Write(Schrijver, Nivo);
            }
        }

        /// <summary>
        /// Lists are context-equal only when they have the same length and the operations match
        /// pairwise in the same order; any other type throws.
        /// </summary>
        public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
        {
            if (!(Obj is DhReOperaties))
            {
                throw new LorsaLin.DhException("Illegale aanroep van DhReOperaties.ContextEquals");
            }
            DhReOperaties conOper = Obj as DhReOperaties;
            // bekijk of beide lijsten hetzelfde aantal elementen hebben
            if (conOper.Count != Count)
            {
                return false;
            }
            // bekijk het context gelijk zijn
            for (int i = 0; i < conOper.Count; i++)
            {
                if (!this[i].ContextEquals(conOper[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The new list holds the context copy of each operation, in the same order.
        /// </summary>
        public override LorsaLin.IDhBasisObject ContextCopy()
        {
            DhReOperaties conOper = new DhReOperaties(Count);
            for (int i = 0; i < Count; i++)
            {
                conOper.Add(this[i].ContextCopy() as DhReOperatie);
            }
            return conOper;
        }

        /// <summary>
        /// Replaces the operations pairwise by position over this list's length, so Obj must have
        /// at least as many operations in the same order, such as a list made by ContextCopy.
        /// </summary>
        public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
        {
            if (!(Obj is DhReOperaties))
            {
                throw new LorsaLin.DhException("Illegale aanroep van DhDhReOperaties.ContextReplace");
            }
            DhReOperaties conOper = Obj as DhReOperaties;
            for (int i = 0; i < Count; i++)
            {
                this[i].ContextReplace(conOper[i]);
            }
        }

        /// <summary>
        /// The type is compared first, so each operation's ReceptEquals is only called with an
        /// operation of its own type; any difference in length, type or content returns false.
        /// </summary>
        public bool ReceptEquals(DhReOperaties Operaties)
        {
            // bekijk of beide lijsten hetzelfde aantal elementen hebben
            if (Count != Operaties.Count)
            {
                return false;
            }
            // bekijk het recept gelijk zijn
            for (int i = 0; i < Count; i++)
            {
                if (this[i].GetType() != Operaties[i].GetType())
                {
                    return false;
                }
                if (!this[i].ReceptEquals(Operaties[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hides the base indexer so callers get a DhReOperatie without casting; the getter casts
        /// what the base list holds.
        /// </summary>
        public new DhReOperatie this[int Index]
        {
            get { return (DhReOperatie)base[Index]; }
            set { base[Index] = value; }
        }

        public new DhReOperatie Last
        {
            get { return (DhReOperatie)base.Last; }
            set { base.Last = value; }
        }

        public int Add(DhReOperatie Object)
        {
            return base.Add(Object);
        }

        public void AddRange(DhReOperaties Objecten)
        {
            base.AddRange(Objecten);
        }

        public void AddRange(DhReOperaties Objecten, int StartIndex, int Aantal)
        {
            base.AddRange(Objecten, StartIndex, Aantal);
        }

        public void Insert(int Index, DhReOperatie Object)
        {
            base.Insert(Index, Object);
        }

        public void InsertRange(int Index, DhReOperaties Objecten, int StartIndex, int Aantal)
        {
            base.InsertRange(Index, Objecten, StartIndex, Aantal);
        }


        /// <summary>
        /// Disabled operations are skipped. A set ReceptEinde ends the walk with success, and the
        /// first operation that fails ends it with false, leaving its result in RuntimeData.
        /// </summary>
        public bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            VerbindOperaties();
            for (int i = 0; i < Count; i++)
            {
                if (RuntimeData.ReceptEinde)
                {
                    return true;
                }
                if (this[i].Uitvoeren)
                {
                    LorsaLin.DhStackTrace.TraceOperatie(this[i], RuntimeData);
                    if (!this[i].VoerUit(RuntimeData))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike VoerUit, this never stops early: every enabled operation adds its findings to
        /// Resultaten.
        /// </summary>
        public void Controleer(LorsaLin.DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            VerbindOperaties();
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Uitvoeren)
                {
                    this[i].Controleer(Resultaten, Variabelen);
                }
            }
        }

        /// <summary>
        /// Steps through the operations for the debugger. Until the start operation is found, each
        /// enabled operation is run through its own Ontkever. Once it is found, the walk halts
        /// before the next operation when stepping in or when that operation has a breakpoint, and
        /// it records the first such halt as EindOperatie. A false return means execution was
        /// interrupted.
        /// </summary>
        public bool Ontkever(DhReDebug DebugInfo)
        {
            VerbindOperaties();
            for (int i = 0; i < Count; i++)
            {
                // The end of the recipe is read from the runtime data of the last frame on the
                // debug call stack.
                if (DebugInfo.CallStack.Last.RuntimeData.ReceptEinde)
                {
                    return true;
                }
                if (this[i].Uitvoeren)
                {
                    if (DebugInfo.BeginGevonden)
                    {
                        // Halting here returns true without running this operation, so it becomes
                        // the place where the debugger stops.
                        if (DebugInfo.StepType == DhReDebugStepType.StepIn || this[i].Onderbreek)
                        {
                            if (!DebugInfo.EindeGevonden)
                            {
                                DebugInfo.EindeGevonden = true;
                                DebugInfo.EindOperatie = this[i];
                            }
                            return true;
                        }
                    }
                    else
                    {
                        DebugInfo.BeginGevonden = DebugInfo.IsBeginOperatie(this[i]);
                        // wanneer de begin operatie is gevonden en er wordt gestart met run, dan wordt
                        // overgegaan op stepin, behalve bij een VoerUit-operatie.
                        if (DebugInfo.BeginGevonden &&
                            !(this[i] is DhReOperatieVoerUit) && 
                            DebugInfo.StepType == DhReDebugStepType.Continue)
                        {
                            DebugInfo.StepType = DhReDebugStepType.StepIn;
                        }
                    }
                    // Once an end has been recorded, the walk stops without running this
                    // operation.
                    if (DebugInfo.EindeGevonden)
                    {
                        return true;
                    }
                    if (!this[i].Ontkever(DebugInfo))
                    {
                        return false;
                    }
                    // An interruption seen after the operation ran marks this operation as the end
                    // and returns false so that enclosing lists stop as well.
                    if (DebugInfo.BenIkOnderbroken())
                    {
                        DebugInfo.EindeGevonden = true;
                        DebugInfo.EindOperatie = this[i];
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Searches depth-first, checking each operation before its nested list; null when no
        /// operation in the tree has this ObjectId.
        /// </summary>
        public DhReOperatie ZoekOperatie(Guid ObjectId)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ObjectId.CompareTo(ObjectId) == 0)
                {
                    return this[i];
                }
                else
                {
                    if (this[i].Operaties != null)
                    {
                        DhReOperatie vdOper = this[i].Operaties.ZoekOperatie(ObjectId);
                        if (vdOper != null)
                        {
                            return vdOper;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Puts DoelOperatie into the slot of the first operation whose ObjectId equals
        /// BronOperatie's, at whatever depth; false when no such operation is found.
        /// </summary>
        public bool VervangOperatie(DhReOperatie BronOperatie, DhReOperatie DoelOperatie)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ObjectId.CompareTo(BronOperatie.ObjectId) == 0)
                {
                    this[i] = DoelOperatie;
                    return true;
                }
                else
                {
                    if (this[i].Operaties != null && this[i].Operaties.VervangOperatie(BronOperatie, DoelOperatie))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Voor inserts at the matched index and Achter one after it, so Achter on index 2 inserts
        /// at 3. Onder inserts as the first child of the matched operation, which requires its
        /// Operaties list to exist. False when OperatieTov is found nowhere in the tree.
        /// </summary>
        public bool VoegOperatieToe(DhReOperatie ToeTeVoegen, LorsaLin.InvoegMode Waar, DhReOperatie OperatieTov)
        {
            // invoeg operatie aan geselecteerde operatie
            // wanneer OperatieTov null is moet hij achter aan aan de lijst worden toegevoegd.
            if (OperatieTov == null)
            {
                Add(ToeTeVoegen);
                return true;
            }

            for (int i = 0; i < Count; i++)
            {
                if (this[i].ObjectId.CompareTo(OperatieTov.ObjectId) == 0)
                {
                    switch (Waar)
                    {
                        case LorsaLin.InvoegMode.Voor:
                            Insert(i, ToeTeVoegen);
                            break;

                        case LorsaLin.InvoegMode.Achter:
                            Insert(i + 1, ToeTeVoegen);
                            break;

                        case LorsaLin.InvoegMode.Onder:
                            this[i].Operaties.Insert(0, ToeTeVoegen);
                            break;
                        default:
                            throw new LorsaLin.DhException("Onbekende invoegaktie");
                    }
                    return true;
                }
                else
                {
                    if (this[i].Operaties != null && this[i].Operaties.VoegOperatieToe(ToeTeVoegen, Waar, OperatieTov))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first operation in the tree with the same ObjectId, searching depth-first;
        /// false when none is found.
        /// </summary>
        public bool VerwijderOperatie(DhReOperatie TeVerwijderen)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ObjectId.CompareTo(TeVerwijderen.ObjectId) == 0)
                {
                    RemoveAt(i);
                    return true;
                }
                else
                {
                    if (this[i].Operaties != null && this[i].Operaties.VerwijderOperatie(TeVerwijderen))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gives the position as a VoegOperatieToe argument pair that would put the step back in
        /// place. The first step of a list is placed In its parent (Papa); at the top level, where
        /// Papa is null, it is placed Voor its successor (null, which means append, when it is the
        /// only step); any other step is placed Achter its predecessor. For example, index 2 gives
        /// Achter this[1].
        /// </summary>
        public bool GeefOperatiePositie(DhReOperatie Operatie, ref LorsaLin.InvoegMode Waar, ref DhReOperatie OperatieTov, DhReOperatie Papa)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ObjectId.CompareTo(Operatie.ObjectId) == 0)
                {
                    if (i == 0 && Papa == null)
                    {
                        Waar = LorsaLin.InvoegMode.Voor;
                        OperatieTov = Count > 1 ? this[1] : null;
                    }
                    else if (i == 0)
                    {
                        Waar = LorsaLin.InvoegMode.Onder;
                        OperatieTov = Papa;
                    }
                    else
                    {
                        Waar = LorsaLin.InvoegMode.Achter;
                        OperatieTov = this[i - 1];
                    }
                    return true;
                }
                else if (this[i].Operaties != null && this[i].Operaties.GeefOperatiePositie(Operatie, ref Waar, ref OperatieTov, this[i]))
                {
                    // Nested lists are searched with their owning operation passed as Papa, so a
                    // first child there gets the owner as its reference operation.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only enabled operations report the recipes they use.
        /// </summary>
        public void GeefGebruikteRecepten(DhReRecepten Recepten)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Uitvoeren)
                {
                    this[i].GeefGebruikteRecepten(Recepten);
                }
            }
        }

        /// <summary>
        /// Only enabled operations report their files; Variabelen and FilterDubbele are passed on
        /// unchanged.
        /// </summary>
        public void GeefGebruikteBestanden(List<string> Bestanden, DhReVariabelen Variabelen, bool FilterDubbele)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Uitvoeren)
                {
                    this[i].GeefGebruikteBestanden(Bestanden, Variabelen, FilterDubbele);
                }
            }
        }

        /// <summary>
        /// Clears breakpoints on every operation in the tree, whether enabled or not.
        /// </summary>
        public void VerwijderOnderbrekingspunten()
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Onderbreek)
                {
                    this[i].Onderbreek = false;
                }
                if (this[i].Operaties != null)
                {
                    this[i].Operaties.VerwijderOnderbrekingspunten();
                }
            }
        }

        /// <summary>
        /// Passed to every operation at this level, including disabled ones.
        /// </summary>
        public void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
            }
        }

        /// <summary>
        /// Collects disabled operations to switch on. An operation listed in Kandidaten (or any
        /// operation when Kandidaten is null) is added if disabled, and so is every disabled
        /// operation below it. An unlisted operation is searched further only when it is enabled.
        /// Example: Kandidaten holds A, and A and its child B are both disabled; both are added.
        /// </summary>
        public void FilterInTeSchakelenOperaties(DhReOperaties Kandidaten, DhReOperaties InTeSchakelen)
        {
            for (int i = 0; i < Count; i++)
            {
                // als Kandidaten==null alle operaties aan inTeSchakelen toevoegen
                if (Kandidaten == null || Kandidaten.IndexOf(this[i].ObjectId) >= 0)
                {
                    if (!this[i].Uitvoeren)
                    {
                        InTeSchakelen.Add(this[i]);
                    }
                    if (this[i].Operaties != null)
                    {
                        this[i].Operaties.FilterInTeSchakelenOperaties(null, InTeSchakelen);
                    }
                }
                else
                {
                    if (this[i].Uitvoeren && this[i].Operaties != null)
                    {
                        this[i].Operaties.FilterInTeSchakelenOperaties(Kandidaten, InTeSchakelen);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the whole tree by appending each operation's children to the end of the list
        /// while walking it, then drops disabled operations and memos. Children of a dropped
        /// operation are still appended before it is removed, so they appear if they are enabled.
        /// The i-- revisits the slot that the next operation moves into after a removal.
        /// </summary>
        public DhReOperaties FilterUitTeSchakelenOperaties()
        {
            DhReOperaties Resultaat = new DhReOperaties();
            Resultaat.AddRange(this);
            for (int i = 0; i < Resultaat.Count; i++)
            {
                DhReOperatie Oper = Resultaat[i];
                if (Oper.Operaties != null)
                {
                    Resultaat.AddRange(Oper.Operaties);
                }
                if (!Oper.Uitvoeren || Oper is DhReOperatieMemo)
                {
                    Resultaat.RemoveAt(i);
                    i--;
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Builds a recipe from a copy of these operations. Controleer runs between
        /// StartGebruikOnderzoek and GeefGebruikteVariabelen, and its Resultaten are not used. Each
        /// variable returned is copied and marked as both input and output.
        /// </summary>
        public DhReRecept MaakRecept(DhReVariabelen Variabelen)
        {
            DhReRecept Recept = new DhReRecept();
            Recept.Operaties = Copy() as DhReOperaties;
            Variabelen.StartGebruikOnderzoek();
            LorsaLin.DhResultaten Resultaten = new LorsaLin.DhResultaten();
            Controleer(Resultaten, Variabelen);
            DhReVariabelen GebruikteVariabelen = Variabelen.GeefGebruikteVariabelen();
            for (int i = 0; i < GebruikteVariabelen.Count; i++)
            {
                DhReVariabele Var = GebruikteVariabelen[i].Copy() as DhReVariabele;
                Var.IsInvoer = true;
                Var.IsUitvoer = true;
                Recept.Variabelen.Add(Var);
            }
            return Recept;
        }

        /// <summary>
        /// Chains the enabled operations through VorigeOperatie and VolgendeOperatie and skips
        /// disabled ones; the first enabled operation gets null as previous and the last gets null
        /// as next. Example: A on, B off, C on gives A next C and C previous A, and B's links are
        /// left unchanged.
        /// </summary>
        private void VerbindOperaties()
        {
            DhReOperatie vorige = null;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Uitvoeren)
                {
                    this[i].VorigeOperatie = vorige;
                    if (vorige != null)
                    {
                        vorige.VolgendeOperatie = this[i];
                    }
                    vorige = this[i];
                }
            }
            if (vorige != null)
            {
                vorige.VolgendeOperatie = null;
            }
        }

        /// <summary>
        /// Explicit interface implementation that reports the base list count.
        /// </summary>
        int IFenteNia.IDhReOperaties.Count => base.Count;

    }

}
