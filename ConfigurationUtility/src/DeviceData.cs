/*
 * Keeps one device's settings in public fields, fills them from a DataSet and writes them back to
 * it. ReadDataSetDeviceValue scans the Property table for name/value rows whose Device_Id matches.
 * It then uses the Device table to find that device's ServiceObject_Id, and the ServiceObject
 * table to turn that id into a name. UpdateDeviceDataSet calls one helper per property. Each
 * helper upserts a single Property row for the device: it changes the first row with that name and
 * Device_Id, or adds a row when none exists. Fields the DataSet does not mention keep the
 * constructor's defaults.
 */
using System;
using System.Data;

namespace ConfigurationUtility
{
	[Serializable]
		public class DeviceData
	{
		/// <summary>
		/// Defaults for IP_Addr and PortNo, kept as strings because ReadDataSetDeviceValue casts
		/// the stored values for both to string.
		/// </summary>
		public const string OposToolInitIpAddr = "0.0.0.0";
		public const string OposToolInitPortNo = "9100";

		public int WriteTimeout;
		public int WriteBuffer;
		public int StatusBackInterval;
		public string Service;
		public int DeviceType;
		public string Port;
		public int HandShake;
		public int Parity;
		public string IP_Addr;
		public string PortNo;
		public string Default;
		public string PhysicalDeviceID;
		public string Key;
		public int BaudRate;
		public string ServiceObjectName;
		public ReadXml Rdxml;

		/// <summary>
		/// These values stay in place for every property the DataSet lacks, since
		/// ReadDataSetDeviceValue only assigns fields whose rows it finds.
		/// </summary>
		public DeviceData()
		{
			Key = "";
			PhysicalDeviceID = "";
			WriteTimeout = 5000;
			WriteBuffer = 3072;
			StatusBackInterval = 200;
			DeviceType = 0;
			Port = "LPT1:";
			ServiceObjectName = "";
			BaudRate = 19200;
			HandShake = 1;
			Parity = 0;
			Default = "";
			IP_Addr = OposToolInitIpAddr;
			PortNo = OposToolInitPortNo;
		}

		~DeviceData()
		{
		}

		/// <summary>
		/// Fills the fields for deviceID in three passes that must run in this order, because the
		/// second pass produces the ServiceObject_Id that the third one looks up. When several rows
		/// match in a pass, the last row read wins.
		/// </summary>
		public void ReadDataSetDeviceValue(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable dtDevice = dSet.Tables["ServiceObject"];
			DataTable ndt = dSet.Tables["Device"];
			DataTable dtProperty = dSet.Tables["Property"];
			int serviceObject_Id = 0;

			foreach (DataRow kvp in dtProperty.Rows)
			{
				// Device_Id is compared as text here, so this pass works whether the column holds
				// numbers or strings; the later passes cast it to int instead.
				if (kvp["Device_Id"].ToString() == deviceID.ToString())
				{
					if (kvp["Name"].ToString() == "PhysicalDeviceID")
					{
						PhysicalDeviceID = kvp["Value"].ToString();
					}
					else if (kvp["Name"].ToString() == "DeviceName")
					{
						Key = kvp["Value"].ToString();
					}
					else if (kvp["Name"].ToString() == "WriteTimeout")
					{
						// int.TryParse writes 0 to the field when parsing fails. A non-numeric
						// value such as "abc" therefore replaces the default 5000 with 0 rather
						// than keeping it, and the same holds for the other TryParse branches.
						int.TryParse(kvp["Value"].ToString(), out WriteTimeout);
					}
					else if (kvp["Name"].ToString() == "WriteBuffer")
					{
						int.TryParse(kvp["Value"].ToString(), out WriteBuffer);
					}
					else if (kvp["Name"].ToString() == "StatusBackInterval")
					{
						int.TryParse(kvp["Value"].ToString(), out StatusBackInterval);
					}
					else if (kvp["Name"].ToString() == "Service")
					{
						Service = kvp["Value"].ToString();
					}
					else if (kvp["Name"].ToString() == "Port")
					{
						// The direct cast requires a string cell; a DBNull or numeric value throws
						// InvalidCastException, whereas the ToString branches accept any cell.
						Port = (string)kvp["Value"];
					}
					else if (kvp["Name"].ToString() == "BaudRate")
					{
						int.TryParse(kvp["Value"].ToString(), out BaudRate);
					}
					else if (kvp["Name"].ToString() == "HandShake")
					{
						int.TryParse(kvp["Value"].ToString(), out HandShake);
					}
					else if (kvp["Name"].ToString() == "Parity")
					{
						int.TryParse(kvp["Value"].ToString(), out Parity);
					}
					else if (kvp["Name"].ToString() == "IP_Addr")
					{
						IP_Addr = (string)kvp["Value"];
					}
					else if (kvp["Name"].ToString() == "PortNo")
					{
						PortNo = (string)kvp["Value"];
					}
				}
			}
			foreach (DataRow kvp in ndt.Rows)
			{
				// The unboxing cast needs Device_Id in the Device table to hold Int32 values. If
				// no row matches, serviceObject_Id stays 0 and the next pass searches for service
				// object 0.
				if ((int)kvp["Device_Id"] == deviceID)
				{
					int.TryParse(kvp["ServiceObject_Id"].ToString(), out serviceObject_Id);
				}
			}
			foreach (DataRow kvp in dtDevice.Rows)
			{
				if ((int)kvp["ServiceObject_Id"] == serviceObject_Id)
				{
					// If no service object matches, ServiceObjectName keeps its earlier value,
					// which is the empty string after construction.
					ServiceObjectName = (string)kvp["Name"];
				}
			}
		}

		/// <summary>
		/// Writes ten properties for deviceID into the Property table through the helpers below.
		/// Each helper either updates an existing row or appends one, so calling this twice adds no
		/// duplicate rows.
		/// </summary>
		public void UpdateDeviceDataSet(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;

			UpdateDeviceName(dSet, deviceID);
			UpdatePhysicalDeviceID(dSet, deviceID);
			UpdateWriteTimeout(dSet, deviceID);
			UpdateWriteBuffer(dSet, deviceID);
			UpdateStatusBackInterval(dSet, deviceID);
			UpdateService(dSet, deviceID);
			UpdateBaudRate(dSet, deviceID);
			UpdateHandShake(dSet, deviceID);
			UpdateParity(dSet, deviceID);
			UpdatePortNo(dSet, deviceID);
		}

		/// <summary>
		/// Upserts the DeviceName row from Key, the same name ReadDataSetDeviceValue maps back into
		/// Key. Only the first row matching both name and device is changed; any further duplicates
		/// keep their old values.
		/// </summary>
		private void UpdateDeviceName(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			// Select narrows the table to this property's rows before the device check, so the
			// loop never visits rows of other properties.
			DataRow[] rows = propertyTable.Select("Name = 'DeviceName'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = Key;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				// NewRow only builds a row with the table's schema; it joins the table when
				// Rows.Add runs, and any column not set here takes its default.
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "DeviceName";
				newRow["Value"] = Key;
				propertyTable.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Same upsert as UpdateDeviceName, storing the int field itself as the cell value rather
		/// than formatted text.
		/// </summary>
		public void UpdateWriteTimeout(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'WriteTimeout'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = WriteTimeout;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "WriteTimeout";
				newRow["Value"] = WriteTimeout;
				propertyTable.Rows.Add(newRow);
			}
		}

		public void UpdateWriteBuffer(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'WriteBuffer'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = WriteBuffer;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "WriteBuffer";
				newRow["Value"] = WriteBuffer;
				propertyTable.Rows.Add(newRow);
			}
		}

		public void UpdateStatusBackInterval(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'StatusBackInterval'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = StatusBackInterval;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "StatusBackInterval";
				newRow["Value"] = StatusBackInterval;
				propertyTable.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Service has no constructor default, so unless ReadDataSetDeviceValue found a Service
		/// row, it is null when written here.
		/// </summary>
		public void UpdateService(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'Service'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = Service;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "Service";
				newRow["Value"] = Service;
				propertyTable.Rows.Add(newRow);
			}
		}


		public void UpdateBaudRate(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'BaudRate'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					// The {0,3:d3} format pads the number to at least three digits with leading
					// zeros. BaudRate 19200 stays "19200", while Parity 0 becomes "000" and
					// HandShake 1 becomes "001"; int.TryParse reads these back as 0 and 1.
					row["Value"] = string.Format("{0,3:d3}", BaudRate);
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "BaudRate";
				newRow["Value"] = string.Format("{0,3:d3}", BaudRate);
				propertyTable.Rows.Add(newRow);
			}
		}

		public void UpdateHandShake(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'HandShake'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					// Stored with the same three-digit padding as BaudRate, so the default 1 is
					// written as "001".
					row["Value"] = string.Format("{0,3:d3}", HandShake);
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "HandShake";
				newRow["Value"] = string.Format("{0,3:d3}", HandShake);
				propertyTable.Rows.Add(newRow);
			}
		}

		public void UpdateParity(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'Parity'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = string.Format("{0,3:d3}", Parity);
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "Parity";
				newRow["Value"] = string.Format("{0,3:d3}", Parity);
				propertyTable.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// PortNo is already text, so it is written unchanged, without the padding used for the
		/// numeric fields.
		/// </summary>
		public void UpdatePortNo(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'PortNo'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = PortNo;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "PortNo";
				newRow["Value"] = PortNo;
				propertyTable.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// The empty default is written as well, so a PhysicalDeviceID row exists for the device
		/// after every UpdateDeviceDataSet call.
		/// </summary>
		public void UpdatePhysicalDeviceID(DataSet dataSet, int deviceID)
		{
			DataSet dSet = dataSet;
			DataTable propertyTable = dSet.Tables["Property"];
			bool isFound = false;

			DataRow[] rows = propertyTable.Select("Name = 'PhysicalDeviceID'");
			foreach (DataRow row in rows)
			{
				if ((int)row["Device_Id"] == deviceID)
				{
					row["Value"] = PhysicalDeviceID;
					isFound = true;
					break;
				}
			}

			if (!isFound)
			{
				DataRow newRow = propertyTable.NewRow();
				newRow["Device_Id"] = deviceID;
				newRow["Name"] = "PhysicalDeviceID";
				newRow["Value"] = PhysicalDeviceID;
				propertyTable.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Compares only the part of Key before the first underscore with model. Key "ABC_01" and
		/// model "ABC" return true, and a Key without underscores is compared whole. CompareTo uses
		/// the current culture's rules and returns nonzero for a null model, giving false.
		/// </summary>
		public bool CompareKeyModel(string model)
		{
			string[] key = Key.Split('_');

			if (key[0].CompareTo(model) == 0)
			{
				return true;
			}
			return false;
		}
	}
}
