namespace ConfigurationUtility
{
    partial class FinishDrawer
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
            this.lbFinishDrawer1 = new System.Windows.Forms.Label();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbFinishDrawer1
            // 
            this.lbFinishDrawer1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbFinishDrawer1.Location = new System.Drawing.Point(62, 54);
            this.lbFinishDrawer1.Name = "lbFinishDrawer1";
            this.lbFinishDrawer1.Size = new System.Drawing.Size(540, 60);
            this.lbFinishDrawer1.TabIndex = 0;
            this.lbFinishDrawer1.Text = "The cash drawer settings are complete.\r\nClick Finish to add the cash drawer to the configuration.";
            // 
            // btnBack
            // 
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 2;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnFinish.Location = new System.Drawing.Point(480, 312);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(88, 23);
            this.btnFinish.TabIndex = 1;
            this.btnFinish.Text = "&Finish";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnCancel.Location = new System.Drawing.Point(582, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FinishDrawer
            // 
            this.AcceptButton = this.btnFinish;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.lbFinishDrawer1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FinishDrawer";
            this.ShowInTaskbar = false;
            this.Text = "Add New Cash Drawer Wizard";
            this.Load += new System.EventHandler(this.FinishDrawer_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FinishDrawer_FormClosing);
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

        private System.Windows.Forms.Label lbFinishDrawer1;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnCancel;
    }
}
