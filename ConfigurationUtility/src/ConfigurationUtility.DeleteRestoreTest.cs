/*
 * Menu and tree handlers for the device configuration form: restore, delete, test, close and
 * tree-building. The form keeps a working copy of its settings (POSDevice and DtXml) and a saved
 * snapshot (POSDeviceforSave and DtXmlforSave). Restore rebuilds the working copy from the
 * snapshot, and delete edits the working copy. The Enabled state of the save menu item marks
 * unsaved changes: deletion turns it on, restore turns it off, and the test and close handlers
 * read it. After each change, the tree is cleared and rebuilt through RefreshTree.
 */
using Microsoft.PointOfService;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.Serialization;
using System.Windows.Forms;
namespace ConfigurationUtility
{
    public partial class ConfigurationUtility : Form
    {
        /// <summary>
        /// 変更の復元 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult dr;
            // The Japanese prompt is shown only when the user default language ID equals 0x0411;
            // every other ID gets the English prompt. The same switch is used by every dialog in
            // this class.
            int currentCulture = GetUserDefaultLangID();
            switch(currentCulture)
            {
                case (int)0x0411:
                    dr = MessageBox.Show("変更は破棄されます。\r\n本当に復元しますか?", "Configuration Utility", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    break;
                default:
                    dr = MessageBox.Show("This will undo your changes!\r\n Are you sure you want to restore?", "Configuration Utility", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    break;
            }
            if (dr == DialogResult.Yes)
            {
                // Each list is replaced by a deep copy of the snapshot rather than the snapshot
                // itself, so later edits to the working lists cannot change the saved state.
                POSDevice.PortList.Clear();
                POSDevice.PortList = GetCopy(POSDeviceforSave.PortList);

                POSDevice.DeviceList.Clear();
                POSDevice.DeviceList = GetCopy(POSDeviceforSave.DeviceList);

                POSDevice.DrawerList.Clear();
                POSDevice.DrawerList = GetCopy(POSDeviceforSave.DrawerList);

                // Per-model printer counts are copied one by one for eight fixed model names. A
                // model missing from this sequence keeps its current count after a restore.
                POSDevice.SetPrinterNum("CT-S310", POSDeviceforSave.GetPrinterNum("CT-S310"));
                POSDevice.SetPrinterNum("CT-S310II", POSDeviceforSave.GetPrinterNum("CT-S310II"));
                POSDevice.SetPrinterNum("CT-S401", POSDeviceforSave.GetPrinterNum("CT-S401"));
                POSDevice.SetPrinterNum("CT-S601", POSDeviceforSave.GetPrinterNum("CT-S601"));
                POSDevice.SetPrinterNum("CT-S651", POSDeviceforSave.GetPrinterNum("CT-S651"));
                POSDevice.SetPrinterNum("CT-S801", POSDeviceforSave.GetPrinterNum("CT-S801"));
                POSDevice.SetPrinterNum("CT-S851", POSDeviceforSave.GetPrinterNum("CT-S851"));
                POSDevice.SetPrinterNum("CT-S2000", POSDeviceforSave.GetPrinterNum("CT-S2000"));

                // The data set is emptied first so that Merge does not combine saved rows with
                // edited ones. With no saved data set, it stays empty.
                DtXml.Clear();
                if (DtXmlforSave != null)
                {
                    DtXml.Merge(DtXmlforSave);
                }

                // 保存メニュー、リセットメニューを無効にする
                saveToolStripMenuItem.Enabled = false;
                // Restore leaves nothing unsaved, so save and restore are disabled until the next
                // edit re-enables them.
                restoreToolStripMenuItem.Enabled = false;
                toolStripButtonSave.Enabled = false;

                // ツリー表示を更新する
                tree.Nodes.Clear();
                // The existing nodes are cleared before RefreshTree, presumably so the rebuilt
                // device nodes are not added next to stale ones.
                RefreshTree();

            }
        }


        /// <summary>
        /// deepcopyMethod
        /// </summary>
        /// <param name="olddata"></param>
        /// <returns></returns>
        List<string> GetCopy(List<string> olddata)
        {
            // The three GetCopy overloads differ only in element type. Each builds a new list and
            // clones every element through DeepCopyClone, so an empty input gives an empty list
            // and the order is kept.
            List<string> newdata = new List<string>();
            foreach (string item in olddata)
            {
                newdata.Add(DeepCopyClone<string>(item));
            }
            return newdata;
        }

        List<PrinterData> GetCopy(List<PrinterData> olddata)
        {
            List<PrinterData> newdata = new List<PrinterData>();
            foreach (PrinterData item in olddata)
            {
                newdata.Add(DeepCopyClone<PrinterData>(item));
            }
            return newdata;
        }

        List<DrawerData> GetCopy(List<DrawerData> olddata)
        {
            List<DrawerData> newdata = new List<DrawerData>();
            foreach (DrawerData item in olddata)
            {
                newdata.Add(DeepCopyClone<DrawerData>(item));
            }
            return newdata;
        }

        /// <summary>
        /// プリンタ削除 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected node is expected two levels below its category node, and the
            // grandparent's text picks the branch. A node whose grandparent is neither category
            // does nothing.
            string objText = tree.SelectedNode.Parent.Parent.Text;
            if (objText == "PosPrinter")            // もしもプリンタなら
            {
                deletePrinter();
            }
            else if (objText == "CashDrawer")       // ドロワーなら
            {
                deleteCashDrawer();
            }
        }

        /// <summary>
        /// すべてのプリンタ削除 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // プリンタとドロワーすべて削除
            PrinterData printer = null;
            // The first device is only a starting point, because deletePrinterData re-reads index
            // 0 after each removal. With an empty list, printer stays null and the confirmation
            // removes nothing.
            if (POSDevice.DeviceList.Count != 0)
                printer = POSDevice.DeviceList[0];
            deletePrinterData(printer, true);
        }

        /// <summary>
        /// Returns true when there are no unsaved changes or the user chose to save them. Choosing
        /// No or Cancel both return false, so the test is skipped either way. Saving goes through
        /// the same handler as the save menu item.
        /// </summary>
        private bool checkSavedBeforeTest(object sender, System.EventArgs e)
        {
            // 保存してない場合
            if (saveToolStripMenuItem.Enabled == true)
            {
                int currentCulture = GetUserDefaultLangID();
                DialogResult dr;
                switch (currentCulture)
                {
                    case (int)0x0411:
                        dr = MessageBox.Show("変更を保存しますか?", "Configuration Utility", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        break;
                    default:
                        dr = MessageBox.Show("Do you want to save your changes?", "Configuration Utility", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        break;
                }
                if (dr == DialogResult.Yes)
                {
                    this.saveToolStripMenuItem_Click(sender, e);
                }
                else
                {
                    return false;
                }
            }
            // Processes pending window messages before the caller starts a test, for example the
            // repaint after the dialog closes.
            Application.DoEvents();
            return true;
        }


        /// <summary>
        /// プリンタのテスト 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void testPrinterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The test runs only when checkSavedBeforeTest returns true, that is after any unsaved
            // edits have been saved.
            if (!checkSavedBeforeTest(sender, e)) return;

            string objText = tree.SelectedNode.Parent.Parent.Text;
            if (objText == "PosPrinter")
            {
                // The node's own text, the logical device name, is the value passed to the test
                // method.
                string printer = tree.SelectedNode.Text;
                // The test method is invoked on MyCheckHealthObj with the node text as its only
                // argument. Nothing happens when no method is set.
                if (MethodPrinterTest != null)
                    MethodPrinterTest.Invoke(MyCheckHealthObj, new Object[] {printer});
            }
        }


        /// <summary>
        /// ドロワのテスト 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void testDrawerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same flow as the printer test, but the category must be the cash drawer one and the
            // drawer test method is invoked.
            if (!checkSavedBeforeTest(sender, e)) return;

            string objText = tree.SelectedNode.Parent.Parent.Text;
            if (objText == "CashDrawer")
            {
                string drawer = tree.SelectedNode.Text;
                // As with the printer test, nothing happens when no drawer test method is set.
                if (MethodDrawerTest != null)
                    MethodDrawerTest.Invoke(MyCheckHealthObj, new Object[] { drawer});
            }
        }



        /// <summary>
        /// 構造体をディープコピーする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="target"></param>
        /// <returns></returns>
        public static T DeepCopyClone<T>(T target)
        {
            // Clones by writing the object with DataContractSerializer into memory and reading it
            // back. T must be serializable by that serializer, and the result shares no references
            // with the input.
            object cloned = null;
            using (MemoryStream mStream = new MemoryStream())
            {
                DataContractSerializer formatter = new DataContractSerializer(typeof(T));
                formatter.WriteObject(mStream, target);
                // The stream must be rewound after writing, or ReadObject would start at the end
                // and find no data.
                mStream.Position = 0;
                cloned = formatter.ReadObject(mStream);
            }
            return (T)cloned;
        }

        /// <summary>
        /// フォームを閉じようとした時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigurationUtility_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 保存してない場合
            if (saveToolStripMenuItem.Enabled == true)
            {
                // Same unsaved-changes test as checkSavedBeforeTest, but here Cancel also stops
                // the form from closing.
                int currentCulture = GetUserDefaultLangID();
                DialogResult dr;
                switch (currentCulture)
                {
                    case (int)0x0411:
                        dr = MessageBox.Show("変更を保存しますか?", "Configuration Utility", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        break;
                    default:
                        dr = MessageBox.Show("Do you want to save your changes?", "Configuration Utility", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        break;
                }
                switch (dr)
                {
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;

                    case DialogResult.Yes:
                        // XmlにServiceObject要素があればXmlファイル書き込む
                        if (DtXml.Tables["ServiceObject"].Rows[0]["Name"].ToString() != "")
                        {
                            Rdxml.DataWriteXml(DtXml);
                        }
                        else // XmlにServiceObject要素がなければPOS.xml,POS.regの両方とも削除する
                        {
                            // The file path to delete is the value read from the registry through
                            // Rdxml.
                            string readregs = Rdxml.ReadRegistryKey();
                            System.IO.File.Delete(readregs);
                        }
                        break;

                    // 保存しない場合は、削除操作は行なわない。
                    case DialogResult.No:
                        break;
                }
            }
        }

        ///  共通 
        /// <summary>
        /// プリンタから削除する
        /// </summary>
        private void deletePrinterData(PrinterData printer, bool allDeleteflg)
        {
            // The count is taken before the dialog and starts the loop. In single-delete mode the
            // loop body runs at most once, because of the break at the end.
            DialogResult dr;
            int numofdevice = POSDevice.DeviceList.Count;
            int currentCulture = GetUserDefaultLangID();
            if (allDeleteflg)
            {
                switch (currentCulture)
                {
                    case (int)0x0411:
                        dr = MessageBox.Show("注意 - すべてのプリンターとドロワーを削除します", "Configuration Utility", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        break;
                    default:
                        dr = MessageBox.Show("Warning - Do you want to delete all printer devices and associated cash drawers", "Configuration Utility", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        break;
                }
            }
            else
            {
                switch (currentCulture)
                {
                    case (int)0x0411:
                        dr = MessageBox.Show("注意 - プリンターと接続されたドロワーを一緒に削除します", "Configuration Utility", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        break;
                    default:
                        dr = MessageBox.Show("Warning - Do you want to delete printer device and associated cash drawers", "Configuration Utility", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        break;
                }
            }


            if (dr == DialogResult.Yes)
            {
                if (printer != null)
                {
                    // 対応するドロワーすべて削除
                    while (numofdevice > 0)
                    {
                        // Ports whose name starts with "NET" are not put back into the list of
                        // available ports. Any other port becomes free again and the port box is
                        // refreshed.
                        if (!printer.Port.StartsWith("NET"))
                        {
                            POSDevice.PortList.Add(printer.Port);
                            RefreshPortBox();
                        }
                        // The associated drawers are removed before the printer itself, using the
                        // printer's key, and both calls update DtXml.
                        POSDevice.RemoveAssociateDrawer(printer.Key, DtXml);
                        bool isRemove = POSDevice.RemovePrinter(printer.Key, DtXml);

                        // A failed removal only shows an error. In delete-all mode the loop still
                        // goes on, re-reading the list.
                        if (isRemove == false)
                        {
                            switch (currentCulture)
                            {
                                case (int)0x0411:
                                    MessageBox.Show("エラー - POSデバイスツリーからプリンターデバイス名を選んでください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                default:
                                    MessageBox.Show("Error - Select printer device from POS device tree", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                            }
                        }

                        // 全てのプリンタ削除
                        if (allDeleteflg)
                        {
                            // In delete-all mode the loop ends only when the device list is empty.
                            // Each pass deletes whatever device is now at index 0. For example,
                            // with 3 devices the counts go 3, 2, 1, 0.
                            numofdevice = POSDevice.DeviceList.Count;
                            if (numofdevice > 0)
                            { 
                                printer = POSDevice.DeviceList[0];      // 必ずZERO
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // 保存メニュー、リセットメニューを有効にする
                    saveToolStripMenuItem.Enabled = true;
                    restoreToolStripMenuItem.Enabled = true;
                    toolStripButtonSave.Enabled = true;

                    // ツリー表示を更新する
                    tree.Nodes.Clear();
                    RefreshTree();
                }
            }
        }

        private void CreateTreeofPrinter(string printer, Dictionary<string, List<List<string>>> deviceDictionary)
        {
            // Builds one device node under the "nodePos" child of the root, and then one child
            // node for each string in each inner list of the dictionary entry. A name that is not
            // in the dictionary adds nothing.
            TreeNode devicenode = null;
            TreeNode logicalnode = null;
            if (deviceDictionary.ContainsKey(printer))
            {
                devicenode = new TreeNode(printer, 1, 1);
                tree.Nodes[0].Nodes["nodePos"].Nodes.Add(devicenode);
                // Name is set so the device node can be found by key on the following lines. The
                // lookup goes through root child index 0, so the "nodePos" node is assumed to be
                // the first child.
                devicenode.Name = printer;
                IEnumerator LogicalDeviceName = deviceDictionary[printer].GetEnumerator();
                while (LogicalDeviceName.MoveNext())
                {
                    var es = LogicalDeviceName.Current as List<string>;
                    IEnumerator item = es.GetEnumerator();
                    while (item.MoveNext())
                    {
                        var readText = item.Current as string;
                        logicalnode = new TreeNode(readText, 1, 1);
                        tree.Nodes[0].Nodes[0].Nodes[printer].Nodes.Add(logicalnode);
                    }
                }

                // The last logical node added becomes the selection. If the inner lists were all
                // empty, the selection becomes null.
                tree.SelectedNode = logicalnode;
            }
        }

        private void CreateTreeofDrawer(string drawer, Dictionary<string, List<List<string>>> drawerDictionary)
        {
            TreeNode drawernode = null;
            // The drawer tree mirrors the printer tree under "nodeCash", reached again by index 1
            // on the following lines. Each logical drawer node also gets a tooltip naming its
            // target printer.
            string sendtoPrinter = null;
            int num = 0;
            // A drawer name that is not in the dictionary adds nothing.
            if (drawerDictionary.ContainsKey(drawer))
            {
                drawernode = new TreeNode(drawer, 2, 2);
                tree.Nodes[0].Nodes["nodeCash"].Nodes.Add(drawernode);
                drawernode.Name = drawer;
                IEnumerator d = drawerDictionary[drawer].GetEnumerator();
                while (d.MoveNext())
                {
                    var es = d.Current as List<string>;
                    IEnumerator item = es.GetEnumerator();
                    while (item.MoveNext())
                    {
                        var readText = item.Current as string;
                        // The drawernode variable is reused here for each logical child, so the
                        // tooltip below is set on the child, not on the device node.
                        drawernode = new TreeNode(readText, 2, 2);
                        tree.Nodes[0].Nodes[1].Nodes[drawer].Nodes.Add(drawernode);

                        //Tool tip Text display name of device name of sendto printer and display name of Logical Printer of sendto printer
                        DrawerData drawerdata = POSDevice.IsLogicalDrawerExist(readText, ref num);
                        // The drawer's PrinterID finds the printer it sends to. When no printer is
                        // found, the node gets no tooltip.
                        PrinterData printer = POSDevice.GetSelectPrinter(drawerdata.PrinterID);
                        if (printer != null)
                        {
                            // The loop keeps only the last logical printer name. sendtoPrinter is
                            // declared outside all loops, so with an empty list it keeps the value
                            // from an earlier drawer.
                            var it = printer.LogicalPrinter.GetEnumerator();
                            while (it.MoveNext())
                            {
                                sendtoPrinter = it.Current as string;
                            }
                            drawernode.ToolTipText = printer.ServiceObjectName + " / " + sendtoPrinter;
                        }
                    }
                }
            }
        }
        /// <summary> 
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on explicit disposal, not from the
            // finalizer path, and then lets the base form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
