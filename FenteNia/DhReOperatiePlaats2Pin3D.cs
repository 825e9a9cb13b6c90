/*
 * Places a 2D section set and a 3D model, given as one geometry variable, at a target point by
 * means of a control point found in the model's 2D5 content. A recipe runs VoerUit, which resolves
 * the geometry variable, the result code and the X, Y and Z expressions, then hands them to
 * Maak2Pin3D. Maak2Pin3D first reworks the 3D and 2D5 models and then the sections, changing the
 * geometry object in place. The same five strings (geometry name, code expression and three
 * coordinate expressions) are carried through copy, compare, binary, XML and text storage and
 * through variable search and replace; each storage format writes and reads them in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;

namespace FenteNia
{
    #region class DhReOperatiePlaats2Pin3D

    /// <summary>
    /// Recipe operation whose whole state is five strings; values are only resolved against the
    /// recipe variables when VoerUit runs.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhReOperatiePlaats2Pin3D : DhReOperatie
    {
        /// <summary>
        /// Element name for the XML node and the class name passed to the XML read helpers.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReOperatiePlaats2Pin3D";

        /// <summary>
        /// Expression that must evaluate to a string; a non-empty result switches placement to
        /// building new definitions under that code.
        /// </summary>
        private string mCadcode;
        /// <summary>
        /// X, Y and Z hold coordinate expressions as text; an empty string means 0 at run time.
        /// </summary>
        private string mX;
        private string mY;
        private string mZ;
        /// <summary>
        /// Name of the recipe variable that holds the geometry; it is looked up directly, not
        /// evaluated.
        /// </summary>
        private string mGeometrie;
        /// <summary>
        /// Placements with exactly this code are left out of the new parametric definition, and one
        /// found case-insensitively supplies the control point when the 2D5 model has none.
        /// </summary>
        private const string mMarkeercode = "SMARKPNT";

        public DhReOperatiePlaats2Pin3D()
        {
            mGeometrie = "";
            mCadcode = "";
            mX = "";
            mY = "";
            mZ = "";
        }

        public DhReOperatiePlaats2Pin3D(Guid ObjectId)
            : base(ObjectId)
        {
            mGeometrie = "";
            mCadcode = "";
            mX = "";
            mY = "";
            mZ = "";
        }

        /// <summary>
        /// Copy constructor used by Copy; base(Object) copies the base state and the five strings
        /// are then copied.
        /// </summary>
        public DhReOperatiePlaats2Pin3D(DhReOperatiePlaats2Pin3D Object)
            : base(Object)
        {
            mGeometrie = Object.Geometrie;
            mCadcode = Object.Cadcode;
            mX = Object.X;
            mY = Object.Y;
            mZ = Object.Z;
        }

        /// <summary>
        /// Builds a context copy from a base operation: takes its ObjectId and base context, and
        /// leaves the five strings empty for ContextCopy to fill.
        /// </summary>
        private DhReOperatiePlaats2Pin3D(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            mGeometrie = "";
            mCadcode = "";
            mX = "";
            mY = "";
            mZ = "";
        }

        /// <summary>
        /// Parses the text form written by Write: "&lt;prefix&gt;&lt;geometry&gt; als &lt;code&gt;;
        /// Maat: X: .. Y: .. Z: ..". Each parse error is reported through the reader, and the
        /// fields keep the values set so far.
        /// </summary>
        public DhReOperatiePlaats2Pin3D(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
        {
            mGeometrie = "";
            mCadcode = "";
            mX = "";
            mY = "";
            mZ = "";
            // 28 is the length of the "Plaats 2P in 3D van en naar " prefix that ToString writes,
            // so the first line then starts at the geometry name.
            VoorCommentaar[0] = VoorCommentaar[0].Substring(28);
            int pos = Lezer.ZoekKeyword(VoorCommentaar, "; ");
            if (pos < 0)
            {
                Lezer.MaakFoutmelding("Illegale Plaats2Pin3D operatie");
                return;
            }
            List<string> l = new List<string>();
            List<string> r = new List<string>();
            // r gets the "<geometry> als <code>" part and l gets the coordinate part after "; ".
            Lezer.SplitsOpKeyword(VoorCommentaar, pos, "; ", r, l);

            pos = Lezer.ZoekKeyword(r, " als ");
            if (pos < 0)
            {
                Lezer.MaakFoutmelding("Illegale Plaats2Pin3D operatie");
                return;
            }
            List<string> e = new List<string>();
            List<string> u = new List<string>();
            Lezer.SplitsOpKeyword(r, pos, " als ", e, u);

            // At this point geometry and code are already stored, so a failing coordinate read
            // still leaves them filled.
            mGeometrie = Lezer.MaakVolledigeString(e);
            mCadcode = Lezer.MaakVolledigeString(u);

            List<string> p = new List<string>();
            DhResultaat result = new DhResultaat();
            // Reads the three coordinate expressions after the "Maat" keyword into p, in X, Y, Z
            // order.
            result = Lezer.LeesXYZ(l, "Maat", "Plaats2Pin3D operatie", p);
            if (!result.Resultaat)
            {
                Lezer.MaakFoutmelding(result.Melding);
                return;
            }
            mX = p[0];
            mY = p[1];
            mZ = p[2];
        }

        /// <summary>
        /// The name is fixed; assigning it throws.
        /// </summary>
        public override string Naam
        {
            get
            {
                return "Plaats2Pin3D";
            }
            set
            {
                throw new DhException("Operatie naam kun je niet veranderen");
            }
        }

        public override string HelpTekst
        {
            get
            {
                return "DhReOperatiePlaats2Pin3D maakt van 2p-snede en een 3D-model met een controlepunt geplaatste 2p-definities.";
            }
        }

        public string Geometrie
        {
            get
            {
                return mGeometrie;
            }
            set
            {
                mGeometrie = value;
            }
        }

        public string Cadcode
        {
            get
            {
                return mCadcode;
            }
            set
            {
                mCadcode = value;
            }
        }

        public string X
        {
            get
            {
                return mX;
            }
            set
            {
                mX = value;
            }
        }

        public string Y
        {
            get
            {
                return mY;
            }
            set
            {
                mY = value;
            }
        }

        public string Z
        {
            get
            {
                return mZ;
            }
            set
            {
                mZ = value;
            }
        }



        /// <summary>
        /// For another operation of this type, the base state and all five strings must match; any
        /// other type is left to the base comparison.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            if (obj is DhReOperatiePlaats2Pin3D)
            {
                if (!base.Equals(obj))
                {
                    return false;
                }
                DhReOperatiePlaats2Pin3D lOperatie = obj as DhReOperatiePlaats2Pin3D;
                if (lOperatie.mGeometrie != this.mGeometrie)
                {
                    return false;

                }
                if (lOperatie.mCadcode != this.mCadcode)
                {
                    return false;

                }
                if (lOperatie.mX != this.mX)
                {
                    return false;

                }
                if (lOperatie.mY != this.mY)
                {
                    return false;

                }
                if (lOperatie.mZ != this.mZ)
                {
                    return false;

                }
                return true;
            }
            return base.Equals(obj);
        }

        public override IDhBasisObject Copy()
        {
            DhReOperatiePlaats2Pin3D loOperatie = new DhReOperatiePlaats2Pin3D(this);
            return loOperatie;
        }

        /// <summary>
        /// Compares the five strings before the base context; calling it with another type throws
        /// instead of returning false.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatiePlaats2Pin3D)
            {
                DhReOperatiePlaats2Pin3D lOperatie = Obj as DhReOperatiePlaats2Pin3D;
                if (lOperatie.mGeometrie != this.mGeometrie)
                {
                    return false;
                }
                if (lOperatie.mCadcode != this.mCadcode)
                {
                    return false;
                }
                if (lOperatie.mX != this.mX)
                {
                    return false;
                }
                if (lOperatie.mY != this.mY)
                {
                    return false;
                }
                if (lOperatie.mZ != this.mZ)
                {
                    return false;
                }
                return base.ContextEquals(Obj);
            }
            throw new DhException("Illegale aanroep van DhReOperatiePlaats2Pin3D.ContextEquals");
        }

        /// <summary>
        /// The base context copy gives ObjectId and base context through the private constructor,
        /// and the five strings are copied afterwards.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatiePlaats2Pin3D loOperatie = new DhReOperatiePlaats2Pin3D(base.ContextCopy() as DhReOperatie);
            loOperatie.mGeometrie = this.mGeometrie;
            loOperatie.mCadcode = this.mCadcode;
            loOperatie.mX = this.mX;
            loOperatie.mY = this.mY;
            loOperatie.mZ = this.mZ;
            return loOperatie;
        }

        /// <summary>
        /// Takes over the five strings and then the base context; any other type throws.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhReOperatiePlaats2Pin3D)
            {
                DhReOperatiePlaats2Pin3D lOperatie = Obj as DhReOperatiePlaats2Pin3D;
                mGeometrie = lOperatie.mGeometrie;
                mCadcode = lOperatie.mCadcode;
                mX = lOperatie.mX;
                mY = lOperatie.mY;
                mZ = lOperatie.mZ;
                base.ContextReplace(Obj);
                return;
            }
            throw new DhException("Illegale aanroep van DhReOperatiePlaats2Pin3D.ContextReplace");
        }

        /// <summary>
        /// Version 1 layout: version number, then geometry, code, X, Y, Z, then the base data; Read
        /// must follow the same order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int liVersie = 1;
            Bestand.Write(liVersie);
            Bestand.Write(mGeometrie);
            Bestand.Write(mCadcode);
            Bestand.Write(mX);
            Bestand.Write(mY);
            Bestand.Write(mZ);
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int liVersie = Bestand.ReadInt32();
            // Only version 1 is accepted, so any change to the layout needs a new number here and
            // in Write.
            if (liVersie < 1 || liVersie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReOperatiePlaats2Pin3D");
            }
            if (liVersie >= 1)
            {
                mGeometrie = Bestand.ReadString();
                mCadcode = Bestand.ReadString();
                mX = Bestand.ReadString();
                mY = Bestand.ReadString();
                mZ = Bestand.ReadString();
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// The base data is written as the first child element and the five strings as attributes;
        /// XmlRead relies on that first-child position.
        /// </summary>
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            XmlElement lNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lNode, 1);
            base.XmlWrite(lNode);
            DhXml.XmlWriteAttribute(lNode, "Geometrie", mGeometrie);
            DhXml.XmlWriteAttribute(lNode, "Cadcode", mCadcode);
            DhXml.XmlWriteAttribute(lNode, "X", mX);
            DhXml.XmlWriteAttribute(lNode, "Y", mY);
            DhXml.XmlWriteAttribute(lNode, "Z", mZ);
        }

        public override void XmlRead(System.Xml.XmlNode Node)
        {
            XmlElement lNode = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(lNode, 1, mKlasseNaam) >= 1)
            {
                // The base object is read from the first child node, which XmlWrite creates before
                // adding the attributes.
                base.XmlRead(lNode.ChildNodes[0]);
                mGeometrie = DhXml.XmlReadString(lNode, "Geometrie", mKlasseNaam);
                mCadcode = DhXml.XmlReadString(lNode, "Cadcode", mKlasseNaam);
                mX = DhXml.XmlReadString(lNode, "X", mKlasseNaam);
                mY = DhXml.XmlReadString(lNode, "Y", mKlasseNaam);
                mZ = DhXml.XmlReadString(lNode, "Z", mKlasseNaam);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatiePlaats2Pin3D");
            Console.Write("Geometrie: ");
            Console.WriteLine(mGeometrie);
            Console.Write("Cadcode: ");
            Console.WriteLine(mCadcode);
            Console.Write("X: ");
            Console.WriteLine(mX);
            Console.Write("Y: ");
            Console.WriteLine(mY);
            Console.Write("Z: ");
            Console.WriteLine(mZ);
            base.Dump();
        }

        /// <summary>
        /// Writes one text line in the format the reading constructor parses: ToString, "; ", then
        /// "Maat:" followed by X, Y and Z.
        /// </summary>
        public override void Write(System.IO.TextWriter Schrijver, int Nivo)
        {
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);
            Schrijver.Write(this.ToString());
            Schrijver.Write("; ");
            Schrijver.Write("Maat:");
            Schrijver.Write(" X: " + mX);
            Schrijver.Write(" Y: " + mY);
            Schrijver.Write(" Z: " + mZ);
            WriteEnd(Schrijver);
        }

        public override string ToString()
        {
            return "Plaats 2P in 3D van en naar " + mGeometrie + " als " + mCadcode;
        }

        /// <summary>
        /// Returns false and fills RuntimeData.Resultaat on the first failure, popping the stack
        /// trace entry pushed at the start on every exit path. On success the geometry object held
        /// by the variable is changed in place and nothing is written back to the variables.
        /// </summary>
        public override bool VoerUit(DhReRuntimeRecept RuntimeData)
        {
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mGeometrie, null);
            DhReEval lEval = new DhReEval();
            lEval.Expressie = mGeometrie;
            lEval.Variabelen = RuntimeData.Variabelen;
            // A missing variable and a variable of the wrong type are reported with different
            // messages.
            if (RuntimeData.Variabelen[mGeometrie] == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mGeometrie + " variabele bestaat niet bij Plaats2Pin3D operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            DhGeGeometrie loGeo = RuntimeData.Variabelen.GeefWaarde(mGeometrie) as DhGeGeometrie;
            if (loGeo == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mGeometrie + " variabele van verkeerd type bij Plaats2Pin3D operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat, null);
                return false;
            }

            // If evaluating the code expression fails, no error is raised and the code stays
            // empty, so the operation places without new definitions.
            string loCadCode = "";
            lEval = new DhReEval();
            lEval.Expressie = mCadcode;
            lEval.Variabelen = RuntimeData.Variabelen;
            if (lEval.VoerUit())
            {
                // Only a string result is accepted; for example a numeric result fails here with
                // the evaluator's own result object as the message carrier.
                if (!(lEval.Uitkomst is string))
                {
                    RuntimeData.Resultaat = lEval.Resultaat;
                    RuntimeData.Resultaat.Melding = mCadcode + " variabele van verkeerd type bij Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                loCadCode = (string)lEval.Uitkomst;
            }

            // One evaluator is reused for X, Y and Z; each coordinate gets its own expression and
            // variable set before it runs.
            lEval = new DhReEval();
            bool lokIsDouble;
            double loX = 0;
            if (this.mX != "")
            {
                lEval.Expressie = this.mX;
                lEval.Variabelen = RuntimeData.Variabelen;
                if (!lEval.VoerUit())
                {
                    RuntimeData.Resultaat = lEval.Resultaat;
                    RuntimeData.Resultaat.Melding += " bij X in Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                // The value must convert to a double; a result that does not, such as a
                // non-numeric value, is reported as a wrong type.
                loX = DhWaarde.ObjectToDouble(lEval.Uitkomst, out lokIsDouble);
                if (!lokIsDouble)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mX + " variabele van verkeerd type bij Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            double loY = 0;
            if (this.mY != "")
            {
                lEval.Expressie = this.mY;
                lEval.Variabelen = RuntimeData.Variabelen;
                if (!lEval.VoerUit())
                {
                    RuntimeData.Resultaat = lEval.Resultaat;
                    RuntimeData.Resultaat.Melding += " bij Y in Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                loY = DhWaarde.ObjectToDouble(lEval.Uitkomst, out lokIsDouble);
                if (!lokIsDouble)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mY + " variabele van verkeerd type bij Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            double loZ = 0;
            if (this.mZ != "")
            {
                lEval.Expressie = this.mZ;
                lEval.Variabelen = RuntimeData.Variabelen;
                if (!lEval.VoerUit())
                {
                    RuntimeData.Resultaat = lEval.Resultaat;
                    RuntimeData.Resultaat.Melding += " bij Z in Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
                loZ = DhWaarde.ObjectToDouble(lEval.Uitkomst, out lokIsDouble);
                if (!lokIsDouble)
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = mZ + " variabele van verkeerd type bij Plaats2Pin3D operatie";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat, null);
                    return false;
                }
            }
            // Maak2Pin3D works on loGeo itself, so its returned reference is not needed.
            Maak2Pin3D(loGeo, loCadCode, loX, loY, loZ);
            // Pops with whatever Resultaat already holds; no success result is set here.
            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return true;
        }

        /// <summary>
        /// Collects every problem into Resultaten instead of stopping at the first. The geometry is
        /// checked as a variable name, and the code and coordinates are checked as expressions.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            DhReEval loEval = new DhReEval();
            if (!Variabelen.Controleer(mGeometrie))
            {
                DhResultaat lResult = new DhResultaat();
                lResult.Resultaat = false;
                lResult.Melding = mGeometrie + " variabele bestaat niet bij Plaats2Pin3D operatie";
                lResult.Object = this;
                Resultaten.Add(lResult);
            }
            loEval.Expressie = this.mCadcode;
            loEval.Variabelen = Variabelen;
            if (!loEval.Controleer())
            {
                DhResultaat lResult = loEval.Resultaat;
                lResult.Melding += " in element uit Plaats2Pin3D operatie";
                lResult.Object = this;
                Resultaten.Add(lResult);
            }
            loEval.Expressie = this.mX;
            loEval.Variabelen = Variabelen;
            if (!loEval.Controleer())
            {
                DhResultaat lResult = loEval.Resultaat;
                lResult.Melding += " in element uit Plaats2Pin3D operatie";
                lResult.Object = this;
                Resultaten.Add(lResult);
            }
            loEval.Expressie = this.mY;
            loEval.Variabelen = Variabelen;
            if (!loEval.Controleer())
            {
                DhResultaat lResult = loEval.Resultaat;
                lResult.Melding += " in element uit Plaats2Pin3D operatie";
                lResult.Object = this;
                Resultaten.Add(lResult);
            }
            loEval.Expressie = this.mZ;
            loEval.Variabelen = Variabelen;
            if (!loEval.Controleer())
            {
                DhResultaat lResult = loEval.Resultaat;
                lResult.Melding += " in element uit Plaats2Pin3D operatie";
                lResult.Object = this;
                Resultaten.Add(lResult);
            }
        }

        /// <summary>
        /// Search reports this operation once when the variable occurs anywhere; replace rewrites
        /// every field in which it occurs and reports once if anything changed. The base operation
        /// is always given the same request afterwards.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                string lZoekObject = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval lEval = new DhReEval();
                bool lCheck;
                // The geometry field is a plain variable name, so it is compared by name; the
                // other fields are searched as expressions, stopping at the first hit.
                lCheck = DhBasisVariabelen.Compare(lZoekObject, mGeometrie) == 0;
                if (!lCheck)
                {
                    lEval.Expressie = mCadcode;
                    lCheck = lEval.ZoekVariabele(lZoekObject);
                }
                if (!lCheck)
                {
                    lEval.Expressie = mX;
                    lCheck = lEval.ZoekVariabele(lZoekObject);
                }
                if (!lCheck)
                {
                    lEval.Expressie = mY;
                    lCheck = lEval.ZoekVariabele(lZoekObject);
                }
                if (!lCheck)
                {
                    lEval.Expressie = mZ;
                    lCheck = lEval.ZoekVariabele(lZoekObject);
                }
                if (lCheck)
                {
                    DhResultaat lResult = new DhResultaat();
                    lResult.Object = this;
                    lResult.Melding = this.ToString();
                    Resultaten.Add(lResult);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string lZoekObject = (string)ZoekenVervangenInfo.ZoekObject;
                string lVervangObject = (string)ZoekenVervangenInfo.VervangObject;
                bool lChanged = false;
                // The geometry is both matched as a whole name and passed through expression
                // replacement, so a name that the evaluator treats as an expression is also
                // covered.
                if (DhBasisVariabelen.Compare(lZoekObject, mGeometrie) == 0)
                {
                    mGeometrie = lVervangObject;
                    lChanged = true;
                }
                DhReEval lEval = new DhReEval();
                lEval.Expressie = mGeometrie;
                if (lEval.VervangVariabele(lZoekObject, lVervangObject))
                {
                    mGeometrie = lEval.Expressie;
                    lChanged = true;
                }
                lEval.Expressie = mCadcode;
                if (lEval.VervangVariabele(lZoekObject, lVervangObject))
                {
                    mCadcode = lEval.Expressie;
                    lChanged = true;
                }
                lEval.Expressie = mX;
                if (lEval.VervangVariabele(lZoekObject, lVervangObject))
                {
                    mX = lEval.Expressie;
                    lChanged = true;
                }
                lEval.Expressie = mY;
                if (lEval.VervangVariabele(lZoekObject, lVervangObject))
                {
                    mY = lEval.Expressie;
                    lChanged = true;
                }
                lEval.Expressie = mZ;
                if (lEval.VervangVariabele(lZoekObject, lVervangObject))
                {
                    mZ = lEval.Expressie;
                    lChanged = true;
                }
                if (lChanged)
                {
                    DhResultaat lResult = new DhResultaat();
                    lResult.Object = this;
                    lResult.Melding = this.ToString();
                    Resultaten.Add(lResult);
                }
            }
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
        }

        /// <summary>
        /// The 3D and 2D5 models are placed before the sections; Plaats2D only reads the sections
        /// and the code, so it runs even when Plaats3D returns early.
        /// </summary>
        private DhGeGeometrie Maak2Pin3D(DhGeGeometrie geo, string CadCodeResultaat, double x, double y, double z)
        {
            Plaats3D(geo, x, y, z, CadCodeResultaat);
            Plaats2D(geo, x, y, z, CadCodeResultaat);

            return geo;
        }

        /// <summary>
        /// Without a control point in the 2D5 model nothing is changed here. With a code, the 2D5
        /// content is turned into a new parametric definition and replaced by one placement of it
        /// at x, y, z. Without a code, the parameter point is added to the 2D5 model, which is then
        /// parametrised and has its control points removed.
        /// </summary>
        private void Plaats3D(DhGeGeometrie geo, double x, double y, double z, string cadCodeResultaat)
        {
            var lControlePunt = MaakParameterPunt(geo, x, y, z);
            if (lControlePunt == null)
            {
                return;
            }

            // The parameter point is added to the 3D model and the model is replaced by its
            // parametrised form; the returned status is not inspected.
            if (geo.Model3D != null)
            {
                geo.Model3D.Add(lControlePunt);
                var status = new DhResultaat();
                geo.Model3D = geo.Model3D.Parametriseer(new DhGeParameters(), status);
            }

            // Stays as constructed unless a control point is met in the loop below; if there are
            // several, the last one sets it.
            var lTrf = new DhGeTransformatie();

            if (!string.IsNullOrEmpty(cadCodeResultaat))
            {
                DhGe2DObleroParametrischeDefinitie lDefParam = new DhGe2DObleroParametrischeDefinitie();

                DhGeControlePunt lControlePuntModel = null;

                //Model2D5 overzetten naar model definitie
                for (int i = 0; i < geo.Model2D5.Count; i++)
                {
                    // Elements are copied, so the 2D5 model itself is not changed before it is
                    // cleared below.
                    DhGeElement lElem = geo.Model2D5[i].Copy() as DhGeElement;

                    bool lAfbeelden = true;

                    // This check is case-sensitive, while the lookup of the marker placement
                    // further down ignores case.
                    if (lElem is DhGeModelPlaatsing && ((DhGeModelPlaatsing)lElem).Code == mMarkeercode)
                    {
                        lAfbeelden = false;

                    }

                    if (lElem is DhGeControlePunt)
                    {
                        lControlePuntModel = lElem as DhGeControlePunt;

                        DhGeRichting lOppervlakRichting;
                        // Picks the plane the control point lies in: for example a point (3, 0, 5)
                        // has a non-zero z and a zero y, so the direction becomes -Y; a point with
                        // zero z gets Z; otherwise X.
                        if (Math.Abs(lControlePuntModel.Punt.z) < DhGePunt.PuntTolerantie)
                        {
                            lOppervlakRichting = DhGeRichting.ZAs();
                        }
                        else if (Math.Abs(lControlePuntModel.Punt.y) < DhGePunt.PuntTolerantie)
                        {
                            //Richting omdraaien indien controlepunt
                            //-Y as op model wordt geplaatst omdat
                            //bijv. bij een Pilaster referentie punt
                            //neer- gelegd wordt.
                            lOppervlakRichting = -DhGeRichting.YAs();
                        }
                        else
                        {
                            lOppervlakRichting = DhGeRichting.XAs();
                        }

                        var plat = new DhGeBasisVlakPlat(lOppervlakRichting, new DhGePunt());
                        // Only the control point is moved into the local frame of that plane; the
                        // rest of the elements are added unchanged.
                        lTrf = plat.NaarLokaal;

                        lControlePuntModel.Transformeer(lTrf);
                    }

                    if (lAfbeelden)
                    {
                        try
                        {
                            lDefParam.Add(lElem);
                        }
                        catch
                        {
                            // An element that the definition refuses is added again with 2D
                            // display turned off, so it is kept rather than dropped.
                            lElem.AfbeeldenIn2D = false;
                            lDefParam.Add(lElem);
                        }
                    }
                }

                // The inverse of the last control point's transform is applied to the whole
                // definition, including the control point that was moved into the local frame
                // above.
                lDefParam.Transformeer(lTrf.Inverteer());

                var lMarkeerPlaatsing = (from c in geo.Model2D5.OfType<DhGeModelPlaatsing>()
                                         where (c.Code.ToLower() == mMarkeercode.ToLower())
                                         select c).FirstOrDefault();

                // At least a control point or a marker placement is needed to anchor the
                // parametric definition; with neither the operation throws.
                if (lMarkeerPlaatsing == null && lControlePuntModel == null)
                {
                    throw new LorsaLin.DhException("SMARKPNT en/of ControlePunt niet gevonden wat gebruikt wordt om de parametrische plaatsing te controleren");
                }

                if (lControlePuntModel == null)
                {
                    // Without a control point from the model, one is made at the marker
                    // placement's point and added to the definition.
                    lControlePuntModel = new DhGeControlePunt(lMarkeerPlaatsing.Punt);
                    lDefParam.Add(lControlePuntModel);
                }
                lDefParam.Parent = geo.Model2D5;
                // The 2D5 model is emptied after the definition is linked to it, and its CadCode
                // info is cleared; the content now lives in the definition stored in
                // ModelDefinities.
                geo.Model2D5.Clear();

                lDefParam.Code = cadCodeResultaat;
                geo.Model2D5.ZetInfo("CadCode", "");
                geo.ModelDefinities.Add(lDefParam);

                // The single placement of the new definition at the target point becomes the 2D5
                // model's only element.
                var lPlp = lDefParam.MaakPlaatsing(x, y, z) as DhGe2DObleroParametrischePlaatsing;
                lPlp.Parent = geo.Model2D5;
                geo.Model2D5.Add(lPlp);
                return;
            }

            // The parameter point is added only in the case without a code; with a code the
            // control point stays in the new definition.
            geo.Model2D5.Add(lControlePunt);

            var status2 = new DhResultaat();
            geo.Model2D5 = geo.Model2D5.Parametriseer(new DhGeParameters(), status2);

            // verwijder controlepunten van model zodat deze niet langer getoond hoeven te worden.
            foreach (var lControlePuntModel in geo.Model2D5.OfType<DhGeControlePunt>().ToList())
            {
                geo.Model2D5.Remove(lControlePuntModel.ObjectId);
            }
        }

        /// <summary>
        /// Builds a stretch point from the first control point in the 2D5 model, or returns null
        /// when there is none. Its base point is half the control point, and each formula is the
        /// offset from control point to target times the sign of that control point coordinate.
        /// Example: control (10, -4, 0) and target (15, -6, 2) give base (5, -2, 0), offset (5, -2,
        /// 2) and formulas "5", "2" and "0".
        /// </summary>
        private static DhGeParameterRekPunt MaakParameterPunt(DhGeGeometrie geo, double x, double y, double z)
        {
            var lControlePuntModel = (from c in geo.Model2D5.AsEnumerable()
                                      where c is DhGeControlePunt
                                      select c).OfType<DhGeControlePunt>().FirstOrDefault();
            if (lControlePuntModel == null)
            {
                return null;
            }

            var lPunt = new DhGePunt(x, y, z);

            DhGeParameterRekPunt paramPt = new DhGeParameterRekPunt(new DhGePunt(lControlePuntModel.Punt.x / 2, lControlePuntModel.Punt.y / 2, lControlePuntModel.Punt.z / 2));
            DhGePunt res = lPunt - lControlePuntModel.Punt;
            // A control coordinate of exactly 0 has sign 0, so that axis always gets formula "0",
            // whatever the target is.
            paramPt.XFormule = (res.x * Math.Sign(lControlePuntModel.Punt.x)).ToString(System.Globalization.CultureInfo.InvariantCulture); // Ook minteken meenemen
            paramPt.YFormule = (res.y * Math.Sign(lControlePuntModel.Punt.y)).ToString(System.Globalization.CultureInfo.InvariantCulture); // Ook minteken meenemen
            paramPt.ZFormule = (res.z * Math.Sign(lControlePuntModel.Punt.z)).ToString(System.Globalization.CultureInfo.InvariantCulture); // Ook minteken meenemen
            // The formulas are written with invariant culture so that a decimal point is used
            // regardless of the system locale.
            paramPt.SchaalSet = new DhGeSchaalSet(true);

            return paramPt;
        }

        /// <summary>
        /// Does nothing unless a code is given. Each section whose exact type is one of the two
        /// definition types is moved into a new definition of that kind under the code, and the
        /// section is left holding one placement of it; subclasses and other types are skipped.
        /// </summary>
        private static void Plaats2D(DhGeGeometrie geo, double x, double y, double z, string cadCodeResultaat)
        {
            for (int i = 0; i < geo.Snedes.Count; i++)
            {
                if (!string.IsNullOrEmpty(cadCodeResultaat))
                {
                    if (geo.Snedes[i].GetType() == typeof(DhGe2DVormvasteDefinitie))
                    {
                        // Each matching section gets its own definition, so several sections
                        // produce several definitions with the same code.
                        DhGe2DVormvasteDefinitie lDefVorm = new DhGe2DVormvasteDefinitie();

                        lDefVorm.Code = cadCodeResultaat;
                        // The placement is made before the elements are copied in, so it refers to
                        // the definition as a whole rather than to a snapshot of its contents.
                        DhGe2DVormvastePlaatsing lPlpVorm = lDefVorm.MaakPlaatsing() as DhGe2DVormvastePlaatsing;

                        geo.ModelDefinities.Add(lDefVorm);

                        for (int c = 0; c < geo.Snedes[i].Count; c++)
                        {
                            DhGeElement lElem = geo.Snedes[i][c].Copy() as DhGeElement;
                            lDefVorm.Add(lElem);
                        }
                        // The section is cleared only after all of its elements are copied into
                        // the definition.
                        geo.Snedes[i].Clear();
                        geo.Snedes[i].Add(lPlpVorm);
                    }
                    else if (geo.Snedes[i].GetType() == typeof(DhGe2DObleroParametrischeDefinitie))
                    {
                        DhGe2DObleroParametrischeDefinitie lDef2DPram = new DhGe2DObleroParametrischeDefinitie();
                        lDef2DPram.Code = cadCodeResultaat;

                        geo.ModelDefinities.Add(lDef2DPram);
                        for (int c = 0; c < geo.Snedes[i].Count; c++)
                        {
                            DhGeElement lElem = geo.Snedes[i][c].Copy() as DhGeElement;

                            lDef2DPram.Add(lElem);
                        }
                        geo.Snedes[i].Clear();
                        // This placement gets no target coordinates, unlike the 2D5 placement in
                        // Plaats3D, which uses x, y, z.
                        var lPlp = lDef2DPram.MaakPlaatsing() as DhGe2DObleroParametrischePlaatsing;

                        geo.Snedes[i].Add(lPlp);
                    }
                }
            }
        }
    }

    #endregion
}
