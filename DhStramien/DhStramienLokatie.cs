using System.Xml;
using System;
using System.Linq;
using DhObject;
using LorsaLin;
using DhGeometrie;
using DhEval;

namespace DhStramien
{
  /// <summary>
  /// Lokatie van een punt met optioneel een ofset en gekoppelde expressies voor de ofsets
  /// </summary>
  public class DhStramienLokatie : DhBasisObject
  {
    #region private data
    /// <summary>Stramienpunt als lokatie</summary>
    private DhStramienPunt mPunt;
    /// <summary>Eventuele ofset</summary>
    private DhGePunt mOffset;
    /// <summary>Expressie voor ofset in x-richting ("" als geen)</summary>
    private string mExpressieX;
    /// <summary>Expressie voor ofset in y-richting ("" als geen)</summary>
    private string mExpressieY;
    /// <summary>Expressie voor ofset in z-richting ("" als geen)</summary>
    private string mExpressieZ;
    /// <summary>Methode voor lokatie in x-richting (null als geen)</summary>
    private DhStramienMethode mMethodeX;
    /// <summary>Methode voor lokatie in y-richting (null als geen)</summary>
    private DhStramienMethode mMethodeY;
    /// <summary>Methode voor lokatie in z-richting (null als geen)</summary>
    private DhStramienMethode mMethodeZ;
    #endregion
    #region constanten
    /// <summary>Klassenaam, Xml-element</summary>
    private const string mKlasseNaam = "DhStramien.DhStramienLokatie";
    #endregion
    #region constructors
    /// <summary>
    /// Maak leeg object
    /// </summary>
    public DhStramienLokatie()
    {
      mPunt = new DhStramienPunt();
      mOffset = new DhGePunt();
      mExpressieX = "";
      mExpressieY = "";
      mExpressieZ = "";
      mMethodeX = null;
      mMethodeY = null;
      mMethodeZ = null;
    }

    /// <summary>
    /// Maak object met gegeven stramienpunt en nul ofset
    /// </summary>
    /// <param name="_Punt">Stramienpunt</param>
    public DhStramienLokatie(DhStramienPunt _Punt)
    {
      mPunt = _Punt;
      mOffset = new DhGePunt(); ;
      mExpressieX = "";
      mExpressieY = "";
      mExpressieZ = "";
      mMethodeX = null;
      mMethodeY = null;
      mMethodeZ = null;
    }

    /// <summary>
    /// Maak object met stramienpunt en ofset
    /// </summary>
    public DhStramienLokatie(DhStramienPunt _Punt, DhGePunt _Offset)
    {
      this.mPunt = _Punt;
      mOffset = _Offset;
      mExpressieX = "";
      mExpressieY = "";
      mExpressieZ = "";
      mMethodeX = null;
      mMethodeY = null;
      mMethodeZ = null;
    }

    /// <summary>
    /// Kopieer constructor
    /// </summary>
    public DhStramienLokatie(DhStramienLokatie Lokatie)
    {
      // The grid point and offset are deep-copied, but the three methods are shared with the
      // source, so changing a method through the copy also changes it in the original.
      mPunt = new DhStramienPunt(Lokatie.mPunt);
      mOffset = new DhGePunt(Lokatie.mOffset);
      mExpressieX = Lokatie.mExpressieX;
      mExpressieY = Lokatie.mExpressieY;
      mExpressieZ = Lokatie.mExpressieZ;
      mMethodeX = Lokatie.mMethodeX;
      mMethodeY = Lokatie.mMethodeY;
      mMethodeZ = Lokatie.mMethodeZ;
    }
    #endregion
    #region public properties
    /// <summary>
    /// Stramienpunt van deze lokatie
    /// </summary>
    public DhStramienPunt Punt
    {
      get
      {
        return mPunt;
      }
      set
      {
        mPunt = value;
      }
    }

    /// <summary>
    /// Ofset van het stramienpunt
    /// </summary>
    public DhGePunt Offset
    {
      get
      {
        return mOffset;
      }
      set
      {
        mOffset = value;
      }
    }

    /// <summary>
    /// Expressie voor ofset in x-richting ("" als geen)
    /// </summary>
    public string ExpressieX
    {
      set
      {
        mExpressieX = value;
      }
      get
      {
        return mExpressieX;
      }
    }

    /// <summary>
    /// Expressie voor ofset in y-richting ("" als geen)
    /// </summary>
    public string ExpressieY
    {
      set
      {
        mExpressieY = value;
      }
      get
      {
        return mExpressieY;
      }
    }

    /// <summary>
    /// Expressie voor ofset in z-richting ("" als geen)
    /// </summary>
    public string ExpressieZ
    {
      set
      {
        mExpressieZ = value;
      }
      get
      {
        return mExpressieZ;
      }
    }

    /// <summary>
    /// Methode voor lokatie in x-richting (null als geen)
    /// </summary>
    public DhStramienMethode MethodeX
    {
      set
      {
        this.mMethodeX = value;
      }
      get
      {
        return mMethodeX;
      }
    }

    /// <summary>
    /// Methode voor lokatie in y-richting (null als geen)
    /// </summary>
    public DhStramienMethode MethodeY
    {
      set
      {
        this.mMethodeY = value;
      }
      get
      {
        return mMethodeY;
      }
    }

    /// <summary>
    /// Methode voor lokatie in z-richting (null als geen)
    /// </summary>
    public DhStramienMethode MethodeZ
    {
      set
      {
        this.mMethodeZ = value;
      }
      get
      {
        return mMethodeZ;
      }
    }
    #endregion
    #region public methods
    /// <summary>
    /// Schrijf object naar XML-node
    /// </summary>
    /// <param name="ParentNode">Ouder in XML-document</param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element;
      XmlElement Methode;

      Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 2);
      base.XmlWrite(Element);
      DhXml.XmlWriteAttribute(Element, "ExpressieX", mExpressieX);
      DhXml.XmlWriteAttribute(Element, "ExpressieY", mExpressieY);
      DhXml.XmlWriteAttribute(Element, "ExpressieZ", mExpressieZ);
      DhXml.XmlWriteAttribute(Element, "PuntX", mPunt.x);
      DhXml.XmlWriteAttribute(Element, "PuntY", mPunt.y);
      DhXml.XmlWriteAttribute(Element, "PuntZ", mPunt.z);
      Methode = DhXml.XmlCreateElement(Element, "Offset");
      ((DhGeObject)mOffset).XmlWrite(Methode);
      // A method is written only when present. When reading, a missing element means no method on
      // that axis.
      if (mMethodeX != null)
      {
        // Schrijf implementatie-afhankelijk als geen null
        Methode = DhXml.XmlCreateElement(Element, "MethodeX");
        mMethodeX.XmlWrite(Methode);
      }
      if (mMethodeY != null)
      {
        // Schrijf implementatie-afhankelijk als geen null
        Methode = DhXml.XmlCreateElement(Element, "MethodeY");
        mMethodeY.XmlWrite(Methode);
      }
      if (mMethodeZ != null)
      {
        // Schrijf implementatie-afhankelijk als geen null
        Methode = DhXml.XmlCreateElement(Element, "MethodeZ");
        mMethodeZ.XmlWrite(Methode);
      }
    }

    /// <summary>
    /// Lees object van XML-node
    /// </summary>
    /// <param name="Node">De te lezen node</param>
    public override void XmlRead(XmlNode Node)
    {
      int Versie;
      int Index;
      XmlElement e;
      XmlElement Element;
      XmlElement Methode;

      Element = DhXml.XmlGetElement(Node);
      Versie = DhXml.XmlReadVersion(Element, 2, mKlasseNaam);
      if (Versie >= 1)
      {
        mExpressieX = DhXml.XmlReadString(Element, "ExpressieX", mKlasseNaam);
        mExpressieY = DhXml.XmlReadString(Element, "ExpressieY", mKlasseNaam);
        mExpressieZ = DhXml.XmlReadString(Element, "ExpressieZ", mKlasseNaam);
        mPunt.x = DhXml.XmlReadDouble(Element, "PuntX", mKlasseNaam);
        mPunt.y = DhXml.XmlReadDouble(Element, "PuntY", mKlasseNaam);
        mPunt.z = DhXml.XmlReadDouble(Element, "PuntZ", mKlasseNaam);
        e = DhXml.XmlGetElement(Element, 1, "Offset", mKlasseNaam);
        ((DhGeObject)mOffset).XmlRead(e.FirstChild);
        // Only MethodeX is reset before reading. MethodeY and MethodeZ keep their previous values
        // when their element is absent, so reading into a reused object can leave stale methods.
        mMethodeX = null;
        Index = DhXml.XmlFindNode(Element, "MethodeX");
        if (Index >= 0)
        {
          Methode = DhXml.XmlGetElement(Element, Index, "MethodeX", mKlasseNaam);
          // The class name stored in the child element picks the concrete method type through the
          // registry. A name that is not registered, or not a DhStramienMethode, leaves null here.
          string NaamMethode = DhXml.XmlGetClassName(Methode.ChildNodes[0]);
          mMethodeX = DhRegistratie.Maak(NaamMethode) as DhStramienMethode;
          mMethodeX.XmlRead(Methode.ChildNodes[0]);
        }
        Index = DhXml.XmlFindNode(Element, "MethodeY");
        if (Index >= 0)
        {
          Methode = DhXml.XmlGetElement(Element, Index, "MethodeY", mKlasseNaam);
          string NaamMethode = DhXml.XmlGetClassName(Methode.ChildNodes[0]);
          mMethodeY = DhRegistratie.Maak(NaamMethode) as DhStramienMethode;
          mMethodeY.XmlRead(Methode.ChildNodes[0]);
        }
        Index = DhXml.XmlFindNode(Element, "MethodeZ");
        if (Index >= 0)
        {
          Methode = DhXml.XmlGetElement(Element, Index, "MethodeZ", mKlasseNaam);
          string NaamMethode = DhXml.XmlGetClassName(Methode.ChildNodes[0]);
          mMethodeZ = DhRegistratie.Maak(NaamMethode) as DhStramienMethode;
          mMethodeZ.XmlRead(Methode.ChildNodes[0]);
        }
      }
    }

    /// <summary>
    /// Maak een kopie van dit object
    /// </summary>
    /// <returns>De kopie</returns>
    public override IDhBasisObject Copy()
    {
      return new DhStramienLokatie(this);
    }

    /// <summary>
    /// Berekenen lokatie
    /// </summary>
    /// <param name="Stramien">Het stramien</param>
    /// <param name="Parameters">De parameters</param>
    /// <returns>De lokatie, infinity.,infinity.,infinity. als stramienpunt niet kan worden berekend</returns>
    public DhGePunt BerekenLokatie(DhStramienObject Stramien, DhStramienParameters Parameters)
    {
      DhGePunt st;
      double ex;

      // The grid gives the absolute position of the grid point. The offset is then added per axis.
      // Example: a point at x 3000 with expression "a/2" and a = 600 gives x 3300.
      st = Stramien.GeefStramienPuntLokatie(mPunt);
      // A successful expression always wins over the stored offset. An empty or failing
      // expression, or an unknown parameter, silently falls back to the stored offset for that
      // axis only.
      if (Evalueer(mExpressieX, Parameters, out ex))
      {
        st.x += ex;
      }
      else
      {
        st.x += mOffset.x;
      }
      if (Evalueer(mExpressieY, Parameters, out ex))
      {
        st.y += ex;
      }
      else
      {
        st.y += mOffset.y;
      }
      if (Evalueer(mExpressieZ, Parameters, out ex))
      {
        st.z += ex;
      }
      else
      {
        st.z += mOffset.z;
      }
      return st;
    }

    /// <summary>
    /// Vervang coordinaat van deze lokatie door de coordinaat van de vervangende lokatie.
    /// Hiermee kunnen (x,y,z)-lokaties worden teruggebracht tot (x,y)-lokaties
    /// </summary>
    /// <param name="Richting">De te vervangen richting: 0=X, 1=Y, 2=Z</param>
    /// <param name="Vervanger">De vervangende lokatie</param>
    public void VervangCoordinaat(int Richting, DhStramienLokatie Vervanger)
    {
      // Only the grid coordinate, offset and expression are replaced. The method on that axis is
      // left unchanged.
      switch (Richting)
      {
        case 0:
          this.mPunt.x = Vervanger.mPunt.x;
          this.mOffset.x = Vervanger.mOffset.x;
          this.mExpressieX = Vervanger.mExpressieX;
          break;
        case 1:
          this.mPunt.y = Vervanger.mPunt.y;
          this.mOffset.y = Vervanger.mOffset.y;
          this.mExpressieY = Vervanger.mExpressieY;
          break;
        case 2:
          this.mPunt.z = Vervanger.mPunt.z;
          this.mOffset.z = Vervanger.mOffset.z;
          this.mExpressieZ = Vervanger.mExpressieZ;
          break;
        default:
          throw new DhException("ik vind drie dimensies al moeilijk genoeg");
      }
    }

    /// <summary>
    /// Geef string voor weergave
    /// </summary>
    /// <returns>De string</returns>
    public override string ToString()
    {
      string x = string.IsNullOrEmpty(ExpressieX) ? Offset.x.ToString() : ExpressieX;
      string y = string.IsNullOrEmpty(ExpressieY) ? Offset.y.ToString() : ExpressieY;
      string z = string.IsNullOrEmpty(ExpressieZ) ? Offset.z.ToString() : ExpressieZ;

      string methodeX = MethodeX == null ? "" : "X";
      string methodeY = MethodeY == null ? "" : "Y";
      string methodeZ = MethodeZ == null ? "" : "Z";

      var methodeList = new[] { methodeX, methodeY, methodeZ }.Where(method => method != "");
      string methode = string.Join(", ", methodeList);
      if (methode != "") methode = ", Methodes: " + methode;

      // x, y and z are strings here, so the 0.## format has no effect on them. The offsets are
      // printed using the current culture's default formatting.
      return string.Format("({0:0.###}, {1:0.###}, {2:0.###}) + ({3:0.##}, {4:0.##}, {5:0.##}){6}",
        Punt.x, Punt.y, Punt.z,
        x, y, z, methode);
    }

    /// <summary>
    /// Controleer of dit lokatie gelijk is aan de lokatie mee gegeven als paramater
    /// </summary>
    /// <param name="PA">Het te vergelijken lokatie</param>
    /// <returns>True als dit object gelijk is aan het als parameter mee gegeven object</returns>
    public override bool Equals(IDhBasisObject PA)
    {
      DhStramienLokatie ander;

      // Bij de is klasse functie controleert Resharper != null dus geen extra controle (net als in base class)
      if (!(PA is DhStramienLokatie))
      {
        return false;
      }
      ander = PA as DhStramienLokatie;
      // Methods are not compared, so two locations that differ only in their methods count as
      // equal.
      return Punt.Equals(ander.Punt) && Offset.Equals(ander.Offset) &&
             string.Equals(ExpressieX, ander.ExpressieX) &&
             string.Equals(ExpressieY, ander.ExpressieY) &&
             string.Equals(ExpressieZ, ander.ExpressieZ);
    }
    #endregion
    #region private methodes
    /// <summary>
    /// Returns false, with OffsetWaarde 0, for an empty expression, a parse error, a variable with
    /// no matching parameter, an execution error, or a result that is not a number.
    /// </summary>
    private bool Evalueer(string Expressie, DhStramienParameters Parameters, out double OffsetWaarde)
    {
      DhEvaluatie eval;
      DhBasisVariabele Variabele = null;
      DhStramienParameter Parameter = null;
      object WaardeObj;
      DhBasisVariabele WItem;

      OffsetWaarde = 0;
      if (Expressie == "") return false;
      eval = new DhEvaluatie();
      eval.Parse(Expressie);
      if (!eval.Resultaat.Resultaat) return false;
      for (int i = 0; i < eval.Variabelen.Count; i++)
      {
        Variabele = eval.Variabelen[i];
        // Every variable in the expression must exist in Parameters. One missing name makes the
        // whole axis fall back to the stored offset.
        Parameter = Parameters[Variabele.Naam];
        if (Parameter == null) return false;
        Variabele.Waarde = Parameter.Waarde;
      }
      WaardeObj = eval.Execute();
      if (!eval.Resultaat.Resultaat) return false;
      WItem = new DhBasisVariabele();
      WItem.WaardeType = LorsaLin.eItemWaardeType.DhDouble;
      if (WItem.ControleerEnZetWaarde(WaardeObj))
      {
        OffsetWaarde = (double)WItem.Waarde;
        return true;
      }
      else
      {
        return false;
      }
    }
    #endregion
  }
}
