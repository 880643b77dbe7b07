/*
 * Holds the settings of one printer device and moves them between its public fields and a DataSet
 * with "ServiceObject", "Device" and "Property" tables, where each setting is a Property row keyed
 * by Device_Id and Name. ReadDataSetPrintValue loads the inherited device values and then each
 * named property. UpdatePrinterDataSet writes them back through the Update methods, each of which
 * overwrites the first matching Property row or adds one. FindDeviceId finds a device by
 * ServiceObject name plus HardwarePath, which is the Port, or IP_Addr + "_" + Key when Port is
 * "NET:". UpdateIpAddr and UpdatePort write HardwarePath in that same form, so a device can still
 * be found after it has been written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO.Ports;
using System.Windows.Forms;

namespace ConfigurationUtility
{
    [Serializable]
    public class PrinterData : DeviceData
    {
        /// <summary>
        /// These int settings are read back with int.TryParse, so a stored value that is not a
        /// number, such as "abc", leaves the field at 0. Most are written as three-digit
        /// zero-padded strings, for example 8 becomes "008".
        /// </summary>
        public int FamilyID;
        public int PrinterMode;
        public int BitmapMode;

        public int PrinterLangModel;
        public int MapResolution;
        public int PaperModel;
        public int Column;
        public int UseNVram;
        public int CheckResponse;
        /// <summary>
        /// ComparePrinterNameModel compares only the text before the first '.' in this name.
        /// </summary>
        public string PrinterName;
        public int CharacterSet;

        /// <summary>
        /// The three log settings are read only when their Property rows exist, and
        /// UpdatePrinterDataSet does not write them; each has its own Update method.
        /// </summary>
        public string LogSize;
        public string LogFilePath;
        public string LogLevel;        

        /// <summary>
        /// This class only creates this list empty; nothing here adds to it.
        /// </summary>
        public List<string> LogicalPrinter;

        /// <summary>
        /// DeletePrinterfromData replaces this with a new ReadXml on every call.
        /// </summary>
        public ReadXml rdXml;
        
        public PrinterData()
        {
            FamilyID = 1;
            PrinterMode = 0;
            BitmapMode = 0;
            PrinterLangModel = 0;
            // PrinterLangModel becomes 8 instead of 0 only when the user default language ID
            // equals 1041; any other ID keeps 0.
            int langID = ConfigurationUtility.GetUserDefaultLangID();
            if (langID == 1041)
            {
                PrinterLangModel = 8;
            }

            MapResolution = 0;
            PaperModel = 1;
            Column = 0;
            UseNVram = 0;
            PrinterName = "";
            CharacterSet = 0;

            LogSize = "";
            LogLevel = "";
            LogFilePath = "";

            // Default is inherited from DeviceData and is set here to a fixed service name string.
            Default = "ZENREMEX.Thermal.POSPrinter";

            LogicalPrinter = new List<string>();
        }

        ~PrinterData()
        {
        }

        public void ReadDataSetPrintValue(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            // The inherited device values are loaded before any printer-specific property is read.
            ReadDataSetDeviceValue(dataSet, deviceID);
            

            // These properties are required: rows[0] is read with no length check, so each must
            // have a row for this device. A stored "008" parses to 8.
            DataRow[] rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'FamilyID'");
            int.TryParse(rows[0]["Value"].ToString(), out FamilyID);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'MapResolution'");
            int.TryParse(rows[0]["Value"].ToString(), out MapResolution);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'PrinterName'");
            // The direct cast means this Value cell must already hold a string.
            PrinterName = (string)rows[0]["Value"];
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'PrinterMode'");
            int.TryParse(rows[0]["Value"].ToString(), out PrinterMode);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'PaperModel'");
            int.TryParse(rows[0]["Value"].ToString(), out PaperModel);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'Column'");
            int.TryParse(rows[0]["Value"].ToString(), out Column);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'UseNVRAM'");
            int.TryParse(rows[0]["Value"].ToString(), out UseNVram);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'CharacterSet'");
            int.TryParse(rows[0]["Value"].ToString(), out CharacterSet);
            rows = null;

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'PrinterLanguageModel'");
            int.TryParse(rows[0]["Value"].ToString(), out PrinterLangModel);
            rows = null;

            // For the supported models CheckResponse starts at 1 and becomes 0 only when the
            // stored text is exactly "0". A missing row therefore means 1. For other models the
            // field keeps its previous value, which is 0 on a new instance because the constructor
            // does not set it.
            if (CheckSupportModelCheckResponse())
            { 
                CheckResponse = 1;
                rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'CheckResponse'");
                if (rows.Length != 0) {
                    if (rows[0]["Value"].ToString().CompareTo("0") == 0)
                    {
                        CheckResponse = 0;
                    }
                    rows = null;
                }
            }

            // These log properties are optional. When a row is missing, the field keeps its
            // previous value, which is an empty string on a new instance.
            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'LogSize'");
            if (rows.Length != 0) {
                LogSize = rows[0]["Value"].ToString();
                rows = null;
            }

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'LogFilePath'");
            if (rows.Length != 0) {
                LogFilePath = rows[0]["Value"].ToString();
                rows = null;              
            }

            rows = dtProperty.Select("Device_Id =" + deviceID.ToString() + " and Name = 'LogLevel'");
            if (rows.Length != 0) {
                LogLevel = rows[0]["Value"].ToString();
                rows = null;
            }
        }

        public void UpdatePrinterDataSet(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            // The base device values are written first, then the properties. UpdateIpAddr and
            // UpdatePort both rewrite HardwarePath with the same rule, but each does so only when
            // its own Property row already existed.
            UpdateDeviceDataSet(ds, deviceID);
            UpdateFamilyID(ds, deviceID);
            UpdateMapResolution(ds, deviceID);
            UpdatePrinterName(ds, deviceID);
            UpdatePrinterMode(ds, deviceID);
            UpdatePrinterLangModel(ds, deviceID);
            UpdatePaperModel(ds, deviceID);
            UpdateColumn(ds, deviceID);
            UpdateUseNVRAM(ds, deviceID);
            UpdateCharacterSet(ds, deviceID);
            UpdateIpAddr(ds, deviceID);
            UpdatePort(ds, deviceID);
            // CheckResponse is written only for the supported models, so an existing row for any
            // other model is left as it was.
            if (CheckSupportModelCheckResponse())
            {
                UpdateCheckResponse(ds, deviceID);
            }
        }

        /// <summary>
        /// Removes the stored entry that matches the current port or address. FindDeviceId returns 0
        /// when nothing matches, and that 0 is passed on unchanged.
        /// </summary>
        public void DeletePrinterfromData(DataSet dataSet)
        {
            DataSet dst = dataSet;
            rdXml = new ReadXml();
            int deviceID = FindDeviceId(dst);
            rdXml.DeleteDataSet(dst, deviceID);
        }
     
      
        /// <summary>
        /// Upserts the IP_Addr property for deviceID. When the row already exists, it also rewrites
        /// the Device row's HardwarePath, which FindDeviceId later matches. That Device row must
        /// exist, because devRows[0] is read without a check.
        /// </summary>
        public void UpdateIpAddr(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtDevice = ds.Tables["Device"];
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'IP_Addr'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = this.IP_Addr;
                    blUpDate = true;
                    // For "NET:" the path is IP_Addr + "_" + Key, for example "A" and "B" give
                    // "A_B". Any other port is stored as the port string itself.
                    if (Port == "NET:")
                    {
                        DataRow[] devRows;
                        devRows = dtDevice.Select("Device_Id = " + deviceID.ToString());
                        devRows[0]["HardwarePath"] = IP_Addr + "_" + Key;
                    }
                    else
                    {
                        DataRow[] devRows;
                        devRows = dtDevice.Select("Device_Id = " + deviceID.ToString());
                        devRows[0]["HardwarePath"] = Port;
                    }
                    break;
                }
            }
            // The add path creates only the Property row and leaves HardwarePath untouched.
            if (!blUpDate)
            {

                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "IP_Addr";
                da["Value"] = IP_Addr;
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// Mirrors UpdateIpAddr for the Port property and uses the same HardwarePath rule. Calling
        /// either one leaves the Device row in the form FindDeviceId searches for.
        /// </summary>
        public void UpdatePort(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtDevice = ds.Tables["Device"];
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'Port'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = this.Port;
                    blUpDate = true;
                    if (Port != "NET:")
                    {
                        DataRow[] devRows;
                        devRows = dtDevice.Select("Device_Id = " + deviceID.ToString());
                        devRows[0]["HardwarePath"] = Port;
                    }
                    else
                    {
                        DataRow[] devRows;
                        devRows = dtDevice.Select("Device_Id = " + deviceID.ToString());
                        devRows[0]["HardwarePath"] = IP_Addr + "_" + Key;
                    }
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "Port";
                da["Value"] = Port;
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// Shows the upsert pattern used by the Update methods. It selects rows by Name, casts
        /// Device_Id to int (so the column must hold ints), overwrites the first row for this
        /// device and stops there. If no row matches, it adds one.
        /// </summary>
        public void UpdateFamilyID(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'FamilyID'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    // "{0,3:d3}" pads to at least three digits. For example, 1 gives "001", 42
                    // gives "042", 1234 stays "1234" and -5 gives "-005".
                    dr["Value"] = String.Format("{0,3:d3}", FamilyID);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "FamilyID";
                da["Value"] = String.Format("{0,3:d3}", FamilyID);
                dtProperty.Rows.Add(da);
            }
        }

        public void UpdateMapResolution(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'MapResolution'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = String.Format("{0,3:d3}", MapResolution);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "MapResolution";
                da["Value"] = String.Format("{0,3:d3}", MapResolution);
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// The value is stored as a boxed int, not a padded string. ReadDataSetPrintValue compares
        /// its string form with "0".
        /// </summary>
        public void UpdateCheckResponse(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'CheckResponse'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = CheckResponse;
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "CheckResponse";
                da["Value"] = CheckResponse;
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// The name is stored verbatim with no formatting.
        /// </summary>
        public void UpdatePrinterName(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'PrinterName'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = PrinterName;
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "PrinterName";
                da["Value"] = PrinterName;
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// Written zero-padded, for example PaperModel 1 gives "001". ReadDataSetPrintValue parses
        /// that back to 1.
        /// </summary>
        public void UpdatePaperModel(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'PaperModel'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = String.Format("{0,3:d3}", PaperModel);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "PaperModel";
                da["Value"] = String.Format("{0,3:d3}", PaperModel);
                dtProperty.Rows.Add(da);
            }
        }

        public void UpdateColumn(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'Column'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = String.Format("{0,3:d3}", Column);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "Column";
                da["Value"] = String.Format("{0,3:d3}", Column);
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// The Property Name is "UseNVRAM", which must match the name ReadDataSetPrintValue
        /// selects, not the field name UseNVram.
        /// </summary>
        public void UpdateUseNVRAM(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'UseNVRAM'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = String.Format("{0,3:d3}", UseNVram);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "UseNVRAM";
                da["Value"] = String.Format("{0,3:d3}", UseNVram);
                dtProperty.Rows.Add(da);
            }
        }

        public void UpdatePrinterMode(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'PrinterMode'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = String.Format("{0,3:d3}", PrinterMode);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "PrinterMode";
                da["Value"] = String.Format("{0,3:d3}", PrinterMode);
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// The Property Name is "PrinterLanguageModel", the same name ReadDataSetPrintValue reads
        /// into PrinterLangModel.
        /// </summary>
        public void UpdatePrinterLangModel(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'PrinterLanguageModel'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = String.Format("{0,3:d3}", PrinterLangModel);
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "PrinterLanguageModel";
                da["Value"] = String.Format("{0,3:d3}", PrinterLangModel);
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// Unlike the other int settings, this one is written without padding, for example 5 gives
        /// "5". int.TryParse reads either form back.
        /// </summary>
        public void UpdateCharacterSet(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'CharacterSet'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = CharacterSet.ToString();
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "CharacterSet";
                da["Value"] = CharacterSet.ToString();
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// The log strings are stored verbatim. UpdatePrinterDataSet does not call these three
        /// methods.
        /// </summary>
        public void UpdateLogLevel(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'LogLevel'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = LogLevel;
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "LogLevel";
                da["Value"] = LogLevel;
                dtProperty.Rows.Add(da);
            }
        }

        public void UpdateLogFilePath(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'LogFilePath'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = LogFilePath;
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "LogFilePath";
                da["Value"] = LogFilePath;
                dtProperty.Rows.Add(da);
            }
        }

        public void UpdateLogSize(DataSet dataSet, int deviceID)
        {
            DataSet ds = dataSet;
            DataTable dtProperty = ds.Tables["Property"];
            bool blUpDate = false;
            foreach (DataRow dr in dtProperty.Select("Name = 'LogSize'"))
            {
                if ((int)dr["Device_Id"] == deviceID)
                {
                    dr["Value"] = LogSize;
                    blUpDate = true;
                    break;
                }
            }
            if (!blUpDate)
            {
                DataRow da = dtProperty.NewRow();
                da["Device_Id"] = deviceID;
                da["Name"] = "LogSize";
                da["Value"] = LogSize;
                dtProperty.Rows.Add(da);
            }
        }

        /// <summary>
        /// Returns the Device_Id whose HardwarePath matches the current Port, or IP_Addr + "_" +
        /// Key for "NET:", and whose ServiceObject_Id matches the first ServiceObject name
        /// containing ServiceObjectName. It returns 0 when no device row matches.
        /// </summary>
        public int FindDeviceId(DataSet dataSet)
        {
            DataSet dsTemp = dataSet;
            DataTable dTableSO = dsTemp.Tables["ServiceObject"];
            DataTable dTableDevice = dsTemp.Tables["Device"];
            DataTable dTableProperty = dsTemp.Tables["Property"];
            int ServiceObjectID = 0;
            int deviceID = 0;

            //指定機種のService_Objectのデバイスを確認する
            foreach (DataRow dRow in dTableSO.Rows)
            {
                // This is a substring match, so the first row in table order whose name contains
                // ServiceObjectName wins. If no row matches, the id stays 0, and the device search
                // then needs ServiceObject_Id 0.
                if (dRow["Name"].ToString().Contains(ServiceObjectName))
                {
                    ServiceObjectID = (int)dRow["ServiceObject_Id"];
                    break;
                }
            }
            //シリアルインターフェースとIPアドレスの保存方法が異なるため場合分け
            if (Port != "NET:")
            {
                foreach (DataRow dRow in dTableDevice.Rows)
                {
                    // Both HardwarePath and the ServiceObject id must match, so the same port used
                    // under another ServiceObject is not picked up.
                    if (dRow["HardwarePath"].ToString() == Port && (int)dRow["ServiceObject_Id"] == ServiceObjectID)
                    {
                        deviceID = (int)dRow["Device_Id"];
                        break;
                    }
                }
            }
            else
            {
                foreach (DataRow dRow in dTableDevice.Rows)
                {
                    if (dRow["HardwarePath"].ToString() == (IP_Addr + "_" + Key) && (int)dRow["ServiceObject_Id"] == ServiceObjectID)
                    {
                        deviceID = (int)dRow["Device_Id"];
                        break;
                    }
                }
            }
            return deviceID;
        }
        /// <summary>
        /// Same search as FindDeviceId(DataSet), but using the earlier port and address. This lets
        /// the entry stored under the old HardwarePath be found after the user has already edited
        /// Port or IP_Addr. Key is still the current value.
        /// </summary>
        public int FindDeviceId(DataSet dataSet, string oldIP_Addr, string oldPort)
        {
            DataSet dsTemp = dataSet;
            DataTable dTableSO = dsTemp.Tables["ServiceObject"];
            DataTable dTableDevice = dsTemp.Tables["Device"];
            DataTable dTableProperty = dsTemp.Tables["Property"];
            int ServiceObjectID = 0;
            int deviceID = 0;

            //指定機種のService_Objectのデバイスを確認する
            foreach (DataRow dRow in dTableSO.Rows)
            {
                if (dRow["Name"].ToString().Contains(ServiceObjectName))
                {
                    ServiceObjectID = (int)dRow["ServiceObject_Id"];
                    break;
                }
            }
            //シリアルインターフェースとIPアドレスの保存方法が異なるため場合分け
            if (oldPort != "NET:")
            {
                foreach (DataRow dRow in dTableDevice.Rows)
                {
                    if (dRow["HardwarePath"].ToString() == oldPort && (int)dRow["ServiceObject_Id"] == ServiceObjectID)
                    {
                        deviceID = (int)dRow["Device_Id"];
                        break;
                    }
                }
            }
            else
            {
                foreach (DataRow dRow in dTableDevice.Rows)
                {
                    if (dRow["HardwarePath"].ToString() == (oldIP_Addr + "_" + Key) && (int)dRow["ServiceObject_Id"] == ServiceObjectID)
                    {
                        deviceID = (int)dRow["Device_Id"];
                        break;
                    }
                }
            }
            return deviceID;
        }

        /// <summary>
        /// Reads a string value under HKEY_LOCAL_MACHINE. It returns "" when the subkey is missing.
        /// GetValue returns null when the value is missing, and that null is returned as is. A
        /// value that is not a string makes the cast throw.
        /// </summary>
        public string ReadConfToolExe()
        {
            string useConfToolName = "";
            string subKeyPath = "SOFTWARE\\DORLAFEN\\POS for .NET";
            string name = "Config_Utility_Option_EXE";
            Microsoft.Win32.RegistryKey regkey;

            regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKeyPath);
            if (regkey == null)
            {
                return "";
            }
            else
            {
                useConfToolName = (string)regkey.GetValue(name);
                regkey.Close();
                return useConfToolName;            
            }
        }
        public bool ComparePrinterNameModel(string model)
        {
            //現在保持しているモデル名で指定文字列と一致しているものが(xxxx-Kxxxx等)かを確認する
            string[] modelName;
            // For example, "ABC.DEF" splits into "ABC" and "DEF", so only model "ABC" matches. An
            // empty PrinterName gives one empty segment.
            modelName = PrinterName.Split('.');
            if (modelName[0].CompareTo(model) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when CompareKeyModel matches any of the six model strings listed. This
        /// result decides whether ReadDataSetPrintValue and UpdatePrinterDataSet touch
        /// CheckResponse at all.
        /// </summary>
        public bool CheckSupportModelCheckResponse()
        {
            if (CompareKeyModel("CT-S310II") || CompareKeyModel("CT-S401") || CompareKeyModel("CT-S801") ||
                CompareKeyModel("CT-S851") || CompareKeyModel("CT-S601") || CompareKeyModel("CT-S651"))
            {
                return true;
            }
            return false;
        }
    }
}
