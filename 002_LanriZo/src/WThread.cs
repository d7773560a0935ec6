/*
 * Runs three endless polling loops, each on its own thread, and all of them stop once the shared
 * static isExit flag is set to true. One loop calls WindowsPro.SendMessageToWindow every 200 ms.
 * The printer loop ticks about once a second: on tick 1 and every 60th tick it refreshes web
 * prices and host data, on even ticks it fetches a work order when none is held, and on tick 1 and
 * even ticks it reads each printer's state. It uploads that state on tick 1 and every 60th tick.
 * The advertisement loop refreshes the ad list on the same 60-tick schedule and makes sure each ad
 * file is in the Temp folder. An exception in any iteration is logged, and the loop carries on
 * after its usual pause.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Printing;
using PrintUI;

namespace LanriZo
{
     public class WThread
    {
         /// <summary>
         /// Stop flag read by all three loops at the top of each iteration. After it is set, a loop
         /// ends within about one sleep interval plus any work already under way.
         /// </summary>
         public static bool isExit = false;

         /// <summary>
         /// Starts SystemMessage on a new thread and returns at once. The thread is a foreground
         /// thread by default, so it keeps the process alive until isExit ends the loop. Each call
         /// starts another independent loop.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static void SystemMessageThread()
         {

             Thread t = new Thread(new ThreadStart(SystemMessage));

             t.Start();
         }

         [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static void SystemMessage()
         {
             // Runs until isExit is seen. A failed SendMessageToWindow is logged, and the 200 ms
             // pause still follows, so errors cannot make the loop spin without rest.
             while (true)
             {
                 try
                 {
                     if (isExit)
                         break;
                     WindowsPro.SendMessageToWindow();
                 }
                 catch (Exception ex)
                 {
                     Tool.Log(Work.logFile, "System", "WThread-PrintStatus", ex.Message.ToString());
                 }
                 Thread.Sleep(200);
             }
         }

         /// <summary>
         /// Starts PrintStatus on a new foreground thread and returns at once. Calling it twice
         /// gives two loops that update the same Work state.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static void PrintStatusThread()
         {

             Thread t = new Thread(new ThreadStart(PrintStatus));

             t.Start();
         }

         [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static void PrintStatus()
         {
             // Counts iterations, which roughly equal seconds because each pass sleeps for 1000
             // ms. The value 1 marks a first run, so host data and uploads happen at once instead
             // of waiting 60 ticks.
             int sec60 = 0;
             while (true)
             {
                 try
                 {
                     if (isExit)
                         break;
                     sec60++;
                     // Wraps back to 1 after 100000 ticks, which triggers the tick-1 refresh
                     // again. Because 100000 % 60 is 40, no tick takes the 60-tick branch twice in
                     // a row.
                     if (sec60 > 100000)
                         sec60 = 1;
                     //基础数据  1分钟更新一次
                     if (sec60 % 60 == 0 || sec60 == 1)
                     {
                         // If the first price fetch returns false, it is tried once more, and the
                         // result of that second try is ignored.
                         if (!Work.GetWebPrice())
                             Work.GetWebPrice();
                         string jsonHost = Work.GetHostPrinterByHostID(Work.host_id);
                         // When no host reply arrives, the loop pauses and restarts the while
                         // loop. That skips the order and printer steps for this tick. Because
                         // sec60 has already moved on (for example from 60 to 61), the host
                         // refresh waits for the next multiple of 60.
                         if (jsonHost == null)
                         {
                             Thread.Sleep(1000);
                             continue;
                         }
                         string r_status = Json.GetFieldValue("r_status", jsonHost);
                         string msg = Json.GetFieldValue("msg", jsonHost);
                         if (r_status.Equals("success"))
                         {
                             // Work.host is replaced only on "success". A "fail" skips the rest of
                             // the tick, and any other status keeps the previous host and goes on.
                             Work.host = Json.GetHost(jsonHost);
                         }
                         else if (r_status.Equals("fail"))
                         {
                             Thread.Sleep(1000);
                             continue;
                         }
                     }
                     //工作单
                     if (sec60 % 2 == 0 && Work.hostWorkOrder.order_id == 0)
                     {
                         // Asks for a work order only on even ticks and only while
                         // hostWorkOrder.order_id is 0. Once a successful reply sets an order,
                         // polling stops until order_id returns to 0.
                         string jsonOrder = Work.GetOrderByHostWork();
                         if (jsonOrder != null)
                         {
                             string r_status = Json.GetFieldValue("r_status", jsonOrder);
                             string msg = Json.GetFieldValue("msg", jsonOrder);
                             if (r_status.Equals("success"))
                             {
                                 Work.hostWorkOrder = Json.GetOrder(jsonOrder);
                             }
                         }
                     }
                     // Printer states are read on tick 1 and on even ticks, and odd ticks skip
                     // this step. The readings are stored on Work.host every time but uploaded
                     // only by the 60-tick branch below.
                     if ((sec60 % 2 == 0 || sec60 == 1))
                     {
                         if (Work.host != null)
                         {
                             for (int i = 0; i < Work.host.printers.Count; i++)
                             {
                                 #region 打印机查看状态
                                 string model = Work.host.printers[i].hostprinter_model;
                                 // Builds a new state object for each printer on each pass. Fields
                                 // that no branch sets keep their default values in the upload.
                                 HostPrinterState printStatus = new HostPrinterState();
                                 printStatus.hostprinter_id = Work.host.printers[i].hostprinter_id;

                                 // A queue that cannot be found is reported with the Offline code.
                                 PrintQueue pq = WPrint.GetPrintQueue(model);
                                 if (pq == null)
                                 {
                                     printStatus.hostprinter_error_code = (int)PrintQueueStatus.Offline;
                                     printStatus.hostprinter_error_message = WPrint.GetPrinterStatus(printStatus.hostprinter_error_code);
                                 }
                                 else
                                 {
                                     // QueueStatus is a flags enum, so several conditions at once
                                     // produce a combined integer, and that integer goes to
                                     // GetPrinterStatus.
                                     printStatus.hostprinter_error_code = (int)pq.QueueStatus;
                                     printStatus.hostprinter_error_message = WPrint.GetPrinterStatus(printStatus.hostprinter_error_code);
                                 }
                                 // Stores the object before any model-specific changes. Later
                                 // changes go to the same reference, so Work.host sees them as
                                 // well.
                                 Work.host.printers[i].hostPrinterState = printStatus;
                                 // Models are matched by substring, so a printer can fall into
                                 // more than one branch below only if its model string contains
                                 // more than one of these names.
                                 if (model.Contains("MFC-J6510CDW"))
                                 {
                                     //分析是否有缺纸
                                     string statusText, pp = "";
                                     // A null status text pauses for one second and then moves on
                                     // to the next printer, not the next tick. This printer keeps
                                     // its queue-based state, and its upload is skipped on this
                                     // pass.
                                     statusText = WindowsPro.GetP235StatusText();
                                     if (statusText == null)
                                     {
                                         Thread.Sleep(1000);
                                         continue;
                                     }
                                     // Maps exact status texts to queue codes. For example, "Idle
                                     // Paper Out" gives PaperOut, "Cover Open" gives Offline, and
                                     // any text not in the list gives Error.
                                     if (statusText.Equals("空闲 - 正在接收作业") || statusText.Equals("Idle Receiving job") || statusText.Equals(""))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.None;
                                     else if (statusText.Equals("Idle - 缺纸") || statusText.Equals("Idle Paper Out"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.PaperOut;
                                     else if (statusText.Equals("正在打印"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.Printing;
                                     else if (statusText.Equals("Getting status"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.None;
                                     else if (statusText.Equals("Idle,Toner Low"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.TonerLow;
                                     else if (statusText.Equals("Idle,Toner Empty"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.TonerLow;
                                     else if (statusText.Equals("Cover Open"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.Offline;
                                     else
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.Error;
                                     printStatus.hostprinter_error_message = WPrint.GetPrinterStatus(printStatus.hostprinter_error_code);
                                     if (!pp.Equals(""))
                                         printStatus.hostprinter_ink_black = int.Parse(pp);
                                 }

                                 if (model.Contains("FUJI XEROX DocuPrint P225 d"))
                                 {
                                     string fujistatus = "";
                                     string paperstatus = "";
                                     string towerstatus = "";
                                     string pagestatus = "";
                                     // Reads four strings. Only paperstatus and pagestatus are
                                     // used here. A false result skips this printer's upload in
                                     // the same way as above.
                                     bool statusRead = Work.FujiXeroxP225dStatus(out fujistatus, out paperstatus, out towerstatus, out pagestatus);
                                     if (!statusRead)
                                     {
                                         Thread.Sleep(1000);
                                         continue;
                                     }
                                     // Uses the same exact-text table as the model above, except
                                     // that it has no "Cover Open" case, so that text maps to
                                     // Error here.
                                     if (paperstatus.Equals("空闲 - 正在接收作业") || paperstatus.Equals("Idle Receiving job") || paperstatus.Equals(""))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.None;
                                     else if (paperstatus.Equals("Idle - 缺纸") || paperstatus.Equals("Idle Paper Out"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.PaperOut;
                                     else if (paperstatus.Equals("正在打印"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.Printing;
                                     else if (paperstatus.Equals("Getting status"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.None;
                                     else if (paperstatus.Equals("Idle,Toner Low"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.TonerLow;
                                     else if (paperstatus.Equals("Idle,Toner Empty"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.TonerLow;
                                     else
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.Error;
                                     printStatus.hostprinter_error_message = WPrint.GetPrinterStatus(printStatus.hostprinter_error_code);
                                     // pagestatus is parsed into the black-ink field. Text that is
                                     // not numeric makes int.Parse throw, and the outer catch then
                                     // drops the rest of this pass, remaining printers included.
                                     if (!pagestatus.Equals(""))
                                         printStatus.hostprinter_ink_black = int.Parse(pagestatus);
                                 }
                                 if (model.Contains("DocuPrint C3360"))
                                 {
                                     string toner = "";
                                     string paper = "";
                                     string pagecounter = "";
                                     string counter = "";
                                     bool statusRead = Work.FujiXeroxC3360Status(out toner, out paper, out pagecounter, out counter);
                                     if (!statusRead)
                                     {
                                         Thread.Sleep(1000);
                                         continue;
                                     }
                                     // Matching uses Contains and is checked in order, so a text
                                     // that holds both "Idle" and "Toner" maps to None, not
                                     // TonerLow.
                                     if (paper.Contains("Idle") || paper.Contains("Printing") || paper.Equals(""))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.None;
                                     else if (paper.Contains("Toner"))
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.TonerLow;
                                     else
                                         printStatus.hostprinter_error_code = (int)PrintQueueStatus.Error;
                                     printStatus.hostprinter_error_message = WPrint.GetPrinterStatus(printStatus.hostprinter_error_code);
                                     // The page counter is fixed-width: the first 5 characters
                                     // give A3 and the next 5 give A4. For example, "0012300456"
                                     // gives a3 = 123 and a4 = 456.
                                     if (!pagecounter.Equals("") && pagecounter.Length >= 10)
                                     {
                                         printStatus.hostprinter_paper_a3 = int.Parse(pagecounter.Substring(0, 5));
                                         printStatus.hostprinter_paper_a4 = int.Parse(pagecounter.Substring(5, 5));
                                     }
                                     // The counter string holds colour in characters 0–8 and black
                                     // in characters 9–11. For example, "000001234056" gives
                                     // colour = 1234 and black = 56.
                                     if (!counter.Equals("") && counter.Length >= 12)
                                     {
                                         printStatus.hostprinter_ink_black = int.Parse(counter.Substring(9, 3));
                                         printStatus.hostprinter_ink_color = int.Parse(counter.Substring(0, 9));

                                     }
                                 }
                                 Work.host.printers[i].hostPrinterState = printStatus;
                                 // Uploads on tick 1 and every 60th tick only, so the status read
                                 // on every other even tick stays local.
                                 if (sec60 % 60 == 0 || sec60 == 1)
                                 {
                                     // A positive initial A4 paper value or black ink value
                                     // replaces the measured reading with Work's running count
                                     // before the upload.
                                     if (Work.paper_init_a4 > 0)
                                         printStatus.hostprinter_paper_a4 = Work.paper_init_a4_count;
                                     if (Work.ink_init_black > 0)
                                         printStatus.hostprinter_ink_black = Work.ink_init_black_count;
                                     // Sends every field as a string. A null error message would
                                     // throw here, and the outer catch would then abandon the
                                     // remaining printers.
                                     Work.SetUpLoadPrintStatus(printStatus.hostprinter_id.ToString(), printStatus.hostprinter_error_code.ToString(), printStatus.hostprinter_error_message.ToString(),
                                       printStatus.hostprinter_paper_a3.ToString(), printStatus.hostprinter_paper_a4.ToString(), printStatus.hostprinter_ink_black.ToString(),
                                       printStatus.hostprinter_ink_color.ToString(), printStatus.hostprinter_temperature.ToString(), printStatus.hostprinter_humidity.ToString());
                                     Tool.Log(Work.logFile_p, "Work", model, printStatus.hostprinter_id.ToString() + " " + printStatus.hostprinter_error_code.ToString() + " " + printStatus.hostprinter_error_message.ToString());
                                 }
                                 #endregion
                             }
                         }

                     }
                 }
                 catch (Exception ex)
                 {
                     Tool.Log(Work.logFile, "System", "WThread-PrintStatus", ex.Message.ToString());
                 }
                 // Pauses one second after each tick. The host-failure paths restart the loop
                 // without reaching this line, but they have already slept one second themselves.
                 Thread.Sleep(1000);
             }
         }


         [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static void AdvertisementThread()
         {

             // Starts Advertisement on a new foreground thread and returns at once.
             Thread t = new Thread(new ThreadStart(Advertisement));

             t.Start();
         }

         [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static void Advertisement()
         {
             // Uses the same tick scheme as PrintStatus. Only tick 1 and multiples of 60 do any
             // work, and every other tick just sleeps.
             int sec60 = 0;
             while (true)
             {
                 try
                 {
                     if (isExit)
                         break;
                     sec60++;
                     if (sec60 > 100000)
                         sec60 = 1;
                     //广告下载  1分钟更新一次
                     if (sec60 % 60 == 0 || sec60 == 1)
                     {
                         //从服务器上获取广告
                         if (!Work.GetAdvertisementList())
                             Work.GetAdvertisementList();
                         //从服务器下载广告
                         if (Work.advertisementList != null && Work.advertisementList.Count > 0)
                         {
                             for (int i = 0; i < Work.advertisementList.Count; i++)
                             {
                                 Advertisement ad = Work.advertisementList[i];
                                 string url = ad.advertisement_url;
                                 // Takes the file name as the characters after the last '/',
                                 // stopping before a '?' that comes after that slash. For example,
                                 // "x/ad.mp4?v=1" has the slash at 1 and '?' at 8, so pos = 6 and
                                 // the name is "ad.mp4".
                                 int pos = url.Length - (url.LastIndexOf('/') + 1);
                                 if (url.LastIndexOf('?') > 0 && url.LastIndexOf('?') > url.LastIndexOf('/'))
                                     pos = url.LastIndexOf('?') - url.LastIndexOf('/') - 1;
                                 string file_name = url.Substring(url.LastIndexOf('/') + 1, pos);
                                 string path = Tool.GetFilePath("Temp\\");
                                 if (File.Exists(path + file_name))
                                 {
                                     System.IO.FileInfo cachedFile = new System.IO.FileInfo(path + file_name);
                                     // A cached file is reused only if its byte length equals
                                     // advertisement_play_size. A different length causes the file
                                     // to be downloaded again.
                                     if (cachedFile.Length == ad.advertisement_play_size)
                                     {
                                         ad.down_path = path + file_name;
                                     }
                                     else
                                     {
                                         // down_path takes whatever HttpDownloadFile returns. A
                                         // download that throws aborts the rest of the list until
                                         // the next 60-tick pass.
                                         path = Tool.HttpDownloadFile(url, path, 120000);
                                         ad.down_path = path;
                                     }
                                 }
                                 else
                                 { 
                                 path = Tool.HttpDownloadFile(url, path, 120000);
                                 ad.down_path = path;
                                     
                                 }
                                 // Writing the item back at the same index keeps the new down_path
                                 // in the list, whether Advertisement is a class or a struct.
                                 Work.advertisementList[i] = ad;
                             }
                         }
                     }
                 }
                 catch (Exception ex)
                 {
                     Tool.Log(Work.logFile, "System", "WThread-Advertisement", ex.Message.ToString());
                 }

                 // The one-second pause runs after every iteration, including ones that fail.
                 Thread.Sleep(1000);
             }
         }



    }

  
}
