/*
 * Shows building regulations in a tree: a "Bouwbesluit" branch of chapters, sections, subsections
 * and articles read through CoolStorage, plus other regulations filed under folders built from
 * slash-separated paths. Bouwbesluit folders load lazily. Each one gets a single placeholder child
 * that names the record to load, and VulKinderen swaps it for real children on expand, during
 * Opzoeken or during JSON export. Every real node's Tag holds a key of one type letter plus an id,
 * made by GeefKey and read back by GeefBoomType. Selecting a non-folder node turns that key into a
 * Document, stores its path and raises DocumentGeselecteerd. Init fills the tree and must run
 * before Opzoeken or the export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Activa.CoolStorage;
using GarraVio.Model;

namespace GarraVio
{
	public class RegelgevingBoom : UserControl
	{
		/// <summary>
		/// Raised only when a non-folder node is selected, after PadVanGeselecteerdDocument has
		/// been updated, so handlers can read the new path.
		/// </summary>
		public event EventHandler DocumentGeselecteerd;

		/// <summary>
		/// Placeholder texts are these five-character prefixes followed by a record id; VulKinderen
		/// strips exactly five characters with Substring(5) to get the id back, so the prefixes
		/// must keep that length.
		/// </summary>
		const string HoofdstukKinderen = "--HOO";
		const string AfdelingKinderen = "--AFD";
		const string SubAfdelingKinderen = "--SUB";

		/// <summary>
		/// Indexes into imageList1 as filled in InitializeComponent: 0 is the folder picture, 1 the
		/// document picture.
		/// </summary>
		const int FolderImageIndex = 0;
		const int DocumentImageIndex = 1;

		private IContainer components;
		private TreeView structuurTreeView;
		private ImageList imageList1;

		/// <summary>
		/// Null until the first selection, "" while a folder is selected, otherwise the Pad of the
		/// selected Document.
		/// </summary>
		private string padVanGeselecteerdDocument;
		public string PadVanGeselecteerdDocument
		{
			get { return padVanGeselecteerdDocument; }
		}

		public RegelgevingBoom()
		{
			InitializeComponent();
		}

		public void Init()
		{
			// Bouwbesluit is added first so it becomes Nodes[0], which Opzoeken takes as the root
			// for articles.
			structuurTreeView.BeginUpdate();

			VulBoomMetBouwbesluit();
			VulBoomMetDiverseRegelgevingStructuur();
			VulBoomMetDiverseRegelgeving();

			structuurTreeView.EndUpdate();
		}

		/// <summary>
		/// Compares each direct child's Tag with the key and returns the first match or null;
		/// grandchildren are not searched. Folder keys at different levels can be equal (all
		/// MaakPad folders get "M0"), so this only works one level at a time.
		/// </summary>
		private TreeNode ZoekTreeNodeBijKey(TreeNode tn, string key)
		{
			foreach (TreeNode tag in tn.Nodes)
			{
				if (Convert.ToString(tag.Tag) == key)
				{
					return tag;
				}
			}
			return null;
		}

		/// <summary>
		/// Compares the Tag with the key, the same way ZoekTreeNodeBijKey does, not the node text.
		/// </summary>
		private TreeNode ZoekTreeNodeOpNaam(TreeNode tn, string key)
		{
			foreach (TreeNode tag in tn.Nodes)
			{
				if (Convert.ToString(tag.Tag) == key)
				{
					return tag;
				}
			}
			return null;
		}

		#region SchrijfBoomNaarJSON
		/// <summary>
		/// Sibling objects are written back to back, and the Replace then puts a comma and newline
		/// between every "}{" pair at every depth. For example "{a}{b}" becomes "{a},\n{b}".
		/// </summary>
		public void SchrijfBoomNaarJSON(string filenaam)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("[");

			foreach (TreeNode tn in structuurTreeView.Nodes)
			{
				sb.Append(SchrijfJSONTak(tn));
			}

			sb.Replace("}{", "},\n{");
			sb.Append("]");

			using (StreamWriter sw = new StreamWriter(filenaam, false))
			{
				sw.Write(sb.ToString());
			}
		}

		/// <summary>
		/// Fills and expands the node first, so exporting loads and opens the whole Bouwbesluit
		/// branch in the visible tree. Folders get key "-" and isFolder "true" (a string).
		/// Documents get their Document path as key.
		/// </summary>
		private string SchrijfJSONTak(TreeNode tak)
		{
			if (tak != null)
			{
				VulKinderen(tak);
				tak.Expand();

				string pad;

				StringBuilder sb = new StringBuilder();
				sb.Append("{");
				string key1 = Convert.ToString(tak.Tag);
				if (GeefBoomType(key1) == RegelgevingBoomType.Map)
				{
					pad = "-";
				}
				else
				{
					Document a = new Document(key1);
					pad = a.Pad;
				}

				sb.Append("\"title\":\"" + JSONTekst(tak.Text) + "\", \"key\":\"" + JSONTekst(pad) + "\"");

				if (pad == "-")
				{
					sb.Append(", \"isFolder\":\"true\"");
				}

				if (tak.Nodes.Count > 0)
				{
					sb.Append(", \"children\":[");
					foreach (TreeNode tn in tak.Nodes)
					{
						sb.Append(SchrijfJSONTak(tn));
					}
					sb.Append("]");
				}

				sb.Append("}");

				return sb.ToString();
			}

			return null;
		}

		private static string JSONTekst(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s ?? "")
			{
				if (c == '\\' || c == '"')
				{
					sb.Append('\\').Append(c);
				}
				else if (c < ' ')
				{
					sb.Append("\\u" + ((int)c).ToString("x4"));
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
		#endregion

		/// <summary>
		/// Walks the tree down to the node for doc and selects it. Selecting fires AfterSelect, so
		/// the path and the event follow as if the user clicked it.
		/// </summary>
		public void Opzoeken(Document doc)
		{
			TreeNode selected = null;

			DocumentType type = doc.DocumentType;
			switch (type)
			{
				case DocumentType.Artikel:
				case DocumentType.ArtikelToelichting:
					TreeNode root = structuurTreeView.Nodes[0];
					// The article id is the key after its one-letter prefix.
					Artikel artikel = CSObject<Artikel, int>.Read(Convert.ToInt32(doc.Key.Substring(1)));
					string document = doc.Key;
					int o3id = artikel.SubAfdeling.SubAfdelingId;
					int o2id = artikel.SubAfdeling.Afdeling.AfdelingId;
					int o1id = artikel.SubAfdeling.Afdeling.Hoofdstuk.HoofdstukId;
					string key = GeefKey(RegelgevingBoomType.Map, o1id);
					TreeNode nh = ZoekTreeNodeBijKey(root, key);
					VulKinderen(nh);
					nh.Expand();
					// Dummy sections and subsections get no node of their own, because their
					// children sit directly under the parent. Skipping them here mirrors
					// BoomUitbreidenMetAfdelingen and BoomUitbreidenMetSubAfdelingen.
					if (!artikel.SubAfdeling.Afdeling.Dummy)
					{
						key = GeefKey(RegelgevingBoomType.Map, o2id);
						nh = ZoekTreeNodeBijKey(nh, key);
						VulKinderen(nh);
						nh.Expand();
					}
					if (!artikel.SubAfdeling.Dummy)
					{
						key = GeefKey(RegelgevingBoomType.Map, o3id);
						nh = ZoekTreeNodeBijKey(nh, key);
						VulKinderen(nh);
						nh.Expand();
					}
					if (doc.DocumentType == DocumentType.Artikel)
					{
						selected = ZoekTreeNodeBijKey(nh, document);
					}
					else
					{
						// An explanation has no key of its own in the tree. This finds the article
						// node by the article key and takes its first child, the only child
						// MaakArtikelNode ever adds.
						string key2 = Document.DocumentTypeNaarPrefix(DocumentType.Artikel) + document.Substring(1);
						selected = ZoekTreeNodeBijKey(nh, key2).Nodes[0];
					}
					break;
				case DocumentType.DiverseRegelgeving:
					DiverseRegelgeving divRegelg = CSObject<DiverseRegelgeving, int>.Read(doc.Id);
					// Same path that VulBoomMetDiverseRegelgeving used to place the node: folder
					// path plus title as the last element.
					string mapPadDivReg = divRegelg.Map + "/" + divRegelg.Titel;
					TreeNodeCollection nodeCollection = structuurTreeView.Nodes;
					string[] elemsDivReg = mapPadDivReg.Split(new char[] { '/' });
					// Matches one path element per level by node text; with duplicate sibling
					// names the last match wins, and if the final element is not found selected
					// stays null, which clears the selection.
					for (int i = 0; i < elemsDivReg.Length; i++)
					{
						foreach (TreeNode tn in nodeCollection)
						{
							string elem = elemsDivReg[i];
							if (tn.Text == elem)
							{
								if (i < elemsDivReg.Length - 1)
								{
									nodeCollection = tn.Nodes;
								}
								else
								{
									selected = tn;
								}
							}
						}
					}
					break;
				case DocumentType.DiverseRegelgevingStructuur:
					DivRegelgevingStructuur divRegStr = CSObject<DivRegelgevingStructuur, int>.Read(doc.Id);
					string mapPadDivRegStr = divRegStr.Structuur;
					nodeCollection = structuurTreeView.Nodes;
					string[] elemsDivStr = mapPadDivRegStr.Split(new char[] { '/' });
					for (int i = 0; i < elemsDivStr.Length; i++)
					{
						foreach (TreeNode tn in nodeCollection)
						{
							string elem = elemsDivStr[i];
							if (tn.Text == elem)
							{
								if (i < elemsDivStr.Length - 1)
								{
									nodeCollection = tn.Nodes;
								}
								else
								{
									selected = tn;
								}
							}
						}
					}
					break;
				default:
					break;
			}

			structuurTreeView.SelectedNode = selected;
			structuurTreeView.Select();
		}

		/// <summary>
		/// Each regulation's Map is split on '/' into folders created or reused by MaakPad, and the
		/// title becomes a document node under the deepest one.
		/// </summary>
		private void VulBoomMetDiverseRegelgeving()
		{
			CSList<DiverseRegelgeving, int> l;
			l = CSObject<DiverseRegelgeving, int>.List();
			foreach (DiverseRegelgeving divReg in l)
			{
				List<string> elems = new List<string>();
				elems.AddRange(divReg.Map.Split(new char[] { '/' }));
				TreeNodeCollection tnc = MaakPad(elems);
				TreeNode newReg = tnc.Add(divReg.Titel);
				newReg.ImageIndex = DocumentImageIndex;
				newReg.SelectedImageIndex = DocumentImageIndex;
				newReg.Tag = GeefKey(RegelgevingBoomType.DiverseRegelgeving, divReg.DiverseRegelgevingId);
			}
		}

		private void VulBoomMetDiverseRegelgevingStructuur()
		{
			CSList<DivRegelgevingStructuur, int> l;
			l = CSObject<DivRegelgevingStructuur, int>.List();
			foreach (DivRegelgevingStructuur divRegStr in l)
			{
				List<string> elems = new List<string>();
				elems.AddRange(divRegStr.Structuur.Split(new char[] { '/' }));
				// All elements but the last are folders; the last is the node's own text. A
				// Structuur without '/' gives an empty folder list, so the node lands at the root.
				TreeNodeCollection tnc = MaakPad(elems.GetRange(0, (elems.Count - 1)));
				TreeNode newReg = tnc.Add(elems[elems.Count - 1]);
				newReg.ImageIndex = DocumentImageIndex;
				newReg.SelectedImageIndex = DocumentImageIndex;
				newReg.Tag = GeefKey(RegelgevingBoomType.DiverseRegelgevingStructuur, divRegStr.DivRegelgevingStructuurId);
			}
		}

		/// <summary>
		/// Descends one level per element, reusing a child with the same text or creating a folder
		/// tagged "M0". It returns the child collection of the last level, or the root collection
		/// for an empty list. For example, with "Wet" existing, ["Wet","Milieu"] reuses "Wet" and
		/// creates "Milieu" beneath it.
		/// </summary>
		private TreeNodeCollection MaakPad(List<string> padElems)
		{
			TreeNodeCollection tnc = structuurTreeView.Nodes;
			bool found = false;
			foreach (string elem in padElems)
			{
				foreach (TreeNode tn in tnc)
				{
					if (tn.Text == elem)
					{
						tnc = tn.Nodes;
						found = true;
					}
				}
				if (!found)
				{
					TreeNode tnNew = tnc.Add(elem);
					tnNew.ImageIndex = FolderImageIndex;
					tnNew.SelectedImageIndex = FolderImageIndex;
					tnNew.Tag = GeefKey(RegelgevingBoomType.Map, 0);
					tnc = tnNew.Nodes;
				}
				else
				{
					// Reset so the next element starts unmatched.
					found = false;
				}
			}
			return tnc;
		}

		private void VulBoomMetBouwbesluit()
		{
			TreeNode n = structuurTreeView.Nodes.Add("Bouwbesluit");
			n.Tag = GeefKey(RegelgevingBoomType.Map, 0);
			foreach (Hoofdstuk h in CSObject<Hoofdstuk, int>.List().OrderedBy("Nummer"))
			{
				MaakHoofdstukNode(n, h);
			}
		}

		private static void MaakHoofdstukNode(TreeNode ouder, Hoofdstuk hoofdstuk)
		{
			TreeNode n = ouder.Nodes.Add(hoofdstuk.TekstWeergave);
			n.ImageIndex = FolderImageIndex;
			n.SelectedImageIndex = FolderImageIndex;
			n.Tag = GeefKey(RegelgevingBoomType.Map, hoofdstuk.HoofdstukId);
			// Placeholder child such as "--HOO12"; it makes the chapter expandable and tells
			// VulKinderen which chapter to load.
			n.Nodes.Add(HoofdstukKinderen + hoofdstuk.HoofdstukId.ToString());
		}

		private static void MaakAfdelingNode(TreeNode ouder, Afdeling afdeling)
		{
			TreeNode n = ouder.Nodes.Add(afdeling.TekstWeergave);
			n.ImageIndex = FolderImageIndex;
			n.SelectedImageIndex = FolderImageIndex;
			n.Tag = GeefKey(RegelgevingBoomType.Map, afdeling.AfdelingId);
			n.Nodes.Add(AfdelingKinderen + afdeling.AfdelingId.ToString());
		}

		private static void MaakSubAfdelingNode(TreeNode n, SubAfdeling subAfdeling)
		{
			TreeNode subAfdN = n.Nodes.Add(subAfdeling.TekstWeergave);
			subAfdN.ImageIndex = FolderImageIndex;
			subAfdN.SelectedImageIndex = FolderImageIndex;
			subAfdN.Tag = GeefKey(RegelgevingBoomType.Map, subAfdeling.SubAfdelingId);
			subAfdN.Nodes.Add(SubAfdelingKinderen + subAfdeling.SubAfdelingId.ToString());
		}

		private static void MaakArtikelNode(TreeNode ouder, Artikel artikel)
		{
			string weergave = artikel.TekstWeergave;
			TreeNode artikelN = ouder.Nodes.Add(weergave);
			artikelN.ImageIndex = DocumentImageIndex;
			artikelN.SelectedImageIndex = DocumentImageIndex;
			artikelN.Tag = GeefKey(RegelgevingBoomType.Bouwbesluit, artikel.ArtikelId);
			// An explanation child, tagged "T" plus the article id, is added only when the article
			// has an explanation path.
			if (!string.IsNullOrEmpty(artikel.PadToelichting))
			{
				weergave = artikel.TekstWeergaveToelichting;
				TreeNode artikelToelN = artikelN.Nodes.Add(weergave);
				artikelToelN.ImageIndex = DocumentImageIndex;
				artikelToelN.SelectedImageIndex = DocumentImageIndex;
				artikelToelN.Tag = GeefKey(RegelgevingBoomType.BouwbesluitToelichting, artikel.ArtikelId);
			}
		}

		private void structuurTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			string tag = Convert.ToString(e.Node.Tag);
			// Folders carry no document, so the path is cleared and no event is raised.
			if (GeefBoomType(tag) == RegelgevingBoomType.Map)
			{
				padVanGeselecteerdDocument = "";
				return;
			}

			Document doc = new Document(tag);
			padVanGeselecteerdDocument = doc.Pad;
			OnDocumentGeselecteerd();
		}

		private void structuurTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode n = e.Node;
			VulKinderen(n);
		}

		/// <summary>
		/// Acts only when the first child is a placeholder. Once filled, the first child has
		/// ordinary text, so repeated calls from BeforeExpand, Opzoeken and export do nothing. The
		/// placeholder is cleared before the real children are added.
		/// </summary>
		private void VulKinderen(TreeNode n)
		{
			if (n.Nodes.Count > 0)
			{
				string test = n.Nodes[0].Text;
				if (test.StartsWith(HoofdstukKinderen))
				{
					this.Cursor = Cursors.WaitCursor;
					Hoofdstuk hoofdstuk = CSObject<Hoofdstuk, int>.Read(Convert.ToInt32(test.Substring(5)));
					structuurTreeView.BeginUpdate();
					n.Nodes.Clear();
					BoomUitbreidenMetAfdelingen(n, hoofdstuk);
					structuurTreeView.EndUpdate();
					this.Cursor = Cursors.Default;
				}
				else if (test.StartsWith(AfdelingKinderen))
				{
					this.Cursor = Cursors.WaitCursor;
					Afdeling afdeling = CSObject<Afdeling, int>.Read(Convert.ToInt32(test.Substring(5)));
					structuurTreeView.BeginUpdate();
					n.Nodes.Clear();
					BoomUitbreidenMetSubAfdelingen(n, afdeling);
					structuurTreeView.EndUpdate();
					this.Cursor = Cursors.Default;
				}
				else if (test.StartsWith(SubAfdelingKinderen))
				{
					this.Cursor = Cursors.WaitCursor;
					SubAfdeling subAfdeling = CSObject<SubAfdeling, int>.Read(Convert.ToInt32(test.Substring(5)));
					structuurTreeView.BeginUpdate();
					n.Nodes.Clear();
					BoomUitbreidenMetArtikelen(n, subAfdeling);
					structuurTreeView.EndUpdate();
					this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Sections in Nummer order. A dummy section's subsections are placed directly under the
		/// chapter, so one chapter can mix section and subsection nodes.
		/// </summary>
		private static void BoomUitbreidenMetAfdelingen(TreeNode n, Hoofdstuk hoofdstuk)
		{
			foreach (Afdeling afdeling in hoofdstuk.Afdelingen.OrderedBy("Nummer"))
			{
				if (afdeling.Dummy)
				{
					BoomUitbreidenMetSubAfdelingen(n, afdeling);
				}
				else
				{
					MaakAfdelingNode(n, afdeling);
				}
			}
		}

		private static void BoomUitbreidenMetSubAfdelingen(TreeNode n, Afdeling afdeling)
		{
			// Subsections in Naam order; a dummy subsection's articles go directly under n.
			foreach (SubAfdeling subAfdeling in afdeling.SubAfdelingen.OrderedBy("Naam"))
			{
				if (subAfdeling.Dummy)
				{
					BoomUitbreidenMetArtikelen(n, subAfdeling);
				}
				else
				{
					MaakSubAfdelingNode(n, subAfdeling);
				}
			}
		}

		private static void BoomUitbreidenMetArtikelen(TreeNode n, SubAfdeling subAfdeling)
		{
			foreach (Artikel artikel in subAfdeling.Artikelen.OrderedBy("NummerPrefix, Nummer, NummerSuffix"))
			{
				MaakArtikelNode(n, artikel);
			}
		}

		/// <summary>
		/// Joins a type letter and the id, e.g. Bouwbesluit and 42 give "B42". A type without a
		/// case gives just the digits.
		/// </summary>
		private static string GeefKey(RegelgevingBoomType k, int id)
		{
			string sk = "";
			switch (k)
			{
				case RegelgevingBoomType.Map:
					sk = "M";
					break;
				case RegelgevingBoomType.DiverseRegelgeving:
					sk = "D";
					break;
				case RegelgevingBoomType.Bouwbesluit:
					sk = "B";
					break;
				case RegelgevingBoomType.BouwbesluitToelichting:
					sk = "T";
					break;
				case RegelgevingBoomType.DiverseRegelgevingStructuur:
					sk = "S";
					break;
			}

			return sk + id.ToString();
		}

		/// <summary>
		/// Reads only the first character, so key must be non-empty or Substring throws. An unknown
		/// letter falls back to Map.
		/// </summary>
		private static RegelgevingBoomType GeefBoomType(string key)
		{
			string boomType = key.Substring(0, 1);

			RegelgevingBoomType bt = RegelgevingBoomType.Map;
			switch (boomType)
			{
				case "M":
					bt = RegelgevingBoomType.Map;
					break;
				case "D":
					bt = RegelgevingBoomType.DiverseRegelgeving;
					break;
				case "B":
					bt = RegelgevingBoomType.Bouwbesluit;
					break;
				case "T":
					bt = RegelgevingBoomType.BouwbesluitToelichting;
					break;
				case "S":
					bt = RegelgevingBoomType.DiverseRegelgevingStructuur;
					break;
			}
			return bt;
		}

		private void OnDocumentGeselecteerd()
		{
			if (DocumentGeselecteerd != null)
			{
				DocumentGeselecteerd(this, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The folder and document pictures are set at indexes 0 and 1 to match FolderImageIndex
		/// and DocumentImageIndex. BeforeExpand drives the lazy loading, and AfterSelect drives the
		/// selection path and event.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RegelgevingBoom));
			structuurTreeView = new TreeView();
			imageList1 = new ImageList(components);
			this.SuspendLayout();
			// 
			// structuurTreeView
			// 
			structuurTreeView.Dock = DockStyle.Fill;
			structuurTreeView.ImageIndex = 0;
			structuurTreeView.ImageList = imageList1;
			structuurTreeView.Location = new Point(0, 0);
			structuurTreeView.Name = "structuurTreeView";
			structuurTreeView.SelectedImageIndex = 0;
			structuurTreeView.Size = new Size(454, 465);
			structuurTreeView.TabIndex = 5;
			structuurTreeView.BeforeExpand += new TreeViewCancelEventHandler(structuurTreeView_BeforeExpand);
			structuurTreeView.AfterSelect += new TreeViewEventHandler(structuurTreeView_AfterSelect);
			// 
			// imageList1
			// 
			imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			imageList1.TransparentColor = Color.Magenta;
			imageList1.Images.SetKeyName(0, "book_angle.bmp");
			imageList1.Images.SetKeyName(1, "Document.bmp");
			// 
			// RegelgevingBoom
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(structuurTreeView);
			this.Name = "RegelgevingBoom";
			this.Size = new Size(454, 465);
			this.ResumeLayout(false);
		}
	}
}
