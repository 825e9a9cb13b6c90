/*
 * Dialog shown when a newer version is available: callers fill its texts and link through
 * properties before showing it, the link opens the stored address, and closing with the button
 * records which reminder delay was picked. The address lives in a static field declared with the
 * designer code, so all instances share it and it outlives each dialog.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace ZenneZo.UI
{
    public partial class NewVersionUpdate : Form
    {
        /// <summary>
        /// Backing fields keep whatever was assigned, including null or empty, even when the
        /// matching control text is left unchanged.
        /// </summary>
        private string m_Title = string.Empty;
        private string m_MainInstruction = string.Empty;
        private string m_MainContent1 = string.Empty;
        private string m_MainContent2 = string.Empty;
        private string m_LinkText = string.Empty;
        private string m_LinkAdress = string.Empty;
        /// <summary>
        /// Index of the chosen reminder option; stays 0 unless the close button is clicked.
        /// </summary>
        private int m_Uitstel;

        #region Properties

        /// <summary>
        /// Static, so a value set here or through LinkAdress on one dialog stays in effect for
        /// every later dialog and for the link click.
        /// </summary>
        public static string LinkLabelURL
        {
            get
            {
                return m_LinkLabelURL;
            }
            set
            {
                m_LinkLabelURL = value;
            }
        }

        public int Uitstel
        {
            get
            {
                return m_Uitstel;
            }
        }

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                // Null or empty keeps the current caption; the label and link setters below follow
                // the same rule, so their designer text stays in place.
                m_Title = value;
                if (!String.IsNullOrEmpty(m_Title))
                {
                    this.Text = m_Title;
                }
            }
        }

        public string MainInstruction
        {
            get
            {
                return m_MainInstruction;
            }
            set
            {
                m_MainInstruction = value;
                if (!String.IsNullOrEmpty(m_MainInstruction))
                {
                    this.labelMainInstruction.Text = m_MainInstruction;
                }
            }
        }

        public string MainContent1
        {
            get
            {
                return m_MainContent1;
            }
            set
            {
                m_MainContent1 = value;
                if (!String.IsNullOrEmpty(m_MainContent1))
                {
                    this.labelMainContent1.Text = m_MainContent1;
                }
            }
        }

        public string MainContent2
        {
            get
            {
                return m_MainContent2;
            }
            set
            {
                m_MainContent2 = value;
                if (!String.IsNullOrEmpty(m_MainContent2))
                {
                    this.labelMainContent2.Text = m_MainContent2;
                }
            }
        }

        public string LinkText
        {
            get
            {
                return m_LinkText;
            }
            set
            {
                m_LinkText = value;
                if (!String.IsNullOrEmpty(m_LinkText))
                {
                    linkLabel1.Text = m_LinkText;
                }
            }
        }

        public string LinkAdress
        {
            get
            {
                return m_LinkAdress;
            }
            set
            {
                m_LinkAdress = value;
                if (!String.IsNullOrEmpty(m_LinkAdress))
                {
                    // Writes the shared static address rather than an instance field.
                    LinkLabelURL = m_LinkAdress;
                }
            }
        }
        #endregion Properties

        public NewVersionUpdate()
        {
            InitializeComponent();
        }
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.linkLabel1.LinkVisited = true;
            // Uses the static address, so the value from the most recent LinkAdress or
            // LinkLabelURL setter is the one opened.
            Process.Start(LinkLabelURL);
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            // The close button carries DialogResult OK, so the dialog then closes with OK.
            // SelectedIndex is -1 when no list item is selected, and Math.Max turns that into 0,
            // the first option; 0 to 3 follow the order of the four list entries.
            m_Uitstel = Math.Max(0, this.tijdsuitstel.SelectedIndex);
        }
    }
}
