namespace Torritix.CommandIntegrationSuite.BelneVo.Dialogs
{
    partial class ImportPackageForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportPackageForm));
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            labelDescriptionClick = new System.Windows.Forms.Label();
            tableLayoutPanelMaster = new System.Windows.Forms.TableLayoutPanel();
            textBoxOMCIFile = new System.Windows.Forms.TextBox();
            buttonBrowseCab = new System.Windows.Forms.Button();
            checkedListBoxDPNames = new System.Windows.Forms.CheckedListBox();
            label1 = new System.Windows.Forms.Label();
            flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            tableLayoutPanelMaster.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Location = new System.Drawing.Point(315, 0);
            buttonOK.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(73, 23);
            buttonOK.TabIndex = 9;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new System.EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(398, 0);
            buttonCancel.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(73, 23);
            buttonCancel.TabIndex = 8;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
            // 
            // labelDescriptionClick
            // 
            labelDescriptionClick.AutoSize = true;
            tableLayoutPanelMaster.SetColumnSpan(labelDescriptionClick, 2);
            labelDescriptionClick.Location = new System.Drawing.Point(15, 15);
            labelDescriptionClick.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            labelDescriptionClick.Name = "labelDescriptionClick";
            labelDescriptionClick.Size = new System.Drawing.Size(348, 15);
            labelDescriptionClick.TabIndex = 4;
            labelDescriptionClick.Text = "Specify the Torritix Update Package (DUP) file to create the package:";
            // 
            // tableLayoutPanelMaster
            // 
            tableLayoutPanelMaster.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanelMaster.ColumnCount = 4;
            tableLayoutPanelMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            tableLayoutPanelMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 83F));
            tableLayoutPanelMaster.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            tableLayoutPanelMaster.Controls.Add(textBoxOMCIFile, 1, 2);
            tableLayoutPanelMaster.Controls.Add(buttonBrowseCab, 2, 2);
            tableLayoutPanelMaster.Controls.Add(checkedListBoxDPNames, 1, 4);
            tableLayoutPanelMaster.Controls.Add(label1, 1, 3);
            tableLayoutPanelMaster.Controls.Add(labelDescriptionClick, 1, 1);
            tableLayoutPanelMaster.Controls.Add(flowLayoutPanel2, 1, 5);
            tableLayoutPanelMaster.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanelMaster.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanelMaster.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanelMaster.Name = "tableLayoutPanelMaster";
            tableLayoutPanelMaster.RowCount = 7;
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanelMaster.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            tableLayoutPanelMaster.Size = new System.Drawing.Size(501, 255);
            tableLayoutPanelMaster.TabIndex = 13;
            // 
            // textBoxOMCIFile
            // 
            textBoxOMCIFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            textBoxOMCIFile.BackColor = System.Drawing.SystemColors.Window;
            textBoxOMCIFile.Location = new System.Drawing.Point(15, 35);
            textBoxOMCIFile.Margin = new System.Windows.Forms.Padding(0);
            textBoxOMCIFile.Name = "textBoxOMCIFile";
            textBoxOMCIFile.ReadOnly = true;
            textBoxOMCIFile.Size = new System.Drawing.Size(388, 23);
            textBoxOMCIFile.TabIndex = 22;
            textBoxOMCIFile.WordWrap = false;
            // 
            // buttonBrowseCab
            // 
            buttonBrowseCab.Anchor = System.Windows.Forms.AnchorStyles.Right;
            buttonBrowseCab.Font = new System.Drawing.Font("Tahoma", 8.25F);
            buttonBrowseCab.ForeColor = System.Drawing.Color.Black;
            buttonBrowseCab.Location = new System.Drawing.Point(413, 35);
            buttonBrowseCab.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            buttonBrowseCab.Name = "buttonBrowseCab";
            buttonBrowseCab.Size = new System.Drawing.Size(73, 23);
            buttonBrowseCab.TabIndex = 21;
            buttonBrowseCab.Text = "Browse...";
            buttonBrowseCab.UseVisualStyleBackColor = true;
            buttonBrowseCab.Click += new System.EventHandler(buttonBrowseOMCI_Click);
            // 
            // checkedListBoxDPNames
            // 
            checkedListBoxDPNames.CheckOnClick = true;
            checkedListBoxDPNames.Dock = System.Windows.Forms.DockStyle.Fill;
            checkedListBoxDPNames.FormattingEnabled = true;
            checkedListBoxDPNames.Location = new System.Drawing.Point(15, 88);
            checkedListBoxDPNames.Margin = new System.Windows.Forms.Padding(0);
            checkedListBoxDPNames.Name = "checkedListBoxDPNames";
            checkedListBoxDPNames.Size = new System.Drawing.Size(388, 115);
            checkedListBoxDPNames.TabIndex = 18;
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 68);
            label1.Margin = new System.Windows.Forms.Padding(0, 10, 0, 5);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(388, 15);
            label1.TabIndex = 19;
            label1.Text = "Select the distribution points to manage and update:";
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanelMaster.SetColumnSpan(flowLayoutPanel2, 2);
            flowLayoutPanel2.Controls.Add(buttonCancel);
            flowLayoutPanel2.Controls.Add(buttonOK);
            flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel2.Location = new System.Drawing.Point(15, 213);
            flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new System.Drawing.Size(471, 27);
            flowLayoutPanel2.TabIndex = 16;
            // 
            // ImportPackageForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(501, 255);
            Controls.Add(tableLayoutPanelMaster);
            Font = new System.Drawing.Font("Segoe UI", 9F);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimumSize = new System.Drawing.Size(509, 282);
            Name = "ImportPackageForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Auto;
            Text = "Torritix Command | Monitor Package Import Wizard";
            Title = "Torritix Command | Monitor Package Import Wizard";
            Load += new System.EventHandler(CreateOMCIPackageForm_Load);
            tableLayoutPanelMaster.ResumeLayout(false);
            tableLayoutPanelMaster.PerformLayout();
            flowLayoutPanel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelDescriptionClick;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMaster;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.CheckedListBox checkedListBoxDPNames;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxOMCIFile;
        private System.Windows.Forms.Button buttonBrowseCab;
    }
}
