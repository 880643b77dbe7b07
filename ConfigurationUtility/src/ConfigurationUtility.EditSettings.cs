/*
 * Handles the configuration form's edit events and applies each change to both the in-memory
 * device objects and the DtXml data set. Each control handler first checks that the selected tree
 * node is a logical name of the selected printer or drawer. It then stores the new value on that
 * object, looks up the object's Device_Id with FindDeviceId, writes the value to that row, and
 * enables the save and restore commands. Printer connection and serial settings are also pushed
 * through SetValueOfAssociateDrawer to every drawer whose PrinterID equals the printer's key,
 * which is the link CopyPrinterDataToDrawer creates. Renames and deletions change the lists and
 * DtXml, then clear the tree and rebuild it with RefreshTree. Save writes DtXml, or deletes the
 * file, then refreshes the "forSave" copies and disables save and restore until the next edit.
 */
namespace ConfigurationUtility
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public partial class ConfigurationUtility : System.Windows.Forms.Form
    {

        /// <summary>
        /// Copy PrinterData to Drawer device
        /// </summary>
        /// <param name="printer">Printer Data</param>
        /// <param name="drawer">Drawer Data</param>
        /// <param name="i">Last character</param>
        public void CopyPrinterDataToDrawer(PrinterData printer, DrawerData drawer, string i)
        {
            // Copies every connection and serial setting from the printer, so the drawer uses the
            // same port, network address and serial parameters as its host printer. Drawer fields
            // not listed here, such as OnTime, CapStatus or Pin3, keep whatever values they
            // already held.
            drawer.BaudRate = printer.BaudRate;
            // The drawer key is the printer key followed by ".CD" and the suffix. For example,
            // printer key "P1" with i "1" gives "P1.CD1", and the same printer and suffix always
            // produce the same key.
            drawer.Key = printer.Key + ".CD" + i;
            drawer.HandShake = printer.HandShake;
            drawer.Parity = printer.Parity;
            drawer.PhysicalDeviceID = printer.PhysicalDeviceID;
            // PrinterID holds the printer's key. SetValueOfAssociateDrawer matches drawers to
            // printers by comparing this field with the printer key, so later printer edits reach
            // this drawer only through this value.
            drawer.PrinterID = printer.Key;
            drawer.Port = printer.Port;
            drawer.WriteTimeout = printer.WriteTimeout;
            drawer.WriteBuffer = printer.WriteBuffer;
            drawer.StatusBackInterval = printer.StatusBackInterval;
            drawer.Service = printer.Service;
            drawer.IP_Addr = printer.IP_Addr;
            drawer.PortNo = printer.PortNo;
            // The models are tested in the order written, and the first one
            // ComparePrinterNameModel accepts decides the name: a fixed prefix ending in ".CD",
            // followed by the suffix i. If no model matches, DrawerName keeps the value it had
            // before the call.
            if (printer.ComparePrinterNameModel("CTS310"))
            {
                drawer.DrawerName = "CTS310.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS310II"))
            {
                drawer.DrawerName = "CTS310II.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS401"))
            {
                drawer.DrawerName = "CTS401.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS801"))
            {
                drawer.DrawerName = "CTS801.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS851"))
            {
                drawer.DrawerName = "CTS851.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS601"))
            {
                drawer.DrawerName = "CTS601.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS651"))
            {
                drawer.DrawerName = "CTS651.CITIZEN.CD";
                drawer.DrawerName += i;
            }
            else if (printer.ComparePrinterNameModel("CTS2000"))
            {
                drawer.DrawerName = "CTS2000.CITIZEN.CD";
                drawer.DrawerName += i;
            }
        }

        /// <summary>
        ///  Button for IP Address & Port No. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
            // The current address and port are saved before the dialog opens. On OK the dialog has
            // already written the new values into SelectedPrinter, so only these saved values can
            // still locate the device's row in DtXml. They are also read by the IP_ADDR case of
            // SetValueOfAssociateDrawer.
            this.OldIP_Addr = this.SelectedPrinter.IP_Addr;
            this.OldPort = this.SelectedPrinter.Port;
            ChangeIPPort ip = new ChangeIPPort();  //display Change IP address & port
            // The dialog is handed SelectedPrinter itself; on OK the fields read back below come
            // from this same object.
            ip.SetData(this.SelectedPrinter);
            ip.SetForm(this);
            DialogResult result = ip.ShowDialog();
            // The result is read before Dispose, so disposing here loses nothing. If the dialog
            // was cancelled, nothing else in this handler runs.
            ip.Dispose();
            if (result == DialogResult.OK)
            {
                this.txtIPAddr.Text = this.SelectedPrinter.IP_Addr;
                this.txtPortNo.Text = this.SelectedPrinter.PortNo;
                int i = 0;
                // FindDeviceId gets the old address and port rather than the new ones, because the
                // row in the data set still carries the values from before the dialog.
                i = this.SelectedPrinter.FindDeviceId(this.DtXml, this.OldIP_Addr, this.OldPort);
                // The new address and the new port number are both written to the row whose id was
                // found above.
                this.SelectedPrinter.UpdateIpAddr(this.DtXml, i);
                this.SelectedPrinter.UpdatePortNo(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;

                // Linked drawers are updated with IP_ADDR first, while OldIP_Addr and OldPort
                // still hold the pre-dialog values, and then with PORTNO.
                this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, IP_ADDR);
                this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, PORTNO);
            }
        }

        /// <summary>
        /// Port No. Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbPort_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Every printer handler in this file uses this guard. A printer must be selected, the
            // selected node's text must be one of its logical names, and that node must be at tree
            // level 3, where level 0 is the "PosDevices" root built by RefreshTree. Otherwise the
            // event is ignored.
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                int i = 0;
                // The row id is looked up while the printer still holds its old port, before Port
                // is overwritten below. UpdatePort later uses this same id.
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                string key = this.SelectedPrinter.Key;
                // Unless the old port starts with "NET", it is appended to the list returned by
                // GetPortList. The newly chosen port is then passed to RemoveUsedPort.
                List<string> uList = POSDevice.GetPortList();
                if (!this.SelectedPrinter.Port.StartsWith("NET"))
                {
                    uList.Add(this.SelectedPrinter.Port);
                }
                this.SelectedPrinter.Port = this.cbPort.SelectedItem.ToString();
                POSDevice.RemoveUsedPort(this.SelectedPrinter.Port);
                // The port's prefix decides which controls are active. "COM" enables the serial
                // combos and reloads their selections from the printer, "USB" and "LPT" disable
                // them, and "NET" disables them and shows the address fields. For example, "COM3"
                // enables baud rate, parity and handshake and hides the address fields.
                if (this.SelectedPrinter.Port.StartsWith("COM"))
                {
                    this.cbBaudRate.Enabled = true;
                    this.cbHandShake.Enabled = true;
                    this.cbParity.Enabled = true;

                    // SetBaudRate runs before the selection is set, so FindStringExact searches
                    // the list as it stands after that call. The stored rate is matched by its
                    // text, so 9600 selects the item "9600", and a rate not in the list gives
                    // index -1. Parity and handshake are stored as indexes and are applied
                    // directly.
                    this.SetBaudRate();
                    this.cbBaudRate.SelectedIndex = this.cbBaudRate.FindStringExact(this.SelectedPrinter.BaudRate.ToString());
                    this.cbParity.SelectedIndex = this.SelectedPrinter.Parity;
                    this.cbHandShake.SelectedIndex = this.SelectedPrinter.HandShake;
                }
                else if (this.SelectedPrinter.Port.StartsWith("USB") || (this.SelectedPrinter.Port.StartsWith("LPT")))
                {
                    this.cbBaudRate.Enabled = false;
                    this.cbHandShake.Enabled = false;
                    this.cbParity.Enabled = false;
                }
                // This test is separate from the chain above. Any port not starting with "NET",
                // including COM, USB and LPT, goes to the else branch, which hides the address
                // fields and disables the update button.
                if (this.SelectedPrinter.Port.StartsWith("NET"))
                {
                    this.cbBaudRate.Enabled = false;
                    this.cbHandShake.Enabled = false;
                    this.cbParity.Enabled = false;
                    this.btnUpdate.Enabled = true;
                    this.txtIPAddr.Visible = true;
                    // The address shown passes through CheckIP_Addr rather than being read
                    // directly from the printer field.
                    this.txtIPAddr.Text = CheckIP_Addr(this.SelectedPrinter);
                    this.txtPortNo.Visible = true;
                    this.txtPortNo.Text = this.SelectedPrinter.PortNo;
                }
                else
                {
                    this.btnUpdate.Enabled = false;
                    this.txtIPAddr.Visible = false;
                    this.txtPortNo.Visible = false;
                }
                this.SelectedPrinter.UpdatePort(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;

                // Linked drawers get their port from cbPort's selected item, not from the printer
                // object.
                this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, PORT);
            }
        }

        /// <summary>
        /// Baud Rate Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBaudRate_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // Nothing changes when no item is selected. The item text is parsed as a whole
                // number, so "19200" becomes 19200, and a non-numeric item makes int.Parse throw.
                if (this.cbBaudRate.SelectedItem != null)
                {
                    this.SelectedPrinter.BaudRate = int.Parse(this.cbBaudRate.SelectedItem.ToString());
                    int i = 0;
                    i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                    this.SelectedPrinter.UpdateBaudRate(this.DtXml, i);
                    this.saveToolStripMenuItem.Enabled = true;
                    this.restoreToolStripMenuItem.Enabled = true;
                    this.toolStripButtonSave.Enabled = true;

                    this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, BAUDRATE);
                }
            }
        }

        /// <summary>
        /// Parity Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbParity_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                if (this.cbParity.SelectedItem != null)
                {
                    // Parity is stored as the combo's selected index, not its text. The same
                    // number is put back into cbParity.SelectedIndex when a COM port is chosen, so
                    // storage and display use the same item order.
                    this.SelectedPrinter.Parity = cbParity.SelectedIndex;
                    int i = 0;
                    i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                    this.SelectedPrinter.UpdateParity(this.DtXml, i);
                    this.saveToolStripMenuItem.Enabled = true;
                    this.restoreToolStripMenuItem.Enabled = true;
                    this.toolStripButtonSave.Enabled = true;

                    this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, PARITY);
                }
            }
        }

        /// <summary>
        /// HandShake Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbHandShake_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                if (this.cbHandShake.SelectedItem != null)
                {
                    // Handshake follows the same index rule as parity. The number stored here is
                    // reapplied to cbHandShake.SelectedIndex when a COM port is chosen.
                    this.SelectedPrinter.HandShake = cbHandShake.SelectedIndex;
                    int i = 0;
                    i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                    this.SelectedPrinter.UpdateHandShake(this.DtXml, i);
                    this.saveToolStripMenuItem.Enabled = true;
                    this.restoreToolStripMenuItem.Enabled = true;
                    this.toolStripButtonSave.Enabled = true;

                    this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, HANDSHAKE);
                }
            }
        }

        /// <summary>
        /// Status Back Interval Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbStatusBackInterval_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                int i = 0;
                // The selected item's text is parsed with int.Parse, so an item that is not a
                // whole number makes this throw before anything is written.
                this.SelectedPrinter.StatusBackInterval = int.Parse(this.cbStatusBackInterval.SelectedItem.ToString());
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateStatusBackInterval(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;

                this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, STATUSBACKINTERVAL);
            }
        }

        /// <summary>
        /// Write Timeout Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbWriteTimeout_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                int i = 0;
                // The write timeout is parsed from the item text with int.Parse and stored on the
                // printer before its row is located and updated.
                this.SelectedPrinter.WriteTimeout = int.Parse(this.cbWriteTimeout.SelectedItem.ToString());
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateWriteTimeout(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;

                this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, WRITETIMEOUT);
            }
        }

        /// <summary>
        /// Write Buffer Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbWriteBuffer_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                int i = 0;
                // The write buffer is parsed with int.Parse in the same way as the timeout above,
                // and then copied to linked drawers.
                this.SelectedPrinter.WriteBuffer = int.Parse(this.cbWriteBuffer.SelectedItem.ToString());
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateWriteBuffer(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;

                this.SetValueOfAssociateDrawer(this.SelectedPrinter.Key, WRITEBUFFER);
            }
        }

        /// <summary>
        /// Set Value of Associate Drawer
        /// </summary>
        /// <param name="printerID"></param>
        /// <param name="type"></param>
        private void SetValueOfAssociateDrawer(string printerID, int type)
        {
            // Walks every drawer in POSDevice.DrawerList and changes only those whose PrinterID
            // equals printerID, so zero, one or several drawers may be updated. A type value not
            // listed in the switch changes nothing.
            DrawerData drawer = null;
            IEnumerator i = (IEnumerator)POSDevice.DrawerList.GetEnumerator();
            while (i.MoveNext())
            {
                drawer = i.Current as DrawerData;
                if (drawer.PrinterID == printerID)
                {
                    // Each case takes its value from the printer's combo or from SelectedPrinter,
                    // copies it into the drawer, and writes it to the drawer's own row in DtXml.
                    // That row's id is looked up before the drawer field is changed.
                    switch (type)
                    {
                        case PORT:
                            int port = drawer.FindDeviceId(this.DtXml);
                            drawer.Port = cbPort.SelectedItem.ToString();
                            drawer.UpdatePort(this.DtXml, port);

                            // Besides the port field, the drawer's row in the "Device" table gets
                            // a new HardwarePath. It is the port name itself, or, when the port is
                            // exactly "NET:", the drawer's address joined to its PrinterID with an
                            // underscore; address A with printer key P1 gives "A_P1". Only the
                            // first row with that Device_Id is changed.
                            DataTable dt = DtXml.Tables["Device"];
                            DataRow[] dr = dt.Select("Device_Id = " + port.ToString());

                            if (drawer.Port != "NET:")
                            {
                                dr[0]["HardwarePath"] = drawer.Port;
                            }
                            else
                            {
                                dr[0]["HardwarePath"] = drawer.IP_Addr + "_" + drawer.PrinterID;
                            }
                            break;
                        case BAUDRATE:
                            int baudrate = drawer.FindDeviceId(this.DtXml);
                            // int.TryParse sets the drawer field to 0 when the text does not
                            // parse, and that 0 is still written to the data set.
                            int.TryParse(cbBaudRate.SelectedItem.ToString(), out drawer.BaudRate);
                            drawer.UpdateBaudRate(this.DtXml, baudrate);
                            break;
                        case PARITY:
                            int parity = drawer.FindDeviceId(this.DtXml);
                            // Parity and handshake copy the combo index, which is the same number
                            // the printer handlers store for the printer.
                            drawer.Parity = cbParity.SelectedIndex;
                            drawer.UpdateParity(this.DtXml, parity);
                            break;
                        case HANDSHAKE:
                            int handshake = drawer.FindDeviceId(this.DtXml);
                            drawer.HandShake = cbHandShake.SelectedIndex;
                            drawer.UpdateHandShake(this.DtXml, handshake);
                            break;
                        case WRITETIMEOUT:
                            int writeTimeOut = drawer.FindDeviceId(this.DtXml);
                            // The timeout text is parsed with TryParse, so text that does not
                            // parse stores 0 on the drawer.
                            int.TryParse(cbWriteTimeout.SelectedItem.ToString(), out drawer.WriteTimeout);
                            drawer.UpdateWriteTimeout(this.DtXml, writeTimeOut);
                            break;
                        case WRITEBUFFER:
                            int writeBuffer = drawer.FindDeviceId(this.DtXml);
                            int.TryParse(cbWriteBuffer.SelectedItem.ToString(), out drawer.WriteBuffer);
                            drawer.UpdateWriteBuffer(this.DtXml, writeBuffer);
                            break;
                        case STATUSBACKINTERVAL:
                            int statusInterval = drawer.FindDeviceId(this.DtXml);
                            // Like the other numeric cases, a failed parse leaves 0 in the
                            // drawer's field before the row is written.
                            int.TryParse(cbStatusBackInterval.SelectedItem.ToString(), out drawer.StatusBackInterval);
                            drawer.UpdateStatusBackInterval(this.DtXml, statusInterval);
                            break;
                        case IP_ADDR:
                            // The drawer row is located with the address and port saved before the
                            // change dialog, the same way btnUpdate_Click located the printer row.
                            // The new address is then copied from SelectedPrinter.
                            int ip = drawer.FindDeviceId(this.DtXml, this.OldIP_Addr, this.OldPort);
                            drawer.IP_Addr = this.SelectedPrinter.IP_Addr;
                            drawer.UpdateIpAddr(this.DtXml, ip);

                            // The HardwarePath rule from the PORT case applies again, so a drawer
                            // on "NET:" gets its path rebuilt from the new address.
                            DataTable dtIP = DtXml.Tables["Device"];
                            DataRow[] drIP = dtIP.Select("Device_Id = " + ip.ToString());
                            if (drawer.Port != "NET:")
                            {
                                drIP[0]["HardwarePath"] = drawer.Port;
                            }
                            else
                            {
                                drIP[0]["HardwarePath"] = drawer.IP_Addr + "_" + drawer.PrinterID;
                            }
                            break;
                        case PORTNO:
                            // PORTNO uses the plain lookup with no saved old values, because it
                            // runs after the IP_ADDR case has already updated the drawer.
                            int port_no = drawer.FindDeviceId(this.DtXml);
                            drawer.PortNo = this.SelectedPrinter.PortNo;
                            drawer.UpdatePortNo(this.DtXml, port_no);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Select Paper Size Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbModel_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                try
                {
                    // -1 means no model is selected; in that case nothing is changed.
                    if (cbModel.SelectedIndex != -1)
                    {
                        // The paper model is stored as the combo index.
                        this.SelectedPrinter.PaperModel = cbModel.SelectedIndex;
                        int i = 0;
                        i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                        this.SelectedPrinter.UpdatePaperModel(this.DtXml, i);
                        this.saveToolStripMenuItem.Enabled = true;
                        this.restoreToolStripMenuItem.Enabled = true;
                        this.toolStripButtonSave.Enabled = true;

                        // AddCols is called after the new paper model is set, and then the
                        // printer's saved column index is reselected. If setting SelectedIndex
                        // throws, for example because the saved index 3 is past the end of the
                        // list, column 0 is chosen and written back so the data set matches what
                        // is shown.
                        AddCols(this.SelectedPrinter);
                        try
                        {
                            cbColumns.SelectedIndex = this.SelectedPrinter.Column;
                        }
                        catch
                        {
                            cbColumns.SelectedIndex = 0;
                            this.SelectedPrinter.Column = 0;
                            this.SelectedPrinter.UpdateColumn(this.DtXml, i);
                        }

                    }
                }
                catch
                {
                    // Any other exception in this handler clears the model selection instead of
                    // propagating. Printer fields changed before the exception keep their new
                    // values.
                    cbModel.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Select Columns Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbColumns_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // Column is stored as an index into cbColumns' current list, not as the item's
                // text.
                this.SelectedPrinter.Column = cbColumns.SelectedIndex;
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateColumn(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Signal Time Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbSignalTime_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // The drawer handlers use the same guard shape as the printer ones, but test
            // SelectedDrawer and its logical names.
            if ((this.SelectedDrawer != null) && (this.SelectedDrawer.LogicalDrawer.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // TryParse stores 0 in OnTime when the text does not parse, and that value is
                // written to the drawer row.
                int.TryParse(cbSignalTime.SelectedItem.ToString(), out this.SelectedDrawer.OnTime);
                int i = 0;
                i = this.SelectedDrawer.FindDeviceId(this.DtXml);
                this.SelectedDrawer.UpdateOnTime(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Language Model Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbLanguageModel_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // The language model is stored as the combo's selected index.
                this.SelectedPrinter.PrinterLangModel = cbLanguageModel.SelectedIndex;
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdatePrinterLangModel(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Code Set Combo Change Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCodeSet_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // The item "User Defined" is stored as 255; every other item is parsed from its
                // text as a number.
                if (cbCodeSet.SelectedItem.ToString() == "User Defined")
                {
                    this.SelectedPrinter.CharacterSet = 255;
                }
                else
                {
                    this.SelectedPrinter.CharacterSet = int.Parse(cbCodeSet.SelectedItem.ToString());
                }
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateCharacterSet(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// "Use Map Mode" CheckBox Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMapResolution_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // The check box becomes 1 (checked) or 0 (unchecked) in MapResolution before the
                // row is updated.
                if (chkMapResolution.Checked)
                {
                    this.SelectedPrinter.MapResolution = 1;
                }
                else
                {
                    this.SelectedPrinter.MapResolution = 0;
                }
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateMapResolution(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// "Check Printer Response Before Print" CheckBox Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkCheckResponse_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // CheckResponse follows the check box in the same way: 1 when checked and 0 when
                // not.
                if (chkCheckResponse.Checked)
                {
                    this.SelectedPrinter.CheckResponse = 1;
                }
                else
                {
                    this.SelectedPrinter.CheckResponse = 0;
                }
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateCheckResponse(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Use NV Memory Radio Button Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdNVram_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // rdNVram and rdRasterImage share the UseNVram field: this button sets it to 1 and
                // the other sets it to 0. Each handler changes the field only when its own button
                // is checked, but the row is written either way.
                if (rdNVram.Checked)
                {
                    this.SelectedPrinter.UseNVram = 1;
                }
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateUseNVRAM(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Drafting Raster Images Radio Button Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdRasterImage_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedPrinter != null) && (this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // Checking this button sets UseNVram to 0; if it is not checked, the current value
                // is written back unchanged.
                if (rdRasterImage.Checked)
                {
                    this.SelectedPrinter.UseNVram = 0;
                }
                int i = 0;
                i = this.SelectedPrinter.FindDeviceId(this.DtXml);
                this.SelectedPrinter.UpdateUseNVRAM(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Draw with PIN 3 CheckBox Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPin3_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedDrawer != null) && (this.SelectedDrawer.LogicalDrawer.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // CapStatus follows the check box as 1 or 0, and the H and L radio buttons are
                // enabled only while the box is checked.
                if (!chkPin3.Checked)
                {
                    this.SelectedDrawer.CapStatus = 0;
                    rdHighPin.Enabled = false;
                    rdLowPin.Enabled = false;
                }
                else
                {
                    this.SelectedDrawer.CapStatus = 1;
                    rdHighPin.Enabled = true;
                    rdLowPin.Enabled = true;
                    // When the radio buttons are re-enabled they show the stored Pin3: 0 checks
                    // the low button, and any other value checks the high button.
                    if (this.SelectedDrawer.Pin3 == 0)
                    {
                        rdLowPin.Checked = true;
                    }
                    else
                    {
                        rdHighPin.Checked = true;
                    }
                }
                int i = 0;
                i = this.SelectedDrawer.FindDeviceId(this.DtXml);
                this.SelectedDrawer.UpdateCapStatus(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// H - Active Radio Button Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdHighPin_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedDrawer != null) && (this.SelectedDrawer.LogicalDrawer.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // Pin3 becomes 1 only when both the pin 3 box and this button are checked.
                // Otherwise the current Pin3 is written to the row unchanged.
                if (chkPin3.Checked)
                {
                    if (rdHighPin.Checked)
                    {
                        this.SelectedDrawer.Pin3 = 1;
                    }
                }
                int i = 0;
                i = this.SelectedDrawer.FindDeviceId(this.DtXml);
                this.SelectedDrawer.UpdatePin3(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// L - Active Radio Button Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdLowPin_Click(object sender, System.EventArgs e)
        {
            if ((this.SelectedDrawer != null) && (this.SelectedDrawer.LogicalDrawer.Contains(this.tree.SelectedNode.Text) && (this.tree.SelectedNode.Level == 3)))
            {
                // Pin3 becomes 0 only under the same two conditions. In every other case the
                // existing value is written back.
                if (chkPin3.Checked)
                {
                    if (rdLowPin.Checked)
                    {
                        this.SelectedDrawer.Pin3 = 0;
                    }
                }
                int i = 0;
                i = this.SelectedDrawer.FindDeviceId(this.DtXml);
                this.SelectedDrawer.UpdatePin3(this.DtXml, i);
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Delete POS Printer
        /// </summary>
        private void deletePrinter()
        {
            // The printer is found by the selected node's text; count is passed by reference but
            // not read afterwards. The result goes to deletePrinterData with false.
            string strNodeText = this.tree.SelectedNode.Text;
            int count = 0;
            PrinterData posPrinter = POSDevice.IsLogicalPrinterExist(strNodeText, ref count);

            this.deletePrinterData(posPrinter, false);
        }

        /// <summary>
        /// Refresh Tree
        /// </summary>
        private void RefreshTree()
        {
            // BeginUpdate and EndUpdate suppress redrawing while nodes are added. This method only
            // adds nodes, so callers clear tree.Nodes first, as deleteCashDrawer and
            // modifyDeviceToolStripMenuItem_Click do.
            this.tree.BeginUpdate();
            TreeNode tnDevices = new TreeNode("PosDevices", 0, 0);
            TreeNode tnPosNode = new TreeNode("PosPrinter", 1, 1);
            tnPosNode.Name = "nodePos";
            TreeNode tnCashDrOne = new TreeNode("CashDrawer", 2, 2);
            tnCashDrOne.Name = "nodeCash";

            this.tree.Nodes.Add(tnDevices);
            tnDevices.Nodes.Add(tnPosNode);
            tnDevices.Nodes.Add(tnCashDrOne);
            // The root is selected here so that the EnsureVisible call at the end always has a
            // node to work on.
            this.tree.SelectedNode = tnDevices;

            //Printer Data
            IEnumerator ienumPrinter;
            PrinterData printer = null;
            List<List<string>> lstPrinterList = new List<List<string>>();
            Dictionary<string, List<List<string>>> dictPrinter = new Dictionary<string, List<List<string>>>();

            // Printers are grouped by ServiceObjectName. Each key maps to a list holding every
            // printer's whole LogicalPrinter list, so two printers sharing a service object name
            // give one key with two inner lists.
            ienumPrinter = (IEnumerator)POSDevice.DeviceList.GetEnumerator();
            while (ienumPrinter.MoveNext())
            {
                printer = ienumPrinter.Current as PrinterData;

                if (!(dictPrinter.ContainsKey(printer.ServiceObjectName)))  //servicename
                {
                    lstPrinterList = new List<List<string>>();
                    lstPrinterList.Add(printer.LogicalPrinter);
                    dictPrinter.Add(printer.ServiceObjectName, lstPrinterList);
                }
                else  //servicename
                {
                    lstPrinterList = dictPrinter[printer.ServiceObjectName];
                    lstPrinterList.Add(printer.LogicalPrinter);
                    dictPrinter[printer.ServiceObjectName] = lstPrinterList;
                }
            }
            // CreateTreeofPrinter is called once for each of these fixed service object names, in
            // this order. A name present in the dictionary but not in these calls is never passed
            // on.
            this.CreateTreeofPrinter("CTS310POSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS310IIPOSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS401POSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS601POSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS651POSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS801POSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS851POSPrinter", dictPrinter);
            this.CreateTreeofPrinter("CTS2000POSPrinter", dictPrinter);

            //Drawer Data
            IEnumerator ienumDrawer = null;
            DrawerData drawer = null;
            List<List<string>> lstDrawerList = new List<List<string>>();
            Dictionary<string, List<List<string>>> dictDrawer = new Dictionary<string, List<List<string>>>();

            // Drawers are grouped by their service object name in the same way as the printers
            // above.
            ienumDrawer = (IEnumerator)POSDevice.DrawerList.GetEnumerator();
            while (ienumDrawer.MoveNext())
            {
                drawer = ienumDrawer.Current as DrawerData;

                if (!(dictDrawer.ContainsKey(drawer.ServiceObjectName)))  //servicename
                {
                    lstDrawerList = new List<List<string>>();
                    lstDrawerList.Add(drawer.LogicalDrawer);

                    dictDrawer.Add(drawer.ServiceObjectName, lstDrawerList);
                }
                else    //servicename
                {
                    lstDrawerList = dictDrawer[drawer.ServiceObjectName];
                    lstDrawerList.Add(drawer.LogicalDrawer);
                    dictDrawer[drawer.ServiceObjectName] = lstDrawerList;
                }
            }
            // Only these two drawer service object names are passed to CreateTreeofDrawer.
            this.CreateTreeofDrawer("CTCashDrawer1", dictDrawer);
            this.CreateTreeofDrawer("CTCashDrawer2", dictDrawer);

            this.tree.ExpandAll();
            this.tree.EndUpdate();
            this.tree.SelectedNode.EnsureVisible();
        }

        /// <summary>
        /// Delete Cash Drawer
        /// </summary>
        private void deleteCashDrawer()
        {
            string strNodeText = this.tree.SelectedNode.Text;
            int count = 0;
            // The drawer is found by the node text, and RemoveDrawer is given its key together
            // with DtXml.
            DrawerData cashDrawer = POSDevice.IsLogicalDrawerExist(strNodeText, ref count);
            bool res = POSDevice.RemoveDrawer(cashDrawer.Key, DtXml);

            // When RemoveDrawer returns false, an error asks the user to pick a drawer node.
            // Language ID 1041 gets the Japanese text; every other ID gets the English text.
            if (!res)
            {
                int nLang = GetUserDefaultLangID();
                switch (nLang)
                {
                    case 1041:
                        MessageBox.Show("エラー - POSデバイスツリーからドロワーデバイス名を選んでください", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    default:
                        MessageBox.Show("Error - Select drawer device from POS device tree", "Configuration Utility", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
            }
            else
            {
                // On success the tree is cleared and rebuilt, and the save and restore commands
                // are enabled.
                this.tree.Nodes.Clear();
                this.RefreshTree();
                this.saveToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Cancel Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Changing Logical name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modifyDeviceToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The old name is read before the dialog opens, because it is needed afterwards to
            // find the device and the position of the name.
            string strSelDeviceName = this.tree.SelectedNode.Text;

            int index = 0;
            AddDeviceName modifyDevice = new AddDeviceName();
            modifyDevice.SetDeviceObj(this.POSDevice);
            modifyDevice.SetSelectDevice(strSelDeviceName);
            modifyDevice.SetForm(this);
            DialogResult result = modifyDevice.ShowDialog();
            // On OK, the old name is looked up among printers first and then among drawers, and a
            // printer match takes precedence. count receives output from both lookups and is not
            // read; the name's position comes from a separate call into index.
            if (result == DialogResult.OK)
            {
                int count = 0;
                PrinterData posPrinter = POSDevice.IsLogicalPrinterExist(strSelDeviceName, ref count);
                DrawerData cashDrawer = POSDevice.IsLogicalDrawerExist(strSelDeviceName, ref count);
                if (posPrinter != null)
                {
                    // The new name replaces the old one at the same position, so the order of the
                    // logical names is kept.
                    POSDevice.IsLogicalPrinterExist(strSelDeviceName, ref index);
                    posPrinter.LogicalPrinter.RemoveAt(index);
                    posPrinter.LogicalPrinter.Insert(index, modifyDevice.LogicalName);

                    int device_id = posPrinter.FindDeviceId(this.DtXml);
                    DataTable dt = DtXml.Tables["LogicalName"];
                    // The data row is chosen by that same position among the LogicalName rows with
                    // this device's Device_Id, so it relies on those rows being in the same order
                    // as LogicalPrinter. For example, the second name in the list edits dr[1].
                    DataRow[] dr = dt.Select("Device_Id = " + device_id.ToString());
                    DataRow drPosPrinter = dr[index];
                    drPosPrinter["Name"] = modifyDevice.LogicalName;
                }
                else if (cashDrawer != null)
                {
                    // Drawers follow the same position rule, using LogicalDrawer and the drawer's
                    // LogicalName rows.
                    POSDevice.IsLogicalDrawerExist(strSelDeviceName, ref index);
                    cashDrawer.LogicalDrawer.RemoveAt(index);
                    cashDrawer.LogicalDrawer.Insert(index, modifyDevice.LogicalName);

                    int device_id = cashDrawer.FindDeviceId(this.DtXml);
                    DataTable dt = DtXml.Tables["LogicalName"];
                    DataRow[] dr = dt.Select("Device_Id = " + device_id.ToString());
                    DataRow dr2 = dr[index];
                    dr2["Name"] = modifyDevice.LogicalName;
                }
                // After the edit the tree is rebuilt, and the renamed node is reselected by its
                // new name because the rebuilt nodes replace the old ones.
                this.saveToolStripMenuItem.Enabled = true;
                this.restoreToolStripMenuItem.Enabled = true;
                this.toolStripButtonSave.Enabled = true;
                this.tree.Nodes.Clear();
                this.RefreshTree();
                if (posPrinter != null)
                {
                    this.selectTreeNodePrinter(modifyDevice.LogicalName);
                }
                else if (cashDrawer != null)
                {
                    this.selectTreeNodeDrawer(modifyDevice.LogicalName);
                }
            }
            // The dialog is disposed on both the OK and the cancel paths.
            modifyDevice.Dispose();
        }

        /// <summary>
        /// tree Mouse Down method
        /// path : Configuration Utility-tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The node under the pointer becomes the selection for any button. Over empty space
            // GetNodeAt returns null, which clears the selection.
            this.tree.SelectedNode = this.tree.GetNodeAt(e.X, e.Y);

            // The flag records a right-button press, so that MouseUp shows the context menu only
            // for right clicks.
            if (e.Button == MouseButtons.Right)
            {
                this.IsMouseDown = true;
            }
            else
            {
                this.IsMouseDown = false;
            }
        }

        /// <summary>
        ///  tree Mouse Up method
        /// path : Configuration Utility-tree
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.IsMouseDown)
            {
                if (this.tree.SelectedNode != null)
                {
                    // The menu opens at the cursor's screen position at release, and only if a
                    // node is selected. The flag is reset whether or not the menu appears.
                    this.treeContextMenu.Show(Control.MousePosition.X, Control.MousePosition.Y);
                }
                this.IsMouseDown = false;
            }
        }

        /// <summary>
        /// Save to file Menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {

            // A non-empty Name in the first ServiceObject row means there is a configuration to
            // write. Otherwise the file at the path read from the registry is deleted. This
            // requires the ServiceObject table to hold at least one row.
            if (DtXml.Tables["ServiceObject"].Rows[0]["Name"].ToString() != "")
            {
                Rdxml.DataWriteXml(DtXml);
            }
            else
            {
                string path = Rdxml.ReadRegistryKey();
                System.IO.File.Delete(path);
            }

            // The saved-state copies are then refreshed: each list is cleared and replaced by
            // GetCopy of the matching live list.
            this.POSDeviceforSave.PortList.Clear();
            this.POSDeviceforSave.PortList = GetCopy(POSDevice.PortList);
            this.POSDeviceforSave.DeviceList.Clear();
            this.POSDeviceforSave.DeviceList = GetCopy(POSDevice.DeviceList);
            this.POSDeviceforSave.DrawerList.Clear();
            this.POSDeviceforSave.DrawerList = GetCopy(POSDevice.DrawerList);

            // The printer count for each of the eight model strings is copied into the saved copy.
            POSDeviceforSave.SetPrinterNum("CT-S310", POSDevice.GetPrinterNum("CT-S310"));
            POSDeviceforSave.SetPrinterNum("CT-S310II", POSDevice.GetPrinterNum("CT-S310II"));
            POSDeviceforSave.SetPrinterNum("CT-S401", POSDevice.GetPrinterNum("CT-S401"));
            POSDeviceforSave.SetPrinterNum("CT-S601", POSDevice.GetPrinterNum("CT-S601"));
            POSDeviceforSave.SetPrinterNum("CT-S651", POSDevice.GetPrinterNum("CT-S651"));
            POSDeviceforSave.SetPrinterNum("CT-S801", POSDevice.GetPrinterNum("CT-S801"));
            POSDeviceforSave.SetPrinterNum("CT-S851", POSDevice.GetPrinterNum("CT-S851"));
            POSDeviceforSave.SetPrinterNum("CT-S2000", POSDevice.GetPrinterNum("CT-S2000"));

            // DtXmlforSave is emptied and refilled from DtXml with Merge, so it mirrors the data
            // set as it was just saved.
            if (DtXmlforSave != null)
            {
                DtXmlforSave.Clear();
            }
            DtXmlforSave.Merge(DtXml);

            // Save and restore stay disabled until one of the edit handlers above enables them
            // again.
            this.saveToolStripMenuItem.Enabled = false;
            this.restoreToolStripMenuItem.Enabled = false;
            this.toolStripButtonSave.Enabled = false;
        }
    }
}
