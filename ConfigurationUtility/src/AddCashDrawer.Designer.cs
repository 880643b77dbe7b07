namespace ConfigurationUtility
{
    partial class AddCashDrawer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.lbAddDrawer1 = new System.Windows.Forms.Label();
            this.lbAddDrawer2 = new System.Windows.Forms.Label();
            this.rdNoDrawer = new System.Windows.Forms.RadioButton();
            this.rdOneDrawer = new System.Windows.Forms.RadioButton();
            this.rdTwoDrawer = new System.Windows.Forms.RadioButton();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbAddDrawer1
            // 
            this.lbAddDrawer1.AutoSize = true;
            this.lbAddDrawer1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbAddDrawer1.Location = new System.Drawing.Point(62, 54);
            this.lbAddDrawer1.Name = "lbAddDrawer1";
            this.lbAddDrawer1.Size = new System.Drawing.Size(111, 13);
            this.lbAddDrawer1.TabIndex = 0;
            this.lbAddDrawer1.Text = "Add new cash drawer";
            // 
            // lbAddDrawer2
            // 
            this.lbAddDrawer2.AutoSize = true;
            this.lbAddDrawer2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbAddDrawer2.Location = new System.Drawing.Point(82, 95);
            this.lbAddDrawer2.Name = "lbAddDrawer2";
            this.lbAddDrawer2.Size = new System.Drawing.Size(194, 13);
            this.lbAddDrawer2.TabIndex = 1;
            this.lbAddDrawer2.Text = "Please choose number of cash drawers";
            // 
            // rdNoDrawer
            // 
            this.rdNoDrawer.AutoSize = true;
            this.rdNoDrawer.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rdNoDrawer.Location = new System.Drawing.Point(200, 125);
            this.rdNoDrawer.Name = "rdNoDrawer";
            this.rdNoDrawer.Size = new System.Drawing.Size(103, 17);
            this.rdNoDrawer.TabIndex = 2;
            this.rdNoDrawer.TabStop = true;
            this.rdNoDrawer.Text = "N&o Cash Drawer";
            this.rdNoDrawer.UseVisualStyleBackColor = true;
            this.rdNoDrawer.CheckedChanged += new System.EventHandler(this.rdNoDrawer_CheckedChanged);
            // 
            // rdOneDrawer
            // 
            this.rdOneDrawer.AutoSize = true;
            this.rdOneDrawer.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rdOneDrawer.Location = new System.Drawing.Point(200, 150);
            this.rdOneDrawer.Name = "rdOneDrawer";
            this.rdOneDrawer.Size = new System.Drawing.Size(96, 17);
            this.rdOneDrawer.TabIndex = 3;
            this.rdOneDrawer.TabStop = true;
            this.rdOneDrawer.Text = "&1 Cash Drawer";
            this.rdOneDrawer.UseVisualStyleBackColor = true;
            this.rdOneDrawer.CheckedChanged += new System.EventHandler(this.rdOneDrawer_CheckedChanged);
            // 
            // rdTwoDrawer
            // 
            this.rdTwoDrawer.AutoSize = true;
            this.rdTwoDrawer.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rdTwoDrawer.Location = new System.Drawing.Point(200, 175);
            this.rdTwoDrawer.Name = "rdTwoDrawer";
            this.rdTwoDrawer.Size = new System.Drawing.Size(96, 17);
            this.rdTwoDrawer.TabIndex = 4;
            this.rdTwoDrawer.TabStop = true;
            this.rdTwoDrawer.Text = "&2 Cash Drawer";
            this.rdTwoDrawer.UseVisualStyleBackColor = true;
            this.rdTwoDrawer.CheckedChanged += new System.EventHandler(this.rdTwoDrawer_CheckedChanged);
            // 
            // btnBack
            // 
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
            // AddCashDrawer
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.rdTwoDrawer);
            this.Controls.Add(this.rdOneDrawer);
            this.Controls.Add(this.rdNoDrawer);
            this.Controls.Add(this.lbAddDrawer2);
            this.Controls.Add(this.lbAddDrawer1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddCashDrawer";
            this.ShowInTaskbar = false;
            this.Text = "Add New Printer Wizard";
            this.Load += new System.EventHandler(this.AddCashDrawer_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AddCashDrawer_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        // システムメニューの項目を削除するためのAPI
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern System.IntPtr GetSystemMenu(System.IntPtr hWnd, bool bRevert);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool RemoveMenu(System.IntPtr hMenu, System.UInt32 uPosition, System.UInt32 uFlags);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int GetMenuItemCount(System.IntPtr hMenu);

        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_MOVE = 0xF010;
        public const int SC_SIZE = 0xF000;
        public const int SC_CLOSE = 0xF060;
        public const int SC_SEPARATOR = 0xF00F;
        public const int SC_RESTORE = 0xF120;

        public const int MF_BYCOMMAND = 0x0000;

        private System.Windows.Forms.Label lbAddDrawer1;
        private System.Windows.Forms.Label lbAddDrawer2;
        private System.Windows.Forms.RadioButton rdNoDrawer;
        private System.Windows.Forms.RadioButton rdOneDrawer;
        private System.Windows.Forms.RadioButton rdTwoDrawer;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
    }
}
