// Stand-in for Crownwood DotNetMagic (Crownwood.DotNetMagic.Docking): a docking manager whose zones
// are panels docked in the host form, each showing its contents as tabs. A layout file keeps which
// contents are shown, in order, and the host's own data (SaveCustomConfig/LoadCustomConfig).
// Only the members that the program calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
    public enum State { DockLeft, DockRight, DockTop, DockBottom }

    public class Content
    {
        string mFullTitle;
        internal Zone Zone;
        internal TabPage Pagina;

        public Content(DockingManager Manager, Control Control, string Title)
        {
            this.Control = Control;
            mFullTitle = Title;
            // CloseButton and HideButton are only stored in this stub, and the tab pages show no
            // such buttons, unlike the docking windows in DotNetMagic.
            CloseButton = true;
            HideButton = true;
        }

        public Control Control { get; private set; }

        public string UniqueName { get; set; }

        public string FullTitle
        {
            get { return mFullTitle; }
            set
            {
                mFullTitle = value;
                if (Pagina != null) Pagina.Text = value;
            }
        }

        /// <summary>Shown means placed in a zone.</summary>
        public bool Visible { get { return Zone != null; } }

        public bool CloseButton { get; set; }

        public bool HideButton { get; set; }
    }

    /// <summary>Removing a content, or clearing, takes it out of its zone too.</summary>
    public class ContentCollection : Collection<Content>
    {
        protected override void RemoveItem(int index)
        {
            if (this[index].Zone != null) this[index].Zone.Verberg(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }
    }

    /// <summary>A docked panel that shows its contents (Windows) as tab pages.</summary>
    public class Zone : Panel
    {
        readonly TabControl mTabs = new TabControl();

        public Zone()
        {
            Windows = new List<Content>();
            mTabs.Dock = DockStyle.Fill;
            Controls.Add(mTabs);
        }

        public List<Content> Windows { get; private set; }

        internal void Toon(Content c, int Index)
        {
            Index = Math.Max(0, Math.Min(Index, Windows.Count));
            TabPage pagina = new TabPage(c.FullTitle);
            c.Control.Dock = DockStyle.Fill;
            pagina.Controls.Add(c.Control);
            Windows.Insert(Index, c);
            mTabs.TabPages.Insert(Index, pagina);
            mTabs.SelectedTab = pagina;
            c.Zone = this;
            c.Pagina = pagina;
        }

        internal void Selecteer(Content c)
        {
            mTabs.SelectedTab = c.Pagina;
        }

        internal void Verberg(Content c)
        {
            Windows.Remove(c);
            mTabs.TabPages.Remove(c.Pagina);
            if (!c.Control.IsDisposed) c.Pagina.Controls.Remove(c.Control);
            c.Pagina.Dispose();
            c.Zone = null;
            c.Pagina = null;
        }
    }

    public class ZoneSequence : Zone
    {
    }

    public class DockingManager
    {
        public delegate void ContentHandler(Content c, EventArgs cea);
        public delegate void SaveCustomConfigHandler(XmlTextWriter xmlOut);
        public delegate void LoadCustomConfigHandler(XmlTextReader xmlIn);

        public event ContentHandler ContentShown;
        /// <summary>
        /// This stub never raises ContentHidden, even when a content leaves its zone; DotNetMagic
        /// raises it when a content is hidden.
        /// </summary>
        public event ContentHandler ContentHidden;
        public event SaveCustomConfigHandler SaveCustomConfig;
        public event LoadCustomConfigHandler LoadCustomConfig;

        readonly Control mContainer;

        public DockingManager(Control Container, VisualStyle Style)
        {
            mContainer = Container;
            Contents = new ContentCollection();
            AllowResize = true;
            AllowRedocking = true;
            ZoneMinMax = true;
        }

        public ContentCollection Contents { get; private set; }
        public Control OuterControl { get; set; }
        /// <summary>
        /// This stub stores AllowFloating, InsideFill, AllowResize, AllowRedocking, ZoneMinMax,
        /// ActiveColor and OuterControl but never reads them, so zones cannot float, be resized by
        /// dragging or be redocked, which DotNetMagic allows through these settings.
        /// </summary>
        public bool AllowFloating { get; set; }
        public bool InsideFill { get; set; }
        public bool AllowResize { get; set; }
        public bool AllowRedocking { get; set; }
        public bool ZoneMinMax { get; set; }
        public Color ActiveColor { get; set; }

        public Zone CreateZoneForContent(State Plaats)
        {
            ZoneSequence zone = new ZoneSequence();
            zone.Dock = Plaats == State.DockRight ? DockStyle.Right : Plaats == State.DockTop ? DockStyle.Top
                : Plaats == State.DockBottom ? DockStyle.Bottom : DockStyle.Left;
            mContainer.Controls.Add(zone);
            ReorderZoneToInnerMost(zone);
            return zone;
        }

        /// <summary>The lowest child index docks last, inside all other docked controls.</summary>
        public void ReorderZoneToInnerMost(Zone zone)
        {
            mContainer.Controls.SetChildIndex(zone, 0);
        }

        public void AddContentToZone(Content c, Zone zone, int Index)
        {
            if (c.Zone != null) c.Zone.Verberg(c);
            zone.Toon(c, Index);
            if (ContentShown != null) ContentShown(c, EventArgs.Empty);
        }

        public void ShowContent(Content c)
        {
            if (c.Visible)
            {
                c.Zone.Selecteer(c);
                return;
            }
            // In this stub a hidden content goes into the first ZoneSequence among the container's
            // children, or into a new zone that fills the container; it does not go back to the
            // place it was hidden from, as it does in DotNetMagic.
            Zone zone = null;
            foreach (Control ctrl in mContainer.Controls)
            {
                if (zone == null) zone = ctrl as ZoneSequence;
            }
            if (zone == null)
            {
                zone = CreateZoneForContent(State.DockLeft);
                zone.Dock = DockStyle.Fill;
            }
            AddContentToZone(c, zone, zone.Windows.Count);
        }

        /// <summary>
        /// In this stub only each content's name and visibility are written, with no zone, docking
        /// side or size, so loading restores which contents show but not where they show;
        /// DotNetMagic's layout file keeps their positions.
        /// </summary>
        public void SaveConfigToFile(string Bestand)
        {
            using (XmlTextWriter w = new XmlTextWriter(Bestand, Encoding.UTF8))
            {
                w.WriteStartDocument();
                w.WriteStartElement("DockingConfig");
                w.WriteStartElement("Contents");
                foreach (Content c in Contents)
                {
                    w.WriteStartElement("Content");
                    w.WriteAttributeString("UniqueName", c.UniqueName);
                    w.WriteAttributeString("Visible", c.Visible.ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteStartElement("CustomData");
                if (SaveCustomConfig != null) SaveCustomConfig(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
        }

        /// <summary>
        /// Shows the contents the file names as visible and takes the others out of their zones;
        /// then hands the reader, on the first element of the host's data, to LoadCustomConfig.
        /// </summary>
        public void LoadConfigFromFile(string Bestand)
        {
            using (XmlTextReader r = new XmlTextReader(Bestand))
            {
                r.WhitespaceHandling = WhitespaceHandling.None;
                Dictionary<string, bool> zichtbaar = new Dictionary<string, bool>();
                while (r.Read() && !(r.NodeType == XmlNodeType.Element && r.Name == "CustomData"))
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name == "Content")
                        zichtbaar[r.GetAttribute("UniqueName")] = Convert.ToBoolean(r.GetAttribute("Visible"));
                }
                foreach (Content c in new List<Content>(Contents))
                {
                    bool v;
                    if (zichtbaar.TryGetValue(c.UniqueName, out v) && v)
                        ShowContent(c);
                    else if (c.Visible)
                        c.Zone.Verberg(c);
                }
                if (r.Name == "CustomData" && !r.IsEmptyElement && r.Read() && LoadCustomConfig != null)
                    LoadCustomConfig(r);
            }
        }
    }
}
