using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.Media;


namespace ConfigurationUtility
{		
	public partial class ConfigurationUtility : Form
	{
		// IDM_PRINTER
		public void addPrinterAToolStripMenuItem_Click(object sender, EventArgs e)
		{
			int numDrawer = 0;

			// Each device object is filled in by the PrinterModel dialog; the printer is always
			// used, and the drawers are used only when the dialog later reports one or two
			// drawers.
			PrinterData psPrinter = new PrinterData();
			DrawerData psDrawer1 = new DrawerData();
			DrawerData psDrawer2 = new DrawerData();

			POSDeviceList posDevice = POSDevice;

			PrinterModel PrinterList = new PrinterModel();

			// numDrawer is still 0 here; the drawer count the user picks is read back afterwards
			// through GetNumDrawer.
			PrinterList.SetData(psDrawer1, psDrawer2, psPrinter, posDevice, numDrawer);
			PrinterList.SetForm(this);
			DialogResult dlgResult = PrinterList.ShowDialog();

			if (dlgResult == DialogResult.OK)
			{
				//If add button is clicked, this will execute. 
				//If Cancel is click, dr will equate to Cancel and the add printer form will not be added.

				//Save the user selections to the corresponding PrinterData member data
				psPrinter = PrinterList.GetPrinterData();
				psDrawer1 = PrinterList.GetFirstDrawer();
				psDrawer2 = PrinterList.GetSecondDrawer();

				// Set the default setting to Configuration Utility
				LoadProperties();

				// The key gets a numeric suffix from IsPrinterNumber so that two printers of the
				// same model get distinct keys; the later DeviceName and LogicalName lookups match
				// on this suffixed key.
				int number = posDevice.IsPrinterNumber(psPrinter);
				psPrinter.Key = psPrinter.Key + "_" + number.ToString();
				// Only the first CompareKeyModel match takes effect, so the order of this chain
				// decides which defaults are loaded when model names overlap, as "CT-S310" and
				// "CT-S310II" do. A model not listed here keeps its PhysicalDeviceID and loads no
				// defaults.
				if (psPrinter.CompareKeyModel("CT-S310") == true)
				{
					// Set default data
					posDevice.GetCTS310();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S310";
				}
				else if (psPrinter.CompareKeyModel("CT-S310II") == true)
				{
					// Set default data
					posDevice.GetCTS310II();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S310II";
				}
				else if (psPrinter.CompareKeyModel("CT-S401") == true)
				{
					// Set default data
					posDevice.GetCTS401();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S401";
				}
				else if (psPrinter.CompareKeyModel("CT-S801") == true)
				{
					// Set default data
					posDevice.GetCTS801();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S801";
				}
				else if (psPrinter.CompareKeyModel("CT-S851") == true)
				{
					// Set default data
					posDevice.GetCTS851();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S851";
				}
				else if(psPrinter.CompareKeyModel("CT-S601") == true)
				{
					// Set default data
					posDevice.GetCTS601();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S601";
				}
				else if (psPrinter.CompareKeyModel("CT-S651") == true)
				{
					// Set default data
					posDevice.GetCTS651();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S651";
				}
				else if (psPrinter.CompareKeyModel("CT-S2000") == true)
				{
					// Set default data
					posDevice.GetCTS2000();
					// Set PhysicalDiviceID property
					psPrinter.PhysicalDeviceID = "CITIZENCT-S2000";
				}

				// Create a ReadXml member object
				ReadXml readXml = Rdxml;
				// Create a DataSet member object
				DataSet dataSetXML = DtXml;

				// flg means a PosPrinter ServiceObject row with this name exists or has been
				// claimed; when the loop breaks, j stays on that row and is used again below.
				bool flg = false;

				DataTable dataTableServiceObject = dataSetXML.Tables["ServiceObject"];
				DataTable dataTableDevice = dataSetXML.Tables["Device"];

				int j = 0;
				DataTable dataTableProperty = dataSetXML.Tables["Property"];
				int deviceID = 0;

				// This snapshot lines up with Rows only while no rows have been added, so it is
				// taken again after each Rows.Add.
				DataRow[] drServiceObject = dataTableServiceObject.Select();
				// The new row is created before the search but joins the table only when no match
				// is found; it is kept so its ServiceObject_Id can serve as a fallback later.
				DataRow drs = dataTableServiceObject.NewRow();

				// Search a "CTPrinter1" table
				for (j = 0; j < dataTableServiceObject.Rows.Count; j++)
				{
					// A row whose Type and Name are both empty is taken as a free slot and reused,
					// so no second ServiceObject row is added.
					if (drServiceObject[j]["Type"].ToString() == "PosPrinter" &&
					   drServiceObject[j]["Name"].ToString() == psPrinter.ServiceObjectName)
					{
						flg = true;
						break;
					}
					else if (drServiceObject[j]["Type"].ToString() == "" &&
							 drServiceObject[j]["Name"].ToString() == "")
					{
						flg = true;
						drServiceObject[j]["Type"] = "PosPrinter";
						drServiceObject[j]["Name"] = psPrinter.ServiceObjectName;

						break;
					}
				}

				if (flg == false)
				{
					// Set the table data in PrinterList
					drs["Type"] = "PosPrinter";
					drs["Name"] = psPrinter.ServiceObjectName;
					// The new ServiceObject row hangs from the single PointOfServiceConfig parent,
					// whose id is 0.
					drs["PointOfServiceConfig_Id"] = 0;
					// Add DataRow to DataTable
					dataTableServiceObject.Rows.Add(drs);
					// Get the DataRow value

					drServiceObject = dataTableServiceObject.Select();
				}

				// policy: CTPrinter1...
				int i = 0;

				// Set the default port number
				DataRow drNewPrinter = dataTableDevice.Rows[0];
				// Rows of the Property table named DeviceName hold each device's key in Value and
				// its owner in Device_Id; this is how a device that exists already is found.
				DataRow[] cts310Property = dataTableProperty.Select("Name = 'DeviceName'");

				// An empty HardwarePath on the first Device row means the store is still the
				// unused template. That row is filled in place and no new Device row is added.
				if (drNewPrinter["HardwarePath"].ToString() == "")
				{
					if (psPrinter.Port != "NET:")
					{
						drNewPrinter["HardwarePath"] = psPrinter.Port;
					}
					else
					{
						drNewPrinter["HardwarePath"] = psPrinter.IP_Addr + "_" + psPrinter.Key;
					}

					// Create Device table 
					deviceID = psPrinter.FindDeviceId(dataSetXML);
				}
				else
				{
					// Here flg is reused: it starts true and is cleared only when a DeviceName
					// property already carries this key, in which case the row's Device_Id is used
					// and no Device row is added.
					flg = true;
					for (i = 0; i < cts310Property.Length; i++)
					{
						if (cts310Property[i]["Value"].ToString() == psPrinter.Key)
						{
							// The cast needs Device_Id to be typed int in the loaded schema; a
							// string column would throw InvalidCastException here.
							deviceID = (int)cts310Property[i]["Device_Id"];
							if (psPrinter.Port != "NET:")
							{
								drNewPrinter["HardwarePath"] = psPrinter.Port;
							}
							else
							{
								drNewPrinter["HardwarePath"] = psPrinter.IP_Addr + "_" + psPrinter.Key;
							}

							flg = false;
							break;
						}
					}
					// No device has this key yet, so a new Device row is appended and linked to
					// the ServiceObject row found or added above.
					if (flg)
					{
						// Set the table data in PrinterList
						drNewPrinter = dataTableDevice.NewRow();

						if (psPrinter.Port != "NET:")
						{
							drNewPrinter["HardwarePath"] = psPrinter.Port;
						}
						else
						{
							drNewPrinter["HardwarePath"] = psPrinter.IP_Addr + "_" + psPrinter.Key;
						}


						// j points at the ServiceObject row matched above, or one past the last
						// old row when a row was added, which is the index the re-taken snapshot
						// gives the new row. A DataRow indexer returns DBNull, not null, for a
						// missing value, so this test passes whenever the column exists.
						if (drServiceObject[j]["ServiceObject_Id"] != null)
						{
							drNewPrinter["ServiceObject_Id"] = drServiceObject[j]["ServiceObject_Id"].ToString();
						}
						else
						{
							// Set the service object Id
							drNewPrinter["ServiceObject_Id"] = drs["ServiceObject_Id"].ToString();
						}
						// Add DataRow to DataTable
						dataTableDevice.Rows.Add(drNewPrinter);
						// Create Device table
						deviceID = psPrinter.FindDeviceId(dataSetXML);
					}
				}

				// Save the old IP Address and Port Number
				OldIP_Addr = psPrinter.IP_Addr;
				// These keep the printer's address and port as they were when added, for later
				// edits to compare against.
				OldPort = psPrinter.Port;


				// Update the printer device data
				psPrinter.UpdatePrinterDataSet(dataSetXML, deviceID);

				// Add the psPrinter to the collection
				posDevice.DeviceList.Add(psPrinter);
				// The port just assigned is removed from the free list, so RefreshPortBox no
				// longer offers it.
				posDevice.RemoveUsedPort(psPrinter.Port);

				// Set the psPrinter to selectedprinter
				SelectedPrinter = psPrinter;

				// Create a DataTable member class
				DataTable logicalName = DtXml.Tables["LogicalName"];
				String log = "";
				// Only the last entry of LogicalPrinter is used as the logical name, and it stays
				// empty when the list is empty.
				foreach (String str in psPrinter.LogicalPrinter)
				{
					log = str;
				}

				// When there is no table
				if (logicalName == null)
				{
					// Device_Id is Hidden and Name an attribute, so each logical name is written
					// as a Name attribute nested under its Device element through the relation
					// below; nothing else writes the id out.
					logicalName = new DataTable("LogicalName");

					DataColumn dc = logicalName.Columns.Add("Name");
					dc.ColumnMapping = MappingType.Attribute;
					DataColumn dc2 = logicalName.Columns.Add("Device_Id");
					dc2.ColumnMapping = MappingType.Hidden;
					dc2.DataType = typeof(int);

					// Adds the LogicalName data table to the DataSet
					// when the Table doesn't exist while loading XML
					DtXml.Tables.Add(logicalName);

					// Set the LogicalName table data
					DataRow dr = logicalName.NewRow();
					dr["Name"] = log;
					dr["Device_Id"] = deviceID.ToString();

					// Adds the record to the Test data table
					logicalName.Rows.Add(dr);

					// Creates the relation between parent 'Device' table 
					// and the child 'LogicalName' table
					DataRelation relation = DtXml.Relations.Add("Device_Relation",
																DtXml.Tables["Device"].Columns["Device_Id"],
																DtXml.Tables["LogicalName"].Columns["Device_Id"]);
					// The relation can be added only once, and only while the table is new. When
					// the table came with the loaded XML, the relation is assumed to exist
					// already.
					relation.Nested = true;
				}
				// When there is a table
				else
				{
					// deviceID is an int, so the filter stays a plain numeric comparison.
					DataRow[] drLog = logicalName.Select("Device_Id = " + deviceID);

					// LogicalName table,same deviceID data when there is,it updates DataRow
					// When there is no record
					if (drLog.Length > 0)
					{
						// When the device already has a LogicalName row, the last list entry is
						// replaced and the last matching row is renamed, so no second name is
						// added. This throws when LogicalPrinter is empty.
						psPrinter.LogicalPrinter.RemoveAt(psPrinter.LogicalPrinter.Count - 1);
						psPrinter.LogicalPrinter.Add(log);

						drLog[drLog.Length - 1]["Name"] = log;
					}
					// Does not exist and add item
					else
					{
						DataRow dr = logicalName.NewRow();
						dr["Name"] = log;
						dr["Device_Id"] = deviceID.ToString();

						// Adds the record to the Test data table
						logicalName.Rows.Add(dr);
					}
				}

				// Update the port number and I/O check box
				RefreshPortBox();
				// Gets the drawer number.
				numDrawer = PrinterList.GetNumDrawer();

				// numDrawer decides how many drawer blocks run below; 0 drops both drawer objects
				// so only the printer is stored.
				if (numDrawer == 0)
				{
					psDrawer1 = null;
					psDrawer2 = null;
				}
				// When there is drawer 1
				else if (numDrawer == 1)
				{
					// Copy the printer device data to drawer 1
					CopyPrinterDataToDrawer(psPrinter, psDrawer1, "1");

					// Sets the POS Device name,LogicalName and HardwarePath to drawer data
					flg = false;
					dataTableServiceObject = dataSetXML.Tables["ServiceObject"];
					dataTableDevice = dataSetXML.Tables["Device"];
					dataTableProperty = dataSetXML.Tables["Property"];

					j = 0;
					drServiceObject = dataTableServiceObject.Select();
					drs = dataTableServiceObject.NewRow();

					// Search a "CTCashDrawer1" table
					for (j = 0; j < dataTableServiceObject.Rows.Count; j++)
					{
						// Unlike the printer search, empty ServiceObject rows are not reused for
						// drawers.
						if (drServiceObject[j]["Type"].ToString() == "CashDrawer" &&
						   drServiceObject[j]["Name"].ToString() == psDrawer1.ServiceObjectName)
						{
							flg = true;
							break;
						}
					}

					if (flg == false)
					{
						// Set the table data 
						drs["Type"] = "CashDrawer";
						drs["Name"] = psDrawer1.ServiceObjectName;
						// As with the printer, the drawer's ServiceObject row hangs from the
						// config parent with id 0.
						drs["PointOfServiceConfig_Id"] = 0; // Set the 0 coz POS for .NET Serbaial Driver only.
						dataTableServiceObject.Rows.Add(drs);
						drServiceObject = dataTableServiceObject.Select();
					}

					// policy: CTCashDrawer1...
					DataRow[] drs2 = dataTableServiceObject.Select("Type = 'CashDrawer' and Name = 'CTCashDrawer1'");
					String str = drs2[0]["ServiceObject_Id"].ToString();
					DataRow[] drNewDrawer = dataTableDevice.Select("ServiceObject_Id = " + str);
					DataRow[] drProperty = dataTableProperty.Select("Name = 'DeviceName'");
					bool flgDrawer = false;
					foreach (DataRow dr2 in drProperty)
					{
						if (dr2["Value"].ToString() == psDrawer1.Key)
						{
							flgDrawer = true;
							break;
						}
					}
					// A Device row is added only when no DeviceName property carries this drawer
					// key yet, so adding the same drawer twice does not repeat it.
					if (!flgDrawer)
					{
						// Sets the new DataRow
						drNewPrinter = dataTableDevice.NewRow();

						if (psDrawer1.Port != "NET:")
						{
							drNewPrinter["HardwarePath"] = psDrawer1.Port;
						}
						else
						{
							// A network drawer's HardwarePath uses PrinterID, not its own key,
							// which ties it to the printer's address entry.
							drNewPrinter["HardwarePath"] = psDrawer1.IP_Addr + "_" + psDrawer1.PrinterID;
						}

						if (drServiceObject[j]["ServiceObject_Id"] != null)
						{
							drNewPrinter["ServiceObject_Id"] = drServiceObject[j]["ServiceObject_Id"].ToString();
						}
						else
						{
							// Set the service object Id
							drNewPrinter["ServiceObject_Id"] = drs["ServiceObject_Id"].ToString();
						}
						// Add DataRow to DataTable
						dataTableDevice.Rows.Add(drNewPrinter);
					}
					// Create Device table 
					deviceID = psDrawer1.FindDeviceId(dataSetXML);
					// Update the drawer device data
					psDrawer1.UpdateDataSet(dataSetXML, deviceID);

					log = "";

					// As with the printer, only the last logical drawer name is used.
					foreach (String str2 in psDrawer1.LogicalDrawer)
					{
						log = str2;
					}

					// When there is no table
					if (logicalName == null)
					{
						logicalName = new DataTable("LogicalName");

						DataColumn dc = logicalName.Columns.Add("Name");
						dc.ColumnMapping = MappingType.Attribute;
						DataColumn dc2 = logicalName.Columns.Add("Device_Id");
						dc2.ColumnMapping = MappingType.Hidden;
						dc2.DataType = typeof(int);

						// Adds the LogicalName data table to the DataSet
						// when the Table doesn't exist while loading XML
						DtXml.Tables.Add(logicalName);

						// Set the LogicalName table data
						DataRow dr = logicalName.NewRow();
						dr["Name"] = log;
						dr["Device_Id"] = deviceID.ToString();

						// Adds the record to the Test data table
						logicalName.Rows.Add(dr);

						// Creates the relation between parent 'Device' table 
						// and the child 'LogicalName' table
						DataRelation relation = DtXml.Relations.Add("Device_Relation",
																	DtXml.Tables["Device"].Columns["Device_Id"],
																	DtXml.Tables["LogicalName"].Columns["Device_Id"]);
						relation.Nested = true;
					}
					// When there is a table
					else
					{
						DataRow[] drLog = logicalName.Select("Device_Id = " + deviceID);

						// LogicalName table,same deviceID data when there is,it updates DataRow
						// When there is no record
						if (drLog.Length > 0)
						{
							psDrawer1.LogicalDrawer.RemoveAt(psDrawer1.LogicalDrawer.Count - 1);
							psDrawer1.LogicalDrawer.Add(log);
							drLog[drLog.Length - 1]["Name"] = log;
						}
						// Does not exist and add item
						else
						{
							DataRow dr = logicalName.NewRow();
							dr["Name"] = log;
							dr["Device_Id"] = deviceID.ToString();

							// Adds the record to the Test data table
							logicalName.Rows.Add(dr);
						}
					}

					// Add the psDrawer1 to the collection
					DrawerData drData;
					// The drawer is listed only once per key, even when the Device row already
					// existed.
					drData = POSDevice.GetSelectedDrawer(psDrawer1.Key);
					if (drData == null)
					{
						POSDevice.DrawerList.Add(psDrawer1);
					}
					// Release drawer 2, in case it had been given memory
					if (psDrawer2 != null)
					{
						// With one drawer, the second object from the dialog is dropped and never
						// stored.
						psDrawer2 = null;
					}
				}
				// When have two cash drawer
				else if (numDrawer == 2)
				{
					// Sets the drawer 1
					CopyPrinterDataToDrawer(psPrinter, psDrawer1, "1");

					readXml = Rdxml;
					dataSetXML = DtXml;

					// Sets the POS Device name,LogicalName and HardwarePath to drawer data
					flg = false;
					dataTableServiceObject = dataSetXML.Tables["ServiceObject"];
					dataTableDevice = dataSetXML.Tables["Device"];

					j = 0;
					drServiceObject = dataTableServiceObject.Select();
					drs = dataTableServiceObject.NewRow();

					// Search a "CTCashDrawer1" table
					for (j = 0; j < dataTableServiceObject.Rows.Count; j++)
					{
						if (drServiceObject[j]["Type"].ToString() == "CashDrawer" &&
						   drServiceObject[j]["Name"].ToString() == psDrawer1.ServiceObjectName)
						{
							flg = true;
							break;
						}
					}

					if (flg == false)
					{
						// Set table data in PrinterList
						drs["Type"] = "CashDrawer";
						drs["Name"] = psDrawer1.ServiceObjectName;
						drs["PointOfServiceConfig_Id"] = 0; // Set the 0 coz POS for .NET Serbaial Driver only.
						// Add DataRow to DataTable
						dataTableServiceObject.Rows.Add(drs);
						// Get the DataRow value
						drServiceObject = dataTableServiceObject.Select();
					}

					// policy: CTCashDrawer1...
					DataRow[] drs2 = dataTableServiceObject.Select("Type = 'CashDrawer' and Name = 'CTCashDrawer1'");
					String str = drs2[0]["ServiceObject_Id"].ToString();
					DataRow[] drNewDrawer = dataTableDevice.Select("ServiceObject_Id = " + str);

					// Migration: same model checking in device table
					bool flgDrawer = false;
					// The DeviceName properties are read again because the drawer 1 block can have
					// added rows.
					cts310Property = dataTableProperty.Select("Name = 'DeviceName'");
					foreach (DataRow dr2 in cts310Property)
					{
						if (dr2["Value"].ToString() == psDrawer1.Key)
						{
							flgDrawer = true;
							break;
						}
					}
					if (!flgDrawer)
					{
						// Set the table data in PrinterList
						drNewPrinter = dataTableDevice.NewRow();

						if (psDrawer1.Port != "NET:")
						{
							drNewPrinter["HardwarePath"] = psDrawer1.Port;
						}
						else
						{
							drNewPrinter["HardwarePath"] = psDrawer1.IP_Addr + "_" + psDrawer1.PrinterID;
						}


						if (drServiceObject[j]["ServiceObject_Id"] != null)
						{
							drNewPrinter["ServiceObject_Id"] = drServiceObject[j]["ServiceObject_Id"].ToString();
						}
						else
						{
							// Set the service object Id
							drNewPrinter["ServiceObject_Id"] = drs["ServiceObject_Id"].ToString();
						}
						// Add DataRow to DataTable
						dataTableDevice.Rows.Add(drNewPrinter);
					}
					// Create Device table for CTCashDrawer1
					deviceID = psDrawer1.FindDeviceId(dataSetXML);
					// Update the drawer device data
					psDrawer1.UpdateDataSet(dataSetXML, deviceID);

					log = "";

					foreach (String str2 in psDrawer1.LogicalDrawer)
					{
						log = str2;
					}

					// When there is no table
					if (logicalName == null)
					{
						logicalName = new DataTable("LogicalName");

						DataColumn dc = logicalName.Columns.Add("Name");
						dc.ColumnMapping = MappingType.Attribute;
						DataColumn dc2 = logicalName.Columns.Add("Device_Id");
						dc2.ColumnMapping = MappingType.Hidden;
						dc2.DataType = typeof(int);

						// Adds the LogicalName data table to the DataSet
						// when the Table doesn't exist while loading XML
						DtXml.Tables.Add(logicalName);

						// Set the LogicalName table data
						DataRow dr = logicalName.NewRow();
						dr["Name"] = log;
						dr["Device_Id"] = deviceID.ToString();

						// Adds the record to the Test data table
						logicalName.Rows.Add(dr);

						// Creates the relation between parent 'Device' table 
						// and the child 'LogicalName' table
						DataRelation relation = DtXml.Relations.Add("Device_Relation",
																	DtXml.Tables["Device"].Columns["Device_Id"],
																	DtXml.Tables["LogicalName"].Columns["Device_Id"]);
						relation.Nested = true;
					}
					// When there is a table
					else
					{
						DataRow[] drLog = logicalName.Select("Device_Id = " + deviceID);

						// LogicalName table,same deviceID data when there is,it updates DataRow
						// When there is no record
						if (drLog.Length > 0)
						{
							psDrawer1.LogicalDrawer.RemoveAt(psDrawer1.LogicalDrawer.Count - 1);
							psDrawer1.LogicalDrawer.Add(log);
							drLog[drLog.Length - 1]["Name"] = log;
						}
						// Does not exist and add item
						else
						{
							DataRow dr = logicalName.NewRow();
							dr["Name"] = log;
							dr["Device_Id"] = deviceID.ToString();

							// Adds the record to the Test data table
							logicalName.Rows.Add(dr);
						}
					}

					// Add the psDrawer1 to the collection
					DrawerData drData;
					drData = POSDevice.GetSelectedDrawer(psDrawer1.Key);
					if (drData == null)
					{
						POSDevice.DrawerList.Add(psDrawer1);
					}
					// Sets the drawer 2
					CopyPrinterDataToDrawer(psPrinter, psDrawer2, "2");

					// Sets the POS Device name,LogicalName and HardwarePath to drawer data
					flg = false;
					dataTableServiceObject = dataSetXML.Tables["ServiceObject"];
					dataTableDevice = dataSetXML.Tables["Device"];

					j = 0;
					drServiceObject = dataTableServiceObject.Select();
					drs = dataTableServiceObject.NewRow();

					// Search a "CTCashDrawer2" table
					for (j = 0; j < dataTableServiceObject.Rows.Count; j++)
					{
						if (drServiceObject[j]["Type"].ToString() == "CashDrawer" &&
						   drServiceObject[j]["Name"].ToString() == psDrawer2.ServiceObjectName)
						{
							flg = true;
							break;
						}
					}

					if (flg == false)
					{
						// Set the table data in PrinterList
						drs["Type"] = "CashDrawer";
						drs["Name"] = psDrawer2.ServiceObjectName;
						drs["PointOfServiceConfig_Id"] = 0; // Set the 0 coz POS for .NET Serbaial Driver only.
						// Add DataRow to DataTable
						dataTableServiceObject.Rows.Add(drs);
						// Get the DataRow value
						drServiceObject = dataTableServiceObject.Select();
					}

					// policy: CTCashDrawer2...
					drs2 = dataTableServiceObject.Select("Type = 'CashDrawer' and Name = 'CTCashDrawer2'");
					str = drs2[0]["ServiceObject_Id"].ToString();
					drNewDrawer = dataTableDevice.Select("ServiceObject_Id = " + str);
					flgDrawer = false;
					cts310Property = dataTableProperty.Select("Name = 'DeviceName'");
					foreach (DataRow dr2 in cts310Property)
					{
						if (dr2["Value"].ToString() == psDrawer2.Key)
						{
							flgDrawer = true;
							break;
						}
					}
					if (!flgDrawer)
					{
						// Set the table data in PrinterList
						drNewPrinter = dataTableDevice.NewRow();

						if (psDrawer2.Port != "NET:")
						{
							drNewPrinter["HardwarePath"] = psDrawer2.Port;
						}
						else
						{
							drNewPrinter["HardwarePath"] = psDrawer2.IP_Addr + "_" + psDrawer2.PrinterID;
						}


						if (drServiceObject[j]["ServiceObject_Id"] != null)
						{
							drNewPrinter["ServiceObject_Id"] = drServiceObject[j]["ServiceObject_Id"].ToString();
						}
						else
						{
							// Set the service object Id
							drNewPrinter["ServiceObject_Id"] = drs["ServiceObject_Id"].ToString();
						}
						// Add DataRow to DataTable
						dataTableDevice.Rows.Add(drNewPrinter);
					}
					// Create Device table for CTCashDrawer2
					deviceID = psDrawer2.FindDeviceId(DtXml);
					// Update the drawer device data
					psDrawer2.UpdateDataSet(DtXml, deviceID);

					log = "";

					foreach (String str2 in psDrawer2.LogicalDrawer)
					{
						log = str2;
					}

					// When there is no table
					if (logicalName == null)
					{
						logicalName = new DataTable("LogicalName");

						DataColumn dc = logicalName.Columns.Add("Name");
						dc.ColumnMapping = MappingType.Attribute;
						DataColumn dc2 = logicalName.Columns.Add("Device_Id");
						dc2.ColumnMapping = MappingType.Hidden;
						dc2.DataType = typeof(int);

						// Adds the LogicalName data table to the DataSet
						// when the Table doesn't exist while loading XML
						DtXml.Tables.Add(logicalName);

						// Set the LogicalName table data
						DataRow dr = logicalName.NewRow();
						dr["Name"] = log;
						dr["Device_Id"] = deviceID.ToString();

						// Adds the record to the Test data table
						logicalName.Rows.Add(dr);

						// Creates the relation between parent 'Device' table 
						// and the child 'LogicalName' table
						DataRelation relation = DtXml.Relations.Add("Device_Relation",
																	DtXml.Tables["Device"].Columns["Device_Id"],
																	DtXml.Tables["LogicalName"].Columns["Device_Id"]);
						relation.Nested = true;
					}
					// When there is a table
					else
					{
						DataRow[] drLog = logicalName.Select("Device_Id = " + deviceID);

						// LogicalName table,same deviceID data when there is,it updates DataRow
						// When there is no record
						if (drLog.Length > 0)
						{
							psDrawer2.LogicalDrawer.RemoveAt(psDrawer2.LogicalDrawer.Count - 1);
							psDrawer2.LogicalDrawer.Add(log);
							drLog[drLog.Length - 1]["Name"] = log;
						}
						// Does not exist and add item
						else
						{
							DataRow dr = logicalName.NewRow();
							dr["Name"] = log;
							dr["Device_Id"] = deviceID.ToString();

							// Adds the record to the Test data table
							logicalName.Rows.Add(dr);
						}
					}

					// Add the psDrawer2 to the collection
					drData = POSDevice.GetSelectedDrawer(psDrawer2.Key);
					if (drData == null)
					{
						POSDevice.DrawerList.Add(psDrawer2);
					}
				}

				// Update of TreeView is done
				tree.Nodes.Clear();
				RefreshTree();

				// Select a newly added printer node
				selectTreeNodePrinter(log);

				// Update a menu item and tool strip button 
				saveToolStripMenuItem.Enabled = true;
				// The store has changed, so save and restore are enabled.
				restoreToolStripMenuItem.Enabled = true;
				toolStripButtonSave.Enabled = true;
			}
			else
			{
				// Release memory of all classes
				psPrinter = null;
				psDrawer1 = null;
				psDrawer2 = null;
			}
			PrinterList.Dispose();
		}

		/// <summary>
		/// Select a PrinterNode
		/// </summary>
		/// <param name="logicalName">Logical Name</param>
		private void selectTreeNodePrinter(String logicalName)
		{
			// The printer nodes are taken to be under the first child of the root; each of them
			// holds logical-name children. A tree with fewer levels throws
			// ArgumentOutOfRangeException.
			IEnumerator ie2 = tree.Nodes[0].Nodes[0].Nodes.GetEnumerator();
			while (ie2.MoveNext())
			{
				TreeNode printer = ie2.Current as TreeNode;
				IEnumerator ie = printer.Nodes.GetEnumerator();
				while (ie.MoveNext())
				{
					TreeNode logical = ie.Current as TreeNode;
					if (logical.Text == logicalName)
					{
						tree.SelectedNode = logical;
						// The break leaves only the inner loop, so the outer loop goes on and the
						// last match wins when names repeat.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Select a DrawerNode
		/// </summary>
		/// <param name="logicalName">Logical Name</param>
		private void selectTreeNodeDrawer(String logicalName)
		{
			// The drawer nodes are under the root's second child, next to the printer group at
			// index 0.
			IEnumerator ie2 = tree.Nodes[0].Nodes[1].Nodes.GetEnumerator();
			while (ie2.MoveNext())
			{
				TreeNode printer = ie2.Current as TreeNode;
				IEnumerator ie = printer.Nodes.GetEnumerator();
				while (ie.MoveNext())
				{
					TreeNode logical = ie.Current as TreeNode;
					if (logical.Text == logicalName)
					{
						tree.SelectedNode = logical;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Update a port name which can be set and I/O check box  
		/// </summary>
		private void RefreshPortBox()
		{

			// Clears to combo box of the port number
			cbPort.Items.Clear();

			// Any failure while listing ports leaves the combo box empty and shows no message.
			try
			{
				// Acquires a port name which can be set from POSDeviceList
				List<String> portName = POSDevice.GetPortList();

				// Display a port name which can be set in combo box
				foreach (String str in portName)
				{
					cbPort.Items.Add(str);
				}
			}
			catch
				// Doesn't display an MessageBox when a port name is no
				// when "port name which can be set" is not got
			{
			}
		}

		/// <summary>
		/// Sets a TextBox fo set the default property
		/// </summary>
		public void LoadProperties()
		{

			// Update a port name which can be set and I/O check box
			RefreshPortBox();

			// Clears each combo box
			cbHandShake.Items.Clear();
			// These lists are rebuilt on each call, so calling twice does not repeat items.
			cbHandShake.Items.Add("DTR/DSR");
			cbHandShake.Items.Add("Xon/Xoff");

			cbParity.Items.Clear();
			cbParity.Items.Add("None");
			cbParity.Items.Add("Odd");
			cbParity.Items.Add("Even");

			cbSignalTime.Items.Clear();
			cbSignalTime.Items.Add("1");
			cbSignalTime.Items.Add("2");
			cbSignalTime.Items.Add("3");
			cbSignalTime.Items.Add("4");
			cbSignalTime.Items.Add("5");
			cbSignalTime.Items.Add("6");
			cbSignalTime.Items.Add("7");
			cbSignalTime.Items.Add("8");

			cbStatusBackInterval.Items.Clear();
			cbStatusBackInterval.Items.Add("100");
			cbStatusBackInterval.Items.Add("200");
			cbStatusBackInterval.Items.Add("300");
			cbStatusBackInterval.Items.Add("400");
			cbStatusBackInterval.Items.Add("500");
			cbStatusBackInterval.Items.Add("600");
			cbStatusBackInterval.Items.Add("700");
			cbStatusBackInterval.Items.Add("800");
			cbStatusBackInterval.Items.Add("900");

			cbWriteTimeout.Items.Clear();
			cbWriteTimeout.Items.Add("5000");
			cbWriteTimeout.Items.Add("6000");
			cbWriteTimeout.Items.Add("7000");
			cbWriteTimeout.Items.Add("8000");
			cbWriteTimeout.Items.Add("9000");
			cbWriteTimeout.Items.Add("10000");
			cbWriteTimeout.Items.Add("15000");
			// The timeout choices jump from 15000 to 100000 and 1000000; they are passed on as
			// text.
			cbWriteTimeout.Items.Add("100000");
			cbWriteTimeout.Items.Add("150000");
			cbWriteTimeout.Items.Add("1000000");

			cbWriteBuffer.Items.Clear();
			// 0 is offered first, before the other buffer sizes.
			cbWriteBuffer.Items.Add("0");
			cbWriteBuffer.Items.Add("512");
			cbWriteBuffer.Items.Add("1024");
			cbWriteBuffer.Items.Add("2048");
			cbWriteBuffer.Items.Add("3072");
			cbWriteBuffer.Items.Add("4096");
		}

		/// <summary>
		/// Closes the main window when "Exit" menu is selected
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void exitEToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Display an "About" when "About this controller" menu is selected
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		private void aboutConfigrationUtilityToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AboutBox Abt = new AboutBox();

			Abt.SetForm(this);
			Abt.ShowDialog();
			Abt.Dispose();
		}

		/// <summary>
		/// Displays an "OptionSet" when "OptionSet" menu is selected
		/// <param name="sender">object</param>
		/// <param name="e">EventArgs</param>
		/// </summary>
		private void settingOptionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			UpdatePath updatePath = new UpdatePath();
			// Sets the file path acquired as a string
			PrinterData pd = new PrinterData();
			// The path read from the configuration tool file is given to the dialog for display
			// and editing.
			String filePath = pd.ReadConfToolExe();

			updatePath.SetDeviceObject(filePath);
			updatePath.SetForm(this);

			updatePath.ShowDialog();
			updatePath.Dispose();
		}

		/// <summary>
		/// Display a ChangeLog when "ChangeLog" is selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void settingLogsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ChangeLogs changeLogs = new ChangeLogs();
			changeLogs.SetForm(this);

			// This reads SelectedNode.Text with no null check, so a node must be selected; the
			// menu is enabled only for level-3 nodes.
			changeLogs.SetLogicalName(tree.SelectedNode.Text);

			// Which device is edited depends on which selected object owns the node's logical
			// name. When neither owns it, no dialog is shown and DialogResult stays None.
			if (SelectedPrinter != null && SelectedPrinter.LogicalPrinter.Contains(tree.SelectedNode.Text))
			{
				changeLogs.SetPrinterflg(true);
				changeLogs.Printer = SelectedPrinter;

				changeLogs.ShowDialog();
			}
			else if (SelectedDrawer != null && SelectedDrawer.LogicalDrawer.Contains(tree.SelectedNode.Text))
			{
				changeLogs.SetPrinterflg(false);
				changeLogs.Drawer = SelectedDrawer;

				changeLogs.ShowDialog();
			}

			// When changeLog form is finished by OK button
			if (changeLogs.DialogResult == DialogResult.OK)
			{
				int dID;
				bool printerflg = changeLogs.GetPrinterflg();
				// The flag comes back from the dialog, so the device that was edited is the one
				// updated.
				if (printerflg)
				{
					// Acquires the FindDeviceId compare with XmlData
					dID = SelectedPrinter.FindDeviceId(DtXml);
					// Update settings value in xdoc
					SelectedPrinter.UpdateLogLevel(DtXml, dID);
					SelectedPrinter.UpdateLogSize(DtXml, dID);
					SelectedPrinter.UpdateLogFilePath(DtXml, dID);
				}
				else
				{
					// Acquires the FindDeviceId compare with XmlData
					dID = SelectedDrawer.FindDeviceId(DtXml);
					// Update settings value in xdoc
					SelectedDrawer.UpdateLogLevel(DtXml, dID);
					SelectedDrawer.UpdateLogSize(DtXml, dID);
					SelectedDrawer.UpdateLogFilePath(DtXml, dID);
				}
				// Update a save of menu bar
				saveToolStripMenuItem.Enabled = true;
				restoreToolStripMenuItem.Enabled = true;
				toolStripButtonSave.Enabled = true;
			}
			changeLogs.Dispose();
		}

		/// <summary>
		/// Occurs after a tree node is selected.
		/// </summary>
		/// <param name="sender">object</param>
		/// <param name="e">TreeViewEventArgs</param>
		private void tree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			String LogicalName = null;

			// When a node of TreeView exist
			if (tree.SelectedNode != null)
			{
				// Acquires the node name of selected TreeView
				LogicalName = tree.SelectedNode.Text;
			}
			// The title uses SelectedNode.Text without the null check above, so a null selection
			// throws here.
			String title = "POS for .NET Configuration Utility - ";
			title += tree.SelectedNode.Text;
			this.Text = title;

			// Disable all parts
			cbPort.Enabled = false;
			cbBaudRate.Enabled = false;
			cbParity.Enabled = false;
			cbHandShake.Enabled = false;
			cbStatusBackInterval.Enabled = false;
			cbWriteTimeout.Enabled = false;
			cbWriteBuffer.Enabled = false;
			chkCheckResponse.Enabled = false;
			chkMapResolution.Enabled = false;
			rdNVram.Enabled = false;
			rdRasterImage.Enabled = false;
			cbModel.Enabled = false;
			cbColumns.Enabled = false;
			cbLanguageModel.Enabled = false;
			cbCodeSet.Enabled = false;
			cbSignalTime.Enabled = false;
			chkPin3.Enabled = false;
			rdHighPin.Enabled = false;
			rdLowPin.Enabled = false;
			btnUpdate.Enabled = false;
			txtIPAddr.Visible = false;
			txtPortNo.Visible = false;

			// Disable all menu
			addCashDrawerToolStripMenuItem.Enabled = false;
			deleteAllToolStripMenuItem.Enabled = false;
			deleteToolStripMenuItem.Enabled = false;
			modifyDeviceToolStripMenuItem.Enabled = false;
			testPrinterToolStripMenuItem.Enabled = false;
			testDrawerToolStripMenuItem.Enabled = false;
			settingLogsToolStripMenuItem.Enabled = false;

			// Disabled of all context-menu
			addCashDrawerContextMenuItem.Enabled = false;
			modifyDeviceContextMenuItem.Enabled = false;
			deleteContextMenuItem.Enabled = false;
			testPrinterContextMenuItem.Enabled = false;
			testDrawerContextMenuItem.Enabled = false;
			toolStripButtonAddNewCashDrawer.Enabled = false;
			toolStripButtonDelete.Enabled = false;
			toolStripButtonModify.Enabled = false;


			// Create a PrinterData class
			int dID = 0;
			String str = tree.SelectedNode.Text;
			POSDeviceList posDevice = POSDevice;
			PrinterData psData = null;
			DrawerData drData = null;

			// Both lookups share dID; when a name matches both kinds, the value from the drawer
			// lookup is what remains.
			psData = posDevice.IsLogicalPrinterExist(str, ref dID);
			drData = posDevice.IsLogicalDrawerExist(str, ref dID);

			// When Node is a printer
			if (psData != null && tree.SelectedNode.Level == 3)
			{
				// Saved to Selected Printer
				SelectedPrinter = psData;

				// Saved old IP Address and port number
				OldIP_Addr = psData.IP_Addr;
				OldPort = psData.Port;

				// Displays a property
				SetPrinterProperties(psData);

				// Can select 'Add CashDrawer' menu to printer
				addCashDrawerToolStripMenuItem.Enabled = true;
				// Can select 'delete' menu to printer and drawer and all device
				deleteToolStripMenuItem.Enabled = true;
				// Enable a 'Test Printer' when a printer test is available
				if (MethodPrinterTest != null)
				{
					testPrinterToolStripMenuItem.Enabled = true;
					testPrinterContextMenuItem.Enabled = true;
				}
				// Enabled 'Add CashDrawer' of context menu
				addCashDrawerContextMenuItem.Enabled = true;
				toolStripButtonAddNewCashDrawer.Enabled = true;
				deleteContextMenuItem.Enabled = true;
				toolStripButtonDelete.Enabled = true;
				// Set to be enabled that which can be changed
				cbPort.Enabled = true;
				cbStatusBackInterval.Enabled = true;
				cbWriteTimeout.Enabled = true;
				cbWriteBuffer.Enabled = true;
				cbLanguageModel.Enabled = true;
				cbCodeSet.Enabled = true;
				rdNVram.Enabled = true;
				rdRasterImage.Enabled = true;
				chkMapResolution.Enabled = true;
				// Set to be disabled of serial only setting when there is no port of serial
				if (psData.Port.StartsWith("COM"))
				{
					cbBaudRate.Enabled = true;
					cbHandShake.Enabled = true;
					cbParity.Enabled = true;
				}
				else if (psData.Port.StartsWith("NET"))
				{
					btnUpdate.Enabled = true;
					txtIPAddr.Visible = true;
					txtIPAddr.Text = CheckIP_Addr(psData);
					txtPortNo.Visible = true;
					txtPortNo.Text = psData.PortNo;
				}

				cbModel.Enabled = true;
				cbColumns.Enabled = true;

				// It is effective at the following Key, setting a checkbox for ResponseCheck property
				if (SelectedPrinter.CompareKeyModel("CT-S310II") == true ||
				   SelectedPrinter.CompareKeyModel("CT-S401") == true ||
				   SelectedPrinter.CompareKeyModel("CT-S801") == true ||
				   SelectedPrinter.CompareKeyModel("CT-S851") == true ||
				   SelectedPrinter.CompareKeyModel("CT-S601") == true ||
				   SelectedPrinter.CompareKeyModel("CT-S651") == true)
				{
					chkCheckResponse.Enabled = true;
				}
			}

			// Node is a drawer
			if (drData != null && tree.SelectedNode.Level == 3)
			{
				// Get Printer data of Cash drawer
				string logNames = null;
				PrinterData printData = POSDevice.GetSelectPrinter(drData.PrinterID);
				if (printData != null)
				{
					// The last logical name of the owning printer is added to the title after the
					// drawer's name.
					foreach (String str2 in printData.LogicalPrinter)
					{
						logNames = str2;
					}

					// Combining logical names to set as a title
					title = title + " / " + logNames;
					// Set the title on Main window
					this.Text = title;
				}

				// Saved to Selected Drawer
				SelectedDrawer = drData;

				// Displays a property
				SetDrawerProperties(drData);

				// Can select 'delete' menu to printer and drawer
				deleteToolStripMenuItem.Enabled = true;
				// Enable a 'Test Drawer' when a drawer test is available
				if (MethodDrawerTest != null)
				{
					testDrawerToolStripMenuItem.Enabled = true;
					testDrawerContextMenuItem.Enabled = true;
				}
				deleteContextMenuItem.Enabled = true;
				toolStripButtonDelete.Enabled = true;
				chkPin3.Enabled = true;
				cbSignalTime.Enabled = true;
				// The PIN3 choice can be made only while capStatus is on; otherwise both radio
				// buttons stay off.
				if (drData.CapStatus == (int)DeviceObject.capStatus.capStatus)
				{
					chkPin3.Checked = true;

					rdHighPin.Enabled = true;
					rdLowPin.Enabled = true;
					// Checks the PIN3 by when capstatus PIN3 was off
					if (drData.Pin3 == (int)DeviceObject.pin3Number.lowPin)
					{
						rdLowPin.Checked = true;
					}
					else
					{
						rdHighPin.Checked = true;
					}
				}
				else
				{
					chkPin3.Checked = false;
					rdHighPin.Enabled = false;
					rdLowPin.Enabled = false;
				}
			}

			// Once any printer exists, adding a drawer and Delete All are enabled for every node,
			// not only for printer nodes.
			if (POSDevice.DeviceList.Count != 0)
			{
				// Can select 'Add CashDrawer' menu to printer or drawer
				addCashDrawerToolStripMenuItem.Enabled = true;
				// Can select 'Delete All' menu
				deleteAllToolStripMenuItem.Enabled = true;
				// Enabled 'Add CashDrawer' of context menu
				addCashDrawerContextMenuItem.Enabled = true;
				toolStripButtonAddNewCashDrawer.Enabled = true;

				// When you select the second layer node (probably, 'CTPrinter1', 'CTCashDrawer1')
				if (tree.SelectedNode.Level == 3)
				{
					// Can select 'Modify' menu to both device if there is not printer
					modifyDeviceToolStripMenuItem.Enabled = true;
					// Enabled 'Modigy' of context menu
					modifyDeviceContextMenuItem.Enabled = true;
					toolStripButtonModify.Enabled = true;

					// Can select 'Delete' menu only normal and delete from Node
					deleteToolStripMenuItem.Enabled = true;
					// Enabled 'Delete' of context menu
					deleteContextMenuItem.Enabled = true;
					toolStripButtonDelete.Enabled = true;

					// Can select 'Setting Log' menu only normal and delete from Node
					settingLogsToolStripMenuItem.Enabled = true;
				}
			}
		}
	}
}
