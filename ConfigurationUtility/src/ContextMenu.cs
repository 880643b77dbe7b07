using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Add items to form control menu at run time.
/// </summary>
namespace ConfigurationUtility
{
    /// <summary>
    /// Wraps one form's system menu: inserts custom entries and separators, keeps each entry's
    /// click handler keyed by its command id, and answers the form's messages for them.
    /// </summary>
    public class ContextMenu
    {
        private const int MIIM_STATE = 0x00000001;
        private const int MIIM_ID = 0x00000002;
        private const int MIIM_SUBMENU = 0x00000004;
        private const int MIIM_CHECKMARKS = 0x00000008;
        private const int MIIM_TYPE = 0x00000010;
        private const int MIIM_DATA = 0x00000020;
        private const int MIIM_STRING = 0x00000040;
        private const int MIIM_BITMAP = 0x00000080;
        private const int MIIM_FTYPE = 0x00000100;

        // System menu items values for wType.
        private const int MFT_STRING = 0x00000000;
        private const int MFT_BITMAP = 0x00000004;
        private const int MFT_MENUBARBREAK = 0x00000010;
        private const int MFT_SEPARATOR = 0x00000800;

        private struct MENUITEMINFO
        {
            internal uint cbSize;
            internal uint fMask;
            internal uint fType;
            internal uint fState;
            internal uint wID;
            internal IntPtr hSubMenu;
            internal IntPtr hbmpChecked;
            internal IntPtr hbmpUnchecked;
            internal uint dwItemData;
            internal string dwTypeData;
            internal uint cch;
            internal IntPtr hbmpItem;
        }

        private Form form;

        private Dictionary<int, Delegate> delegates;

        public ContextMenu(Form form)
        {
            this.form = form;
            delegates = new Dictionary<int, Delegate>();
        }

        /// <summary>
        /// Add a new item to the menu.
        /// </summary>
        /// <param name="str">label to be shown</param>
        /// <param name="id">must be > 0xF</param>
        public void Add(string str, int id, Delegate onClick)
        {
            // Passing 0 for bRevert returns the window's own copy of the system menu, so the
            // changes persist for this form.
            IntPtr HMENU = GetSystemMenu(form.Handle, 0);
            MENUITEMINFO SystemMenuItemInfo = new MENUITEMINFO();
            SystemMenuItemInfo.cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
            // Only the string and id are applied; fType is ignored because MIIM_FTYPE is not in
            // the mask.
            SystemMenuItemInfo.fMask = MIIM_STRING | MIIM_ID;
            SystemMenuItemInfo.fType = MFT_MENUBARBREAK;
            SystemMenuItemInfo.fState = 0;
            SystemMenuItemInfo.wID = (uint)id;
            SystemMenuItemInfo.hSubMenu = IntPtr.Zero;
            SystemMenuItemInfo.hbmpChecked = IntPtr.Zero;
            SystemMenuItemInfo.hbmpUnchecked = IntPtr.Zero;
            SystemMenuItemInfo.dwItemData = 0;
            SystemMenuItemInfo.dwTypeData = str;
            SystemMenuItemInfo.cch = 0;
            SystemMenuItemInfo.hbmpItem = IntPtr.Zero;
            // Inserted by position, before the item currently at index 5; each later call lands
            // above the previous one, so entries appear in reverse order of adding.
            InsertMenuItem(HMENU, 5, true, ref SystemMenuItemInfo);
            // Dictionary.Add throws on a repeated id, but only after the menu item has been
            // inserted, so adding an id twice leaves an extra entry in the menu.
            delegates.Add(id, onClick);
        }

        /// <summary>
        /// Add a separator to separate two groups
        /// </summary>
        public void AddSeparator()
        {
            IntPtr HMENU = GetSystemMenu(form.Handle, 0);
            MENUITEMINFO SystemMenuItemInfo = new MENUITEMINFO();
            SystemMenuItemInfo.cbSize = (uint)Marshal.SizeOf(typeof(MENUITEMINFO));
            // Only the type is applied, so wID and the string are ignored for separators.
            SystemMenuItemInfo.fMask = MIIM_FTYPE;
            SystemMenuItemInfo.fType = MFT_SEPARATOR;
            SystemMenuItemInfo.fState = 0;
            SystemMenuItemInfo.wID = 0;
            SystemMenuItemInfo.hSubMenu = IntPtr.Zero;
            SystemMenuItemInfo.hbmpChecked = IntPtr.Zero;
            SystemMenuItemInfo.hbmpUnchecked = IntPtr.Zero;
            SystemMenuItemInfo.dwItemData = 0;
            SystemMenuItemInfo.dwTypeData = string.Empty;
            SystemMenuItemInfo.cch = 0;
            SystemMenuItemInfo.hbmpItem = IntPtr.Zero;
            // Inserted before index 4, a position separate from the one Add uses.
            InsertMenuItem(HMENU, 4, true, ref SystemMenuItemInfo);
        }

        /// <summary>
        /// Reroute the applicable system command messages to the window's
        /// original WndProc before executing the delegate function.
        /// </summary>
        public bool WindowMenuProc(ref Message m)
        {
            // WParam is read before the message type is checked; the id only means something when
            // the message is WM_SYSCOMMAND.
            int id = m.WParam.ToInt32();
            if (m.Msg == (int)WM.SYSCOMMAND && delegates.ContainsKey(id))
            {
                // The handler is invoked through its delegate, on its own target, with (form, null)
                // as arguments, so the handler must take two parameters.
                delegates[id].DynamicInvoke(new object[] { form, null });
                return true;
            }
            return false;
        }

        /// <summary>
        /// When AddDialogMenuProc returns true, it means the dialog should be closed.
        /// </summary>
        public bool AddDialogMenuProc(ref Message m)
        {
            // Any right-click in the non-client area (title bar or border) counts.
            if (m.Msg == (uint)WM.NCRBUTTONDOWN)
            {
                return true;
            }
            return false;
        }

        [DllImport("USER32.DLL", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, uint bRevert);

        [DllImport("USER32.DLL", EntryPoint = "InsertMenuItem")]
        private static extern bool InsertMenuItem(
            IntPtr hMenu,
            uint uItem,
            bool fByPosition,
            ref MENUITEMINFO mii
        );
    }
}
