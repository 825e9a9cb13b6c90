using System.Xml;
using System;
using DhEval;
using LorsaLin;
using DhObject;

namespace DhStramien
{
  /// <summary>
  /// Maat met optioneel expressie voor het berekenen.
  /// </summary>
  public class DhStramienMaat : DhBasisObject
  {
    #region private data
    /// <summary>Waarde van maat</summary>
    double mWaarde;
    /// <summary>Expressie (of "")</summary>
    string mExpressie;
    #endregion
    #region constructors
    /// <summary>
    /// Constructor: maak object met default waarde
    /// </summary>
    public DhStramienMaat()
    {
      mWaarde = 1000;
      mExpressie = "";
    }
    #endregion
    #region public properties
    /// <summary>
    /// Waarde van deze maat
    /// </summary>
    public double Waarde
    {
      set
      {
        mWaarde = value;
      }
      get
      {
        return mWaarde;
      }
    }

    /// <summary>
    /// Expressie voor het berekenen van deze maat
    /// </summary>
    public string Expressie
    {
      set
      {
        mExpressie = value;
      }
      get
      {
        return mExpressie;
      }
    }
    #endregion
    #region public methods
    /// <summary>
    /// Schrijf object als XML-element
    /// </summary>
    /// <param name="ParentNode">Ouder in XML-document</param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element;

      Element = DhXml.XmlCreateElement(ParentNode, "DhStramienMaat");
      DhXml.XmlWriteVersion(Element, 2);
      DhXml.XmlWriteAttribute(Element, "Waarde", mWaarde);
      DhXml.XmlWriteAttribute(Element, "Expressie", mExpressie);
    }

    /// <summary>
    /// Lees object van een XML-element
    /// </summary>
    /// <param name="Node">De te lezen node</param>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element;
      int Versie;

      Element = DhXml.XmlGetElement(Node);
      Versie = DhXml.XmlReadVersion(Element, 2, "DhStramienMaat");
      if (Versie >= 1)
      {
        mWaarde = DhXml.XmlReadDouble(Element, "Waarde", "DhStramienMaat");
      }
      // Version 1 files have no expression, so the maat becomes a fixed value.
      if (Versie >= 2)
      {
        mExpressie = DhXml.XmlReadString(Element, "Expressie", "DhStramienMaat");
      }
      else
      {
        mExpressie = "";
      }
    }

    /// <summary>
    /// Bereken een maat op basis van de expressie en de waarden van de paramerts
    /// </summary>
    /// <param name="Parameters">De parameters</param>
    public void Bereken(DhStramienParameters Parameters)
    {
      DhEvaluatie eval;
      DhBasisVariabele Variabele = null;
      DhStramienParameter Parameter = null;
      object WaardeObj;
      DhBasisVariabele WItem;

      // Any failure (empty expression, parse error, unknown parameter, non-numeric result) leaves
      // mWaarde unchanged, so the last known value stays in use.
      if (mExpressie == "") return;
      eval = new DhEvaluatie();
      eval.Parse(mExpressie);
      if (!eval.Resultaat.Resultaat) return;
      for (int i = 0; i < eval.Variabelen.Count; i++)
      {
        Variabele = eval.Variabelen[i];
        Parameter = Parameters[Variabele.Naam];
        if (Parameter == null) return;
        Variabele.Waarde = Parameter.Waarde;
      }
      WaardeObj = eval.Execute();
      if (!eval.Resultaat.Resultaat) return;
      WItem = new DhBasisVariabele();
      WItem.WaardeType = LorsaLin.eItemWaardeType.DhDouble;
      if (WItem.ControleerEnZetWaarde(WaardeObj))
      {
        mWaarde = (double)WItem.Waarde;
      }
    }

    /// <summary>
    /// Lees alle data van dit maat object uit een DhItem object
    /// </summary>
    /// <param name="MaatItem">Het DhItem object met de maat</param>
    public void LeesUitModel(DhItem MaatItem)
    {
      // Lees standaardwaarde
      object Waarde = MaatItem.Waarde;
      // Fallback order is the item value, then the item default, then 1000, the same default as
      // the constructor. The cast throws if the stored object is not a boxed double.
      if (Waarde == null)
      {
        Waarde = MaatItem.DefaultWaarde;
      }
      if (Waarde == null)
      {
        Waarde = 1000.0;
      }
      mWaarde = (double)Waarde;
      mExpressie = "";
      // Lees expressie (var bestaat anders null)
      DhMethodeEval eval = MaatItem.Methode as DhMethodeEval;
      if (eval != null)
      {
        mExpressie = eval.Expressie;
      }
    }

    /// <summary>
    /// Schrijf alle data van deze maat naar een DhItem object
    /// </summary>
    /// <param name="MaatItem">Het DhItem object om de maat naartoe te kopieren</param>
    public void SchrijfNaarModel(DhItem MaatItem)
    {
      DhMethodeEval eval;
      DhEvaluatie e;

      if (String.IsNullOrEmpty(mExpressie))
      {
        // Geen expressie dan ook methode verwijderen
        MaatItem.Methode = null;
      }
      else
      {
        // Maat heeft expressie dus methode zetten met erbij de variabelen
        eval = new DhMethodeEval();
        eval.Expressie = mExpressie;
        e = new DhEvaluatie();
        e.Parse(mExpressie);
        // When the expression does not parse, the method is still set, but without variables or
        // mappings.
        if (e.Resultaat.Resultaat)
        {
          eval.Variabelen = e.Variabelen;
          // Per variabele een variabele op het model, en hiernaar een mapping vanuit de methode
          for (int i = 0; i < e.Variabelen.Count; i++)
          {
            // Each formula variable gets a numeric item on the model named "parameter " plus the
            // variable name, created with 0.0 if it does not yet exist. The mapping then ties the
            // formula name to that item.
            string ParameterNaam = "parameter " + e.Variabelen[i].Naam;
            // Methode wordt op het model als een variable gemaakt zodat deze kan worden meegenomen in de berekeningen
            DhItem VarItem = DhStramienDb.ZekerItem(MaatItem.DbObject, ParameterNaam, eItemWaardeType.DhDouble, 0.0, null);

            DhItemMapping Mapping = new DhItemMapping();
            // Bron is naam zoals gebruikt in de formule, in dit geval zelfde als naam van het item op het model
            Mapping.Bron = e.Variabelen[i].Naam;
            // Doel is een variabele relative u dit object
            Mapping.Doel = new DhRelatieveReferentie(VarItem);
            // Voeg mapping toe
            eval.Mapping.Add(Mapping);
          }
        }
        // Kopieer methode naar model
        MaatItem.Methode = eval;
      }
      // Kopieer waarde
      MaatItem.Waarde = mWaarde;
      // Marking the item changed makes the model pick up the new value and method.
      MaatItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
    }

    /// <summary>
    /// Geef string voor weergave
    /// </summary>
    /// <returns>De string</returns>
    public override string ToString()
    {
      if (!String.IsNullOrEmpty(Expressie))
      {
        return Expressie;
      }
      return Waarde.ToString();
    }
    #endregion
  }
}
