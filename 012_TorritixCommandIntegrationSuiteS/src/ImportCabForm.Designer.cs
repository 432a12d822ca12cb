namespace Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Dialogs
{
    partial class ImportCabForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportCabForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.textBoxCabFile = new System.Windows.Forms.TextBox();
            this.buttonBrowseCab = new System.Windows.Forms.Button();
            this.lblSelectCab = new System.Windows.Forms.Label();
            this.labelSelectArchitecture = new System.Windows.Forms.Label();
            this.checkedListBoxArchitecture = new System.Windows.Forms.CheckedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxPackageSource = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutInputs = new System.Windows.Forms.TableLayoutPanel();
            this.checkedListDistributionPoints = new System.Windows.Forms.CheckedListBox();
            this.selectDPLabel = new System.Windows.Forms.Label();
            this.labelSelectModel = new System.Windows.Forms.Label();
            this.cbSelectModel = new System.Windows.Forms.ComboBox();
            this.tableLayoutMain = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutInputs.SuspendLayout();
            this.tableLayoutMain.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(192, 0);
            this.buttonOK.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(73, 23);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonDefault
            // 
            this.buttonDefault.Location = new System.Drawing.Point(0, 0);
            this.buttonDefault.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Size = new System.Drawing.Size(88, 23);
            this.buttonDefault.TabIndex = 8;
            this.buttonDefault.Text = "Default Path";
            this.buttonDefault.UseVisualStyleBackColor = true;
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // textBoxCabFile
            // 
            this.textBoxCabFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCabFile.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxCabFile.Location = new System.Drawing.Point(0, 20);
            this.textBoxCabFile.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxCabFile.Name = "textBoxCabFile";
            this.textBoxCabFile.ReadOnly = true;
            this.textBoxCabFile.Size = new System.Drawing.Size(371, 23);
            this.textBoxCabFile.TabIndex = 1;
            this.textBoxCabFile.WordWrap = false;
            this.textBoxCabFile.TextChanged += new System.EventHandler(this.textBoxCabFile_TextChanged);
            // 
            // buttonBrowseCab
            // 
            this.buttonBrowseCab.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseCab.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.buttonBrowseCab.ForeColor = System.Drawing.Color.Black;
            this.buttonBrowseCab.Location = new System.Drawing.Point(381, 20);
            this.buttonBrowseCab.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.buttonBrowseCab.Name = "buttonBrowseCab";
            this.buttonBrowseCab.Size = new System.Drawing.Size(83, 23);
            this.buttonBrowseCab.TabIndex = 2;
            this.buttonBrowseCab.Text = "Browse...";
            this.buttonBrowseCab.UseVisualStyleBackColor = true;
            this.buttonBrowseCab.Click += new System.EventHandler(this.buttonBrowseCab_Click);
            // 
            // lblSelectCab
            // 
            this.lblSelectCab.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSelectCab.AutoSize = true;
            this.lblSelectCab.Location = new System.Drawing.Point(0, 0);
            this.lblSelectCab.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.lblSelectCab.Name = "lblSelectCab";
            this.lblSelectCab.Size = new System.Drawing.Size(194, 15);
            this.lblSelectCab.TabIndex = 7;
            this.lblSelectCab.Text = "Specify the source driver library file:";
            // 
            // labelSelectArchitecture
            // 
            this.labelSelectArchitecture.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSelectArchitecture.AutoSize = true;
            this.labelSelectArchitecture.Enabled = false;
            this.labelSelectArchitecture.Location = new System.Drawing.Point(0, 112);
            this.labelSelectArchitecture.Margin = new System.Windows.Forms.Padding(0, 10, 0, 5);
            this.labelSelectArchitecture.Name = "labelSelectArchitecture";
            this.labelSelectArchitecture.Size = new System.Drawing.Size(140, 15);
            this.labelSelectArchitecture.TabIndex = 8;
            this.labelSelectArchitecture.Text = "Select the architecture(s):";
            // 
            // checkedListBoxArchitecture
            // 
            this.checkedListBoxArchitecture.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBoxArchitecture.CheckOnClick = true;
            this.checkedListBoxArchitecture.Enabled = false;
            this.checkedListBoxArchitecture.FormattingEnabled = true;
            this.checkedListBoxArchitecture.Location = new System.Drawing.Point(0, 132);
            this.checkedListBoxArchitecture.Margin = new System.Windows.Forms.Padding(0);
            this.checkedListBoxArchitecture.Name = "checkedListBoxArchitecture";
            this.checkedListBoxArchitecture.Size = new System.Drawing.Size(371, 40);
            this.checkedListBoxArchitecture.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 244);
            this.label1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(371, 30);
            this.label1.TabIndex = 12;
            this.label1.Text = "Specify the destination network share path (UNC) for the driver library content:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxPackageSource
            // 
            this.textBoxPackageSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPackageSource.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.textBoxPackageSource.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.textBoxPackageSource.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPackageSource.Location = new System.Drawing.Point(0, 279);
            this.textBoxPackageSource.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxPackageSource.Name = "textBoxPackageSource";
            this.textBoxPackageSource.Size = new System.Drawing.Size(371, 23);
            this.textBoxPackageSource.TabIndex = 5;
            this.textBoxPackageSource.WordWrap = false;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.button1.ForeColor = System.Drawing.Color.Black;
            this.button1.Location = new System.Drawing.Point(381, 279);
            this.button1.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Browse...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tableLayoutInputs
            // 
            this.tableLayoutInputs.ColumnCount = 2;
            this.tableLayoutMain.SetColumnSpan(this.tableLayoutInputs, 2);
            this.tableLayoutInputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutInputs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutInputs.Controls.Add(this.lblSelectCab, 0, 0);
            this.tableLayoutInputs.Controls.Add(this.textBoxCabFile, 0, 1);
            this.tableLayoutInputs.Controls.Add(this.buttonBrowseCab, 1, 1);
            this.tableLayoutInputs.Controls.Add(this.label1, 0, 8);
            this.tableLayoutInputs.Controls.Add(this.textBoxPackageSource, 0, 9);
            this.tableLayoutInputs.Controls.Add(this.button1, 1, 9);
            this.tableLayoutInputs.Controls.Add(this.checkedListBoxArchitecture, 0, 5);
            this.tableLayoutInputs.Controls.Add(this.labelSelectArchitecture, 0, 4);
            this.tableLayoutInputs.Controls.Add(this.checkedListDistributionPoints, 0, 7);
            this.tableLayoutInputs.Controls.Add(this.selectDPLabel, 0, 6);
            this.tableLayoutInputs.Controls.Add(this.labelSelectModel, 0, 2);
            this.tableLayoutInputs.Controls.Add(this.cbSelectModel, 0, 3);
            this.tableLayoutInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutInputs.Location = new System.Drawing.Point(15, 15);
            this.tableLayoutInputs.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutInputs.Name = "tableLayoutInputs";
            this.tableLayoutInputs.RowCount = 10;
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputs.Size = new System.Drawing.Size(464, 302);
            this.tableLayoutInputs.TabIndex = 15;
            // 
            // checkedListDistributionPoints
            // 
            this.checkedListDistributionPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListDistributionPoints.CheckOnClick = true;
            this.checkedListDistributionPoints.FormattingEnabled = true;
            this.checkedListDistributionPoints.Location = new System.Drawing.Point(3, 205);
            this.checkedListDistributionPoints.Name = "checkedListDistributionPoints";
            this.checkedListDistributionPoints.Size = new System.Drawing.Size(365, 22);
            this.checkedListDistributionPoints.TabIndex = 13;
            // 
            // selectDPLabel
            // 
            this.selectDPLabel.AutoSize = true;
            this.selectDPLabel.Location = new System.Drawing.Point(0, 182);
            this.selectDPLabel.Margin = new System.Windows.Forms.Padding(0, 10, 0, 5);
            this.selectDPLabel.Name = "selectDPLabel";
            this.selectDPLabel.Size = new System.Drawing.Size(284, 15);
            this.selectDPLabel.TabIndex = 14;
            this.selectDPLabel.Text = "Select the distribution points to manage and update:";
            // 
            // labelSelectModel
            // 
            this.labelSelectModel.AutoSize = true;
            this.labelSelectModel.Enabled = false;
            this.labelSelectModel.Location = new System.Drawing.Point(0, 53);
            this.labelSelectModel.Margin = new System.Windows.Forms.Padding(0, 10, 0, 5);
            this.labelSelectModel.Name = "labelSelectModel";
            this.labelSelectModel.Size = new System.Drawing.Size(78, 15);
            this.labelSelectModel.TabIndex = 15;
            this.labelSelectModel.Text = "Select Model:";
            this.labelSelectModel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbSelectModel
            // 
            this.cbSelectModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbSelectModel.Enabled = false;
            this.cbSelectModel.FormattingEnabled = true;
            this.cbSelectModel.Location = new System.Drawing.Point(3, 76);
            this.cbSelectModel.Name = "cbSelectModel";
            this.cbSelectModel.Size = new System.Drawing.Size(365, 23);
            this.cbSelectModel.TabIndex = 16;
            this.cbSelectModel.SelectedIndexChanged += new System.EventHandler(this.cbSelectModel_SelectedIndexChanged);
            // 
            // tableLayoutMain
            // 
            this.tableLayoutMain.ColumnCount = 4;
            this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tableLayoutMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutMain.Controls.Add(this.tableLayoutInputs, 1, 1);
            this.tableLayoutMain.Controls.Add(this.flowLayoutPanel2, 2, 2);
            this.tableLayoutMain.Controls.Add(this.flowLayoutPanel1, 1, 2);
            this.tableLayoutMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutMain.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutMain.Name = "tableLayoutMain";
            this.tableLayoutMain.RowCount = 4;
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutMain.Size = new System.Drawing.Size(496, 365);
            this.tableLayoutMain.TabIndex = 18;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.buttonCancel);
            this.flowLayoutPanel2.Controls.Add(this.buttonOK);
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(131, 327);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(348, 23);
            this.flowLayoutPanel2.TabIndex = 17;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(275, 0);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(73, 23);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.buttonDefault);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(15, 327);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(116, 23);
            this.flowLayoutPanel1.TabIndex = 16;
            // 
            // ImportCabForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(496, 365);
            this.Controls.Add(this.tableLayoutMain);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(504, 392);
            this.Name = "ImportCabForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Auto;
            this.Text = "Torritix Command | Deploy (System) Driver Library Import Wizard";
            this.Title = "Torritix Command | Deploy (System) Driver Library Import Wizard";
            this.Load += new System.EventHandler(this.ImportCabForm_Load);
            this.tableLayoutInputs.ResumeLayout(false);
            this.tableLayoutInputs.PerformLayout();
            this.tableLayoutMain.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox textBoxCabFile;
        private System.Windows.Forms.Button buttonBrowseCab;
        private System.Windows.Forms.Label lblSelectCab;
        private System.Windows.Forms.Label labelSelectArchitecture;
        private System.Windows.Forms.CheckedListBox checkedListBoxArchitecture;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPackageSource;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutInputs;
        private System.Windows.Forms.TableLayoutPanel tableLayoutMain;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonDefault;
        private System.Windows.Forms.CheckedListBox checkedListDistributionPoints;
        private System.Windows.Forms.Label selectDPLabel;
        private System.Windows.Forms.Label labelSelectModel;
        private System.Windows.Forms.ComboBox cbSelectModel;
    }
}
