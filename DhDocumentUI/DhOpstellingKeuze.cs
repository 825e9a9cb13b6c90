/*
 * Shows a fixed menu of choices in a tree and, when the user picks one, stores that choice's key
 * string in the Opstelling property of the control's Onderwerp. InitializeComponent creates the
 * tree control and its image list and hooks up the Load and AfterSelect events. The Load handler
 * fills the tree with two roots, "Algemeen" and "Objecten". Each root holds category nodes that
 * have no Tag, and under them are leaf nodes whose Tag holds a key such as "gebouw_opbouw". The
 * selection handler passes on only non-empty string tags, so clicking a category node changes
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace DhDocumentUI;

/// <summary>
/// A user control built on EldaRio.DhWinControl. Onderwerp, used in the selection handler, is not
/// declared in this class, so it must come from that base class.
/// </summary>
public class DhOpstellingKeuze : EldaRio.DhWinControl
{
	/// <summary>
	/// Holds the icons that the tree nodes refer to by position. The Load handler uses indexes 0,
	/// 1, 2, 4 and 5, so reordering the images in the resource stream changes which icon each node
	/// shows.
	/// </summary>
	private ImageList imageList1;

	/// <summary>
	/// The only child control. It is anchored on all four sides, so it stretches with the user
	/// control, and it is the source of the AfterSelect events.
	/// </summary>
	private TreeControl treeControl1;

	/// <summary>
	/// Owns imageList1, which is created with this container, so disposing the container disposes
	/// the image list; treeControl1 is not in it and is freed through the Controls collection
	/// instead.
	/// </summary>
	private IContainer components;

	/// <summary>
	/// Only builds the empty tree and wires its events; the nodes are added later, when the Load
	/// event fires.
	/// </summary>
	public DhOpstellingKeuze()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The container is disposed only on an explicit Dispose (disposing true), not during
	/// finalization; base.Dispose runs last so the base class can release the child controls after
	/// the owned components.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer-style setup. SuspendLayout and ResumeLayout(false) batch all property changes into
	/// one layout pass, and false means no layout is forced right away. The Load and AfterSelect
	/// handlers are attached here, so neither one runs before this method has finished.
	/// </summary>
	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(DhOpstellingKeuze));
		imageList1 = new ImageList(components);
		treeControl1 = new TreeControl();
		SuspendLayout();
		imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
		imageList1.TransparentColor = Color.Transparent;
		imageList1.Images.SetKeyName(0, "");
		imageList1.Images.SetKeyName(1, "");
		imageList1.Images.SetKeyName(2, "");
		imageList1.Images.SetKeyName(3, "");
		imageList1.Images.SetKeyName(4, "");
		imageList1.Images.SetKeyName(5, "");
		imageList1.Images.SetKeyName(6, "");
		imageList1.Images.SetKeyName(7, "");
		treeControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		treeControl1.BackColor = SystemColors.ControlDark;
		treeControl1.FocusNode = null;
		treeControl1.GroupArrows = true;
		treeControl1.GroupBackColor = Color.LightSlateGray;
		treeControl1.GroupBorderStyle = GroupBorderStyle.FlatBorder;
		treeControl1.GroupFont = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		treeControl1.GroupGradientAngle = GradientDirection.LeftToRight;
		treeControl1.GroupGradientBack = false;
		treeControl1.GroupHotBackColor = Color.LightSlateGray;
		treeControl1.GroupSelectedBackColor = Color.LightSlateGray;
		treeControl1.GroupSelectedNoFocusBackColor = Color.LightSlateGray;
		treeControl1.HotBackColor = Color.Empty;
		treeControl1.HotForeColor = Color.Empty;
		treeControl1.ImageList = imageList1;
		treeControl1.LabelEdit = false;
		treeControl1.Location = new Point(0, 0);
		treeControl1.Name = "treeControl1";
		treeControl1.SelectedBackColor = SystemColors.ControlDarkDark;
		treeControl1.SelectedNode = null;
		treeControl1.SelectedNoFocusBackColor = SystemColors.ControlDarkDark;
		treeControl1.SelectMode = SelectMode.Single;
		treeControl1.Size = new Size(128, 360);
		treeControl1.TabIndex = 0;
		treeControl1.ViewControllers = ViewControllers.Group;
		treeControl1.AfterSelect += treeControl1_AfterSelect;
		base.Controls.Add(treeControl1);
		base.Name = "DhOpstellingKeuze";
		base.Size = new Size(128, 368);
		base.Load += DhOpstellingKeuze_Load;
		ResumeLayout(false);
	}

	/// <summary>
	/// Builds the whole menu in code each time Load fires. Nodes are appended and the tree is never
	/// cleared, so the menu holds exactly one copy of each entry only if this runs once per
	/// control. Under "Algemeen" are five categories plus three direct tagged entries; under
	/// "Objecten" are fourteen categories. Leaf tags follow the pattern subject_action, where the
	/// action is definieren, vullen, kenmerk, onderhoud or opbouw.
	/// </summary>
	private void DhOpstellingKeuze_Load(object sender, EventArgs e)
	{
		// The three variables are reused: each Node is already attached to its parent before the
		// variable is pointed at a new Node, so reassigning never moves or removes an earlier
		// node.
		Node hoofdNode = null;
		Node lijstNode = null;
		Node keuzeNode = null;
		// First root node; image 0 is used only for this root.
		hoofdNode = new Node("Algemeen");
		hoofdNode.ImageIndex = 0;
		hoofdNode.SelectedImageIndex = 0;
		treeControl1.Nodes.Add(hoofdNode);
		// Expanded after being added to the tree so its categories are visible from the start; the
		// categories themselves stay collapsed.
		hoofdNode.Expand();
		// A category node with no Tag. Selecting it fails the string check in the AfterSelect
		// handler and leaves Opstelling unchanged.
		Node personenNode = new Node("Personen");
		personenNode.ImageIndex = 1;
		personenNode.SelectedImageIndex = 1;
		hoofdNode.Nodes.Add(personenNode);
		// The same display text appears under many categories; only the Tag tells them apart. For
		// example, "Deelobjecten definiëren" here yields "persoon_definieren", and under
		// Bedrijven/instanties it yields "bedrijf_definieren".
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "persoon_definieren";
		personenNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "persoon_vullen";
		personenNode.Nodes.Add(keuzeNode);
		// Personen gets three leaves only; there is no opbouw or kenmerk entry for this category.
		keuzeNode = new Node("Personen onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "persoon_onderhoud";
		personenNode.Nodes.Add(keuzeNode);
		// Bedrijven/instanties and the Aktiviteiten category below it each get four leaves:
		// definieren, vullen, onderhoud and opbouw.
		Node bedrijvenNode = new Node("Bedrijven/instanties");
		bedrijvenNode.ImageIndex = 1;
		bedrijvenNode.SelectedImageIndex = 1;
		hoofdNode.Nodes.Add(bedrijvenNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "bedrijf_definieren";
		bedrijvenNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "bedrijf_vullen";
		bedrijvenNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Bedrijven/instanties onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "bedrijf_onderhoud";
		bedrijvenNode.Nodes.Add(keuzeNode);
		// The opbouw entry exists here and under Aktiviteiten, but not under Personen, Materieel
		// or Sfeer/Fenomenen.
		keuzeNode = new Node("Bedrijven/instanties opbouwen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "bedrijf_opbouw";
		bedrijvenNode.Nodes.Add(keuzeNode);
		Node aktiviteitenNode = new Node("Aktiviteiten");
		aktiviteitenNode.ImageIndex = 1;
		aktiviteitenNode.SelectedImageIndex = 1;
		hoofdNode.Nodes.Add(aktiviteitenNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "aktiviteit_definieren";
		aktiviteitenNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "aktiviteit_vullen";
		aktiviteitenNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Aktiviteiten onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "aktiviteit_onderhoud";
		aktiviteitenNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Aktiviteiten opbouwen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "aktiviteit_opbouw";
		aktiviteitenNode.Nodes.Add(keuzeNode);
		// Materieel and Sfeer/Fenomenen replace opbouw with a kenmerk entry, giving definieren,
		// vullen, kenmerk and onderhoud.
		Node materieelNode = new Node("Materieel");
		materieelNode.ImageIndex = 1;
		materieelNode.SelectedImageIndex = 1;
		hoofdNode.Nodes.Add(materieelNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "materieel_definieren";
		materieelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "materieel_vullen";
		materieelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "materieel_kenmerk";
		materieelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Materieel onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "materieel_onderhoud";
		materieelNode.Nodes.Add(keuzeNode);
		Node sfeerNode = new Node("Sfeer/Fenomenen");
		sfeerNode.ImageIndex = 1;
		sfeerNode.SelectedImageIndex = 1;
		hoofdNode.Nodes.Add(sfeerNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		// The tag prefix here is "sfeerfenomeen", not the node text, so code that reads Opstelling
		// must match these literal tag strings rather than the display labels.
		keuzeNode.Tag = "sfeerfenomeen_definieren";
		sfeerNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "sfeerfenomeen_vullen";
		sfeerNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "sfeerfenomeen_kenmerk";
		sfeerNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Sfeer/Fenomenen onderhouden");
		keuzeNode.ImageIndex = 1;
		keuzeNode.SelectedImageIndex = 1;
		keuzeNode.Tag = "sfeerfenomeen_onderhoud";
		sfeerNode.Nodes.Add(keuzeNode);
		// Recepten, Bestekken and Afbeeldstijlen hang directly under "Algemeen" and carry a Tag
		// themselves, so one click sets Opstelling to "recept", "bestek" or "afbeeldstijlen" with
		// no sub-level; image 4 marks them.
		lijstNode = new Node("Recepten");
		lijstNode.ImageIndex = 4;
		lijstNode.SelectedImageIndex = 4;
		lijstNode.Tag = "recept";
		hoofdNode.Nodes.Add(lijstNode);
		lijstNode = new Node("Bestekken");
		lijstNode.ImageIndex = 4;
		lijstNode.SelectedImageIndex = 4;
		lijstNode.Tag = "bestek";
		hoofdNode.Nodes.Add(lijstNode);
		lijstNode = new Node("Afbeeldstijlen");
		lijstNode.ImageIndex = 4;
		lijstNode.SelectedImageIndex = 4;
		lijstNode.Tag = "afbeeldstijlen";
		hoofdNode.Nodes.Add(lijstNode);
		// hoofdNode now points at the second root. The first root is already in
		// treeControl1.Nodes, so it stays in place.
		hoofdNode = new Node("Objecten");
		hoofdNode.ImageIndex = 2;
		hoofdNode.SelectedImageIndex = 2;
		treeControl1.Nodes.Add(hoofdNode);
		hoofdNode.Expand();
		// Under "Objecten", category nodes use image 2 and leaf entries use image 5, unlike the
		// "Algemeen" branch, which uses image 1 for both.
		Node perceelgroepNode = new Node("Perceelgroep");
		perceelgroepNode.ImageIndex = 2;
		perceelgroepNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(perceelgroepNode);
		// Perceelgroep, Perceel, Complex and Gebouw each get four leaves (definieren, vullen,
		// onderhoud, opbouw) and no kenmerk entry.
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceelgroep_definieren";
		perceelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceelgroep_vullen";
		perceelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Perceelgroepen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceelgroep_onderhoud";
		perceelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Perceelgroepen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceelgroep_opbouw";
		perceelgroepNode.Nodes.Add(keuzeNode);
		Node perceelNode = new Node("Perceel");
		perceelNode.ImageIndex = 2;
		perceelNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(perceelNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceel_definieren";
		perceelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceel_vullen";
		perceelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Percelen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceel_onderhoud";
		perceelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Percelen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "perceel_opbouw";
		perceelNode.Nodes.Add(keuzeNode);
		// Same four-leaf pattern; for example, "Complexen opbouwen" sets Opstelling to
		// "complex_opbouw".
		Node complexNode = new Node("Complex");
		complexNode.ImageIndex = 2;
		complexNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(complexNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "complex_definieren";
		complexNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "complex_vullen";
		complexNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Complexen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "complex_onderhoud";
		complexNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Complexen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "complex_opbouw";
		complexNode.Nodes.Add(keuzeNode);
		Node gebouwNode = new Node("Gebouw");
		gebouwNode.ImageIndex = 2;
		gebouwNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(gebouwNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gebouw_definieren";
		gebouwNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gebouw_vullen";
		gebouwNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Gebouwen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gebouw_onderhoud";
		gebouwNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Gebouwen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gebouw_opbouw";
		gebouwNode.Nodes.Add(keuzeNode);
		// From Ruimtegroep to Afwerksysteem, each category gets five leaves, adding kenmerk
		// between vullen and onderhoud.
		Node ruimtegroepNode = new Node("Ruimtegroep");
		ruimtegroepNode.ImageIndex = 2;
		ruimtegroepNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(ruimtegroepNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimtegroep_definieren";
		ruimtegroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimtegroep_vullen";
		ruimtegroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimtegroep_kenmerk";
		ruimtegroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Ruimtegroepen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimtegroep_onderhoud";
		ruimtegroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Ruimtegroepen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimtegroep_opbouw";
		ruimtegroepNode.Nodes.Add(keuzeNode);
		// Ruimte follows the five-leaf pattern with the prefix "ruimte", which differs from
		// "ruimtegroep" only by its suffix.
		Node ruimteNode = new Node("Ruimte");
		ruimteNode.ImageIndex = 2;
		ruimteNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(ruimteNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimte_definieren";
		ruimteNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimte_vullen";
		ruimteNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimte_kenmerk";
		ruimteNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Ruimten onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimte_onderhoud";
		ruimteNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Ruimten opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "ruimte_opbouw";
		ruimteNode.Nodes.Add(keuzeNode);
		Node constructieNode = new Node("Constructie");
		constructieNode.ImageIndex = 2;
		constructieNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(constructieNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "constructie_definieren";
		constructieNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "constructie_vullen";
		constructieNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "constructie_kenmerk";
		constructieNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Constructies onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "constructie_onderhoud";
		constructieNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Constructies opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "constructie_opbouw";
		constructieNode.Nodes.Add(keuzeNode);
		// Gat and the categories after it keep the five-leaf pattern and the subject_action tag
		// form.
		Node gatNode = new Node("Gat");
		gatNode.ImageIndex = 2;
		gatNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(gatNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gat_definieren";
		gatNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gat_vullen";
		gatNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gat_kenmerk";
		gatNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Gaten onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gat_onderhoud";
		gatNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Gaten opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "gat_opbouw";
		gatNode.Nodes.Add(keuzeNode);
		Node knooplijnNode = new Node("Knooplijn");
		knooplijnNode.ImageIndex = 2;
		knooplijnNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(knooplijnNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "knooplijn_definieren";
		knooplijnNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "knooplijn_vullen";
		knooplijnNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "knooplijn_kenmerk";
		knooplijnNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Knooplijnen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "knooplijn_onderhoud";
		knooplijnNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Knooplijnen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "knooplijn_opbouw";
		knooplijnNode.Nodes.Add(keuzeNode);
		Node bouwdeelgroepNode = new Node("Bouwdeelgroep");
		bouwdeelgroepNode.ImageIndex = 2;
		bouwdeelgroepNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(bouwdeelgroepNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeelgroep_definieren";
		bouwdeelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeelgroep_vullen";
		bouwdeelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeelgroep_kenmerk";
		bouwdeelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Bouwdeelgroepen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeelgroep_onderhoud";
		bouwdeelgroepNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Bouwdeelgroepen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeelgroep_opbouw";
		bouwdeelgroepNode.Nodes.Add(keuzeNode);
		// Bouwdeel and Bouwdeelgroep are separate categories with their own prefixes "bouwdeel"
		// and "bouwdeelgroep".
		Node bouwdeelNode = new Node("Bouwdeel");
		bouwdeelNode.ImageIndex = 2;
		bouwdeelNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(bouwdeelNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeel_definieren";
		bouwdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeel_vullen";
		bouwdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeel_kenmerk";
		bouwdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Bouwdelen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeel_onderhoud";
		bouwdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Bouwdelen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "bouwdeel_opbouw";
		bouwdeelNode.Nodes.Add(keuzeNode);
		Node onderdeelNode = new Node("Onderdeel");
		onderdeelNode.ImageIndex = 2;
		onderdeelNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(onderdeelNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "onderdeel_definieren";
		onderdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "onderdeel_vullen";
		onderdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "onderdeel_kenmerk";
		onderdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Onderdelen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "onderdeel_onderhoud";
		onderdeelNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Onderdelen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "onderdeel_opbouw";
		onderdeelNode.Nodes.Add(keuzeNode);
		// Materiaal is the thirteenth of the fourteen categories under "Objecten".
		Node materiaalNode = new Node("Materiaal");
		materiaalNode.ImageIndex = 2;
		materiaalNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(materiaalNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "materiaal_definieren";
		materiaalNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "materiaal_vullen";
		materiaalNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "materiaal_kenmerk";
		materiaalNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Materialen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "materiaal_onderhoud";
		materiaalNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Materialen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "materiaal_opbouw";
		materiaalNode.Nodes.Add(keuzeNode);
		// The only category expanded at load, so its five entries are visible at start while every
		// other category stays collapsed until the user opens it.
		materiaalNode.Expand();
		// The last category added. Its entries appear below Materiaal's five visible leaves.
		Node afwerksysteemNode = new Node("Afwerksysteem");
		afwerksysteemNode.ImageIndex = 2;
		afwerksysteemNode.SelectedImageIndex = 2;
		hoofdNode.Nodes.Add(afwerksysteemNode);
		keuzeNode = new Node("Deelobjecten definiëren");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "afwerksysteem_definieren";
		afwerksysteemNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Deelobjecten vullen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "afwerksysteem_vullen";
		afwerksysteemNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Kenmerken onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "afwerksysteem_kenmerk";
		afwerksysteemNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Afwerksystemen onderhouden");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "afwerksysteem_onderhoud";
		afwerksysteemNode.Nodes.Add(keuzeNode);
		keuzeNode = new Node("Afwerksystemen opbouwen");
		keuzeNode.ImageIndex = 5;
		keuzeNode.SelectedImageIndex = 5;
		keuzeNode.Tag = "afwerksysteem_opbouw";
		// The last node added. The tree holds no other tagged entries than those built in this
		// method.
		afwerksysteemNode.Nodes.Add(keuzeNode);
	}

	/// <summary>
	/// Reads treeControl1.SelectedNode rather than the node in the event arguments. Three guards
	/// each end the handler early: no selection, a Tag that is not a string (every category node
	/// and both roots), and an empty string. Otherwise the tag is written as-is to Opstelling. For
	/// example, clicking "Gaten opbouwen" passes all three checks and sets Opstelling to
	/// "gat_opbouw". Onderwerp must then be a DhDocumentOnderwerp, because the hard cast throws an
	/// InvalidCastException for any other type.
	/// </summary>
	private void treeControl1_AfterSelect(TreeControl tc, NodeEventArgs e)
	{
		// SelectedNode can be null when the selection has been cleared; without this check,
		// reading Tag would throw.
		if (treeControl1.SelectedNode == null)
		{
			return;
		}
		// The pattern match also binds text. Category nodes and roots have a null Tag, which never
		// matches, so they leave Opstelling unchanged.
		if (treeControl1.SelectedNode.Tag is not string text)
		{
			return;
		}
		// An empty tag counts as no choice. None of the tags set in Load are empty, so this guard
		// only matters for nodes added elsewhere.
		if (text == "")
		{
			return;
		}
		((DhDocumentOnderwerp)Onderwerp).Opstelling = text;
	}
}
