/*
 * Selects database objects that can be reached from a source variable and stores them in a target
 * variable. The objects are reached either forward over relation items or backward over
 * back-references, optionally only through the item whose name a navigation expression yields, and
 * are then filtered by a boolean condition expression. The text-reading constructor and ToString
 * use the same "D := Selecteer van B [terug] via R met X" form. The binary and XML methods keep a
 * version number so that older data, which has no reverse flag, still reads. VoerUit reports each
 * failure by filling RuntimeData.Resultaat and popping the DhStackTrace entry it pushed before
 * returning false; it uses VulVariabeleIn to bind ^-prefixed condition variables to item values of
 * each candidate object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LorsaLin;
using DhObject;

namespace FenteNia
{
  #region Class DhReOperatieObjectQuery
  /// <summary>
  /// ClassInterfaceType.None stops COM interop from generating a class interface for this type.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(
   System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReOperatieObjectQuery : DhReOperatie
  {
    /// <summary>
    /// Used as the XML element name in XmlWrite and as the context name when XmlRead reports
    /// problems.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieObjectQuery";

    #region Private data members
    /// <summary>
    /// Name of the runtime variable holding the starting object or object list.
    /// </summary>
    private string mBronVariabele;
    /// <summary>
    /// Name of the runtime variable that receives the result list; at run time it must still be of
    /// undetermined type.
    /// </summary>
    private string mDoelVariabele;
    /// <summary>
    /// Expression text, not a plain name: VoerUit evaluates it to a string item name. Empty means
    /// follow every relation.
    /// </summary>
    private string mNavigatieRelatie;
    /// <summary>
    /// When true, VoerUit walks back-references to the objects that refer to the source objects,
    /// instead of walking relations forward.
    /// </summary>
    private bool mNavigatieOmgekeerd;
    /// <summary>
    /// Boolean expression applied to each found object; empty means no filtering.
    /// </summary>
    private string mVoorwaardeExpressie;
    #endregion
    #region Constructors
    /// <summary>
    /// All text fields start as empty strings, which is what ToString and VoerUit test for "not
    /// set".
    /// </summary>
    public DhReOperatieObjectQuery()
    {
      mBronVariabele = "";
      mDoelVariabele = "";
      mNavigatieRelatie = "";
      mNavigatieOmgekeerd = false;
      mVoorwaardeExpressie = "";
    }
    public DhReOperatieObjectQuery(Guid ObjectId) : base(ObjectId)
    {
      mBronVariabele = "";
      mDoelVariabele = "";
      mNavigatieRelatie = "";
      mNavigatieOmgekeerd = false;
      mVoorwaardeExpressie = "";
    }
    /// <summary>
    /// Copies the base state through the base copy constructor, then the five query fields.
    /// </summary>
    public DhReOperatieObjectQuery(DhReOperatieObjectQuery Object) :
    base((DhReOperatie) Object)
    {
      mBronVariabele = Object.mBronVariabele;
      mDoelVariabele = Object.mDoelVariabele;
      mNavigatieRelatie = Object.mNavigatieRelatie;
      mNavigatieOmgekeerd = Object.mNavigatieOmgekeerd;
      mVoorwaardeExpressie = Object.mVoorwaardeExpressie;
    }
    /// <summary>
    /// Only used by ContextCopy: it takes the ObjectId and context of a base-level copy, and the
    /// object initializer there overwrites the empty fields.
    /// </summary>
    private DhReOperatieObjectQuery(DhReOperatie Operatie)
    {
      this.ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mBronVariabele = "";
      mDoelVariabele = "";
      mNavigatieRelatie = "";
      mNavigatieOmgekeerd = false;
      mVoorwaardeExpressie = "";
    }
    /// <summary>
    /// Parses the text after "selecteer van " from the right. It splits first at " met "
    /// (condition), then the rest at " via " (relation), then strips a trailing " terug". Example:
    /// "selecteer van Muren terug via Wanden met X" gives condition "X", relation "Wanden", source
    /// "Muren" and reverse true.
    /// </summary>
    public DhReOperatieObjectQuery(DhReTekstOperatieLezer Lezer,
    string VarNaam, List<string> VoorCommentaar)
    {
      mBronVariabele = "";
      mNavigatieRelatie = "";
      mNavigatieOmgekeerd = false;
      mVoorwaardeExpressie = "";
      // Changes the caller's first line in place. It needs at least one line of at least 14
      // characters, or Substring throws.
      VoorCommentaar[0] = VoorCommentaar[0].Substring(14); //haal 'selecteer van '
      mDoelVariabele = VarNaam;
      List<string> E1 = new List<string>();
      List<string> E2;
      // A negative result means the keyword is absent; E1 then aliases the caller's list rather
      // than copying it.
      int Split = Lezer.ZoekKeyword(VoorCommentaar, " met ");
      if (Split < 0)
      {
        E1 = VoorCommentaar;
      }
      else
      {
        List<string> E = new List<string>();
        // Puts the lines before the keyword into E1 and the lines after it into E.
        Lezer.SplitsOpKeyword(VoorCommentaar, Split, " met ", E1, E);
        mVoorwaardeExpressie = Lezer.MaakVolledigeString(E);
      }
      E2 = new List<string>();
      Split = Lezer.ZoekKeyword(E1, " via ");
      if (Split < 0)
      {
        E2 = E1;
      }
      else
      {
        List<string> E = new List<string>();
        Lezer.SplitsOpKeyword(E1, Split, " via ", E2, E);
        mNavigatieRelatie = Lezer.MaakVolledigeString(E);
      }
      string S = Lezer.MaakVolledigeString(E2);
      // " terug" is 6 characters, hence the Length - 6 cut.
      if (S.EndsWith(" terug"))
      {
        mNavigatieOmgekeerd = true;
        S = S.Substring(0, S.Length - 6); //haal ' terug'
      }
      mBronVariabele = S;
    }
    #endregion
    #region Public properties
    /// <summary>
    /// The operation name is fixed; assigning it throws.
    /// </summary>
    public override string Naam
    {
      get
      {
        return "Object query";
      }
      set
      {
        throw new DhException(
        "Operatie naam kun je niet veranderen");
      }
    }
    public override string HelpTekst
    {
      get
      {
        return "Voert een query uit op bouwkundige objecten, waarbij " +
        "genavigeerd kan worden over een relatie en waarbij voorwaardes " +
        "gesteld kunnen worden";
      }
    }
    public string BronVariabele
    {
      get
      {
        return mBronVariabele;
      }
      set
      {
        mBronVariabele = value;
      }
    }
    public string DoelVariabele
    {
      get
      {
        return mDoelVariabele;
      }
      set
      {
        mDoelVariabele = value;
      }
    }
    public string NavigatieRelatie
    {
      get
      {
        return mNavigatieRelatie;
      }
      set
      {
        mNavigatieRelatie = value;
      }
    }
    public bool NavigatieOmgekeerd
    {
      get
      {
        return mNavigatieOmgekeerd;
      }
      set
      {
        mNavigatieOmgekeerd = value;
      }
    }
    public string VoorwaardeExpressie
    {
      get
      {
        return mVoorwaardeExpressie;
      }
      set
      {
        mVoorwaardeExpressie = value;
      }
    }
    #endregion
    #region DhObject functies
    /// <summary>
    /// Against another object query it requires base equality plus all five fields to match; any
    /// other type is left entirely to the base comparison.
    /// </summary>
    public override bool Equals(IDhBasisObject obj)
    {
      if (obj is DhReOperatieObjectQuery)
      {
        if (!base.Equals(obj))
          return false;
        DhReOperatieObjectQuery O = obj as DhReOperatieObjectQuery;
        if (O.mBronVariabele != mBronVariabele) return false;
        if (O.mDoelVariabele != mDoelVariabele) return false;
        if (O.mNavigatieRelatie != mNavigatieRelatie) return false;
        if (O.mNavigatieOmgekeerd != mNavigatieOmgekeerd) return false;
        if (O.mVoorwaardeExpressie != mVoorwaardeExpressie) return false;
        return true;
      }
      return base.Equals(obj);
    }
    public override IDhBasisObject Copy()
    {
      return new DhReOperatieObjectQuery(this);
    }
    /// <summary>
    /// Compares the five query fields before the base context. Any other type is an illegal call
    /// and throws.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieObjectQuery)
      {
        DhReOperatieObjectQuery Oper = Obj as DhReOperatieObjectQuery;
        if (Oper.mBronVariabele != mBronVariabele) return false;
        if (Oper.mDoelVariabele != mDoelVariabele) return false;
        if (Oper.mNavigatieRelatie != mNavigatieRelatie) return false;
        if (Oper.mNavigatieOmgekeerd != mNavigatieOmgekeerd) return false;
        if (Oper.mVoorwaardeExpressie != mVoorwaardeExpressie) return false;
        return base.ContextEquals(Obj);
      }
      else
        throw new DhException(
        "Illegale aanroep van DhReOperatieObjectQuery.ContextEquals");
    }
    /// <summary>
    /// The base ContextCopy result is cast to DhReOperatie and passed to the private constructor,
    /// which takes its id and context; the initializer then sets the query fields.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      return new DhReOperatieObjectQuery(base.ContextCopy() as DhReOperatie)
      {
        mBronVariabele = mBronVariabele,
        mDoelVariabele = mDoelVariabele,
        mNavigatieRelatie = mNavigatieRelatie,
        mNavigatieOmgekeerd = mNavigatieOmgekeerd,
        mVoorwaardeExpressie = mVoorwaardeExpressie
      };
    }
    /// <summary>
    /// Copies the query fields before letting the base replace its own context; a different type
    /// throws.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieObjectQuery)
      {
        DhReOperatieObjectQuery Oper = Obj as DhReOperatieObjectQuery;
        mBronVariabele = Oper.mBronVariabele;
        mDoelVariabele = Oper.mDoelVariabele;
        mNavigatieRelatie = Oper.mNavigatieRelatie;
        mNavigatieOmgekeerd = Oper.mNavigatieOmgekeerd;
        mVoorwaardeExpressie = Oper.mVoorwaardeExpressie;
        base.ContextReplace(Obj);
      }
      else
        throw new DhException(
        "Illegale aanroep van DhReOperatieObjectQuery.ContextReplace");
    }
    /// <summary>
    /// Layout: version int, source, target, relation, reverse bool, condition, then the base data.
    /// Read must consume exactly this order.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      int Versie = 2; //zie ook Read
      Bestand.Write(Versie);
      Bestand.Write(mBronVariabele);
      Bestand.Write(mDoelVariabele);
      Bestand.Write(mNavigatieRelatie);
      Bestand.Write(mNavigatieOmgekeerd);
      Bestand.Write(mVoorwaardeExpressie);
      base.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      // Only versions 1 and 2 are accepted, so after this guard the Versie >= 1 branches always
      // run.
      int Versie = Bestand.ReadInt32();
      if (Versie < 1 || Versie > 2)
        throw new DhException("Illegaal versienummer bij lezen van " +
        "DhReOperatieObjectQuery");
      // Version 1 data has no bool between the relation and the condition, so the reads below skip
      // it and default the flag to false.
      if (Versie >= 1)
      {
        mBronVariabele = Bestand.ReadString();
        mDoelVariabele = Bestand.ReadString();
        mNavigatieRelatie = Bestand.ReadString();
      }
      //zie ook beginkode van Write
      if (Versie >= 2)
        mNavigatieOmgekeerd = Bestand.ReadBoolean();
      else
        mNavigatieOmgekeerd = false;
      if (Versie >= 1)
      {
        mVoorwaardeExpressie = Bestand.ReadString();
      }
      base.Read(Bestand);
    }
    /// <summary>
    /// The base state is written into the new element first; XmlRead expects it as the element's
    /// first child node.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement TagElem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      // Version 2 added the NavigatieOmgekeerd attribute.
      DhXml.XmlWriteVersion(TagElem, 2);
      base.XmlWrite(TagElem);
      DhXml.XmlWriteAttribute(TagElem, "Bron", mBronVariabele);
      DhXml.XmlWriteAttribute(TagElem, "Doel", mDoelVariabele);
      DhXml.XmlWriteAttribute(TagElem, "NavigatieRelatie", mNavigatieRelatie);
      DhXml.XmlWriteAttribute(TagElem, "NavigatieOmgekeerd",
        mNavigatieOmgekeerd);
      DhXml.XmlWriteAttribute(TagElem, "Voorwaarde", mVoorwaardeExpressie);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement TagElem = DhXml.XmlGetElement(Node);
      // The maximum accepted version passed here is 2.
      int Versie = DhXml.XmlReadVersion(TagElem, 2, mKlasseNaam);
      if (Versie >= 1)
      {
        // Reads the base part from the first child, matching the order in XmlWrite.
        base.XmlRead(TagElem.ChildNodes[0]);
        mBronVariabele = DhXml.XmlReadString(TagElem, "Bron", mKlasseNaam);
        mDoelVariabele = DhXml.XmlReadString(TagElem, "Doel", mKlasseNaam);
        mNavigatieRelatie = DhXml.XmlReadString(TagElem, "NavigatieRelatie",
          mKlasseNaam);
        mVoorwaardeExpressie = DhXml.XmlReadString(TagElem, "Voorwaarde",
          mKlasseNaam);
      }
      //zie ook beginkode van XmlWrite
      if (Versie >= 2)
        mNavigatieOmgekeerd = DhXml.XmlReadBool(TagElem,
          "NavigatieOmgekeerd", mKlasseNaam);
      else
        mNavigatieOmgekeerd = false;
    }
    /// <summary>
    /// Writes each label and field value to the console, then the base dump.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieObjectQuery");
      Console.Write("Bron variabele"); Console.WriteLine(mBronVariabele);
      Console.Write("Doel variabele"); Console.WriteLine(mDoelVariabele);
      Console.Write("Navigatie relatie"); Console.WriteLine(
        mNavigatieRelatie);
      Console.Write("Navigatie omgekeerd"); Console.WriteLine(
        mNavigatieOmgekeerd);
      Console.Write("Voorwaarde"); Console.WriteLine(mVoorwaardeExpressie);
      base.Dump();
    }
    #endregion
    #region DhReOperatie functies
    /// <summary>
    /// Produces the form the text constructor parses. " via " is written even when the relation is
    /// empty, and " met " only when a condition exists. Example: target D, source B, relation R,
    /// reverse, no condition gives "D := Selecteer van B terug via R".
    /// </summary>
    public override string ToString()
    {
      string V = mDoelVariabele + " := Selecteer van " + mBronVariabele;
      if (mNavigatieOmgekeerd)
        V += " terug via " + mNavigatieRelatie;
      else
        V += " via " + mNavigatieRelatie;
      if (mVoorwaardeExpressie != "")
        V += " met " + mVoorwaardeExpressie;
      return V;
    }
    /// <summary>
    /// Steps: resolve the source, check the target, evaluate the navigation name, collect objects,
    /// then filter by condition. Each return after the Push pops the stack trace with the current
    /// result; the exceptions thrown below do not pop.
    /// </summary>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData)
    {
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, DoelVariabele,
        null);
      //haal Basis Variabele
      DhReVariabele BasisVar = RuntimeData.Variabelen[mBronVariabele];
      if (BasisVar == null)
      {
        RuntimeData.Resultaat = new DhResultaat
        {
          Resultaat = false,
          Melding = mBronVariabele +
            " variabele bestaat niet bij objecten query",
          Object = this
        };
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      DhDbObjectenLijst BasisItems = null;
      // A single source object is wrapped in a one-element list, so both navigation loops handle
      // one or many sources alike.
      if (BasisVar.Waarde is DhDbObjectenLijst)
        BasisItems = BasisVar.Waarde as DhDbObjectenLijst;
      else if (BasisVar.Waarde is DhDbObject)
      {
        BasisItems = new DhDbObjectenLijst();
        BasisItems.Add(BasisVar.Waarde as DhDbObject);
      }
      else
      {
        RuntimeData.Resultaat = new DhResultaat
        {
          Resultaat = false,
          Melding = mBronVariabele +
            " variabele van verkeerd type bij objecten query",
          Object = this
        };
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      //haal Doel Variabele
      DhReVariabele DoelVar = RuntimeData.Variabelen[mDoelVariabele];
      if (DoelVar == null)
      {
        RuntimeData.Resultaat = new DhResultaat
        {
          Resultaat = false,
          Melding = mDoelVariabele +
            " variabele bestaat niet bij objecten query",
          Object = this
        };
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      // Only an undetermined target is accepted, so an already typed variable is never
      // overwritten.
      if (DoelVar.WaardeType != eItemWaardeType.DhOnbepaald)
      {
        RuntimeData.Resultaat = new DhResultaat
        {
          Resultaat = false,
          Melding = mDoelVariabele +
            " variabele van verkeerd type bij objecten query",
          Object = this
        };
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      DhDbObjectenLijst DoelItems = new DhDbObjectenLijst();
      // The list is attached before the query runs. A failure further on leaves the target holding
      // whatever was collected up to that point.
      DoelVar.Waarde = DoelItems;
      //maak evt. navigatielijst met itemnamen
      string NavRel = "";
      // The relation text is an expression evaluated against the runtime variables; its result
      // must be a string item name.
      if (mNavigatieRelatie != "")
      {
        DhReEval NavRelevaluator = new DhReEval();
        NavRelevaluator.Expressie = mNavigatieRelatie;
        NavRelevaluator.Variabelen = RuntimeData.Variabelen;
        if (!NavRelevaluator.VoerUit())
        {
          RuntimeData.Resultaat = NavRelevaluator.Resultaat;
          RuntimeData.Resultaat.Melding +=
            " bij objecten query";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        if (!(NavRelevaluator.Uitkomst is string))
        {
          RuntimeData.Resultaat = new DhResultaat
          {
            Resultaat = false,
            Melding = "Navigatie van verkeerd type bij objecten query",
            Object = this
          };
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        NavRel = (string) NavRelevaluator.Uitkomst;
      }
      //voer query uit
      DhModel Model = null;
      // The model is taken from the first source object and reused for the back-reference lookups
      // of all later sources.
      if (mNavigatieOmgekeerd)
      {
        //navigeer over terug verwijzingen
        for (int BI = 0; BI < BasisItems.Count; BI++)
        {
          DhDbObject BasisObj = BasisItems[BI];
          if (Model == null)
            Model = BasisObj.Model;
          DhDbObjectTerugVerwijzingen BasisTerug =
            Model.GeefAlleTerugVerwijzingen(BasisObj.ObjectId);
          if (BasisTerug != null)
          {
            for (int BTI = 0; BTI < BasisTerug.Count; BTI++)
            {
              DhTerugVerwijzingen TV = BasisTerug[BTI];
              // Only build-up and part-object back-references count; other reference types are
              // skipped.
              if (TV.VerwijzingsType == eVerwijzingsType.DhOpbouw ||
              TV.VerwijzingsType == eVerwijzingsType.DhDeelObject)
              {
                //DeelObject of Relatie
                for (int VI = 0; VI < TV.Verwijzers.Count; VI++)
                {
                  // Referrers that are not item references are ignored; a reference that no longer
                  // resolves to an item throws.
                  DhItemReferentie IR = TV.Verwijzers[VI] as DhItemReferentie;
                  if (IR != null)
                  {
                    DhItem Item = Model[IR];
                    if (Item == null)
                      throw new DhException(
                      "Item referentie kwijt in object query");
                    // An empty NavRel accepts every referring item; otherwise the referring item's
                    // name must equal it. The owning object is what gets added.
                    if ((NavRel == "") || (Item.Naam == NavRel))
                    {
                      // Checking by ObjectId keeps each object once. For example, two source
                      // objects that are both referenced by the same owner still yield that owner
                      // a single time.
                      if (DoelItems.IndexOf(Item.DbObject.ObjectId) < 0) //voor == true zie DhReOperatieRefToItemWaarde
                        DoelItems.Add(Item.DbObject);
                    }
                  }
                }
              }
            }
          }
        }
      }
      else
      {
        //navigeer over relaties als die er zijn
        for (int BI = 0; BI < BasisItems.Count; BI++)
        {
          DhDbObject BasisObj = BasisItems[BI];
          List<DhRelatie> NavRels = new List<DhRelatie>();
          // With no relation name, every build-up item whose value is a relation is followed.
          if (NavRel == "")
          {
            //haal relaties uit object
            DhItemLijst Items = BasisObj.GeefOpbouwItems();
            for (int I = 0; I < Items.Count; I++)
            {
              DhRelatie Rel = Items[I].Waarde as DhRelatie;
              if (Rel != null)
                NavRels.Add(Rel);
            }
          }
          else
          {
            //haal relatie uit item
            DhItem RelItem = BasisObj.Items[NavRel];
            if (RelItem != null)
            {
              DhRelatie Relatie = null;
              // A part-object item's relation is preferred; a build-up item's relation is used
              // only if the first gives none.
              DhItemDeelObject IDO = RelItem as DhItemDeelObject;
              if (IDO != null)
                Relatie = IDO.Relatie;
              if (Relatie == null)
              {
                DhItemOpbouw IO = RelItem as DhItemOpbouw;
                if (IO != null)
                  Relatie = IO.Relatie;
              }
              if (Relatie != null)
                NavRels.Add(Relatie);
            }
          }
          for (int NI = 0; NI < NavRels.Count; NI++)
          {
            DhRelatie Rel = NavRels[NI];
            for (int OI = 0; OI < Rel.Count; OI++)
            {
              if (Model == null)
                Model = BasisObj.Model;
              // Each relation entry is resolved in the source object's own model; an entry that
              // cannot be resolved throws.
              DhDbObject DoelObj = BasisObj.Model[Rel[OI]];
              if (DoelObj == null)
                throw new DhException("Database object in relatie kan niet " +
                  "gevonden worden");
              if (DoelItems.IndexOf(DoelObj.ObjectId) < 0) //voor == true zie DhReOperatieRefToItemWaarde
                DoelItems.Add(DoelObj);
            }
          }
        }
      }
      //check voorwaarde
      if (mVoorwaardeExpressie != "")
      {
        // A copy of the runtime variables lets the ^ placeholder variables be added without them
        // appearing in RuntimeData.Variabelen.
        DhReVariabelen Variabelen = new DhReVariabelen();
        Variabelen.AddRange(RuntimeData.Variabelen);
        DhReEval V = new DhReEval();
        V.Expressie = mVoorwaardeExpressie;
        V.Variabelen = Variabelen;
        List<string> OntbrekendeVars;
        // Lists the names the condition uses that are not in the copied variables. Each one must
        // start with "^", meaning an item of the object being tested.
        if (!V.BepaalOntbrekendeVariabelen(out OntbrekendeVars))
        {
          RuntimeData.Resultaat = V.Resultaat;
          RuntimeData.Resultaat.Melding +=
            " bij objecten query";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        List<string> NaamLijst = new List<string>();
        if (OntbrekendeVars != null)
        {
          for (int I = 0; I < OntbrekendeVars.Count; I++)
          {
            string Naam = OntbrekendeVars[I];
            // Example: condition "^Hoogte > 3" leaves "^Hoogte" missing, so "Hoogte" goes into
            // NaamLijst and an empty variable "^Hoogte" is added for binding per object.
            if (Naam.StartsWith("^"))
            {
              NaamLijst.Add(Naam.Substring(1, Naam.Length - 1));
              DhReVariabele NewVar = new DhReVariabele();
              NewVar.Naam = Naam;
              Variabelen.Add(NewVar);
            }
            else
            {
              RuntimeData.Resultaat = new DhResultaat
              {
                Resultaat = false,
                Melding = "Onbekende variabele " + Naam +
                  " bij objecten query",
                Object = this
              };
              DhStackTrace.Pop(RuntimeData.Resultaat, null);
              return false;
            }
          }
        }
        // Iterating backwards lets RemoveAt drop an object without shifting the ones not yet
        // visited.
        for (int DI = DoelItems.Count - 1; DI >= 0; DI--)
        {
          DhDbObject Obj = DoelItems[DI];
          for (int NI = 0; NI < NaamLijst.Count; NI++)
          {
            // The item indexer yields null when the object has no such item, and VulVariabeleIn
            // then binds a null value.
            DhItem Item = Obj.Items[NaamLijst[NI]];
            string VerbNaam = "^" + NaamLijst[NI];
            DhReVariabele Var = Variabelen[VerbNaam];
            if (Var == null)
              throw new DhException("Variabele kwijt geraakt in " +
                "object query");
            VulVariabeleIn(Item, Var);
          }
          if (!V.VoerUit())
          {
            RuntimeData.Resultaat = V.Resultaat;
            RuntimeData.Resultaat.Melding +=
              " bij objecten query";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return false;
          }
          // A non-boolean result aborts the whole query instead of skipping only the one object.
          if (!(V.Uitkomst is bool))
          {
            RuntimeData.Resultaat = new DhResultaat
            {
              Resultaat = false,
              Melding =
                "Voorwaarde expressie van verkeerd type bij objecten query",
              Object = this
            };
            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return false;
          }
          if (!(bool) V.Uitkomst)
            DoelItems.RemoveAt(DI);
        }
      }
      // On success the result already in RuntimeData is popped unchanged.
      DhStackTrace.Pop(RuntimeData.Resultaat, null);
      return true;
    }
    /// <summary>
    /// Static check before running: it collects a result for each unknown variable and each invalid
    /// expression instead of stopping at the first.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten,
    DhReVariabelen Variabelen)
    {
      if (!Variabelen.Controleer(this.mBronVariabele))
      {
        DhResultaat R = new DhResultaat();
        R.Resultaat = false;
        R.Melding = this.mBronVariabele +
          " variabele bij objecten query bestaat niet";
        R.Object = this;
        Resultaten.Add(R);
      }
      if (!Variabelen.Controleer(this.mDoelVariabele))
      {
        DhResultaat R = new DhResultaat();
        R.Resultaat = false;
        R.Melding = this.mDoelVariabele +
          " variabele bij objecten query bestaat niet";
        R.Object = this;
        Resultaten.Add(R);
      }
      // One evaluator is reused: first it checks the navigation expression, then the condition
      // against the same variables.
      DhReEval Ev = new DhReEval();
      Ev.Expressie = mNavigatieRelatie;
      Ev.Variabelen = Variabelen;
      if (!Ev.Controleer())
      {
        DhResultaat R = Ev.Resultaat;
        R.Melding += " bij objecten query";
        R.Object = this;
        Resultaten.Add(R);
      }
      Ev.Expressie = mVoorwaardeExpressie;
      if (!Ev.Controleer(false))
      {
        DhResultaat R = Ev.Resultaat;
        R.Melding += " bij objecten query";
        R.Object = this;
        Resultaten.Add(R);
      }
    }
    /// <summary>
    /// Search reports the operation once if the name matches the source, the target, or a variable
    /// inside either expression. Replace rewrites every match and then reports the new text once.
    /// Both end by passing the request to the base.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen
    ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        string S = (string) ZoekenVervangenInfo.ZoekObject;
        DhReEval Ev = new DhReEval();
        // DhBasisVariabelen.Compare returning 0 counts as a name match.
        bool Gevonden = (DhBasisVariabelen.Compare(S,
          mBronVariabele) == 0);
        if (!Gevonden)
          Gevonden = (DhBasisVariabelen.Compare(S,
            mDoelVariabele) == 0);
        if (!Gevonden)
        {
          Ev.Expressie = this.mNavigatieRelatie;
          Gevonden = Ev.ZoekVariabele(S);
        }
        if (!Gevonden)
        {
          Ev.Expressie = this.mVoorwaardeExpressie;
          Gevonden = Ev.ZoekVariabele(S);
        }
        if (Gevonden)
        {
          DhResultaat R = new DhResultaat();
          R.Object = this;
          R.Melding = ToString();
          Resultaten.Add(R);
        }
      }
      else if (ZoekenVervangenInfo.Aktie ==
      eZoekenVervangenAktie.VervangenVariabele)
      {
        string S = (string) ZoekenVervangenInfo.ZoekObject;
        string V = (string) ZoekenVervangenInfo.VervangObject;
        bool Gewijzigd = false;
        if (DhBasisVariabelen.Compare(S, mBronVariabele) == 0)
        {
          mBronVariabele = V;
          Gewijzigd = true;
        }
        if (DhBasisVariabelen.Compare(S, mDoelVariabele) == 0)
        {
          mDoelVariabele = V;
          Gewijzigd = true;
        }
        DhReEval Ev = new DhReEval();
        Ev.Expressie = this.mVoorwaardeExpressie;
        // VervangVariabele returns whether anything changed; only then is the rewritten expression
        // stored back.
        if (Ev.VervangVariabele(S, V))
        {
          mVoorwaardeExpressie = Ev.Expressie;
          Gewijzigd = true;
        }
        Ev.Expressie = this.mNavigatieRelatie;
        if (Ev.VervangVariabele(S, V))
        {
          mNavigatieRelatie = Ev.Expressie;
          Gewijzigd = true;
        }
        if (Gewijzigd)
        {
          DhResultaat R = new DhResultaat();
          R.Object = this;
          R.Melding = ToString();
          Resultaten.Add(R);
        }
      }
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
    #endregion

    /// <summary>
    /// Copies one item value into a ^ placeholder variable so the condition can use it. Scalar
    /// types keep their type and value; object and relation values become strings.
    /// </summary>
    private void VulVariabeleIn(DhItem Item, DhReVariabele Var)
    {
      if (Item == null)
      {
        // The WaardeType is left as it was, possibly set by the previous object's item.
        Var.Waarde = null;
        return;
      }
      switch (Item.WaardeType)
      {
      case eItemWaardeType.DhBool:
      case eItemWaardeType.DhInt:
      case eItemWaardeType.DhKleur:
      case eItemWaardeType.DhString:
      case eItemWaardeType.DhDouble:
      case eItemWaardeType.DhDatum:
      {
        Var.WaardeType = Item.WaardeType;
        Var.Waarde = Item.Waarde;
        break;
      }
      case eItemWaardeType.DhBouwkundigObject:
      {
        Var.WaardeType = eItemWaardeType.DhString;
        // Building objects are turned into their string form so the condition compares them as
        // text.
        Var.Waarde = DhWaarde.WaardeToString(Item.WaardeType, Item.Waarde);
        break;
      }
      case eItemWaardeType.DhRelatie:
      case eItemWaardeType.DhOpbouw:
      {
        Var.WaardeType = eItemWaardeType.DhString;
        DhRelatie Rel = Item.Waarde as DhRelatie;
        // A missing relation value becomes "", while a relation with no entries becomes "^".
        if (Rel == null)
        {
          Var.Waarde = "";
          break;
        }
        // Names are joined between carets. Example: a relation to objects A and B gives "^A^B^",
        // so a condition can test for a whole name such as "^A^".
        string S = "^";
        for (int I = 0; I < Rel.Count; I++)
        {
          DhDbObject Obj = Item.Model[Rel[I]];
          if (Obj == null)
            throw new DhException("Database object in relatie kan niet " +
              "gevonden worden");
          S = S + Obj.Naam + "^";
        }
        Var.Waarde = S;
        break;
      }
      // Any other value type cannot be bound and aborts the query with an exception.
      default:
      {
        throw new DhException("Waardetype " +
          DhWaarde.TypeToString(Item.WaardeType) + " wordt niet ondersteund " +
          "in objecten queries");
      }
      }
    }
  }
  #endregion
} //namespace FenteNia
