using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using DhBasisUI;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;

namespace DhGeometrieUI
{
    /// <summary> Een tabblad in het ontwerpvenster waar de objecten in het geometriemodel worden weergegeven als een boomstructuur. 
    /// </summary>
    public partial class DhGeModelDefinitieBoom : UserControl
    {
        #region Private velden
        /// <summary> Het geometrieobject waarvan de objecten in de boom worden weergegeven. </summary>
        private DhGeGeometrie mContainer;
        /// <summary> Vlak of frame </summary>
        private DhGeElementen mHuidig2DModel;
        /// <summary> Referentiebeeld </summary>
        private DhGeElementen mHuidig3DModel;
        /// <summary> Lijst met eerder geselecteerde items zodat we daar met Back terug kunnen. </summary>
        private List<TreeNode> mNodeGeschiedenis = new List<TreeNode>();
        /// <summary> Kan beter Cancel gebruiken, maar Microsoft maakte een bug dus nemen we deze tussenstap. </summary>
        private bool mBenDoof;
        #endregion

        /// <summary> De constructor maakt de control aan. </summary>
        public DhGeModelDefinitieBoom()
        {
            InitializeComponent();
            mContainer = null;
            mBenDoof = false;
        }

        #region Gebeurtenissen
        /// <summary> Aangepast model. </summary>
        [Category("Extra")]
        public event ModelVeranderdDelegate ModelVeranderd;
        /// <summary> Het canvas en geometrieboom gebruiken dit event om aan elkaar door te geven welk item op het canvas (evt. element in de boom) geselecteerd is. </summary>
        [Category("Extra")]
        public event ElementGeselecteerdDelegate ElementGeselecteerd;
        #endregion

        #region Eigenschappen
        /// <summary> Het geometrieobject waarvan de objecten in de boom worden weergegeven. </summary>
        public DhGeGeometrie GeoContainer
        {
            get => mContainer;
            set
            {
                // Nodes from an earlier container no longer belong to the new model, so the
                // history is reset. The tree itself is not rebuilt until Toon is called.
                mNodeGeschiedenis = new List<TreeNode>();
                mContainer = value;
            }
        }
        /// <summary> Het model van de geselecteerde node, null als er geen node geselecteerd is </summary>
        public DhGeElementen HuidigModel
        {
            get
            {
                // inlezen vanuit geometrieboom
                if (ModelDefBoom.SelectedNode == null)
                    return null;
                // A tag that is not an IDhGeBoomViewer reaches NaarModel as null.
                return NaarModel(ModelDefBoom.SelectedNode.Tag as IDhGeBoomViewer);
            }
        }

        /// <summary> Toon toelichtende tekst onderaan. </summary>
        public bool ToelichtingTonen
        {
            get => InfoCheckBox.Checked;
            set => InfoCheckBox.Checked = value;
        }
        #endregion

        #region Openbare functies
        /// <summary> Laadt de geometrieboom. WAARSCHUWING: duur bij grote modellen </summary>
        public void Toon()
        {
			// Selecteer daarna juiste node
            string Node = "";
            if (ModelDefBoom.SelectedNode != null)
                Node = ModelDefBoom.SelectedNode.Text;
            // mBenDoof stops AfterSelect from raising ModelVeranderd and ElementGeselecteerd while
            // the nodes are rebuilt and the selection is restored.
            mBenDoof = true;
            mNodeGeschiedenis = new List<TreeNode>();
            ModelDefBoom.Nodes.Clear();
            if (mContainer == null)
                return;
            List<IDhGeBoomViewer> wortels = ((DhGeObject)mContainer).BoomViewerTakken;
            for (int n = 0; n < wortels.Count; n++)
            {
                IDhGeBoomViewer Wortel = wortels[n];
                var NodeWortel = ModelDefBoom.Nodes.Add(Wortel.BoomViewerNaam);
                NodeWortel.Tag = Wortel;
                // Filling each root one level ahead gives it child nodes, so the tree shows an
                // expand marker. Deeper levels are filled in BeforeExpand.
                BreidNodeUit(NodeWortel);
                // The first root is always selected, and a later root is selected instead if its
                // text matches the earlier selection, ignoring case. Only root texts are compared,
                // so an earlier deeper selection falls back to a root.
                if (n == 0 || (string.Compare(Node, NodeWortel.Text, true) == 0)) // selecteer eerste tak eerst of als hij al eerder geselecteerd was
                {
                    VoegToeAanGeschiedenis(ModelDefBoom.SelectedNode);
                    ModelDefBoom.SelectedNode = NodeWortel;
                }
            }
            mBenDoof = false;
        }
        /// <summary> Zoek Model in de boom en selecteer het element met het KoppelId </summary>
        public void SelecteerElement(DhGeElementen Model, DhGeObjectId KoppelId)
        {
            TreeNode ZoekModelNode = ZoekModel(ModelDefBoom.Nodes, Model);
            if (ZoekModelNode != null)
            {
                for (int r = 0; r < ZoekModelNode.Nodes.Count; r++)
                {
                    if (ZoekModelNode.Nodes[r].Tag is DhGeElement de2Element && de2Element.KoppelId.Equals(KoppelId))
                    {
                        // While deaf, the selection is not reported back through
                        // ElementGeselecteerd. That event is also how the canvas tells this tree
                        // what it selected. Only direct children of the model node are searched.
                        mBenDoof = true;
                        VoegToeAanGeschiedenis(ModelDefBoom.SelectedNode);
                        ModelDefBoom.SelectedNode = ZoekModelNode.Nodes[r];
                        ToonToelichting(de2Element);
                        mBenDoof = false;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Zoekt naar de eerste boomstructuur met de gegeven itemString als tekst en de gegeven koppelId als waarde, en selecteert deze.
        /// Kijkt ook naar een eventuele parent in het geval van een element met een model in de bovenliggende tak.
        /// Controleert alle elementen wat tijdsintensief kan zijn.
        /// Doet verder niets.
        /// </summary>
        /// <param name="itemString">De te selecteren item string</param>
        /// <param name="koppelId">De KoppelId van het te selecteren element, kan null zijn</param>
        /// <param name="nodes">De nodes waarin gezocht wordt, null voor de hele boom</param>
        /// <returns>Of een node gevonden en geselecteerd is</returns>
        public bool SelecteerItem(string itemString, DhGeObjectId koppelId = null, TreeNodeCollection nodes = null)
        {
            if (nodes == null)
            {
                nodes = ModelDefBoom.Nodes;
            }

            var OutOfContextTakNode = nodes.OfType<TreeNode>().Where(node =>
            {
                // Text is compared without regard to case. A null koppelId accepts any node whose
                // text matches. Each level is checked completely before the search descends
                // depth-first into the children.
                var tekstMatched = node.Text.ToLower() == itemString.ToLower();
                var koppelIdMatched = (Equals(koppelId, null));

                if (koppelId != null && node.Tag is DhGeElement && (node.Tag as DhGeElement).KoppelId.Id == koppelId.Id)
                {
                    koppelIdMatched = true;
                }
                return tekstMatched && koppelIdMatched;
            }).FirstOrDefault();

            if (OutOfContextTakNode != null)
            {
                VoegToeAanGeschiedenis(ModelDefBoom.SelectedNode);
                ModelDefBoom.SelectedNode = OutOfContextTakNode;
                // The handler is also called directly, because setting SelectedNode to the node
                // that is already selected raises no AfterSelect. Without this call the
                // description and events would not refresh in that case.
                ModelDefBoom_AfterSelect(ModelDefBoom, new TreeViewEventArgs(OutOfContextTakNode));
                return true;
            }

            foreach (var node in nodes.Cast<TreeNode>())
            {
                if (SelecteerItem(itemString, koppelId, node.Nodes))
                    return true;
            }

            return false;
        }

        /// <summary> Zet de grootte van de twee panelen met bomen en toelichting </summary>
        public void ResizePanelen(double splitterPositieInProcent)
        {
            // The splitter position is a percentage of the control height. Example: a height of
            // 400 and 25 percent give 100 pixels.
            splitContainer1.SplitterDistance = (int)(Height * splitterPositieInProcent / 100d);
        }
        /// <summary> Selecteer de verschillen van Model met de geladen geometrie </summary>
        public void SelecteerVerschil(DhResultaten Verschillen)
        {
            SelecteerVerschil(null, Verschillen);
        }
        #endregion

        #region Private functies
        /// <summary> Voeg de subnodes van een node toe als die nog geen subnodes heeft. </summary>
        private void BreidNodeUit(TreeNode UitbreidNode)
        {
            // Nodes that already have children are skipped, so repeated BeforeExpand calls never
            // add duplicates.
            if (UitbreidNode.Nodes.Count == 0)
            {
                if (UitbreidNode.Tag is IDhGeBoomViewer Wortel)
                {
                    List<IDhGeBoomViewer> takken = Wortel.BoomViewerTakken;
                    for (int n = 0; n < takken.Count; n++)
                    {
                        IDhGeBoomViewer Tak = takken[n];
                        String naam = Tak.BoomViewerNaam;
                        String tooltip = "";

                        if (Tak is DhGeElement)
                            tooltip = n + ": " + Tak.BoomViewerNaam;
                        else
                            tooltip = Tak.BoomViewerNaam;

                        // Naam wordt ingekort als ze te lang is met behoud van het laatste deel
                            int laatsteScheiding = naam.LastIndexOf(':');
                        // Long names are shortened to keep the part around the last colon. Only
                        // names whose last colon sits past index 40 are cut. Example: with the
                        // colon at index 50, the name becomes characters 0–19, then "...", then
                        // everything from index 40 onward.
                        if (laatsteScheiding > 40)
                        {
                            naam = naam.Substring(0, 20) +
                                "..." +
                                naam.Substring(laatsteScheiding - 10);

                            // De tooltip wordt opgesplitst in regels van maximaal 100 tekens
                            tooltip =
                                string.Join(Environment.NewLine, Enumerable.Range(0, (laatsteScheiding + 99) / 100)
                                    .Select(i => tooltip.Substring(100 * i, Math.Min(100, laatsteScheiding - i * 100)))) +
                                tooltip.Substring(laatsteScheiding);
                        }
                        UitbreidNode.Nodes.Add(new TreeNode(naam) { ToolTipText = tooltip, Tag = Tak });
                    }
                }
            }
        }
        /// <summary> Verstuur ModelVeranderd evenement </summary>
        private void OnModelVeranderd(DhGeElementen Model)
        {
            if (ModelVeranderd != null)
                ModelVeranderd(this, Model);
        }
        /// <summary> Verstuur ElementGeselecteerd evenement </summary>
        private void OnElementGeselecteerd(DhGeElement Element)
        {
            if (ElementGeselecteerd != null)
                ElementGeselecteerd(this, Element);
        }
        /// <summary> Toon toelichting van een node </summary>
        private void ToonToelichting(IDhGeBoomViewer BVElement)
        {
            // The box is cleared first, so it stays empty while the info checkbox is off.
            OmschrijvingTextBox.Clear();
            if (InfoCheckBox.Checked)
            {
                String Toelichting = BVElement.BoomViewerInfo;
                OmschrijvingTextBox.Text = Toelichting;
            }
        }
        /// <summary> Zoek een model in de boom </summary>
        private TreeNode ZoekModel(TreeNodeCollection Nodes, DhGeElementen Model)
        {
            for (int n = 0; n < Nodes.Count; n++)
            {
                if (Nodes[n].Tag == Model)
                    return Nodes[n];
                TreeNode Gevonden = ZoekModel(Nodes[n].Nodes, Model);
                if (Gevonden != null)
                    return Gevonden;
            }
            return null;
        }
        /// <summary> Voeg de node toe aan de geschiedenislijst </summary>
        private void VoegToeAanGeschiedenis(TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            // Niet noodzakelijk toevoegen als laatste item hetzelfde is.
            if (mNodeGeschiedenis.Any() && mNodeGeschiedenis.First().Equals(node))
            {
                return;
            }
            Console.WriteLine(@"History add: " + node.Text);
            // The newest entry is at index 0, and only that entry is checked for duplicates.
            // Selections made by clicking in the tree are never recorded; only the jumps in this
            // class that call this method add entries.
            mNodeGeschiedenis.Insert(0, node);

            // The history is capped at the 100 most recent nodes.
            if (mNodeGeschiedenis.Count > 100)
            {
                mNodeGeschiedenis = mNodeGeschiedenis.Take(100).ToList();
            }
        }
        /// <summary> Ga naar vorige geselecteerde node. </summary>
        private void GaNaarVorigeNode()
        {
            Console.WriteLine(@"History back");
            // Leading entries equal to the current node are dropped first. Example: with history
            // [A, A, B] and A selected, B is selected and the history becomes empty. Going back
            // does not add the node it leaves.
            mNodeGeschiedenis = mNodeGeschiedenis.SkipWhile(node => node.Equals(ModelDefBoom.SelectedNode)).ToList();
            if (mNodeGeschiedenis.Any())
            {
                ModelDefBoom.SelectedNode = mNodeGeschiedenis.First();
                Console.WriteLine(@"History go to: " + mNodeGeschiedenis.First().Text);
                mNodeGeschiedenis.RemoveAt(0);
            }
        }

        /// <summary> Verwijder het element of het model uit het geometrieobject </summary>
        private void VerwijderElement()
        {
            TreeNode node = ModelDefBoom.SelectedNode;
            if (node.Tag is DhGeElement) // Het verwijderen van een element
            {
                DhGeElement Element = node.Tag as DhGeElement;
                DhGeElementen Model = NaarModel(Element);
                DhGeElementen GeoElementen = (Element.Parent as DhGeElementen);
                // The element is removed from its model before its node, and only this branch
                // raises ModelVeranderd. The other branches change the model and tree without
                // notifying.
                GeoElementen.Remove(Element.ObjectId);
                node.Parent.Nodes.Remove(node);
                OnModelVeranderd(Model);
            }
            else if (node.Tag is DhGeElementen) //Het verwijderen van elementen van een groep, een modeldefinitie of een 2D-model
            {
                DhGeElementen GeoElementen = node.Tag as DhGeElementen;
                // A collection directly under the geometry is only emptied; its node stays in the
                // tree with no children.
                if (GeoElementen.Parent is DhGeGeometrie)
                {
                    GeoElementen.Clear();
                    node.Nodes.Clear();
                }

                else if (GeoElementen.Parent is DhGeModelDefinities)
                {
                    // A model definition is removed by its Code, not by its object id.
                    IDhGeModelDefinitie ModelDefinitie = node.Tag as IDhGeModelDefinitie;
                    (GeoElementen.Parent as DhGeModelDefinities).Remove(ModelDefinitie.Code);
                    node.Parent.Nodes.Remove(node);
                }
                else if (GeoElementen.Parent is DhGe2DModellen)
                {
                    (GeoElementen.Parent as DhGe2DModellen).Remove(GeoElementen as DhGe2DModel);
                    node.Remove();
                }
            }
            else if (node.Tag is DhGeDefinitie) //Het verwijderen van een definitie
            {
                DhGeDefinitie Definitie = node.Tag as DhGeDefinitie;
                DhGeDefinities Definities = (node.Parent.Tag as DhGeDefinities);
                if (Definities != null)
                {
                    Definities.Remove(Definitie.ObjectId);
                    node.Parent.Nodes.Remove(node);
                }
            }
            else if (node.Tag is DhGeParameter) //Het verwijderen van een parameter
            {

                DhGeParameter Parameter = node.Tag as DhGeParameter;
                DhGeParameters Parameters = (node.Parent.Tag as DhGeParameters);
                if (Parameters != null)
                {
                    // The parameter is located by ObjectId and then removed by index.
                    int ParameterIndex = Parameters.IndexOf(Parameter.ObjectId);
                    Parameters.RemoveAt(ParameterIndex);
                    node.Parent.Nodes.Remove(node);
                }
            }
        }
        /// <summary> Ga naar de bijbehorende modeldefinitie </summary>
        private void NaarModelDefinitie()
        {
            if (ModelDefBoom.SelectedNode.Tag is DhGeModelPlaatsing ModelPlaatsing)
            {
                var modelDefinitie = GeoContainer.ModelDefinities[ModelPlaatsing.Code];
                if (modelDefinitie == null)
                    return;
                // The comparison uses the full text because the visible node text may have been
                // shortened. This requires a root node titled exactly "Modeldefinities"; First
                // throws if there is none.
                var modelDefinitieNode = ModelDefBoom.Nodes.Cast<TreeNode>().First(knoop => knoop.Text == "Modeldefinities").Nodes
                    .Cast<TreeNode>().FirstOrDefault(knoop => GeefVolledigeTekst(knoop) == ((IDhGeBoomViewer)modelDefinitie).BoomViewerNaam);
                if (modelDefinitieNode != null)
                {
                    VoegToeAanGeschiedenis(ModelDefBoom.SelectedNode);
                    ModelDefBoom.SelectedNode = modelDefinitieNode;
                    modelDefinitieNode.Expand();
                }
            }
        }
        /// <summary> Ga naar de bijbehorende afbeeldstijl definitie </summary>
        private void NaarAfbeeldstijlDefinitie()
        {
            TreeNode node = ModelDefBoom.SelectedNode;
            if (node.Tag is DhGeElement Element && Element.StijlDefObjectId != Guid.Empty)
            {
                // The lookup requires a root titled exactly "Afbeelddefinities". The target node
                // is the one whose text starts with the Guid in its default string form.
                var afbeeldStijlDefinitieNode = ModelDefBoom.Nodes.Cast<TreeNode>().First(node1 => node1.Text == "Afbeelddefinities").Nodes
                    .Cast<TreeNode>().FirstOrDefault(node1 => node1.Text.StartsWith(Element.StijlDefObjectId.ToString()));
                if (afbeeldStijlDefinitieNode != null)
                {
                    VoegToeAanGeschiedenis(ModelDefBoom.SelectedNode);
                    ModelDefBoom.SelectedNode = afbeeldStijlDefinitieNode;
                    afbeeldStijlDefinitieNode.Expand();
                }
            }
        }
        /// <summary> Ga naar de bijbehorende tekenstijl </summary>
        private void NaarTekenstijl()
        {
            var node = ModelDefBoom.SelectedNode;
            if (node.Tag is DhGeElement element && element.StijlObjectId != Guid.Empty)
            {
                // Drawing styles are also looked up under "Afbeelddefinities", by the
                // StijlObjectId rather than the StijlDefObjectId.
                var tekenDefinitieNode = ModelDefBoom.Nodes.Cast<TreeNode>().First(node1 => node1.Text == "Afbeelddefinities").Nodes
                    .Cast<TreeNode>().FirstOrDefault(node1 => node1.Text.StartsWith(element.StijlObjectId.ToString()));
                if (tekenDefinitieNode != null)
                {
                    VoegToeAanGeschiedenis(ModelDefBoom.SelectedNode);
                    ModelDefBoom.SelectedNode = tekenDefinitieNode;
                    tekenDefinitieNode.Expand();
                }
            }
        }
        /// <summary> Geeft de tekenstijlnaam terug </summary>
        private string GeefTekenstijlNaam(DhGeElement Element)
        {
            if (Element != null && Element.StijlObjectId != Guid.Empty)
            {
                var tekenDefinitieNode = ModelDefBoom.Nodes.Cast<TreeNode>().First(node => node.Text == "Afbeelddefinities").Nodes
                    .Cast<TreeNode>().FirstOrDefault(node => node.Text.StartsWith(Element.StijlObjectId.ToString()));

                if (tekenDefinitieNode?.Tag is DhGeTekenStijl tekenStijl)
                {
                    // The leading space lets the result be appended directly to the menu text. An
                    // empty string leaves "Naar tekenstijl" unchanged.
                    return " " + tekenStijl.Naam;
                }
            }
            return "";
        }
        /// <summary> Exporteer als .dhg file </summary>
        private void ExportNaarDhg()
        {
            TreeNode node = ModelDefBoom.SelectedNode;
            if (node.Tag is DhGeObject)
            {
                var exportDialoog = new SaveFileDialog
                {
                    Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhGeometrie),
                    CheckFileExists = false,
                    CheckPathExists = false,
                    OverwritePrompt = false
                };
                // The dialog does not ask about existing files or check that the path exists.
                if (exportDialoog.ShowDialog() == DialogResult.OK)
                {
                    // An extension is added only when none was typed. Example: "model" becomes
                    // "model.dhg", while "model.txt" keeps its extension.
                    if (Path.GetExtension(exportDialoog.FileName) == "")
                        exportDialoog.FileName = exportDialoog.FileName + ".dhg";
                    (node.Tag as DhGeObject).NaarDhg(exportDialoog.FileName, false);
                }
            }
        }

        /// <summary> Deze node mag worden geexporteerd naar RDFEngine? </summary>
        private bool KanNaarRDFGeexporteerdWorden(object Tag)
        {
            if (Tag is DhGeMassiefElement)
            {
                return true;
            }
            // A 3D model qualifies only when it contains at least one massive element, the same
            // condition the export loop acts on.
            if (Tag is DhGe3DModel Model)
            {
                for (int n = 0; n < Model.Count; n++)
                {
                    if (Model[n] is DhGeMassiefElement)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary> Exporteer als .rdf file </summary>
        private void ExportNaarRDF()
        {
            TreeNode node = ModelDefBoom.SelectedNode;
            if (node.Tag is DhGe3DModel || node.Tag is DhGeMassiefElement)
            {
                var exportDialoog = new SaveFileDialog
                {
                    Filter = "RDF-bestanden (*.rdf)|*.rdf",
                    CheckFileExists = false,
                    CheckPathExists = false,
                    OverwritePrompt = false
                };
                if (exportDialoog.ShowDialog() == DialogResult.OK)
                {
                    if (Path.GetExtension(exportDialoog.FileName) == "")
                    {
                        exportDialoog.FileName = exportDialoog.FileName + ".rdf";
                    }

                    if (node.Tag is DhGe3DModel Model)
                    {
                        // Every massive element in the model is saved in turn to the same chosen
                        // path.
                        for (int n = 0; n < Model.Count; n++)
                        {
                            if (Model[n] is DhGeMassiefElement)
                            {
                                (Model[n] as DhGeMassiefElement).SaveRDFEngineGeometry(exportDialoog.FileName);
                            }
                        }
                        return;
                    }
                    if (node.Tag is DhGeMassiefElement)
                    {
                        (node.Tag as DhGeMassiefElement).SaveRDFEngineGeometry(exportDialoog.FileName);
                    }
                }
            }
        }

        /// <summary> Kopieer de code naar het klembord </summary>
        private void KopieerCode()
        {
            TreeNode node = ModelDefBoom.SelectedNode;
            if (node.Tag is DhGeModelPlaatsing)
            {
                Clipboard.SetText((node.Tag as DhGeModelPlaatsing).Code);
            }
            else if (node.Tag is IDhGeModelDefinitie)
            {
                Clipboard.SetText((node.Tag as IDhGeModelDefinitie).Code);
            }
        }

        /// <summary>
        /// Haalt de WUID uit het object, dit object moet een IDhGeBoomViewer zijn met een code.
        /// </summary>
        /// <param name="GeObjectMetCode">Het object met de code, mag null zijn</param>
        /// <returns>De WUID, niet null als er een geldige code is</returns>
        private string BepaalWuid(object GeObjectMetCode)
        {
            string Code = null;
            if (GeObjectMetCode is DhGeModelPlaatsing)
            {
                Code = (GeObjectMetCode as DhGeModelPlaatsing).Code;
            }
            else if (GeObjectMetCode is IDhGeModelDefinitie)
            {
                Code = (GeObjectMetCode as IDhGeModelDefinitie).Code;
            }
            // Types other than a placement or a model definition yield null, and the WUID menu
            // item is disabled for them.
            if (Code == null)
            {
                // Dit is mogelijk als GeObjectMetCode een pletfamilie is
                return null;
            }
            return Code.WuidPart();
        }

        /// <summary>
        /// Bepaalt of de WUID van het object gekopieerd kan worden uit het object, dit object moet een IDhGeBoomViewer zijn.
        /// </summary>
        /// <param name="GeObjectMetCode">Het object met de code, mag null zijn</param>
        /// <returns>Of de WUID gekopieerd kan worden</returns>
        private bool KanWuidGekopieerdWorden(object GeObjectMetCode)
        {
            return BepaalWuid(GeObjectMetCode) != null;
        }

        /// <summary>
        /// Kopieert de WUID van het object naar het klembord. Het object moet een DhGeModelPlaatsing of IDhGeModelDefinitie zijn.
        /// </summary>
        private void KopieerWuid()
        {
            var Selectie = ModelDefBoom.SelectedNode?.Tag;
            string Wuid = BepaalWuid(Selectie);
            if (Wuid != null)
            {
                Clipboard.SetText(Wuid);
            }
        }

        /// <summary> Kan met het klembord vergeleken worden </summary>
        private bool KanVergelekenWorden(object Selectie, DhGeObject KlembordGeObject, IDhBasisObject KlembordBasisObject)
        {
            if (Selectie == null)
            {
                return false;
            }
            // Only objects of exactly the same runtime type can be compared. The geometry
            // clipboard is checked before the basic clipboard.
            if (Selectie is DhGeObject && KlembordGeObject != null)
            {
                return Selectie.GetType() == KlembordGeObject.GetType();
            }
            if (Selectie is DhBasisObject && KlembordBasisObject is DhBasisObject)
            {
                return Selectie.GetType() == KlembordBasisObject.GetType();
            }
            return false;
        }

        /// <summary> Kan met het klembord geplakt worden </summary>
        private bool KanGeplaktWorden(object Selectie, DhGeObject KlembordGeObject, IDhBasisObject KlembordBasisObject)
        {
            // de methode plak is (nog) niet geimplementeerd
            return false;
        }

        /// <summary> Kopieer het item naar het klembord </summary>
        private void KopieerNaarClipboard()
        {
            TreeNode node = ModelDefBoom.SelectedNode;

            if (node.Tag is DhGeObject)
            {
                DhGeKlembord.ClipboardWrite(node.Tag as DhGeObject);
            }
            else if (node.Tag is DhBasisObject)
            {
                DhBasisKlembord.ClipboardWrite(node.Tag as DhBasisObject, eClipboardAktie.DhKopieren);
            }
        }
        /// <summary> Knip het item naar het klembord </summary>
        private void KnipNaarClipboard()
        {
            // The object is copied before it is deleted, so the clipboard still holds it after the
            // node is gone. If none of the delete branches applies, the copy is made and the item
            // stays.
            KopieerNaarClipboard();
            VerwijderElement();
        }

        /// <summary> Plak het item van het klembord </summary>
        private void PlakVanClipboard()
        {
            MessageBox.Show("Daar mag je nog even van dromen");
        }
        /// <summary> Vergelijk het huidige item met het klembord </summary>
        private void VergelijkMetClipboard()
        {
            DhResultaten Verschillen = null;
            TreeNode node = ModelDefBoom.SelectedNode;

            if (node.Tag is DhGeObject && DhGeKlembord.ClipboardCheck())
            {
                DhGeObject GeObject = DhGeKlembord.ClipboardRead();
                if (GeObject != null)
                {
                    Verschillen = new DhResultaten();
                    (node.Tag as DhGeObject).GeometrieEquals(GeObject, Verschillen);
                }
            }
            else if (node.Tag is DhBasisObject && DhBasisKlembord.ClipboardCheck())
            {
                IDhBasisObject BasisObject = DhBasisKlembord.ClipboardRead();

                // Among basic objects, only two definitions are compared; any other pair shows no
                // result.
                if (node.Tag is DhGeDefinitie && BasisObject is DhGeDefinitie)
                {
                    Verschillen = new DhResultaten();
                    (node.Tag as DhGeDefinitie).GeometrieEquals(BasisObject as DhGeDefinitie, Verschillen);
                }
            }

            if (Verschillen != null)
            {
                if (Verschillen.Count == 0)
                {
                    MessageBox.Show("Identiek");
                }
                else
                {
                    string Tekst = "Verschillen in geometrie gevonden:\n";

                    // Differences are listed from the last entry to the first. Example: three
                    // entries give "m2 -> m1 -> m0".
                    Tekst += Verschillen[Verschillen.Count - 1].Melding;
                    for (int i = Verschillen.Count - 2; i >= 0; i--)
                    {
                        Tekst += " -> " + Verschillen[i].Melding;
                    }

                    // The difference is selected before the message box opens, so the tree already
                    // shows it while the box is displayed.
                    SelecteerVerschil(node, Verschillen);

                    MessageBox.Show(Tekst);
                }
            }
        }
        /// <summary> Selecteer een verschil </summary>
        private void SelecteerVerschil(TreeNode Node, DhResultaten Verschillen)
        {
            TreeNode node = Node;
            // The last entry is the object the search starts from: the given node, or the whole
            // tree when null. Each earlier entry is looked up one level deeper. Example: with
            // [element, model, top object], the model is searched among the children and then the
            // element among the model's children. If a level is not found, the next entry searches
            // the same children again.
            for (int i = Verschillen.Count - 2; i >= 0; i--)
            {
                int j = 0;
                bool Gevonden = false;
                TreeNodeCollection Nodes = null;
                if (node == null)
                {
                    Nodes = ModelDefBoom.Nodes;
                }
                else
                {
                    Nodes = node.Nodes;
                }
                while (j < Nodes.Count && !Gevonden)
                {
                    if (Nodes[j].Tag == Verschillen[i].Object)
                    {
                        node = Nodes[j];
                        Gevonden = true;
                    }
                    j++;
                }
            }

            if (node != null)
            {
                // Setting the node here goes through AfterSelect with mBenDoof unchanged, so
                // ModelVeranderd and ElementGeselecteerd can fire.
                ModelDefBoom.SelectedNode = node;
            }
        }
        #endregion

        #region Forms-ontwerper regels
        private void ModelDefBoom_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {

            // The children of the node being expanded are filled here, so each child that becomes
            // visible already has its own children and can show an expand marker.
            for (int r = 0; r < e.Node.Nodes.Count; r++)
            {
                TreeNode Node = e.Node.Nodes[r];
                BreidNodeUit(Node);
            }
        }

        private void ModelDefBoom_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The description is refreshed even while deaf; only the events are suppressed.
            if (e.Node.Tag is IDhGeBoomViewer Element)
            {
                ToonToelichting(Element);
                if (!mBenDoof)
                {
                    DhGeElementen Model = NaarModel(Element);
                    if (Model != null)
                    {
                        // The 2D and 3D models are tracked separately. ModelVeranderd fires only
                        // when the model under the selection differs by reference from the last
                        // one of its kind. ElementGeselecteerd is raised on every undeafened
                        // selection, with null for anything that is not an element.
                        if (Model is DhGe2DModel && !ReferenceEquals(mHuidig2DModel, Model))
                        {
                            mHuidig2DModel = Model;
                            OnModelVeranderd(Model);
                        }
                        if (Model is DhGe3DModel && !ReferenceEquals(mHuidig3DModel, Model))
                        {
                            mHuidig3DModel = Model;
                            OnModelVeranderd(Model);
                        }
                        if (Element is DhGeElement)
                        {
                            OnElementGeselecteerd(Element as DhGeElement);
                        }
                        else
                        {
                            OnElementGeselecteerd(null);
                        }
                    }
                    else
                        OnElementGeselecteerd(null);
                }
            }
        }

        private void InfoCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the checkbox refreshes the description of the current node, so switching it
            // on shows text without selecting again.
            TreeNode Node = ModelDefBoom.SelectedNode;
            if (Node != null)
            {
                if (Node.Tag is IDhGeBoomViewer geElement)
                    ToonToelichting(geElement);
            }
        }

        private void ModelDefBoom_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            NaarModelDefinitie();
        }

        private void NavigatieMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeNode node = ModelDefBoom.SelectedNode;
            VorigeItem.Enabled = mNodeGeschiedenis.Count > 0;
            if (node == null)
            {
                ModelDefinitieItem.Enabled = false;
                TekenStijlItem.Enabled = false;
                AfbeeldstijlDefinitieItem.Enabled = false;
                VerwijderItem.Enabled = false;
                KopieerCodeItem.Enabled = false;
                KopieerWuidItem.Enabled = false;
                ExportNaarDhgItem.Enabled = false;
                ExportNaarRDFItem.Enabled = false;
                KopieerItem.Enabled = false;
                PlakItem.Enabled = false;
                KnipItem.Enabled = false;
                VergelijkItem.Enabled = false;
            }
            else
            {
                DhGeElement Element = node.Tag as DhGeElement;
                ModelDefinitieItem.Enabled = (node.Tag is DhGeModelPlaatsing);

                DhGeObject GeObjectUitKlembord = null;
                // Both clipboards are read each time the menu opens, so the compare state matches
                // the current clipboard content.
                if (DhGeKlembord.ClipboardCheck())
                    GeObjectUitKlembord = DhGeKlembord.ClipboardRead();

                IDhBasisObject BasisObjectUitKlembord = null;
                if (DhBasisKlembord.ClipboardCheck())
                    BasisObjectUitKlembord = DhBasisKlembord.ClipboardRead();

                TekenStijlItem.Enabled = (Element != null && Element.StijlObjectId != Guid.Empty);
                TekenStijlItem.Text = @"Naar tekenstijl" + GeefTekenstijlNaam(Element);
                AfbeeldstijlDefinitieItem.Enabled = (Element != null && Element.StijlDefObjectId != Guid.Empty);
                VerwijderItem.Enabled = (node.Tag is DhGeElementen || node.Tag is DhGeElement || node.Tag is DhGeDefinitie || node.Tag is DhGeParameter);
                KopieerItem.Enabled = (node.Tag is DhGeObject || node.Tag is DhBasisObject);
                // Cut is offered only when the item can be both copied and deleted, mirroring
                // KnipNaarClipboard.
                KnipItem.Enabled = KopieerItem.Enabled && VerwijderItem.Enabled;
                KopieerCodeItem.Enabled = node.Tag is DhGeModelPlaatsing || node.Tag is IDhGeModelDefinitie;
                KopieerWuidItem.Enabled = KanWuidGekopieerdWorden(node.Tag);
                ExportNaarDhgItem.Enabled = node.Tag is DhGeObject;
                ExportNaarRDFItem.Enabled = KanNaarRDFGeexporteerdWorden(node.Tag);
                VergelijkItem.Enabled = KanVergelekenWorden(node.Tag, GeObjectUitKlembord, BasisObjectUitKlembord);
                PlakItem.Enabled = KanGeplaktWorden(node.Tag, GeObjectUitKlembord, BasisObjectUitKlembord);
            }
        }

        private void ModelDefinitieItem_Click(object sender, EventArgs e)
        {
            NaarModelDefinitie();
        }

        private void AfbeeldstijlDefinitieItem_Click(object sender, EventArgs e)
        {
            NaarAfbeeldstijlDefinitie();
        }

        private void TekenStijlItem_Click(object sender, EventArgs e)
        {
            NaarTekenstijl();
        }

        private void VerwijderItem_Click(object sender, EventArgs e)
        {
            VerwijderElement();
        }

        private void VorigeItem_Click(object sender, EventArgs e)
        {
            GaNaarVorigeNode();
        }

        private void ExportNaarDhgItem_Click(object sender, EventArgs e)
        {
            ExportNaarDhg();
        }

        private void ExportNaarRDFItem_Click(object sender, EventArgs e)
        {
            ExportNaarRDF();
        }

        private void KopieerCodeItem_Click(object sender, EventArgs e)
        {
            KopieerCode();
        }

        private void KopieerWuidItem_Click(object sender, EventArgs e)
        {
            KopieerWuid();
        }

        private void KopieerItem_Click(object sender, EventArgs e)
        {
            KopieerNaarClipboard();
        }

        private void KnipItem_Click(object sender, EventArgs e)
        {
            KnipNaarClipboard();
        }

        private void PlakItem_Click(object sender, EventArgs e)
        {
            PlakVanClipboard();
        }

        private void VergelijkItem_Click(object sender, EventArgs e)
        {
            VergelijkMetClipboard();
        }

        private void splitContainer1_ClientSizeChanged(object sender, EventArgs e)
        {
            // Every resize puts the splitter back at half the height, which overrides any earlier
            // ResizePanelen setting.
            splitContainer1.SplitterDistance = splitContainer1.Height / 2;
        }
        #endregion

        /// <summary> Uitvoer volledige tekst ongeacht van ingekorte naam </summary>
        private string GeefVolledigeTekst(TreeNode node)
        {
            // The tooltip splitting inserts Environment.NewLine, so removing CR and LF here
            // rejoins the unshortened text. Nodes without a tooltip are never shortened, so their
            // Text is already complete.
            if (!String.IsNullOrEmpty(node.ToolTipText))
                return node.ToolTipText.Replace("\r", "").Replace("\n", "");
            return node.Text;
        }
        /// <summary> Delegate voor het doorgeven van een aangepast model. </summary>
        /// <param name="sender">bron</param>
        /// <param name="Model">aangepast model</param>
        public delegate void ModelVeranderdDelegate(object sender, DhGeElementen Model);

        /// <summary> Delegate voor selectie van een element </summary>
        public delegate void ElementGeselecteerdDelegate(object sender, DhGeElement Element);
    }
}
