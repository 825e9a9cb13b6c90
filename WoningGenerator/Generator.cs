/*
 * Holds the generator's editable settings objects: material rules that attach a material code,
 * material block and display styles to building parts under a condition expression; mappings from
 * a parameter name to a building part name; and typologies with mirroring and offset settings.
 * Each notifying setter stores the new value first and raises PropertyChanged only when it differs
 * from the old one. A rule's copy is re-pointed by Id at another set of building parts and
 * material blocks, while a typology's copy keeps its ID. Rules compare by content, typologies by
 * ID alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Common.Logging;


using DhEval;
using FenleRex.Scenes;
using FenleRex.DatabaseBridge;
using FenleRex.Graphics;
using DhGeometrie;
using FenleRex.Objects;
using FenleRex.Materials;



using LorsaLin;
using DhBasis.Eval;
using FenleRex;
using FenleRex.ViewportGroepen;
using DhDocument.Document;
using Viewer.Model;
using WoningGenerator;
using FenleRex.Rendering;
using DhAf = FenleRex.Stijl.Afbeeldstijlen;
using WoningGenerator.Properties;
using static FenleRex.Materials.MateriaalEffectAanbod;
using DhEval.Data;

namespace WoningGenerator
{
    /// <summary>
    /// Rule that assigns a material code, material block and 2D/3D display styles to building
    /// parts, under a condition expression. Equality compares the hashed properties, so changing any
    /// hashed property also changes equality.
    /// </summary>
    [DebuggerDisplay("{MateriaalCode}: {Expressie} ({Gebouwdeel})")]
    public class MaterialisatieRegel : INotifyPropertyChanged
    {
        #region props

        public string Expressie
        {
            get { return m_Expressie; }
            set
            {
                // The old value is captured before the field is set and compared afterwards, so
                // setting the same text again raises no PropertyChanged; strings compare by value
                // here.
                var oldValue = m_Expressie;
                m_Expressie = value;
                if (Expressie != oldValue)
                    OnPropertyChanged("Expressie");
            }
        }
        private string m_Expressie;

        /// <summary>
        /// Assigning an empty Gebouwdelen list resets this to null, and Copy, Equals and
        /// GetHashCode leave it out, so a copied rule starts with it null.
        /// </summary>
        [Obsolete("De Gebouwdeel-property is obsoleet; gebruik Gebouwdelen")]
        public Gebouwdeel Gebouwdeel
        {
            get { return m_Gebouwdeel; }
            set
            {
                var oldValue = m_Gebouwdeel;
                m_Gebouwdeel = value;
                if (m_Gebouwdeel != oldValue)
                    OnPropertyChanged("Gebouwdeel");
            }
        }
        private Gebouwdeel m_Gebouwdeel;

        public List<Gebouwdeel> Gebouwdelen
        {
            get { return m_Gebouwdelen; }
            set
            {
                var oldValue = Gebouwdelen;
                m_Gebouwdelen = value;
                // Lists are compared by reference, so adding or removing items in the current list
                // raises nothing. Assigning a different list instance raises the event even when
                // its contents are equal.
                if (oldValue != Gebouwdelen)
                {
                    // An empty list also clears the obsolete single Gebouwdeel, which raises its
                    // own change event first if it held a value. Any needs a list, so clear the
                    // parts with an empty list rather than null.
                    if (!Gebouwdelen.Any())
                        Gebouwdeel = null;
                    OnPropertyChanged("Gebouwdelen");
                }
            }
        }
        /// <summary>
        /// Starts empty, as do the Wuids, because Copy, Equals and GetHashCode enumerate both
        /// without a null check.
        /// </summary>
        private List<Gebouwdeel> m_Gebouwdelen = new List<Gebouwdeel>();


        public string MateriaalCode
        {
            get { return m_MateriaalCode; }
            set
            {
                var oldValue = m_MateriaalCode;
                m_MateriaalCode = value;
                if (MateriaalCode != oldValue)
                    OnPropertyChanged("MateriaalCode");
            }
        }
        private string m_MateriaalCode;

        public List<CYMELIA.WuidInformatie> Wuids
        {
            get { return m_Wuids; }
            set
            {
                var oldValue = Wuids;
                m_Wuids = value;
                if (oldValue != Wuids)
                    OnPropertyChanged("Wuids");
            }
        }
        List<CYMELIA.WuidInformatie> m_Wuids = new List<CYMELIA.WuidInformatie>();

        public string Afbeeldstijl
        {
            get { return m_Afbeeldstijl; }
            set
            {
                var oldValue = m_Afbeeldstijl;
                m_Afbeeldstijl = value;
                if (Afbeeldstijl != oldValue)
                    OnPropertyChanged("Afbeeldstijl");
            }
        }
        private string m_Afbeeldstijl;

        public string Afbeeldstijl2D
        {
            get { return m_Afbeeldstijl2D; }
            set
            {
                var oldValue = Afbeeldstijl2D;
                m_Afbeeldstijl2D = value;
                if (oldValue != Afbeeldstijl2D)
                    OnPropertyChanged("Afbeeldstijl2D");
            }
        }
        private string m_Afbeeldstijl2D;

        public Materiaalbrok Materiaalbrok
        {
            get { return m_Materiaalbrok; }
            set
            {
                var oldValue = Materiaalbrok;
                m_Materiaalbrok = value;
                if (oldValue != Materiaalbrok)
                    OnPropertyChanged("Materiaalbrok");
            }
        }
        private Materiaalbrok m_Materiaalbrok;

        /// <summary>
        /// Left out of Equals and GetHashCode, so rules that differ only in Materiaal count as
        /// equal; Copy passes the same instance on instead of looking it up.
        /// </summary>
        public Materiaal Materiaal
        {
            get { return m_Materiaal; }
            set
            {
                var oldValue = Materiaal;
                m_Materiaal = value;
                if (oldValue != Materiaal)
                    OnPropertyChanged("Materiaal");
            }
        }
        private Materiaal m_Materiaal;
        #endregion

        #region INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call makes raising without subscribers a no-op; each notifying
        /// class in these files uses the same helper.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Builds a rule for another set of parts and blocks: each part is replaced by the item in
        /// gebouwdelen with the same Id, and the block by the item in materiaalbrokken with the
        /// same Id. A part with no match becomes a null entry, so the list keeps its length; an
        /// unmatched block becomes null. Strings and Materiaal carry over unchanged, Wuids go into
        /// a new list, and fields are set directly, so no change events fire.
        /// </summary>
        public MaterialisatieRegel Copy(IEnumerable<Gebouwdeel> gebouwdelen, IEnumerable<Materiaalbrok> materiaalbrokken)
            => new MaterialisatieRegel
            {
                m_Expressie = Expressie,
                m_MateriaalCode = MateriaalCode,
                m_Afbeeldstijl = Afbeeldstijl,
                m_Afbeeldstijl2D = Afbeeldstijl2D,
                m_Gebouwdelen = Gebouwdelen.Select(gebouwdeel => gebouwdelen.FirstOrDefault(nieuwGebouwdeel => nieuwGebouwdeel.Id == gebouwdeel.Id)).ToList(),
                m_Materiaalbrok = Materiaalbrok == null ? null : materiaalbrokken.FirstOrDefault(materiaalbrok => materiaalbrok.Id == Materiaalbrok.Id),
                m_Materiaal = Materiaal,
                m_Wuids = Wuids.ToList()
            };

        /// <summary>
        /// Two rules count as equal when their hashed properties match; parts and Wuids are compared
        /// regardless of order. Materiaal and the obsolete Gebouwdeel are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as MaterialisatieRegel;
            return other != null
                && Afbeeldstijl == other.Afbeeldstijl
                && Afbeeldstijl2D == other.Afbeeldstijl2D
                && Expressie == other.Expressie
                && MateriaalCode == other.MateriaalCode
                && Equals(Materiaalbrok?.Id, other.Materiaalbrok?.Id)
                && ZelfdeInhoud(Gebouwdelen.Select(g => g?.Id), other.Gebouwdelen.Select(g => g?.Id))
                && ZelfdeInhoud(Wuids, other.Wuids);
        }

        /// <summary>
        /// Compares as multisets: each item of a removes one equal item from a copy of b, and
        /// anything left over means a mismatch. For a = [1, 1, 2] and b = [1, 2, 2], the second 1
        /// finds nothing to remove, so the result is false. For b = [2, 1, 1], every removal
        /// succeeds and nothing is left, so the result is true.
        /// </summary>
        private static bool ZelfdeInhoud<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            var lijstB = b.ToList();
            foreach (var x in a)
                if (!lijstB.Remove(x))
                    return false;
            return lijstB.Count == 0;
        }

        /// <summary>
        /// XOR keeps the hash independent of order, matching the order-free comparison in Equals,
        /// and null strings, parts and blocks add nothing. Identical items cancel in pairs, so
        /// parts [A, A] hash like no parts; that only adds collisions. All inputs are settable, so
        /// changing them while the rule is in a HashSet or is a Dictionary key can make it
        /// unfindable.
        /// </summary>
        public override int GetHashCode()
        {
            var res = 0;

            if (Afbeeldstijl != null)
                res = res ^ Afbeeldstijl.GetHashCode();

            if (Afbeeldstijl2D != null)
                res = res ^ Afbeeldstijl2D.GetHashCode();

            if (Expressie != null)
                res = res ^ Expressie.GetHashCode();

            foreach (var gebouwdeel in Gebouwdelen)
                res = res ^ (gebouwdeel?.Id.GetHashCode() ?? 0);

            if (Materiaalbrok != null)
                res = res ^ Materiaalbrok.Id.GetHashCode();

            if (MateriaalCode != null)
                res = res ^ MateriaalCode.GetHashCode();

            foreach (var wuid in Wuids)
                res = res ^ wuid.GetHashCode();

            return res;
        }
    }

    /// <summary>
    /// Pairs a parameter name with a building part name. Only Gebouwdeel raises PropertyChanged;
    /// Parameter is an auto-property, so changes to it reach no listener.
    /// </summary>
    [DebuggerDisplay("{Parameter} => {Gebouwdeel}")]
    public class ParameterMapping : INotifyPropertyChanged
    {
        public string Parameter { get; set; }
        public string Gebouwdeel
        {
            get { return mGebouwdeel; }
            set
            {
                var oldValue = Gebouwdeel;
                mGebouwdeel = value;
                if (oldValue != Gebouwdeel)
                    OnPropertyChanged("Gebouwdeel");
            }
        }
        private string mGebouwdeel;

        public ParameterMapping() { }
        public ParameterMapping(string parameter, string gebouwdeel)
            : this()
        {
            Parameter = parameter;
            Gebouwdeel = gebouwdeel;
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    [DebuggerDisplay("{Naam}")]
    public class Typologie : INotifyPropertyChanged
    {
        private string mNaam;
        private string mSpiegelFormule;
        private string mSpiegelVereiste;
        private string mOffsetX;
        private string mOffsetY;
        private string mOffsetZ;

        public string Naam
        {
            get { return mNaam; }
            set
            {
                var oldValue = Naam;
                mNaam = value;
                if (oldValue != Naam)
                    OnPropertyChanged("Naam");
            }
        }

        public string SpiegelFormule
        {
            get { return mSpiegelFormule; }
            set
            {
                var oldValue = SpiegelFormule;
                mSpiegelFormule = value;
                if (oldValue != SpiegelFormule)
                    OnPropertyChanged("SpiegelFormule");
            }
        }

        public string SpiegelVereiste
        {
            get { return mSpiegelVereiste; }
            set
            {
                var oldValue = SpiegelVereiste;
                mSpiegelVereiste = value;
                if (oldValue != SpiegelVereiste)
                    OnPropertyChanged("SpiegelVereiste");
            }
        }

        public string OffsetX
        {
            get { return mOffsetX; }
            set
            {
                var oldValue = OffsetX;
                mOffsetX = value;
                if (oldValue != OffsetX)
                    OnPropertyChanged("OffsetX");
            }
        }

        public string OffsetY
        {
            get { return mOffsetY; }
            set
            {
                var oldValue = OffsetY;
                mOffsetY = value;
                if (oldValue != OffsetY)
                    OnPropertyChanged("OffsetY");
            }
        }

        public string OffsetZ
        {
            get { return mOffsetZ; }
            set
            {
                var oldValue = OffsetZ;
                mOffsetZ = value;
                if (oldValue != OffsetZ)
                    OnPropertyChanged("OffsetZ");
            }
        }

        /// <summary>
        /// Set to a fresh Guid by every constructor and used alone by Equals and GetHashCode, so
        /// renaming a typology or changing its formulas does not change its equality.
        /// </summary>
        public Guid ID { get; set; }

        public Typologie()
        {
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Exact, case-sensitive match on the name; a typology named "standaard" does not count.
        /// </summary>
        public bool IsStandaard => Naam == "Standaard";

        public Typologie(string naam)
            : this()
        {
            Naam = naam;
        }

        /// <summary>
        /// The chained constructor draws a new Guid, which the initializer then overwrites with
        /// this ID, so the copy equals and hashes like its source. The other fields are written
        /// directly, so they raise no change events.
        /// </summary>
        public Typologie Copy()
            => new Typologie(Naam)
            {
                mSpiegelVereiste = SpiegelVereiste,
                mSpiegelFormule = SpiegelFormule,
                mOffsetX = OffsetX,
                mOffsetY = OffsetY,
                mOffsetZ = OffsetZ,
                ID = ID
            };

        /// <summary>
        /// Mirroring needs a non-empty SpiegelFormule. With no SpiegelVereiste, that alone gives
        /// true; otherwise the condition is evaluated on the woning. The first Or handler turns its
        /// case into false and the second casts the value straight to bool, so the condition must
        /// yield a bool. For example, a set formula with an empty condition gives true, and an
        /// empty formula gives false whatever the condition.
        /// </summary>
        public bool MoetGespiegeldWorden(Woning woning)
        {
            if (!string.IsNullOrEmpty(SpiegelFormule))
            {
                if (!string.IsNullOrEmpty(SpiegelVereiste))
                    return woning.Eval(SpiegelVereiste).Or(_ => false, val => (bool)val);
                else
                    return true;
            }
            else
            {
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            return obj is Typologie && ID == (obj as Typologie).ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
