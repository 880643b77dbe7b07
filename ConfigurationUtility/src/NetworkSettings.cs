/*
 * Runs one page of a multi-form settings wizard: it shows a printer's IP address as four octet
 * boxes plus a port number, keeps those values in range as they are typed, and writes them into
 * the PrinterData object it shares with FormParent. Each KeyDown handler saves its box's text
 * before the key acts, and the matching TextChanged handler puts that saved text back when the new
 * text is not a whole number. Load reads its position and the printer object from FormParent, so
 * SetForm must be called before the form is shown. Next hides this form and shows AddCashDrawer
 * modally with the same data objects, and Back hands the data to FormParent and closes only this
 * form. Every other way of closing also closes FormParent, through FormClosing and the BFinished
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace ConfigurationUtility
{
    public partial class NetworkSettings : Form
    {

        /// <summary>
        /// Show-window values passed as the last argument of ShellExecute. Several names share one
        /// value: SW_NORMAL and SW_SHOWNORMAL are both 1, SW_MAXIMIZE and SW_SHOWMAXIMIZED are both
        /// 3, and SW_MAX equals SW_FORCEMINIMIZE at 11. Only SW_SHOW is used in this file.
        /// </summary>
        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 11
        }
      
        /// <summary>
        /// 、フォームでのデータを受け渡しするクラス
        /// </summary>
        public PrinterData Printer = null;
        /// <summary>
        /// The drawer and device data are never read or edited on this page. They are only held so
        /// they can be passed on to AddCashDrawer or FormParent.SetData, and in FormClosing to
        /// FormParent's fields, together with Numdrawer.
        /// </summary>
        public DrawerData FirstDrawer = null;
        public DrawerData SecondDrawer = null;
        public POSDeviceList POSDevice = null;
        /// <summary>
        /// Set to a new AddCashDrawer on each Next click. The dialog is disposed once it returns,
        /// but this field keeps pointing at it until the next click.
        /// </summary>
        public AddCashDrawer Drawer = null;
        /// <summary>
        /// While true, closing this form also closes FormParent (see NetworkSettings_FormClosing).
        /// Only btnBack_Click clears it, just before calling Close, so going back leaves the parent
        /// open.
        /// </summary>
        private bool BFinished = true;
        /// <summary>
        /// Must be assigned through SetForm before the form loads, because Load, btnBack_Click,
        /// ParentClose and FormClosing all dereference it directly.
        /// </summary>
        public Interface FormParent;
        /// <summary>
        /// 現在のドロワーの配置数
        /// </summary>
        private int Numdrawer;

        /// <summary>
        /// TextBoxの状態を保持
        /// </summary>
        private string KeyDowntxt1;
        /// <summary>
        /// Each snapshot is taken in the matching KeyDown handler, before the key alters the text.
        /// It is what the matching TextChanged handler restores when the changed text fails to
        /// parse. KeyDowntxtNo plays the same role for the port box.
        /// </summary>
        private string KeyDowntxt2;
        private string KeyDowntxt3;
        private string KeyDowntxt4;
        private string KeyDowntxtNo;

        /// <summary>
        /// Parameterless delegate, used to run SetOpacityZero on the UI thread through Invoke from
        /// the worker thread in WaitSecondOpacityZero.
        /// </summary>
        private delegate void DelegateSetOpacity();

        /// <summary>
        /// Builds the controls, installs the message filter object used by WndProc, and trims the
        /// window's system menu down to a reduced set of commands.
        /// </summary>
        public NetworkSettings()
        {
            //初期化
            InitializeComponent();
            // TaskBarに表示しない
            ShowInTaskbar = false;

            // コンテキストメニューの右クリックの抑制　その1
            contextMenu = new ContextMenu(this);

            // コンテキストメニューの右クリックの抑制　その2
            IntPtr hMenu = GetSystemMenu(this.Handle, false);
            // Reading this.Handle in the line above forces the window handle to be created, so the
            // system menu already exists inside the constructor. The item count is taken before
            // anything is removed, so the positional removal counts from the untouched menu.
            int MenuItemCount = GetMenuItemCount(hMenu);
            // 後ろから2番目の項目を位置指定で削除
            RemoveMenu(hMenu, (uint)MenuItemCount - 2, 0x1400);
            // These removals go by command ID rather than by position, so the positional removal
            // just before them does not shift which items they hit.
            RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_SIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);
        }
        ~NetworkSettings()
        {
        }
        private void NetworkSettings_Load(object sender, EventArgs e)
        {
            //前のフォームと位置を合わせる
            DesktopLocation = FormParent.Location;

            //伝えられたプリンタの情報を取得
            Printer = FormParent.Printer;
            // Printer now refers to the same object FormParent holds. Later edits here write
            // straight into it, through pIPAddr_Leave and txtPortNo_TextChanged, so FormParent
            // sees them without any copy step.
            string sIPAddr = Printer.IP_Addr;
            string sPortNo = Printer.PortNo;

            //文字列を分解用の変数宣言
            string[] sSep = { "." };
            string[] sText = { "0", "0", "0", "0" };
            //言語判別
            int LangID = ConfigurationUtility.GetUserDefaultLangID();
            //言語によってテキストを設定
            if (LangID == 1041)
            {
                // Only when the user's default language ID is 1041 are the designer texts replaced
                // with the Japanese resource strings. Any other ID keeps the designer's English
                // texts.
                this.Text = Japanese.NetworkSettings_Form;
                lbIPAddr.Text = Japanese.Common_lbIPAddr;
                lbPortNo.Text = Japanese.Common_lbPortNo;
                btnIPSet.Text = Japanese.Common_btnIPSet;
                btnBack.Text = Japanese.Common_btnBack;
                btnCancel.Text = Japanese.Common_btnCancel;
                btnNext.Text = Japanese.Common_btnNext;
            }


            //初期値を確認
            //PortNoの方が、文字列を分解して格納するより簡単なので先にこちらから実行
            txtPortNo.Text = sPortNo;
            //文字列を分解し、配列に格納
            sText = sIPAddr.Split(sSep, StringSplitOptions.None);
            //4つに分解できない場合は0にする
            if (sText.Length < 4)
            {
                // Fewer than four parts fall back to all zeros. Examples are "10.0.1", or an empty
                // string, which splits into a single empty part. More than four parts pass this
                // check, and only the first four are used.
                sText = new string[] { "0", "0", "0", "0" };
            }


            //IPアドレスが正しいかどうか確認
            bool TryParse = false;
            int No;
            for (int i = 0; i < 4; i++)
            {
                // Int32.TryParse fails on anything that is not an integer, including an empty part
                // such as the one in "10..0.1". One bad part resets all four octets to "0" and
                // stops the scan, so a partial address is never shown.
                TryParse = Int32.TryParse(sText[i], out No);
                // 文字だった場合
                if (TryParse == false)
                {
                    sText[0] = "0";
                    sText[1] = "0";
                    sText[2] = "0";
                    sText[3] = "0";
                    break;
                }
                //255を超えていた場合は0にする
                if (No > 255)
                {
                    // A part above 255 is handled exactly like a non-number: all four octets reset
                    // to "0".
                    sText[0] = "0";
                    sText[1] = "0";
                    sText[2] = "0";
                    sText[3] = "0";
                    break;
                }
            }
            //IPアドレスの入力欄に表示
            txtIPAddr1.Text = sText[0];
            txtIPAddr2.Text = sText[1];
            txtIPAddr3.Text = sText[2];
            txtIPAddr4.Text = sText[3];
        }

        #region IPAddress設定
        /// <summary>
        /// テキストボックス１の値が変更された時
        /// <remarks>入力された値を確認</remarks>
        /// </summary>
        private void txtIPAddr1_TextChanged(object sender, EventArgs e)
        {
            // Empty text is accepted without checks, so the user can clear the box and retype it.
            // Pressing Backspace in box 2 can also empty this box. The empty value is turned into
            // "0" only later, by pIPAddr_Leave.
            if (txtIPAddr1.Text == "")
            {
                return;
            }
            uint Text;
            bool TryParse = false;
            // Example of the checks below. Typing 9 after "30" gives "309", which parses but
            // exceeds 255, so the box becomes "255". Typing x after "12" gives "12x", which fails
            // to parse, so the KeyDown snapshot "12" is restored.
            TryParse = UInt32.TryParse(txtIPAddr1.Text, out Text);
            if (TryParse == true)
            {
                if (Text > 255)
                {
                    // Assigning the clamped text raises this handler again, this time with "255",
                    // which no longer exceeds the limit. The caret is then put at the start of the
                    // box and focus is kept here.
                    Text = 255;
                    txtIPAddr1.Text = Text.ToString();
                    txtIPAddr1.SelectionStart = 0;
                    txtIPAddr1.Focus();
                }
                else if ((txtIPAddr1.TextLength >= 3) && (txtIPAddr1.SelectionStart == txtIPAddr1.TextLength))
                {
                    // Focus moves to box 2 only when the box holds three digits and the caret sits
                    // after the last one. Editing a full box with the caret earlier in the text
                    // therefore keeps focus in box 1.
                    txtIPAddr2.Focus();
                    txtIPAddr2.SelectionStart = 0;
                }
            }
            else
            {
                // The caret position is saved before the text is replaced, because replacing the
                // text does not keep it. It is then set one position left, back to where it was
                // before the rejected character. Example: caret 2 in "12", typing "a" leaves the
                // caret at 3, so after "12" is restored the caret returns to 2.
                int iCnt = txtIPAddr1.SelectionStart;
                txtIPAddr1.Text = KeyDowntxt1;
                txtIPAddr1.SelectionStart = iCnt - 1;
            }
        }
        /// <summary>
        /// テキストボックス２の値が変更された時
        /// </summary>
        private void txtIPAddr2_TextChanged(object sender, EventArgs e)
        {
            // Same empty, clamp, advance and restore rules as box 1. A full entry here moves focus
            // to the start of box 3.
            if (txtIPAddr2.Text == "")
            {
                return;
            }
            uint Text;
            bool TryParse = false;
            TryParse = UInt32.TryParse(txtIPAddr2.Text, out Text);
            if (TryParse == true)
            {
                if (Text > 255)
                {
                    Text = 255;
                    txtIPAddr2.Text = Text.ToString();
                    txtIPAddr2.SelectionStart = 0;
                    txtIPAddr2.Focus();
                }
                else if ((txtIPAddr2.TextLength >= 3) && (txtIPAddr2.SelectionStart == txtIPAddr2.TextLength))
                {
                    txtIPAddr3.Focus();
                    txtIPAddr3.SelectionStart = 0;
                }
            }
            else
            {
                int iCnt = txtIPAddr2.SelectionStart;
                txtIPAddr2.Text = KeyDowntxt2;
                txtIPAddr2.SelectionStart = iCnt - 1;
            }
        }
        /// <summary>
        /// テキストボックス３の値が変更された時
        /// </summary>
        private void txtIPAddr3_TextChanged(object sender, EventArgs e)
        {
            // Same rules as box 1. A full entry here moves focus to the start of box 4.
            if (txtIPAddr3.Text == "")
            {
                return;
            }
            uint Text;
            bool TryParse = false;

            TryParse = UInt32.TryParse(txtIPAddr3.Text, out Text);
            if (TryParse == true)
            {
                if (Text > 255)
                {
                    Text = 255;
                    txtIPAddr3.Text = Text.ToString();
                    txtIPAddr3.SelectionStart = 0;
                    txtIPAddr3.Focus();
                }
                else if ((txtIPAddr3.TextLength >= 3) && (txtIPAddr3.SelectionStart == txtIPAddr3.TextLength))
                {
                    txtIPAddr4.Focus();
                    txtIPAddr4.SelectionStart = 0;
                }
            }
            else
            {
                int iCnt = txtIPAddr3.SelectionStart;
                txtIPAddr3.Text = KeyDowntxt3;
                txtIPAddr3.SelectionStart = iCnt - 1;
            }

        }
        /// <summary>
        /// テキストボックス４の値が変更された時
        /// </summary>
        private void txtIPAddr4_TextChanged(object sender, EventArgs e)
        {
            // Box 4 has the range clamp and the snapshot restore, but no auto-advance, because no
            // octet box follows it.
            if (txtIPAddr4.Text == "")
            {
                return;
            }
            uint Text;
            bool TryParse = false;
            TryParse = UInt32.TryParse(txtIPAddr4.Text, out Text);
            if (TryParse == true)
            {
                if (Text > 255)
                {
                    Text = 255;
                    txtIPAddr4.Text = Text.ToString();
                    txtIPAddr4.SelectionStart = 0;
                    txtIPAddr4.Focus();
                }
            }
            else
            {
                int iCnt = txtIPAddr4.SelectionStart;
                txtIPAddr4.Text = KeyDowntxt4;
                txtIPAddr4.SelectionStart = iCnt - 1;
            }
        }

        /// <summary>
        /// テキストボックス1でキーダウン時に発生するイベント
        /// </summary>
        private void txtIPAddr1_KeyDown(object sender, KeyEventArgs e)
        {
            //KeyDown時のテキスト保存
            KeyDowntxt1 = txtIPAddr1.Text;
            //文字数によって場合わけ
            int iCnt = txtIPAddr1.TextLength;
            // The text is saved first, on every key including arrows, so TextChanged always has
            // the text from just before the latest key. Right moves to the start of box 2, with
            // nothing selected, only when the caret is after the last character. The split by
            // length just provides that end position: 0, 1, 2, or 3 for a full box.
            if (iCnt == 0)
            {
                //初めから3文字入っていた場合や右矢印キーが押された場合は次のボックスへキャレットを移動
                if (e.KeyCode == Keys.Right)
                {
                    txtIPAddr2.Focus();
                    txtIPAddr2.SelectionStart = 0;
                    txtIPAddr2.SelectionLength = 0;
                }
            }
            else if (iCnt == 1)
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr1.SelectionStart == 1)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = 0;
                        txtIPAddr2.SelectionLength = 0;
                    }
                }
            }
            else if (iCnt == 2)
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr1.SelectionStart == 2)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = 0;
                        txtIPAddr2.SelectionLength = 0;
                    }
                }
            }
            else
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr1.SelectionStart == 3)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = 0;
                        txtIPAddr2.SelectionLength = 0;
                    }
                }
            }
            // Space, with the caret after at least one character and nothing selected, jumps to
            // box 2 and selects all of it. The next digits typed then replace that whole octet.
            if (txtIPAddr1.SelectionStart != 0 && txtIPAddr1.SelectedText.Length == 0)
            {
                //キャレットが数値の後ろにあり、選択している場所がない場合
                if (e.KeyCode == Keys.Space)
                {
                    //スペースキーが押された場合は次のボックスへキャレットを移動
                    txtIPAddr2.Focus();
                    txtIPAddr2.SelectAll();
                }
            }
        }

        /// <summary>
        /// テキストボックス2でキーダウン時に発生するイベント
        /// </summary>
        private void txtIPAddr2_KeyDown(object sender, KeyEventArgs e)
        {
            //KeyDown時のテキスト保存
            KeyDowntxt2 = txtIPAddr2.Text;
            //文字数によって場合わけ
            int iCnt = txtIPAddr2.TextLength;
            // Box 2 adds backward movement. Left at position 0 goes to the end of box 1. Backspace
            // at position 0 with nothing selected deletes box 1's last character and leaves the
            // caret after it, so deleting carries across the dot. Example: box 1 "192" and box 2
            // empty; Backspace makes box 1 "19" and focuses it with the caret after the 9.
            if (iCnt == 0)
            {
                //初めから3文字入っていた場合や右矢印キーが押された場合は次のボックスへキャレットを移動
                if (e.KeyCode == Keys.Right)
                {
                    txtIPAddr3.Focus();
                    txtIPAddr3.SelectionStart = 0;
                    txtIPAddr3.SelectionLength = 0;
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (e.KeyCode == Keys.Left)
                {
                    txtIPAddr1.Focus();
                    txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                    txtIPAddr1.SelectionLength = 0;
                }
                else if (e.KeyCode == Keys.Back)
                {
                    //選択している場所がない場合
                    if (txtIPAddr2.SelectedText.Length == 0)
                    {
                        //文字が0文字の場合、文字数が0ではない場合
                        if (txtIPAddr1.TextLength != 0)
                        {
                            //前のボックスの値を1文字消去
                            txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);
                        }
                        //キーコードが戻すの場合は、前のボックスへキャレットを移動
                        txtIPAddr1.Focus();
                        // Focus goes to the end of box 1 even when box 1 was already empty and
                        // nothing was deleted.
                        txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                        txtIPAddr1.SelectionLength = 0;
                    }
                }
            }
            else if (iCnt == 1)
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr2.SelectionStart == 1)
                {
                    // For lengths 1 and 2, the Right check needs the caret at the end and the Left
                    // and Backspace checks need it at position 0. With the caret in the middle of
                    // the digits, none of these keys leaves the box.
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = 0;
                        txtIPAddr3.SelectionLength = 0;
                    }
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (txtIPAddr2.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr1.Focus();
                        txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                        txtIPAddr1.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr2.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr1.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr1.Focus();
                            txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                            txtIPAddr1.SelectionLength = 0;
                        }
                    }
                }
            }
            else if (iCnt == 2)
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr2.SelectionStart == 2)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = 0;
                        txtIPAddr3.SelectionLength = 0;
                    }
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (txtIPAddr2.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr1.Focus();
                        txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                        txtIPAddr1.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr2.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr1.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr1.Focus();
                            txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                            txtIPAddr1.SelectionLength = 0;
                        }
                    }
                }
            }
            else
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr2.SelectionStart == 3)
                {
                    // For a full box 2, Space is accepted along with Right here, first placing the
                    // caret at the start of box 3. The Space check after this chain then also
                    // runs, because box 2's caret is still at 3, and selects all of box 3. The
                    // final state is the whole octet selected.
                    if ((e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Space))
                    {
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = 0;
                        txtIPAddr3.SelectionLength = 0;
                    }
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (txtIPAddr2.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr1.Focus();
                        txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                        txtIPAddr1.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr2.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr1.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr1.Text = txtIPAddr1.Text.Remove(txtIPAddr1.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr1.Focus();
                            txtIPAddr1.SelectionStart = txtIPAddr1.TextLength;
                            txtIPAddr1.SelectionLength = 0;
                        }
                    }
                }
            }
            // Same Space jump as in box 1, here to box 3 with its contents selected.
            if (txtIPAddr2.SelectionStart != 0 && txtIPAddr2.SelectedText.Length == 0)
            {
                //キャレットが数値の後ろにあり、選択している場所がない場合
                if (e.KeyCode == Keys.Space)
                {
                    //スペースキーが押された場合は次のボックスへキャレットを移動
                    txtIPAddr3.Focus();
                    txtIPAddr3.SelectAll();
                }
            }
        }
        /// <summary>
        /// テキストボックス3でキーダウン時に発生するイベント
        /// </summary>
        private void txtIPAddr3_KeyDown(object sender, KeyEventArgs e)
        {
            //KeyDown時のテキスト保存
            KeyDowntxt3 = txtIPAddr3.Text;

            //文字数によって場合わけ
            int iCnt = txtIPAddr3.TextLength;
            // Mirrors box 2's handler one box later. Right at the end goes to box 4. Left, or
            // Backspace with no selection, at position 0 returns to the end of box 2; Backspace
            // also removes box 2's last character.
            if (iCnt == 0)
            {
                //初めから3文字入っていた場合や右矢印キーが押された場合は次のボックスへキャレットを移動
                if (e.KeyCode == Keys.Right)
                {
                    txtIPAddr4.Focus();
                    txtIPAddr4.SelectionStart = 0;
                    txtIPAddr4.SelectionLength = 0;
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (e.KeyCode == Keys.Left)
                {
                    txtIPAddr2.Focus();
                    txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                    txtIPAddr2.SelectionLength = 0;
                }
                else if (e.KeyCode == Keys.Back)
                {
                    //選択している場所がない場合
                    if (txtIPAddr3.SelectedText.Length == 0)
                    {
                        //文字が0文字の場合、文字数が0ではない場合
                        if (txtIPAddr2.TextLength != 0)
                        {
                            //前のボックスの値を1文字消去
                            txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength - 1);
                        }
                        //キーコードが戻すの場合は、前のボックスへキャレットを移動
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                        txtIPAddr2.SelectionLength = 0;
                    }
                }
            }
            else if (iCnt == 1)
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr3.SelectionStart == 1)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr4.Focus();
                        txtIPAddr4.SelectionStart = 0;
                        txtIPAddr4.SelectionLength = 0;
                    }
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (txtIPAddr3.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                        txtIPAddr2.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr3.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr2.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr2.Focus();
                            txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                            txtIPAddr2.SelectionLength = 0;
                        }
                    }
                }
            }
            else if (iCnt == 2)
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr3.SelectionStart == 2)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr4.Focus();
                        txtIPAddr4.SelectionStart = 0;
                        txtIPAddr4.SelectionLength = 0;
                    }
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (txtIPAddr3.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                        txtIPAddr2.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr3.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr2.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr2.Focus();
                            txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                            txtIPAddr2.SelectionLength = 0;
                        }
                    }
                }
            }
            else
            {
                //数値の後にキャレットがあり、キーコードが右矢印の場合は次のボックスへキャレットを移動
                if (txtIPAddr3.SelectionStart == 3)
                {
                    if (e.KeyCode == Keys.Right)
                    {
                        txtIPAddr4.Focus();
                        txtIPAddr4.SelectionStart = 0;
                        txtIPAddr4.SelectionLength = 0;
                    }
                }
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                else if (txtIPAddr3.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr2.Focus();
                        txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                        txtIPAddr2.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr3.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr2.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr2.Text = txtIPAddr2.Text.Remove(txtIPAddr2.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr2.Focus();
                            txtIPAddr2.SelectionStart = txtIPAddr2.TextLength;
                            txtIPAddr2.SelectionLength = 0;
                        }
                    }
                }
            }
            // Space after at least one character, with nothing selected, jumps to box 4 and
            // selects its contents.
            if (txtIPAddr3.SelectionStart != 0 && txtIPAddr3.SelectedText.Length == 0)
            {
                //キャレットが数値の後ろにあり、選択している場所がない場合
                if (e.KeyCode == Keys.Space)
                {
                    //スペースキーが押された場合は次のボックスへキャレットを移動
                    txtIPAddr4.Focus();
                    txtIPAddr4.SelectAll();
                }
            }
        }
        /// <summary>
        /// テキストボックス4でキーダウン時に発生するイベント
        /// </summary>
        private void txtIPAddr4_KeyDown(object sender, KeyEventArgs e)
        {
            //KeyDown時のテキスト保存
            KeyDowntxt4 = txtIPAddr4.Text;

            //文字数によって場合わけ
            int iCnt = txtIPAddr4.TextLength;
            // Box 4 has no following box, so only backward moves are handled. Left at position 0
            // goes to the end of box 3. Backspace at position 0 with nothing selected deletes box
            // 3's last character. Unlike boxes 1 to 3, there is no Space check here.
            if (iCnt == 0)
            {
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                if (e.KeyCode == Keys.Left)
                {
                    txtIPAddr3.Focus();
                    txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                    txtIPAddr3.SelectionLength = 0;
                }
                else if (e.KeyCode == Keys.Back)
                {
                    //選択している場所がない場合
                    if (txtIPAddr4.SelectedText.Length == 0)
                    {
                        //文字が0文字の場合、文字数が0ではない場合
                        if (txtIPAddr3.TextLength != 0)
                        {
                            //前のボックスの値を1文字消去
                            txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);
                        }
                        //キーコードが戻すの場合は、前のボックスへキャレットを移動
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                        txtIPAddr3.SelectionLength = 0;
                    }
                }
            }
            else if (iCnt == 1)
            {
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                if (txtIPAddr4.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                        txtIPAddr3.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr4.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr3.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr3.Focus();
                            txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                            txtIPAddr3.SelectionLength = 0;
                        }
                    }
                }

            }
            else if (iCnt == 2)
            {
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                if (txtIPAddr4.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                        txtIPAddr3.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr4.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr3.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr3.Focus();
                            txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                            txtIPAddr3.SelectionLength = 0;
                        }
                    }
                }

            }
            else
            {
                //その場所にキャレットがあり、キーコードが左矢印の場合は前のボックスへキャレットを移動
                if (txtIPAddr4.SelectionStart == 0)
                {
                    if (e.KeyCode == Keys.Left)
                    {
                        txtIPAddr3.Focus();
                        txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                        txtIPAddr3.SelectionLength = 0;
                    }
                    else if (e.KeyCode == Keys.Back)
                    {
                        //選択している場所がない場合
                        if (txtIPAddr4.SelectedText.Length == 0)
                        {
                            //文字が0文字の場合、文字数が0ではない場合
                            if (txtIPAddr3.TextLength != 0)
                            {
                                //前のボックスの値を1文字消去
                                txtIPAddr3.Text = txtIPAddr3.Text.Remove(txtIPAddr3.TextLength - 1);
                            }
                            //キーコードが戻すの場合は、前のボックスへキャレットを移動
                            txtIPAddr3.Focus();
                            txtIPAddr3.SelectionStart = txtIPAddr3.TextLength;
                            txtIPAddr3.SelectionLength = 0;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// PIPAddrからフォーカスがはずれた時にテキストを整理
        /// <remarks>数値が空、0で始まっていた場合に値を整理する</remarks>
        /// </summary>
        private void pIPAddr_Leave(object sender, EventArgs e)
        {
            // 空の場合は0にし、先頭の0は取り除く
            if (txtIPAddr1.Text == "")
            {
                // An empty box becomes "0" here. btnBack_Click and btnNext_Click also call this
                // handler directly, so the composed address always has four non-empty parts even
                // when focus never left the panel.
                txtIPAddr1.Text = "0";
            }
            else if (txtIPAddr1.TextLength == 3 && txtIPAddr1.Text.Substring(0, 2) == "00")
            {
                // The "00" test must come before the single "0" test; otherwise "007" would lose
                // only one zero and become "07". Examples: "007" becomes "7" and "000" becomes
                // "0".
                txtIPAddr1.Text = txtIPAddr1.Text.Substring(2, 1);
            }
            else if (txtIPAddr1.TextLength == 3 && txtIPAddr1.Text.Substring(0, 1) == "0")
            {
                // A three-character value with one leading zero, such as "012", becomes "12".
                txtIPAddr1.Text = txtIPAddr1.Text.Substring(1, 2);
            }
            else if (txtIPAddr1.TextLength == 2 && txtIPAddr1.Text.Substring(0, 1) == "0")
            {
                // A two-character value with a leading zero, such as "05", becomes "5". A lone "0"
                // matches no branch and is kept.
                txtIPAddr1.Text = txtIPAddr1.Text.Substring(1, 1);
            }
            // Boxes 2, 3 and 4 get the same rules in turn. Each assignment raises that box's
            // TextChanged handler with a shorter, still valid value.
            if (txtIPAddr2.Text == "")
            {
                txtIPAddr2.Text = "0";
            }
            else if (txtIPAddr2.TextLength == 3 && txtIPAddr2.Text.Substring(0, 2) == "00")
            {
                txtIPAddr2.Text = txtIPAddr2.Text.Substring(2, 1);
            }
            else if (txtIPAddr2.TextLength == 3 && txtIPAddr2.Text.Substring(0, 1) == "0")
            {
                txtIPAddr2.Text = txtIPAddr2.Text.Substring(1, 2);
            }
            else if (txtIPAddr2.TextLength == 2 && txtIPAddr2.Text.Substring(0, 1) == "0")
            {
                txtIPAddr2.Text = txtIPAddr2.Text.Substring(1, 1);
            }
            if (txtIPAddr3.Text == "")
            {
                txtIPAddr3.Text = "0";
            }
            else if (txtIPAddr3.TextLength == 3 && txtIPAddr3.Text.Substring(0, 2) == "00")
            {
                txtIPAddr3.Text = txtIPAddr3.Text.Substring(2, 1);
            }
            else if (txtIPAddr3.TextLength == 3 && txtIPAddr3.Text.Substring(0, 1) == "0")
            {
                txtIPAddr3.Text = txtIPAddr3.Text.Substring(1, 2);
            }
            else if (txtIPAddr3.TextLength == 2 && txtIPAddr3.Text.Substring(0, 1) == "0")
            {
                txtIPAddr3.Text = txtIPAddr3.Text.Substring(1, 1);
            }
            // After box 4 is cleaned, the four values are joined with dots into Printer.IP_Addr.
            // This is the only place on this page that writes the address back to the printer
            // object.
            if (txtIPAddr4.Text == "")
            {
                txtIPAddr4.Text = "0";
            }
            else if (txtIPAddr4.TextLength == 3 && txtIPAddr4.Text.Substring(0, 2) == "00")
            {
                txtIPAddr4.Text = txtIPAddr4.Text.Substring(2, 1);
            }
            else if (txtIPAddr4.TextLength == 3 && txtIPAddr4.Text.Substring(0, 1) == "0")
            {
                txtIPAddr4.Text = txtIPAddr4.Text.Substring(1, 2);
            }
            else if (txtIPAddr4.TextLength == 2 && txtIPAddr4.Text.Substring(0, 1) == "0")
            {
                txtIPAddr4.Text = txtIPAddr4.Text.Substring(1, 1);
            }
            //IPアドレスのデータを代入
            Printer.IP_Addr = txtIPAddr1.Text + "." + txtIPAddr2.Text + "." + txtIPAddr3.Text + "." + txtIPAddr4.Text;
        }

        #endregion

        #region PortNo設定

        /// <summary>
        /// テキストボックス5の値が変更された時
        /// <remarks>入力された値を確認</remarks>
        /// </summary>
        private void txtPortNo_TextChanged(object sender, EventArgs e)
        {
            // Empty text returns before Printer.PortNo is updated, so clearing the box leaves the
            // previous port in the printer object until a digit is typed. Back and Next refuse an
            // empty port box.
            if (txtPortNo.Text == "")
            {
                return;
            }
            //ポート番号が正しく入力されているかどうか
            uint Text;
            bool TryParse = false;

            // Only non-numeric text is rejected here. The 0 to 65535 range is checked only when
            // Back or Next is clicked. The designer's MaxLength of 5 keeps typed text at 99999 or
            // less, well within UInt32.
            TryParse = UInt32.TryParse(txtPortNo.Text, out Text);
            if (TryParse == false)
            {
                // The KeyDown snapshot is restored with the caret one step back, as in the IP
                // boxes. Execution then falls through, so Printer.PortNo always receives whatever
                // text is left in the box.
                int i = txtPortNo.SelectionStart;
                txtPortNo.Text = KeyDowntxtNo;
                txtPortNo.SelectionStart = i - 1;
            }
            //ポート番号のデータを代入
            Printer.PortNo = txtPortNo.Text;
        }
        /// <summary>
        /// テキストボックス5でキーダウン時に発生するイベント
        /// </summary>
        private void txtPortNo_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyDown時のテキスト保存
            KeyDowntxtNo = txtPortNo.Text;
        }
        #endregion

        /// <summary>
        /// プリンタ設定ボタンが押された時
        /// <remarks>アプリケーションを起動</remarks>
        /// </summary>
        private void btnIPSet_Click(object sender, EventArgs e)
        {
            //設定ツールのパスを読み取る
            string sReadConfToolExe = Printer.ReadConfToolExe();

            // アプリケーション起動
            IntPtr hwnd = ShellExecute(IntPtr.Zero, "open", sReadConfToolExe, null, null, NetworkSettings.ShowCommands.SW_SHOW);

            //プログラムが見つからない、実行できない場合はメッセージを
            //表示する。
            if ((long)hwnd < 32)
            {
                // ShellExecute signals failure with small return values. Below 32, this message is
                // shown, in English whatever the language ID. The program path comes from
                // Printer.ReadConfToolExe.
                MessageBox.Show("IP Setting Tool doesn't existed!!\r\n", "ConfigurationUtility", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// 指定された時間(ミリ秒)待機した後、不透明度を0にする
        /// </summary>
        private void WaitSecondOpacityZero(object wait)
        {
            // Runs on the worker thread that btnNext_Click starts, with 0 passed in, so the
            // argument must be a boxed int. Invoke queues SetOpacityZero to the UI thread, which
            // by then is running the modal dialog's message loop. The call is therefore carried
            // out while the dialog is open, and this form turns invisible behind it.
            Thread.Sleep((int)wait);
            //不透明度を0にし、次のフォームを見えなくする
            //マルチスレッドになるため、コントロールを操作できないので、デリゲートを介してイベント発生
            this.Invoke(new DelegateSetOpacity(SetOpacityZero));

        }

        /// <summary>
        /// 不透明度を0にする
        /// <remark>デリゲートを介して、マルチスレッドから操作する</remark>
        /// </summary>
        private void SetOpacityZero()
        {
            //不透明度を0にする
            Opacity = 0;
        }
        /// <summary>
        /// ドロワー設定へボタンが押された時
        /// <remarks>データをフォームに伝えて、前の画面を表示する</remarks>
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            //もしも値が入力されていなくなっていたら”0”を代入
            pIPAddr_Leave(sender, e);
            //言語判別
            int LangID = ConfigurationUtility.GetUserDefaultLangID();
            // pIPAddr_Leave above has already normalised the octets and stored Printer.IP_Addr.
            // The port must be non-empty and no more than 65535. Otherwise an error is shown in
            // the user's language, focus returns to the port box, and the form stays open.
            string PortNo = txtPortNo.Text;
            //ポート番号のエラーメッセージ
            if (PortNo == "" || uint.Parse(PortNo) > 65535)
            {
                //言語によってテキスト分け
                switch (LangID)
                {
                    // ID 1041 gets the Japanese message; every other ID gets the English one.
                    case 1041:
                        MessageBox.Show("ポート番号を正しく入力して下さい",
                                    "Configuration Utility",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                        break;

                    default:
                        MessageBox.Show("Error - PortNo is not acceptable",
                                    "Configuration Utility",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                        break;
                }
                // Returning here skips handing data back, so nothing is passed to FormParent while
                // the port is out of range.
                txtPortNo.Focus();
                return;
            }

            //前のフォームに表示位置を伝え、前のフォームを表示
            FormParent.SetLocation(Location);
            // FormParent is moved to this form's position, made fully opaque again, and given all
            // data objects and the drawer count, so it resumes with this page's edits.
            FormParent.Opacity = 1;
            //値をフォームに伝える
            FormParent.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            // BFinished is cleared before Close so that FormClosing does not call ParentClose.
            // Only this form closes, and FormParent stays open.
            BFinished = false;
            Close();
         }

        /// <summary>
        /// 追加修正画面へボタンが押された時
        /// <remarks>データをフォームに伝えて、新しいフォームを表示し、伝えられたデータを受け渡しする</remarks>
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            //もしも値が入力されていなくなっていたら”0”を代入
            pIPAddr_Leave(sender, e);
            //言語判別
            int LangID = ConfigurationUtility.GetUserDefaultLangID();
            // Same normalisation and port check as btnBack_Click, before any child form is
            // created.
            string PortNo = txtPortNo.Text;

            //ポート番号のエラーメッセージ
            if (PortNo == "" || uint.Parse(PortNo) > 65535)
            {
                //言語によってテキスト分け
                switch (LangID)
                {
                    case 1041:
                        MessageBox.Show("ポート番号を正しく入力して下さい",
                                    "Configuration Utility",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                        break;

                    default:
                        MessageBox.Show("Error - PortNo is not acceptable",
                                    "Configuration Utility",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                        break;
                }
                txtPortNo.Focus();
                return;
            }

            //値をフォームに伝える
            Drawer = new AddCashDrawer();
            // The child receives the same object references and this form as its parent. Edits it
            // makes to those objects are therefore seen here without copying.
            Drawer.SetData(FirstDrawer, SecondDrawer, Printer, POSDevice, Numdrawer);
            Drawer.SetForm(this);
            //不透明度を0にするスレッドを実行
            Thread myThread = new Thread(new ParameterizedThreadStart(WaitSecondOpacityZero));
            // The opacity thread starts just before ShowDialog blocks. The hide happens once the
            // dialog's message loop runs the queued Invoke.
            myThread.Start(0);

            Drawer.ShowDialog();
            // The worker set Opacity to 0, so it is 1 here only if it was set back to 1 while the
            // dialog was open. In that case the first octet box gets focus.
            if (Opacity == 1)
            {
                //テキストボックスにフォーカス
                txtIPAddr1.Focus();
            }
            // The drawer count is read from the child before it is disposed. A later Back or Next
            // then passes the updated count on.
            Numdrawer = Drawer.GetNumDrawer();
            Drawer.Dispose();
        }
        /// <summary>
        /// キャンセルボタンが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            //アプリケーション終了
            Close();
        }

        /// <summary>
        /// フォームにドロワー設定でのデータを受け渡しする
        /// </summary>
        public void SetData(DrawerData firstDrawer, DrawerData secondDrawer, PrinterData printerData, POSDeviceList posDevice, int numDrawer)
        {
            // Replaces all five held values. If Load runs after this call, it replaces Printer
            // again with FormParent.Printer.
            Printer = printerData;
            FirstDrawer = firstDrawer;
            SecondDrawer = secondDrawer;
            POSDevice = posDevice;
            Numdrawer = numDrawer;
        }

        /// <summary>
        /// フォームの参照を受け取る
        /// </summary>
        public void SetForm(Interface parentForm)
        {
            // Must be called before the form loads: Load, btnBack_Click, ParentClose and
            // FormClosing all use FormParent.
            FormParent = parentForm;
        }

        /// <summary>
        /// 親のフォームを閉じる。
        /// </summary>
        public void ParentClose()
        {
            // Called from FormClosing while BFinished is still true. Closing this page by Cancel,
            // by the title bar, or in any way other than Back therefore re-enables FormParent and
            // closes it as well.
            FormParent.Enabled = true;
            FormParent.Close();
        }

        /// <summary>
        /// 親ウィンドウの表示場所をセットする
        /// </summary>
        /// <param name="childLocation">子供ウィンドウの位置</param>
        public void SetLocation(Point childLocation)
        {
            // Moves this form to the given point, so a form holding this one can place it at the
            // child's position, as btnBack_Click does with FormParent.SetLocation.
            Location = childLocation;
        }
        /// <summary>
        /// ドロワー設定フォームを閉じる際に発生するイベント
        /// </summary>
        private void NetworkSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When this form closes with DialogResult OK, FormParent's result is set to OK as
            // well. The printer and both drawer objects are copied into FormParent's fields;
            // POSDevice and Numdrawer are not copied here.
            if (DialogResult == DialogResult.OK)
            {
                FormParent.DialogResult = DialogResult.OK;
                FormParent.Printer = Printer;
                FormParent.FirstDrawer = FirstDrawer;
                FormParent.SecondDrawer = SecondDrawer;
            }
            // BFinished is still true on every close except the one started by btnBack_Click.
            if (BFinished == true)
            {
                //インターフェースを閉じる
                ParentClose();
            }
        }

        /// <summary>
        /// メモリに保存されているドロワーの個数を返すメソッド
        /// </summary>
        /// <returns>メモリに保存されているドロワーの個数</returns>
        public int GetNumDrawer()
        {
            // Lets a form that showed this one read the count after it closes, as btnNext_Click
            // does with AddCashDrawer.
            return Numdrawer;
        }

        // コンテキストメニューの表示を消す
        private ContextMenu contextMenu = null;
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Every window message is offered to contextMenu first. When AddDialogMenuProc returns
            // true, the message is treated as handled and the base form never receives it.
            // Otherwise normal Form processing runs.
            if (!(contextMenu.AddDialogMenuProc(ref m)))
            {
                base.WndProc(ref m);
            }
        }
    }
}
