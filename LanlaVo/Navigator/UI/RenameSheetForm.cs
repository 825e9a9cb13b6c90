/*
 * Shows a dialog in which a sheet's current number and name are displayed read-only and a new
 * number and name can be typed. The caller writes the four values through the property setters,
 * which store them in fields and also fill the text boxes. On the first activation of each
 * showing, the boxes are reloaded from those fields; the m_BoxesLoaded flag limits this to once,
 * and hiding the form clears the flag. OK copies the typed text back into the fields, while Cancel
 * empties the new values. The caller reads NewNr and NewName afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZenneZo;

namespace LanlaVo.Navigator.UI {
    /// <summary>
    /// Modal dialog. The caller sets PreviousNr and PreviousName, and reads NewNr and NewName after
    /// the dialog closes.
    /// </summary>
    public class RenameSheetForm : Form {
        private IContainer components;
        private string m_PreviousName = string.Empty;
        private string m_NewName = string.Empty;
        private string m_PreviousNr = string.Empty;
        private string m_NewNr = string.Empty;
        /// <summary>
        /// Becomes true on the first Activated of a showing and returns to false when the form is
        /// hidden. Activated also fires whenever the dialog regains focus, so without this flag
        /// switching to another window and back would overwrite what the user had typed.
        /// </summary>
        private bool m_BoxesLoaded;

        public string PreviousName
        {
            get
            {
                return m_PreviousName;
            }
            // Every setter also writes its text box, so values set before the form is shown are
            // displayed.
            set
            {
                m_PreviousName = value;
                this.txtbCurrentName.Text = m_PreviousName;
            }
        }
        public string NewName
        {
            get
            {
                return m_NewName;
            }
            // A preset value appears in the editable box. It is returned unchanged after OK only
            // if the user leaves that box as it is.
            set
            {
                m_NewName = value;
                this.txtbNewName.Text = m_NewName;
            }
        }
        public string PreviousNr
        {
            get
            {
                return m_PreviousNr;
            }
            set
            {
                m_PreviousNr = value;
                txtbCurrentNumber.Text = m_PreviousNr;
            }
        }
        public string NewNr
        {
            get { 
                return m_NewNr; 
            } 
            set
            {
                m_NewNr = value;
                this.txtbNewNumber.Text = m_NewNr;
            } 
        }

        public RenameSheetForm()
        {
            this.InitializeComponent();
            // Clearing the flag on hide lets one instance be shown again and refilled from its
            // fields. For example, after the user types "B" and cancels, m_NewName is empty while
            // the box still holds "B"; the next showing reloads the box to empty.
            this.VisibleChanged += (s, e) => { if (!this.Visible) this.m_BoxesLoaded = false; };
            // The constructor runs before any property is set, so these boxes start empty. The
            // Activated handler fills them later.
            this.txtbCurrentNumber.Text = this.PreviousNr;
            this.txtbCurrentNumber.Enabled = false;
            this.txtbNewNumber.Text = this.m_NewNr;
            this.txtbCurrentName.Text = this.PreviousName;
            this.txtbCurrentName.Enabled = false;
            this.txtbNewName.Text = this.m_NewName;
            this.txtbNewName.Focus();
        }

        /// <summary>
        /// The button's DialogResult closes the form. This copies the typed values first so the
        /// caller can read them afterwards.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The text is copied exactly as typed with no checks, so an empty box gives an empty
            // string, the same value Cancel leaves.
            m_NewNr = txtbNewNumber.Text;
            m_NewName = txtbNewName.Text;
        }

        /// <summary>
        /// After Cancel both new values are empty, even if the caller preset them.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            m_NewNr = string.Empty;
            m_NewName = string.Empty;
        }

        /// <summary>
        /// Runs the first time the form becomes active after it is shown. It reloads all four boxes
        /// from the fields, which change only through the setters, OK and Cancel.
        /// </summary>
        private void RenameSheet_Activated(object sender, EventArgs e)
        {
            // Returns early on every activation after the first one in a showing, so edits made in
            // the boxes are kept.
            if (this.m_BoxesLoaded) {
                return;
            }
            this.m_BoxesLoaded = true;
            this.txtbCurrentName.Text = this.m_PreviousName;
            this.txtbCurrentName.Enabled = false;
            this.txtbNewName.Text = this.m_NewName;
            this.txtbCurrentNumber.Text = this.m_PreviousNr;
            this.txtbCurrentNumber.Enabled = false;
            this.txtbNewNumber.Text = this.m_NewNr;
        }

        /// <summary>
        /// e.Cancel stays false, so the standard question-mark help mode still starts after this
        /// call.
        /// </summary>
        private void RenameSheetForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            ASDVRHelp.ToonHelp(30);
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it can be null here, and the check
            // skips it in that case.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private TextBox txtbCurrentNumber;
        private TextBox txtbNewNumber;
        private Label lblCurrenNumber;
        private Label lblNewNumber;
        private Button btnOk;
        private Button btnCancel;
        private Label lblNewName;
        private TextBox txtbNewName;
        private Label lblCurrentName;
        private TextBox txtbCurrentName;


        /// Required method for Designer support - do not modify

        /// the contents of this method with the code editor.

        private void InitializeComponent()
        {
            this.txtbCurrentNumber = new TextBox();
            this.txtbNewNumber = new TextBox();
            this.lblCurrenNumber = new Label();
            this.lblNewNumber = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.lblNewName = new Label();
            this.txtbNewName = new TextBox();
            this.lblCurrentName = new Label();
            this.txtbCurrentName = new TextBox();
            this.SuspendLayout();
            // 
            // txtbCurrentNumber
            // 
            this.txtbCurrentNumber.Enabled = false;
            this.txtbCurrentNumber.Location = new System.Drawing.Point(96, 12);
            this.txtbCurrentNumber.Name = "txtbCurrentNumber";
            this.txtbCurrentNumber.Size = new System.Drawing.Size(265, 20);
            this.txtbCurrentNumber.TabIndex = 0;
            // 
            // txtbNewNumber
            // 
            this.txtbNewNumber.Location = new System.Drawing.Point(96, 78);
            this.txtbNewNumber.Name = "txtbNewNumber";
            this.txtbNewNumber.Size = new System.Drawing.Size(265, 20);
            this.txtbNewNumber.TabIndex = 2;
            // 
            // lblCurrenNumber
            // 
            this.lblCurrenNumber.AutoSize = true;
            this.lblCurrenNumber.Location = new System.Drawing.Point(12, 15);
            this.lblCurrenNumber.Name = "lblCurrenNumber";
            this.lblCurrenNumber.Size = new System.Drawing.Size(77, 13);
            this.lblCurrenNumber.TabIndex = 2;
            this.lblCurrenNumber.Text = "Huidig nummer";
            // 
            // lblNewNumber
            // 
            this.lblNewNumber.AutoSize = true;
            this.lblNewNumber.Location = new System.Drawing.Point(12, 81);
            this.lblNewNumber.Name = "lblNewNumber";
            this.lblNewNumber.Size = new System.Drawing.Size(77, 13);
            this.lblNewNumber.TabIndex = 3;
            this.lblNewNumber.Text = "Nieuw nummer";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(205, 139);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(286, 139);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Annuleren";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblNewName
            // 
            this.lblNewName.AutoSize = true;
            this.lblNewName.Location = new System.Drawing.Point(12, 107);
            this.lblNewName.Name = "lblNewName";
            this.lblNewName.Size = new System.Drawing.Size(72, 13);
            this.lblNewName.TabIndex = 9;
            this.lblNewName.Text = "Nieuwe naam";
            // 
            // txtbNewName
            // 
            this.txtbNewName.Location = new System.Drawing.Point(96, 104);
            this.txtbNewName.Name = "txtbNewName";
            this.txtbNewName.Size = new System.Drawing.Size(265, 20);
            this.txtbNewName.TabIndex = 3;
            // 
            // lblCurrentName
            // 
            this.lblCurrentName.AutoSize = true;
            this.lblCurrentName.Location = new System.Drawing.Point(12, 41);
            this.lblCurrentName.Name = "lblCurrentName";
            this.lblCurrentName.Size = new System.Drawing.Size(72, 13);
            this.lblCurrentName.TabIndex = 11;
            this.lblCurrentName.Text = "Huidige naam";
            // 
            // txtbCurrentName
            // 
            this.txtbCurrentName.Enabled = false;
            this.txtbCurrentName.Location = new System.Drawing.Point(96, 38);
            this.txtbCurrentName.Name = "txtbCurrentName";
            this.txtbCurrentName.Size = new System.Drawing.Size(265, 20);
            this.txtbCurrentName.TabIndex = 1;
            // 
            // RenameSheetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 174);
            this.Controls.Add(this.lblCurrentName);
            this.Controls.Add(this.txtbCurrentName);
            this.Controls.Add(this.lblNewName);
            this.Controls.Add(this.txtbNewName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblNewNumber);
            this.Controls.Add(this.lblCurrenNumber);
            this.Controls.Add(this.txtbNewNumber);
            this.Controls.Add(this.txtbCurrentNumber);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameSheetForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Afdrukblad naam wijzigen";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.RenameSheetForm_HelpButtonClicked);
            this.Activated += new System.EventHandler(this.RenameSheet_Activated);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

}
