namespace Torritix.CommandIntegrationSuite.BelneVo.Dialogs
{
    partial class ResultsForm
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
            labelStatus = new System.Windows.Forms.Label();
            labelStatusDetail = new System.Windows.Forms.Label();
            progressBar = new System.Windows.Forms.ProgressBar();
            labelDetails = new System.Windows.Forms.Label();
            textBoxDetails = new System.Windows.Forms.TextBox();
            buttonClose = new System.Windows.Forms.Button();
            backgroundWorker = new System.ComponentModel.BackgroundWorker();
            SuspendLayout();
            // 
            // labelStatus
            // 
            labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            labelStatus.Location = new System.Drawing.Point(12, 12);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new System.Drawing.Size(472, 20);
            // 
            // labelStatusDetail
            // 
            labelStatusDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            labelStatusDetail.AutoEllipsis = true;
            labelStatusDetail.Location = new System.Drawing.Point(12, 34);
            labelStatusDetail.Name = "labelStatusDetail";
            labelStatusDetail.Size = new System.Drawing.Size(472, 20);
            // 
            // progressBar
            // 
            progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            progressBar.Location = new System.Drawing.Point(12, 58);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(472, 20);
            // 
            // labelDetails
            // 
            labelDetails.AutoSize = true;
            labelDetails.Location = new System.Drawing.Point(12, 88);
            labelDetails.Name = "labelDetails";
            labelDetails.Text = "Details:";
            // 
            // textBoxDetails
            // 
            textBoxDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            textBoxDetails.Location = new System.Drawing.Point(12, 108);
            textBoxDetails.Multiline = true;
            textBoxDetails.Name = "textBoxDetails";
            textBoxDetails.ReadOnly = true;
            textBoxDetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            textBoxDetails.Size = new System.Drawing.Size(472, 210);
            textBoxDetails.WordWrap = false;
            // 
            // buttonClose
            // 
            buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            buttonClose.Location = new System.Drawing.Point(409, 330);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(75, 23);
            buttonClose.Click += new System.EventHandler(buttonClose_Click);
            // 
            // backgroundWorker
            // 
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            // 
            // ResultsForm
            // 
            AcceptButton = buttonClose;
            ClientSize = new System.Drawing.Size(496, 365);
            ControlBox = false;
            Controls.Add(labelStatus);
            Controls.Add(labelStatusDetail);
            Controls.Add(progressBar);
            Controls.Add(labelDetails);
            Controls.Add(textBoxDetails);
            Controls.Add(buttonClose);
            Name = "ResultsForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Torritix Command | Monitor Package Import Results";
            Shown += new System.EventHandler(ResultsForm_Shown);
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Label labelStatusDetail;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelDetails;
        private System.Windows.Forms.TextBox textBoxDetails;
        private System.Windows.Forms.Button buttonClose;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
    }
}
