/*
 * Implements the recipe's read operation, which loads a file or a directory listing into a named
 * variable. At run time VoerUit evaluates the file expression in mTeLezen to a string and opens a
 * document of the type given by mBestandsType. It then stores the document's content in the
 * variable named mVerzameling; for the DhBestanden type it stores a list of references to every
 * file in a directory instead. The operation can be built from parsed text of the form "<variable>
 * := Lees <expression> in als <type>", which Write reproduces. Controleer checks it without
 * running it. It is persisted in binary and XML format version 2, and the readers still accept
 * version 1, which held a document reference instead of an expression. ZoekenVervangen finds or
 * renames variables in both the target name and the file expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;

using DhAfbeeldstijl;


using DhAlfaGeometrie;
using LorsaLin;
using BelroRia;
using DhDaken;
using DhDbData;
using DhDocument;
using DhEval;
using DhGeometrie;
using DhObject;

using IFenteNia;

namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReOperatieLees : DhReOperatie, IDhReOperatieLees
    {
        private const string mKlasseNaam = "FenteNia.DhReOperatieLees";

        /// <summary>
        /// An expression, not a bare path: a literal file name is stored with its surrounding
        /// quotes, as the version 1 readers show by adding them.
        /// </summary>
        private string mTeLezen;
        /// <summary>
        /// Chooses the document class opened in VoerUit; DhBestanden switches to directory listing
        /// instead.
        /// </summary>
        private eItemWaardeType mBestandsType;
        private string mVerzameling;                         //Naam van de variabele waarin geschreven moet worden,
                                                             //bijvoorbeeld "Bestek"

        //defaultConstructor
        public DhReOperatieLees()
        {
            mTeLezen = "";
            mVerzameling = "";
            mBestandsType = eItemWaardeType.DhOnbepaald;
        }

        public DhReOperatieLees(Guid ObjectId): base(ObjectId)
        {
            mTeLezen = "";
            mVerzameling = "";
            mBestandsType = eItemWaardeType.DhOnbepaald;
        }

        //copyConstructor
        public DhReOperatieLees(DhReOperatieLees Object) :
            base(Object) 
        {
            mTeLezen = Object.mTeLezen;
            mVerzameling = Object.mVerzameling;
            mBestandsType = Object.mBestandsType;
        }

         /// <summary>
         /// Used only by ContextCopy: it takes base state and ObjectId from a plain DhReOperatie
         /// copy and leaves its own fields empty for the caller to fill.
         /// </summary>
         private DhReOperatieLees(DhReOperatie Operatie)
        {
            ObjectId = Operatie.ObjectId;
            base.ContextReplace(Operatie);
            mTeLezen = "";
            mVerzameling = "";
            mBestandsType = eItemWaardeType.DhOnbepaald;
        }

        /// <summary>
        /// Parses a read operation from text. The first line of VoorCommentaar is shortened in the
        /// caller's own list. If " in als " is missing, an error is reported and mTeLezen stays
        /// empty, which Controleer later reports. An unknown type name is reported through the
        /// reader, and the type stays DhOnbepaald.
        /// </summary>
        public DhReOperatieLees(DhReTekstOperatieLezer Lezer, string VarNaam, List<String> VoorCommentaar)
        {
            mTeLezen = "";
            mBestandsType = eItemWaardeType.DhOnbepaald;
            VoorCommentaar[0] = VoorCommentaar[0].Substring(5);
            mVerzameling = VarNaam;

            int pos = Lezer.ZoekKeyword(VoorCommentaar, " in als ");

            if (pos < 0)
                {
                    Lezer.MaakFoutmelding("Illegale lees operatie");
                    return;
                }

            List<string> DeelLocatieResult = new List<string>();
            List<string> DeelWaardeResult = new List<string>();

            Lezer.SplitsOpKeyword(VoorCommentaar, pos, " in als ", DeelLocatieResult, DeelWaardeResult);

            // The text before " in als " becomes the file expression, and the text after it is
            // parsed as the type name.
            mTeLezen = Lezer.MaakVolledigeString(DeelLocatieResult);
            string Waarde = Lezer.MaakVolledigeString(DeelWaardeResult);
            try
            {
                mBestandsType = DhWaarde.TypeFromString(Waarde);
            }
            catch (DhException e)
            {
                Lezer.MaakFoutmelding(e.Message);
            };

        }

        public override string Naam
        {
            get { return "Lees"; }
        }

        public override string HelpTekst
        {
            get { return "Leest een bestand in en vult daarmee een verzameling, bijvoorbeeld geometrie of bestek"; }
        }


        public string TeLezen
        {
            get { return mTeLezen; }
            set { mTeLezen = value; }
        }

        public eItemWaardeType BestandsType
        {
            get { return mBestandsType; }
            set { mBestandsType = value; }
        }

        public string Verzameling
        {
            get { return mVerzameling; }
            set { mVerzameling = value; }
        }
   

        /// <summary>
        /// Requires equal base state first, then an equal file expression, type and target
        /// variable.
        /// </summary>
        public override Boolean Equals(IDhBasisObject obj)
        {
	        if ((obj  is DhReOperatieLees))
	        {
                if (!base.Equals(obj))
                    return false;

                DhReOperatieLees b = obj as DhReOperatieLees;
                if (!b.mTeLezen.Equals(mTeLezen))
                    return false;
                if (b.mBestandsType != mBestandsType)
                    return false;
                if (b.mVerzameling != mVerzameling)
                    return false;

                return true;
	        }
	        else
		        return base.Equals(obj);
        }

        public override IDhBasisObject Copy()
        {
            DhReOperatieLees result = new DhReOperatieLees(this);

            return result;
        }

        /// <summary>
        /// Compares this class's fields first and then defers to base.ContextEquals; any other
        /// object type throws.
        /// </summary>
        public override Boolean ContextEquals(IDhBasisObject Obj)
        {
            if ((Obj is DhReOperatieLees))
            {
                DhReOperatieLees b = Obj as DhReOperatieLees;

                if (!b.mTeLezen.Equals(mTeLezen))
                    return false;
                if (b.mVerzameling != mVerzameling)
                    return false;
                if (b.mBestandsType != mBestandsType)
                    return false;
                return base.ContextEquals(Obj);
            }
            throw new DhException("Illegale aanroep van DhReOperatieLees.ContextEquals");
        }

        /// <summary>
        /// The base part, including ObjectId, comes from base.ContextCopy through the private
        /// constructor; the three fields of this class are then copied across.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReOperatieLees result = new DhReOperatieLees(base.ContextCopy() as DhReOperatie);
            result.mTeLezen = mTeLezen;
            result.mVerzameling = mVerzameling;
            result.mBestandsType = mBestandsType;
            return result;
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if ((Obj is DhReOperatieLees))
            {
                DhReOperatieLees b = Obj as DhReOperatieLees;
                mTeLezen = b.mTeLezen;
                mVerzameling = b.mVerzameling;
                mBestandsType = b.mBestandsType;
                base.ContextReplace(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhReOperatieLees.ContextReplace");
        }

        /// <summary>
        /// Version 2 layout is the expression, the variable name, the type as an int, then the base
        /// data; Read's version 2 branch follows the same order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int versie = 2;
            Bestand.Write(versie);
            Bestand.Write(mTeLezen);
            Bestand.Write(mVerzameling);
            Bestand.Write((int)mBestandsType);
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            if ((versie < 1) || (versie > 2))
                { throw new DhException("Illegaal versienummer bij lezen van DhReOperatieLees"); };

            // Version 1 stored a document reference followed by the variable name. The file name
            // is wrapped in quotes so that it evaluates as a string literal. The type is derived
            // from the document's class name, and any unrecognised class gives DhOnbepaald.
            if (versie == 1)
            {
                DhBasisDocumentReferentie djDocument = new DhBasisDocumentReferentie();
                djDocument.Read(Bestand);
                mTeLezen = "\"" + djDocument.Document.BestandsNaam + "\"";
                if (djDocument.Document.ToString() == "DhGeometrie.DhGeDocument")
                {
                    mBestandsType = eItemWaardeType.DhGeometrie;
                }
                else if (djDocument.Document.ToString() == "DhAlfaGeometrie.DhAlfaGeometrieDocument")
                {
                    mBestandsType = eItemWaardeType.DhAlfaGeometrie;
                }
                else if (djDocument.Document.ToString() == "BelroRia.BelroRiaDocument")
                {
                    mBestandsType = eItemWaardeType.DhBestek;
                }
                else if (djDocument.Document.ToString() == "DhCufDef.DhCuDefDocument")
                {
                    mBestandsType = eItemWaardeType.DhCuf;
                }
                else
                {
                    mBestandsType = eItemWaardeType.DhOnbepaald;
                }
                mVerzameling = Bestand.ReadString(); 
            }
            if (versie >= 2)
            {
                mTeLezen = Bestand.ReadString();
                mVerzameling = Bestand.ReadString();
                int type = Bestand.ReadInt32();
                mBestandsType = (eItemWaardeType)type;
            }

            // Base data comes last for both versions, matching Write.
            base.Read(Bestand);
        }

        /// <summary>
        /// The base element is written first so that XmlRead can find it as child 0.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            System.Xml.XmlElement xmlel = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xmlel, 2);
            base.XmlWrite(xmlel);
            DhXml.XmlWriteAttribute(xmlel, "Verzameling", mVerzameling);
            DhXml.XmlWriteAttribute(xmlel, "TeLezen", mTeLezen);
            int type = (int) mBestandsType;
            DhXml.XmlWriteAttribute(xmlel, "BestandsType", type);
        }

        public override void XmlRead(XmlNode Node)
        {
            System.Xml.XmlElement xmlel = DhXml.XmlGetElement(Node);
            int versie = DhXml.XmlReadVersion(xmlel, 2, mKlasseNaam);
            // In version 1 the file name is the text of the "Bestand" element at child index 1,
            // wrapped in quotes. No type is read in this branch, so mBestandsType keeps its
            // current value.
            if (versie == 1)
            {
                base.XmlRead(xmlel.ChildNodes[0]);
                System.Xml.XmlElement xmlelBestand = DhXml.XmlGetElement(xmlel, 1, "Bestand",mKlasseNaam);
                mTeLezen = "\"" + xmlelBestand.ChildNodes[0].Value + "\"";
                mVerzameling = DhXml.XmlReadString(xmlel, "Verzameling",mKlasseNaam);
            }
            if (versie >= 2)
            {
                base.XmlRead(xmlel.ChildNodes[0]);
                mTeLezen = DhXml.XmlReadString(xmlel, "TeLezen", mKlasseNaam);
                mVerzameling = DhXml.XmlReadString(xmlel, "Verzameling", mKlasseNaam);
                int type = DhXml.XmlReadInt(xmlel, "BestandsType", mKlasseNaam);
                mBestandsType = (eItemWaardeType)type;
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReOperatieLees");
            Console.Write("Bestand:");Console.Write(mTeLezen);
            Console.Write("Bestandstype:"); Console.Write(mBestandsType.ToString());
            Console.Write("Verzameling: ");Console.WriteLine(mVerzameling.ToString());
            base.Dump();
        }

        /// <summary>
        /// Emits the ToString form followed by " als &lt;type&gt;", which is the same shape the
        /// parsing constructor splits on.
        /// </summary>
        public override void Write(TextWriter Schrijver, int Nivo)
        {
            WriteBegin(Schrijver);
            Schrijver.WriteTabs(Nivo, false);
            Schrijver.Write(ToString());
            Schrijver.Write(" als " + DhWaarde.TypeToString(mBestandsType));
            WriteEnd(Schrijver);
        }

        /// <summary>
        /// For example, mVerzameling "Bestek" and mTeLezen "\"a.txt\"" give: Bestek := Lees "a.txt"
        /// in.
        /// </summary>
        public override string ToString()
        {
            string BestandsNaam = "";
            if (!string.IsNullOrEmpty(mTeLezen))
            {
                BestandsNaam = mTeLezen;
            }
            return mVerzameling + " := Lees " + BestandsNaam + " in"; 
        }

    
        /// <summary>
        /// Pushes one stack-trace entry at the start and a second one once the file name is known.
        /// Every exit pops as many entries as were pushed: one for failures before the second push,
        /// and two afterwards. On failure RuntimeData.Resultaat holds the message and this
        /// operation.
        /// </summary>
        public override Boolean VoerUit(DhReRuntimeRecept RuntimeData)
        {
            DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, Naam, TeLezen, null);
            // An unknown name yields null here, and that case is reported as a missing variable.
            DhReVariabele Variabele = RuntimeData.Variabelen[mVerzameling];
            if (Variabele == null)
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mVerzameling + " variabele bestaat niet bij Lees operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            if (string.IsNullOrEmpty(mTeLezen))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = "Kan bestand niet vinden in Lees operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            
            // The expression is evaluated against the runtime variables, so the file name can be a
            // literal or be built from variable values. Only a string result is accepted.
            DhReEval GebruiktBestand = new DhReEval();
            GebruiktBestand.Expressie = mTeLezen;
            GebruiktBestand.Variabelen = RuntimeData.Variabelen;
            if (!GebruiktBestand.VoerUit())
            {
                RuntimeData.Resultaat = GebruiktBestand.Resultaat;
                RuntimeData.Resultaat.Melding += " in bestandsnaam bij Lees Operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            if (!(GebruiktBestand.Uitkomst is string))
            {
                RuntimeData.Resultaat = new DhResultaat();
                RuntimeData.Resultaat.Resultaat = false;
                RuntimeData.Resultaat.Melding = mTeLezen + " van verkeerd type bij Lees operatie";
                RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            string BestandsNaam = (string)GebruiktBestand.Uitkomst;

            DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, "bestand", BestandsNaam, null);
            DhBasisDocumentReferentie NieuwDocument = new DhBasisDocumentReferentie();

            DhExterneReferentieLijst ExterneLijst = new DhExterneReferentieLijst();

            // DhBestanden gets no document, and any type not listed here gets a DhBasisDocument.
            if (mBestandsType == eItemWaardeType.DhGeometrie)
                NieuwDocument.Document = new DhGeDocument();
            else if (mBestandsType == eItemWaardeType.DhAlfaGeometrie)
                NieuwDocument.Document = new DhAlfaGeometrieDocument();
            else if (mBestandsType == eItemWaardeType.DhBestek)
                NieuwDocument.Document = new BelroRiaDocument();
            else if (mBestandsType == eItemWaardeType.DhAfbeeldStijl)
                NieuwDocument.Document = new DhAfbeeldstijlDocument();
            else if (mBestandsType != eItemWaardeType.DhBestanden)
                NieuwDocument.Document = new DhBasisDocument();

            // The path is given a trailing separator and made absolute. Each file found becomes an
            // external reference to a DhBasisDocument with that file name. The variable is
            // assigned only when at least one file exists, so an existing empty directory leaves
            // it unchanged and still succeeds.
            if (mBestandsType == eItemWaardeType.DhBestanden)
            {
                if (!BestandsNaam.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    BestandsNaam += System.IO.Path.DirectorySeparatorChar;

                BestandsNaam = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
                if (DhBestandsSysteem.DirectoryBestaat(BestandsNaam))
                {
                    List<string> BestandenLijst = DhBestandsSysteem.GeefBestandenLijst(BestandsNaam);
                    if (BestandenLijst.Count > 0)
                    {
                        foreach (string FullBestandsPath in BestandenLijst)
                        {
                            DhExterneReferentie objRef = new DhExterneReferentie();
                            objRef.Document = new DhBasisDocument();
                            objRef.Document.BestandsNaam = FullBestandsPath;
                            ExterneLijst.Add(objRef);
                        }
                        RuntimeData.Variabelen[mVerzameling].Waarde = ExterneLijst;
                    }
                }
                else
                {
                    RuntimeData.Resultaat = new DhResultaat();
                    RuntimeData.Resultaat.Resultaat = false;
                    RuntimeData.Resultaat.Melding = "Kan het pad '" + BestandsNaam + "' niet vinden.";
                    RuntimeData.Resultaat.Object = this;
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    // Two pops, because both the operation entry and the file entry are on the
                    // stack by now.
                    DhStackTrace.Pop(RuntimeData.Resultaat);
                    return false;
                }
            }
            else
            {

                // The file name is set before Inhoud is read; a null content sets the variable to
                // null.
                NieuwDocument.Document.BestandsNaam = BestandsNaam;

                DhBasisObject Inhoud = NieuwDocument.Document.Inhoud;
                if (Inhoud==null)
                    RuntimeData.Variabelen[mVerzameling].Waarde = null;
                else
                {
                    // The target variable's declared type must fit the content kind, and
                    // DhOnbepaald accepts any of them. Content of another kind leaves the variable
                    // unchanged and the operation still succeeds.
                    eItemWaardeType WaardeType = RuntimeData.Variabelen[mVerzameling].WaardeType;

                    // Geometry is also accepted for an afbeeldstijl variable. With type
                    // DhAfbeeldStijl the variable receives a definition built from the file name
                    // and the container's display definitions; otherwise it receives a copy of the
                    // container.
                    if (Inhoud is DhGeInhoud)           //maak een document geometrie en geef dit door
                    {
                        if (WaardeType != eItemWaardeType.DhGeometrie && WaardeType != eItemWaardeType.DhOnbepaald && WaardeType != eItemWaardeType.DhAfbeeldStijl)
                        {
                            RuntimeData.Resultaat = new DhResultaat();
                            RuntimeData.Resultaat.Resultaat = false;
                            RuntimeData.Resultaat.Melding = "Variabele " + RuntimeData.Variabelen[mVerzameling].Naam + " kan geen geometrie bevatten";
                            RuntimeData.Resultaat.Object = this;
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            return false;
                        }
                        DhGeInhoud GeInhoud = Inhoud as DhGeInhoud;
                        if (mBestandsType == eItemWaardeType.DhAfbeeldStijl)
                        {
                            DhGeAfbeeldstijlDefinitie definitie = new DhGeAfbeeldstijlDefinitie(BestandsNaam, GeInhoud.Container.AfbeeldDefinities);
                            RuntimeData.Variabelen[mVerzameling].Waarde = definitie;
                        }
                        else
                            RuntimeData.Variabelen[mVerzameling].Waarde = GeInhoud.Container.Copy();
                    }
                    else if (Inhoud is DhAlfaGeometrieContainer)
                    {
                        if (WaardeType != eItemWaardeType.DhGeometrie && WaardeType != eItemWaardeType.DhOnbepaald)
                        {
                            RuntimeData.Resultaat = new DhResultaat();
                            RuntimeData.Resultaat.Resultaat = false;
                            RuntimeData.Resultaat.Melding = "Variabele " + RuntimeData.Variabelen[mVerzameling].Naam + " kan geen geometrie bevatten";
                            RuntimeData.Resultaat.Object = this;
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            return false;
                        }
                        DhAlfaGeometrieContainer AlfaGeometrieContainer = Inhoud as DhAlfaGeometrieContainer;
                        // The container is assigned without Copy, unlike the geometry and bestek
                        // branches.
                        RuntimeData.Variabelen[mVerzameling].Waarde = AlfaGeometrieContainer;
                    }

                    else if (Inhoud is DhBestekRegels)
                    {
                        if (WaardeType != eItemWaardeType.DhBestek && WaardeType != eItemWaardeType.DhOnbepaald)
                        {
                            RuntimeData.Resultaat = new DhResultaat();
                            RuntimeData.Resultaat.Resultaat = false;
                            RuntimeData.Resultaat.Melding = "Variabele " + RuntimeData.Variabelen[mVerzameling].Naam + " kan geen bestekregels bevatten";
                            RuntimeData.Resultaat.Object = this;
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            DhStackTrace.Pop(RuntimeData.Resultaat);
                            return false;
                        }
                        // Bestek rules are stored as a copy of the content.
                        RuntimeData.Variabelen[mVerzameling].Waarde = Inhoud.Copy();
                    }
                }
            }

            // Normal exit pops both entries pushed above.
            DhStackTrace.Pop(RuntimeData.Resultaat);
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Collects every problem found instead of stopping at the first: an invalid expression, an
        /// empty expression, a literal path outside the known directories, and an unknown target
        /// variable.
        /// </summary>
        public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
        {
            DhReEval GebruiktBestand = new DhReEval();
            GebruiktBestand.Expressie = mTeLezen;
            GebruiktBestand.Variabelen = Variabelen;
            if (!GebruiktBestand.Controleer())
            {
                DhResultaat Res = GebruiktBestand.Resultaat;
                Res.Melding += " in lees operatie";
                Res.Object = this;
                Resultaten.Add(Res);
            }

            if (string.IsNullOrEmpty(mTeLezen))
            {
                DhResultaat Res = new DhResultaat();
                Res.Resultaat = false;
                Res.Melding = "Kan bestand niet vinden in lees operatie";
                Res.Object = this;
                Resultaten.Add(Res);
            }

            // Applies only to a single quoted literal, meaning the expression starts with a quote
            // and its next quote is the last character. For example "\"x\\y.txt\"" yields x\y.txt.
            // An empty expression fails the StartsWith test and is skipped.
            if (mTeLezen.StartsWith("\"") && mTeLezen.IndexOf("\"", 1) == mTeLezen.Length-1)
                        {
                        string bestandsNaam = mTeLezen.Substring(1, mTeLezen.Length-2);
                        string FullPath = DhBestandsSysteem.GeefVolledigPad(bestandsNaam);
                        // A relative path equal to the full path is taken to mean the file lies
                        // under none of the base directories named in the message.
                        if (FullPath == DhBestandsSysteem.GeefRelatiefPad(FullPath))
                        {
                            DhResultaat Res = new DhResultaat();
                            Res.Resultaat = false;
                            Res.Melding = bestandsNaam + " staat niet onder de SyveNex, Buro of Project directory";
                            Res.Object = this;
                            Resultaten.Add(Res);
                        }
                    }

            if (!Variabelen.Controleer(mVerzameling))
            {
                DhResultaat Res = new DhResultaat();
                Res.Resultaat = false;
                Res.Melding = mVerzameling + " variabele van lezen bestaat niet";
                Res.Object = this;
                Resultaten.Add(Res);
            }

        }

        public string TeLezenBestandsNaam()
        {
            return mTeLezen;
        }

        /// <summary>
        /// Builds a wildcard pattern of the file the operation uses. The expression is lowercased
        /// and split on quotes, and any piece containing "+" or equal to a variable name becomes
        /// "*". For example "\"C:\\Data\\\" + Naam" splits into "c:\\data\\" and " + naam", which
        /// gives the pattern c:\data\*.
        /// </summary>
        public override void GeefGebruikteBestanden(List<string> Bestanden, DhReVariabelen Variabelen, bool FilterDubbele)
        {

            string[] SubBestandsNaam = TeLezenBestandsNaam().ToLower().Split("\"".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < SubBestandsNaam.Length; i++)
            {
                if (SubBestandsNaam[i].Contains("+") || 
                    Variabelen.Cast<DhReVariabele>().Any(v => v.Naam.ToLower() == SubBestandsNaam[i].ToLower()))
                    SubBestandsNaam[i] = "*";
            }

            String BestandsNaam = "";
            for (int i = 0; i < SubBestandsNaam.Length; i++)
                BestandsNaam += SubBestandsNaam[i];

            // Directory entries end in a separator, as in VoerUit.
            if (mBestandsType == eItemWaardeType.DhBestanden)
            {
                if (!BestandsNaam.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    BestandsNaam += System.IO.Path.DirectorySeparatorChar;
            }
            // With FilterDubbele set, an exact string already in the list is not added again.
            if (!FilterDubbele || Bestanden.IndexOf(BestandsNaam)<0)
                Bestanden.Add(BestandsNaam);
        }
        /// <summary>
        /// A search reports this operation when the variable is the target or appears in the file
        /// expression. A replace renames it in both places and reports the operation once if
        /// anything changed. The base class is called afterwards in every case.
        /// </summary>
        public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
        {
            
            if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
            {
                string ZoekObject = (string)ZoekenVervangenInfo.ZoekObject;
                DhReEval Eval = new DhReEval();
                // A Compare result of 0 is treated as a match.
                bool found = (DhBasisVariabelen.Compare(ZoekObject, mVerzameling)==0);
                if (!found)
                {
                    Eval.Expressie = mTeLezen;
                    found = Eval.ZoekVariabele(ZoekObject);
                }


                if (found)
                {
                    DhResultaat Resultaat = new DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }
            }
            else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
            {
                string ZoekObject = (string)ZoekenVervangenInfo.ZoekObject;
                string VervangObject = (string)ZoekenVervangenInfo.VervangObject;

                Boolean changed = false;
                if (DhBasisVariabelen.Compare(ZoekObject, mVerzameling) == 0)
                {
                    mVerzameling = VervangObject;
                    changed = true;
                }

                DhReEval Eval = new DhReEval();
                Eval.Expressie = mTeLezen;
                if (Eval.VervangVariabele(ZoekObject, VervangObject))
                {
                    mTeLezen = Eval.Expressie;
                    changed = true;
                }

                if (changed)
                {
                    DhResultaat Resultaat = new DhResultaat();
                    Resultaat.Object = this;
                    Resultaat.Melding = ToString();
                    Resultaten.Add(Resultaat);
                }
            }
            base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
            return;   
        }

     }

    
}
