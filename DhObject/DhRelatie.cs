/*
 * Keeps an ordered list of object Guids as an item value and keeps the model's back-reference
 * records in step with it. When the relation's parent is a DhItem with a model, adding, inserting,
 * replacing, clearing and removing entries each build a DhTerugVerwijzingen record per affected
 * entry through MaakTerugVerwijzing. Each record is added to or removed from the model, and then
 * the model's change number is raised. Without such a parent, only the list changes. Removal
 * records are built before entries leave the list and addition records after they arrive, because
 * a record reads the Guid at its index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;      // Voor XmlWriter en XmlReader

using LorsaLin;

[assembly: CLSCompliant(true)]

namespace DhObject
{
    //================
    // Class DhRelatie
    //================
    // Dit object bevat een lijst met guid's van objecten.
    //
    [ClassInterface(ClassInterfaceType.None)]
    public class DhRelatie : DhBasisObject, IDhWaarde
    {
        /// <summary>
        /// Class name used as the XML element name for this object and passed to the DhXml helpers
        /// when it is read back.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhRelatie";

        /// <summary>
        /// The related objects' Guids in order; every other member of this class reads or changes
        /// this list.
        /// </summary>
        DhBasisGuidLijst mGuidLijst;

        public DhRelatie()
        {
            mGuidLijst = new DhBasisGuidLijst();
        }

        public DhRelatie(DhRelatie Object)
        : base(Object)
        {
            // Builds a new DhBasisGuidLijst from the source's list rather than reusing the
            // source's list object.
            mGuidLijst = new DhBasisGuidLijst(Object.mGuidLijst);

            // Terugverwijzingen niet kopiëren
        }

        /// <summary>
        /// Empty relation whose object id is handed to the base constructor.
        /// </summary>
        public DhRelatie(Guid id)
        : base(id)
        {
            mGuidLijst = new DhBasisGuidLijst();
        }

        public Int32 Count
        {
            get { return mGuidLijst.Count; }
        }

        /// <summary>
        /// The owning item, or null when there is no parent or the parent is not a DhItem, since
        /// the as cast yields null in both cases.
        /// </summary>
        public DhItem ItemObject
        {
            get { return Ouder as DhItem; }
        }

        /// <summary>
        /// Null unless the relation sits under a DhItem. Every back-reference step below is skipped
        /// when this is null, so a detached relation only holds its list. A non-null Model also
        /// guarantees that ItemObject is set whenever MaakTerugVerwijzing runs.
        /// </summary>
        public DhModel Model
        {
            get
            {
                if (ItemObject == null)
                    return null;
                return ItemObject.Model;
            }
        }

        public Guid this[Int32 Index]
        {
            get { return mGuidLijst[Index]; }
            // Assigning the value already at Index does nothing, not even raising the change
            // number. Otherwise the old entry's record is removed before overwriting, because
            // MaakTerugVerwijzing reads the Guid at Index; removing afterwards would target the
            // new Guid's record. The new entry is then registered.
            set 
            { 
                if (mGuidLijst[Index] != value)
                {
                    if (Model != null)
                    {
                        DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                        Model.VerwijderTerugVerwijzingen(TV);
                    }
                    mGuidLijst[Index] = value;
                    if (Model != null)
                    {
                        DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                        Model.VoegTerugVerwijzingenToe(TV);
                        Model.VerhoogWijzigNummer();
                    }
                }
            }
        }

        /// <summary>
        /// Reads or replaces the final entry through the indexer, so replacing keeps
        /// back-references in step. The list must not be empty, or Count - 1 is -1.
        /// </summary>
        public Guid Last
        {
            get { return this[mGuidLijst.Count - 1]; }
            set { this[mGuidLijst.Count - 1] = value; }
        }

        public Int32 IndexOf(Guid Id)
        {
            return mGuidLijst.IndexOf(Id);
        }

        /// <summary>
        /// Registers the entry at the index the list reports for it, so the record refers to the
        /// Guid just added.
        /// </summary>
        public Int32 Add(Guid Id)
        {
            Int32 Index = mGuidLijst.Add(Id);
            if (Model != null)
            {
                DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                Model.VoegTerugVerwijzingenToe(TV);
                Model.VerhoogWijzigNummer();
            }
            return Index;
        }

        /// <summary>
        /// StartIndex holds the old Count, so only appended entries get records. For example, with
        /// 3 entries and 2 appended, indices 3 and 4 are registered. The change number is raised
        /// once for the batch.
        /// </summary>
        public void AddRange(DhRelatie Relatie)
        {
            Int32 StartIndex = mGuidLijst.Count;

            mGuidLijst.AddRange(Relatie.mGuidLijst);

            if (Model != null)
            {
                for (Int32 Index = StartIndex; Index < Count; Index++)
                {
                    DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                    Model.VoegTerugVerwijzingenToe(TV);
                }
                Model.VerhoogWijzigNummer();
            }
        }

        /// <summary>
        /// Copies Aantal entries from StartIndex of the other relation. EersteIndex, the old Count,
        /// marks where they land here, and only those positions are registered.
        /// </summary>
        public void AddRange(DhRelatie Relatie, Int32 StartIndex, Int32 Aantal)
        {
            Int32 EersteIndex = mGuidLijst.Count;

            mGuidLijst.AddRange(Relatie.mGuidLijst, StartIndex, Aantal);

            if (Model != null)
            {
                for (Int32 Index = EersteIndex; Index < Count; Index++)
                {
                    DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                    Model.VoegTerugVerwijzingenToe(TV);
                }
                Model.VerhoogWijzigNummer();
            }
        }

        /// <summary>
        /// Registered after insertion, so the record at Index names the inserted Guid. Entries that
        /// shift up keep their records, since a record holds a Guid and the owning item, not a
        /// position.
        /// </summary>
        public void Insert(Int32 Index, Guid Id)
        {
            mGuidLijst.Insert(Index, Id);
            if (Model != null)
            {
                DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                Model.VoegTerugVerwijzingenToe(TV);
                Model.VerhoogWijzigNummer();
            }
        }

        /// <summary>
        /// The inserted entries occupy Index to Index + Aantal - 1 here, so those are registered.
        /// For example, Index 2 and Aantal 3 register positions 2, 3 and 4.
        /// </summary>
        public void InsertRange(Int32 Index, DhBasisGuidLijst Objecten, Int32 StartIndex, Int32 Aantal)
        {
            mGuidLijst.InsertRange(Index, Objecten, StartIndex, Aantal);
            if (Model != null)
            {
                for (Int32 SubIndex = Index; SubIndex < Index + Aantal; SubIndex++)
                {
                    DhTerugVerwijzingen TV = MaakTerugVerwijzing(SubIndex);
                    Model.VoegTerugVerwijzingenToe(TV);
                }
                Model.VerhoogWijzigNummer();
            }
        }

        /// <summary>
        /// Records are removed while the entries still exist, since each is built from the list;
        /// clearing first would leave nothing to build them from.
        /// </summary>
        public void Clear()
        {
            if (Model != null)
            {
                for (Int32 Index = 0; Index < Count; Index++)
                {
                    DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                    Model.VerwijderTerugVerwijzingen(TV);
                }

                Model.VerhoogWijzigNummer();
            }

            mGuidLijst.Clear();
        }

        /// <summary>
        /// Removes the position IndexOf gives for Id, going through RemoveAt so the back-reference
        /// is dropped as well.
        /// </summary>
        public void Remove(Guid Id)
        {
            Int32 Index = IndexOf(Id);
            RemoveAt(Index);
        }

        /// <summary>
        /// The record is built and removed before the entry leaves the list, for the same reason as
        /// in Clear.
        /// </summary>
        public void RemoveAt(Int32 Index)
        {
            if (Model != null)
            {
                DhTerugVerwijzingen TV = MaakTerugVerwijzing(Index);
                Model.VerwijderTerugVerwijzingen(TV);
                Model.VerhoogWijzigNummer();
            }
            mGuidLijst.RemoveAt(Index);
        }

        /// <summary>
        /// Removes records for positions Index to Index + Aantal - 1 before the range is cut out.
        /// The change number is raised once per removed entry.
        /// </summary>
        public void RemoveRange(Int32 Index, Int32 Aantal)
        {
            if (Model != null)
            {
                for (Int32 i = 0; i < Aantal; i++)
                {
                    DhTerugVerwijzingen TV = MaakTerugVerwijzing(i + Index);
                    Model.VerwijderTerugVerwijzingen(TV);
                    Model.VerhoogWijzigNummer();
                }
            }

            mGuidLijst.RemoveRange(Index, Aantal);
        }

        /// <summary>
        /// Goes through RemoveAt so the record is dropped; the list must not be empty.
        /// </summary>
        public void RemoveLast()
        {
            RemoveAt(mGuidLijst.Count - 1);
        }

        /// <summary>
        /// Only the order changes; no records are added or removed, since a record does not depend
        /// on position.
        /// </summary>
        public void Reverse()
        {
            mGuidLijst.Reverse(); 
        }

        /// <summary>
        /// For another DhRelatie the Guid lists must match before the base comparison decides; for
        /// any other type only the base comparison counts.
        /// </summary>
        public override Boolean Equals(IDhBasisObject PA)
        {
            if (PA is DhRelatie)
            {
                DhRelatie DhRelatie = PA as DhRelatie;
                if (!mGuidLijst.Equals(DhRelatie.mGuidLijst))
                    return false;
            }

            return base.Equals(PA);
        }

        //------
        // Copy
        //------
        // Hiertoe wordt in een hierarchie tak de diepe kopie gemaakt
        // van een object in de hierarchie tak. Als men een diepe
        // kopie wil maken moet men in de bovenliggende tak een 
        // opdracht geven tot het maken van de kopie (ook hierbij zal
        // de Copy opnieuw opgeroepen worden). 
        // De terugverwijzingen worden niet gekopieerd maar bij instantiatie berekend.
        //
        public override IDhBasisObject Copy()
        {
            return new DhRelatie(this);
        }

        //---------------
        // ContextEquals
        //---------------
        // We gaan er vanuit dat het object dat wordt aangeboden van hetzelfde type is.
        // Deze methode wordt aangeroepen vanuit
        // 1) DhModel.ContextEquals (na controle van hash waarde)
        // 2) DhItem.ContextEquals
        // 3) DhRepresentatie.ContextEquals
        // 4) DhAfbeeldStijl.ContextEquals
        // 5) DhTekenStijl.ContextEquals
        // 
        public override Boolean ContextEquals(IDhBasisObject Obj)
        {
            // Unlike Equals, only the Guid lists are compared and the base data is ignored; any
            // other type throws.
            if (!(Obj is DhRelatie))
                throw new DhException("Illegale aanroep van DhRelatie.ContextEquals");

            DhRelatie DhRelatie = Obj as DhRelatie;
            if (!mGuidLijst.Equals(DhRelatie.mGuidLijst))
                return false;
            return true;
        }

        //--------------
        // ContextCopy
        //--------------
        // Deze methode wordt aangeroepen vanuit
        // 1) DhModel.ContextCopy
        // 2) DhItem.ContextCopy
        // 3) DhRepresentatie.ContextCopy
        // 4) DhAfbeeldStijl.ContextCopy
        // 5) DhTekenStijl.ContextCopy
        //
        public override IDhBasisObject ContextCopy()
        {
            // The copy keeps this ObjectId and gets its own list from mGuidLijst.Copy(). Having no
            // parent, it has no Model and registers no back-references.
            DhRelatie DhRelatieKopie = new DhRelatie()
            {
                ObjectId = ObjectId,
                mGuidLijst = mGuidLijst.Copy()
            };

            return DhRelatieKopie;
        }

        //---------------
        // ContextReplace
        //---------------
        // We gaan er vanuit dat het object dat wordt aangeboden van hetzelfde type is.
        // Tevens wordt de ObjectId gelijk gehouden. In DhHandle worden
        // de software koppelingen van het oude object naar het nieuwe object gekopieerd .
        // Deze methode wordt aangeroepen vanuit
        // 1) DhItem.ContextReplace
        // 2) DhRepresentatie.ContextReplace
        // 3) DhAfbeeldStijl.ContextReplace
        // 4) DhTekenStijl.ContextReplace
        // 
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhRelatie))
                throw new DhException("Illegale aanroep van DhRelatie.ContextReplace");

            // After the ObjectId check, this relation takes over the other relation's list object;
            // no back-reference records are added or removed here.
            DhRelatie DhRelatie = Obj as DhRelatie;

            // We gaan ervan uit dat de ObjectId gelijk is gehouden !
            if (ObjectId != DhRelatie.ObjectId)
                throw new DhException("ObjectId verandert bij DhRelatie.ContextReplace");

            // Vervang de guid lijst
            mGuidLijst = DhRelatie.mGuidLijst;
        }

        //-------
        // Write
        //-------
        // De Write series wordt opgeroepen vanuit de DhHandle.
        // 
        public override void Write(BinaryWriter Bestand)
        {
            // Layout: version int, Guid list, then base data; Read consumes the same order.
            int Versie = 1;
            Bestand.Write(Versie);

            mGuidLijst.Write(Bestand);

            // De basis klasse wordt bewust onderaan geschreven
            base.Write(Bestand);
        }

        //------
        // Read
        //------
        // De Read series wordt opgeroepen vanuit de DhHandle.
        //
        public override void Read(BinaryReader Bestand)
        {
            // Only version 1 is accepted. Any other value throws before anything else is read, so
            // the later test always holds.
            Int32 Versie = Bestand.ReadInt32();
            if ((Versie < 1) || (Versie > 1))
                throw new DhException("Illegaal versienummer bij lezen van DhRelatie");

            if (Versie >= 1)
            {
                mGuidLijst.Read(Bestand);

                // De basis klasse wordt bewust onderaan geschreven
                base.Read(Bestand);
            }
        }

        //----------
        // XmlWrite
        //----------
        //
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Element named mKlasseNaam with version 1. The base data is its first child, then a
            // RelatieElementen element holding the list; XmlRead finds both by these positions.
            XmlElement XmlNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(XmlNode, 1);

            base.XmlWrite(XmlNode);

            XmlElement GuidsElement = DhXml.XmlCreateElement(XmlNode, "RelatieElementen");
            mGuidLijst.XmlWrite(GuidsElement);
        }

        //---------
        // XmlRead
        //---------
        //
        public override void XmlRead(XmlNode Node)
        {
            XmlElement XmlNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(XmlNode, 1, mKlasseNaam);
            if (Versie >= 1)
            {
                // Base data is expected as child 0 and RelatieElementen as child 1, the order
                // XmlWrite creates them in.
                base.XmlRead(XmlNode.ChildNodes[0]);

                XmlElement GuidsElement = DhXml.XmlGetElement(XmlNode, 1, "RelatieElementen", mKlasseNaam);
                mGuidLijst.XmlRead(GuidsElement.ChildNodes[0]);
            }
        }

        //----------
        // Interfaces
        //----------
        public string WaardeToString()
        {
            return WaardeToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Joins entries with "; ", showing the Naam of each object the model resolves and the Guid
        /// text otherwise. For example, if only the first of two entries resolves, to an object
        /// named A, the result is "A; " followed by the second Guid. Without a model every entry
        /// shows as a Guid, and an empty relation gives "".
        /// </summary>
        public string WaardeToString(System.Globalization.CultureInfo Cultuur)
        {
            String Resultaat = "";

            DhModel Model = this.Model;
            for (int i = 0; i < mGuidLijst.Count; ++i)
            {
                if (i > 0)
                    Resultaat += "; ";
                if (Model != null && Model[mGuidLijst[i]] != null)
                    Resultaat += Model[mGuidLijst[i]].Naam;
                else
                    Resultaat += mGuidLijst[i].ToString();
            }

            return Resultaat;
        }

        public void WaardeFromString(eItemWaardeType WaardeType, String Waarde)
        {
        }

        public void WaardeFromString(eItemWaardeType WaardeType, String Waarde, System.Globalization.CultureInfo Cultuur)
        {
        }

        public eItemWaardeType WaardeToType()
        {
            return eItemWaardeType.DhRelatie;
        }

        /// <summary>
        /// Goes through ContextCopy, so the copy has the same ObjectId and no parent.
        /// </summary>
        public IDhWaarde WaardeCopy()
        {
            return ContextCopy() as IDhWaarde;
        }

        /// <summary>
        /// Compares only the Guid lists; a value that is not a DhRelatie, including null, throws.
        /// </summary>
        public Boolean WaardeEquals(IDhWaarde Waarde)
        {
            DhRelatie DhRelatie = Waarde as DhRelatie;

            if (DhRelatie == null)
                throw new DhException("Illegale aanroep van DhRelatie.WaardeEquals");

            return mGuidLijst.Equals(DhRelatie.mGuidLijst);
        }

        /// <summary>
        /// Equal lists give 0; otherwise the shorter list sorts first; at equal length the first
        /// differing Guid decides by Guid.CompareTo. For example, [a] against [a, b] gives -1. A
        /// non-DhRelatie throws in WaardeEquals, so the cast below is never null.
        /// </summary>
        public Int32 WaardeCompare(IDhWaarde Waarde)
        {
            if (WaardeEquals(Waarde))
                return 0;

            DhRelatie DhRelatie = Waarde as DhRelatie;

            if (mGuidLijst.Count < DhRelatie.mGuidLijst.Count)
                return -1;
            else if (mGuidLijst.Count > DhRelatie.mGuidLijst.Count)
                return 1;

            for (int i = 0; i < mGuidLijst.Count; ++i)
            {
                int tres = mGuidLijst[i].CompareTo(DhRelatie.mGuidLijst[i]);
                if (tres != 0)
                    return tres;
            }

            return 0;
        }

        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, String Waarde)
        {
            DhResultaat Res = new DhResultaat() 
            { 
                Resultaat = (Waarde != ""), 
                Melding = "Relatie waarde kan niet omgezet worden"
            };

            return Res;
        }

        /// <summary>
        /// True only for a DhRelatie; WaardeType is not consulted.
        /// </summary>
        public Boolean WaardeCheckType(eItemWaardeType WaardeType, Object Waarde)
        {
            return Waarde is DhRelatie;
        }

        #region DhRelatie specifieke functies

        // Controleer of deze relatie een deelverzameling is van Relatie.
        public Boolean IsDeelVerzameling(DhRelatie Relatie)
        {
            // True when every Guid here occurs in Relatie, stopping at the first missing one. An
            // empty relation is a subset of any relation. Repeated Guids pass if Relatie holds
            // that Guid once. Each check is a linear IndexOf, so cost grows with Count times
            // Relatie.Count.
            Boolean Resultaat = true;
            for (int i = 0; i < Count && Resultaat; ++i)
            {
                Resultaat = Relatie.IndexOf(mGuidLijst[i]) >= 0;
            }

            return Resultaat;
        }

        #endregion

        #region Interne functies

        /// <summary>
        /// Builds the record for the entry at Index: the target is the Guid there and the referrer
        /// is the owning item's Referentie. The kind is DhOpbouw for a DhItemOpbouw item and
        /// DhDeelObject otherwise.
        /// </summary>
        private DhTerugVerwijzingen MaakTerugVerwijzing(Int32 Index)
        {
            DhReferentie Verwijzer = ItemObject.Referentie;
            DhDbObjectReferentie Ref = new DhDbObjectReferentie(mGuidLijst[Index]);
            eVerwijzingsType VerwijzingsType = eVerwijzingsType.DhDeelObject;
            if (ItemObject is DhItemOpbouw)
                VerwijzingsType = eVerwijzingsType.DhOpbouw;

            DhTerugVerwijzingen TV = 
            new DhTerugVerwijzingen(Ref, VerwijzingsType);

            TV.Verwijzers.Add(Verwijzer);

            return TV;
        }

        #endregion
    }
}
