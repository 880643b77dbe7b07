namespace ConfigurationUtility
{
    partial class SerialSettings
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
            this.lbSerialSettings = new System.Windows.Forms.Label();
            this.lbBaudRate = new System.Windows.Forms.Label();
            this.cbBaudRate = new System.Windows.Forms.ComboBox();
            this.lbParity = new System.Windows.Forms.Label();
            this.cbParity = new System.Windows.Forms.ComboBox();
            this.lbHandShake = new System.Windows.Forms.Label();
            this.cbHandShake = new System.Windows.Forms.ComboBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbSerialSettings
            // 
            this.lbSerialSettings.AutoSize = true;
            this.lbSerialSettings.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbSerialSettings.Location = new System.Drawing.Point(62, 54);
            this.lbSerialSettings.Name = "lbSerialSettings";
            this.lbSerialSettings.Size = new System.Drawing.Size(104, 13);
            this.lbSerialSettings.TabIndex = 0;
            this.lbSerialSettings.Text = "Serial port settings";
            // 
            // lbBaudRate
            // 
            this.lbBaudRate.AutoSize = true;
            this.lbBaudRate.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbBaudRate.Location = new System.Drawing.Point(130, 100);
            this.lbBaudRate.Name = "lbBaudRate";
            this.lbBaudRate.Size = new System.Drawing.Size(55, 13);
            this.lbBaudRate.TabIndex = 100;
            this.lbBaudRate.Text = "Baud Rate";
            // 
            // cbBaudRate
            // 
            this.cbBaudRate.DropDownHeight = 107;
            this.cbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBaudRate.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbBaudRate.FormattingEnabled = true;
            this.cbBaudRate.IntegralHeight = false;
            this.cbBaudRate.Location = new System.Drawing.Point(230, 96);
            this.cbBaudRate.Name = "cbBaudRate";
            this.cbBaudRate.Size = new System.Drawing.Size(110, 21);
            this.cbBaudRate.TabIndex = 1;
            this.cbBaudRate.SelectedIndexChanged += new System.EventHandler(this.cbBaudRate_SelectedIndexChanged);
            // 
            // lbParity
            // 
            this.lbParity.AutoSize = true;
            this.lbParity.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbParity.Location = new System.Drawing.Point(130, 140);
            this.lbParity.Name = "lbParity";
            this.lbParity.Size = new System.Drawing.Size(35, 13);
            this.lbParity.TabIndex = 100;
            this.lbParity.Text = "Parity";
            // 
            // cbParity
            // 
            this.cbParity.DropDownHeight = 107;
            this.cbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParity.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbParity.FormattingEnabled = true;
            this.cbParity.IntegralHeight = false;
            this.cbParity.Location = new System.Drawing.Point(230, 136);
            this.cbParity.Name = "cbParity";
            this.cbParity.Size = new System.Drawing.Size(110, 21);
            this.cbParity.TabIndex = 2;
            this.cbParity.SelectedIndexChanged += new System.EventHandler(this.cbParity_SelectedIndexChanged);
            // 
            // lbHandShake
            // 
            this.lbHandShake.AutoSize = true;
            this.lbHandShake.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbHandShake.Location = new System.Drawing.Point(130, 180);
            this.lbHandShake.Name = "lbHandShake";
            this.lbHandShake.Size = new System.Drawing.Size(56, 13);
            this.lbHandShake.TabIndex = 100;
            this.lbHandShake.Text = "Handshake";
            // 
            // cbHandShake
            // 
            this.cbHandShake.DropDownHeight = 107;
            this.cbHandShake.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHandShake.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbHandShake.FormattingEnabled = true;
            this.cbHandShake.IntegralHeight = false;
            this.cbHandShake.Location = new System.Drawing.Point(230, 176);
            this.cbHandShake.Name = "cbHandShake";
            this.cbHandShake.Size = new System.Drawing.Size(110, 21);
            this.cbHandShake.TabIndex = 3;
            this.cbHandShake.SelectedIndexChanged += new System.EventHandler(this.cbHandShake_SelectedIndexChanged);
            // 
            // btnBack
            // 
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 4;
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
            this.btnNext.TabIndex = 5;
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
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SerialSettings
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.cbHandShake);
            this.Controls.Add(this.lbHandShake);
            this.Controls.Add(this.cbParity);
            this.Controls.Add(this.lbParity);
            this.Controls.Add(this.cbBaudRate);
            this.Controls.Add(this.lbBaudRate);
            this.Controls.Add(this.lbSerialSettings);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SerialSettings";
            this.ShowInTaskbar = false;
            this.Text = "Add New Printer Wizard";
            this.Load += new System.EventHandler(this.SerialSettings_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SerialSettings_FormClosing);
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

        private System.Windows.Forms.Label lbSerialSettings;
        private System.Windows.Forms.Label lbBaudRate;
        private System.Windows.Forms.ComboBox cbBaudRate;
        private System.Windows.Forms.Label lbParity;
        private System.Windows.Forms.ComboBox cbParity;
        private System.Windows.Forms.Label lbHandShake;
        private System.Windows.Forms.ComboBox cbHandShake;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
    }
}
