/*
 * Copies one printer's or cash drawer's stored settings into the shared combo boxes, check boxes
 * and radio buttons of the configuration form, and handles the menu command that adds cash drawers
 * to the device configuration. SetPrinterProperties rebuilds the printer-dependent lists through
 * SetBaudRate, SetPaperModel, AddCols and SetCharacterSet before selecting stored values, because
 * a selection can only point at an item already in the list. SetDrawerProperties reuses the same
 * controls and blanks the printer-only ones. The add-drawer handler runs a dialog, then writes the
 * chosen drawers into the ServiceObject, Device and LogicalName tables of DtXml and into
 * POSDevice.DrawerList, and refreshes the tree.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Data;


namespace ConfigurationUtility {
	public partial class ConfigurationUtility : Form {

		private string CheckIP_Addr(PrinterData printer) {
			string[] str = { "." };
			string[] num = { "0", "0", "0", "0" };
			num = printer.IP_Addr.Split(str, StringSplitOptions.None);
			if (num.Length != 4) {
				num = new string[4];
			}
			bool chkNumber = false;
			int convertNum = 0;
			for (int i = 0; i < 4; i++) {
				chkNumber = int.TryParse(num[i], out convertNum);
				if (!chkNumber) {
					num[0] = "0";
					num[1] = "0";
					num[2] = "0";
					num[3] = "0";
					break;
				}
				if (convertNum > 255) {
					num[0] = "0";
					num[1] = "0";
					num[2] = "0";
					num[3] = "0";
					break;
				}
			}

			// When every part passes, the original text of each part is returned, rejoined with
			// dots.
			return  (num[0] + "." + num[1] + "." + num[2] + "." + num[3]);
		}

		/// <summary>
		/// Loads a printer's stored values into the form. Most lists are filled first, by
		/// RefreshPortBox, SetBaudRate, SetPaperModel or the language loop, and then searched for
		/// the stored value. Some settings are stored as list positions and assigned straight to
		/// SelectedIndex; an out-of-range position throws ArgumentOutOfRangeException, and the
		/// catch blocks turn that into an empty selection of -1.
		/// </summary>
		public void SetPrinterProperties(PrinterData printer) {
			/* Port */
			System.Collections.IEnumerator myEnumerator = null;
			int index = -1;
			int num = 0;
			string str = null;
			// The port list is rebuilt before searching it. A printer whose port does not begin
			// with "NET" has its own port appended, so that port can always be found and selected.
			RefreshPortBox();
			if (!printer.Port.StartsWith("NET")) {
				this.cbPort.Items.Add(printer.Port);
			}
			str = printer.Port;
			// Linear scan for the first item whose text equals the stored port; index counts items
			// so that SelectedIndex can be set on a match.
			myEnumerator = this.cbPort.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				index++;
				str = myEnumerator.Current as string;
				if (str == printer.Port) {
					this.cbPort.SelectedIndex = index;
					break;
				}
			}
			// With no match the first item is chosen. If the list is empty, setting index 0
			// throws, and the catch leaves nothing selected.
			try {
				if (cbPort.SelectedIndex == -1) {
					this.cbPort.SelectedIndex = 0;
				}
			}
			catch {
				this.cbPort.SelectedIndex = -1;
			} 
			
			/* baudRate */
			index = -1;
			// Serial settings are only shown for ports beginning with "COM". SetBaudRate must run
			// first, because the stored rate is matched against the rebuilt list; for example,
			// 9600 becomes the text "9600" and selects that item.
			if (printer.Port.StartsWith("COM")) {
				SetBaudRate();
				num = printer.BaudRate;
				myEnumerator = this.cbBaudRate.Items.GetEnumerator();
				while (myEnumerator.MoveNext()) {
					index++;
					str = myEnumerator.Current as string;
					if (str == num.ToString()) {
						this.cbBaudRate.SelectedIndex = index;
						break;
					}
				}
				try {
					if (cbBaudRate.SelectedIndex == -1) {
						this.cbBaudRate.SelectedIndex = 0;
					}
				}
				catch {
					this.cbBaudRate.SelectedIndex = -1;
				} 
				index = -1;
				/* handshake */
				try {
					// HandShake and Parity are stored as positions in their lists. A value outside
					// the list's range falls back to no selection.
					this.cbHandShake.SelectedIndex = printer.HandShake;
				}
				catch {
					this.cbHandShake.SelectedIndex = -1;
				}
				/* parity */
				try {
					this.cbParity.SelectedIndex = printer.Parity;
				}
				catch {
					this.cbParity.SelectedIndex = -1;
				}
			}
			else {
				// Non-serial ports leave all three serial boxes blank.
				this.cbBaudRate.SelectedIndex = -1;
				this.cbHandShake.SelectedIndex = -1;
				this.cbParity.SelectedIndex = -1;
			}

			/* paper model */
			SetPaperModel(printer);
			/* statusBackInterval */
			this.cbStatusBackInterval.SelectedIndex = -1;
			// Unlike the port and baud-rate boxes, these three boxes are cleared first and have no
			// fallback to item 0, so a stored value missing from the list leaves the box blank.
			// index is -1 here on both the serial and non-serial paths.
			num = printer.StatusBackInterval;
			myEnumerator = this.cbStatusBackInterval.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				str = myEnumerator.Current as string;
				index++;
				if (str == num.ToString()) {
					this.cbStatusBackInterval.SelectedIndex = index;
					break;
				}
			}
			index = -1;
			/* writeTimeout */
			this.cbWriteTimeout.SelectedIndex = -1;
			num = printer.WriteTimeout;
			myEnumerator = this.cbWriteTimeout.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				index++;
				str = myEnumerator.Current as string;
				if (str == num.ToString()) {
					this.cbWriteTimeout.SelectedIndex = index;
					break;
				}
			}
			index = -1;
			/* writeBuffer */
			this.cbWriteBuffer.SelectedIndex = -1;
			num = printer.WriteBuffer;
			myEnumerator = this.cbWriteBuffer.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				index++;
				str = myEnumerator.Current as string;
				if (str == num.ToString()) {
					this.cbWriteBuffer.SelectedIndex = index;
					break;
				}
			}
			index = -1;
			/* CheckOut */
			if(printer.CheckResponse == 0) {
				this.chkCheckResponse.Checked = false;
			}
			else {
				this.chkCheckResponse.Checked = true;
			}
			/* MapResolution */
			if (printer.MapResolution == 0) {
				this.chkMapResolution.Checked = false;
			}
			else {
				this.chkMapResolution.Checked = true;
			}
			/* UseNVram */
			if (printer.UseNVram == 0) {
				// A zero UseNVram selects the raster-image option, and any other value selects the
				// NVRAM option.
				this.rdRasterImage.Checked = true;
			}
			else {
				this.rdNVram.Checked = true;
			}
			/* printerLangModel */
			cbLanguageModel.Items.Clear();

			// The language list has 14 entries by default and 16 for the model keys listed below.
			// The check reads SelectedPrinter rather than the printer argument, so that field
			// decides how many entries appear.
			uint LangModelMax = 14u;
			string langModelName = "";
			if(SelectedPrinter.CompareKeyModel("CT-S310") || 
				SelectedPrinter.CompareKeyModel("CT-S310II") || 
				SelectedPrinter.CompareKeyModel("CT-S401") || 
				SelectedPrinter.CompareKeyModel("CT-S801") || 
				SelectedPrinter.CompareKeyModel("CT-S851") || 
				SelectedPrinter.CompareKeyModel("CT-S601") || 
				SelectedPrinter.CompareKeyModel("CT-S651") || 
				SelectedPrinter.CompareKeyModel("CT-S2000")) {
				LangModelMax = 16u;
			}

			// GetPrinterModelName returns 0 for every index, so every position from 0 to
			// LangModelMax - 1 is added in order. The list position therefore equals the language
			// number stored in PrinterLangModel.
			for (uint j = 0; j < LangModelMax; j++) {
				uint retCode = GetPrinterModelName(j, ref langModelName);
				if (retCode == 0u) {

					cbLanguageModel.Items.Add(langModelName);
				}
			}
			try {
				this.cbLanguageModel.SelectedIndex = printer.PrinterLangModel;
			}
			catch {
				this.cbLanguageModel.SelectedIndex = -1;
			}

			langModelName = null;

			/* characterSet */
			this.SetCharacterSet(printer.CharacterSet, this.SelectedPrinter.Key);

			/* SignalTime */
			this.cbSignalTime.SelectedIndex = -1;

			/* Pin3 */
			this.chkPin3.Checked = false;
			// The drawer signal time and pin-3 controls have no meaning for a printer and are
			// cleared.
			this.rdHighPin.Checked = false;
			this.rdLowPin.Checked = false;
		}

		/// <summary>
		/// Maps a language number 0–15 to its display name through modelName. A number outside that
		/// range leaves modelName unchanged, and the return value is 0 in every case.
		/// </summary>
		private uint GetPrinterModelName(uint printerLanguageModel, ref string modelName) {
			switch(printerLanguageModel) {
				case 0:
					modelName = "U.S.A";
					break;
				case 1:
					modelName = "France";
					break;
				case 2:
					modelName = "Germany";
					break;
				case 3:
					modelName = "U.K.";
					break;
				case 4:
					modelName = "Denmark I";
					break;
				case 5:
					modelName = "Sweden";
					break;
				case 6:
					modelName = "Italy";
					break;
				case 7:
					modelName = "Spain I";
					break;
				case 8:
					modelName = "Japan";
					break;
				case 9:
					modelName = "Norway";
					break;
				case 10:
					modelName = "Denmark II";
					break;
				case 11:
					modelName = "Spain II";
					break;
				case 12:
					modelName = "Latin America";
					break;
				case 13:
					modelName = "Korea";
					break;
				case 14:
					modelName = "Croatia";
					break;
				case 15:
					modelName = "China";
					break;
			}
			return (0u);
		}

		/// <summary>
		/// Fills the paper-width list for the printer's model group and selects the stored
		/// PaperModel position. It then rebuilds the column list for that width and selects the
		/// stored Column position. A model outside both groups gets an empty width list, so the
		/// stored position throws and nothing is selected.
		/// </summary>
		private void SetPaperModel(PrinterData printer) {
			this.cbModel.Items.Clear();
			// The first model group offers widths 58 and 80, and the second offers 58, 60, 80 and
			// 83. PaperModel is an index into whichever list applies, so index 1 means 80 in the
			// first group but 60 in the second.
			if (printer.CompareKeyModel("CT-S310") || printer.CompareKeyModel("CT-S310II") || printer.CompareKeyModel("CT-S401")) {
				this.cbModel.Items.Add("58");
				this.cbModel.Items.Add("80");
			}
			else if (printer.CompareKeyModel("CT-S801") || printer.CompareKeyModel("CT-S851") || printer.CompareKeyModel("CT-S601") || printer.CompareKeyModel("CT-S651") || printer.CompareKeyModel("CT-S2000")) {
				this.cbModel.Items.Add("58");
				this.cbModel.Items.Add("60");
				this.cbModel.Items.Add("80");
				this.cbModel.Items.Add("83");
			}

			// The width must be selected before AddCols runs, because AddCols reads the selected
			// width through cbModel.Text.
			try {
				this.cbModel.SelectedIndex = printer.PaperModel;
			}
			catch {
				this.cbModel.SelectedIndex = -1;
			}

			AddCols(printer);

			// Example: width 80 gives columns "42" and "48", and a stored Column of 1 selects
			// "48". An out-of-range Column also resets printer.Column to 0, so the printer object
			// is changed, not just the form.
			try {
				this.cbColumns.SelectedIndex = printer.Column;
			}
			catch {
				this.cbColumns.SelectedIndex = -1;
				printer.Column = 0;
			}
		}

		/// <summary>設定據Character Set Table列表切換到相對應字碼頁</summary>
		public void SetCharacterSet(int characterSet, string sKey) {

			// The list is rebuilt with a fixed set of 16 entries, and the last one is "User
			// Defined".
			this.cbCodeSet.Items.Clear();
			this.cbCodeSet.Items.Add("437");
			this.cbCodeSet.Items.Add("850");
			this.cbCodeSet.Items.Add("852");
			this.cbCodeSet.Items.Add("857");
			this.cbCodeSet.Items.Add("858");
			this.cbCodeSet.Items.Add("860");
			this.cbCodeSet.Items.Add("863");
			this.cbCodeSet.Items.Add("864");
			this.cbCodeSet.Items.Add("865");
			this.cbCodeSet.Items.Add("866");
			this.cbCodeSet.Items.Add("874");
			this.cbCodeSet.Items.Add("932");
			this.cbCodeSet.Items.Add("998");
			this.cbCodeSet.Items.Add("999");
			this.cbCodeSet.Items.Add("1252");
			this.cbCodeSet.Items.Add("User Defined");

			bool isFind = false;
			//User Defined
			if (characterSet == 255) {
				// The value 255 is reserved for the user-defined entry and is selected by its text
				// rather than by number.
				this.cbCodeSet.SelectedItem = "User Defined";
				isFind = true;
			}
			else {
				int i = 0;
				// Each entry's text is parsed and compared with characterSet. The "User Defined"
				// text fails to parse, which leaves valueCodeSet at 0, so a characterSet of 0
				// matches that last entry.
				foreach (string strValue in this.cbCodeSet.Items) {
					int valueCodeSet;
					int.TryParse(strValue, out valueCodeSet);
					if (valueCodeSet == characterSet) {
						this.cbCodeSet.SelectedIndex = i;
						isFind = true;
						break;
					}
					i++;
				}
			}

			// For an unknown value the choice depends on GetOEMCP: 932 selects the "932" entry,
			// and anything else selects the first entry, "437".
			if (!isFind) {

				uint charsetOemcp = GetOEMCP();

				switch (charsetOemcp) {
					case 932:
						int k = 0;
						foreach (string strValue in this.cbCodeSet.Items) {
							if (strValue == "932") {
								this.cbCodeSet.SelectedIndex = k;
								break;
							}
							k++;
						}
						break;
					default:
						this.cbCodeSet.SelectedIndex = 0;
						break;
				}
			}
		}

		/// <summary>
		/// ConfigurationUtility for cash drawer
		/// </summary>
		public void SetDrawerProperties(DrawerData drawer) {
			/* Port */
			this.cbPort.Items.Clear();
			// Both branches add the drawer's own port as the only list item, so index 0 always
			// selects it.
			if (drawer.Port != "NET:") {
				this.cbPort.Items.Add(drawer.Port);
			}
			else {
				this.cbPort.Items.Add("NET:");
			}
			this.cbPort.SelectedIndex = 0;

			/* OnTime */
			int num = 0;
			// OnTime is matched by its text against the signal-time list, which is filled
			// elsewhere. With no match the first item is used, and an empty list leaves no
			// selection.
			num = drawer.OnTime;
			int index = -1;
			System.Collections.IEnumerator myEnumerator = this.cbSignalTime.Items.GetEnumerator();
			string s = "";
			while (myEnumerator.MoveNext()) {
				index++;
				s = myEnumerator.Current as string;
				if (s == num.ToString()) {
					this.cbSignalTime.SelectedIndex = index;
					break;
				}
			}
			try {
				if (cbSignalTime.SelectedIndex == -1) {
					this.cbSignalTime.SelectedIndex = 0;
				}
			}
			catch {
				this.cbSignalTime.SelectedIndex = -1;
			}   
			index = -1;

			// Serial boxes are shown but disabled for drawers, so the values can be read but not
			// edited.
			this.cbBaudRate.Enabled = false;
			this.cbHandShake.Enabled = false;
			this.cbParity.Enabled = false;
			if (drawer.Port.StartsWith("COM")) {
				num = drawer.BaudRate;
				// The baud rate is appended as a boxed int to whatever the list already holds, and
				// SelectedItem then finds it by value.
				this.cbBaudRate.Items.Add(num);
				this.cbBaudRate.SelectedItem = num;
				try {
					if (cbBaudRate.SelectedIndex == -1) {
						this.cbBaudRate.SelectedIndex = 0;
					}
				}
				catch {
					this.cbBaudRate.SelectedIndex = -1;
				}
				try {
					this.cbHandShake.SelectedIndex = drawer.HandShake;
				}
				catch {
					this.cbHandShake.SelectedIndex = -1;
				}
				try {
					this.cbParity.SelectedIndex = drawer.Parity;
				}
				catch {
					this.cbParity.SelectedIndex = -1;
				}
			}
			else {
				this.cbBaudRate.SelectedIndex = -1;
				this.cbHandShake.SelectedIndex = -1;
				this.cbParity.SelectedIndex = -1;
			}

			/* statusBackInterval */
			num = drawer.StatusBackInterval;
			// These boxes are not cleared first, so a stored value missing from a list keeps
			// whatever selection the box already had. index was reset to -1 after the signal-time
			// loop.
			myEnumerator = this.cbStatusBackInterval.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				index++;
				s = myEnumerator.Current as string;
				if (s == num.ToString()) {
					this.cbStatusBackInterval.SelectedIndex = index;
					break;
				}
			}
			index = -1;

			/* writeTimeout */
			num = drawer.WriteTimeout;
			myEnumerator = this.cbWriteTimeout.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				index++;
				s = myEnumerator.Current as string;
				if (s == num.ToString()) {
					this.cbWriteTimeout.SelectedIndex = index;
					break;
				}
			}
			index = -1;

			/* writeBuffer */
			num = drawer.WriteBuffer;
			myEnumerator = this.cbWriteBuffer.Items.GetEnumerator();
			while (myEnumerator.MoveNext()) {
				index++;
				s = myEnumerator.Current as string;
				if (s == num.ToString()) {
					this.cbWriteBuffer.SelectedIndex = index;
					break;
				}
			}
			index = -1;

			/* Pin3 */
			if (drawer.CapStatus == 1) {
				// When CapStatus is not 1, pin 3 is unchecked and both level options are disabled.
				// The level radio below is still set from Pin3, where 1 means high and anything
				// else means low.
				this.chkPin3.Checked = true;
			}
			else {
				this.chkPin3.Checked = false;
				this.rdHighPin.Enabled = false;
				this.rdLowPin.Enabled = false;
			}
			if (drawer.Pin3 == 1) {
				this.rdHighPin.Checked = true;
			}
			else {
				this.rdLowPin.Checked = true;
			}
			// The printer-only controls are blanked so no printer value remains visible while a
			// drawer is shown.
			this.chkMapResolution.Checked = false;
			this.rdNVram.Checked = false;
			this.rdRasterImage.Checked = false;
			this.cbModel.SelectedIndex = -1;
			this.cbColumns.SelectedIndex = -1;
			this.cbLanguageModel.SelectedIndex = -1;
			this.cbCodeSet.SelectedIndex = -1;
			this.chkCheckResponse.Checked = false;
		}

		/// <summary>
		/// Rebuilds the baud-rate list for SelectedPrinter. The first listed model key gets six
		/// rates from 1200 to 38400, and the other listed keys get eight rates, up to 115200. Any
		/// other model leaves the list empty, so the caller's fallback to index 0 throws and
		/// nothing is selected.
		/// </summary>
		private void SetBaudRate() {
			this.cbBaudRate.Items.Clear();
			if(this.SelectedPrinter.CompareKeyModel("CT-S310")) {
				this.cbBaudRate.Items.Add("1200");
				this.cbBaudRate.Items.Add("2400");
				this.cbBaudRate.Items.Add("4800");
				this.cbBaudRate.Items.Add("9600");
				this.cbBaudRate.Items.Add("19200");
				this.cbBaudRate.Items.Add("38400");
			}
			else if(this.SelectedPrinter.CompareKeyModel("CT-S310II") ||
				this.SelectedPrinter.CompareKeyModel("CT-S401") ||
				this.SelectedPrinter.CompareKeyModel("CT-S801") || 
				this.SelectedPrinter.CompareKeyModel("CT-S851") || 
				this.SelectedPrinter.CompareKeyModel("CT-S601") || 
				this.SelectedPrinter.CompareKeyModel("CT-S651") || 
				this.SelectedPrinter.CompareKeyModel("CT-S2000")) {
				this.cbBaudRate.Items.Add("1200");
				this.cbBaudRate.Items.Add("2400");
				this.cbBaudRate.Items.Add("4800");
				this.cbBaudRate.Items.Add("9600");
				this.cbBaudRate.Items.Add("19200");
				this.cbBaudRate.Items.Add("38400");
				this.cbBaudRate.Items.Add("57600");
				this.cbBaudRate.Items.Add("115200");
			}
		}

		/// <summary>
		/// Rebuilds the column list from the width text currently shown in cbModel. Each width has
		/// a fixed set of column counts; for example "83" gives only "53". Width "58" drops the
		/// 35-column choice for the first listed model key. Any width not handled here leaves the
		/// list empty.
		/// </summary>
		private void AddCols(PrinterData printer) {

			string model = "";
			model = this.cbModel.Text;
			this.cbColumns.Items.Clear();
			if (model == "58") {
				if (printer.CompareKeyModel("CT-S310")) {
					cbColumns.Items.Add("30");
					cbColumns.Items.Add("32");
				}
				else {
					cbColumns.Items.Add("30");
					cbColumns.Items.Add("32");
					cbColumns.Items.Add("35");
				}
			} else if (model == "60") {
				cbColumns.Items.Add("36");
			} else if (model == "83") {
				cbColumns.Items.Add("53");
			} else if(model == "80") {
				cbColumns.Items.Add("42");
				cbColumns.Items.Add("48");
			} else if(model == "82.5") {
				cbColumns.Items.Add("55");
			} else if(model == "112") {
				cbColumns.Items.Add("60");
				cbColumns.Items.Add("69");
			} else if(model == "57.5") {
				cbColumns.Items.Add("25");
				cbColumns.Items.Add("27");
			} else if(model == "69.5") {
				cbColumns.Items.Add("30");
				cbColumns.Items.Add("32");
			} else if(model == "76.2") {
				cbColumns.Items.Add("33");
				cbColumns.Items.Add("35");
			}
		}

		/// <summary>add cash drawer</summary>
		public void addCashDrawerToolStripMenuItem_Click(System.Object sender, System.EventArgs e) {
			// The printer key is used only when the selected tree node's text is one of that
			// printer's logical names. Otherwise an empty key is passed to GetSelectPrinter and to
			// the dialog.
			string printerKey = "";
			if(this.SelectedPrinter.LogicalPrinter.Contains(this.tree.SelectedNode.Text)) {
				printerKey = SelectedPrinter.Key;
			}
			PrinterData printerData = this.POSDevice.GetSelectPrinter(printerKey);
			
			DrawerData firstCashDrawer = new DrawerData();
			DrawerData secondCashDrawer = new DrawerData();
			POSDeviceList posDevice = this.POSDevice;

			// The dialog receives the device list, two fresh drawer objects, the printer and the
			// form. On OK its FirstDrawer and SecondDrawer replace the local objects.
			AddNewDrawer addNewDrawer = new AddNewDrawer();
			addNewDrawer.SetDrawers(this.POSDevice.DeviceList, printerKey);
			addNewDrawer.SetData(firstCashDrawer, secondCashDrawer, printerData, posDevice);
			addNewDrawer.SetForm(this);

			DialogResult drawerResult = addNewDrawer.ShowDialog();

			// GetNumDrawer decides the path. 0 keeps nothing. 1 stores the first drawer. 2 stores
			// both drawers, the first with suffix "1" and the second with "2", each through the
			// same table updates.
			if (drawerResult == DialogResult.OK) {
				firstCashDrawer = addNewDrawer.FirstDrawer;
				secondCashDrawer = addNewDrawer.SecondDrawer;
				int numDrawers = addNewDrawer.GetNumDrawer();

				Boolean IsAddDrawer = false;
				string logName = "";
				if (numDrawers == 0) {
					firstCashDrawer = null;
					secondCashDrawer = null;
				}
				else if (numDrawers == 1) {
					// This finds the printer whose Key equals the drawer's PrinterID. If none
					// matches, printerData ends as the last printer in the list, because each item
					// is assigned before the test.
					foreach (PrinterData printer in POSDevice.DeviceList) {
						printerData = printer;
						if (firstCashDrawer.PrinterID == printer.Key) {
							break;
						}
					}
					CopyPrinterDataToDrawer(printerData, firstCashDrawer, "1");
					ReadXml tablesSet = this.Rdxml;
					DataSet dataTable = this.DtXml;
					IsAddDrawer = false;
					DataTable serviceObject = dataTable.Tables["ServiceObject"];
					DataTable tableDevice = dataTable.Tables["Device"];
					DataTable logicalName = dataTable.Tables["LogicalName"];
					int j = 0;
					// This finds a ServiceObject row of type "CashDrawer" with this drawer's
					// service-object name. When none exists, a row is added. After the loop j is
					// either the matching row's position or the former row count. After the
					// reselect, rows has one more element, so rows[j] stays in range for the
					// Device row below.
					DataRow[] rows = serviceObject.Select();
					DataRow newRow = serviceObject.NewRow();
					for (j = 0; j < serviceObject.Rows.Count; j++) {
						if (rows[j]["Type"].ToString() == "CashDrawer") {
							if (rows[j]["Name"].ToString() == firstCashDrawer.ServiceObjectName) {
								IsAddDrawer = true;
								break;
							}
						}
					}
					if (!IsAddDrawer) {
						newRow["Type"] = "CashDrawer";
						newRow["Name"] = firstCashDrawer.ServiceObjectName;
						newRow["PointOfServiceConfig_Id"] = 0;
						serviceObject.Rows.Add(newRow);
						rows = serviceObject.Select();
					}
					DataRow[] foundRows;
					// The Device rows are looked up under the ServiceObject row named literally
					// "CTCashDrawer1". The search throws if that row does not exist.
					foundRows = serviceObject.Select("Type = 'CashDrawer' and Name = 'CTCashDrawer1'");
					string CashDrawer1 = foundRows[0]["ServiceObject_Id"].ToString();
					DataRow[] ModifyRows = tableDevice.Select("ServiceObject_Id = " + CashDrawer1);
					Boolean ModifyItem = false;
					foreach (DataRow ModifyArray in ModifyRows) {
						DataRow modifyRow = ModifyArray;
						// A Device row is treated as already present when its HardwarePath equals
						// the drawer's port or its "address_printerID" form.
						if (modifyRow["HardwarePath"].ToString() == firstCashDrawer.Port || modifyRow["HardwarePath"].ToString() == firstCashDrawer.IP_Addr + "_" + firstCashDrawer.PrinterID) {
							ModifyItem = true;
							break;
						}
					}
					// A new Device row uses the printer's port as its HardwarePath, or, for "NET:"
					// printers, the drawer's address, "_" and the printer ID. Its ServiceObject_Id
					// comes from the row at rows[j].
					if (!ModifyItem) {
						DataRow tableRow = tableDevice.NewRow();
						if (printerData.Port != "NET:") {
							tableRow["HardwarePath"] = printerData.Port;
						}
						else {
							tableRow["HardwarePath"] = firstCashDrawer.IP_Addr + "_" + firstCashDrawer.PrinterID;
						}
						if (rows[j]["ServiceObject_Id"] != null) {
							tableRow["ServiceObject_Id"] = rows[j]["ServiceObject_Id"].ToString();
						}
						else {
							tableRow["ServiceObject_Id"] = newRow["ServiceObject_Id"].ToString();
						}
						tableDevice.Rows.Add(tableRow);
					}
					// A drawer whose key is already in DrawerList is removed by position and
					// appended again. Either way the list ends up holding the dialog's object
					// once, at the end.
					DrawerData drawerData = this.POSDevice.GetSelectedDrawer(firstCashDrawer.Key);
					if (drawerData == null) {
						this.POSDevice.DrawerList.Add(firstCashDrawer);
					}
					else {
						System.Collections.IEnumerator myEnumerator = this.POSDevice.DrawerList.GetEnumerator();
						int num = 0;
						while (myEnumerator.MoveNext()) {
							drawerData = myEnumerator.Current as DrawerData;
							if (drawerData.Key == firstCashDrawer.Key) {
								this.POSDevice.DrawerList.RemoveAt(num);
								break;
							}
							num++;
						}
						this.POSDevice.DrawerList.Add(firstCashDrawer);
					}
					// The device id found in DtXml is used both to update the drawer's data-set
					// values and to key its LogicalName rows.
					int modelNum = firstCashDrawer.FindDeviceId(DtXml);
					firstCashDrawer.UpdateDataSet(DtXml, modelNum);
					// The loop keeps only the last logical name of the drawer. That name is
					// written to the table and later selected in the tree.
					System.Collections.IEnumerator enumSecond = firstCashDrawer.LogicalDrawer.GetEnumerator();
					while (enumSecond.MoveNext()) {
						logName = enumSecond.Current as string;
					}
					// If DtXml has no LogicalName table yet, one is created: Name is written as an
					// XML attribute, and Device_Id is an int column hidden from XML output. A
					// nested relation from Device.Device_Id makes each name appear inside its
					// Device element when the data set is written.
					if (logicalName == null) {
						logicalName = new DataTable("LogicalName");
						DataColumn colName = logicalName.Columns.Add("Name");
						colName.ColumnMapping = MappingType.Attribute;
						DataColumn colId = logicalName.Columns.Add("Device_Id");
						colId.ColumnMapping = MappingType.Hidden;
						colId.DataType = typeof(int);
						dataTable.Tables.Add(logicalName);
						DataRow logicalRow = logicalName.NewRow();
						logicalRow["Name"] = logName;
						logicalRow["Device_Id"] = modelNum.ToString();
						logicalName.Rows.Add(logicalRow);
						DataRelation deviceRelation = dataTable.Relations.Add("Device_Relation", dataTable.Tables["Device"].Columns["Device_Id"], dataTable.Tables["LogicalName"].Columns["Device_Id"]);
						deviceRelation.Nested = true;
					}
					else {
						// With an existing table, the last row for this device id has its name
						// replaced; if there is no such row, a new one is added.
						DataRow[] logicalRows = logicalName.Select("Device_Id = " + modelNum.ToString());
						if (logicalRows.Length !=0)
						{
							DataRow LogicalModifyItem = logicalRows[logicalRows.Length - 1];
							LogicalModifyItem["Name"] = logName;
						}
						else {
							DataRow logicalRow = logicalName.NewRow();
							logicalRow["Name"] = logName;
							logicalRow["Device_Id"] = modelNum.ToString();
							logicalName.Rows.Add(logicalRow);
						}
					}
					if (secondCashDrawer != null) {
						secondCashDrawer = null;
					}
					// Enabling save and restore marks that DtXml now holds changes that can be
					// written or undone.
					this.saveToolStripMenuItem.Enabled = true;
					this.restoreToolStripMenuItem.Enabled = true;
					this.toolStripButtonSave.Enabled = true;
				}
				else if (numDrawers == 2) {
					// This path repeats the single-drawer steps for the first drawer, with the
					// device id looked up before the drawer list is updated, and then runs them
					// again for the second drawer.
					foreach (PrinterData printer in POSDevice.DeviceList) {
						printerData = printer;
						if (firstCashDrawer.PrinterID == printer.Key) {
							break;
						}
					}
					CopyPrinterDataToDrawer(printerData, firstCashDrawer, "1");
					ReadXml tablesSet = this.Rdxml;
					DataSet dataTable = this.DtXml;
					IsAddDrawer = false;
					DataTable serviceObject = dataTable.Tables["ServiceObject"];
					DataTable tableDevice = dataTable.Tables["Device"];
					DataTable logicalName = dataTable.Tables["LogicalName"];
					int j = 0;
					DataRow[] rows = serviceObject.Select();
					DataRow newRow = serviceObject.NewRow();
					for (j = 0; j < serviceObject.Rows.Count; j++) {
						if (rows[j]["Type"].ToString() == "CashDrawer") {
							if (rows[j]["Name"].ToString() == firstCashDrawer.ServiceObjectName) {
								IsAddDrawer = true;
								break;
							}
						}
					}
					if (!IsAddDrawer) {
						newRow["Type"] = "CashDrawer";
						newRow["Name"] = firstCashDrawer.ServiceObjectName;
						newRow["PointOfServiceConfig_Id"] = 0;
						serviceObject.Rows.Add(newRow);
						rows = serviceObject.Select();
					}
					DataRow[] foundRows;
					foundRows = serviceObject.Select("Type = 'CashDrawer' and Name = 'CTCashDrawer1'");
					string CashDrawer1 = foundRows[0]["ServiceObject_Id"].ToString();
					DataRow[] ModifyRows = tableDevice.Select("ServiceObject_Id = " + CashDrawer1);
					Boolean ModifyItem = false;
					foreach (DataRow ModifyArray in ModifyRows) {
						DataRow modifyRow = ModifyArray;
						if (modifyRow["HardwarePath"].ToString() == firstCashDrawer.Port || modifyRow["HardwarePath"].ToString() == firstCashDrawer.IP_Addr + "_" + firstCashDrawer.PrinterID) {
							ModifyItem = true;
							break;
						}
					}
					if (!ModifyItem) {
						DataRow tableRow = tableDevice.NewRow();
						if (printerData.Port != "NET:") {
							tableRow["HardwarePath"] = printerData.Port;
						}
						else {
							tableRow["HardwarePath"] = firstCashDrawer.IP_Addr + "_" + firstCashDrawer.PrinterID;
						}
						if (rows[j]["ServiceObject_Id"] != null) {
							tableRow["ServiceObject_Id"] = rows[j]["ServiceObject_Id"].ToString();
						}
						else {
							tableRow["ServiceObject_Id"] = newRow["ServiceObject_Id"].ToString();
						}
						tableDevice.Rows.Add(tableRow);
					}
					int modelNum = firstCashDrawer.FindDeviceId(DtXml);
					firstCashDrawer.UpdateDataSet(DtXml, modelNum);
					DrawerData drawerData = this.POSDevice.GetSelectedDrawer(firstCashDrawer.Key);
					if (drawerData == null) {
						this.POSDevice.DrawerList.Add(firstCashDrawer);
					}
					else {
						System.Collections.IEnumerator myEnumerator = this.POSDevice.DrawerList.GetEnumerator();
						int num = 0;
						while (myEnumerator.MoveNext()) {
							drawerData = myEnumerator.Current as DrawerData;
							if (drawerData.Key == firstCashDrawer.Key) {
								this.POSDevice.DrawerList.RemoveAt(num);
								break;
							}
							num++;
						}
						this.POSDevice.DrawerList.Add(firstCashDrawer);
					}
					System.Collections.IEnumerator enumSecond = firstCashDrawer.LogicalDrawer.GetEnumerator();
					while (enumSecond.MoveNext()) {
						logName = enumSecond.Current as string;
					}
					if (logicalName == null) {
						logicalName = new DataTable("LogicalName");
						DataColumn colName = logicalName.Columns.Add("Name");
						colName.ColumnMapping = MappingType.Attribute;
						DataColumn colId = logicalName.Columns.Add("Device_Id");
						colId.ColumnMapping = MappingType.Hidden;
						colId.DataType = typeof(int);
						dataTable.Tables.Add(logicalName);
						DataRow logicalRow = logicalName.NewRow();
						logicalRow["Name"] = logName;
						logicalRow["Device_Id"] = modelNum.ToString();
						logicalName.Rows.Add(logicalRow);
						DataRelation deviceRelation = dataTable.Relations.Add("Device_Relation", dataTable.Tables["Device"].Columns["Device_Id"], dataTable.Tables["LogicalName"].Columns["Device_Id"]);
						deviceRelation.Nested = true;
					}
					else {
						DataRow[] logicalRows = logicalName.Select("Device_Id = " + modelNum.ToString());
						if (logicalRows.Length !=0)
						{
							DataRow LogicalModifyItem = logicalRows[logicalRows.Length - 1];
							LogicalModifyItem["Name"] = logName;
						}
						else {
							DataRow logicalRow = logicalName.NewRow();
							logicalRow["Name"] = logName;
							logicalRow["Device_Id"] = modelNum.ToString();
							logicalName.Rows.Add(logicalRow);
						}
					}
					// For the second drawer the same printerData is copied with suffix "2". The
					// ServiceObject search and add are repeated using its own service-object name.
					CopyPrinterDataToDrawer(printerData, secondCashDrawer, "2");
					tablesSet = this.Rdxml;
					dataTable = this.DtXml;
					IsAddDrawer = false;
					serviceObject = dataTable.Tables["ServiceObject"];
					tableDevice = dataTable.Tables["Device"];
					j = 0;
					rows = serviceObject.Select();
					newRow = serviceObject.NewRow();
					for (j = 0; j < serviceObject.Rows.Count; j++) {
						if (rows[j]["Type"].ToString() == "CashDrawer") {
							if (rows[j]["Name"].ToString() == secondCashDrawer.ServiceObjectName) {
								IsAddDrawer = true;
								break;
							}
						}
					}
					if (!IsAddDrawer) {
						newRow["Type"] = "CashDrawer";
						newRow["Name"] = secondCashDrawer.ServiceObjectName;
						newRow["PointOfServiceConfig_Id"] = 0;
						serviceObject.Rows.Add(newRow);
						rows = serviceObject.Select();
					}
					// The Device rows for the second drawer hang under the ServiceObject row named
					// literally "CTCashDrawer2".
					foundRows = serviceObject.Select("Type = 'CashDrawer' and Name = 'CTCashDrawer2'");
					string CashDrawer2 = foundRows[0]["ServiceObject_Id"].ToString();
					ModifyRows = tableDevice.Select("ServiceObject_Id = " + CashDrawer2);
					ModifyItem = false;
					foreach (DataRow ModifyArray in ModifyRows) {
						DataRow modifyRow = ModifyArray;
						if (modifyRow["HardwarePath"].ToString() == secondCashDrawer.Port || modifyRow["HardwarePath"].ToString() == secondCashDrawer.IP_Addr + "_" + secondCashDrawer.PrinterID) {
							ModifyItem = true;
							break;
						}
					}
					if (!ModifyItem) {
						DataRow tableRow = tableDevice.NewRow();
						if (printerData.Port != "NET:") {
							tableRow["HardwarePath"] = printerData.Port;
						}
						else {
							tableRow["HardwarePath"] = firstCashDrawer.IP_Addr + "_" + firstCashDrawer.PrinterID;
						}
						if (rows[j]["ServiceObject_Id"] != null) {
							tableRow["ServiceObject_Id"] = rows[j]["ServiceObject_Id"].ToString();
						}
						else {
							tableRow["ServiceObject_Id"] = newRow["ServiceObject_Id"].ToString();
						}
						tableDevice.Rows.Add(tableRow);
					}
					modelNum = secondCashDrawer.FindDeviceId(DtXml);
					secondCashDrawer.UpdateDataSet(DtXml, modelNum);
					drawerData = this.POSDevice.GetSelectedDrawer(secondCashDrawer.Key);
					if (drawerData == null) {
						this.POSDevice.DrawerList.Add(secondCashDrawer);
					}
					else {
						System.Collections.IEnumerator myEnumerator = this.POSDevice.DrawerList.GetEnumerator();
						int num = 0;
						while (myEnumerator.MoveNext()) {
							drawerData = myEnumerator.Current as DrawerData;
							if (drawerData.Key == secondCashDrawer.Key) {
								this.POSDevice.DrawerList.RemoveAt(num);
								break;
							}
							num++;
						}
						this.POSDevice.DrawerList.Add(secondCashDrawer);
					}
					// logName is reset and then filled with the second drawer's last logical name.
					// That is the name the tree selects after a two-drawer add.
					logName = "";
					enumSecond = null;
					enumSecond = secondCashDrawer.LogicalDrawer.GetEnumerator();
					while (enumSecond.MoveNext()) {
						logName = enumSecond.Current as string;
					}
					if (logicalName == null) {
						logicalName = new DataTable("LogicalName");
						DataColumn colName = logicalName.Columns.Add("Name");
						colName.ColumnMapping = MappingType.Attribute;
						DataColumn colId = logicalName.Columns.Add("Device_Id");
						colId.ColumnMapping = MappingType.Hidden;
						colId.DataType = typeof(int);
						dataTable.Tables.Add(logicalName);
						DataRow logicalRow = logicalName.NewRow();
						logicalRow["Name"] = logName;
						logicalRow["Device_Id"] = modelNum.ToString();
						logicalName.Rows.Add(logicalRow);
						DataRelation deviceRelation = dataTable.Relations.Add("Device_Relation", dataTable.Tables["Device"].Columns["Device_Id"], dataTable.Tables["LogicalName"].Columns["Device_Id"]);
						deviceRelation.Nested = true;
					}
					else {
						DataRow[] logicalRows = logicalName.Select("Device_Id = " + modelNum.ToString());
						if (logicalRows.Length !=0)
						{
							DataRow LogicalModifyItem = logicalRows[logicalRows.Length - 1];
							LogicalModifyItem["Name"] = logName;
						}
						else {
							DataRow logicalRow = logicalName.NewRow();
							logicalRow["Name"] = logName;
							logicalRow["Device_Id"] = modelNum.ToString();
							logicalName.Rows.Add(logicalRow);
						}
					}
					this.saveToolStripMenuItem.Enabled = true;
					this.restoreToolStripMenuItem.Enabled = true;
					this.toolStripButtonSave.Enabled = true;
				}
				// The tree is rebuilt from the updated data before the new drawer's node is
				// selected by name. When no drawer was added, logName is still "".
				this.tree.Nodes.Clear();
				RefreshTree();
				this.selectTreeNodeDrawer(logName);
			}
			else {
				// On Cancel, each drawer in DrawerList is reloaded from DtXml. The reloaded
				// drawers are gathered in a separate list, so the first pass never changes the
				// list it is enumerating.
				System.Collections.IEnumerator DrawerList = this.POSDevice.DrawerList.GetEnumerator();
				POSDeviceList refreshedDevice;
				refreshedDevice = new POSDeviceList();
				DataTable logicalName = DtXml.Tables["LogicalName"];

				/*获取注册Drawer*/
				int modelNum = 0;
				while (DrawerList.MoveNext()) {
					DrawerData selectDrawer = new DrawerData();
					selectDrawer = DrawerList.Current as DrawerData;
					modelNum = selectDrawer.FindDeviceId(DtXml);
					// ReadDataSetDrawerValue refills the drawer from the data set rows for its
					// device id, replacing values the dialog may have changed.
					selectDrawer.ReadDataSetDrawerValue(DtXml, modelNum);
					refreshedDevice.DrawerList.Add(selectDrawer);
					// The logical names are rebuilt from every LogicalName row whose Device_Id
					// matches. If the table does not exist, the drawer keeps its current names.
					if (logicalName != null) {
						selectDrawer.LogicalDrawer.Clear();
						foreach (DataRow tableRow in logicalName.Rows) {
							DataRow row = tableRow;
							if (row["Device_Id"].ToString() == modelNum.ToString()) {
								selectDrawer.LogicalDrawer.Add(row["Name"].ToString());
							}
						}
					}
				}
				/*获取注册Drawer*/
				/*复制注册Drawer*/
				this.POSDevice.DrawerList.Clear();
				// The reloaded drawer objects are copied back in their original order after
				// DrawerList has been cleared.
				DrawerList = refreshedDevice.DrawerList.GetEnumerator();
				while (DrawerList.MoveNext()) {
					DrawerData selectDrawer = new DrawerData();
					selectDrawer = DrawerList.Current as DrawerData;
					this.POSDevice.DrawerList.Add(selectDrawer);
				}
				/*复制注册Drawer*/
			}
			// The dialog is disposed on both the OK and the Cancel path, after its results have
			// been read.
			addNewDrawer.Dispose();
		}
	}
}
