using System.Collections.Generic;
using System.Xml;
using System.Linq;
using LorsaLin;
using DhDocument;
using DhObject;

namespace DhStramien
{
  /// <summary>
  /// Magazijn met alle gebouwen en stramienen voor een heel project
  /// </summary>
  public class DhStramienMagazijn : DhBasisDocument, IDhStramienModel
  {
    #region private data
    /// <summary>Alle gebouwen van het project</summary>
    private List<DhGebouw> mGebouwen;
    /// <summary>Alle stramienen van het project</summary>
    private List<DhStramienObject> mStramienen;
    /// <summary>Wijzig status van dit object</summary>
    private eWijzigStatus mWijzigStatus;
    #endregion
    #region constructors
    /// <summary>
    /// Maakt een lege magazijn aan
    /// </summary>
    public DhStramienMagazijn()
    {
      mGebouwen = new List<DhGebouw>();
      mStramienen = new List<DhStramienObject>();
      mWijzigStatus = LorsaLin.eWijzigStatus.DhOnbepaald;
    }

    /// <summary>
    /// Maakt een magazijn aan, stelt de bestandsnaam in
    /// </summary>
    /// <param name="_BestandsNaam">De bestandsnaam van het magazijn</param>
    public DhStramienMagazijn(string _BestandsNaam)
    {
      // This constructor leaves mWijzigStatus at its default enum value, not explicitly GeenWijz.
      mGebouwen = new List<DhGebouw>();
      mStramienen = new List<DhStramienObject>();
      BestandsNaam = _BestandsNaam;
    }
    #endregion
    #region public properties
    /// <summary>
    /// Deze klasse bepaalt alle wijzigingen dus deze maakt het objekt ongeldig indien nodig
    /// </summary>
    public override eWijzigStatus WijzigStatus
    {
      get
      {
        return mWijzigStatus;
      }
      set
      {
        mWijzigStatus = value;
      }
    }
    #endregion
    #region public methods
    /// <summary>
    /// Magazijn openen met als resultaat audit-log en resultaat
    /// </summary>
    /// <returns>Resultaat met status, fout en waarschuwingen</returns>
    public DhResultaat OpenMagazijn()
    {
      DhResultaat Res;

      Res = Lezen();
      if (Res.Resultaat)
      {
        // After a successful read the store is marked changed, so dependent objects are
        // recalculated.
        WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
      }
      return Res;
    }

    /// <summary>
    /// Magazijn opslaan onder originele bestandsnaam
    /// </summary>
    public void OpslaanMagazijn()
    {
      Opslaan();
    }

    /// <summary>
    /// Geef alle stramienen van dit project
    /// </summary>
    /// <returns>Lijst met alle stramienen</returns>
    public List<DhStramienObject> GeefAlleStramienen()
    {
      // Returns a copy of the list, so callers cannot add or remove grids without going through
      // this class.
      return new List<DhStramienObject>(mStramienen);
    }

    /// <summary>
    /// Voeg een stramien toe aan dit project
    /// </summary>
    /// <param name="Stramien">Het toe te voegen stramien</param>
    public void VoegStramienToe(DhStramienObject Stramien)
    {
      mStramienen.Add(Stramien);
      Stramien.Ouder = this;
    }

    /// <summary>
    /// Controleert of het gegeven stramien verwijderd kan worden, bijvoorbeel door te kijken
    /// of het gebruikt wordt in een gebouw
    /// </summary>
    /// <param name="Stramien">Stramien dat mogelijk verwijderd gaat worden</param>
    /// <returns>True als het stramien verwijderd kan worden</returns>
    public bool MagStramienVerwijderdWorden(DhStramienObject Stramien)
    {
      return !HeeftStramienVerwijzingen(Stramien);
    }


    /// <summary>
    /// Verwijder een stramien uit dit project
    /// </summary>
    /// <param name="Stramien">Het te verwijderen stramien</param>
    public void VerwijderStramien(DhStramienObject Stramien)
    {
      // Removal does not check references. Callers should ask MagStramienVerwijderdWorden first.
      mStramienen.Remove(Stramien);
    }

    /// <summary>
    /// Geef alle gebouwen van dit project
    /// </summary>
    /// <returns>Lijst met alle gebouwen</returns>
    public List<DhGebouw> GeefAlleGebouwen()
    {
      return new List<DhGebouw>(mGebouwen);
    }

    /// <summary>
    /// Voeg een gebouw toe aan dit project
    /// </summary>
    /// <param name="Gebouw">Het toe te voegen gebouw</param>
    public void VoegGebouwToe(DhGebouw Gebouw)
    {
      mGebouwen.Add(Gebouw);
      Gebouw.Ouder = this;
    }

    /// <summary>
    /// Controleert of het gegeven gebouw verwijderd kan worden, bijvoorbeel door te kijken
    /// of er gebouwstramienen van deze verdieping gebruikt worden
    /// </summary>
    /// <param name="Gebouw">Gebouw dat mogelijk verwijderd gaat worden</param>
    /// <returns>True als het gebouw verwijderd kan worden</returns>
    public bool MagGebouwVerwijderdWorden(DhGebouw Gebouw)
    {
      return !HeeftGebouwVerwijzingen(Gebouw);
    }

    /// <summary>
    /// Verwijder een gebouw uit dit project
    /// </summary>
    /// <param name="Gebouw">Het te verwijderen gebouw</param>
    public void VerwijderGebouw(DhGebouw Gebouw)
    {
      // Removal does not check references. Callers should ask MagGebouwVerwijderdWorden first.
      mGebouwen.Remove(Gebouw);
    }
    #endregion
    #region IBasisObject implementatie
    /// <summary>
    /// Schrijf een object als een XML element
    /// </summary>
    /// <param name="ParentNode">Ouder in XML-document</param>
    public override void XmlOpslaan(XmlNode ParentNode)
    {
      XmlElement Hoofd;
      XmlElement Subnode;
      XmlElement StramienenNode;

      Hoofd = DhXml.XmlCreateElement(ParentNode, "DhStramien.DhStramienMagazijn");
      DhXml.XmlWriteVersion(Hoofd, 1);
      base.XmlWrite(Hoofd);
      Subnode = DhXml.XmlCreateElement(Hoofd, "Gebouwen");
      foreach (DhGebouw Gebouw in this.mGebouwen)
      {
        Gebouw.XmlWrite(Subnode);
      }
      StramienenNode = DhXml.XmlCreateElement(Hoofd, "Stramienen");
      foreach (DhStramienObject StramienObject in mStramienen)
      {
        StramienObject.XmlWrite(StramienenNode);
      }
    }

    /// <summary>
    /// Lees het object van een XML-element
    /// </summary>
    /// <param name="Node">Het te lezen Xml-Element</param>
    public override void XmlLezen(XmlNode Node)
    {
      XmlElement Hoofd;
      XmlElement GebouwenNode;
      XmlElement StramienenNode;
      int ClassVersie;
      string ClassNaam;

      Hoofd = DhXml.XmlGetElement(Node);
      ClassNaam = DhXml.XmlGetClassName(Hoofd);
      ClassVersie = DhXml.XmlReadVersion(Hoofd, 1, ClassNaam);
      // The lists are replaced before the version check, so an unreadable version leaves an empty
      // store rather than the previous contents.
      mGebouwen = new List<DhGebouw>();
      mStramienen = new List<DhStramienObject>();
      if (ClassVersie >= 1)
      {
        // The base document data is expected as the first child, written by base.XmlWrite before
        // the Gebouwen node.
        base.XmlRead(Hoofd.ChildNodes[0]);
        GebouwenNode = DhXml.XmlGetElement(Hoofd, "Gebouwen", ClassNaam);
        for (int i = 0; i < GebouwenNode.ChildNodes.Count; i++)
        {
          DhGebouw Gebouw = new DhGebouw();
          Gebouw.XmlRead(GebouwenNode.ChildNodes[i]);
          mGebouwen.Add(Gebouw);
          Gebouw.Ouder = this;
        }
        StramienenNode = DhXml.XmlGetElement(Hoofd, "Stramienen", ClassNaam);
        for (int i = 0; i < StramienenNode.ChildNodes.Count; i++)
        {
          DhStramienObject obj = new DhStramienObject();
          obj.XmlRead(StramienenNode.ChildNodes[i]);
          mStramienen.Add(obj);
          obj.Ouder = this;
        }
      }
      // Voor alle gebouwen de juiste stramienen voor stramien deel objecten instellen
      foreach (var Gebouw in mGebouwen)
      {
        for (int i = 0; i < Gebouw.StramienDeelObjecten.Count; i++)
        {
          var stramienObject = mStramienen.FirstOrDefault(s => s.ObjectId == Gebouw.StramienDeelObjecten[i].ObjectId);
          Gebouw.StramienDeelObjecten[i] = stramienObject;
        }
      }
      // Voor alle substramienen de juiste substramienen en gebouw instellen
      foreach (var Stramien in mStramienen)
      {
        foreach (var SubstramienRelatie in Stramien.SubstramienRelaties)
        {
          for (int i = 0; i < SubstramienRelatie.MogelijkeGebouwen.Count; i++)
          {
            var gebouw = mGebouwen.FirstOrDefault(g => g.ObjectId == SubstramienRelatie.MogelijkeGebouwen[i].ObjectId);
            SubstramienRelatie.MogelijkeGebouwen[i] = gebouw;
          }
        }
      }
    }
    #endregion
    #region private methodes
    /// <summary>
    /// A grid is in use as soon as any building refers to it.
    /// </summary>
    private bool HeeftStramienVerwijzingen(DhStramienObject Stramien)
    {
      foreach (DhGebouw Gebouw in mGebouwen)
      {
        if (Gebouw.HeeftStramienVerwijzing(Stramien)) return true;
      }
      return false;
    }

    /// <summary>
    /// A building is in use as soon as any grid refers to it, for example through its sub-grid
    /// relations.
    /// </summary>
    private bool HeeftGebouwVerwijzingen(DhGebouw Gebouw)
    {
      foreach (DhStramienObject StramienObject in mStramienen)
      {
        if (StramienObject.HeeftGebouwVerwijzing(Gebouw)) return true;
      }
      return false;
    }
    #endregion
    #region IDhStramienModel implementatie
    /// <summary>
    /// De bestandsnaam van dit project
    /// </summary>
    string IDhStramienModel.BestandsNaam
    {
      get
      {
        return this.BestandsNaam;
      }
      set
      {
        this.BestandsNaam = value;
      }
    }
    #endregion
  }
}
