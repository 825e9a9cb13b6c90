/*
 * Holds a display-style definition made of a file name, a parameter set, a collection of
 * drawing-style definitions and an optional 3D stamp. The constructor that takes a name and
 * definitions renames every drawing style to that name, then derives the parameters from the
 * renamed collection. Parametriseer and Stempel rewrite the collection in place: they first gather
 * the originals to drop and the new definitions to add, then remove by ObjectId and then add.
 * Binary Write and Read use a fixed field order with the base data last, while XML puts the base
 * data first. Equality comes in several forms: Equals, GeometrieEquals (which records
 * differences), ContextEquals and IsGelijkwaardig, and each compares a different subset of fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Globalization;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    [Guid("3CDF84E3-418B-4C0F-A46B-202660D51F41")]
    [ClassInterface(ClassInterfaceType.None)]
    [DebuggerDisplay("{ObjectId}: AfbeeldstijlDefinitie")]
    public class DhGeAfbeeldstijlDefinitie : DhGeDefinitie,
                                     IDhGeAfbeeldstijlDefinitie, IDhWaarde
    {
        /// <summary>
        /// Compared exactly in Equals and ContextEquals, but ignoring case in GeometrieEquals and
        /// IsGelijkwaardig.
        /// </summary>
        private string mBestandsNaam = "";
        // De Parameters en TekenStijlDefs zijn private
        // omdat niemand ze zo maar mag veranderen.

        private DhGeParameters mParameters = new DhGeParameters();
        /// <summary>
        /// Its Count alone decides IsLeeg, and Parametriseer, Stempel and VoegTekenStijlDefToe
        /// change it in place.
        /// </summary>
        private DhGeDefinities mTekenStijlDefs = new DhGeDefinities();

        /// <summary>
        /// Null means the definition has not been stamped; Stempel throws if this is already set.
        /// </summary>
        private DhGeAfbeeldStempel3D mStempel3D = null;

        /// <summary>
        /// Used as the XML element name and as the class name in XML read errors.
        /// </summary>
        private const string mKlasseNaam = "DhGeometrie.DhGeAfbeeldstijlDefinitie";

        public DhGeAfbeeldstijlDefinitie() : base() { }

        /// <summary>
        /// Builds new parameter and definition collection objects from the source's, so the two
        /// definitions do not share these containers.
        /// </summary>
        public DhGeAfbeeldstijlDefinitie(DhGeAfbeeldstijlDefinitie Object) : base(Object)
        {
            mBestandsNaam = Object.mBestandsNaam;
            mParameters = new DhGeParameters(Object.mParameters);
            mTekenStijlDefs = new DhGeDefinities(Object.mTekenStijlDefs);

            // A null stamp stays null; otherwise the stamp's Copy result is cast back to the stamp
            // type.
            if (Object.mStempel3D == null)
                mStempel3D = null;
            else
                mStempel3D = Object.mStempel3D.Copy() as DhGeAfbeeldStempel3D;
        }

        /// <summary>
        /// Works on TSDs.Copy() and not on TSDs itself; a null TSDs fails at that call.
        /// </summary>
        public DhGeAfbeeldstijlDefinitie(string Naam, DhGeDefinities TSDs) : base()
        {
            mBestandsNaam = Naam;

            mStempel3D = null;

            mTekenStijlDefs = TSDs.Copy() as DhGeDefinities;

            // De naam van de tekenstijlen moet de bestandsnaamzijn, anders kan hij niet 
            // naar een ander record gekopieerd worden
            foreach (DhGeDefinitie D in mTekenStijlDefs)
                if (D is DhGeTekenStijlDefinitie)
                    (D as DhGeTekenStijlDefinitie).TekenStijl.Naam = Naam;

            // The parameters come from the copied, renamed collection, so they are only filled
            // once the loop above has run.
            mParameters = mTekenStijlDefs.GeefParameters();
        }

        public string BestandsNaam
        {
            get { return mBestandsNaam; }
            set { mBestandsNaam = value; }
        }

        public DhGeParameters Parameters
        {
            get
            {
                return mParameters;
            }
        }

        public DhGeAfbeeldStempel3D Stempel3D
        {
            get { return mStempel3D; }
            set { mStempel3D = value; }
        }

        public bool IsLeeg
        {
            // Only the definition count counts here; parameters and stamp do not make a definition
            // non-empty.
            get { return mTekenStijlDefs.Count == 0; }
        }

        public override IDhBasisObject Copy()
        {
            return new DhGeAfbeeldstijlDefinitie(this);
        }

        /// <summary>
        /// For the same type, this compares the name (case-sensitive), parameters, stamp and
        /// definitions, and the first difference returns false; any other type goes straight to
        /// base.Equals.
        /// </summary>
        public override bool Equals(IDhBasisObject PA)
        {
            if (PA is DhGeAfbeeldstijlDefinitie)
            {
                var AfbeeldstijlDefinitie = PA as DhGeAfbeeldstijlDefinitie;
                if (AfbeeldstijlDefinitie.mBestandsNaam != mBestandsNaam)
                    return false;

                if (!AfbeeldstijlDefinitie.mParameters.Equals(mParameters))
                    return false;

                // If either stamp is null, both must be null: null against null passes, while null
                // against a stamp returns false.
                if (mStempel3D == null || AfbeeldstijlDefinitie.mStempel3D == null)
                {
                    if (mStempel3D != AfbeeldstijlDefinitie.mStempel3D)
                        return false;
                }

                else if (!mStempel3D.Equals(AfbeeldstijlDefinitie.mStempel3D))
                    return false;

                if (!AfbeeldstijlDefinitie.mTekenStijlDefs.Equals(mTekenStijlDefs))
                    return false;

            }
            return base.Equals(PA);
        }

        /// <summary>
        /// Checks type, name, parameters, stamp and definitions in that order and stops at the
        /// first mismatch, adding one entry that names that part after any entries the nested
        /// comparison added; for example, names "Stijl" and "STIJL" pass because case is ignored.
        /// </summary>
        public override bool GeometrieEquals(IDhBasisObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeAfbeeldstijlDefinitie))
            {
                Verschillen.Add(new DhResultaat("Definitietype", this));
                return false;
            }

            var AfbeeldstijlDefinitie = GeometrieObject as DhGeAfbeeldstijlDefinitie;
            if (!mBestandsNaam.Equals(AfbeeldstijlDefinitie.mBestandsNaam, StringComparison.OrdinalIgnoreCase))
            {
                Verschillen.Add(new DhResultaat("Bestandsnaam", this));
                return false;
            }

            if (!mParameters.GeometrieEquals(AfbeeldstijlDefinitie.mParameters, Verschillen))
            {
                Verschillen.Add(new DhResultaat("Parameters", this));
                return false;
            }

            if (mStempel3D == null || AfbeeldstijlDefinitie.mStempel3D == null)
            {
                if (mStempel3D != AfbeeldstijlDefinitie.mStempel3D)
                {
                    Verschillen.Add(new DhResultaat("3D-Stempel", this));
                    return false;
                }
            }

            else if (!mStempel3D.GeometrieEquals(AfbeeldstijlDefinitie.mStempel3D, Verschillen))
            {
                Verschillen.Add(new DhResultaat("3D-Stempel", this));
                return false;
            }
            

            if (!mTekenStijlDefs.GeometrieEquals(AfbeeldstijlDefinitie.mTekenStijlDefs, Verschillen))
            {
                Verschillen.Add(new DhResultaat("Tekenstijldefinities", this));
                return false;
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Unlike Equals, this leaves the stamp out of the comparison; a different type throws
        /// instead of returning false.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject PA)
        {
            if (PA is DhGeAfbeeldstijlDefinitie)
            {
                var AfbeeldstijlDefinitie = PA as DhGeAfbeeldstijlDefinitie;
                if (AfbeeldstijlDefinitie.mBestandsNaam != mBestandsNaam)
                    return false;

                if (!AfbeeldstijlDefinitie.mParameters.ContextEquals(mParameters))
                    return false;

                if (!AfbeeldstijlDefinitie.mTekenStijlDefs.ContextEquals(mTekenStijlDefs))
                    return false;

                return base.ContextEquals(AfbeeldstijlDefinitie);
            }
            throw new DhException("Illegale aanroep van DhGeAfbeeldstijlDefinitie.ContextEquals");
        }

        /// <summary>
        /// Keeps the same ObjectId, so the copy can later be matched against or fed back into
        /// ContextReplace.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            var R = new DhGeAfbeeldstijlDefinitie();
            R.ObjectId = ObjectId;
            R.mBestandsNaam = mBestandsNaam;
            R.mParameters = mParameters.ContextCopy() as DhGeParameters;
            R.mTekenStijlDefs = mTekenStijlDefs.ContextCopy() as DhGeDefinities;
            return R;
        }

        /// <summary>
        /// Parameters and definitions are updated in place through their own ContextReplace, so
        /// references to these collections stay valid; any other type throws.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhGeAfbeeldstijlDefinitie)
            {
                var AfbeeldstijlDefinitie = Obj as DhGeAfbeeldstijlDefinitie;
                mBestandsNaam = AfbeeldstijlDefinitie.mBestandsNaam;
                mParameters.ContextReplace(AfbeeldstijlDefinitie.mParameters);
                mTekenStijlDefs.ContextReplace(AfbeeldstijlDefinitie.mTekenStijlDefs);
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van DhGeAfbeeldstijlDefinitie.ContextReplace");
        }

        /// <summary>
        /// Layout: version 2, name, parameters, definitions, a bool stamp flag, the stamp only when
        /// the flag is true, then the base data; Read depends on this exact order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 2;

            Bestand.Write(Versie);

            Bestand.Write(mBestandsNaam);
            mParameters.Write(Bestand);
            mTekenStijlDefs.Write(Bestand);

            bool IsStempel = (mStempel3D != null);
            Bestand.Write(IsStempel);
            if (IsStempel)
                (mStempel3D as DhGeAfbeeldStempel3D).Write(Bestand);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            // Het versienummer wordt iets verder toegelicht in DhGeAfbeeldStempel2D
            int Versie = Bestand.ReadInt32();
            // Versions 1 and 2 are accepted; version 1 data has no stamp flag, so the stamp stays
            // null.
            if (Versie < 1 || Versie > 2)
                throw new DhException("Versienummer bij lezen van" +
                                 " DhGeAfbeeldstijlDefinitie onjuist");

            if (Versie >= 1)
            {
                mBestandsNaam = Bestand.ReadString();
                mParameters.Read(Bestand);
                mTekenStijlDefs.Read(Bestand);
            }

            // Reset before the version check so that reading into an existing object never keeps a
            // stamp from earlier.
            mStempel3D = null;
            if (Versie >= 2)
            {
                // This is the flag that Write puts before the optional stamp.
                if (Bestand.ReadBoolean())
                {
                    mStempel3D = new DhGeAfbeeldStempel3D();
                    (mStempel3D as DhGeAfbeeldStempel3D).Read(Bestand);
                }
            }

            // The base data comes last, matching Write.
            base.Read(Bestand);
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeAfbeeldstijlDefinitie");
            Console.Write("BestandsNaam: ");
            Console.WriteLine(mBestandsNaam);
            Console.Write("Parameters: ");
            mParameters.Dump();
            Console.Write("3D-stempel: ");
            if (mStempel3D == null)
                Console.WriteLine("geen");
            else
                mStempel3D.Dump();
            Console.Write("Tekenstijl definities: ");
            mTekenStijlDefs.Dump();
            base.Dump();
        }

        /// <summary>
        /// Writes version 1; the base data goes into the first child, where XmlRead looks for it,
        /// and the stamp element is only written when there is a stamp.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            var Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Element, 1);

            base.XmlWrite(Element);

            DhXml.XmlWriteAttribute(Element, "Bestandsnaam", mBestandsNaam);

            var Node = DhXml.XmlCreateElement(Element, "Parameters");
            mParameters.XmlWrite(Node);

            Node = DhXml.XmlCreateElement(Element, "TekenstijlDefinities");
            mTekenStijlDefs.XmlWrite(Node);

            if (mStempel3D != null)
            {
                Node = DhXml.XmlCreateElement(Element, "3D-stempel");
                (mStempel3D as DhGeAfbeeldStempel3D).XmlWrite(Node);
            }
        }

        public override void XmlRead(XmlNode Node)
        {
            var Element = DhXml.XmlGetElement(Node);
            var Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
            if (Versie >= 1)
            {
                // Depends on the base data being the first child node, as XmlWrite writes it.
                base.XmlRead(Element.ChildNodes[0]);
                mBestandsNaam = DhXml.XmlReadString(Element, "Bestandsnaam", mKlasseNaam);

                // Fresh collections mean that a missing child element gives an empty set rather
                // than the values the object held before.
                mParameters = new DhGeParameters();
                int Index = DhXml.XmlFindNode(Element, "Parameters");
                if (Index >= 0)
                {
                    var ChildElement = DhXml.XmlGetElement(Element, Index, "Parameters", mKlasseNaam);
                    // Each wrapper element holds its real content as its first child.
                    mParameters.XmlRead(ChildElement.ChildNodes[0]);
                }

                mTekenStijlDefs = new DhGeDefinities();
                Index = DhXml.XmlFindNode(Element, "TekenstijlDefinities");
                if (Index >= 0)
                {
                    var ChildElement = DhXml.XmlGetElement(Element, Index, "TekenstijlDefinities", mKlasseNaam);
                    mTekenStijlDefs.XmlRead(ChildElement.ChildNodes[0]);
                }

                // If there is no "3D-stempel" element, the definition has no stamp.
                mStempel3D = null;
                Index = DhXml.XmlFindNode(Element, "3D-stempel");
                if (Index >= 0)
                {
                    var ChildElement = DhXml.XmlGetElement(Element, Index, "3D-stempel", mKlasseNaam);
                    mStempel3D = new DhGeAfbeeldStempel3D();
                    (mStempel3D as DhGeAfbeeldStempel3D).XmlRead(ChildElement.ChildNodes[0]);
                }

            }
        }

        public string WaardeToString()
        {
            return WaardeToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Returns DhWaarde.ViewerString whatever the culture, so the definition has no text form
        /// of its own.
        /// </summary>
        public string WaardeToString(CultureInfo Cultuur)
        {
            return DhWaarde.ViewerString;
        }
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
            WaardeFromString(WaardeType, Waarde, CultureInfo.InvariantCulture);
        }
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
        {
        }
        public eItemWaardeType WaardeToType()
        {
            return eItemWaardeType.DhAfbeeldStijl;
        }
        public IDhWaarde WaardeCopy()
        {
            return Copy() as IDhWaarde;
        }
        /// <summary>
        /// A Waarde that is not an IDhBasisObject becomes null, which fails the type check in
        /// GeometrieEquals and gives false; the differences list is thrown away.
        /// </summary>
        public bool WaardeEquals(IDhWaarde Waarde)
        {
            var Res = new DhResultaten();
            return GeometrieEquals(Waarde as IDhBasisObject, Res);
        }
        /// <summary>
        /// Every pair compares as equal, so sorting by this value keeps no order.
        /// </summary>
        public int WaardeCompare(IDhWaarde Waarde)
        {
            // Heeft geen zin vanwege het laden van de bestanden
            return 0;
        }
        /// <summary>
        /// Always a failed result, which matches WaardeFromString ignoring its text.
        /// </summary>
        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            return new DhResultaat { Resultaat = false, Melding = "Deze waarde kan niet op deze manier veranderd worden" };
        }
        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            return Waarde is DhGeAfbeeldstijlDefinitie;
        }
        public override string BoomViewerNaam
        {
            get
            {
                return ObjectId.ToString() + ": AfbeeldstijlDefinitie";
            }
        }
        /// <summary>
        /// The branches come in a fixed order: parameters, then the stamp if there is one, then
        /// each drawing-style definition.
        /// </summary>
        public override List<IDhGeBoomViewer> BoomViewerTakken
        {
            get
            {
                var R = new List<IDhGeBoomViewer>();

                R.Add(mParameters);

                if (mStempel3D != null)
                    R.Add(mStempel3D as IDhGeBoomViewer);

                foreach (DhGeTekenStijlDefinitie TSD in mTekenStijlDefs)
                    R.Add(TSD as IDhGeBoomViewer);

                return R;
            }
        }
        public override string BoomViewerInfo
        {
            get
            {
                var S = new StringBuilder();
                S.Append("Bestandsnaam: ");
                S.Append(mBestandsNaam);
                return S.ToString();
            }
        }

        // Vervang symbolische wijzigingen zoals MaatLijnAfstand door MLAfstandPar
        public void Parametriseer(bool VerwijderAlsLeeg)
        {

            // With no parameters there is nothing to substitute, so the definitions are left as
            // they are.
            if (mParameters.Count == 0)
                return;

            // Eerst eventuele tekenstijldefinities vinden
            var TSDs = new List<DhGeTekenStijlDefinitie>();
            // TSDs collects the originals to remove and ParTSDs their parametrised replacements;
            // the collection is only changed after the loop, because it is being enumerated.
            var ParTSDs = new List<DhGeTekenStijlDefinitie>();

            foreach (DhGeDefinitie D in mTekenStijlDefs)
            {
                if (D is DhGeTekenStijlDefinitie)
                {
                    var TSD = D as DhGeTekenStijlDefinitie;

                    // Parametrisation runs on a copy, so a definition that is neither replaced nor
                    // removed stays exactly as it was.
                    var ParTSD = new DhGeTekenStijlDefinitie(TSD);
                    // The replacement takes the original's ObjectId, which is why all removals by
                    // ObjectId must run before any additions.
                    ParTSD.ObjectId = TSD.ObjectId;

                    var Verwijder = false;      // Leeg na parametrisering
                    var Resultaat = ParTSD.TekenStijl.Parametriseer(mParameters, out Verwijder);

                    // Three cases: it became empty and VerwijderAlsLeeg is set, so the original is
                    // dropped with no replacement; it changed, so the original is swapped for the
                    // copy; otherwise it is left alone.
                    if (VerwijderAlsLeeg && Verwijder)
                    { // Een leeg TekenStijl kun je beter niet tekenen maar wel verfrissen
                        TSDs.Add(TSD);      // verwijderen
                    }
                    else if (Resultaat)
                    {
                        TSDs.Add(TSD);
                        ParTSDs.Add(ParTSD);
                    }
                }
            }

            for (int I = 0; I < TSDs.Count; I++)
                mTekenStijlDefs.Remove(TSDs[I].ObjectId);

            for (int I = 0; I < ParTSDs.Count; I++)
                mTekenStijlDefs.Add(ParTSDs[I]);
        }


        public void VoegTekenStijlDefToe(DhGeTekenStijlDefinitie Definitie)
        {
            mTekenStijlDefs.Add(Definitie);
        }

        public DhGeTekenStijlDefinitie ZoekTekenStijlDef(DhGeAfbeeldInfo AfbeeldInfo, DhGeInvalshoek Invalshoek)
        {
            return mTekenStijlDefs.ZoekTekenStijlDefinitie(AfbeeldInfo, Invalshoek);
        }

        /// <summary>
        /// Names match ignoring case, definitions match only by count and ObjectId and not by
        /// content, parameters match by name, type and value in any order, and stamps match through
        /// Equals.
        /// </summary>
        public bool IsGelijkwaardig(DhGeAfbeeldstijlDefinitie SOLRADEX)
        {
            if (string.Compare(mBestandsNaam, SOLRADEX.mBestandsNaam, true) != 0)
                return false;

            if (mTekenStijlDefs.Count != SOLRADEX.mTekenStijlDefs.Count)
                return false;

            foreach (DhGeTekenStijlDefinitie TSD in mTekenStijlDefs)
                if (SOLRADEX.mTekenStijlDefs[TSD.ObjectId] == null)
                    return false;

            if (mParameters.Count != SOLRADEX.mParameters.Count)
                return false;

            for (int I = 0; I < mParameters.Count; I++)
            {
                var Par1 = mParameters[I];
                // Looked up by name, so the two parameter lists may hold the same parameters in a
                // different order.
                var Par2 = SOLRADEX.mParameters[Par1.Naam];

                if (Par2 == null)
                    return false;

                if (Par2.WaardeType != Par1.WaardeType)
                    return false;

                if (!DhWaarde.Equals(Par1.WaardeType, Par2.Waarde, Par1.Waarde))
                    return false;
            }

            // Same null rule as in Equals: both stamps null, or both present and equal.
            if (mStempel3D == null || SOLRADEX.mStempel3D == null)
            {
                if (mStempel3D != SOLRADEX.mStempel3D)
                    return false;
            }
            else if (!mStempel3D.Equals(SOLRADEX.mStempel3D)) return false;

            return true;
        }

        /// <summary>
        /// Adds this definition's entries to the given collection without clearing it first.
        /// </summary>
        public void OntleedInTekenDefs(DhGeDefinities Definities)
        {
            Definities.AddRange(mTekenStijlDefs);
        }

        /// <summary>
        /// An empty stamp returns false and changes nothing; a second stamp throws. Each definition
        /// with the 3D flag gets a stamped copy, and definitions without 3D are left untouched.
        /// </summary>
        public bool Stempel(DhGeAfbeeldStempel3D Stempel)
        {
            if (Stempel.IsLeeg)
                return false;

            if (mStempel3D != null)
                throw new DhException("Een afbeeldstijldefinitie kan slechts één keer gestempeld worden");

            var TSDs = new List<DhGeTekenStijlDefinitie>();
            var TSD3DsOnly = new List<DhGeTekenStijlDefinitie>();

            bool Resultaat = false;

            // The collection is enumerated as drawing-style definitions and is only changed after
            // the loop.
            foreach (DhGeTekenStijlDefinitie TSD in mTekenStijlDefs)
            {
                if (TSD.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie3D])
                {
                    var TSD3D = new DhGeTekenStijlDefinitie(TSD);
                    TSDs.Add(TSD3D);

                    // A definition marked for both 2D and 3D is split: the original keeps only 2D
                    // and the copy only 3D. A 3D-only original is removed and replaced by its
                    // copy.
                    if (TSD.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D])
                    {
                        TSD.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie3D] = false;
                        TSD3D.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;
                    }
                    else
                    {   // 2D zal ook TSD zelf bevatten en dat wil ik niet hebben. Dat moet een 3D-only set zijn
                        TSD3DsOnly.Add(TSD);
                    }

                    // The stamp call is made before the OR, so every 3D copy is stamped even after
                    // an earlier one has already succeeded.
                    var R = TSD3D.TekenStijl.Stempel(Stempel);
                    Resultaat = Resultaat || R;
                }
            }

            for (int I = 0; I < TSD3DsOnly.Count; I++)
                mTekenStijlDefs.Remove(TSD3DsOnly[I].ObjectId);

            // The copies are added whether or not their own stamp call succeeded.
            for (int I = 0; I < TSDs.Count; I++)
                mTekenStijlDefs.Add(TSDs[I]);

            // The stamp is kept only if at least one copy reported success, and that same result
            // is returned.
            if (Resultaat)
                mStempel3D = Stempel;

            return Resultaat;
        }
    }
}
