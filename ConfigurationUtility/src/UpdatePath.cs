/*
 * A dialog that shows a program path in a read-only box, lets the user browse for another, and on
 * OK writes the path to a registry value under LocalMachine and keeps it in IpSetPath. Before the
 * dialog is shown, the caller passes the starting path through SetDeviceObject and the owner
 * through SetForm. Load then centers the dialog over the owner, switches to Japanese texts for
 * Japanese users and displays the path. Browse only changes the text box; nothing is stored until
 * OK.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ConfigurationUtility
{
    public partial class UpdatePath : Form
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32.dll")]
        private static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);
        [DllImport("user32.dll")]
        private static extern int GetMenuItemCount( IntPtr hMenu );

        public const int SC_MINIMIZE = 0xF020;  // 最小化
        public const int SC_MAXIMIZE = 0xF030;  // 最大化
        public const int SC_MOVE =     0xF010;  // 移動
        public const int SC_SIZE =     0xF000;  // サイズ変更
        public const int SC_CLOSE =    0xF060;  // 閉じる
        public const int SC_RESTORE =  0xF120;  // 元に戻す
        public const int MF_BYCOMMAND = 0x00000000;

        /// <summary>
        /// Holds the path from SetDeviceObject; after OK it holds the saved path for the caller to
        /// read.
        /// </summary>
        public string   IpSetPath;                  //IPアドレス設定ツールパス
        /// <summary>
        /// Must be set through SetForm before the form loads, because Load uses its position and
        /// size.
        /// </summary>
        public ConfigurationUtility FormParent = null;

        public UpdatePath()
        {
            InitializeComponent();
            this.ShowInTaskbar = false; 
            
            // Reading Handle creates the window so its system menu can be edited. One entry is
            // removed by position using the count read beforehand, and the rest are removed by
            // command.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);

            Int32 menuItemCount = GetMenuItemCount(hMenu);

            // (menuItemCount-2)番目の項目を位置指定で削除する (MF_BYPOSITION | MF_REMOVE)
            RemoveMenu(hMenu, (uint)(menuItemCount - 2), 0x1400 );
            RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND );
            RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND );
            RemoveMenu(hMenu, SC_SIZE,     MF_BYCOMMAND );
            RemoveMenu(hMenu, SC_RESTORE,  MF_BYCOMMAND );
            

        }

        ~UpdatePath()
        {
        }

        private void UpdatePath_Load(object sender, EventArgs e)
        {
            this.StartPosition = FormStartPosition.Manual;
            // Centers on the parent using integer halves. Example: a parent at (100, 50) sized
            // 700×400 and a 580×250 form give (160, 125).
            this.Location = new System.Drawing.Point(this.FormParent.Location.X + (this.FormParent.Width - this.Width) / 2, this.FormParent.Location.Y + (this.FormParent.Height - this.Height) / 2);

            int lang = ConfigurationUtility.GetUserDefaultLangID();

            // 0x411 is the Japanese language ID; other languages keep the English designer texts.
            if (lang == 0x411)
            {
                this.Text = Japanese.UpdatePath_Form;
                lbProgram.Text = Japanese.UpdatePath_lbProgram;
                btnBrowse.Text = Japanese.Common_btnBrowse;
                btnOk.Text = Japanese.Common_btnOk;
                btnCancel.Text = Japanese.Common_btnCancel;
            }

            this.ipSetPath.Text = this.IpSetPath;
        }

        public void SetDeviceObject(string ipPath)
        {
            this.IpSetPath = ipPath;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // GetDirectoryName throws for a path with invalid characters. The empty catch then
            // leaves the dialog's initial folder and file name unchanged.
            string filePath = this.IpSetPath;

            try
            {
                openUpdatePathDialog.InitialDirectory = System.IO.Path.GetDirectoryName(filePath);
                openUpdatePathDialog.FileName = "";
            }
            catch{}

            openUpdatePathDialog.Filter = "Execute Files(*.exe)|*.exe|All Files(*.*)|*.*||";

            openUpdatePathDialog.FilterIndex = 1;
            openUpdatePathDialog.Title = "IP Address SET";
            // With CheckFileExists off, a file name that does not exist yet can be accepted.
            openUpdatePathDialog.CheckFileExists = false;

            if (openUpdatePathDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the text box changes here; IpSetPath and the registry are updated on OK.
                this.ipSetPath.Text = openUpdatePathDialog.FileName;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string path = this.ipSetPath.Text;
            path.Trim();

            // CreateSubKey opens the key or creates it if absent. Writing under LocalMachine needs
            // write access to that hive, and without it the call throws before the value is
            // stored.
            Microsoft.Win32.RegistryKey hive_key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORLAFEN\POS for .NET");
            hive_key.SetValue("Config_Utility_Option_EXE", path);
            hive_key.Close();
            this.IpSetPath = path;

            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        public void SetForm(ConfigurationUtility parentForm)
        {
            this.FormParent = parentForm;
        }

    }
}
