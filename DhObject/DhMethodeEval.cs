/*
 * Runs a method whose body is a text expression that a DhEvaluatie object parses and evaluates, on
 * top of the shared DhMethode behaviour. Only the expression string is stored, and it is parsed
 * again wherever its variables or its value are needed. On execution, each variable is filled from
 * its mapped reference or its test value and compared with the cached last values. The expression
 * is evaluated only when some value changed or there is no cache, and the result is then converted
 * to the item's value type. Binary and XML persistence write the expression next to the base data.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using System.Resources;
 
using LorsaLin;

using DhEval;
using System.IO;


namespace DhObject
{
  [ClassInterface( ClassInterfaceType.None )]
  public class DhMethodeEval :
    DhMethode
  {
    // constanten voor Xml en Context routines

    private const string mKlasseNaam = "DhObject.DhMethodeEval";

    /// <summary>
    /// Expression text, empty by default; the parsed form is never kept, so every call that needs
    /// it builds a new DhEvaluatie.
    /// </summary>
    private string mExpressie;

    #region Constructie

    public DhMethodeEval()
    {
      mExpressie = "";
    }

    public DhMethodeEval(DhMethodeEval Object) :
      base( Object )
    {
      mExpressie = Object.mExpressie;
    }

    /// <summary>
    /// Used only by ContextCopy: takes over the id and context of the base copy, and the caller
    /// sets the expression afterwards.
    /// </summary>
    private DhMethodeEval(DhMethode Methode)
    {
      ObjectId = Methode.ObjectId;

      base.ContextReplace( Methode );

      mExpressie = "";
    }

    #endregion


    #region Publieke eigenschappen

    public string Expressie
    {
      get
      {
        return mExpressie;
      }
      set
      {
        mExpressie = value;
      }
    }

    #endregion


    #region Equals, ContextEquals, ContextCopy, ContextReplace

    /// <summary>
    /// The expression is compared only when PA is also a DhMethodeEval; for any other type the
    /// result comes from base.Equals alone.
    /// </summary>
    public override Boolean Equals(LorsaLin.IDhBasisObject PA)
    {
      if (PA is DhMethodeEval)
      {
        DhMethodeEval Methode = PA as DhMethodeEval;

        if (mExpressie != Methode.mExpressie)
          return false;
      }

      return base.Equals(PA);
    }

    public override LorsaLin.IDhBasisObject Copy()
    {
      var result = new DhMethodeEval(this);

      return result;
    }

    public override Boolean ContextEquals(LorsaLin.IDhBasisObject Obj)
    {
      if (!(Obj is DhMethodeEval))
        throw new LorsaLin.DhException("Illegale aanroep van DhMethodeEval.ContextEquals");

      DhMethodeEval Methode = Obj as DhMethodeEval;

      if (mExpressie != Methode.mExpressie)
        return false;
      
      return base.ContextEquals(Obj);
    }

    /// <summary>
    /// The base context copy is wrapped in a new DhMethodeEval through the private constructor,
    /// because the base returns a plain DhMethode.
    /// </summary>
    public override LorsaLin.IDhBasisObject ContextCopy()
    {
      var result = new DhMethodeEval(base.ContextCopy() as DhMethode);

      result.mExpressie = mExpressie;

      return result;
    }

    public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
    {
      if (!(Obj is DhMethodeEval))
        throw new LorsaLin.DhException("Illegale aanroep van DhMethodeEval.ContextReplace");
      
      DhMethodeEval Methode = Obj as DhMethodeEval;

      mExpressie = Methode.mExpressie;

      base.ContextReplace(Methode);
    }

    #endregion


    #region Schrijven en lezen van binair bestand

    /// <summary>
    /// Binary layout is version int, expression string, then the base data; Read must consume the
    /// fields in this same order.
    /// </summary>
    public override void Write(System.IO.BinaryWriter Bestand)
    {
      // schrijf klasse versie nr.
      const int Versie = 1;

      Bestand.Write(Versie);

      Bestand.Write(mExpressie);

      base.Write(Bestand);
    }

    public override void Read(System.IO.BinaryReader Bestand)
    {
      // lees klasse versie nr.
      int LVersie = Bestand.ReadInt32();

      // Only version 1 is accepted; any other number throws before anything else is read.
      if ((LVersie < 1) || (LVersie > 1))
        throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhMethodeEval");

      if (LVersie >= 1)
      {
        mExpressie = Bestand.ReadString();

        base.Read(Bestand);
      }
    }

    #endregion


    #region XML invoer en uitvoer van DhMethodeEval object

    /// <summary>
    /// Writes an element named after the class with version and Expressie attributes, and the base
    /// writes its own data inside that element.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement NieuweNode = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

      // versie nummer
      const int Versie = 1;

      LorsaLin.DhXml.XmlWriteVersion(NieuweNode, Versie);

      // eigenschappen
      LorsaLin.DhXml.XmlWriteAttribute(NieuweNode, "Expressie", mExpressie);

      base.XmlWrite(NieuweNode);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement NewNode = LorsaLin.DhXml.XmlGetElement(Node);

      const int Versie = 1;

      int LVersie = LorsaLin.DhXml.XmlReadVersion(NewNode, Versie, mKlasseNaam);

      if (LVersie >= 1)
      {
        // The base data is read from the first child node, which is where XmlWrite let the base
        // write it.
        base.XmlRead(NewNode.ChildNodes[0]);

        // The current expression is passed as the default, so a missing attribute leaves the
        // expression unchanged.
        mExpressie = LorsaLin.DhXml.XmlReadString(NewNode, "Expressie", mExpressie);
      }
    }

    #endregion


    #region Variabelen

    /// <summary>
    /// Replaces Variabelen with a copy of the variables found by parsing the expression before the
    /// base merge runs, so the merge works on the new list.
    /// </summary>
    public override void MergeVariabelen(DhMethode OudeMethode, DhDbObject DbObject, bool ItemContainersMag)
    {
      DhEvaluatie Evaluatie = new DhEvaluatie();

      Evaluatie.Parse(mExpressie);

      Variabelen = (Evaluatie.Variabelen.Copy() as LorsaLin.DhBasisVariabelen);

      base.MergeVariabelen(OudeMethode, DbObject, ItemContainersMag);
    }

    #endregion


    protected override LorsaLin.DhResultaat VoerUit(DhDbObject DbObject,
                                                   eRefWaardeIndicatie Indicatie,
                                                   ref object Waarde,
                                                   ref LorsaLin.DhBasisVariabelen LaatsteWaarden,
                                                   ref DhAbsoluteReferentieLijst GebruikteReferenties,
                                                   bool GebruikTestVars)
    {
      // kijk of methode aan object gekoppeld is
      if ((DbObject == null))
        throw new LorsaLin.DhException("Methode wordt uitgevoerd zonder bijbehorend object");

      // let op: als LaatsteWaarden nil is dan moet alle berekeningen uitgevoerd
      // worden, dus AlGedaanMinFlag op true
      bool AlGedaanMinFlag = false;

      // Without a cache every value counts as changed, so evaluation is forced; the new empty list
      // is handed back through the ref parameter.
      if ((LaatsteWaarden == null))
      {
        AlGedaanMinFlag = true;

        LaatsteWaarden = new LorsaLin.DhBasisVariabelen();
      }

      LorsaLin.DhResultaat Resultaat = new LorsaLin.DhResultaat();

      DhEvaluatie Evaluatie = new DhEvaluatie();

      Evaluatie.Parse(mExpressie);

      // als er tijdens het parsen een fout opgetreden is

      if (!Evaluatie.Resultaat.Resultaat)
      {
        // A parse error is returned before anything is pushed on DhStackTrace, so no Pop is needed
        // here.
        Resultaat = Evaluatie.Resultaat;

        Resultaat.Object = mExpressie;

        return Resultaat;
      }

      DhStackTrace.UpdateNaam(naam => naam + " [eval]");
      // One frame is pushed for the evaluation and one per variable, so returns inside the loop
      // pop twice and returns after it pop once.
      DhStackTrace.Push(DhStackTrace.LogFilter.Eval, "eval", DhWaarde.WaardeToString(eItemWaardeType.DhOnbepaald, Waarde));

      // alle variabelen beoordelen

      for (int i = 0; i < Variabelen.Count; i ++)
      {
        LorsaLin.DhBasisVariabele Variabele = Variabelen[i];

        DhStackTrace.Push(DhStackTrace.LogFilter.Eval, "variabele", Variabele.Naam);

        // haal een nieuwe waarde op

        object NieuweWaarde = null;

        // The test value is only a fallback: a non-null value from the mapped reference replaces
        // it below.
        if (GebruikTestVars)
          NieuweWaarde = Variabele.Waarde;

        DhReferentie Ref = Mapping[Variabele.Naam];

        if (Ref != null)
        {
          if (Ref is DhRelatieveReferentie)
          {
            var ref_ = Ref as DhRelatieveReferentie;

            // A relative reference with no object path, pointing at this same item with the same
            // indicator, would make the computed property depend on itself, so it is refused.
            if ((ref_.ObjectPad == null) && (ref_.ItemId == ItemObject.ObjectId) &&
                (ref_.Indicatie == Indicatie))
            {
              Resultaat.Resultaat = false;
              Resultaat.Melding = "Te berekenen eigenschap " + ItemObject.Naam + " mag niet gebruikt worden in de expressie";
              Resultaat.Object = mExpressie;

              DhStackTrace.Pop(Resultaat);
              DhStackTrace.Pop(Resultaat);

              return Resultaat;
            }
          }

          eItemWaardeType WaardeType = eItemWaardeType.DhOnbepaald;
          DhItem Item = null;

          var Res = Ref.GeefWaarde(DbObject.Model, DbObject, true, true, out WaardeType,
                                   out Item);

          // A null result keeps the earlier value (the test value or null), and the variable's
          // value type is left as it was.
          if (Res != null)
          {
            NieuweWaarde = Res;
            
            Variabele.WaardeType = WaardeType;
          } // if
        }

        // kijk of nieuw berekende waarde anders is dan in cache
        // zo ja, dan moet de methode opnieuw uitgevoerd worden
        if (!GelijkeWaarde(LaatsteWaarden, Variabele.Naam, Variabele.WaardeType, NieuweWaarde))
          AlGedaanMinFlag = true;

        // kijk of de Naam bekend is bij de evaluatie

        int Index = Evaluatie.Variabelen.IndexOf(Variabele.Naam);

        // A variable in Variabelen that the parsed expression does not know makes the whole
        // execution fail.
        if (Index < 0)
        {
          Resultaat.Resultaat = false;
          Resultaat.Melding = "Variabele " + Variabele.Naam + " niet gevonden in de expressie";
          Resultaat.Object = mExpressie;

          DhStackTrace.Pop(Resultaat);
          DhStackTrace.Pop(Resultaat);
          return Resultaat;
        }

        Evaluatie.Variabelen[Index].Waarde = NieuweWaarde;

        DhStackTrace.Pop(Resultaat);
      } // for i

      // alsmar nodig is maak een nieuwe waarde aan en zet
      // die pas

      if (AlGedaanMinFlag)
      {
        // bereken de eval

        object NieuweWaarde = Evaluatie.Execute();

        // An evaluation error is returned as the evaluator's own result object, with the
        // expression attached.
        if (!Evaluatie.Resultaat.Resultaat)
        {
          Resultaat = Evaluatie.Resultaat;

          Resultaat.Object = mExpressie;

          DhStackTrace.Pop(Resultaat);

          return Resultaat;
        } // if

        // A null evaluation result is reported as an empty expression, and Waarde stays unchanged.
        if (NieuweWaarde == null)
        {
          Resultaat.Resultaat = false;
          Resultaat.Melding = "Lege expressie";
          Resultaat.Object = mExpressie;

          DhStackTrace.Pop(Resultaat);

          return Resultaat;
        } // if

        LorsaLin.DhBasisVariabele NieuweVariabele = new LorsaLin.DhBasisVariabele();

        // A dynamic range request always yields a range value; otherwise the value must fit the
        // item's own value type.
        if (Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie)
          NieuweVariabele.WaardeType = eItemWaardeType.DhBereik;
        else
          NieuweVariabele.WaardeType = ItemObject.WaardeType;

        // ControleerEnZetWaarde decides whether the result fits that type; on failure Waarde keeps
        // its old value and the result reports false.
        if (NieuweVariabele.ControleerEnZetWaarde(NieuweWaarde))
        {
          Waarde = NieuweVariabele.Waarde;
        }
        else
        {
          Resultaat.Resultaat = false;
          Resultaat.Melding = "Eigenschap krijgt een niet-compatibele waarde";
          Resultaat.Object = mExpressie;
        } // else if
      } // if

      // When a cache was given and every variable matched it, the expression is not evaluated, and
      // Waarde returns untouched with the default successful result.
      DhStackTrace.Pop(Resultaat);

      return Resultaat;
    }
    
    /// <summary>
    /// Returns a fresh copy of the variables parsed from the expression, so callers may change it
    /// without affecting the evaluator.
    /// </summary>
    protected override LorsaLin.DhBasisVariabelen GeefBestandsVariabelen()
    {
      DhEvaluatie Evaluatie = new DhEvaluatie();

      Evaluatie.Parse(mExpressie);

      return (Evaluatie.Variabelen.Copy() as LorsaLin.DhBasisVariabelen);
    }
  }
}
