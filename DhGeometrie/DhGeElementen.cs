using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>
  /// Verzameling geometrie-elementen: basis van de 2D- en 3D-modellen en van de modeldefinities.
  /// Info bevat benoemde teksten (bijvoorbeeld SnedeNaam, CadCode en het afbeeldpunt).
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("3E5B7D29-8C1F-4A6E-B4D3-2F9A6C8E1B05")]
  public class DhGeElementen : DhGeObjecten<DhGeElement>, IDhGeometrie.IDhGeElementen
  {
    private const string mKlasseNaam = "DhGeometrie.DhGeElementen";
    private const string AfbeeldPuntInfo = "AfbeeldPunt";
    private DhStringMappings mInfo;

    /// <summary>Detectoren van de speciale elementrelaties, in volgorde van voorrang.</summary>
    private static readonly Func<DhGeElement, DhGeElement, DhGeGeometrie, DhGeElementRelatie>[] mRelatieDetectoren =
    {
      DhGeElementRelatieInkorting.Detecteer,
      DhGeElementRelatieSnuiten.Detecteer,
      DhGeElementRelatieLijnAansluitingGelijkwaardig.Detecteer,
      DhGeElementRelatieLijnAansluitingOngelijkwaardig.Detecteer,
      DhGeElementRelatieLijnAansluitingVerenigend.Detecteer,
      DhGeElementRelatieOpeningInLijn.Detecteer,
      DhGeElementRelatieOpeningInVlak.Detecteer,
      DhGeElementRelatieAfschuinen.Detecteer,
      DhGeElementRelatieRandAfschuinen.Detecteer,
      DhGeElementRelatieOptillen.Detecteer,
      DhGeElementRelatieVlakAansluitingGelijkwaardig.Detecteer,
    };

    #region Constructoren
    public DhGeElementen() : base() { mInfo = new DhStringMappings(); }
    public DhGeElementen(DhGeElementen Objecten) : base(Objecten) { mInfo = (DhStringMappings)Objecten.mInfo.Copy(); }
    public DhGeElementen(int Aantal) : base(Aantal) { mInfo = new DhStringMappings(); }
    public DhGeElementen(DhStringMappings Information) : base() { mInfo = (DhStringMappings)Information.Copy(); }
    /// <summary>Verzameling met één element (niet gekopieerd).</summary>
    public DhGeElementen(DhGeElement Element) : this() { Add(Element); }
    #endregion

    #region Eigenschappen
    public override string TypeNaam { get { return "Elementen"; } }

    public DhStringMappings Info
    {
      get { return mInfo; }
      set { mInfo = value; }
    }

    public new DhGeElement this[int Index]
    {
      get { return (DhGeElement)base[Index]; }
      set { base[Index] = value; }
    }

    /// <summary>De index van het element met dit object-id, of -1.</summary>
    public int IndexOf(DhGeObjectId Id)
    {
      for (int i = 0; i < Count; i++)
        if (this[i].ObjectId != null && Id.Equals(this[i].ObjectId)) return i;
      return -1;
    }

    public DhGeElement this[DhGeObjectId Id]
    {
      get { int i = IndexOf(Id); return i < 0 ? null : this[i]; }
      set { this[IndexOf(Id)] = value; }
    }

    /// <summary>Omhullende box van alle elementen met een box.</summary>
    public virtual DhGeBoundingBox BoundingBox
    {
      get
      {
        DhGeBoundingBox Box = new DhGeBoundingBox();
        foreach (DhGeElement Element in this)
        {
          DhGeBoundingBox B = Element.BoundingBox;
          if (B != null) Box.Verenig(B);
        }
        return Box;
      }
    }

    public virtual bool Is2DLijnvormigeDefinitie { get { return false; } }
    public virtual bool Is2DSymboolDefinitie { get { return false; } }
    #endregion

    #region Kopieren, vergelijken en opslaan
    public override object Copy() { return new DhGeElementen(this); }
    /// <summary>Kopie zonder elementen.</summary>
    public virtual object CopyElementloos() { return new DhGeElementen(mInfo); }
    public virtual object CopyElementloos(double XRekking, double YRekking) { return CopyElementloos(); }

    public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      DhGeElementen Ander = GeometrieObject as DhGeElementen;
      if (Ander == null)
        return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      if (!mInfo.Equals(Ander.mInfo) && !DoVerschilGevondenFunctie(new DhResultaat("Info", this), Verschillen))
        return false;
      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    public override void Write(BinaryWriter Bestand)
    {
      Bestand.Write(1);
      mInfo.Write(Bestand);
      base.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGeElementen onjuist");
      mInfo.Read(Bestand);
      base.Read(Bestand);
    }
    /// <summary>Compact: per element de klassenaam en de compacte vorm.</summary>
    public void WriteCompact(BinaryWriter Bestand)
    {
      Bestand.Write(Count);
      foreach (DhGeElement Element in this)
      {
        Bestand.Write(Element.GetType().FullName);
        Element.WriteCompact(Bestand);
      }
    }
    public void ReadCompact(BinaryReader Bestand)
    {
      Clear();
      int n = Bestand.ReadInt32();
      for (int i = 0; i < n; i++)
      {
        DhGeElement Element = (DhGeElement)CreateInstance(Bestand.ReadString());
        Element.ReadCompact(Bestand);
        Add(Element);
      }
    }
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 1);
      mInfo.XmlWrite(Element);
      base.XmlWrite(Element);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
      {
        mInfo.XmlRead(Element.ChildNodes[0]);
        base.XmlRead(Element.ChildNodes[1]);
      }
    }
    public override void Dump()
    {
      Console.WriteLine("Object: DhGeElementen");
      mInfo.Dump();
      base.Dump();
    }
    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder s = new StringBuilder();
        s.Append(Count).Append(" elementen");
        for (int i = 0; i < mInfo.Count; i++) s.AppendLine().Append(mInfo[i].Bron).Append(": ").Append(mInfo[i].Doel);
        return s.ToString();
      }
    }
    /// <summary>De elementen, als takken in de boom van modeldefinities.</summary>
    public override List<IDhGeBoomViewer> BoomViewerTakken
    {
      get { return this.Cast<IDhGeBoomViewer>().ToList(); }
    }
    #endregion

    #region Info
    public string GeefInfo(string Key) { return mInfo[Key] ?? ""; }
    public void ZetInfo(string Key, string Info)
    {
      if (mInfo.IndexOf(Key) < 0) mInfo.Add(Key, Info);
      else mInfo[Key] = Info;
    }

    /// <summary>Het punt waarop de definitie als voorbeeld wordt afgebeeld (null als het niet gezet is).</summary>
    public DhGePunt GeefAfbeeldPunt()
    {
      string Tekst = mInfo[AfbeeldPuntInfo];
      if (string.IsNullOrEmpty(Tekst)) return null;
      DhGePunt Punt = new DhGePunt();
      Punt.WaardeFromString(eItemWaardeType.DhPunt, Tekst, System.Globalization.CultureInfo.InvariantCulture);
      return Punt;
    }
    public void ZetAfbeeldPunt(DhGePunt Punt)
    {
      if (Punt != null) ZetInfo(AfbeeldPuntInfo, Punt.WaardeToString(System.Globalization.CultureInfo.InvariantCulture));
      else if (mInfo.IndexOf(AfbeeldPuntInfo) >= 0) mInfo.RemoveAt(AfbeeldPuntInfo);
    }

    /// <summary>De geometriecontainer waar deze elementen (via hun ouders) in staan, of null.</summary>
    public DhGeGeometrie NaarContainer()
    {
      DhGeObject Ouder = Parent;
      while (Ouder != null && !(Ouder is DhGeGeometrie)) Ouder = Ouder.Parent;
      return Ouder as DhGeGeometrie;
    }
    #endregion

    #region Geometrische bewerkingen
    public virtual void Transformeer(DhGeTransformatie Trans)
    {
      foreach (DhGeElement Element in this) Element.Transformeer(Trans);
      ClearCurrency();
    }

    public DhGeBoundingBox GeefBoundingBox(int Schaal)
    {
      DhGeBoundingBox Box = new DhGeBoundingBox();
      foreach (DhGeElement Element in this)
      {
        if (!Element.SchaalSet[Schaal]) continue;
        DhGeBoundingBox B = Element.GeefBoundingBox(Schaal);
        if (B != null) Box.Verenig(B);
      }
      return Box;
    }

    /// <summary>Omhullende box van de elementen in de schaalset; maten, teksten en punten alleen als gevraagd.</summary>
    public DhGeBoundingBox GeefBoundingBox(bool MatenTellenMee, bool TekstenTellenMee, bool PuntenTellenMee, DhGeSchaalSet SchaalSet)
    {
      DhGeBoundingBox Box = new DhGeBoundingBox();
      foreach (DhGeElement Element in this)
      {
        if (!MatenTellenMee && (Element is DhGeMaatElement || Element is DhGeMaatDrager)) continue;
        if (!TekstenTellenMee && Element is DhGeTekstElement) continue;
        if (!PuntenTellenMee && Element is DhGe0DElement) continue;
        if (SchaalSet != null && Element.SchaalSet != null && Element.SchaalSet.And(SchaalSet).AllFalse) continue;
        DhGeBoundingBox B = Element.BoundingBox;
        if (B != null) Box.Verenig(B);
      }
      return Box;
    }
    /// <summary>De delen van alle elementen aan de negatieve kant van het vlak.</summary>
    public DhGeElementen KapAf(DhGeBasisVlakPlat Vlak)
    {
      DhGeElementen Res = CopyElementloos() as DhGeElementen;
      Res.Parent = Parent;
      foreach (DhGeElement Element in this) Res.AddRange(Element.KapAf(Vlak).ToList());
      return Res;
    }

    /// <summary>Elk element min de af te trekken elementen.</summary>
    public DhGeElementen GeefVerschil(DhGeElement AfTeTrekken)
    {
      DhGeElementen Res = new DhGeElementen();
      foreach (DhGeElement Element in this) Res.AddRange(Element.GeefVerschil(AfTeTrekken).ToList());
      return Res;
    }

    /// <summary>Snijdt alle elementen met elkaar en splitst ze in de snijpunten.</summary>
    public void SnijEnSplits()
    {
      for (int i = 0; i < Count; i++)
        for (int j = 0; j < Count; j++)
          if (i != j && this[i].BoundingBox != null && this[j].BoundingBox != null
              && this[i].BoundingBox.Overlapt(this[j].BoundingBox))
            this[i].SnijEnSplits(this[j]);
    }

    /// <summary>Plaatst elk element op een lijn; elementen zonder plaatsing vervallen.</summary>
    public virtual DhGeElementen PlaatsAlsLijn(DhGeGeometrie Container, DhGePolylijn Polylijn)
    {
      DhGeElementen Res = CopyElementloos() as DhGeElementen;
      Res.Parent = Container;
      foreach (DhGeElement Element in this)
      {
        DhGeElement Geplaatst = Element.PlaatsAlsLijn(Polylijn);
        if (Geplaatst != null) Res.Add(Geplaatst);
      }
      return Res;
    }
    /// <summary>Plaatst elk element op een oppervlak; elementen zonder plaatsing vervallen.</summary>
    public virtual DhGeElementen PlaatsAlsOppervlak(DhGeGeometrie Container, DhGeOppervlak Oppervlak)
    {
      DhGeElementen Res = CopyElementloos() as DhGeElementen;
      Res.Parent = Container;
      foreach (DhGeElement Element in this)
      {
        DhGeElement Geplaatst = Element.PlaatsAlsOppervlak(Oppervlak);
        if (Geplaatst != null) Res.Add(Geplaatst);
      }
      return Res;
    }

    public virtual DhGeRichtingen GeefVrijheidsRichtingen() { return new DhGeRichtingen(); }

    /// <summary>Kopieën van de elementen waarvan de hoogte variabel is.</summary>
    public DhGeElementen GeefElementenMetVariabeleHoogte()
    {
      DhGeElementen Res = new DhGeElementen();
      foreach (DhGeElement Element in this)
        if (Element.HoogteInfo != null && Element.HoogteInfo.ElementHoogteVariabel) Res.Add((DhGeElement)Element.Copy());
      return Res;
    }
    /// <summary>Geeft elementen met een variabele hoogte de vaste hoogte Hoogte.</summary>
    public void FixeerVariabeleHoogte(double Hoogte)
    {
      foreach (DhGeElement Element in this)
      {
        if (Element.HoogteInfo == null || !Element.HoogteInfo.ElementHoogteVariabel) continue;
        Element.HoogteInfo.ElementHoogte = Hoogte;
        Element.HoogteInfo.ElementHoogteVariabel = false;
      }
      ClearCurrency();
    }

    /// <summary>Zet elementen die een gevulde KoppelId hebben op nieuwe ids; gelijke ids blijven gelijk.</summary>
    public void ZetUniekeKoppelIds()
    {
      Dictionary<Guid, Guid> Nieuw = new Dictionary<Guid, Guid>();
      foreach (DhGeElement Element in this)
      {
        if (Element.KoppelId.Empty) continue;
        Guid Id;
        if (!Nieuw.TryGetValue(Element.KoppelId.Id, out Id)) Nieuw.Add(Element.KoppelId.Id, Id = Guid.NewGuid());
        Element.KoppelId = new DhGeObjectId(Id);
      }
    }

    /// <summary>Verwijder het element met dit object-id; false als het er niet in staat.</summary>
    public bool Remove(DhGeObjectId Id)
    {
      DhGeElement Element = this.FirstOrDefault(E => Id.Equals(E.ObjectId));
      return Element != null && Remove(Element);
    }
    #endregion

    #region Modelplaatsingen
    private IEnumerable<DhGeModelPlaatsing> Plaatsingen { get { return this.OfType<DhGeModelPlaatsing>().ToList(); } }

    /// <summary>Zet de elementen van alle modelplaatsingen in deze verzameling.</summary>
    public void PlaatsAfhankelijkeElementen()
    {
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen) Plaatsing.PlaatsAfhankelijkeElementen(this);
    }

    /// <summary>Zet de elementen van alle modelplaatsingen in Model.</summary>
    public void PlaatsAfhankelijkeElementen(DhGeElementen Model)
    {
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen) Plaatsing.PlaatsAfhankelijkeElementen(Model);
    }

    /// <summary>
    /// Zet de elementen die Filter toelaat in Model, te beginnen met die van deze lijst zelf (de plaatsing is dan null);
    /// een plaatsing die Filter niet toelaat wordt één niveau geplaatst en haar elementen worden zo verder bekeken.
    /// </summary>
    public void PlaatsAfhankelijkeElementenPartieel(DhGeElementen Model, Func<DhGeElement, DhGeModelPlaatsing, bool> Filter)
    {
      PlaatsAfhankelijkeElementenPartieel(Model, Filter, p => true);
    }
    /// <summary>Idem, alleen voor de plaatsingen die PlaatsingFilter toelaat.</summary>
    public void PlaatsAfhankelijkeElementenPartieel(DhGeElementen Model, Func<DhGeElement, DhGeModelPlaatsing, bool> Filter, Func<DhGeModelPlaatsing, bool> PlaatsingFilter)
    {
      foreach (DhGeElement Element in this.ToList())
        if (Filter(Element, null)) Model.Add((DhGeElement)Element.Copy());
        else if (Element is DhGeModelPlaatsing Plaatsing && PlaatsingFilter(Plaatsing)) PlaatsPartieel(Plaatsing, Model, Filter);
    }
    private void PlaatsPartieel(DhGeModelPlaatsing Plaatsing, DhGeElementen Model, Func<DhGeElement, DhGeModelPlaatsing, bool> Filter)
    {
      IDhGeModelDefinitie Definitie = Plaatsing.Code == "" ? null : Plaatsing.ZoekModelDefinitie();
      if (Definitie == null) return;
      DhGeElementen Geplaatst = (DhGeElementen)CopyElementloos();
      Geplaatst.Parent = Parent;
      // Eenmalig: de geneste plaatsingen komen als plaatsing terug, zodat Filter ze kan houden.
      Definitie.PlaatsAfhankelijkeElementen(Plaatsing, Geplaatst, Plaatsing.ObjectId, true, null);
      foreach (DhGeElement Element in Geplaatst.ToList())
        if (Filter(Element, Plaatsing)) Model.Add(Element);
        else if (Element is DhGeModelPlaatsing Genest) PlaatsPartieel(Genest, Model, Filter);
    }

    /// <summary>Verwijdert de elementen die door een modelplaatsing zijn gezet.</summary>
    public void VerwijderAfhankelijkeElementen()
    {
      for (int i = Count - 1; i >= 0; i--)
        if (!this[i].ModelPlaatsingId.Empty) RemoveAt(i);
    }
    public void VerwijderAfhankelijkeElementen(DhGeObjectId ModelPlaatsingId)
    {
      for (int i = Count - 1; i >= 0; i--)
        if (this[i].ModelPlaatsingId.Equals(ModelPlaatsingId)) RemoveAt(i);
    }
    public void VerwijderModelPlaatsingen()
    {
      for (int i = Count - 1; i >= 0; i--)
        if (this[i] is DhGeModelPlaatsing) RemoveAt(i);
    }
    /// <summary>
    /// Verwijdert de modelplaatsingen waarvan de code aan CodeFilter voldoet (wildcards mogen; leeg
    /// is alle) en, als LabelNaam gegeven is, die de tekstwaarde LabelWaarde onder LabelNaam hebben.
    /// </summary>
    public void VerwijderModelPlaatsingen(string CodeFilter, string LabelNaam, string LabelWaarde)
    {
      for (int i = Count - 1; i >= 0; i--)
      {
        DhGeModelPlaatsing Plaatsing = this[i] as DhGeModelPlaatsing;
        if (Plaatsing != null && VoldoetAan(Plaatsing, CodeFilter, LabelNaam, LabelWaarde)) RemoveAt(i);
      }
    }
    private static bool VoldoetAan(DhGeModelPlaatsing Plaatsing, string CodeFilter, string LabelNaam, string LabelWaarde)
    {
      if (!string.IsNullOrEmpty(CodeFilter))
      {
        if (DhWaarde.HeeftWildcard(CodeFilter) ? !DhWaarde.VoldoetAanWildcard(CodeFilter, Plaatsing.Code)
                                              : string.Compare(CodeFilter, Plaatsing.Code, true) != 0)
          return false;
      }
      return string.IsNullOrEmpty(LabelNaam) || Plaatsing.GeefTekstWaarde(LabelNaam) == (LabelWaarde ?? "");
    }

    /// <summary>Vervangt alle modelplaatsingen door hun elementen, die daarna los van de plaatsing staan.</summary>
    public void MaakElementenOnafhankelijk()
    {
      PlaatsAfhankelijkeElementen();
      VerwijderModelPlaatsingen();
      foreach (DhGeElement Element in this) Element.ModelPlaatsingId = new DhGeObjectId(Guid.Empty);
    }
    /// <summary>Maakt de elementen van de gegeven modelplaatsing los van die plaatsing.</summary>
    public void MaakElementenOnafhankelijk(DhGeObjectId ModelPlaatsingId)
    {
      foreach (DhGeElement Element in this)
        if (Element.ModelPlaatsingId.Equals(ModelPlaatsingId)) Element.ModelPlaatsingId = new DhGeObjectId(Guid.Empty);
    }

    public List<DhGeModelPlaatsing> GeefModelPlaatsingenMetCode(string ModelDefCode)
    {
      return GeefModelPlaatsingenMetCode(ModelDefCode, "", "");
    }
    public List<DhGeModelPlaatsing> GeefModelPlaatsingenMetCode(string ModelDefCode, string TekstNaam, string TekstWaarde)
    {
      return Plaatsingen.Where(p => VoldoetAan(p, ModelDefCode, TekstNaam, TekstWaarde)).ToList();
    }
    public List<DhGeModelPlaatsing> GeefModelPlaatsingenMetWildcard(string Wildcard)
    {
      return Plaatsingen.Where(p => DhWaarde.VoldoetAanWildcard(Wildcard, p.Code)).ToList();
    }
    /// <summary>
    /// Zoekt plaatsingen met de code, ook in de definities van de geplaatste modellen; Resultaat
    /// krijgt de gevonden plaatsingen erbij.
    /// </summary>
    public void GeefGenestePlaatsingen(string ModelDefCode, string TekstNaam, string TekstWaarde, List<DhGeModelPlaatsing> Resultaat)
    {
      GeefGenestePlaatsingen(ModelDefCode, TekstNaam, TekstWaarde, Resultaat, new HashSet<string>());
    }
    private void GeefGenestePlaatsingen(string ModelDefCode, string TekstNaam, string TekstWaarde, List<DhGeModelPlaatsing> Resultaat, HashSet<string> Bezocht)
    {
      DhGeGeometrie Container = NaarContainer();
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen)
      {
        if (VoldoetAan(Plaatsing, ModelDefCode, TekstNaam, TekstWaarde)) Resultaat.Add(Plaatsing);
        if (Container == null || Plaatsing.Code == "" || !Bezocht.Add(Plaatsing.Code)) continue;
        IDhGeModelDefinitie Def = Container.ModelDefinities[Plaatsing.Code];
        if (Def != null) Def.Elementen.GeefGenestePlaatsingen(ModelDefCode, TekstNaam, TekstWaarde, Resultaat, Bezocht);
      }
    }

    /// <summary>
    /// Hernoemt de plaatsingen met CodeBron (wildcards mogen) naar CodeDoel. Ontbreekt de definitie
    /// van CodeDoel in de eigen container, dan wordt hij uit een van de BronContainers gekopieerd.
    /// </summary>
    public void HernoemModelPlaatsingen(string CodeBron, string CodeDoel, List<DhGeGeometrie> BronContainers, List<string> NieuweCodes)
    {
      DhGeGeometrie Container = NaarContainer();
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen)
      {
        if (!VoldoetAan(Plaatsing, CodeBron, "", "")) continue;
        Plaatsing.Code = CodeDoel;
        if (!NieuweCodes.Contains(CodeDoel)) NieuweCodes.Add(CodeDoel);
        if (Container == null || Container.ModelDefinities[CodeDoel] != null || BronContainers == null) continue;
        DhGeGeometrie Bron = BronContainers.FirstOrDefault(b => b != null && b.ModelDefinities[CodeDoel] != null);
        if (Bron != null) Container.ModelDefinities.Add(Bron.ModelDefinities[CodeDoel].Copy() as IDhGeModelDefinitie);
      }
    }

    /// <summary>Verzamelt de codes van alle plaatsingen, ook die in de definities van geplaatste modellen.</summary>
    public void GeefAlleBenodigdeCodes(Dictionary<string, string> Codes)
    {
      DhGeGeometrie Container = NaarContainer();
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen)
      {
        if (Plaatsing.Code == "" || Codes.ContainsKey(Plaatsing.Code)) continue;
        Codes.Add(Plaatsing.Code, Plaatsing.Code);
        IDhGeModelDefinitie Def = Container == null ? null : Container.ModelDefinities[Plaatsing.Code];
        if (Def != null) Def.Elementen.GeefAlleBenodigdeCodes(Codes);
      }
    }

    public void ZetModelPlaatsingTekstWaarde(string ModelDefCode, string BronWaarde, string DoelWaarde)
    {
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen)
        if (Plaatsing.Code == ModelDefCode) Plaatsing.ZetTekstWaarde(BronWaarde, DoelWaarde);
    }

    public void ClearDefinitieCurrency(string Code)
    {
      foreach (DhGeModelPlaatsing Plaatsing in Plaatsingen)
        if (Plaatsing.Code == Code) Plaatsing.ClearCurrency();
    }
    #endregion

    #region Stijlen, materialen en parameters
    public void ZetStijlObjectIdsUitDef(DhGeGeometrie Container, DhGeInvalshoek Invalshoek)
    {
      foreach (DhGeElement Element in this) Element.ZetStijlObjectIdsUitDef(Container, Invalshoek);
    }

    /// <summary>Verzamelt de gebruikte afbeelddefinities (stijl en stijldefinitie) van alle elementen.</summary>
    public void GeefGebruikteDefinities(Dictionary<Guid, Guid> Definities)
    {
      foreach (DhGeElement Element in this)
        foreach (Guid Id in new[] { Element.StijlObjectId, Element.StijlDefObjectId })
          if (Id != Guid.Empty && !Definities.ContainsKey(Id)) Definities.Add(Id, Id);
    }

    /// <summary>
    /// Vervangt stijl-ids volgens de mappings; true als er iets vervangen is. WordtGebruikt krijgt
    /// per geplaatste code de code van deze definitie (als die gegeven is).
    /// </summary>
    public bool VervangStijlObjectIds(Guid MateriaalId, Dictionary<Guid, Guid> TekenstijlMappings, string Code, Dictionary<string, List<string>> WordtGebruikt)
    {
      bool Vervangen = false;
      foreach (DhGeElement Element in this)
      {
        if (Element.VervangStijlObjectIds(MateriaalId, TekenstijlMappings)) Vervangen = true;
        DhGeModelPlaatsing Plaatsing = Element as DhGeModelPlaatsing;
        if (Plaatsing == null || Plaatsing.Code == "" || Code == "" || WordtGebruikt == null) continue;
        List<string> Gebruikers;
        if (!WordtGebruikt.TryGetValue(Plaatsing.Code, out Gebruikers)) WordtGebruikt.Add(Plaatsing.Code, Gebruikers = new List<string>());
        if (!Gebruikers.Contains(Code)) Gebruikers.Add(Code);
      }
      return Vervangen;
    }

    public void ZetNietLeegMateriaal(DhGeObjectId Materiaal)
    {
      foreach (DhGeElement Element in this) Element.ZetNietLeegMateriaal(Materiaal);
    }
    public void ZoekMateriaalParameters(DhBasisGuidLijst MateriaalParameters)
    {
      foreach (DhGeElement Element in this) Element.ZoekMateriaalParameters(MateriaalParameters);
    }
    public void GeefElementenEnStijlDefsVanMateriaal(Guid MateriaalId, List<DhGeElement> MateriaalElementen, DhBasisGuidLijst StijlDefIds)
    {
      foreach (DhGeElement Element in this) Element.GeefElementenEnStijlDefsVanMateriaal(MateriaalId, MateriaalElementen, StijlDefIds);
    }
    public void ZoekTekstParameters(List<string> TekstParameters)
    {
      foreach (DhGeElement Element in this) Element.ZoekTekstParameters(TekstParameters);
    }
    /// <summary>De eerste tekstwaardecode bij de parameter in een tekstelement, anders "".</summary>
    public string ZoekTekstParameter(string ParameterNaam)
    {
      foreach (DhGeTekstElement Tekst in this.OfType<DhGeTekstElement>())
      {
        string Waarde = Tekst.ZoekTekstParameter(ParameterNaam);
        if (!string.IsNullOrEmpty(Waarde)) return Waarde;
      }
      return "";
    }

    public DhGeParameterPunt[] GeefParameterPunten()
    {
      return this.OfType<DhGeParameterPunt>().ToArray();
    }

    /// <summary>De verschillende schaalsets van de elementen (minstens één: alle schalen).</summary>
    protected List<DhGeSchaalSet> VerdeelInSchaalSets()
    {
      List<DhGeSchaalSet> Sets = new List<DhGeSchaalSet>();
      foreach (DhGeElement Element in this)
        if (Element.SchaalSet != null && !Sets.Any(s => s.Equals(Element.SchaalSet))) Sets.Add(Element.SchaalSet);
      if (Sets.Count == 0) Sets.Add(new DhGeSchaalSet(true));
      return Sets;
    }

    /// <summary>
    /// Parametriseert de elementen naar Nieuw: per schaalset een parametermotor met de
    /// parameterpunten en parameters. Bij een fout is het resultaat false en komt er null terug.
    /// </summary>
    protected DhGeElementen Parametriseer(DhGeElementen Nieuw, DhGeParameters Parameters, DhResultaat Resultaat)
    {
      Resultaat.Resultaat = true;
      DhGeParameterPunt[] Punten = GeefParameterPunten();
      List<DhGeSchaalSet> Sets = VerdeelInSchaalSets();
      List<DhGeParameterMotor> Motoren = new List<DhGeParameterMotor>();
      foreach (DhGeSchaalSet Set in Sets)
      {
        DhGeParameterMotor Motor = new DhGeParameterMotor();
        foreach (DhGeParameterPunt Punt in Punten.Where(p => !p.SchaalSet.And(Set).AllFalse))
        {
          Punt.ZetDefinitie(Motor, Resultaat);
          if (!Resultaat.Resultaat) return null;
        }
        Parameters.ZetDefinitie(Motor, Resultaat);
        if (!Resultaat.Resultaat) return null;
        if (!Motor.Evalueer())
        {
          Resultaat.Resultaat = false;
          Resultaat.Object = Motor;
          Resultaat.Melding = Motor.GeefFoutmelding();
          return null;
        }
        Motoren.Add(Motor);
      }
      foreach (DhGeElement Element in this)
      {
        if (Element is DhGeParameterPunt) continue;
        int Index = Sets.FindIndex(s => !Element.SchaalSet.And(s).AllFalse);
        DhGeElement Geparametriseerd = Element.Parametriseer(Motoren[Math.Max(Index, 0)]);
        if (Geparametriseerd != null) Nieuw.Add(Geparametriseerd);
      }
      return Nieuw;
    }
    #endregion

    #region Elementrelaties
    /// <summary>
    /// Zoekt voor elk paar elementen de eerste speciale relatie (inkorting, aansluiting, opening,
    /// afschuining, ...). Zonder container zijn er geen relaties.
    /// </summary>
    public List<DhGeElementRelatie> BepaalElementRelaties()
    {
      List<DhGeElementRelatie> Relaties = new List<DhGeElementRelatie>();
      DhGeGeometrie Container = NaarContainer();
      if (Container == null) return Relaties;
      for (int i = 0; i < Count; i++)
        for (int j = i + 1; j < Count; j++)
          foreach (var Detecteer in mRelatieDetectoren)
          {
            DhGeElementRelatie Relatie = Detecteer(this[i], this[j], Container);
            if (Relatie != null) { Relaties.Add(Relatie); break; }
          }
      return Relaties;
    }
    public void VerwerkElementRelaties(List<DhGeElementRelatie> Relaties)
    {
      DhGeGeometrie Container = NaarContainer();
      foreach (DhGeElementRelatie Relatie in Relaties) Relatie.Verwerk(Container);
    }
    #endregion

    public virtual DhGeElementen GeefAfbeeldModel()
    {
      DhGeElementen AfbeeldModel = (DhGeElementen)Copy();
      AfbeeldModel.Parent = Parent;
      AfbeeldModel.VerwerkElementRelaties(AfbeeldModel.BepaalElementRelaties());
      AfbeeldModel.PlaatsAfhankelijkeElementen();
      AfbeeldModel.VerwijderModelPlaatsingen();
      return AfbeeldModel;
    }

    public void VerwijderTekstElementen()
    {
      for (int i = Count - 1; i >= 0; i--)
        if (this[i] is DhGeTekstElement) RemoveAt(i);
    }
    public void VerwijderMaatElementen()
    {
      for (int i = Count - 1; i >= 0; i--)
        if (this[i] is DhGeMaatElement || this[i] is DhGeMaatDrager) RemoveAt(i);
    }
  }
}
