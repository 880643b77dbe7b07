/*
 * Holds one drawer device's settings and moves them to and from a DataSet built from three tables:
 * ServiceObject, Device (with a HardwarePath per device) and Property (name/value rows keyed by
 * Device_Id). ReadDataSetDrawerValue fills the fields from Property rows. UpdateDataSet writes
 * them back through the Update methods, each of which overwrites the device's row for one name or
 * appends one. FindDeviceId locates a device by service object name and hardware path, which
 * DeleteDrawerfromData relies on. The inherited IP_Addr, Port and ServiceObjectName, together with
 * PrinterID, decide the hardware path: when Port is "NET:" it is IP_Addr + "_" + PrinterID,
 * otherwise Port itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace ConfigurationUtility
{
    /// <summary>
    /// Settings record for one drawer; the constructor gives a new drawer OnTime 5, Pin3 1,
    /// CapStatus 1 and empty strings, which stay in place for any optional property the DataSet
    /// lacks.
    /// </summary>
    [Serializable]
    public class DrawerData : DeviceData
    {
        public string DrawerName;
        /// <summary>
        /// Kept as an int in memory but stored as at least three zero-padded digits by
        /// UpdateOnTime, so 5 is written as "005" and read back as 5.
        /// </summary>
        public int OnTime;
        /// <summary>
        /// Part of the hardware path for network drawers, so changing it changes which Device row
        /// FindDeviceId and the IP/Port updates match.
        /// </summary>
        public string PrinterID;
        public int Pin3;
        public int CapStatus;
        /// <summary>
        /// LogSize, LogFilePath and LogLevel are read only if present; they are written only
        /// through their own Update methods, which UpdateDataSet does not call.
        /// </summary>
        public string LogSize;
        public string LogFilePath;
        public string LogLevel;
        public List<string> LogicalDrawer;

        //Constructor
        public DrawerData()
            : base()
        {
            this.DrawerName = "";
            this.OnTime = 5;
            this.PrinterID = "";
            this.Pin3 = 1;
            this.CapStatus = 1;
            this.LogSize = "";
            this.LogLevel = "";
            this.LogFilePath = "";
            LogicalDrawer = new List<string>();
        }
        
        //Destructor
        ~DrawerData()
        {
        }
        
        /// <summary>
        /// Fills this object for one device: the base fields first, then each drawer property by
        /// filtering Property on Device_Id and Name. DrawerName, OnTime, PrinterID, CapStatus and
        /// Pin3 must each have a row, or indexing [0] throws IndexOutOfRangeException; the numeric
        /// ones must parse as integers, or int.Parse throws FormatException.
        /// </summary>
        public void ReadDataSetDrawerValue(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];
            
            // The inherited device values are read before the drawer properties; if the base read
            // throws, no drawer field is changed.
            ReadDataSetDeviceValue(dataSet, deviceID);
           
            //DrawerName
            DataRow[] drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'DrawerName'");
            // If several rows match, only the first one returned by Select is used.
            this.DrawerName = drawerNameRows[0]["Value"].ToString();
            drawerNameRows = null;
            
            //OnTime
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'OnTime'");
            // Zero-padded text such as "005" parses to 5, so values written by UpdateOnTime
            // round-trip.
            this.OnTime = int.Parse(drawerNameRows[0]["Value"].ToString());
            drawerNameRows = null;

            //PrinterID
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'PrinterID'");
            this.PrinterID = drawerNameRows[0]["Value"].ToString();
            drawerNameRows = null;
            
            //CapStatus
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'CapStatus'");
            this.CapStatus = int.Parse(drawerNameRows[0]["Value"].ToString());
            drawerNameRows = null;
 
            //Pin3
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'Pin3'");
            this.Pin3 = int.Parse(drawerNameRows[0]["Value"].ToString());
            drawerNameRows = null;

            //LogSize
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'LogSize'");
            // The log settings are optional: with no row, the field keeps its current value (empty
            // after construction) instead of throwing.
            if (drawerNameRows.Length!=0)
            {
                this.LogSize = drawerNameRows[0]["Value"].ToString();
            }
            drawerNameRows = null;
            
            //LogFilePath
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'LogFilePath'");
            if (drawerNameRows.Length != 0)
            {
                this.LogFilePath = drawerNameRows[0]["Value"].ToString();
            }
            drawerNameRows = null;

            //LogLevel
            drawerNameRows = dataTableProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'LogLevel'");
            if (drawerNameRows.Length != 0)
            {
                this.LogLevel = drawerNameRows[0]["Value"].ToString();
            }
            drawerNameRows = null;
        }

        /// <summary>
        /// Writes every field back for one device. Base device data goes first, then the drawer
        /// properties, with IP and port last. Both UpdateIpAddr and UpdatePort reset the Device
        /// row's HardwarePath from Port, IP_Addr and PrinterID using the same rule, so the final
        /// path reflects all three current fields.
        /// </summary>
        public void UpdateDataSet(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            UpdateDeviceDataSet(xmlDataSet, deviceID);
            UpdateDrawerName(xmlDataSet, deviceID);
            UpdateOnTime(xmlDataSet, deviceID);
            UpdatePrinterID(xmlDataSet, deviceID);
            UpdateCapStatus(xmlDataSet, deviceID);
            UpdatePin3(xmlDataSet, deviceID);
            UpdateIpAddr(xmlDataSet, deviceID);
            UpdatePort(xmlDataSet, deviceID);
        }

        /// <summary>
        /// Finds the device from the current IP_Addr, Port, PrinterID and ServiceObjectName, then
        /// hands it to ReadXml.DeleteDataSet. FindDeviceId returns 0 when nothing matches, and that
        /// 0 is passed on unchanged.
        /// </summary>
        public void DeleteDrawerfromData(DataSet dataSet)
        {
            DataSet xmlDataSet = dataSet;
            ReadXml read = new ReadXml();
            int deviceID = FindDeviceId(xmlDataSet);
            read.DeleteDataSet(xmlDataSet, deviceID);
        }

        /// <summary>
        /// Upserts the IP_Addr property for the device and, when an existing row is found, also
        /// rewrites the Device row's HardwarePath. For example, with Port "NET:", IP_Addr "X" and
        /// PrinterID "7", the path becomes "X_7".
        /// </summary>
        public void UpdateIpAddr(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableDevice = xmlDataSet.Tables["Device"];
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];
            
            DataRow[] deviceRow;
            bool flag = false;
            DataRow[] ipRows = dataTableProperty.Select("Name = 'IP_Addr'");
            foreach (DataRow row in ipRows)
            {
                // The cast needs Device_Id to hold a boxed int; a value of another type throws
                // InvalidCastException.
                if ((int)row["Device_Id"] == deviceID)
                {
                    //Property
                    row["Value"] = this.IP_Addr;
                    flag = true;

                    // "NET:" marks a network drawer, whose path is built from IP and printer ID
                    // rather than taken from Port.
                    if (this.Port == "NET:")
                    {
                        deviceRow = dataTableDevice.Select("Device_Id = " + deviceID.ToString());
                        // Assumes a Device row exists for deviceID; with none, indexing [0]
                        // throws.
                        deviceRow[0]["HardwarePath"] = this.IP_Addr +"_"+PrinterID;
                    }
                    else
                    {
                        deviceRow = dataTableDevice.Select("Device_Id = " + deviceID.ToString());
                        deviceRow[0]["HardwarePath"] = this.Port;
                    }
                    
                    // Only the first matching property row is updated; duplicates for the same
                    // device are left as they were.
                    break;
                }
            }

            // With no existing row, a new property row is appended, but HardwarePath is not
            // touched on this branch.
            if (flag == false)
            {
                //Property
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "IP_Addr";
                row["Value"] = this.IP_Addr;
                dataTableProperty.Rows.Add(row);
            }
        }

        /// <summary>
        /// Upserts the Port property and, on an existing row, rewrites HardwarePath by the same
        /// rule as UpdateIpAddr. A non-network port such as "COM1" becomes the path itself.
        /// </summary>
        public void UpdatePort(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableDevice = xmlDataSet.Tables["Device"];
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            DataRow[] deviceRow;
            bool flag = false;
            DataRow[] ipRows = dataTableProperty.Select("Name = 'Port'");
            foreach (DataRow row in ipRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    //Property
                    row["Value"] = this.Port;
                    flag = true;

                    if (this.Port != "NET:")
                    {
                        deviceRow = dataTableDevice.Select("Device_Id = " + deviceID.ToString());
                        deviceRow[0]["HardwarePath"] = this.Port;
                    }
                    else
                    {
                        deviceRow = dataTableDevice.Select("Device_Id = " + deviceID.ToString());
                        deviceRow[0]["HardwarePath"] = IP_Addr + "_" + PrinterID;
                    }
                    break;
                }
            }

            if (flag == false)
            {
                //Property
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "Port";
                row["Value"] = this.Port;
                dataTableProperty.Rows.Add(row);
            }
        }

        /// <summary>
        /// Upsert pattern shared by every following Update method. It selects all rows with the
        /// property name, updates the first whose Device_Id equals deviceID and stops; if none
        /// matches, it appends a new Device_Id/Name/Value row.
        /// </summary>
        public void UpdateDrawerName(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'DrawerName'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    row["Value"] = this.DrawerName;
                    flag = true;
                    break;
                }
            }
            
            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "DrawerName";
                row["Value"] = this.DrawerName;
                dataTableProperty.Rows.Add(row);
            }
        }
        
        public void UpdateOnTime(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'OnTime'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    // The "d3" format pads to at least three digits: 5 gives "005", 1234 stays
                    // "1234" and -5 gives "-005".
                    row["Value"] = OnTime.ToString("d3");
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "OnTime";
                // New rows use the same padded format, so stored values look alike whether updated
                // or inserted.
                row["Value"] = OnTime.ToString("d3");
                dataTableProperty.Rows.Add(row);
            }
        }

        /// <summary>
        /// PrinterID is stored as plain text; UpdateDataSet calls this before UpdateIpAddr and
        /// UpdatePort, which read the field to build the network hardware path.
        /// </summary>
        public void UpdatePrinterID(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'PrinterID'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    row["Value"] = PrinterID;
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "PrinterID";
                row["Value"] = PrinterID;
                dataTableProperty.Rows.Add(row);
            }
        }

        public void UpdateCapStatus(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'CapStatus'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    // Padded the same way as OnTime: 1 is stored as "001".
                    row["Value"] = CapStatus.ToString("d3");
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "CapStatus";
                row["Value"] = CapStatus.ToString("d3");
                dataTableProperty.Rows.Add(row);
            }
        }

        public void UpdatePin3(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'Pin3'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    // Padded the same way as OnTime: 1 is stored as "001".
                    row["Value"] = Pin3.ToString("d3");
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "Pin3";
                row["Value"] = Pin3.ToString("d3");
                dataTableProperty.Rows.Add(row);
            }
        }
        
        /// <summary>
        /// Stores LogLevel unchanged, an empty string included; a row is added even when the value
        /// is empty.
        /// </summary>
        public void UpdateLogLevel(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'LogLevel'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    row["Value"] = this.LogLevel;
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "LogLevel";
                row["Value"] = this.LogLevel;
                dataTableProperty.Rows.Add(row);
            }
        }
        
        /// <summary>
        /// Same upsert for LogFilePath, stored unchanged.
        /// </summary>
        public void UpdateLogFilePath(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'LogFilePath'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    row["Value"] = this.LogFilePath;
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "LogFilePath";
                row["Value"] = this.LogFilePath;
                dataTableProperty.Rows.Add(row);
            }
        }

        /// <summary>
        /// Same upsert for LogSize, kept as text with no numeric formatting.
        /// </summary>
        public void UpdateLogSize(DataSet dataSet, int deviceID)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            bool flag = false;
            DataRow[] drawerNameRows = dataTableProperty.Select("Name = 'LogSize'");
            foreach (DataRow row in drawerNameRows)
            {
                if ((int)row["Device_Id"] == deviceID)
                {
                    row["Value"] = this.LogSize;
                    flag = true;
                    break;
                }
            }

            if (flag == false)
            {
                DataRow row = dataTableProperty.NewRow();
                row["Device_Id"] = deviceID;
                row["Name"] = "LogSize";
                row["Value"] = this.LogSize;
                dataTableProperty.Rows.Add(row);
            }
        }

        /// <summary>
        /// Finds the Device_Id from the object's current fields. First it takes the first
        /// ServiceObject whose Name contains ServiceObjectName as a substring, so a longer name
        /// holding it also matches. Then it takes the first Device row under that object with the
        /// expected HardwarePath. It returns 0 when no device matches.
        /// </summary>
        public int FindDeviceId(DataSet dataSet)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableObject = xmlDataSet.Tables["ServiceObject"];
            DataTable dataTableDevice = xmlDataSet.Tables["Device"];
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            // Stays 0 if no service object name matches, so the device search then only matches
            // rows whose ServiceObject_Id is 0.
            int objectID = 0;
            int deviceID = 0;

            foreach (DataRow row in dataTableObject.Rows)
            {
                if (row["Name"].ToString().Contains(this.ServiceObjectName))
                {
                    objectID = (int)row["ServiceObject_Id"];
                    break;
                }
            }

            // The same path rule as the Update methods: Port itself, or IP_Addr + "_" + PrinterID
            // for "NET:".
            if (Port != "NET:")
            {
                foreach (DataRow row in dataTableDevice.Rows)
                {
                    if ((row["HardwarePath"].ToString() == this.Port) && ((int)row["ServiceObject_Id"] == objectID))
                    {
                        deviceID = (int)row["Device_Id"];
                        break;
                    }
                }
                
            }
            else
            {
                foreach (DataRow row in dataTableDevice.Rows)
                {
                    if ((row["HardwarePath"].ToString() == this.IP_Addr+"_"+this.PrinterID) && ((int)row["ServiceObject_Id"] == objectID))
                    {
                        deviceID = (int)row["Device_Id"];
                        break;
                    }
                }
            }
            return deviceID;
        }

        /// <summary>
        /// Same search, but takes the IP and port from the arguments, so a device can be found by
        /// its values from before they were changed in memory. PrinterID still comes from the
        /// current field, so the stored path must have been built with the same PrinterID.
        /// </summary>
        public int FindDeviceId(DataSet dataSet, string oldIP_Addr, string oldPort)
        {
            DataSet xmlDataSet = dataSet;
            DataTable dataTableObject = xmlDataSet.Tables["ServiceObject"];
            DataTable dataTableDevice = xmlDataSet.Tables["Device"];
            DataTable dataTableProperty = xmlDataSet.Tables["Property"];

            int objectID = 0;
            int deviceID = 0;

            foreach (DataRow row in dataTableObject.Rows)
            {
                if (row["Name"].ToString().Contains(this.ServiceObjectName))
                {
                    objectID = (int)row["ServiceObject_Id"];
                    break;
                }
            }
            
            // Decides by the old port, not the current one, so a drawer moved between network and
            // local ports is still found under its stored path.
            if (oldPort != "NET:")
            {
                foreach (DataRow row in dataTableDevice.Rows)
                {
                    if ((row["HardwarePath"].ToString() == oldPort) && ((int)row["ServiceObject_Id"] == objectID))
                    {
                        deviceID = (int)row["Device_Id"];
                        break;
                    }
                }
            }
            else
            {
                foreach (DataRow row in dataTableDevice.Rows)
                {
                    // For example, oldIP_Addr "X" and PrinterID "7" look for HardwarePath "X_7".
                    if ((row["HardwarePath"].ToString() == oldIP_Addr+"_"+this.PrinterID) && ((int)row["ServiceObject_Id"] == objectID))
                    {
                        deviceID = (int)row["Device_Id"];
                        break;
                    }
                }
            }
            return deviceID;
        }
    }
}
