namespace SelriVo
{
    partial class NorlaRexForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lbSaveInfo;
        private System.Windows.Forms.Button btOk;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.TextBox tbExcelData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbTemplate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbSaveLocatie;
        private System.Windows.Forms.Button btBrowse;
        private System.Windows.Forms.Button btBrowseTemplate;
        private System.Windows.Forms.Button btSaveLocatie;
        private System.Windows.Forms.Label Genereer;
        private System.Windows.Forms.ComboBox cbProduct;

        

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbSaveInfo = new System.Windows.Forms.Label();
            this.btOk = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.tbExcelData = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTemplate = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbSaveLocatie = new System.Windows.Forms.TextBox();
            this.btBrowse = new System.Windows.Forms.Button();
            this.btBrowseTemplate = new System.Windows.Forms.Button();
            this.btSaveLocatie = new System.Windows.Forms.Button();
            this.Genereer = new System.Windows.Forms.Label();
            this.cbProduct = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(105, 150);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(343, 23);
            this.progressBar1.TabIndex = 17;
            // 
            // lbSaveInfo
            // 
            this.lbSaveInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbSaveInfo.AutoSize = true;
            this.lbSaveInfo.Location = new System.Drawing.Point(104, 130);
            this.lbSaveInfo.Name = "lbSaveInfo";
            this.lbSaveInfo.Size = new System.Drawing.Size(35, 13);
            this.lbSaveInfo.TabIndex = 18;
            this.lbSaveInfo.Text = "label4";
            // 
            // btOk
            // 
            this.btOk.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btOk.Location = new System.Drawing.Point(105, 181);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(343, 22);
            this.btOk.TabIndex = 19;
            this.btOk.Text = "Start Batch";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btHelp.Enabled = false;
            this.btHelp.Location = new System.Drawing.Point(454, 12);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(59, 22);
            this.btHelp.TabIndex = 20;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(454, 181);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(59, 22);
            this.btCancel.TabIndex = 21;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // tbExcelData
            // 
            this.tbExcelData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbExcelData.Location = new System.Drawing.Point(105, 49);
            this.tbExcelData.Name = "tbExcelData";
            this.tbExcelData.Size = new System.Drawing.Size(343, 20);
            this.tbExcelData.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Excel Data";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 78);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Template RVT";
            // 
            // tbTemplate
            // 
            this.tbTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTemplate.Location = new System.Drawing.Point(105, 75);
            this.tbTemplate.Name = "tbTemplate";
            this.tbTemplate.Size = new System.Drawing.Size(343, 20);
            this.tbTemplate.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "Save Locatie";
            // 
            // tbSaveLocatie
            // 
            this.tbSaveLocatie.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSaveLocatie.Location = new System.Drawing.Point(105, 101);
            this.tbSaveLocatie.Name = "tbSaveLocatie";
            this.tbSaveLocatie.Size = new System.Drawing.Size(343, 20);
            this.tbSaveLocatie.TabIndex = 13;
            // 
            // btBrowse
            // 
            this.btBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowse.Location = new System.Drawing.Point(454, 49);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new System.Drawing.Size(59, 22);
            this.btBrowse.TabIndex = 14;
            this.btBrowse.Text = "Browse";
            this.btBrowse.UseVisualStyleBackColor = true;
            this.btBrowse.Click += new System.EventHandler(this.btBrowse_Click);
            // 
            // btBrowseTemplate
            // 
            this.btBrowseTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowseTemplate.Location = new System.Drawing.Point(454, 75);
            this.btBrowseTemplate.Name = "btBrowseTemplate";
            this.btBrowseTemplate.Size = new System.Drawing.Size(59, 22);
            this.btBrowseTemplate.TabIndex = 15;
            this.btBrowseTemplate.Text = "Browse";
            this.btBrowseTemplate.UseVisualStyleBackColor = true;
            this.btBrowseTemplate.Click += new System.EventHandler(this.button1_Click);
            // 
            // btSaveLocatie
            // 
            this.btSaveLocatie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSaveLocatie.Location = new System.Drawing.Point(454, 101);
            this.btSaveLocatie.Name = "btSaveLocatie";
            this.btSaveLocatie.Size = new System.Drawing.Size(59, 22);
            this.btSaveLocatie.TabIndex = 16;
            this.btSaveLocatie.Text = "Browse";
            this.btSaveLocatie.UseVisualStyleBackColor = true;
            this.btSaveLocatie.Click += new System.EventHandler(this.button2_Click);
            // 
            // Genereer
            // 
            this.Genereer.AutoSize = true;
            this.Genereer.Location = new System.Drawing.Point(12, 17);
            this.Genereer.Name = "Genereer";
            this.Genereer.Size = new System.Drawing.Size(51, 13);
            this.Genereer.TabIndex = 22;
            this.Genereer.Text = "Genereer";
            // 
            // cbProduct
            // 
            this.cbProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProduct.FormattingEnabled = true;
            this.cbProduct.Items.AddRange(new object[] {
            "Dakstijlen",
            "Wandisolatie"});
            this.cbProduct.Location = new System.Drawing.Point(105, 14);
            this.cbProduct.Name = "cbProduct";
            this.cbProduct.Size = new System.Drawing.Size(343, 21);
            this.cbProduct.TabIndex = 23;
            this.cbProduct.SelectedIndexChanged += new System.EventHandler(this.cbProduct_SelectedIndexChanged);
            // 
            // NorlaRexForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(525, 215);
            this.Controls.Add(this.cbProduct);
            this.Controls.Add(this.Genereer);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.lbSaveInfo);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btSaveLocatie);
            this.Controls.Add(this.btBrowseTemplate);
            this.Controls.Add(this.btBrowse);
            this.Controls.Add(this.tbSaveLocatie);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbTemplate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbExcelData);
            this.MinimumSize = new System.Drawing.Size(541, 253);
            this.Name = "NorlaRexForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "NorlaRex dakplaat generator";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
