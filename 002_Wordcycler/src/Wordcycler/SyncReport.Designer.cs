namespace Wordcycler
{
    partial class SyncReport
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
            this.textReport = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textReport
            // 
            this.textReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textReport.Multiline = true;
            this.textReport.Name = "textReport";
            this.textReport.ReadOnly = true;
            this.textReport.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textReport.TabIndex = 0;
            // 
            // SyncReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 300);
            this.Controls.Add(this.textReport);
            this.Name = "SyncReport";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Wordcycler Sync Report";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox textReport;
    }
}
