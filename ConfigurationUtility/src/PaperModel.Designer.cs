namespace ConfigurationUtility
{
    partial class PaperModel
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
            this.lbPrinterType = new System.Windows.Forms.Label();
            this.lbPaperWidth = new System.Windows.Forms.Label();
            this.lbMaxCols = new System.Windows.Forms.Label();
            this.cbPaperWidth = new System.Windows.Forms.ComboBox();
            this.cbMaxCols = new System.Windows.Forms.ComboBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbPrinterType
            // 
            this.lbPrinterType.AutoSize = true;
            this.lbPrinterType.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbPrinterType.Location = new System.Drawing.Point(62, 59);
            this.lbPrinterType.Name = "lbPrinterType";
            this.lbPrinterType.Size = new System.Drawing.Size(154, 13);
            this.lbPrinterType.TabIndex = 0;
            this.lbPrinterType.Text = "Please choose the printer type";
            // 
            // lbPaperWidth
            // 
            this.lbPaperWidth.AutoSize = true;
            this.lbPaperWidth.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbPaperWidth.Location = new System.Drawing.Point(82, 103);
            this.lbPaperWidth.Name = "lbPaperWidth";
            this.lbPaperWidth.Size = new System.Drawing.Size(158, 13);
            this.lbPaperWidth.TabIndex = 1;
            this.lbPaperWidth.Text = "Please choose the paper width:";
            // 
            // lbMaxCols
            // 
            this.lbMaxCols.AutoSize = true;
            this.lbMaxCols.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbMaxCols.Location = new System.Drawing.Point(82, 168);
            this.lbMaxCols.Name = "lbMaxCols";
            this.lbMaxCols.Size = new System.Drawing.Size(186, 13);
            this.lbMaxCols.TabIndex = 2;
            this.lbMaxCols.Text = "Please choose the maximum columns:";
            // 
            // cbPaperWidth
            // 
            this.cbPaperWidth.DropDownHeight = 107;
            this.cbPaperWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPaperWidth.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbPaperWidth.FormattingEnabled = true;
            this.cbPaperWidth.IntegralHeight = false;
            this.cbPaperWidth.Location = new System.Drawing.Point(162, 129);
            this.cbPaperWidth.Name = "cbPaperWidth";
            this.cbPaperWidth.Size = new System.Drawing.Size(138, 21);
            this.cbPaperWidth.TabIndex = 3;
            this.cbPaperWidth.SelectionChangeCommitted += new System.EventHandler(this.cbPaperWidth_SelectionChangeCommitted);
            // 
            // cbMaxCols
            // 
            this.cbMaxCols.DropDownHeight = 107;
            this.cbMaxCols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMaxCols.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbMaxCols.FormattingEnabled = true;
            this.cbMaxCols.IntegralHeight = false;
            this.cbMaxCols.Location = new System.Drawing.Point(162, 194);
            this.cbMaxCols.Name = "cbMaxCols";
            this.cbMaxCols.Size = new System.Drawing.Size(138, 21);
            this.cbMaxCols.TabIndex = 4;
            this.cbMaxCols.SelectionChangeCommitted += new System.EventHandler(this.cbMaxCols_SelectionChangeCommitted);
            // 
            // btnBack
            // 
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 5;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnNext.Location = new System.Drawing.Point(480, 312);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(88, 23);
            this.btnNext.TabIndex = 6;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnCancel.Location = new System.Drawing.Point(582, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PaperModel
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.cbMaxCols);
            this.Controls.Add(this.cbPaperWidth);
            this.Controls.Add(this.lbMaxCols);
            this.Controls.Add(this.lbPaperWidth);
            this.Controls.Add(this.lbPrinterType);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PaperModel";
            this.Text = "Add New Printer Wizard";
            this.Load += new System.EventHandler(this.PaperModel_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PaperModel_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbPrinterType;
        private System.Windows.Forms.Label lbPaperWidth;
        private System.Windows.Forms.Label lbMaxCols;
        private System.Windows.Forms.ComboBox cbPaperWidth;
        private System.Windows.Forms.ComboBox cbMaxCols;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
    }
}
