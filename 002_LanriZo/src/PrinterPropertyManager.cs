/*
 * Looks up printer details through WMI's Win32_Printer class and the registry, and for network
 * printers queries the device directly over TCP. GetPrinterStatus is the main path:
 * IsNetWorkPrinter checks the registry for the printer's port, GetPrinterIPAndPort reads its
 * address, and PrinterCommunicate tests the connection. When WindowsPrintQueue.IsZebraPrinter
 * accepts the printer, it sends the ~HQES and ~HQERR queries and decodes the error reply into
 * readable text. The class has no fields, so each call queries WMI or the registry afresh.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.Collections;
using System.Printing;
using System.Text;
using System.Printing.Interop;
using System.Drawing.Printing;
using Microsoft.Win32;

using System.Security.AccessControl;
using System.Security.Permissions;

namespace LanriZo
{
    class PrinterPropertyManager
    {
        /// <summary>
        /// 返回某台打印机的IP及端口
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public  KeyValuePair<string, int> GetPrinterIPAndPort(string printerName)
        {
            // This is empty when WMI finds no printer with that name.
            string portName = GetPrinterPropertyValue(printerName, "PortName");
            // The candidate keys are tried in order, and the first one that holds both an address
            // and a port number wins.
            string[] portQuerys = GetPortQuerys(portName);
            foreach (var portQuery in portQuerys)
            {
                RegistryKey portKey = Registry.LocalMachine.OpenSubKey(portQuery, RegistryKeyPermissionCheck.Default, RegistryRights.QueryValues);
                if (portKey != null)
                {
                    var IpAddress = portKey.GetValue("IpAddress", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    var PortNumber = portKey.GetValue("PortNumber", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    portKey.Close();
                    // GetValue returns null when a value is missing, so a key without both values,
                    // such as the Ports key itself for an empty port name, is skipped.
                    if (null != IpAddress && null != PortNumber)
                    {
                        // The cast unboxes, so PortNumber must be stored as a DWORD; any other
                        // stored type throws InvalidCastException.
                        return new KeyValuePair<string, int>(IpAddress.ToString(), (int)PortNumber);
                    }
                }
            }
            // The default pair has a null address and port 0, which GetPrinterStatus passes on to
            // the connection test.
            return new KeyValuePair<string, int>();
        }

        /// <summary>
        /// 判断某网络打印机是网络打印机还是本机共享的打印机（共享的不可得到IP）
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public bool IsNetWorkPrinter(string printer)
        {
            string portName = GetPrinterPropertyValue(printer, "PortName");
            // A printer counts as networked when the Ports key or the Standard TCP/IP Port key
            // opens. The key only has to exist; it does not have to hold an address. An empty port
            // name (printer not found) opens the Ports key itself, which says nothing of a printer.
            string[] portQuerys = GetNetWorkPortQuerys(portName);
            foreach (var portQuery in portQuerys)
            {
                RegistryKey portKey = Registry.LocalMachine.OpenSubKey(portQuery, RegistryKeyPermissionCheck.Default, RegistryRights.QueryValues);
                if (portKey != null)
                {
                    portKey.Close();
                    return portName != "";
                }
            }
            return false;
        }

        /// <summary>
        /// 返回当某一台打印机port信息的查询路径（地址）
        /// </summary>
        /// <param name="portName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string[] GetNetWorkPortQuerys(string portName)
        {
            // These paths are relative to HKEY_LOCAL_MACHINE and form a subset of those in
            // GetPortQuerys.
            string[] portQuerys = new string[] 
                                        { 
                                            @"Software\Microsoft\Windows NT\CurrentVersion\Ports\"+ portName,
                                            @"System\CurrentControlSet\Control\Print\Monitors\Standard TCP/IP Port\Ports\"+ portName
                                        };
            return portQuerys;
        }

        /// <summary>
        /// 返回当某一台打印机port信息的查询路径（地址）
        /// </summary>
        /// <param name="portName"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string[] GetPortQuerys(string portName)
        {
            // The order matters, because GetPrinterIPAndPort returns the first key that holds both
            // values.
            string[] portQuerys = new string[]
            {
                @"Software\Microsoft\Windows NT\CurrentVersion\Ports\"+ portName,
                @"System\CurrentControlSet\Control\Print\Monitors\Local Port\Ports\"+ portName,
                @"System\CurrentControlSet\Control\Print\Monitors\Standard TCP/IP Port\Ports\"+ portName,
                @"System\CurrentControlSet\Control\Print\Monitors\PJL Language Monitor 1\Ports\"+ portName,
                @"System\CurrentControlSet\Control\Print\Monitors\WSD Port\Ports\"+ portName
            };
            return portQuerys;
        }

        /// <summary>
        /// 转义WQL字符串中的特殊字符
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string EscapeWqlString(string value)
        {
            if (value == null)
            {
                // A null name gets no escaping. string.Format inserts it as empty text, so the
                // query compares Name with ''.
                return null;
            }
            // Backslashes are doubled before quotes are escaped, so the backslash added before a
            // quote is not doubled again. For example, Lab's\Q1 becomes Lab\'s\\Q1.
            return value.Replace(@"\", @"\\").Replace("'", @"\'");
        }

        /// <summary>
        /// 返回某台打印机的指定属性值
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetPrinterPropertyValue(string printerName, string propertyName)
        {
            // This empty string is what the caller gets when no printer matches or the property
            // has no value.
            string value = string.Empty;
            string searchTerm = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", EscapeWqlString(printerName));
            ManagementObjectSearcher searchPrinters = new ManagementObjectSearcher(searchTerm);
            ManagementObjectCollection prntCollection = searchPrinters.Get();
            // If several printers match, the last one that has a value sets the result.
            foreach (ManagementObject printer in prntCollection)
            {
                PropertyData property = printer.Properties[propertyName];
                // A property that exists but has no value is passed over like a missing one.
                if (null != property && null != property.Value)
                {
                    value = property.Value.ToString();
                }
            }
            searchPrinters.Dispose();
            return value;
        }

        /// <summary>
        /// 设置打印机属性
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public void SetPrinterPropertyValue(string printerName, string propertyName, string propertyValue)
        {
            string searchTerm = string.Format("SELECT * FROM Win32_Printer WHERE Name = '{0}'", EscapeWqlString(printerName));
            ManagementObjectSearcher searchPrinters = new ManagementObjectSearcher(searchTerm);
            ManagementObjectCollection prntCollection = searchPrinters.Get();
            foreach (ManagementObject printer in prntCollection)
            {
                PropertyData property = printer.Properties[propertyName];
                // Put writes the changed instance back through WMI, once for each matching printer
                // that has the property.
                if (null != property)
                {
                    property.Value = propertyValue;
                    printer.Put();
                }
            }
            searchPrinters.Dispose();
        }

        /// <param name="printerName"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool IsPortExisted(string printerName, string port)
        {

            // The current port name is read, the given port is written, and then the old name is
            // written back. The result only says whether all three calls finished without an
            // exception.
            string key = "PortName";
            string value = null;
            try
            {
                value = this.GetPrinterPropertyValue(printerName, key);
                this.SetPrinterPropertyValue(printerName, key, port);
                this.SetPrinterPropertyValue(printerName, key, value);
            }
            catch (Exception e)
            {
                Console.Write(e.Message.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 返回所有打印机名称
        /// </summary>
        /// <returns></returns>
        public ArrayList GetPrinterNames()
        {
            ArrayList arrayList = new ArrayList();
            // The names come from the installed-printer list of System.Drawing rather than from
            // WMI.
            foreach (string strPrinterName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                arrayList.Add(strPrinterName);
            }
            return arrayList;
        }

        /// <summary>
        /// 得到打印机的状态
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="isError"></param>
        /// <param name="errorDescription"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrinterStatus GetPrinterStatus(string printerName, out bool isError, out string errorDescription)
        {
            isError = false;
            errorDescription = string.Empty;
            // A printer that is not networked returns here as Idle with no error, because none of
            // the checks below run for it.
            PrinterStatus status = PrinterStatus.Idle;
            if(IsNetWorkPrinter(printerName))//网络打印机
            {
                KeyValuePair<string, int> ipAndPort = this.GetPrinterIPAndPort(printerName);
                PrinterCommunicate pc = new PrinterCommunicate();
                // An unreachable device reports Offline. A reachable one that IsZebraPrinter
                // rejects stays Idle.
                if(pc.CheckNetWorkConnection(ipAndPort.Key,ipAndPort.Value))//网络排除
                {
                    WindowsPrintQueue wpq = new WindowsPrintQueue();
                    if (wpq.IsZebraPrinter(printerName))
                    {
                        //暂停
                        if (IsPause(ipAndPort.Key, ipAndPort.Value))
                        {
                            status = PrinterStatus.Paused;
                        }
                        string strMsg = string.Empty;
                        //错误状态
                        if (IsError(ipAndPort.Key, ipAndPort.Value, out strMsg))
                        {
                            isError = true;
                            errorDescription = GetZebraPrinterErrorStatusDescription(strMsg);
                        }
                    }

                }
                else//网络不通
                {
                    status = PrinterStatus.Offline;
                }
            }
            return status;
        }

        /// <summary>
        /// ZPL协议，是否是Pouse状态
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsPause(string ip, int port)
        {
            string strMsg = null;
            // Only the first non-empty line of the reply is read. For example, a line A,B,1,C
            // splits into four fields, and field index 2 equals "1", so the printer counts as
            // paused.
            string strPrinterCommand = "~HQES";
            PrinterCommunicate pc = new PrinterCommunicate();
            if (pc.SendZPL_ViaNetwork(ip, port, strPrinterCommand, out strMsg))
            {
                string[] strs = strMsg.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length > 0)
                {
                    string[] strResults = strs[0].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    // An empty reply or one with fewer than three fields does not say paused.
                    return strResults.Length > 2 && "1".Equals(strResults[2]);
                }
            }
            return false;
        }

        /// <summary>
        /// ZPL协议，是否是Error状态
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsError(string ip, int port, out string strOutMsg)
        {
            strOutMsg = string.Empty;
            string strPrinterCommand = "~HQERR";
            PrinterCommunicate pc = new PrinterCommunicate();
            if(pc.SendZPL_ViaNetwork(ip,port,strPrinterCommand,out strOutMsg))
            {
                // RemoveEmptyEntries drops blank lines, so each line examined here has text.
                string[] strs = strOutMsg.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (strs != null)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        var strTemp = strs[i];
                        if(!string.IsNullOrEmpty(strTemp))
                        {
                            if (strTemp.Contains("ERRORS:"))
                            {
                                // The line is split on the "ERRORS:" marker and the part after it,
                                // the last one, is taken, also when the line starts with the marker.
                                string[] strTemps = strTemp.Split(new string[] { "ERRORS:" }, StringSplitOptions.RemoveEmptyEntries);
                                if (strTemps != null && strTemps.Length != 0)
                                {
                                    var strError = strTemps[strTemps.Length - 1].Trim();
                                    if (!string.IsNullOrEmpty(strError))
                                    {
                                        // The error counts only when the text after the marker
                                        // starts with 1. For example, the line "ERRORS: 1 00000000
                                        // 00000005" leaves "1 00000000 00000005", which returns
                                        // true.
                                        string strVal = strError.Substring(0, 1);
                                        if ("1".Equals(strVal))
                                        {
                                            // On true, strOutMsg holds just this trimmed part. On
                                            // false, it keeps whatever SendZPL_ViaNetwork put
                                            // there.
                                            strOutMsg = strError;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                       
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取Zebra打印机错误状态描述
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetZebraPrinterErrorStatusDescription(string errorMsg)
        {
            // errorMsg needs at least three characters, because Substring throws
            // ArgumentOutOfRangeException for shorter input. Each of the last three characters
            // must be a hex digit, or Convert throws FormatException.
            StringBuilder sbError = new StringBuilder();
            //获取当前字符串的最后一位，当前定义为最有一位为Nibble1
            string nibble1 = errorMsg.Substring(errorMsg.Length - 1, 1);
            // Going by the earlier ~HQERR example ending in 00000005, nibble1 is 5, while nibble2
            // and nibble3 are 0 and get skipped.
            string nibble2 = errorMsg.Substring(errorMsg.Length - 2, 1);
            string nibble3 = errorMsg.Substring(errorMsg.Length - 3, 1);

            //报错返回不是绿色状态
            if (!"0".Equals(nibble1))
            {
                // The keys are bit values, so one digit can name several conditions at once. For
                // example, 5 gives SUSPENDED and RIBBON OUT.
                Dictionary<int, string> nibble1DictionaryStatus = new Dictionary<int, string>();
                nibble1DictionaryStatus.Add(1, "SUSPENDED");
                nibble1DictionaryStatus.Add(2, "PAPER OUT");
                nibble1DictionaryStatus.Add(4, "RIBBON OUT");
                nibble1DictionaryStatus.Add(8, "HEAD UP");
                sbError.Append(GetErrorDescriptionFromNibble(nibble1, nibble1DictionaryStatus));
            }
            if (!"0".Equals(nibble2))
            {
                Dictionary<int, string> nibble2DictionaryStatus = new Dictionary<int, string>();
                nibble2DictionaryStatus.Add(1, "TEMPERATURE RANGE ALERT");
                nibble2DictionaryStatus.Add(2, "DOWNLOADING FORMAT OR FIRMWARE");
                nibble2DictionaryStatus.Add(4, "MEDIA OUT OR RIBBON OUT");
                nibble2DictionaryStatus.Add(8, "CUTTER FAULT");
                sbError.Append(GetErrorDescriptionFromNibble(nibble2, nibble2DictionaryStatus));
            }
            if (!"0".Equals(nibble3))
            {
                // Only bits 1 and 2 have names here, so 4 or 8 in this digit adds no text.
                Dictionary<int, string> nibble3DictionaryStatus = new Dictionary<int, string>();
                nibble3DictionaryStatus.Add(1, "PRINTMAINTENANCE NEEDED");
                nibble3DictionaryStatus.Add(2, "PRINT HEAD OVER TEMPERITURE");
                sbError.Append(GetErrorDescriptionFromNibble(nibble3, nibble3DictionaryStatus));
            }
            string result = sbError.ToString();
            // This removes the trailing comma. If every nibble decodes to nothing, the result is
            // empty.
            return result.TrimEnd(',');
        }

        /// <summary>
        /// 获取信息描述
        /// </summary>
        /// <param name="nibble"></param>
        /// <param name="statusDictionary"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private StringBuilder GetErrorDescriptionFromNibble(string nibble, Dictionary<int, string> statusDictionary)
        {
            // The nibble is a hex digit, 0 to F. For example, 6 decodes to 2 and 4, giving PAPER
            // OUT and RIBBON OUT.
            int status = Convert.ToInt32(nibble, 16);
            StringBuilder sb = new StringBuilder();
            if (statusDictionary != null)
            {
                foreach (KeyValuePair<int, string> item in statusDictionary)
                {
                    // A key is reported only when all of its bits are set in the digit. Since
                    // every key is a single bit, each set bit adds its own entry.
                    if ((status & item.Key) == item.Key)
                    {
                        sb.Append(item.Value);
                        // Each entry ends in a comma, so the pieces can be appended in sequence;
                        // the caller trims the last comma.
                        sb.Append(",");
                    }
                }
            }
            return sb;
        }
    }
}
