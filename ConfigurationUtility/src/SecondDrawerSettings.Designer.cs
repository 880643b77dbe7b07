namespace ConfigurationUtility
{
    partial class SecondDrawerSettings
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lbSecondDrawerSettings = new System.Windows.Forms.Label();
            this.rdLow = new System.Windows.Forms.RadioButton();
            this.rdHigh = new System.Windows.Forms.RadioButton();
            this.chkPin3 = new System.Windows.Forms.CheckBox();
            this.cbSignalTime = new System.Windows.Forms.ComboBox();
            this.lbPin3StatusofDrawerOpend = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbSignalTime = new System.Windows.Forms.Label();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtLogicalName = new System.Windows.Forms.TextBox();
            this.lbLogicalName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbSecondDrawerSettings
            // 
            this.lbSecondDrawerSettings.AutoSize = true;
            this.lbSecondDrawerSettings.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbSecondDrawerSettings.Location = new System.Drawing.Point(62, 54);
            this.lbSecondDrawerSettings.Name = "lbSecondDrawerSettings";
            this.lbSecondDrawerSettings.Size = new System.Drawing.Size(120, 13);
            this.lbSecondDrawerSettings.TabIndex = 1;
            this.lbSecondDrawerSettings.Text = "Second drawer settings";
            // 
            // rdLow
            // 
            this.rdLow.AutoSize = true;
            this.rdLow.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rdLow.Location = new System.Drawing.Point(260, 258);
            this.rdLow.Name = "rdLow";
            this.rdLow.Size = new System.Drawing.Size(44, 17);
            this.rdLow.TabIndex = 5;
            this.rdLow.TabStop = true;
            this.rdLow.Text = "&Low";
            this.rdLow.UseVisualStyleBackColor = true;
            this.rdLow.CheckedChanged += new System.EventHandler(this.rdLow_CheckedChanged);
            // 
            // rdHigh
            // 
            this.rdHigh.AutoSize = true;
            this.rdHigh.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.rdHigh.Location = new System.Drawing.Point(260, 234);
            this.rdHigh.Name = "rdHigh";
            this.rdHigh.Size = new System.Drawing.Size(46, 17);
            this.rdHigh.TabIndex = 4;
            this.rdHigh.TabStop = true;
            this.rdHigh.Text = "&High";
            this.rdHigh.UseVisualStyleBackColor = true;
            this.rdHigh.CheckedChanged += new System.EventHandler(this.rdHigh_CheckedChanged);
            // 
            // chkPin3
            // 
            this.chkPin3.AutoSize = true;
            this.chkPin3.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkPin3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.chkPin3.Location = new System.Drawing.Point(130, 178);
            this.chkPin3.Name = "chkPin3";
            this.chkPin3.Size = new System.Drawing.Size(101, 17);
            this.chkPin3.TabIndex = 3;
            this.chkPin3.Text = "Pin&3 Connected";
            this.chkPin3.UseVisualStyleBackColor = true;
            this.chkPin3.CheckedChanged += new System.EventHandler(this.chkPin3_CheckedChanged);
            // 
            // cbSignalTime
            // 
            this.cbSignalTime.DropDownHeight = 107;
            this.cbSignalTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSignalTime.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.cbSignalTime.FormattingEnabled = true;
            this.cbSignalTime.IntegralHeight = false;
            this.cbSignalTime.Location = new System.Drawing.Point(218, 142);
            this.cbSignalTime.Name = "cbSignalTime";
            this.cbSignalTime.Size = new System.Drawing.Size(90, 21);
            this.cbSignalTime.TabIndex = 2;
            this.cbSignalTime.SelectedIndexChanged += new System.EventHandler(this.cbSignalTime_SelectedIndexChanged);
            // 
            // lbPin3StatusofDrawerOpend
            // 
            this.lbPin3StatusofDrawerOpend.AutoSize = true;
            this.lbPin3StatusofDrawerOpend.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbPin3StatusofDrawerOpend.Location = new System.Drawing.Point(130, 210);
            this.lbPin3StatusofDrawerOpend.Name = "lbPin3StatusofDrawerOpend";
            this.lbPin3StatusofDrawerOpend.Size = new System.Drawing.Size(153, 13);
            this.lbPin3StatusofDrawerOpend.TabIndex = 10;
            this.lbPin3StatusofDrawerOpend.Text = "Pin3 Status of Drawer Opened";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label3.Location = new System.Drawing.Point(318, 146);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "(x 100) msec";
            // 
            // lbSignalTime
            // 
            this.lbSignalTime.AutoSize = true;
            this.lbSignalTime.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lbSignalTime.Location = new System.Drawing.Point(130, 146);
            this.lbSignalTime.Name = "lbSignalTime";
            this.lbSignalTime.Size = new System.Drawing.Size(71, 13);
            this.lbSignalTime.TabIndex = 8;
            this.lbSignalTime.Text = "Signal Length";
            // 
            // btnBack
            // 
            this.btnBack.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnBack.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.btnBack.Location = new System.Drawing.Point(392, 312);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 23);
            this.btnBack.TabIndex = 6;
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
            this.btnNext.TabIndex = 7;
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
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtLogicalName
            // 
            this.txtLogicalName.Location = new System.Drawing.Point(186, 104);
            this.txtLogicalName.Name = "txtLogicalName";
            this.txtLogicalName.Size = new System.Drawing.Size(111, 21);
            this.txtLogicalName.TabIndex = 1;
            this.txtLogicalName.TextChanged += new System.EventHandler(this.txtLogicalName_TextChanged);
            // 
            // lbLogicalName
            // 
            this.lbLogicalName.AutoSize = true;
            this.lbLogicalName.Location = new System.Drawing.Point(130, 80);
            this.lbLogicalName.Name = "lbLogicalName";
            this.lbLogicalName.Size = new System.Drawing.Size(149, 13);
            this.lbLogicalName.TabIndex = 19;
            this.lbLogicalName.Text = "Please enter the device name";
            // 
            // SecondDrawerSettings
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(679, 348);
            this.Controls.Add(this.lbLogicalName);
            this.Controls.Add(this.txtLogicalName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.rdLow);
            this.Controls.Add(this.rdHigh);
            this.Controls.Add(this.chkPin3);
            this.Controls.Add(this.cbSignalTime);
            this.Controls.Add(this.lbPin3StatusofDrawerOpend);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lbSignalTime);
            this.Controls.Add(this.lbSecondDrawerSettings);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SecondDrawerSettings";
            this.Text = "Add Second Cash Drawer";
            this.Load += new System.EventHandler(this.SecondDrawerSettings_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SecondDrawerSettings_Paint);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SecondDrawerSettings_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbSecondDrawerSettings;
        private System.Windows.Forms.RadioButton rdLow;
        private System.Windows.Forms.RadioButton rdHigh;
        private System.Windows.Forms.CheckBox chkPin3;
        private System.Windows.Forms.ComboBox cbSignalTime;
        private System.Windows.Forms.Label lbPin3StatusofDrawerOpend;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbSignalTime;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtLogicalName;
        private System.Windows.Forms.Label lbLogicalName;
    }
}
