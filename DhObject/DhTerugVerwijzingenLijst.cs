/*
 * Keeps a typed list of DhTerugVerwijzingen entries on top of DhBasisObjectenLijst, reachable by
 * position or by the DhReferentie each entry holds. Lookup by reference is a linear scan in
 * IndexOf, which the reference indexer relies on for both reading and replacing. Context copying
 * and replacing work entry by entry in index order. The binary and XML forms put version number 1
 * ahead of the base list's own content, and reading checks that version before handing over to the
 * base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LorsaLin;
using DhGeometrie;
using System.Xml;
using DhAppDhInfoLos;
using System.Runtime.InteropServices;

namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhTerugVerwijzingenLijst : DhBasisObjectenLijst
    {
        /// <summary>
        /// Used as the XML element name in XmlWrite and passed as the class name to XmlReadVersion
        /// in XmlRead.
        /// </summary>
        static string mKlasseNaam = "DhObject.DhTerugVerwijzingenLijst";

        public DhTerugVerwijzingenLijst()
        {

        }

        public DhTerugVerwijzingenLijst(DhTerugVerwijzingenLijst Object)
            : base(Object)
        {

        }

        public DhTerugVerwijzingenLijst(int Aantal)
            : base(Aantal)
        {

        }

        #region Properties
        /// <summary>
        /// Hides the base indexer to return DhTerugVerwijzingen; an element of another type comes
        /// back as null from the as cast rather than throwing.
        /// </summary>
        public new DhTerugVerwijzingen this[int Index]
        {
            get
            {
                return base[Index] as DhTerugVerwijzingen;
            }

            set
            {
                base[Index] = value;
            }
        }

        /// <summary>
        /// The getter returns null when no entry has an equal Referentie, but the setter throws, so
        /// it can only replace an existing entry and never adds one.
        /// </summary>
        public DhTerugVerwijzingen this[DhReferentie Referentie]
        {
            get
            {
                int i = IndexOf(Referentie);

                if (i < 0) return null;

                return base[i] as DhTerugVerwijzingen;
            }

            set
            {
                int i = IndexOf(Referentie);

                if (i < 0) throw new DhException("Terugverwijzingen van referentie niet gevonden");

                base[i] = value;
            }
        }

        public new DhTerugVerwijzingen Last
        {
            get
            {
                // Reads the entry at Count - 1, so the list must not be empty.
                return base[base.Count - 1] as DhTerugVerwijzingen;
            }

            set
            {
                base[base.Count - 1] = value;
            }
        }
        #endregion

        #region Public methoden

        /// <summary>
        /// Returns the index of the first entry whose Referentie is equal, or -1; Referentie must
        /// not be null because Equals is called on it.
        /// </summary>
        public int IndexOf(DhReferentie Referentie)
        {
            for (int i = 0; i < Count; i++)
                if (Referentie.Equals(this[i].Referentie))
                    return i;

            return -1;
        }

        public virtual int Add(DhTerugVerwijzingen Object)
        {
            return base.Add(Object);
        }

        public virtual void AddRange(DhTerugVerwijzingenLijst Objecten)
        {
            base.AddRange(Objecten);
        }

        public virtual void AddRange(DhTerugVerwijzingenLijst Objecten, int StartIndex, int Aantal)
        {
            base.AddRange(Objecten, StartIndex, Aantal);
        }

        public virtual void Insert(int Index, DhTerugVerwijzingen Object)
        {
            base.Insert(Index, Object);
        }

        public void InsertRange(int Index, DhTerugVerwijzingenLijst Objecten, int StartIndex, int Aantal)
        {
            base.InsertRange(Index, Objecten, StartIndex, Aantal);
        }

        #endregion

        #region DhBasisObjectenLijst overrides
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (!(Obj is DhTerugVerwijzingenLijst)) throw new DhException("Illegale aanroep van DhTerugVerwijzingenLijst.ContextEquals");

            return base.ContextEquals(Obj);
        }

        public override IDhBasisObject ContextCopy()
        {
            // Each entry contributes its own ContextCopy, so the new list has the same length and
            // order as this one.
            DhTerugVerwijzingenLijst lij = new DhTerugVerwijzingenLijst(Count);

            for (int i = 0; i < Count; i++)
                lij.Add(this[i].ContextCopy() as DhDbObject);

            return lij;
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhTerugVerwijzingenLijst)) throw new DhException("Illegale aanroep van DhTerugVerwijzingenLijst.ContextReplace");

            DhTerugVerwijzingenLijst lij = Obj as DhTerugVerwijzingenLijst;

            // Pairs entries by index, so Obj must hold at least Count entries; any extra entries
            // in Obj are ignored.
            for (int i = 0; i < Count; i++)
                this[i].ContextReplace(lij[i]);
        }
        #endregion

        #region IDhSchrijfLees Members

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Version 1 goes first so Read can check it before the base list's content.
            int iVersie = 1;
            Bestand.Write(iVersie);

            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int iVersie = Bestand.ReadInt32();
            // Any version other than 1 is rejected, so the later check always passes once reached.
            if (iVersie < 1 || iVersie > 1) throw new DhException("Illegaal versienummer bij lezen van DhTerugVerwijzingenLijst");

            if (iVersie >= 1)
                base.Read(Bestand);
        }
        #endregion

        #region IDhXmlSchrijfLees Members

        public override void XmlWrite(XmlNode ParentNode)
        {
            // The base list is written inside an element named by mKlasseNaam, which carries the
            // version.
            XmlElement nd = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(nd, 1);
            base.XmlWrite(nd);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement nd = DhXml.XmlGetElement(Node);
            // Reads the base list from the element's first child node, matching the nesting made
            // in XmlWrite.
            if (DhXml.XmlReadVersion(nd, 1, mKlasseNaam) >= 1)
                base.XmlRead(nd.ChildNodes[0]);
        }

        #endregion
    }
}
