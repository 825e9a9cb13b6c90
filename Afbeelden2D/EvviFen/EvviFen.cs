#region NameSpaces
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using LorsaLin;
using FenleRex;
using Svg;
#endregion
namespace EvviFen {
  ///<summary>
  ///<para>Klasse om een <see cref='Dh2DWeergave'/>-weergave van een of meer 2D-modellen te serialiseren als een SVG-document ten behoeve van een SVG-weergave (viewer).
  ///De aanleverende applicatie is verplicht de SVG-elementen van het gegenereerde SVG-document toe te voegen aan een SVG-onderlegger.
  ///De onderlegger bepaalt gedurende de gehele levenscyclus de grootte (viewport) voor de SVG-weergave (viewer).
  ///Indien een gebruiker op de SVG-weergave heeft geklikt worden de selecteerbare elementen van de weergegeven elementen als ID's aan de helper geserveerd
  ///als onderdeel van het SVG-document.</para>
  ///<para>De SVG-weergave is een interactieve weergave van het model dat in een webbrowser wordt getoond.
  ///Door middel van scripts (JavaScript) kan er worden gepand en gezoomd (navigeren).
  ///Het kan selecteerbare elementen bevatten die met de muis kunnen worden aangeklikt.
  ///Het object ConversieSvgView handelt de serialisatie van het model naar SVG-opmaak af. De gegenereerde SVG-opmaak is geschikt voor webbrowsers,
  ///maar (nog) niet (direct) geschikt voor todruk op papier.</para></summary>
  public class ConversieSvgView : ConversieSvg {
    ///<summary>Standaard selectiekleur (wit).</summary>
    public Color SelectieKleur {
      get { return mSelectieKleur; }
      // Alpha is forced to 255, so a transparent or semi-transparent colour passed in is stored
      // fully opaque.
      set { mSelectieKleur = Color.FromArgb(255, value); }
    }
    private Color mSelectieKleur = Color.White;
    ///<summary>Geeft aan of selecteren is toegestaan.</summary>
    public bool SelectieToestaan {
      get { return mSelectieToestaan; }
      set { mSelectieToestaan = value; }
    }
    private bool mSelectieToestaan;
    ///<summary>Geeft aan of er per element geclusterd moet worden ten aanzien van geselecteerd/niet geselecteerd.
    ///Standaard wordt per Koppel-ID geclusterd. Voor maatlijnen met zowel een asymmetrische als een symmetrische
    ///lijnstijl is het echter beter om per element te werken. Het nadeel is geringe clustering ten behoeve
    ///van de netwerk-datastroom.</summary>
    public bool SelectiePerElement {
      get { return mSelectiePerElement; }
      set { mSelectiePerElement = value; }
    }
    private bool mSelectiePerElement;
    ///<summary>Geeft aan of de elementen aanklikbaar zijn.
    ///In casu kan dit alleen is combinatie met SelectieToestaan = true.</summary>
    protected override Boolean IsAanklikbaar { get { return SelectieToestaan; } }
    ///<summary>De selectie-ID's.</summary>
    private System.Collections.Generic.List<Guid> mSelectieIDs;
    private const string cSelAttr = "selidi";
    private const string cViewerScript = "SVGViewer";
    private const string cSelectScript = "SVGSelect";
    ///<summary>Geeft aan of de weergave navigeerbaar is. Navigeren is in- en uitzoomen en panning met scripts (JavaScript).</summary>
    public bool Navigeerbaar {
      get { return mNavigeerbaar; }
      set { mNavigeerbaar = value; }
    }
    private bool mNavigeerbaar = true;
    ///<summary>Geeft aan of de weergave navigeerbaar is met behulp van een gebruikersinterface (GUI).</summary>
    public bool NavigeerbaarMetUI {
      get { return mNavigeerbaarMetUI; }
      set { mNavigeerbaarMetUI = value; }
    }
    private bool mNavigeerbaarMetUI = true;
    ///<summary>De gebruikersinterface (GUI) voor navigatie. Indien deze niet wordt opgegeven wordt een standaard GUI gebruikt.</summary>
    public NavigatieUI NavigatieUI {
      get { return mNavigatieUI; }
      set { mNavigatieUI = value; }
    }
    private NavigatieUI mNavigatieUI;
    ///<summary>Een default constructor.</summary>
    public ConversieSvgView() : base() {
    }
    ///<summary>Constructor voor een niet-schaalbare SVG-weergave.</summary>
    ///<param name='Breedte'>De horizontale breedte.</param>
    ///<param name='Hoogte'>De verticale hoogte.</param>
    public ConversieSvgView(Int32 Breedte, Int32 Hoogte) : this() {
      this.Breedte = Breedte;
      this.Hoogte = Hoogte;
    }
    ///<summary>Schrijft de noodzakelijke scripts weg voor de <see cref='ConversieSvgView'/>.
    ///Deze scripts moeten aan het scripts-document worden gelinkt.
    ///Het aantal bestanden is afhankelijk van implementatie.</summary>
    ///<param name='Doelmap'>De map waarin de bestanden weggeschreven moeten worden.</param>
    public static void SchrijfScripts(String Doelmap) {
      var Scripts = new String[] {
                                        cQueryScript,
                                        cViewerScript,
                                        cNavScript,
                                        cNavUIScript,
                                        cSelectScript
                                      };
      SchrijfScripts(Doelmap, Scripts);
    }
    ///<summary><para>Serialiseert het opgegeven model (Model) als een SVG-document volgens de instellingen
    ///ten aanzien van natuurgetrouwe weergave (VasteLijndikte), standaardkleur van lijnen (Kleur)
    ///en te gebruiken namen en vulstijlen (AfbeeldDefinities). De serialisatie is gekoppeld aan
    ///de geldigheid van het bronmodel (Model).</para>
    ///<para>Het resultaat (SvgDocument) is generiek en selfstanding. Het kan worden geëxporteerd naar
    ///een bestandssysteem met gebruik van SvgDocument.Save(fileName, SvgFormatterEnum.Pretty).
    ///De in het SVG-document aanwezige CSS-opmaak is veilig en noodzakelijk voor correcte display nadat het via een
    ///webserver welke static content ondersteunt, aan een browser is aangeboden.</para></summary>
    ///<returns>Het resultaat (SvgDocument) is generiek en selfstanding.</returns>
    public Svg.SvgDocument Serialiseer() {
      return Serialiseer(null);
    }
    ///<summary><para>Serialiseert het opgegeven model (Model) als een SVG-document volgens de instellingen
    ///ten aanzien van natuurgetrouwe weergave (VasteLijndikte), standaardkleur van lijnen (Kleur)
    ///en te gebruiken namen en vulstijlen (AfbeeldDefinities). De serialisatie is gekoppeld aan
    ///de geldigheid van het bronmodel (Model).</para>
    ///<para>Het resultaat (SvgDocument) is generiek en selfstanding. Het kan worden geëxporteerd naar
    ///een bestandssysteem met gebruik van SvgDocument.Save(fileName, SvgFormatterEnum.Pretty).
    ///De in het SVG-document aanwezige CSS-opmaak is veilig en noodzakelijk voor correcte display nadat het via een
    ///webserver welke static content ondersteunt, aan een browser is aangeboden.</para></summary>
    ///<returns>Het resultaat (SvgDocument) is generiek en selfstanding.</returns>
    public SvgDocument Serialiseer(ScriptsCallbackDelegate ScriptsCallback) {
      //
      // Genereer het model
      SvgDocument Doc = GenereerModel();
      //
      // Voeg bovendien scripts (JavaScript) welke zoomen en panning mogelijk maken en,
      // indien gewenst, een gebruikersinterface voor navigatie, de noodzakelijke
      // cascade stylesheet en een script voor selecteren bij muisklikken. 
      if (this.Navigeerbaar && ScriptsCallback != null) {
        //
        // Maak een script-element voor naviger-scripts.
        ScriptsCallbackArgs Args = new ScriptsCallbackArgs();
        ScriptsCallback(Args);
        // Without a script location nothing is added, and width and height stay as GenereerModel
        // left them.
        if (Args.Locatie != null) {
          XmlElement DocElem = Doc.DocumentElement;
          var Script = MaakScriptElement(Doc, Args.Locatie, cNavScript);
          DocElem.AppendChild(Script);
          if (this.NavigeerbaarMetUI) {
            // A custom NavigatieUI takes precedence; otherwise the shared default is imported.
            var MetNavigeerUI = NavigatieUI ?? DefaultNavigatieUI;
            var NavUI = MetNavigeerUI.GeefDocument();
            // ImportNode with deep copy is needed because the GUI belongs to another XmlDocument
            // and cannot be appended directly.
            DocElem.AppendChild(Doc.ImportNode(NavUI.DocumentElement, true));
            Script = MaakScriptElement(Doc, Args.Locatie, cNavUIScript);
            DocElem.AppendChild(Script);
          }
          // Width and height are only set on the navigable path; a document without scripts keeps
          // the size from GenereerModel.
          DocElem.SetAttribute("width", Svg.Common.ToLengthString(this.Breedte));
          DocElem.SetAttribute("height", Svg.Common.ToLengthString(this.Hoogte));
          if (this.SelectieToestaan) {
            Script = MaakScriptElement(Doc, Args.Locatie, cSelectScript);
            DocElem.AppendChild(Script);
            //
            // Voeg de selectie-CSS toe aan de definities.
            ((DocElem.SelectSingleNode("defs") as XmlElement)).AppendChild(MaakSelectieCSS(Doc, SelectieKleur));
          }
        }
      }
      return Doc;
    }
    ///<summary>Genereert het model in het Doc-argument en hangt deze aan het Container-element.</summary>
    protected override void Genereer(SvgDocument Doc, ContainerElement Container) {
      //
      // Houd de selectie-ID's bij indien selecteren is toegestaan.
      mSelectieIDs = null;
      if (SelectieToestaan) {
        mSelectieIDs = new List<Guid>();
      }
      //
      // Genereer het model.
      base.Genereer(Doc, Container);
      //
      // Genereer JavaScript
      if (mSelectieIDs != null) {
        // IDs are written in "N" format (32 hex digits, no dashes) inside single quotes; that
        // format cannot contain a quote, so no escaping is needed.
        var SelectieIDsScript = new Svg.ScriptElement(Doc, Svg.ScriptElement.ContentTypes.JavaScript,
          String.Format("var gSelIDs = [{0}];",
            String.Join(",", mSelectieIDs.ConvertAll((ID) => { return "'" + ID.ToString("N") + "'"; }))));
        Container.AppendChild(Doc.CreateComment("Selectie-ID's"));
        Container.AppendChild(SelectieIDsScript);
        // Cleared so a later Genereer call for a single element does not keep adding IDs to a list
        // whose script has already been written.
        mSelectieIDs = null;
      }
    }
    ///<summary>Genereert een SVG-element (BaseElement) voor het opgegeven geometrie-element (GeomElement).
    ///Aan het element wordt, indien van toepassing, tevens het attribuut selidi toegevoegd welke
    ///in het SVG-document verwijst naar de JavaScript-uitdrukking gSelIDs[selidi].</summary>
    ///<param name='Doc'>De basis van waaruit het SVG-document wordt ontwikkeld</param>
    ///<param name='GeomElement'>Het geometrie-element.</param>
    ///<param name='GeomElementType'>Het type geometrie-element.</param>
    ///<param name='Weergave'>De weergavewijze.</param>
    ///<param name='Schaal'>De weergaveschaal.</param>
    ///<param name='WeergaveFilter'>De weergavefilters zoals dikte van lijnen, maatlijnstijl en symboliek.</param>
    ///<returns>Het SvgElement dat in het SVG-document moet worden geschreven.</returns>
    protected override BaseElement Genereer(SvgDocument Doc, DhGeometrie.DhGeElement GeomElement, ElementFilters GeomElementType,
                                            WeergaveWijze Weergave, Int32 Schaal, WeergaveFilters WeergaveFilter) {
      BaseElement SvgElement = base.Genereer(Doc, GeomElement, GeomElementType, Weergave, Schaal, WeergaveFilter);
      if (SvgElement != null && mSelectieIDs != null) {
        var ID = SelectiePerElement ? GeomElement.ObjectId.Id : GeomElement.KoppelId.Id;
        // A Koppel-ID shared by several elements is stored once, so all of them get the same
        // selidi index; with SelectiePerElement the ObjectId is used and indices are rarely
        // shared. Example: IDs A, B, A give selidi 0, 1, 0 and gSelIDs holds two entries.
        var I = mSelectieIDs.IndexOf(ID);
        if (I == -1) {
          I = mSelectieIDs.Count;
          mSelectieIDs.Add(ID);
        }
        // selidi is an index into the gSelIDs array written after generation, so the order of
        // mSelectieIDs must not change between here and the script emission.
        SvgElement.SetAttribute(cSelAttr, I.ToString());
      }
      return SvgElement;
    }
  }
  ///<summary><para>Klasse om een 2D-model te serialiseren als SVG-content ten behoeve van een SVG-editor.
  ///Dit document is geoptimaliseerd voor wijzigingen aan het document aan de client- en serverzijde.
  ///Een besluit tot implementatie van een fragment is een keuze van de aanleverende applicatie.</para>
  ///<para>De SVG-editor is een interactieve weergave van het model dat in een webbrowser wordt getoond.
  ///Door middel van scripts (JavaScript) kan er worden gepand en gezoomd (navigeren), elementen worden
  ///verplaatst en nieuwe elementen worden ingevoegd.
  ///Het object ConversieSvgEdit handelt de serialisatie van het model naar SVG-opmaak af en serialiseert
  ///SVG-model-elementfragmenten op aanvraag van de IDs van elementen.
  ///De gegenereerde SVG-opmaak is geschikt voor webbrowsers, maar (nog) niet (direct) geschikt voor todruk op papier.</para></summary>
  public class ConversieSvgEdit : ConversieSvg {
    ///<summary>Geeft aan of er op de elementen geklikt mag worden (voor elementselectie).
    ///De verwerking van de serialisatie is hierop gebaseerd.</summary>
    protected override Boolean IsAanklikbaar { get { return mIsAanklikbaar; } }
    private Boolean mIsAanklikbaar;
    ///<summary>De gebruikersinterface (GUI) voor navigatie. Indien deze niet wordt opgegeven wordt een standaard GUI gebruikt.</summary>
    public NavigatieUI NavigatieUI {
      get { return mNavigatieUI; }
      set { mNavigatieUI = value; }
    }
    private NavigatieUI mNavigatieUI;
    private const string cModElemId = "_modifiable";
    private const string cOverlayElemId = "_overlay";
    private const string cSelAttr = "selid";

    private const string cEditorScript = "SVGEditor";
    private const string cModScript = "SVGModify";
    private const string cConfineScript = "SVGConfine";

    ///<summary>Een default constructor.</summary>
    public ConversieSvgEdit() {
      SvgDocument markerDoc = new SvgDocument();
      foreach (DhGeometrie.DhGe0DElement Marker in new List<DhGeometrie.DhGe0DElement> {
        new DhGeometrie.DhGeParameterRekPunt(),
        new DhGeometrie.DhGeParameterSchaalPunt(),
        new DhGeometrie.DhGeParameterAfrondingsPunt(),
        new DhGeometrie.DhGeParameterStraalPunt(),
        new DhGeometrie.DhGeParameterRotatiePunt(),
        new DhGeometrie.DhGeReferentiePunt(),
        new DhGeometrie.DhGeAanklikPunt(),
        new DhGeometrie.DhGeControlePunt(),
        new DhGeometrie.DhGeInvoegPunt(),
        new DhGeometrie.DhGe0DElement()
      }) {
        MaakMarkeerpunt(markerDoc, Marker);
      }
    }
    ///<summary>Constructor voor een niet-schaalbare SVG-weergave.</summary>
    ///<param name='Breedte'>De horizontale breedte.</param>
    ///<param name='Hoogte'>De verticale hoogte.</param>
    public ConversieSvgEdit(Int32 Breedte, Int32 Hoogte) : this() {
      this.Breedte = Breedte;
      this.Hoogte = Hoogte;
    }
    ///<summary><para>Schrijft de noodzakelijke scripts weg voor de <see cref='ConversieSvgEdit'/>.</para>
    ///<para>Deze scripts moeten aan het scripts-document worden gelinkt.</para></summary>
    ///<param name='Doelmap'>De map waarin de bestanden weggeschreven moeten worden.</param>
    public static void SchrijfScripts(String Doelmap) {
      var Scripts = new String[] {
                                        cQueryScript,
                                        cEditorScript,
                                        cNavScript,
                                        cNavUIScript,
                                        cModScript,
                                        cConfineScript
                                      };
      SchrijfScripts(Doelmap, Scripts);
    }
    ///<summary><para>Serialiseert het opgegeven model (Model) als een SVGDocument volgens de instellingen
    ///ten aanzien van natuurgetrouwe weergave (VasteLijndikte), standaardkleur van lijnen (Kleur)
    ///en te gebruiken namen en vulstijlen (AfbeeldDefinities). De serialisatie is gekoppeld aan
    ///de geldigheid van het bronmodel (Model).</para>
    ///<para>Het resultaat (SvgDocument) is generiek en selfstanding. Het kan worden geëxporteerd naar
    ///een bestandssysteem met gebruik van SvgDocument.Save(fileName, SvgFormatterEnum.Pretty).
    ///De in het SVGDocument aanwezige CSS-opmaak is veilig en noodzakelijk voor correcte display nadat het via een
    ///webserver welke static content ondersteunt, aan een browser is aangeboden.</para>
    ///<para>Het document geeft niet de interactiviteit van audio- en video-opmaak.</para>
    ///<para>Het resultaat bevat bovendien scripts (JavaScript) welke wijzigingen van modelelementen en
    ///het toevoegen daarvan mogelijk maken.</para></summary>
    ///<param name='ScriptsCallback'>Een delegate gericht op extern leveren van de scriptslocatie.</param>
    ///<returns>Het resultaat (SvgDocument) is generiek en selfstanding.</returns>
    public SvgDocument Serialiseer(ScriptsCallbackDelegate ScriptsCallback) {
      return Serialiseer(ScriptsCallback, null);
    }
    ///<summary><para>Serialiseert het opgegeven model (Model) als een SVGDocument volgens de instellingen
    ///ten aanzien van natuurgetrouwe weergave (VasteLijndikte), standaardkleur van lijnen (Kleur)
    ///en te gebruiken namen en vulstijlen (AfbeeldDefinities). De serialisatie is gekoppeld aan
    ///de geldigheid van het bronmodel (Model).</para>
    ///<para>Het resultaat (SvgDocument) is generiek en selfstanding. Het kan worden geëxporteerd naar
    ///een bestandssysteem met gebruik van SvgDocument.Save(fileName, SvgFormatterEnum.Pretty).
    ///De in het SVGDocument aanwezige CSS-opmaak is veilig en noodzakelijk voor correcte display nadat het via een
    ///webserver welke static content ondersteunt, aan een browser is aangeboden.</para>
    ///<para>Het document geeft niet de interactiviteit van audio- en video-opmaak.</para>
    ///<para>Het resultaat bevat bovendien scripts (JavaScript) welke wijzigingen van modelelementen en
    ///het toevoegen daarvan mogelijk maken.</para></summary>
    ///<param name='ScriptsCallback'>Een delegate gericht op extern leveren van de scriptslocatie.</param>
    ///<param name='PictogramDefinities'>Beeltenissen die direct aan het SVG-document moeten worden toegevoegd.</param>
    ///<returns>Het resultaat (SvgDocument) is generiek en selfstanding.</returns>
    public Svg.SvgDocument Serialiseer(ScriptsCallbackDelegate ScriptsCallback, List<PictogramDefinitie> PictogramDefinities) {
      //
      // Naviger vereist JavaScript-interactie dus foutmelding indien niet gespecificeerd.
      if (ScriptsCallback == null) {
        // Unlike the viewer, the editor cannot work without navigation scripts, so a missing
        // callback is an error instead of a plain document.
        throw new ArgumentNullException("Geen script-callback aangeleverd.");
      }
      //
      // Genereer het model
      var Doc = GenereerModel();
      //
      // Krijg map van script-bestanden.
      ScriptsCallbackArgs Args = new ScriptsCallbackArgs();
      ScriptsCallback(Args);
      // The callback may leave Locatie null; that is also an error here because every script
      // element needs a location.
      if (Args.Locatie == null) {
        throw new InvalidOperationException("Geen map voor script-bestanden aangeleverd.");
      }
      //
      // Voeg een script-element met transformatie-informatie toe.
      XmlElement DocElem = Doc.DocumentElement;
      // Assumes GenereerModel always produces an element with the navigation id; otherwise
      // ModelElem is null and the prepend below throws.
      XmlElement ModelElem = ((DocElem.SelectSingleNode("*[@id='" + cNavElemId + "']")) as XmlElement);
      // Six components of the 2D affine transform in matrix order a, b, c, d, e, f: the 2x2 linear
      // part from rows 0..1 and columns 0..1 and the translation from column 3. Client scripts use
      // them to map model coordinates to document coordinates.
      var Transformatie = new List<float> { (float)mVanModelNaarViewport.GeefVeld(0, 0),
                                                        (float)mVanModelNaarViewport.GeefVeld(1, 0),
                                                        (float)mVanModelNaarViewport.GeefVeld(0, 1),
                                                        (float)mVanModelNaarViewport.GeefVeld(1, 1),
                                                        (float)mVanModelNaarViewport.GeefVeld(0, 3),
                                                        (float)mVanModelNaarViewport.GeefVeld(1, 3) };
      var TransformatieScript = new Svg.ScriptElement(Doc, Svg.ScriptElement.ContentTypes.JavaScript,
        String.Format("var gModelToDocumentTrans = [{0}];",
          String.Join(",", Transformatie.ConvertAll((Comp) => { return Svg.Common.ToScalarString(Comp, 6); }))));
      // Prepending puts the comment before the script, because the comment is prepended last.
      ModelElem.PrependChild(TransformatieScript);
      ModelElem.PrependChild(Doc.CreateComment("Transformatie van model naar viewport"));
      var ModifyElem = new Svg.GElement(Doc, cModElemId);
      // The empty modifiable group comes after the generated model, so elements added by the
      // client are drawn above it.
      ModelElem.AppendChild(ModifyElem);
      var PictogramsElem = MaakPictogrammenElement(Doc, PictogramDefinities);
      if (PictogramsElem != null) {
        // The overlay follows the modifiable group and only exists when at least one pictogram
        // produced a symbol.
        var OverlayElem = new Svg.GElement(Doc, cOverlayElemId);
        ModelElem.AppendChild(OverlayElem);
        OverlayElem.AppendChild(PictogramsElem);
      }
      //
      // Voeg bovendien scripts (JavaScript) welke zoomen, markeren en panning mogelijk maken en
      // een gebruikersinterface voor navigatie toe.
      var Script = MaakScriptElement(Doc, Args.Locatie, cNavScript);
      DocElem.AppendChild(Script);
      Script = MaakScriptElement(Doc, Args.Locatie, cNavUIScript);
      DocElem.AppendChild(Script);
      var MetNavigeerUI = NavigatieUI ?? DefaultNavigatieUI;
      var NavUI = MetNavigeerUI.GeefDocument();
      DocElem.AppendChild(Doc.ImportNode(NavUI.DocumentElement, true));
      Script = MaakScriptElement(Doc, Args.Locatie, cModScript);
      DocElem.AppendChild(Script);
      // Width and height are set last, after the navigation GUI has been imported.
      DocElem.SetAttribute("width", Svg.Common.ToLengthString(this.Breedte));
      DocElem.SetAttribute("height", Svg.Common.ToLengthString(this.Hoogte));
      return Doc;
    }
    ///<summary><para>Serialiseert het opgegeven geometrie-element (ID) als SVG-markup in
    ///de context van een reeds geserialiseerd SVG-document.</para>
    ///<para>Het resultaat (XmlElement) is contextueel, voegt zich in bij de standaardisatie
    ///van uitwisseling en wordt zonder nadere transformatie in een SVG-document geplaatst met
    ///als header de doorgegeven ID.</para></summary>
    ///<param name='FragmentID'>De ID als 32 hex-cijfers.</param>
    ///<returns>Het geometrie-element als SVG-model-element in het model.</returns>
    public XmlElement Serialiseer(DhGeometrie.DhGeObjectId FragmentID) {
      // A null ID becomes a null string, which IsValidID rejects with a FormatException.
      var ID = FragmentID == null ? null : FragmentID.Id.ToString("N");
      return Serialiseer(ID);
    }
    ///<summary><para>Serialiseert het opgegeven geometrie-element (ID) als SVG-markup in
    ///de context van een reeds geserialiseerd SVG-document.</para>
    ///<para>Het resultaat (XmlElement) is contextueel, voegt zich in bij de standaardisatie
    ///van uitwisseling en wordt zonder nadere transformatie in een SVG-document geplaatst met
    ///als header de doorgegeven ID.</para></summary>
    ///<param name='FragmentID'>De ID.</param>
    ///<returns>Het geometrie-element als SVG-model-element in het model.</returns>
    public XmlElement Serialiseer(Guid FragmentID) {
      var ID = FragmentID.ToString("N");
      return Serialiseer(ID);
    }
    ///<summary><para>Serialiseert het opgegeven geometrie-element (ID) als SVG-markup in
    ///de context van een reeds geserialiseerd SVG-document.</para>
    ///<para>Het resultaat (XmlElement) is contextueel, voegt zich in bij de standaardisatie
    ///van uitwisseling en wordt zonder nadere transformatie in een SVG-document geplaatst met
    ///als header de doorgegeven ID.</para>
    ///<para>De ID bestaat uit ten hoogste 32 tekens.</para></summary>
    ///<param name='FragmentID'>De ID.</param>
    ///<returns>Het geometrie-element als SVG-model-element in het model.</returns>
    public XmlElement Serialiseer(String FragmentID) {
      // The transform is only available after a full document has been serialised; a fragment uses
      // the same mapping so it lines up with that document.
      if (mVanModelNaarViewport == null) {
        throw new InvalidOperationException("Er kan geen documentfragment gemaakt worden voordat er een " +
                                              "onderleggerdocument is gemaakt.");
      }
      if (!IsValidID(FragmentID)) {
        throw new FormatException("Geen geldige ID aangeleverd.");
      }
      var Doosje = new DhGeometrie.DhGeBoundingBox();
      foreach (DeelModel Model in Modellen) {
        // The box covers all models, not just the requested element, so the fragment gets the same
        // bounds as the whole drawing.
        Doosje.Verenig(Model.GeefBoundingBox(Schaal, false));
      }
      // An empty model gives null, which is also returned when no child element is generated.
      if (Doosje.Empty) {
        return null;
      }
      //
      // Het gebruikt de transformatie welke is berekend ten behoeve van het document,
      // en transformeert het omhullende doosje van model- naar documentcoördinaten.
      Doosje = Doosje.Transformeer(mVanModelNaarViewport);
      //
      // Maak een los document
      var Doc = new SvgDocument();
      var ModelElemFrag = new Svg.GElement(Doc);
      // The fragment carries its own default namespace declaration so it can be inserted into
      // another SVG document as it stands.
      ModelElemFrag.SetAttributeNode(SvgDocument.CreateDefaultNamespaceDeclaration(Doc));
      ModelElemFrag.SetAttribute("x", Svg.Common.ToLengthString((float)Doosje.XMin));
      ModelElemFrag.SetAttribute("y", Svg.Common.ToLengthString((float)Doosje.YMin));
      ModelElemFrag.SetAttribute("width", Svg.Common.ToLengthString((float)Doosje.Lengte));
      ModelElemFrag.SetAttribute("height", Svg.Common.ToLengthString((float)Doosje.Hoogte));
      // The requested ID is written as selid on the fragment root so the client can locate where
      // it belongs.
      ModelElemFrag.SetAttribute(cSelAttr, FragmentID);
      //
      // Genereer het model
      mMarkerTabel = new Dictionary<DhGeometrie.MaatlijnSymboolType, Dictionary<StyleAttribute, String>>();
      // Clickability is switched on only while generating the fragment; outside this window the
      // editor produces non-clickable elements.
      mIsAanklikbaar = true;
      Genereer(Doc, ModelElemFrag);
      mIsAanklikbaar = false;
      if (ModelElemFrag.SelectNodes("child::*").Count == 0) {
        return null;
      }
      //
      // Indien aanwezig maak fragment voor markeerpunten
      if (mMarkerTabel.Count > 0) {
        var MarkerElem = new Svg.DefsElement(Doc);
        ModelElemFrag.AppendChild(MarkerElem);
        foreach (DhGeometrie.MaatlijnSymboolType Properties in mMarkerTabel.Keys) {
          foreach (var Stijlen in mMarkerTabel[Properties]) {
            MarkerElem.AppendChild(MaakMarker(Doc, Stijlen.Value, Stijlen.Key, Properties));
          }
        }
      }
      return ModelElemFrag;
    }
    /// <summary>
    /// Rejects IDs that would clash with internal ids starting with an underscore (such as
    /// _modifiable, _overlay, _p_), that have surrounding spaces, or contain quotes or plus signs,
    /// which could break a quoted selector or script literal. At most 32 characters, the length of
    /// a Guid in "N" format.
    /// </summary>
    private bool IsValidID(String ID) {
      return !String.IsNullOrWhiteSpace(ID) &&
             ID.Length <= 32 &&
             !ID.StartsWith("_") &&
             !ID.StartsWith(" ") && !ID.EndsWith(" ") &&
             ID.IndexOfAny(new Char[] { '\'', '\"', '+' }) == -1;
    }
    ///<summary>Maakt een definitie-element met de pictogrammen voor het SVG-document.</summary>
    private BaseElement MaakPictogrammenElement(SvgDocument Doc, List<PictogramDefinitie> PictogramDefinities) {
      //
      // Verwerk definities
      if (PictogramDefinities == null || PictogramDefinities.Count == 0) {
        return null;
      }
      var DefsElem = new DefsElement(Doc);
      // Names are bytes; the first definition with a given name wins and later definitions with
      // the same name are skipped.
      var HandledNames = (new List<Byte>());
      foreach (var PictogramDef in PictogramDefinities) {
        // A definition without a Normal state is skipped entirely.
        if (!HandledNames.Contains(PictogramDef.Naam) && PictogramDef.IsCompleet) {
          foreach (var StateAndContent in PictogramDef.BeeltenisBijStaat) {
            var State = StateAndContent.Key;
            // Example: name 5 in state Hot gives the id "_p_5_hot"; the state attribute holds its
            // number, 3.
            var Id = String.Format(PictogramDefinitie.cIdFormat, PictogramDef.Naam, State.ToString("F").ToLowerInvariant());
            var symbol = new SymbolElement(Doc, Id);
            symbol.SetAttribute(PictogramDefinitie.cNaamAttr, PictogramDef.Naam.ToString());
            symbol.SetAttribute(PictogramDefinitie.cStaatAttr, State.ToString("D"));
            // Met ankerpunt.
            DhGeometrie.DhGePunt Ankerpunt = null;
            if (StateAndContent.Value is Tuple<DeelModel, DhGeometrie.DhGeDefinities, Int32, DhGeometrie.DhGePunt>) {
              var ContentT4 = StateAndContent.Value as Tuple<DeelModel, DhGeometrie.DhGeDefinities, Int32, DhGeometrie.DhGePunt>;
              var Model = ContentT4.Item1;
              var AfbeeldDefinities = ContentT4.Item2;
              var Schaal = ContentT4.Item3;
              Ankerpunt = ContentT4.Item4;
              //
              // Bepaal de afmetingen op basis van de verhoudingen van het Model.
              var BoundingBox = Model.GeefBoundingBox(Schaal, false);
              // Width is fixed at 256 and height follows the model's aspect ratio. Example: a box
              // of 40 by 30 gives a factor of 1.333 and a height of Ceiling(192.0) = 192. Add
              // rejects boxes thinner than 0.001, so the division cannot be by zero.
              double VormFactor = BoundingBox.Lengte / BoundingBox.Hoogte;
              var Breedte = 256;
              var Hoogte = (Int32)Math.Ceiling(Breedte / VormFactor);
              //
              // Configureer conversiedefinitie
              var ConversieV1 = new ConversieSvgEdit {
                Breedte = Breedte,
                Hoogte = Hoogte
              };
              ConversieV1.Modellen.Add(Model);
              ConversieV1.AfbeeldDefinities = AfbeeldDefinities;
              ConversieV1.Schaal = Schaal;
              ConversieV1.VasteLijndikte = false;
              ConversieV1.ElementFilter = ElementFilters.Elementen2D | ElementFilters.Tekstelementen | ElementFilters.Elementen1D;
              ConversieV1.WeergaveFilter = WeergaveFilters.Lijnen |//tot en met symbolen bij maatlijnen.
                                           WeergaveFilters.Omlijningen |
                                           WeergaveFilters.Vlakvullingen;
              //
              // Bereken
              Boolean OutOfRange;
              ConversieV1.BerekenConversie(out OutOfRange);
              // A pictogram whose conversion is out of range is skipped for this state without an
              // error.
              if (OutOfRange) {
                continue;
              }
              //
              // Genereer het model in het symbool-element met een passende viewBox.
              Rectangle ModelRect = new Rectangle(0, 0, ConversieV1.Breedte, ConversieV1.Hoogte);
              symbol.AddAttribute(new ViewBoxAttribute(ModelRect));
              // This sets the flag of ConversieV1, which generates the symbol.
              ConversieV1.mIsAanklikbaar = true;
              ConversieV1.Genereer(Doc, symbol);
              ConversieV1.mIsAanklikbaar = false;
              if (symbol.SelectNodes("child::*").Count == 0) {
                continue;
              }
              // The XPath //comment() searches the whole owner document, so comments outside this
              // symbol are removed as well.
              foreach (XmlNode CommentNode in symbol.SelectNodes("//comment()")) {
                CommentNode.ParentNode.RemoveChild(CommentNode);
              }
              //
              // Vanuit een SVG-document
            } else if (StateAndContent.Value is Tuple<SvgDocument, DhGeometrie.DhGePunt>) {
              var ContentT2 = StateAndContent.Value as Tuple<SvgDocument, DhGeometrie.DhGePunt>;
              var GenDoc = ContentT2.Item1;
              var SvgElement = GenDoc.DocumentElement;
              if (SvgElement == null || SvgElement.IsEmpty || SvgElement.Name != "svg") {
                continue;
              }
              Ankerpunt = ContentT2.Item2;
              //
              // Neem de onderliggende elementen van het ene svg-document in het andere op.
              XmlNodeList BodyElements = SvgElement.SelectNodes("child::*");
              if (BodyElements.Count == 0) {
                continue;
              }
              //
              // Kopieer de onderliggende elementen van het document.
              foreach (XmlNode n in BodyElements) {
                symbol.AppendChild(Doc.ImportNode(n, true));
              }
              //
              // Neem viewport mee! Anders krijg je onder wellicht een nieuw viewport in het viewport en kan het
              // opschalen van het icoon, de afmetingen van o.a. de pijlsymbolen en de viewport lelijk/onleesbaar worden.
              var SvgViewBox = SvgElement.Attributes["viewBox"];
              if (SvgViewBox == null) {
                continue;
              }
              // Copying the source viewBox keeps the icon scaled within its own coordinate system
              // inside the symbol.
              symbol.SetAttributeNode(Doc.ImportNode(SvgViewBox, false) as XmlAttribute);
              //
              // Verwijder scripts en aanroepen van scripts.
              BodyElements = symbol.SelectNodes("//" + "script");
              foreach (XmlNode n in BodyElements) {
                n.ParentNode.RemoveChild(n);
              }
              BodyElements = symbol.SelectNodes("//@*[starts-with(name(), 'on')]");
              foreach (XmlAttribute a in BodyElements) {
                a.OwnerElement.RemoveAttributeNode(a);
              }
            } else {
              throw new InvalidCastException("Onbekende opslag van beeltenis.");
            }
            //
            // Ankerpunt bestaat bij normale staat
            if (State == PictogramDefinitie.Staten.Normal && Ankerpunt != null) {
              symbol.SetAttribute(PictogramDefinitie.cAnkerXAttr, Ankerpunt.x.ToString("0.###", NumberFormatInfo.InvariantInfo));
              symbol.SetAttribute(PictogramDefinitie.cAnkerYAttr, (-Ankerpunt.y).ToString("0.###", NumberFormatInfo.InvariantInfo));
            }
            DefsElem.AppendChild(symbol);
          }
          HandledNames.Add(PictogramDef.Naam);
        }
      }
      //
      // Geef terug als inhoudelijk definitief
      if (DefsElem.HasChildNodes) {
        // The shadow filter is only added when at least one symbol was produced, and it goes
        // before the symbols with the comment at the very front.
        XmlElement Filter = Doc.CreateElement("filter");
        Filter.SetAttribute("id", "_f_shadow");
        Filter.SetAttribute("width", "150%"); Filter.SetAttribute("height", "150%");
        //
        // Blur
        XmlElement Elem1 = Doc.CreateElement("feGaussianBlur");
        Elem1.SetAttribute("in", "SourceAlpha"); Elem1.SetAttribute("stdDeviation", "2"); Elem1.SetAttribute("result", "blur");
        Filter.AppendChild(Elem1);
        //
        // Offset
        Elem1 = Doc.CreateElement("feOffset");
        Elem1.SetAttribute("in", "blur"); Elem1.SetAttribute("dx", "2"); Elem1.SetAttribute("dy", "2"); Elem1.SetAttribute("result", "offsetBlur");
        Filter.AppendChild(Elem1);
        //
        // Merge
        Elem1 = Doc.CreateElement("feMerge");
        XmlElement Elem2 = Doc.CreateElement("feMergeNode");
        Elem2.SetAttribute("in", "offsetBlur");
        Elem1.AppendChild(Elem2);
        Elem2 = Doc.CreateElement("feMergeNode");
        Elem2.SetAttribute("in", "SourceGraphic");
        Elem1.AppendChild(Elem2);
        Filter.AppendChild(Elem1);
        DefsElem.PrependChild(Filter);
        DefsElem.PrependChild(Doc.CreateComment("Pictogramdefinities"));
        return DefsElem;
      } else {
        return null;
      }
    }
    ///<summary>Maakt het gebruik van pictogrammenmodellen of svg-documenten mogelijk in een SVG-editor-document.</summary>
    public class PictogramDefinitie {
      ///<summary>De pictogrambeeltenis bij de staat.</summary>
      internal Dictionary<Staten, Object> BeeltenisBijStaat { get { return mBeeltenisBijStaat; } }
      private Dictionary<Staten, Object> mBeeltenisBijStaat = new Dictionary<Staten, Object>();
      ///<summary>Is het pictogram volledig gedefinieerd.</summary>
      public Boolean IsCompleet { get { return mBeeltenisBijStaat.ContainsKey(Staten.Normal); } }
      ///<summary>De naam.</summary>
      public Byte Naam { get { return mNaam; } }
      private Byte mNaam;
      internal const String cIdFormat = "_p_{0}_{1}";
      internal const String cNaamAttr = "name";
      internal const String cStaatAttr = "state";
      internal const String cAnkerXAttr = "ax";
      internal const String cAnkerYAttr = "ay";
      ///<summary>Definieert een nieuw pictogram met de opgegeven naam.</summary>
      ///<param name='Naam'>De naam.</param>
      public PictogramDefinitie(Byte Naam) {
        mNaam = Naam;
      }
      ///<summary>Voegt een icoon-model toe voor de normale staat met het opgegeven ankerpunt.</summary>
      ///<param name='Model'>Het pictogram-model.</param>
      ///<param name='AfbeeldDefinities'>De afbeelddefinities met symbolen voor de maatlijn(en).</param>
      ///<param name='Schaal'>De schaal waarop het model wordt beschouwd.</param>
      ///<param name='Ankerpunt'>Een optioneel ankerpunt.</param>
      public void Add(DhGeometrie.DhGe2DModel Model, DhGeometrie.DhGeDefinities AfbeeldDefinities, Int32 Schaal,
                      DhGeometrie.DhGePunt Ankerpunt = null) {
        if (Model == null || Model.Count == 0) {
          throw new ArgumentException("Geen model aangeleverd.");
        }
        var Deel = new DeelModel(Model);
        Add(Staten.Normal, Deel, AfbeeldDefinities, Schaal, Ankerpunt);
      }
      ///<summary>Voegt een icoon-model toe voor de normale staat met het opgegeven ankerpunt.</summary>
      ///<param name='Model'>De elementen van het pictogram-model.</param>
      ///<param name='AfbeeldDefinities'>De afbeelddefinities met symbolen voor de maatlijn(en).</param>
      ///<param name='Schaal'>De schaal waarop het model wordt beschouwd.</param>
      ///<param name='Ankerpunt'>Een optioneel ankerpunt.</param>
      public void Add(ICollection<DhGeometrie.DhGeElement> Model, DhGeometrie.DhGeDefinities AfbeeldDefinities, Int32 Schaal,
                      DhGeometrie.DhGePunt Ankerpunt = null) {
        if (Model == null || Model.Count == 0) {
          throw new ArgumentException("Geen model aangeleverd.");
        }
        DeelModel Deel = new DeelModel(Model);
        Add(Staten.Normal, Deel, AfbeeldDefinities, Schaal, Ankerpunt);
      }
      ///<summary>Voegt een valide SVG-document toe voor de normale staat met het opgegeven ankerpunt.</summary>
      ///<param name='Bestandsnaam'>De bestandsnaam van het SVG-document.</param>
      ///<param name='Ankerpunt'>Een optioneel ankerpunt.</param>
      public void Add(String Bestandsnaam, DhGeometrie.DhGePunt Ankerpunt = null) {
        Add(Staten.Normal, Bestandsnaam, Ankerpunt);
      }
      ///<summary>Voegt een valide SVG-document toe voor de normale staat met het opgegeven ankerpunt.</summary>
      ///<param name='Doc'>Het SVG-document.</param>
      ///<param name='Ankerpunt'>Een optioneel ankerpunt.</param>
      public void Add(SvgDocument Doc, DhGeometrie.DhGePunt Ankerpunt = null) {
        Add(Staten.Normal, Doc, Ankerpunt);
      }
      ///<summary>Voegt een SVG-document toe voor de opgegeven staat.</summary>
      ///<param name='Staat'>De staat.</param>
      ///<param name='Bestandsnaam'>De bestandsnaam van het SVG-document.</param>
      public void Add(Staten Staat, String Bestandsnaam) {
        Add(Staat, Bestandsnaam, null);
      }
      ///<summary>Voegt een SVG-document toe voor de opgegeven staat.</summary>
      ///<param name='Staat'>De staat.</param>
      ///<param name='Doc'>Het SVG-document.</param>
      public void Add(Staten Staat, SvgDocument Doc) {
        Add(Staat, Doc, null);
      }
      ///<summary>Voegt een icoon-model toe voor de opgegeven staat.</summary>
      ///<param name='Staat'>De staat.</param>
      ///<param name='Model'>Het pictogram-model.</param>
      ///<param name='AfbeeldDefinities'>De afbeelddefinities met symbolen voor de maatlijn(en).</param>
      ///<param name='Schaal'>De schaal waarop het model wordt beschouwd.</param>
      public void Add(Staten Staat, DhGeometrie.DhGe2DModel Model, DhGeometrie.DhGeDefinities AfbeeldDefinities, Int32 Schaal) {
        if (Model == null || Model.Count == 0) {
          throw new ArgumentException("Geen model aangeleverd.");
        }
        DeelModel Deel = new DeelModel(Model);
        Add(Staat, Deel, AfbeeldDefinities, Schaal, null);
      }
      ///<summary>Voegt een icoon-model toe voor de opgegeven staat.</summary>
      ///<param name='Staat'>De staat.</param>
      ///<param name='Model'>De elementen van het pictogram-model.</param>
      ///<param name='AfbeeldDefinities'>De afbeelddefinities met symbolen voor de maatlijn(en).</param>
      ///<param name='Schaal'>De schaal waarop het model wordt beschouwd.</param>
      public void Add(Staten Staat, ICollection<DhGeometrie.DhGeElement> Model, DhGeometrie.DhGeDefinities AfbeeldDefinities, Int32 Schaal) {
        if (Model == null || Model.Count == 0) {
          throw new ArgumentException("Geen model aangeleverd.");
        }
        DeelModel Deel = new DeelModel(Model);
        Add(Staat, Deel, AfbeeldDefinities, Schaal, null);
      }
      private void Add(Staten Staat, DeelModel Model, DhGeometrie.DhGeDefinities AfbeeldDefinities, Int32 Schaal, DhGeometrie.DhGePunt Ankerpunt) {
        if (AfbeeldDefinities == null) {
          throw new ArgumentException("Geen afbeelddefinities aangeleverd.");
        }
        // Scale must be an index from 0 to MaxAantal-1 of the scale set.
        if (Schaal < 0 || Schaal > DhGeometrie.DhGeSchaalSet.MaxAantal - 1) {
          throw new ArgumentException("Schaal is buiten bereik.");
        }
        DhGeometrie.DhGeBoundingBox oDoosje = Model.GeefBoundingBox(Schaal, false);
        Double innerFactor = 0.001;
        // Boxes narrower or lower than 0.001 are rejected, which keeps the aspect-ratio division
        // during generation finite.
        if (oDoosje.Empty || oDoosje.Lengte < innerFactor || oDoosje.Hoogte < innerFactor) {
          throw new ArgumentException("Leeg of krap model aangeleverd.");
        }
        var Beeltenis = new Tuple<DeelModel, DhGeometrie.DhGeDefinities, Int32, DhGeometrie.DhGePunt>(Model, AfbeeldDefinities, Schaal, Ankerpunt);
        // Adding a state again replaces the earlier image for that state.
        mBeeltenisBijStaat[Staat] = Beeltenis;
      }
      private void Add(Staten Staat, String Bestandsnaam, DhGeometrie.DhGePunt Ankerpunt) {
        SvgDocument Doc = null;
        try {
          var Settings = new XmlReaderSettings();
          Settings.IgnoreWhitespace = true;
          Settings.IgnoreComments = true;
          // DTDs are ignored, so external entities in the file are not resolved.
          Settings.DtdProcessing = DtdProcessing.Ignore;
          using (XmlReader Reader = XmlReader.Create(Bestandsnaam, Settings)) {
            Doc = new SvgDocument();
            Doc.Load(Reader);
          }
        } catch (Exception e) {
          // Any read or parse error is wrapped in an ArgumentException, with the original as inner
          // exception.
          throw new ArgumentException("Document kon niet geladen worden.", e);
        }
        Add(Staat, Doc, Ankerpunt);
      }
      private void Add(Staten Staat, SvgDocument Doc, DhGeometrie.DhGePunt Ankerpunt) {
        if (Doc == null) {
          throw new ArgumentNullException("Geen document aangeleverd.");
        }
        XmlElement DocElem = Doc.DocumentElement;
        if (DocElem == null || DocElem.IsEmpty || DocElem.Name != "svg") {
          throw new ArgumentException("Geen geldig document aangeleverd.");
        }
        // A viewBox is required because the pictogram builder copies it to the symbol; a document
        // without one is refused here instead of being skipped silently later.
        if (DocElem.Attributes["viewBox"] == null) {
          throw new ArgumentException("Geen geldig document aangeleverd.");
        }
        var Beeltenis = new Tuple<SvgDocument, DhGeometrie.DhGePunt>(Doc, Ankerpunt);
        mBeeltenisBijStaat[Staat] = Beeltenis;
      }
      ///<summary>Geeft de beschikbare staten aan.</summary>
      public enum Staten {
        ///<summary>Neutrale (default) staat.</summary>
        Normal = 0,
        ///<summary>Actieve staat.</summary>
        Active = 1,
        ///<summary>Uitgezette staat.</summary>
        Disabled = 2,
        ///<summary>Hot-staat.</summary>
        Hot = 3
      }
    }
  }
}
