/*
 * Collects the serial, parallel and USB ports, printers and cash drawers for a configuration tool,
 * and keeps a running count for each of eight printer models. LoadPOSDeviceList lists the local
 * ports through the Windows spooler, then reads a registry-backed XML document into a DataSet.
 * From it, the printers whose FamilyID property is "001" go into DeviceList, their ports are
 * dropped from PortList and each is counted under its model, and LoadDrawer then fills DrawerList
 * from the cash drawer entries. The lookup and removal methods search the three public lists by
 * key, logical name or associated printer ID, and RemovePrinter lowers the same model counters.
 * IsPrinterNumber reads those counters together with key suffixes to choose the next free number,
 * so it gives meaningful results only after loading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;

namespace ConfigurationUtility
{
    [Serializable]
    public class POSDeviceList
    {
        /// <summary>
        /// One counter per printer model. Each starts at zero, is raised by LoadPOSDeviceList and
        /// the GetCTS methods, lowered by RemovePrinter, overwritten by SetPrinterNum, and read by
        /// GetPrinterNum and IsPrinterNumber.
        /// </summary>
        private int iCTS2000;
        private int iCTS801;
        private int iCTS851;
        private int iCTS601;
        private int iCTS651;
        private int iCTS310;
        private int iCTS310II;
        private int iCTS401;

        /// <summary>
        /// Each value is a distinct power of two, so flags combine bitwise; for example, a port
        /// that can be written and read has fPortType 1 | 2 = 3.
        /// </summary>
        [Flags()]
        public enum PortType
        {
// ReSharper disable InconsistentNaming
            write = 1,
            read = 2,
            redirected = 4,
            net_attached = 8
// ReSharper restore InconsistentNaming
        }

        /// <summary>
        /// Marshal.PtrToStructure reads records from the spooler buffer in the order of these
        /// fields, so the order and sizes must stay as they are. The three strings arrive as
        /// pointers to ANSI text, and the enum and the int take four bytes each.
        /// </summary>
        public struct PORT_INFO_2
        {
            public string  pPortName;
            public string pMonitorName;
            public string pDescription;
            public PortType fPortType;
            internal int Reserved;
        }

        /// <summary>
        /// The ANSI entry point matches the ANSI string marshaling of PORT_INFO_2. SetLastError
        /// lets Marshal.GetLastWin32Error report the cause of a failure, and a return of zero means
        /// the call failed.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPortsA", SetLastError=true)]
        private static extern int EnumPorts(string pName,
                                          int Level,
                                          IntPtr lpbPorts,
                                          int cbBuf,
                                          ref int pcbNeeded,
                                          ref int pcReturned);

        /// <summary>
        /// Holds the port names offered for selection: "NET:" comes first, then the enumerated
        /// ports, and ports already taken by a loaded printer are removed.
        /// </summary>
        public List<string> PortList;
        public List<PrinterData> DeviceList;
        public List<DrawerData> DrawerList;

        public POSDeviceList()
        {
            PortList = new List<string>();
            DeviceList = new List<PrinterData>();
            DrawerList = new List<DrawerData>();
            this.iCTS310 = 0;
            this.iCTS310II = 0;
            this.iCTS401 = 0;
            this.iCTS2000 = 0;
            this.iCTS801 = 0;
            this.iCTS851 = 0;
            this.iCTS601 = 0;
            this.iCTS651 = 0;
        }

        /// <summary>
        /// Empties the three lists when the object is finalized. The native port buffer is not
        /// involved here, because GetAvailablePorts releases it itself.
        /// </summary>
        ~POSDeviceList()
        {
            if (PortList != null)
            {
                PortList.Clear();
            }
            if (DeviceList != null)
            {
                DeviceList.Clear();
            }
            if (DrawerList != null)
            {
                DrawerList.Clear();
            }

        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.IsLogicalPrinterExist(
        public PrinterData IsLogicalPrinterExist(string logical,  ref  int i)
        {
            // Searches every printer's LogicalPrinter list for an exact match. On success, i
            // receives the match's index within that printer's own list, not the printer's index
            // in DeviceList; for example, printers with names [a, b] and [c] give i = 0 for "c".
            // When nothing matches, the method returns null and leaves i unchanged. Every printer
            // must have a LogicalPrinter list.
            PrinterData chPrinter = new PrinterData();
            string str = null;
            var iEnumerator = DeviceList.GetEnumerator();
            int position = 0;
            while (iEnumerator.MoveNext())
            {
                chPrinter = iEnumerator.Current as PrinterData;
                var innerEnum = chPrinter.LogicalPrinter.GetEnumerator();
                while (innerEnum.MoveNext())
                {
                    str = innerEnum.Current as string;
                    if (logical == str)
                    {
                        i = position;
                        return chPrinter;
                    }
                    position++;
                }
                // The index restarts for each printer, because it counts positions within a single
                // printer's names.
                position = 0;
            }
            return null;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.IsLogicalDrawerExist(
        public DrawerData IsLogicalDrawerExist(string logical, ref int i)
        {
            // Works like IsLogicalPrinterExist over DrawerList: i receives the position within the
            // matching drawer's LogicalDrawer list, and a failed search returns null.
            DrawerData chDrawer = new DrawerData();
            string str = null;
            var iEnumerator = DrawerList.GetEnumerator();
            int position = 0;
            while (iEnumerator.MoveNext())
            {
                chDrawer = iEnumerator.Current as DrawerData;
                var innerEnum = chDrawer.LogicalDrawer.GetEnumerator();
                while (innerEnum.MoveNext())
                {
                    str = innerEnum.Current as string;
                    if (logical == str)
                    {
                        i = position;
                        return chDrawer;
                    }
                    position++;
                }
                position = 0;
            }
            return null;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetPortList()
        public List<string> GetPortList()
        {
            return PortList;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetPrinterList()
        public List<PrinterData> GetPrinterList()
        {
            return DeviceList;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetDrawerList()
        public List<DrawerData> GetDrawerList()
        {
            return DrawerList;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS310()
        public int GetCTS310()
        {
            // Raises the counter before returning it, so each call both reserves and reports the
            // next number; a counter at 2 returns 3 and stays at 3. The other GetCTS methods work
            // the same way on their own counters.
            return iCTS310 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS310II()
        public int GetCTS310II()
        {
            return iCTS310II += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS401()
        public int GetCTS401()
        {
            return iCTS401 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS2000()
        public int GetCTS2000()
        {
            return iCTS2000 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS801()
        public int GetCTS801()
        {
            return iCTS801 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS851()
        public int GetCTS851()
        {
            return iCTS851 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS601()
        public int GetCTS601()
        {
            return iCTS601 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetCTS651()
        public int GetCTS651()
        {
            return iCTS651 += 1;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetPrinterNum(string)'
        public int GetPrinterNum(string printerName)
        {
            // Returns the counter for an exact model string, and returns 0 for any other string.
            int iNumber = 0;
            switch(printerName)
            {
                case "CT-S2000":
                    iNumber = this.iCTS2000;
                    break;
                case "CT-S310":
                     iNumber = this.iCTS310;
                    break;
                case "CT-S310II":
                     iNumber = this.iCTS310II;
                      break;
                case "CT-S401":
                     iNumber = this.iCTS401;
                    break;
                case "CT-S601":
                     iNumber = this.iCTS601;
                    break;
                case "CT-S651":
                    iNumber = this.iCTS651;
                    break;
                case "CT-S801":
                     iNumber = this.iCTS801;
                      break;
                case "CT-S851":
                    iNumber = this.iCTS851;
                      break;
            }
            return iNumber;
        }

        // Missing XML comment for publicly visible type or member 'POSDeviceList.SetPrinterNum(string, int)'
        public void SetPrinterNum(string printerName, int number)
        {
            // Overwrites the counter for an exact model string. Any other string changes nothing.
            switch (printerName)
            {
                case "CT-S2000":
                     this.iCTS2000 = number;
                     break;
                case "CT-S310":
                     this.iCTS310 = number;
                     break;
                case "CT-S310II":
                     this.iCTS310II = number;
                     break;
                case "CT-S401":
                     this.iCTS401 = number;
                     break;
                case "CT-S601":
                     this.iCTS601 = number;
                     break;
                case "CT-S651":
                     this.iCTS651 = number;
                     break;
                case "CT-S801":
                     this.iCTS801 = number;
                     break;
                case "CT-S851":
                     this.iCTS851 = number;
                     break;
            }
        }

        // Missing XML comment for publicly visible type or member 'POSDeviceList.LoadPOSDeviceList()'
        public uint LoadPOSDeviceList()
        {
            // "NET:" is added before the enumeration, so it is present even when no local port
            // qualifies.
            string val = "NET:";
            PortList.Add(val);
            PORT_INFO_2[] ported = GetAvailablePorts(""); 
            var iEnumerator = ported.GetEnumerator();

            while (iEnumerator.MoveNext())
            {
                var chPort = (PORT_INFO_2)iEnumerator.Current;
                string pPortName = chPort.pPortName;

                // The two extra arguments make the prefix test ignore case under the current
                // culture, so "com1" qualifies as well. Names with no COM, LPT or USB prefix are
                // not offered.
                if (pPortName.StartsWith("COM", true, null))
                {
                    PortList.Add(pPortName);
                }
                else if (pPortName.StartsWith("LPT", true, null))
                {
                    PortList.Add(pPortName);
                }
                else if (pPortName.StartsWith("USB", true, null))
                {
                    PortList.Add(pPortName);
                }
            }
            ReadXml xmlRdder = new ReadXml();
            DataSet registryData = new DataSet();
            int iProperty = 0;
            try
            {
                // If anything in this block throws, the catch below shows the message and returns
                // 0. Ports and any printers added before the failure stay in their lists.
                registryData = xmlRdder.ReadXmlToDataSet(xmlRdder.ReadRegistryKey());

                DataTable dtblServiceObject = registryData.Tables["ServiceObject"];
                DataTable dtblDevice = registryData.Tables["Device"];
                DataTable dtblProperty = registryData.Tables["Property"];
                int numOfPrinter = 0;
                PrinterData printerData = null;
                // Only service objects of type PosPrinter are collected here; their IDs select the
                // printer rows of the Device table.
                DataRow[] rowSObjectPrinter = dtblServiceObject.Select("Type = 'PosPrinter'");
                int[] iSobjIDArray = new int[rowSObjectPrinter.Length];
                // Sized to the full Device table, which is enough for any subset of it. iObjCount
                // records how many slots are actually filled.
                int[] iDeviceIDArray = new int[dtblDevice.Rows.Count];
                int iObjCount = 0;

                int iCounter = 0;

                for (; iCounter < rowSObjectPrinter.Length; iCounter++)
                {
                    iSobjIDArray[iCounter] = int.Parse(rowSObjectPrinter[iCounter]["ServiceObject_Id"].ToString());
                }
                iCounter = 0;

                for (; iCounter < iSobjIDArray.Length; iCounter++)
                {
                    // Appends the numeric ID to the filter expression to fetch the devices
                    // belonging to one printer service object.
                    var rowDevices = dtblDevice.Select("ServiceObject_Id =" + iSobjIDArray[iCounter]);
                    for (int n = 0; n < rowDevices.Length; n++)
                    {
                        iDeviceIDArray[iObjCount] = int.Parse(rowDevices[n]["Device_Id"].ToString());
                        iObjCount++;
                    }
                }


                // The loop below walks the printer device IDs and the FamilyID rows in step. The
                // cursor iProperty moves only when the current device ID equals the Device_Id of
                // the current FamilyID row, so both sequences must be in the same order. For
                // devices [3, 5, 7] and FamilyID rows [3, 7], devices 3 and 7 match and 5 is
                // skipped. If the rows were [7, 3], devices 3 and 5 would not match row 7, device
                // 7 would, and device 3 would never be loaded.
                var rowProperPrinter = dtblProperty.Select("Name = 'FamilyID'");
                DataTable logicalNameTable = registryData.Tables["LogicalName"];
                numOfPrinter = 0;
                iCounter = 0;
                for (; iCounter < iObjCount; iCounter++)
                {
                    if (rowProperPrinter.Length > 0)
                    {
                        if (rowProperPrinter.Length > iProperty)
                        {
                            if (iDeviceIDArray[iCounter].ToString() == rowProperPrinter[iProperty]["Device_Id"].ToString())
                            {
                                // Only a FamilyID value of "001" creates a printer. A matching row
                                // with any other value still advances the cursor below.
                                if (rowProperPrinter[iProperty]["Value"].ToString() == "001")
                                {
                                    bool resultVal = int.TryParse(rowProperPrinter[iProperty]["Device_Id"].ToString(), out numOfPrinter);
                                    if (resultVal)
                                    {
                                        printerData = new PrinterData();
                                        // The Device_Id parsed above is the key PrinterData uses
                                        // to read its own values from the same DataSet.
                                        printerData.ReadDataSetPrintValue(registryData, numOfPrinter);
                                        DeviceList.Add(printerData);

                                        // Replaces LogicalPrinter only when a LogicalName table
                                        // exists, collecting the Name of every row whose Device_Id
                                        // matches as text.
                                        if (logicalNameTable != null)
                                        {
                                            printerData.LogicalPrinter = new List<string>();
                                            foreach (DataRow rowLogicalName in logicalNameTable.Rows)
                                            {
                                                if (rowLogicalName["Device_Id"].ToString() == numOfPrinter.ToString())
                                                {
                                                    printerData.LogicalPrinter.Add(rowLogicalName["Name"].ToString());
                                                }
                                            }
                                        }
                                    }
                                }
                                // 一致したら次を読み込む
                                iProperty ++;
                            }
                        }
                    }
                }

                // Second pass over all loaded printers: each printer's port leaves PortList so it
                // cannot be offered twice. The first model test that passes, in the order listed,
                // raises exactly one counter, and a printer that matches none is not counted.
                printerData = null;
                var iEnumerator2 = DeviceList.GetEnumerator();
                while (iEnumerator2.MoveNext())
                {
                    printerData = iEnumerator2.Current as PrinterData;
                    RemoveUsedPort(printerData.Port);
                    if (printerData.CompareKeyModel("CT-S310"))
                    {
                        iCTS310 += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S310II"))
                    {
                        iCTS310II += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S401"))
                    {
                        iCTS401 += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S2000"))
                    {
                        iCTS2000 += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S601"))
                    {
                        iCTS601 += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S651"))
                    {
                        iCTS651 += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S801"))
                    {
                        iCTS801 += 1;
                    }
                    else if (printerData.CompareKeyModel("CT-S851"))
                    {
                        iCTS851 += 1;
                    }
                }
            }
            catch
            {
                // Language ID 1041 (Japanese) selects the Japanese text; every other language gets
                // the English one.
                int imsgLangID = ConfigurationUtility.GetUserDefaultLangID();
                string scaption = null;
                switch (imsgLangID)
                {
                    default:
                         scaption = "An error occurred during the analysis of the XML file.";
                         break;
                    case 1041:
                         scaption = "XMLファイルの解析中にエラーが発生しました。";
                         break;
                }
                System.Windows.Forms.MessageBox.Show(scaption,
                                "Configuration Utility",
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Exclamation);
                // Returning 0 here also means LoadDrawer is not run.
                return 0;
            }

            // After a successful load, the result is LoadDrawer's: 1 on success and 0 on failure.
            return LoadDrawer();
        }

        // Missing XML comment for publicly visible type or member 'POSDeviceList.LoadDrawer()'
        public 	uint LoadDrawer()
        {
            // Reads the same registry XML again and follows the same walk as the printer load, but
            // over CashDrawer service objects and PrinterID properties. Drawers do not remove
            // ports and are not counted.
            ReadXml xmlRdder = new ReadXml();
            DataSet registryData =  new DataSet();
            int iProperty = 0;
            try
            {
                registryData = xmlRdder.ReadXmlToDataSet(xmlRdder.ReadRegistryKey());
                DataTable dtblServiceObject = registryData.Tables["ServiceObject"];
                DataTable dtblDevice = registryData.Tables["Device"];
                DataTable dtblProperty = registryData.Tables["Property"];
                int numOfDrawer = 0;

                var rowSObjectDrawer = dtblServiceObject.Select("Type = 'CashDrawer'");
                int[] iSobjIDArray = new int[rowSObjectDrawer.Length];
                int[] iDeviceIDArray = new int[dtblDevice.Rows.Count];
                int iObjCount = 0;
                DrawerData drawerData = null;
                 if (iSobjIDArray != null)
                {

                    int iCounter =0;
                    for (; iCounter < rowSObjectDrawer.Length; iCounter++)
                    {
                        iSobjIDArray[iCounter] = int.Parse(rowSObjectDrawer[iCounter]["ServiceObject_Id"].ToString());
                    }
                    iCounter = 0;

                    for (; iCounter < iSobjIDArray.Length; iCounter++)
                    {
                        var rowDevices = dtblDevice.Select("ServiceObject_Id =" +
                                                                    iSobjIDArray[iCounter]);
                        for (int n = 0; n < rowDevices.Length; n++)
                        {
                            iDeviceIDArray[iObjCount] = int.Parse(rowDevices[n]["Device_Id"].ToString());
                            iObjCount++;
                        }
                    }

                    // As in the printer load, the cursor iProperty advances only on a matching
                    // Device_Id, so the PrinterID rows must come in the same order as the drawer
                    // device IDs.
                    var rowProperDrawer = dtblProperty.Select("Name = 'PrinterID'");
                    DataTable logicalNameTable = registryData.Tables["LogicalName"];
                    iCounter = 0;
                    for (; iCounter < iObjCount; iCounter ++)
                    {
                        if (rowProperDrawer.Length > 0)
                        {
                            if (rowProperDrawer.Length > iProperty)
                            {
                                if (iDeviceIDArray[iCounter].ToString() == rowProperDrawer[iProperty]["Device_Id"].ToString())
                                {
                                    if (rowProperDrawer[iProperty]["Value"] != null)
                                    {
                                        bool resultVal = int.TryParse(rowProperDrawer[iProperty]["Device_Id"].ToString(), out numOfDrawer);
                                        if (resultVal)
                                        {
                                            drawerData = new DrawerData();
                                            // The Device_Id is the key DrawerData uses to read its
                                            // own values from the DataSet.
                                            drawerData.ReadDataSetDrawerValue(registryData, numOfDrawer);
                                            DrawerList.Add(drawerData);

                                            if (logicalNameTable != null)
                                            {
                                                // Builds LogicalDrawer only when a LogicalName table
                                                // exists, from the rows whose Device_Id matches as
                                                // text.
                                                drawerData.LogicalDrawer = new List<string>();
                                                foreach (DataRow rowLogicalName in logicalNameTable.Rows)
                                                {
                                                    if (rowLogicalName["Device_Id"].ToString() == numOfDrawer.ToString())
                                                    {
                                                        drawerData.LogicalDrawer.Add(rowLogicalName["Name"].ToString());
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // 一致したら次を読み込む
                                    iProperty ++;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                int imsgLangID = ConfigurationUtility.GetUserDefaultLangID();
                string scaption = null;
                switch (imsgLangID)
                {
                    default:
                         scaption = "An error occurred during the analysis of the XML file.";
                         break;
                    case 1041:
                        scaption = "XMLファイルの解析中にエラーが発生しました。";
                        break;
                }
                System.Windows.Forms.MessageBox.Show(scaption,
                                "Configuration Utility",
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Exclamation);
                 return 0;
            }

            // Reaching this point means every drawer was read without an exception.
            return 1;
        }

        public static PORT_INFO_2[] GetAvailablePorts(string servername)
        {
            int iReturn;
            int cbNeeded = 0;
            int iPortCount = 0;
            // The first call passes a zero-sized buffer. It cannot fill one, but it writes the
            // size it needs into cbNeeded.
            const int bytesforbuffer = 0;
            int iResult = 0;
            IntPtr pPortInfo2 = IntPtr.Zero;
            PORT_INFO_2[] arrPortInfo = null;
            // Call the funktion once to retrieve the number of bytes needed
            iReturn = EnumPorts(servername, 2, pPortInfo2, bytesforbuffer, ref cbNeeded,
                                 ref iPortCount);
            try
            {
                // Allocates the reported size plus one byte, then repeats the call. The buffer
                // holds iPortCount fixed-size records followed by the strings they point to.
                pPortInfo2 = System.Runtime.InteropServices.Marshal.AllocHGlobal(cbNeeded + 1);
                // Repeat funktioncall...
                iReturn = EnumPorts(servername, 2, pPortInfo2, cbNeeded, ref cbNeeded, ref iPortCount);
                iResult = Marshal.GetLastWin32Error();

                if (iReturn != 0)
                {
                    IntPtr lpAddr = pPortInfo2;
                    // The records lie back to back from the start of the buffer, each
                    // Marshal.SizeOf(PORT_INFO_2) bytes long. In a 64-bit process that is three
                    // 8-byte pointers plus two 4-byte ints, or 32 bytes, so three ports start at
                    // offsets 0, 32 and 64.
                    arrPortInfo = new PORT_INFO_2[iPortCount];

                    for (int i = 0; i < iPortCount; i++)
                    {
                        //Iterate through the byteblock and shift by one struct
                        //and place the info in a struct array;
                        // PORT_INFO_2 is the structure that shows
                        // Port properties like the name etc.

                        ref PORT_INFO_2 temp = ref arrPortInfo[i];
                        // The assignment through the ref local writes straight into the array
                        // element. PtrToStructure copies the pointed-to text into managed strings,
                        // so the array stays valid after the buffer is freed.
                        temp = (PORT_INFO_2)Marshal.PtrToStructure(lpAddr, typeof(PORT_INFO_2));


                        //Shift the Pointer for the next structure
                       
                        lpAddr = new IntPtr(lpAddr.ToInt64() + Marshal.SizeOf(typeof(PORT_INFO_2)));

                    }
                    lpAddr = IntPtr.Zero;
                }

                // The result is null if the second call returned zero, and an array of iPortCount
                // entries otherwise.
                return arrPortInfo;
            }
            finally
            {
                // Runs even when marshaling throws, so the unmanaged buffer is released on every
                // path.
                if (pPortInfo2 != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pPortInfo2);
                    pPortInfo2 = IntPtr.Zero;
                }
            }
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.RemoveUsedPort(string)'
        public bool RemoveUsedPort( string key)
        {
            // Keys starting with "NET" in any case leave PortList untouched, so the "NET:" entry
            // is never removed here.
            if (key.StartsWith("NET", true, null))
            {
                return true;
            }
            string str = null;
            var iEnumerator = PortList.GetEnumerator();
            int position = 0;
            while (iEnumerator.MoveNext())
            {
                str = iEnumerator.Current as string;
                // The comparison is exact and case-sensitive, and only the first equal entry is
                // removed. Breaking right after RemoveAt matters: calling MoveNext on a List
                // enumerator after the list has changed throws InvalidOperationException.
                if (str.Equals(key))
                {
                    PortList.RemoveAt(position);
                    break;
                }
                position++;
            }

            // Reports true whether or not a port was removed.
            return true;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.RemoveAssociateDrawer(string, DataSet)'
        public bool RemoveAssociateDrawer(string printerID, DataSet dataSet)
        {
            // Two identical passes each delete at most one drawer whose PrinterID equals
            // printerID, both from the DataSet and from DrawerList. Up to two associated drawers
            // are removed, and the method returns true either way.
            DataSet xmlDs = dataSet;
            DrawerData chDrawer;
            var iEnumerator = DrawerList.GetEnumerator();
            chDrawer = null;
            int position = 0;
            while (iEnumerator.MoveNext())
            {
                chDrawer = iEnumerator.Current as DrawerData;
                if (chDrawer.PrinterID == printerID)
                {
                    // The DataSet is updated before the list entry is dropped, and the loop breaks
                    // because the enumerator is invalid once the list has changed.
                    chDrawer.DeleteDrawerfromData(xmlDs);
                    DrawerList.RemoveAt(position);
                    chDrawer = null;
                    break;
                }
                position++;
            }

            // A fresh enumerator is required, because the one above became invalid as soon as an
            // item was removed.
            iEnumerator = DrawerList.GetEnumerator();

            position = 0;
            while (iEnumerator.MoveNext())
            {
                chDrawer = iEnumerator.Current as DrawerData;
                if (chDrawer.PrinterID == printerID)
                {
                    chDrawer.DeleteDrawerfromData(xmlDs);
                    DrawerList.RemoveAt(position);
                    chDrawer = null;
                    break;
                }
                position++;
            }
           return true;                    
        }

        // Missing XML comment for publicly visible type or member 'POSDeviceList.RemovePrinter(string, DataSet)'
        public bool RemovePrinter(string key,DataSet dataSet)
        {
            DataSet xmlDs = dataSet;
            PrinterData chPrinter;
            var iEnumerator = DeviceList.GetEnumerator();
            chPrinter = null;
            int position = 0;
            while(iEnumerator.MoveNext())
            {
                chPrinter = iEnumerator.Current as PrinterData;
                // Only the first printer with an equal Key is removed. It is deleted from the
                // DataSet and the list, and the counter of the first model that matches is
                // lowered, so the counters keep agreeing with DeviceList. The method returns false
                // when no key matches.
                if (chPrinter.Key == key)
                {
                    chPrinter.DeletePrinterfromData(xmlDs);
                    DeviceList.RemoveAt(position);
                    if (chPrinter.CompareKeyModel("CT-S310"))
                    {
                        this.iCTS310 -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S310II"))
                    {
                        this.iCTS310II -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S401"))
                    {
                        this.iCTS401 -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S601"))
                    {
                        this.iCTS601 -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S651"))
                    {
                        this.iCTS651 -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S801"))
                    {
                        this.iCTS801 -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S851"))
                    {
                        this.iCTS851 -= 1;
                    }
                    else if (chPrinter.CompareKeyModel("CT-S2000"))
                    {
                        this.iCTS2000 -= 1;
                    }
                    chPrinter = null;
                    return true;
                }
                position++;
            }

            return false;
        }

        // Missing XML comment for publicly visible type or member 'POSDeviceList.RemoveDrawer(string, DataSet)'
        public bool RemoveDrawer(string key, DataSet dataSet) 
        {
            DataSet xmlDs = dataSet;
            DrawerData chDrawer;
            var iEnumerator = DrawerList.GetEnumerator();
            chDrawer = null;

            int position = 0;
            while (iEnumerator.MoveNext())
            {
                chDrawer = iEnumerator.Current as DrawerData;
                // Deletes the first drawer with an equal Key from the DataSet and the list,
                // returning right away so the invalidated enumerator is not used again. It returns
                // false when nothing matches.
                if (chDrawer.Key == key)
                {
                    chDrawer.DeleteDrawerfromData(xmlDs);
                    DrawerList.RemoveAt(position);
                    chDrawer = null;
                    return true;
                }
                position++;
            }

            return false;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetSelectPrinter(string)'
        public PrinterData GetSelectPrinter(string key)
        {
            // Returns the first printer whose Key is equal, or null if there is none.
            PrinterData chPrinter = null;
            var iEnumerator = DeviceList.GetEnumerator();
            while (iEnumerator.MoveNext())
            {
                chPrinter = iEnumerator.Current as PrinterData;
                if (chPrinter.Key == key)
                {
                    return chPrinter;
                }
            }
            return null;
        }
        // Missing XML comment for publicly visible type or member 'POSDeviceList.GetSelectedDrawer(string)'
        public DrawerData GetSelectedDrawer(string key)
        {
            // Returns the first drawer whose Key is equal, or null if there is none.
            DrawerData chDrawer = null;
            var InnerEnumUse = DrawerList.GetEnumerator();
            while (InnerEnumUse.MoveNext())
            {
                chDrawer = InnerEnumUse.Current as DrawerData;
                if (chDrawer.Key == key)
                {
                    return chDrawer;
                }
            }
            return null;
        }

        public uint DeleteSelectedPort (string port)
        {
            string str = null;

            // Removes the first exactly equal port name and returns 0 whether or not one was
            // found. Unlike RemoveUsedPort, it does not spare "NET:".
            var InnerEnumUse = PortList.GetEnumerator();
            int position = 0;
            while (InnerEnumUse.MoveNext())
            {
                str = InnerEnumUse.Current as string;
                if (str.Equals(port))
                {
                    PortList.RemoveAt(position);
                    break;
                }
                position++;
            }

            return 0;
        }


        // Missing XML comment for publicly visible type or member 'POSDeviceList.IsPrinterNumber(PrinterData)'
        public int IsPrinterNumber(PrinterData chPrinter)
        {
            int iEquiPrinter = 0;

            // Finds the smallest sequence number not yet used for this printer's model. The
            // current model counter says how many printers of that model exist, and it is read
            // here, not raised.
            if (chPrinter.CompareKeyModel("CT-S310"))
            {
                iEquiPrinter = iCTS310;
            }
            else if (chPrinter.CompareKeyModel("CT-S310II"))
            {
                iEquiPrinter = iCTS310II;
            }
            else if (chPrinter.CompareKeyModel("CT-S401"))
            {
                iEquiPrinter = iCTS401;
            }
            else if (chPrinter.CompareKeyModel("CT-S601"))
            {
                iEquiPrinter = iCTS601;
            }
            else if (chPrinter.CompareKeyModel("CT-S651"))
            {
                iEquiPrinter = iCTS651;
            }
            else if (chPrinter.CompareKeyModel("CT-S801"))
            {
                iEquiPrinter = iCTS801;
            }
            else if (chPrinter.CompareKeyModel("CT-S851"))
            {
                iEquiPrinter = iCTS851;
            }
            else if (chPrinter.CompareKeyModel("CT-S2000"))
            {
                iEquiPrinter = iCTS2000;
            }

            // No printer of this model is loaded yet, so numbering starts at 1.
            if (iEquiPrinter == 0)
            {
                return 1;
            }
            PrinterData chToCompare = null;
            int iArray = 0;

            int iEquiNum = 0;
            int iNum;
            // The array holds one slot per counted printer, so the number of DeviceList entries
            // passing the model test below must not exceed the counter.
            int[] iCompareArray = new int[iEquiPrinter];
            string strKeyDetail;

            var iEnumUse = DeviceList.GetEnumerator();

            while (iEnumUse.MoveNext())
            {
                chToCompare = iEnumUse.Current as PrinterData;
                // Each DeviceList entry for which CompareKeyModel(chPrinter.Key) is true
                // contributes the number after the first "_" in its own Key. A key with no "_", or
                // with nothing after it, contributes 0.
                if (chToCompare.CompareKeyModel(chPrinter.Key))
                {
                    iNum = 0;
                    iEquiNum = chToCompare.Key.IndexOf("_");
                    if (iEquiNum == -1)
                    {
                    }
                    else
                    {

                        // The substring still starts with "_", so a length above 1 means digits
                        // follow. "X_12" gives "_12" and then 12, while "X_" stays 0. The text
                        // after "_" must parse as an int.
                        strKeyDetail = chToCompare.Key.Substring(iEquiNum);
                        if (strKeyDetail.Length > 1)
                        {
                            strKeyDetail = chToCompare.Key.Substring(iEquiNum + 1);
                            iNum = int.Parse(strKeyDetail);
                        }
                    }
                    iCompareArray[iArray] = iNum;
                    iArray += 1;
                }
            }
          
            {
                int iTemp;
                int iCounter1 = 0;
                // Bubble sort into ascending order, so the gap search below can stop at the first
                // missing number.
                for (; iCounter1 < iCompareArray.Length - 1; iCounter1++)
                {
                    for (int iCounter2 = iCompareArray.Length - 1; iCounter2 > iCounter1; iCounter2--)
                    {
                        if (iCompareArray[iCounter2 - 1] > iCompareArray[iCounter2])
                        {
                            // Swap the values
                            iTemp = iCompareArray[iCounter2 - 1];
                            iCompareArray[iCounter2 - 1] = iCompareArray[iCounter2];
                            iCompareArray[iCounter2] = iTemp;
                        }
                    }
                }
            }

            // Zero entries are skipped, and each value equal to the candidate moves the candidate
            // up by one; the first gap stops the scan. For example, [3, 1, 0] sorts to [0, 1, 3],
            // skips 0, matches 1 to make the candidate 2, then stops at 3 and returns 2. [1, 2]
            // returns 3, and the duplicates [1, 1] return 2.
            iArray = 0;
            iNum = 1;
            int iCounter = 0;
            for (; iCounter < iEquiPrinter; iCounter++)
            {
                if (iCompareArray[iCounter] == 0)
                {
                    continue;
                }
                else if (iCompareArray[iCounter] == iNum)
                {
                    iNum += 1;
                    continue;
                }
                else
                {
                    break;
                }
            }
            return iNum;
        }
    }
}
