/*
 * Models a recipe operation that finds an element's position in a collection variable and stores
 * that position in another variable. Its state is three strings: the collection variable name, the
 * search expression text and the result variable name. These are filled from parsed text, from a
 * copy, or from binary or XML streams. At run time VoerUit looks up the collection, evaluates the
 * expression with DhReEval against the runtime variables, asks DhReVerzameling for the index and
 * writes it into the result variable; Controleer makes the same lookups without running and
 * collects the problems. Serialization writes the three fields and then hands over to
 * DhReOperatie, and ZoekenVervangen renames variables in all three fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml;
using LorsaLin;


namespace FenteNia
{

/// <summary>
/// With ClassInterfaceType.None no class interface is generated for COM, so COM clients reach this
/// class only through the interfaces it implements.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
public class DhReOperatieZoeken : DhReOperatie
{
    /// <summary>
    /// Used as the XML element name in XmlWrite and passed to the DhXml read helpers in XmlRead.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieZoeken";

    /// <summary>
    /// Name of the variable whose value must be a collection; it is the text after " in " when
    /// parsed.
    /// </summary>
    private string mVerzameling;
    /// <summary>
    /// Expression text evaluated by DhReEval to produce the element to look for.
    /// </summary>
    private string mZoekExpressie;
    /// <summary>
    /// Name of the variable that receives the found position; it must already exist at run time.
    /// </summary>
    private string mVarResultaat;
    #region Constructor

    public DhReOperatieZoeken()
    {
        this.mVerzameling = "";
        this.mZoekExpressie = "";
        this.mVarResultaat = "";
    }//public DhReOperatieZoeken() : base()


    public DhReOperatieZoeken(Guid ObjectId) : base(ObjectId)
    {
        this.mVerzameling = "";
        this.mZoekExpressie = "";
        this.mVarResultaat = "";
    }//public DhReOperatieZoeken(Guid ObjectId) : base(ObjectId)


    public DhReOperatieZoeken(DhReOperatieZoeken Object) : base(Object)
    {
        // string.Copy gives the copy its own string instances rather than shared references.
        this.mVerzameling = string.Copy(Object.mVerzameling);
        this.mZoekExpressie = string.Copy(Object.mZoekExpressie);
        this.mVarResultaat = string.Copy(Object.mVarResultaat);
    }//public DhReOperatieZoeken(DhReOperatieZoeken Object) : base(Object)


    /// <summary>
    /// Used by ContextCopy to wrap the base copy: the object id and base context are taken from the
    /// given operation, while this class's fields start empty and are filled in by the caller.
    /// </summary>
    private DhReOperatieZoeken(DhReOperatie Operatie)
    {
        ObjectId = Operatie.ObjectId;
        base.ContextReplace(Operatie);
        
        this.mVerzameling = "";
        this.mZoekExpressie = "";
        this.mVarResultaat = "";
    }//private DhReOperatieZoeken(DhReOperatie Operatie)


    /// <summary>
    /// Builds the operation from parsed text: VarNaam becomes the result variable, and the comment
    /// lines are split at " in " into the search expression and the collection name.
    /// </summary>
    public DhReOperatieZoeken(  DhReTekstOperatieLezer Lezer
                              , string VarNaam
                              , List<string> VoorCommentaar
                             )
    {
        // The fields are set before parsing, so that on the early return for a missing " in " the
        // operation keeps empty collection and expression strings.
        this.mVerzameling = "";
        this.mZoekExpressie = "";
        
        // Drops the first five characters of the first line before parsing, so that entry must
        // exist and be at least five characters long.
        VoorCommentaar[0] = VoorCommentaar[0].Substring(5);

        // The result variable is assigned before the keyword check, so it is kept even when
        // parsing fails.
        this.mVarResultaat = VarNaam;

        // A negative index means " in " was not found; the error is reported through the reader
        // and no exception is thrown.
        int KeywordIndexIn = Lezer.ZoekKeyword(VoorCommentaar, " in ");

        if(KeywordIndexIn < 0)
        {
            Lezer.MaakFoutmelding("Zoek operatie zonder verzameling");
            return;
        }//if(KeywordIndexIn < 0)

        List<string> InList = new List<string>();
        List<string> ZoekList = new List<string>();
        
        // The part passed as ZoekList becomes the search expression and the part passed as InList
        // becomes the collection name; each is rejoined into one string.
        Lezer.SplitsOpKeyword(VoorCommentaar, KeywordIndexIn, " in ", ZoekList, InList);

        this.mZoekExpressie = Lezer.MaakVolledigeString(ZoekList);
        this.mVerzameling = Lezer.MaakVolledigeString(InList);
    }//public DhReOperatieZoeken(DhReTekstOperatieLezer Lezer, string VarNaam, List<string>  VoorCommentaar)

    #endregion Constructor


    #region Properties

    public override string Naam
    {
        get
        {
            return "Zoek element in verzameling";
        }//get

        set
        {
            // The name is fixed per operation type, so any attempt to set it throws.
            throw new DhException("Operatie naam kun je niet veranderen");
        }//set

    }//public override string Naam


    public override string HelpTekst
    {
        get
        {
            return "Zoekt de plaats van een element in een verzameling. De plaat is 0 als het element niet in de verzameling zit";
        }//get

    }//public override string HelpTekst


    public string Verzameling
    {
        get
        {
            return this.mVerzameling;
        }//get

        set
        {
            this.mVerzameling = value;
        }//set

    }//public string Verzameling


    public string ZoekExpressie
    {
        get
        {
            return this.mZoekExpressie;
        }//get

        set
        {
            this.mZoekExpressie = value;
        }//set

    }//public string ZoekExpressie


    public string VarResultaat
    {
        get
        {
            return this.mVarResultaat;
        }//get

        set
        {
            this.mVarResultaat = value;
        }//set

    }//public string VarResultaat

    #endregion Properties



    #region IDhBasisObject Members

    /// <summary>
    /// For the same type, both the context comparison of the three fields and the base equality
    /// must hold; any other type is left entirely to the base comparison.
    /// </summary>
    public override bool Equals(IDhBasisObject obj)
    {
        if(obj is DhReOperatieZoeken)
        {
            DhReOperatieZoeken BasisObject = obj as DhReOperatieZoeken;

            if(!ContextEquals(BasisObject))
            {
                return false;
            }//if(!ContextEquals(BasisObject))
        
            if(!base.Equals(obj))
            {
                return false;
            }//if(!base.Equals(obj))

            return true;
        }//if(obj is DhReOperatieZoeken)

        return base.Equals(obj);
    }//public override bool Equals(IDhBasisObject obj)


    public override IDhBasisObject Copy()
    {
        return new DhReOperatieZoeken(this);
    }//public override IDhBasisObject Copy()

    #endregion IDhBasisObject Members



    #region IDhContextObject Members

    /// <summary>
    /// Compares the three strings by value and then the base context. It throws for any other type,
    /// so callers must only compare operations of this type.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
        if(Obj is DhReOperatieZoeken)
        {
            DhReOperatieZoeken BasisObject = Obj as DhReOperatieZoeken;

            if(this.mZoekExpressie != BasisObject.mZoekExpressie)
            {
                return false;
            }//if(this.mZoekExpressie != BasisObject.mZoekExpressie)
        
            if(this.mVarResultaat != BasisObject.mVarResultaat)
            {
                return false;
            }//if(this.mVarResultaat != BasisObject.mVarResultaat)
        
            if(this.mVerzameling != BasisObject.mVerzameling)
            {
                return false;
            }//if(this.mVerzameling != BasisObject.mVerzameling)
        
            return base.ContextEquals(Obj);
        }//if(Obj is DhReOperatieZoeken)

        throw new DhException("Illegale aanroep van DhReOperatieZoeken.ContextEquals");
    }//public override bool ContextEquals(IDhBasisObject Obj)


    /// <summary>
    /// The base copies its own context first; the private constructor wraps that copy, and the
    /// three fields are then copied over.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
        DhReOperatieZoeken ContextCopyObject = new DhReOperatieZoeken(base.ContextCopy() as DhReOperatie);
        
        ContextCopyObject.mZoekExpressie = this.mZoekExpressie;
        ContextCopyObject.mVarResultaat = this.mVarResultaat;
        ContextCopyObject.mVerzameling = this.mVerzameling;

        return ContextCopyObject;
    }//public override IDhBasisObject ContextCopy()


    /// <summary>
    /// The fields are replaced before base.ContextReplace; an argument of another type throws and
    /// changes nothing.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj)
    {
        if(Obj is DhReOperatieZoeken)
        {
            DhReOperatieZoeken BasisObject = Obj as DhReOperatieZoeken;
            
            this.mZoekExpressie = BasisObject.mZoekExpressie;
            this.mVarResultaat = BasisObject.mVarResultaat;
            this.mVerzameling = BasisObject.mVerzameling;
            
            base.ContextReplace(Obj);

            return;
        }//if(Obj is DhReOperatieZoeken)

        throw new DhException("Illegale aanroep van DhReOperatieZoeken.ContextReplace");
    }//public override void ContextReplace(IDhBasisObject Obj)

    #endregion IDhContextObject Members



    #region IDhSchrijfLees Members

    /// <summary>
    /// Layout: an int version of 1, the collection, expression and result strings, then the base
    /// data. Read must consume them in the same order.
    /// </summary>
    public override void Write(System.IO.BinaryWriter Bestand)
    {
        int Version = 1;

        Bestand.Write(Version);

        Bestand.Write(mVerzameling);
        Bestand.Write(mZoekExpressie);
        Bestand.Write(mVarResultaat);
        
        base.Write(Bestand);
    }//public override void Write(System.IO.BinaryWriter Bestand)


    public override void Read(System.IO.BinaryReader Bestand)
    {
        int Version = Bestand.ReadInt32();

        // Only version 1 is accepted; any other value throws before a field is read.
        if(Version < 1 || Version > 1)
        {
            throw new DhException("Illegaal versienummer bij lezen van DhReOperatieZoeken");
        }//if(Version < 1 || Version > 1)

        if(Version >= 1)
        {
            this.mVerzameling = Bestand.ReadString();
            this.mZoekExpressie = Bestand.ReadString();
            this.mVarResultaat = Bestand.ReadString();
        }//if(Version >= 1)

        base.Read(Bestand);
    }//public override void Read(System.IO.BinaryReader Bestand)

    #endregion IDhSchrijfLees Members



    #region IDhXmlWrite Members

    /// <summary>
    /// Creates this class's element with version 1 and lets the base write into it, then stores the
    /// three fields as attributes.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
        XmlElement XmlElementPtr = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
        DhXml.XmlWriteVersion(XmlElementPtr, 1);

        // XmlRead takes the base data from ChildNodes[0], so nothing may add a child to this
        // element before this call.
        base.XmlWrite(XmlElementPtr);

        DhXml.XmlWriteAttribute(XmlElementPtr, "Verzameling", mVerzameling);
        DhXml.XmlWriteAttribute(XmlElementPtr, "ZoekExpressie", mZoekExpressie);
        DhXml.XmlWriteAttribute(XmlElementPtr, "VarResultaat", mVarResultaat);
    }//public override void XmlWrite(XmlNode ParentNode)

    #endregion IDhXmlWrite Members



    #region IDhXmlRead Members

    public override void XmlRead(XmlNode Node)
    {
        XmlElement XmlElementPtr = DhXml.XmlGetElement(Node);
        int Version = DhXml.XmlReadVersion(XmlElementPtr, 1, mKlasseNaam);

        if (Version  >= 1)
        {
            // Attributes are not child nodes, so the first child is the node the base wrote.
            base.XmlRead(XmlElementPtr.ChildNodes[0]);

            this.mVerzameling = DhXml.XmlReadString(XmlElementPtr, "Verzameling", mKlasseNaam);
            this.mZoekExpressie = DhXml.XmlReadString(XmlElementPtr, "ZoekExpressie", mKlasseNaam);
            this.mVarResultaat = DhXml.XmlReadString(XmlElementPtr, "VarResultaat", mKlasseNaam);
        }//if(Version >= 1)
    }//public override void XmlRead(XmlNode Node)

    #endregion IDhXmlRead Members



    #region IDhBasisObject Members

    /// <summary>
    /// Prints this operation's fields to the console, then lets the base print its part.
    /// </summary>
    public override void Dump()
    {

        System.Console.Write("Object: ");
        System.Console.WriteLine("DhReOperatieZoeken");

        System.Console.Write("Verzameling: ");
        System.Console.WriteLine(mVerzameling);
        
        System.Console.Write("Zoek expressie: ");
        System.Console.WriteLine(mZoekExpressie);
        
        System.Console.Write("Naam van resultaat variabele: ");
        System.Console.WriteLine(mVarResultaat);

        base.Dump();
    }//public override void Dump()


    public override string ToString()
    {
        // For example, with result "Pos", expression "X" and collection "Lijst" this gives "Pos :=
        // Zoek X in Lijst"; ZoekenVervangen uses the same text as its report message.
        return mVarResultaat + " := Zoek " + mZoekExpressie + " in " + mVerzameling;
    }//public override string ToString()

    #endregion


    #region IDhBasisUitVoerbaar Members

    /// <summary>
    /// Every return path pops the stack frame pushed here. On failure, RuntimeData.Resultaat holds
    /// the message with this operation attached and false is returned; on success the position is
    /// stored and true is returned.
    /// </summary>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData)
    {
        DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam,  ZoekExpressie);

        // A missing value and a value that is not a collection are reported separately, so the
        // message shows which check failed.
        object ObjectLeeg = RuntimeData.Variabelen.GeefWaarde(mVerzameling);

        if(ObjectLeeg == null)
        {
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mVerzameling + " variabele zonder waarde bij zoek element in verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
        }//if(ObjectLeeg == null)

        if(DhReVerzameling.IsVerzameling(ObjectLeeg) == false)
        {
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij zoek element in verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
        }//if(DhReVerzameling.IsVerzameling(ObjectLeeg) == false)

        // The collection wrapper is built before the expression is evaluated, but it is used only
        // once the expression succeeds.
        DhReVerzameling Verzameling = new DhReVerzameling(ObjectLeeg);

        DhReEval ExpressieEval = new DhReEval();
        ExpressieEval.Expressie = this.mZoekExpressie;
        ExpressieEval.Variabelen = RuntimeData.Variabelen;
		
        // On an evaluation failure the evaluator's own result is reused and extended with context,
        // keeping its original message.
        if(ExpressieEval.VoerUit() == false)
        {
            RuntimeData.Resultaat = ExpressieEval.Resultaat;
            RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij zoek element in verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
        }//if(ExpressieEval.VoerUit() == false)


        // The evaluated value must be an element type that this collection can search.
        if(Verzameling.IsGeldigZoekElement(ExpressieEval.Uitkomst) == false)
        {
            RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mZoekExpressie + " is van verkeerd type bij zoek element in verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
        }//if(Verzameling.IsGeldigZoekElement(ExpressieEval.Uitkomst) == false)


        // The position is whatever IndexOf returns; this method does not adjust it.
        int Plaats = Verzameling.IndexOf(ExpressieEval.Uitkomst);


        // The result variable is checked only after the search has run, and the operation fails if
        // it does not exist.
        if(RuntimeData.Variabelen[mVarResultaat] == null)
        {
            RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mVarResultaat + " variabele bestaat niet bij zoek element in verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
        }//if(RuntimeData.Variabelen[mVarResultaat] == null)
           
        RuntimeData.Variabelen[mVarResultaat].Waarde = Plaats;

		DhStackTrace.Pop(RuntimeData.Resultaat);
        return true;
    }//public override bool VoerUit(DhReRuntimeRecept RuntimeData)


    /// <summary>
    /// Checks without running and without stopping early: a missing collection variable, a missing
    /// result variable and an invalid expression each add their own result, so a single call can
    /// report all three.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
        if(Variabelen.Controleer(mVerzameling) == false)
        {
            DhResultaat Resultaat = new DhResultaat();
            Resultaat.Resultaat = false;
            Resultaat.Melding = mVerzameling + " variabele van zoek element in verzameling bestaat niet";
            Resultaat.Object = this;
            Resultaten.Add(Resultaat);
        }//if(Variabelen.Controleer(mVerzameling) == false)
        
        if(Variabelen.Controleer(mVarResultaat) == false)
        {
            DhResultaat Resultaat = new DhResultaat();
            Resultaat.Resultaat = false;
            Resultaat.Melding = mVarResultaat + " variabele van zoek element in verzameling bestaat niet";
            Resultaat.Object = this;
            Resultaten.Add(Resultaat);
        }//if(Variabelen.Controleer(mVarResultaat) == false)

        DhReEval ExpressieEval = new DhReEval();
        ExpressieEval.Expressie = this.mZoekExpressie;
        ExpressieEval.Variabelen = Variabelen;

        // The evaluator's result is reused, with context appended and this operation attached.
        if(ExpressieEval.Controleer() == false)
        {
            DhResultaat Resultaat = ExpressieEval.Resultaat;
            Resultaat.Melding = Resultaat.Melding + " in zoek element in verzameling operatie";
            Resultaat.Object = this;
            Resultaten.Add(Resultaat);
        }//if(ExpressieEval.Controleer() == false)
    }//public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)


    /// <summary>
    /// For a variable search, one hit is reported per operation; for a rename, all matching fields
    /// change and one result is added. The base is called for every action, including actions this
    /// method does not handle.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
        if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
        {
            string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
            
            DhReEval ExpressieEval = new DhReEval();
            
            // Checks are made in order (result variable, then collection variable, then
            // expression) and stop at the first match.
            bool Gevonden = DhBasisVariabelen.Compare(ZoekVariabele, mVarResultaat) == 0;
            
            if(Gevonden == false)
            {
                Gevonden = DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0;
            }//if(Gevonden == false)

            if(Gevonden == false)
            {
                ExpressieEval.Expressie = mZoekExpressie;

                Gevonden = ExpressieEval.ZoekVariabele(ZoekVariabele);
            }//if(Gevonden == false)

            if(Gevonden == true)
            {
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Object = this;
                Resultaat.Melding = ToString();
                Resultaten.Add(Resultaat);
            }//if(Gevonden == true)
        }//if(ZoekenVervangenInfo.Aktie ==  eZoekenVervangenAktie.ZoekenVariabele)

        
        else if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
        {
            string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
            string VervangVariabele = (string)ZoekenVervangenInfo.VervangObject;
            
            
            // Each field is checked on its own, so a name used in several places is replaced
            // everywhere, while still producing a single report.
            bool Gewijzigd = false;

            if(DhBasisVariabelen.Compare(ZoekVariabele, mVarResultaat) == 0)
            {
                mVarResultaat = VervangVariabele;
                Gewijzigd = true;
            }//if(DhBasisVariabelen.Compare(ZoekVariabele, mVarResultaat) == 0)
            
            if(DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
            {
                mVerzameling = VervangVariabele;
                Gewijzigd = true;
            }//if(DhBasisVariabelen.Compare(ZoekVariabele, mVerzameling) == 0)
            
            DhReEval ExpressieEval = new DhReEval();
            ExpressieEval.Expressie = this.mZoekExpressie;

            // The expression text is updated only when the evaluator reports a replacement.
            bool Vervangen = ExpressieEval.VervangVariabele(ZoekVariabele, VervangVariabele);
                
            if(Vervangen == true)
            {
                mZoekExpressie = ExpressieEval.Expressie;
                Gewijzigd = true;
            }//if(Vervangen == true)

            if(Gewijzigd == true)
            {
                DhResultaat Resultaat = new DhResultaat();
                Resultaat.Object = this;
                // ToString is called after the changes, so the report shows the new names.
                Resultaat.Melding = ToString();
                Resultaten.Add(Resultaat);
            }//if(Gewijzigd == true)
        }//if(ZoekenVervangenInfo.Aktie ==  eZoekenVervangenAktie.VervangenVariabele)

        base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }//public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)

    #endregion IDhBasisUitVoerbaar Members

}//public class DhReOperatieZoeken : DhReOperatie

}//namespace FenteNia
