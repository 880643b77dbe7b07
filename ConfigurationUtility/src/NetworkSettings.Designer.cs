namespace ConfigurationUtility
{
    partial class NetworkSettings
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
            if (disposing && components != null)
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
            this.lbIPAddr = new System.Windows.Forms.Label();
            this.lbPortNo = new System.Windows.Forms.Label();
            this.btnIPSet = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pIPAddr = new System.Windows.Forms.Panel();
            this.txtIPAddr4 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtIPAddr3 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtIPAddr2 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtIPAddr1 = new System.Windows.Forms.TextBox();
            this.txtPortNo = new System.Windows.Forms.TextBox();
            this.pIPAddr.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbIPAddr
            // 
            this.lbIPAddr.AutoSize = true;
            this.lbIPAddr.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbIPAddr.Location = new System.Drawing.Point(94, 76);
            this.lbIPAddr.Name = "lbIPAddr";
            this.lbIPAddr.Size = new System.Drawing.Size(59, 13);
            this.lbIPAddr.TabIndex = 100;
            this.lbIPAddr.Text = "IP Address";
            // 
            // lbPortNo
            // 
            this.lbPortNo.AutoSize = true;
            this.lbPortNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbPortNo.Location = new System.Drawing.Point(94, 116);
            this.lbPortNo.Name = "lbPortNo";
            this.lbPortNo.Size = new System.Drawing.Size(67, 13);
            this.lbPortNo.TabIndex = 100;
            this.lbPortNo.Text = "Port Number";
            // 
            // btnIPSet
            // 
            this.btnIPSet.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnIPSet.Location = new System.Drawing.Point(212, 184);
            this.btnIPSet.Name = "btnIPSet";
            this.btnIPSet.Size = new System.Drawing.Size(240, 25);
            this.btnIPSet.TabIndex = 2;
            this.btnIPSet.Text = "Print Server Settings";
            this.btnIPSet.UseVisualStyleBackColor = true;
            this.btnIPSet.Click += new System.EventHandler(this.btnIPSet_Click);
            // 
            // btnBack
            // 
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 3;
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
            this.btnNext.TabIndex = 4;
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
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pIPAddr
            // 
            this.pIPAddr.BackColor = System.Drawing.Color.White;
            this.pIPAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pIPAddr.Controls.Add(this.label6);
            this.pIPAddr.Controls.Add(this.label7);
            this.pIPAddr.Controls.Add(this.label8);
            this.pIPAddr.Controls.Add(this.txtIPAddr4);
            this.pIPAddr.Controls.Add(this.txtIPAddr3);
            this.pIPAddr.Controls.Add(this.txtIPAddr2);
            this.pIPAddr.Controls.Add(this.txtIPAddr1);
            this.pIPAddr.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.pIPAddr.Location = new System.Drawing.Point(190, 72);
            this.pIPAddr.Name = "pIPAddr";
            this.pIPAddr.Size = new System.Drawing.Size(152, 23);
            this.pIPAddr.TabIndex = 0;
            this.pIPAddr.Leave += new System.EventHandler(this.pIPAddr_Leave);
            // 
            // txtIPAddr4
            // 
            this.txtIPAddr4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtIPAddr4.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtIPAddr4.Location = new System.Drawing.Point(110, 3);
            this.txtIPAddr4.MaxLength = 3;
            this.txtIPAddr4.Name = "txtIPAddr4";
            this.txtIPAddr4.Size = new System.Drawing.Size(26, 14);
            this.txtIPAddr4.TabIndex = 3;
            this.txtIPAddr4.TabStop = false;
            this.txtIPAddr4.Text = "0";
            this.txtIPAddr4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtIPAddr4.TextChanged += new System.EventHandler(this.txtIPAddr4_TextChanged);
            this.txtIPAddr4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIPAddr4_KeyDown);
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label6.Location = new System.Drawing.Point(104, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(10, 14);
            this.label6.TabIndex = 11;
            this.label6.Text = ".";
            // 
            // txtIPAddr3
            // 
            this.txtIPAddr3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtIPAddr3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtIPAddr3.Location = new System.Drawing.Point(78, 3);
            this.txtIPAddr3.MaxLength = 3;
            this.txtIPAddr3.Name = "txtIPAddr3";
            this.txtIPAddr3.Size = new System.Drawing.Size(26, 14);
            this.txtIPAddr3.TabIndex = 2;
            this.txtIPAddr3.TabStop = false;
            this.txtIPAddr3.Text = "0";
            this.txtIPAddr3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtIPAddr3.TextChanged += new System.EventHandler(this.txtIPAddr3_TextChanged);
            this.txtIPAddr3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIPAddr3_KeyDown);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label7.Location = new System.Drawing.Point(72, 3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(10, 14);
            this.label7.TabIndex = 10;
            this.label7.Text = ".";
            // 
            // txtIPAddr2
            // 
            this.txtIPAddr2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtIPAddr2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtIPAddr2.Location = new System.Drawing.Point(46, 3);
            this.txtIPAddr2.MaxLength = 3;
            this.txtIPAddr2.Name = "txtIPAddr2";
            this.txtIPAddr2.Size = new System.Drawing.Size(26, 14);
            this.txtIPAddr2.TabIndex = 1;
            this.txtIPAddr2.TabStop = false;
            this.txtIPAddr2.Text = "0";
            this.txtIPAddr2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtIPAddr2.TextChanged += new System.EventHandler(this.txtIPAddr2_TextChanged);
            this.txtIPAddr2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIPAddr2_KeyDown);
            // 
            // label8
            // 
            this.label8.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label8.Location = new System.Drawing.Point(40, 3);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(10, 14);
            this.label8.TabIndex = 9;
            this.label8.Text = ".";
            // 
            // txtIPAddr1
            // 
            this.txtIPAddr1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtIPAddr1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtIPAddr1.Location = new System.Drawing.Point(14, 3);
            this.txtIPAddr1.MaxLength = 3;
            this.txtIPAddr1.Name = "txtIPAddr1";
            this.txtIPAddr1.Size = new System.Drawing.Size(26, 14);
            this.txtIPAddr1.TabIndex = 1;
            this.txtIPAddr1.Text = "0";
            this.txtIPAddr1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtIPAddr1.TextChanged += new System.EventHandler(this.txtIPAddr1_TextChanged);
            this.txtIPAddr1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtIPAddr1_KeyDown);
            // 
            // txtPortNo
            // 
            this.txtPortNo.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.txtPortNo.Location = new System.Drawing.Point(190, 113);
            this.txtPortNo.MaxLength = 5;
            this.txtPortNo.Name = "txtPortNo";
            this.txtPortNo.Size = new System.Drawing.Size(40, 21);
            this.txtPortNo.TabIndex = 1;
            this.txtPortNo.TextChanged += new System.EventHandler(this.txtPortNo_TextChanged);
            this.txtPortNo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPortNo_KeyDown);
            // 
            // NetworkSettings
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.pIPAddr);
            this.Controls.Add(this.txtPortNo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnIPSet);
            this.Controls.Add(this.lbPortNo);
            this.Controls.Add(this.lbIPAddr);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkSettings";
            this.ShowInTaskbar = false;
            this.Text = "Network Settings";
            this.Load += new System.EventHandler(this.NetworkSettings_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NetworkSettings_FormClosing);
            this.pIPAddr.ResumeLayout(false);
            this.pIPAddr.PerformLayout();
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
        
        [System.Runtime.InteropServices.DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern System.IntPtr ShellExecute(System.IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        private System.Windows.Forms.Label lbIPAddr;
        private System.Windows.Forms.Label lbPortNo;
        private System.Windows.Forms.Button btnIPSet;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pIPAddr;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtIPAddr4;
        private System.Windows.Forms.TextBox txtIPAddr3;
        private System.Windows.Forms.TextBox txtIPAddr2;
        private System.Windows.Forms.TextBox txtIPAddr1;
        private System.Windows.Forms.TextBox txtPortNo;



    }
}
