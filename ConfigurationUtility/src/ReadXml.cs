/*
 * Reads, edits and writes the POS device configuration XML through a DataSet. The saved path comes
 * from the Configuration value under the POS registry key in HKEY_LOCAL_MACHINE. ReadXmlToDataSet
 * falls back to the blank template from CreateXml when a file is missing or holds only an empty
 * root. DeleteDataSet removes one device with its child rows and tidies its service object, and
 * DataWriteXml saves the result to the registry path.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using Microsoft.PointOfService;

namespace ConfigurationUtility
{
    [Serializable]
    public class ReadXml
    {
        public ReadXml()
        {
        }

        ~ReadXml()
        {
        }

        // Get the registry.
        public string ReadRegistryKey()
        {
            // A missing value comes back as null, and a missing key (OpenSubKey gives null) or a
            // non-string value throws into the catch; in every such case the method returns null.
            string subKey1 = PosExplorer.PosRegistryKey;
            string valueName = "Configuration";
            string strValue;
            Microsoft.Win32.RegistryKey pollKey1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey1);
            try
            {
                strValue = (string)pollKey1.GetValue(valueName);
            }
            catch
            {
                strValue = null;
            }
            finally
            {
                if (pollKey1 != null)
                {
                    pollKey1.Close();
                }
            }

            return strValue;
        }

        public DataSet ReadXmlToDataSet(string filePath)
        {
            DataSet ds = new DataSet();

            try
            {
                if (File.Exists(filePath))
                {
                    string fileData = File.ReadAllText(filePath);

                    // The 39 characters are the literal below including its trailing space; a file
                    // holding only that empty root is treated as having no devices and replaced by
                    // the template.
                    if( fileData.Length == 39 && fileData.CompareTo("<PointOfServiceConfig Version='1.0' /> ") == 0 )
                    {
                        // data does not exist
                        ds = CreateXml();
                    }
                    else
                    {
                        // Read XML file
                        ds.ReadXml(filePath);
                    }
                }
                else
                {
                    ds = CreateXml();
                }
            }
            catch
            {
            }
            
            // Read or parse exceptions are swallowed, so the caller may get an empty DataSet, or
            // whatever ReadXml filled, rather than an error.
            return ds;
        }

        /// <summary>
        /// Builds a template of one ServiceObject with one Device and blank properties. ReadXml
        /// infers a table per element and links them with generated ServiceObject_Id and Device_Id
        /// columns, which DeleteDataSet filters on; with no LogicalName element, that table is
        /// absent.
        /// </summary>
        public DataSet CreateXml()
        {
            StringReader stringReader = new
            StringReader ("<?xml version='1.0'?>" +
            "<PointOfServiceConfig Version='1.0'>" +
                "<ServiceObject Type='' Name=''>" +
                    "<Device HardwarePath=''>" +
                        "<Property Name='DeviceName' Value='' />" +
                        "<Property Name='PhysicalDeviceID' Value='' />" +
                        "<Property Name='WriteTimeout' Value='' />" +
                        "<Property Name='WriteBuffer' Value='' />" +
                        "<Property Name='StatusBackInterval' Value='' />" +
                        "<Property Name='Port' Value='' />" +
                        "<Property Name='BaudRate' Value='' />" +
                        "<Property Name='HandShake' Value='' />" +
                        "<Property Name='Parity' Value='' />" +
                        "<Property Name='Service' Value='' />" +
                        "<Property Name='FamilyID' Value='' />" +
                        "<Property Name='MapResolution' Value='' />" +
                        "<Property Name='PrinterName' Value='' />" +
                        "<Property Name='PrinterMode' Value='' />" +
                        "<Property Name='PrinterLanguageModel' Value='' />" +
                        "<Property Name='PaperModel' Value='' />" +
                        "<Property Name='Column' Value='' />" +
                        "<Property Name='UseNVRAM' Value='' />" +
                        "<Property Name='CharacterSet' Value='' />" +
                        "<Property Name='IP_Addr' Value='' />" +
                        "<Property Name='PortNo' Value='' />" +
                    "</Device>" +
                "</ServiceObject>" +
            "</PointOfServiceConfig>");

            XmlTextReader reader = null;
            reader = new XmlTextReader(stringReader);
            DataSet ds = new DataSet();

            ds.ReadXml(reader);

            stringReader.Dispose();
            stringReader.Close();

            return ds;
        }

        // Delete DataSet.
        public void DeleteDataSet(DataSet dataSet, int deviceID)
        {
            // deviceID must match an existing Device_Id, since the Device lookup below takes [0]
            // unchecked. Property and LogicalName rows go first, then the Device row, whose
            // ServiceObject_Id is read before its removal.
            DataSet ds = dataSet;

            DataTable serviceObject = ds.Tables["ServiceObject"];
            DataTable deviceTable = ds.Tables["Device"];
            DataTable logicalNameTable = ds.Tables["LogicalName"];
            DataTable propatyTable = ds.Tables["Property"];

            DataRow[] deviceRow = propatyTable.Select("Device_Id =" + deviceID.ToString());

            foreach (DataRow Row in deviceRow)
            {
                propatyTable.Rows.Remove(Row);
            }

            // A set built from the template has no LogicalName table.
            if (logicalNameTable != null)
            {
                deviceRow = logicalNameTable.Select("Device_Id = " + deviceID.ToString());

                foreach (DataRow Row in deviceRow)
                {
                    logicalNameTable.Rows.Remove(Row);
                }
            }

            deviceRow = deviceTable.Select("Device_Id = " + deviceID.ToString());
            int soId = (int)deviceRow[0]["ServiceObject_Id"];
            deviceTable.Rows.Remove(deviceRow[0]);

            int rowCount = deviceTable.Rows.Count;

            // If devices remain, the service object goes only when none of them shares it; for
            // example, deleting device 3 of service object 1 keeps it if device 4 is also under 1.
            // If none remain, the first ServiceObject row is blanked and a blank Device is added
            // so the template shape is restored.
            if (rowCount != 0)
            {
                deviceRow = deviceTable.Select("ServiceObject_Id = " + soId.ToString());
                if (deviceRow.Length == 0)
                {
                    deviceRow = serviceObject.Select("ServiceObject_Id = " + soId.ToString());
                    serviceObject.Rows.Remove(deviceRow[0]);
                }
            }
            else
            {
                DataRow serviceObjectRow = serviceObject.Rows[0];
                serviceObjectRow["Name"] = "";
                serviceObjectRow["Type"] = "";

                DataRow deviceTableRow = deviceTable.NewRow();
                deviceTableRow["HardwarePath"] = "";
                deviceTableRow["ServiceObject_Id"] = serviceObjectRow["ServiceObject_Id"];
                deviceTable.Rows.Add(deviceTableRow);
            }
        }

        public void DataWriteXml(DataSet dataSet)
        {
            DataSet ds = dataSet;
            XmlTextWriter writer = null;

            try
            {
                // The target is the registry path; a null path makes the constructor throw, and
                // that exception is rethrown. A null encoding writes UTF-8 with no encoding
                // attribute in the declaration.
                writer = new XmlTextWriter(ReadRegistryKey(), null);
                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                ds.WriteXml(writer);
                writer.WriteEndDocument();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closing here flushes and releases the file both after success and when an
                // exception is rethrown.
                if(writer != null)
                {
                    writer.Close();
                }
            }
        }
    }
}
