/*
 * Finds the local machine's print queues by name and compares printers by a model string cut from
 * each queue's Description. GetPrintQueue scans the queues of the local PrintServer, and
 * GetPrinterModel takes the text between the first and last comma of the description. IsSameModel,
 * IsZebraPrinter and GetOpenedPrintQueueOfSameModel build on those two. Each call opens a fresh
 * PrintServer and repeats the scan, so GetOpenedPrintQueueOfSameModel rescans for both names for
 * every queue it compares.
 */
using System;
using System.Management;
using System.Printing;
using System.Printing.Interop;
using System.Drawing.Printing;
using Microsoft.Win32;

using System.Security.Permissions;

namespace LanriZo
{
    public class WindowsPrintQueue
    {
        /// <summary>
        /// 判断是否是同一型号的打印机
        /// </summary>
        /// <param name="printerName1"></param>
        /// <param name="printerName2"></param>
        /// <returns></returns>
        public bool IsSameModel(string printerName1, string printerName2)
        {
            // A printer that is not found, or has no model part, has an empty model and matches none.
            string model1 = GetPrinterModel(printerName1);
            return model1 != string.Empty && model1.Equals(GetPrinterModel(printerName2));
        }

        /// <summary>
        /// 某台指定打印机是否是斑马打印机
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public bool IsZebraPrinter(string printerName)
        {
            // The search text is built from character codes and matched with a case-sensitive
            // Contains against the model string.
            string zebraString = ((char)90).ToString() + (char)101 + (char)98 + (char)114 + (char)97;
            return this.GetPrinterModel(printerName).Contains(zebraString);
        }

        /// <summary>
        /// 获取打印机型号
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public string GetPrinterModel(string printerName)
        {
            string strModel = string.Empty;
            PrintQueue pq = GetPrintQueue(printerName);
            if (null != pq)
            {
                // With two or more commas the model lies between the first and last one, so
                // "A,B,C" gives B. With one comma "A,B" gives B, and with none IndexOf is -1 and
                // the whole description is used.
                if (pq.Description.IndexOf(",") != pq.Description.LastIndexOf(","))
                {
                    strModel = pq.Description.Substring(pq.Description.IndexOf(",") + 1, pq.Description.LastIndexOf(",") - pq.Description.IndexOf(",") - 1);
                }
                else
                {
                    strModel = pq.Description.Substring(pq.Description.IndexOf(",") + 1);
                }
            }
            return strModel;
        }

        /// <summary>
        /// 获取指定名称的打印队列
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public PrintQueue GetPrintQueue(string printerName)
        {
            PrintQueue pq = null;
            // The queues are those of this machine's print server.
            PrintServer localServer = new PrintServer();
            PrintQueueCollection queues = localServer.GetPrintQueues();
            foreach (PrintQueue item in queues)
            {
                // The match is exact and case-sensitive, and if names repeat, the last match is
                // kept.
                if (item.FullName.Equals(printerName))
                {
                    pq = item;
                }
            }
            return pq;
        }

        /// <summary>
        /// 获取指定打印机型的打印队列
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        public PrintQueue GetOpenedPrintQueueOfSameModel(string printerName)
        {
            PrintQueue findPQ = null;
            PrintQueue currentPQ = null;
            PrintServer localServer = new PrintServer();
            PrintQueueCollection queues = localServer.GetPrintQueues();
            foreach (PrintQueue item in queues)
            {
                if (item.FullName.Equals(printerName))
                {
                    currentPQ = item;
                }
                else if (this.IsSameModel(printerName, item.FullName) && item.IsDoorOpened)
                {
                    findPQ = item;
                    break;
                }
            }
            if (null != findPQ)
            {
                return findPQ;
            }
            return currentPQ;
        }
    }
}
