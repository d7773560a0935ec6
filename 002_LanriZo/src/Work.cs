/*
 * Holds the kiosk's global settings and is the client for the print service. WorkInit fills the
 * static fields from the data section of config.ini, fixes the screen size and then calls the
 * WThread start-up methods. Most request helpers build a form body from host_id, token,
 * machine_code and ver plus their own fields, post it with a timeout of 15000 and pass back the
 * raw JSON reply, often only when its code is 200 or 0. Price tiers and advertisements fetched
 * here are kept in static lists that the pricing and display helpers read. The rest scrapes
 * printer status pages, shows dialogs, reads and changes Office and autostart registry settings,
 * and writes QR code images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Drawing;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Threading;

using Microsoft.Win32;

using ThoughtWorks.QRCode.Codec;
using PrintUI;

namespace LanriZo { public class Work { 
    /// <summary>
    /// Base address that every endpoint path is appended to by plain concatenation, so it must end
    /// with a slash. WorkInit passes this value as the fallback when it reads api_url from
    /// config.ini.
    /// </summary>
    public static string WorkApiUrl = "https://api.print-kiosk.example/";
    public static string hardware = "";
    /// <summary>
    /// Screen size in pixels, with width in X and height in Y. WorkInit sets it from GetScreen,
    /// then replaces X or Y with is_fixed_width or is_fixed_height when either is above zero.
    /// </summary>
    public static System.Drawing.Point hardware_screen = new System.Drawing.Point();
    /// <summary>
    /// Sent as the token field in the form body of each service request built here.
    /// </summary>
    public static string token = "YOUR_API_TOKEN";
    /// <summary>
    /// Sent as machine_code in each request. WorkInit does not load it from config.ini.
    /// </summary>
    public static string machine_code = "";
    /// <summary>
    /// Sent as the ver field with each request.
    /// </summary>
    public static string ver = "4.4.0.0";
    /// <summary>
    /// Kept as a string because in this class it is only ever concatenated into request bodies.
    /// WorkInit loads it with "0" as the fallback.
    /// </summary>
    public static string host_id = "0";

    /// <summary>
    /// Log path passed to Tool.Log by most methods here. It is assigned at the start of WorkInit,
    /// before the try block, so the catch there can already log.
    /// </summary>
    public static string logFile;

    /// <summary>
    /// Null until assigned; no method in this class sets it or the order below.
    /// </summary>
    public static Host host = null;
    public static Order order = null;
    /// <summary>
    /// WorkInit replaces this with a fresh PrintPrice. GetWebPriceLevel builds and returns its own
    /// instance and never touches this field.
    /// </summary>
    public static PrintPrice printPrice = new PrintPrice();
    /// <summary>
    /// Price tiers from the service, replaced wholesale by GetWebPrice on a 200 reply.
    /// GetWebPriceLevel takes its list as a parameter, so callers pass this one in explicitly.
    /// </summary>
    public static List<PrintPrice> printPriceList = new List<PrintPrice>();

    /// <summary>
    /// Filled by GetAdvertisementList on a 200 reply and read by ShowAdvertisement. A null from the
    /// JSON parser is stored as it is, and ShowAdvertisement then returns null.
    /// </summary>
    public static List<Advertisement> advertisementList = new List<Advertisement>();

    /// <summary>
    /// Starts as an empty Order rather than null, unlike order above.
    /// </summary>
    public static Order hostWorkOrder = new Order();

    /// <summary>
    /// Loaded from pdf_wait_time in config.ini, with 10000 as the fallback.
    /// </summary>
    public static int pdf_wait_time = 10000;
    /// <summary>
    /// Not read by WorkInit, so it keeps this value unless something assigns it at run time.
    /// </summary>
    public static int pdf_wait_pages = 1;
    /// <summary>
    /// These integer switches are loaded by WorkInit. Each keeps 0 when its key falls back to "0".
    /// </summary>
    public static int is_kill_pdf = 0;
    public static int is_touch_mode = 0;
    public static int sound_mode = 0;
    public static int sale_page = 0;
    /// <summary>
    /// Parsed with float.Parse under the current culture, so a decimal separator in config.ini that
    /// differs from the machine's locale may be read differently or rejected.
    /// </summary>
    public static float sale_money = 0;

    /// <summary>
    /// Paper and ink settings come in three parts each: the base value, the _password value and the
    /// _count value. WorkInit loads all of them as integers from keys of the same name.
    /// </summary>
    public static int paper_init_a3 = 0;
    public static int paper_init_a3_password = 0;
    public static int paper_init_a3_count = 0;
    public static int paper_init_a4 = 0;
    public static int paper_init_a4_password = 0;
    public static int paper_init_a4_count = 0;
    public static int ink_init_black = 0;
    public static int ink_init_black_password = 0;
    public static int ink_init_black_count = 0;
    public static int ink_init_color = 0;
    public static int ink_init_color_password = 0;
    public static int ink_init_color_count = 0;

    public static int set_windows_data = 258258;
    public static int auto_printer_password = 369369;
    public static int auto_printer_delete = 147147;
    /// <summary>
    /// Default folder path written with forward slashes; WorkInit does not load it.
    /// </summary>
    public static string auto_printer_filepath = "F:/";
    /// <summary>
    /// Empty until assigned; WorkInit does not read it.
    /// </summary>
    public static string default_printer = "";

    public static bool sendmessage_first = false;
    public static int sendmessage_picture = 0;
    //是否在线打印,0为在线打印,1为离线打印
    public static int is_offline_print = 0;
    //是否显示打印进度页面
    public static int is_hide_task = 0;
    //是否调用pdf压缩接口
    public static int is_pdf_c = 0;
    //是否完成删除文件
    public static int is_print_delete = 0;
    //是否是u盘打印机
    public static int is_usb_or_pc = 0;
    /// <summary>
    /// When above zero, WorkInit uses this in place of the screen width from GetScreen; 0 keeps the
    /// measured width.
    /// </summary>
    public static int is_fixed_width = 0;
    /// <summary>
    /// When above zero, WorkInit uses this in place of the measured screen height; 0 keeps the
    /// measured value.
    /// </summary>
    public static int is_fixed_height = 0;
    //0为开启，1为强制打印固定纸张大小
    public static int is_fixed_paper_size = 0;
    /// <summary>
    /// Paired with is_fixed_paper_size. Both are loaded from config.ini with 0 as the fallback, and
    /// nothing in this class checks their range.
    /// </summary>
    public static int fixed_paper_size_length = 0;
    public static int fixed_paper_size_width = 0;
    //标记打印机类型,0为自定义类型,1为USB直连打印机
    public static int hardware_usb = 0;
    //标记Pdf打印方式,0为自动,1为直接打印
    public static int pdf_print_mode_raw = 0;
    /// <summary>
    /// Loaded by WorkInit like the other integer switches.
    /// </summary>
    public static int is_show_set = 0;
    /// <summary>
    /// Empty by default; WorkInit does not load it.
    /// </summary>
    public static string print_ranges = "";

    public static string pc_hook_md5_key = "YOUR_HOOK_KEY";

    /// <summary>
    /// A second log path, separate from logFile; no method in this class uses it.
    /// </summary>
    public static string logFile_p = "/temp/logs_zprinter.log";
    //大于0时从离线数据库(DBOperate)取订单
    public static int fake_app = 0;
    //耗材计数写回的配置文件与节，与 WorkInit 读取的一致
    public static string ini_path = "config.ini";
    /// <summary>
    /// Same text as the section name that WorkInit passes as a literal for every key it reads.
    /// </summary>
    public static string server_domain_copy = "data";
    //Office 转成的 PDF 存放目录
    public static string print_outpath = "tmp";
    public static string alert_title = "温馨提示";
    //工作单状态：1支付中 2浏览中 3取消
    public static string ORDER_STATE_BROWSE = "2";
    /// <summary>
    /// Any value other than English makes GetLanguageLabel return the Chinese text.
    /// </summary>
    public static Language Language = Language.Chinese;
    public static MachineConfig machineConfig = new MachineConfig();
    /// <summary>
    /// Must run before anything relies on the loaded config. It reads each setting from the data
    /// section of config.ini, parses it and stores it in the matching field, then fixes the screen
    /// size and calls the WThread methods. Any parse failure, such as a non-numeric value, jumps
    /// straight to the catch. Fields read before the bad key are then loaded, later ones keep their
    /// defaults, and the WThread methods are not called.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void WorkInit()
    {
        // Set before the try block so the catch handler can log to it.
        logFile = "/temp/logs_zwork.log";
        try
        {
            Work.host_id = Tool.ReadIniData("data", "host_id", "0", Tool.GetFilePath("config.ini"));
            Work.WorkApiUrl = Tool.ReadIniData("data", "api_url", Work.WorkApiUrl, Tool.GetFilePath("config.ini"));
            // int.Parse throws on an empty or non-numeric value, which aborts the rest of
            // WorkInit.
            Work.pdf_wait_time = int.Parse(Tool.ReadIniData("data", "pdf_wait_time", "10000", Tool.GetFilePath("config.ini")));
            Work.is_kill_pdf = int.Parse(Tool.ReadIniData("data", "is_kill_pdf", "0", Tool.GetFilePath("config.ini")));
            Work.is_touch_mode = int.Parse(Tool.ReadIniData("data", "is_touch_mode", "0", Tool.GetFilePath("config.ini")));
            Work.sound_mode = int.Parse(Tool.ReadIniData("data", "sound_mode", "0", Tool.GetFilePath("config.ini")));
            Work.sale_page = int.Parse(Tool.ReadIniData("data", "sale_page", "0", Tool.GetFilePath("config.ini")));
            // float.Parse follows the machine's culture; this is the only setting here parsed as a
            // float.
            Work.sale_money = float.Parse(Tool.ReadIniData("data", "sale_money", "0", Tool.GetFilePath("config.ini")));

            Work.paper_init_a3 = int.Parse(Tool.ReadIniData("data", "paper_init_a3", "0", Tool.GetFilePath("config.ini")));
            Work.paper_init_a3_password = int.Parse(Tool.ReadIniData("data", "paper_init_a3_password", "0", Tool.GetFilePath("config.ini")));
            Work.paper_init_a3_count = int.Parse(Tool.ReadIniData("data", "paper_init_a3_count", "0", Tool.GetFilePath("config.ini")));
            Work.paper_init_a4 = int.Parse(Tool.ReadIniData("data", "paper_init_a4", "0", Tool.GetFilePath("config.ini")));
            Work.paper_init_a4_password = int.Parse(Tool.ReadIniData("data", "paper_init_a4_password", "0", Tool.GetFilePath("config.ini")));
            Work.paper_init_a4_count = int.Parse(Tool.ReadIniData("data", "paper_init_a4_count", "0", Tool.GetFilePath("config.ini")));
            Work.ink_init_black = int.Parse(Tool.ReadIniData("data", "ink_init_black", "0", Tool.GetFilePath("config.ini")));
            Work.ink_init_black_password = int.Parse(Tool.ReadIniData("data", "ink_init_black_password", "0", Tool.GetFilePath("config.ini")));
            Work.ink_init_black_count = int.Parse(Tool.ReadIniData("data", "ink_init_black_count", "0", Tool.GetFilePath("config.ini")));
            Work.ink_init_color = int.Parse(Tool.ReadIniData("data", "ink_init_color", "0", Tool.GetFilePath("config.ini")));
            Work.ink_init_color_password = int.Parse(Tool.ReadIniData("data", "ink_init_color_password", "0", Tool.GetFilePath("config.ini")));
            Work.ink_init_color_count = int.Parse(Tool.ReadIniData("data", "ink_init_color_count", "0", Tool.GetFilePath("config.ini")));

            // Kept as read, without parsing, like host_id and api_url above.
            Work.hardware = Tool.ReadIniData("data", "hardware", "", Tool.GetFilePath("config.ini"));

            Work.is_offline_print = int.Parse(Tool.ReadIniData("data", "is_offline_print", "0", Tool.GetFilePath("config.ini")));
            Work.is_pdf_c = int.Parse(Tool.ReadIniData("data", "is_pdf_c", "0", Tool.GetFilePath("config.ini")));
            Work.is_hide_task = int.Parse(Tool.ReadIniData("data", "is_hide_task", "0", Tool.GetFilePath("config.ini")));
            Work.is_print_delete = int.Parse(Tool.ReadIniData("data", "is_print_delete", "0", Tool.GetFilePath("config.ini")));

            Work.is_usb_or_pc = int.Parse(Tool.ReadIniData("data", "is_usb_or_pc", "0", Tool.GetFilePath("config.ini")));

            Work.is_fixed_width = int.Parse(Tool.ReadIniData("data", "is_fixed_width", "0", Tool.GetFilePath("config.ini")));
            Work.is_fixed_height = int.Parse(Tool.ReadIniData("data", "is_fixed_height", "0", Tool.GetFilePath("config.ini")));
            Work.is_fixed_paper_size = int.Parse(Tool.ReadIniData("data", "is_fixed_paper_size", "0", Tool.GetFilePath("config.ini")));
            Work.fixed_paper_size_length = int.Parse(Tool.ReadIniData("data", "fixed_paper_size_length", "0", Tool.GetFilePath("config.ini")));
            Work.fixed_paper_size_width = int.Parse(Tool.ReadIniData("data", "fixed_paper_size_width", "0", Tool.GetFilePath("config.ini")));

            Work.hardware_usb = int.Parse(Tool.ReadIniData("data", "hardware_usb", "0", Tool.GetFilePath("config.ini")));
            Work.pdf_print_mode_raw = int.Parse(Tool.ReadIniData("data", "pdf_print_mode_raw", "0", Tool.GetFilePath("config.ini")));
            Work.is_show_set = int.Parse(Tool.ReadIniData("data", "is_show_set", "0", Tool.GetFilePath("config.ini")));
            Work.fake_app = int.Parse(Tool.ReadIniData("data", "fake_app", "0", Tool.GetFilePath("config.ini")));
            // Each run of WorkInit creates a fresh default PrintPrice and drops any earlier one.
            Work.printPrice = new PrintPrice();

            // The screen size is measured only after the config is loaded, because the fixed width
            // and height read above can override it. Example: a 1920x1080 screen with
            // is_fixed_width 1080 gives X 1080 and Y 1080.
            hardware_screen = Work.GetScreen();
            if (Work.is_fixed_width > 0)
            {
                Work.hardware_screen.X = Work.is_fixed_width;
            }
            if (Work.is_fixed_height > 0)
            {
                Work.hardware_screen.Y = Work.is_fixed_height;
            }
            //启动打印状态线程
            WThread.PrintStatusThread();
            // These are called only after every setting and the screen size are in place, so
            // anything they read from these fields already holds the loaded values.
            WThread.SystemMessageThread();
            WThread.AdvertisementThread();

            Tool.Log(Work.logFile, "Work", "WorkInit", "loaded!");
        }
        catch (Exception ex)
        {
            System.Windows.MessageBox.Show("配置文件异常!\n" + ex.Message.ToString());
            Tool.Log(Work.logFile, "Work", "WorkInit", ex.Message.ToString());
        }
    }
    /// <summary>
    /// Only English is tested; every other Language value gets the Chinese text. A label id with no
    /// case in the switch returns an empty string, so a new LabelId needs a case here or its label
    /// shows blank.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetLanguageLabel(LabelId labelId, Language language)
    {
        bool english = language == Language.English;
        switch (labelId)
        {
            case LabelId.LabelId_CONFIRMATION:
                return english ? "Confirmation" : "确认";
            case LabelId.LabelId_NO_PRICE_PLEASE_CONTACT_ADMINISTRATOR:
                return english ? "No price is set, please contact the administrator" : "没有设置价格，请联系管理员";
            case LabelId.LabelId_PAGES:
                return english ? "pages" : "页";
            case LabelId.LabelId_PRINT_QUANTITY:
                return english ? "Print quantity" : "打印数量";
            case LabelId.LabelId_COST:
                return english ? "Cost" : "费用";
        }
        return "";
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMachineCode()
    {
        return "12121212";
    }
    /// <summary>
    /// Unlike the other request helpers, it takes the host id as an argument instead of using the
    /// loaded Work.host_id, and it returns the raw reply without checking its code field. It
    /// returns null only when the request throws or Tool.PostWebRequest itself gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHostPrinterByHostID(string host_id)
    {
        string result = null;
        try
        {
            string api_url = WorkApiUrl+"host_print/get_HostPrinter";
            string post_data = "host_id=" + host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&host_id=" + host_id;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetHostPrinterByHostID", ex.Message.ToString());
        }
        return result;
    }
    /// <summary>
    /// Returns the raw JSON only when its code field is 200 or 0. Any other code, a null reply or
    /// an exception gives null, and callers read the code themselves to tell the two accepted
    /// replies apart.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetOrderByPrintCode(string print_code)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/get_Order";
            // print_code is the only caller-supplied field that is URL-encoded here, so it may
            // contain characters such as & or = without breaking the form body.
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&print_code=" + HttpUtility.UrlEncode(print_code, System.Text.Encoding.UTF8);
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            // If Json.GetFieldValue gives null for a reply without a code field, the Equals call
            // below throws, and the catch turns that into a null result.
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetOrderByPrintCode", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Reports the outcome of a print job with its settings, money and page count. None of the
    /// values is URL-encoded, so callers must pass plain numbers or ids without &amp;, = or spaces.
    /// The money goes out under the field name pirnt_money, spelled exactly so. The same filter as
    /// GetOrderByPrintCode applies: code 200 or 0 passes, anything else gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetPrinterState(string upload_id, string hostprinter_state, string pirnt_money, string hostprinter_id, string dm_color, string dm_duplex, string dm_paper_size, string dm_copies, string print_pages)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/set_PrintState";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&upload_id=" + upload_id + "&hostprinter_state=" + hostprinter_state + "&pirnt_money=" + pirnt_money + "&hostprinter_id=" + hostprinter_id + "&dm_color=" + dm_color + "&dm_duplex=" + dm_duplex + "&dm_paper_size=" + dm_paper_size + "&dm_copies=" + dm_copies + "&print_pages=" + print_pages;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetPrinterState", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Asks the service for the current host work order using only the identity fields. A reply
    /// with code 200 or 0 is returned; anything else gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetOrderByHostWork()
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/get_HostWork";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&host_id=" + Work.host_id;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetOrderByHostWork", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Sends a state string for a host work order; ORDER_STATE_BROWSE is one value a caller can
    /// pass. Only hostwork_parameter_pay is URL-encoded, so it can safely carry &amp; or =, while
    /// order_sn and the state go out raw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetHostWorkState(string order_sn, string hostwork_state, string hostwork_parameter_pay)
    {
        try
        {
            hostwork_parameter_pay = HttpUtility.UrlEncode(hostwork_parameter_pay, System.Text.Encoding.UTF8);

            string api_url = WorkApiUrl+"host_print/set_HostWork";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&order_sn=" + order_sn + "&hostwork_state=" + hostwork_state + "&hostwork_parameter_pay=" + hostwork_parameter_pay;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetHostWorkState", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Registers one printer's paper and ink counts with the service. The counts are passed as
    /// strings, so callers convert the integer fields such as paper_init_a4_count first. The same
    /// 200-or-0 filter applies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetPrinterValue(string hostprinter_id, string paper_init_a3_count, string paper_init_a4_count, string ink_init_black_count, string ink_init_color_count)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/reg_PrintValue";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&paper_init_a3_count=" + paper_init_a3_count + "&paper_init_a4_count=" + paper_init_a4_count + "&ink_init_black_count=" + ink_init_black_count + "&ink_init_color_count=" + ink_init_color_count + "&hostprinter_id=" + hostprinter_id;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetPrinterValue", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Plain GET of the caller's full URL, with no identity fields added. Returns the body, or null
    /// if the request throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCodePayQrcode(string url)
    {
        string result = null;
        try
        {
            result = Tool.GetWebRequest(url, System.Text.Encoding.UTF8, 15000);
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetCodePayQrcode", ex.Message.ToString());
        }
        return result;
    }
    /// <summary>
    /// Posts the host identity fields to an external pay-status service, with the order id appended
    /// unencoded to the query string rather than placed in the body. The raw body is returned
    /// without any code check, and null on an exception.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCodePayStatus(string order_id)
    {
        string result = null;
        try
        {
            string api_url = "https://codepay.fateqq.com:52888/get_status.json?p=" + order_id + "&t=1491976037&sign=YOUR_CODEPAY_SIGN";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetCodePayQrcode", ex.Message.ToString());
        }
        return result;
    }
    /// <summary>
    /// The trade number is sent under the field name order_sn. The reply is returned whatever its
    /// code, and is null only when the request throws or Tool.PostWebRequest gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetWeixinPayStatus(string out_trade_no)
    {
        string result = null;
        try
        {
            string api_url = WorkApiUrl+"host_pay/get_WeixinPayStatus";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&order_sn=" + out_trade_no;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetWeixinPayStatus", ex.Message.ToString());
        }
        return result;
    }
    /// <summary>
    /// Submits a payment with an amount and an auth code. parameter_pay is URL-encoded, but
    /// out_trade_no, total_fee and auth_code go out raw, so those must already be URL-safe. The
    /// reply is returned without a code check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetWeixinMicropay(string out_trade_no, string total_fee, string auth_code, string parameter_pay)
    {
        string result = null;
        try
        {
            parameter_pay = HttpUtility.UrlEncode(parameter_pay, System.Text.Encoding.UTF8);
            string api_url = WorkApiUrl+"host_pay/set_WeixinMicropay";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&out_trade_no=" + out_trade_no + "&total_fee=" + total_fee + "&auth_code=" + auth_code + "&parameter_pay=" + parameter_pay;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetWeixinMicropay", ex.Message.ToString());
        }
        return result;
    }
    /// <summary>
    /// Unlike most helpers, it falls through to return result for any code. A reply with an
    /// unexpected code therefore reaches the caller instead of becoming null, and so does a reply
    /// received before an exception in the code check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPrintPrice(string hostprinter_id)
    {
        string result = null;
        try
        {
            string api_url = WorkApiUrl+"host_print/get_PrintPrice";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&hostprinter_id=" + hostprinter_id;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetPrintPrice", ex.Message.ToString());
        }
        return result;
    }

    /// <summary>
    /// Loads the price tiers by passing an empty hostprinter_id. On a 200 reply it replaces
    /// printPriceList with the parsed list. Any other code, a null reply or an exception leaves the
    /// old list in place and returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetWebPrice()
    {
        try
        {
            string result = Work.GetPrintPrice("");
            if (result == null)
            {
                return false;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                // A null parse result is still stored before the check, which leaves
                // printPriceList null and returns false.
                printPriceList = Json.GetPrintPrice(result);
                if (printPriceList == null)
                {
                    return false;
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetWebPriceLevel", ex.Message.ToString());
        }
        return false;
    }

    /// <summary>
    /// Picks the price tier for a page count by scanning the list in order and returning the first
    /// tier whose price_level is 0 or not above pages, so list order decides which tier wins.
    /// Example: with levels [100, 50, 0], 60 pages skip 100 and return the 50 tier, and 10 pages
    /// fall to the 0 tier. A single tier is returned whatever its level. When no tier matches, the
    /// last one scanned is returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static PrintPrice GetWebPriceLevel(List<PrintPrice> printPriceList, int pages)
    {
        PrintPrice printPrice = new PrintPrice();
        try
        {
            // An empty list skips the scan, and a null list throws here and is caught; either way
            // the caller gets the default PrintPrice created above.
            if (printPriceList.Count > 0)
            {
                if (printPriceList.Count == 1)
                {
                    printPrice = printPriceList[0];
                    return printPrice;
                }
                for (int i = 0; i < printPriceList.Count; i++)
                {
                    printPrice = printPriceList[i];
                    if (printPrice.price_level == 0)
                    {
                        return printPrice;
                    }
                    if (pages >= printPrice.price_level)
                    {
                        return printPrice;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetWebPriceLevel", ex.Message.ToString());
        }
        return printPrice;
    }

    /// <summary>
    /// Fetches the advertisement JSON. Like GetPrintPrice, it returns the reply for any code, and
    /// null only when no reply came back or the request threw first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetAdvertisement()
    {
        string result = null;
        try
        {
            string api_url = WorkApiUrl+"host_work/get_Advertisement";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetAdvertisement", ex.Message.ToString());
        }
        return result;
    }

    /// <summary>
    /// On a 200 reply it replaces advertisementList with the parsed list and returns true when that
    /// list is non-null. On any other code or a null reply the old list stays. A null parse result
    /// is stored and returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetAdvertisementList()
    {
        try
        {
            string result = Work.GetAdvertisement();
            if (result == null)
            {
                return false;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                advertisementList = Json.GetAdvertisement(result);
                if (advertisementList == null)
                {
                    return false;
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetAdvertisement", ex.Message.ToString());
        }
        return false;
    }

    /// <summary>
    /// Returns the entry at index when its down_path is non-empty. Otherwise it returns the last
    /// entry with a non-empty down_path, or a blank Advertisement if no entry has one. Example:
    /// with three entries where entry 1 has an empty path, index 1 gives entry 2. An index past the
    /// end also lands on the last usable entry, and a null or empty list gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Advertisement ShowAdvertisement(int index)
    {
        if (advertisementList != null && advertisementList.Count > 0)
        {
            Advertisement advertisement = new Advertisement();
            for (int i = 0; i < advertisementList.Count; i++)
            {
                if (!(advertisementList[i].down_path.Equals("")))
                {
                    advertisement = advertisementList[i];
                    if (index == i)
                    {
                        return advertisement;
                    }
                }
            }
            return advertisement;
        }
        return null;
    }

    /// <summary>
    /// Sends an advertisement id and a caller-supplied count to the service. The reply is returned
    /// for any code, and is null only when none came back or the request threw first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ViewHostAdvertisement(string advertisement_id, string advertisement_count)
    {
        string result = null;
        try
        {
            string api_url = WorkApiUrl+"host_work/host_ViewAdvertisement";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&advertisement_id=" + advertisement_id + "&advertisement_count=" + advertisement_count;
            result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "GetAdvertisement", ex.Message.ToString());
        }
        return result;
    }

    /// <summary>
    /// Uploads a printer's error code, message and supply readings. None of the nine values is
    /// encoded here, so each must already be URL-safe. The same 200-or-0 filter applies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetUpLoadPrintStatus(string hostprinter_id, string hostprinter_error_code, string hostprinter_error_message, string hostprinter_paper_a3, string hostprinter_paper_a4, string hostprinter_ink_black, string hostprinter_ink_color, string hostprinter_temperature, string hostprinter_humidity)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/upload_PrintStatus";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&hostprinter_id=" + hostprinter_id + "&hostprinter_error_code=" + hostprinter_error_code + "&hostprinter_error_message=" + hostprinter_error_message + "&hostprinter_paper_a3=" + hostprinter_paper_a3 + "&hostprinter_paper_a4=" + hostprinter_paper_a4 + "&hostprinter_ink_black=" + hostprinter_ink_black + "&hostprinter_ink_color=" + hostprinter_ink_color + "&hostprinter_temperature=" + hostprinter_temperature + "&hostprinter_humidity=" + hostprinter_humidity;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetUpLoadPrintStatus", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Records a locally submitted job with its file and print settings. filename, fileurl and
    /// filepdf are URL-encoded, so paths and names may contain spaces and reserved characters; the
    /// numeric settings go out raw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetUpLoadUsbOrder(string filename, string fileurl, string dm_orientation, string dm_paper_size, string dm_copies, string dm_color, string dm_duplex, string print_pages, string print_money, string filepages, string filesizes, string filepdf)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/upload_UsbOrder";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&filename=" + HttpUtility.UrlEncode(filename, System.Text.Encoding.UTF8) + "&fileurl=" + HttpUtility.UrlEncode(fileurl, System.Text.Encoding.UTF8) + "&dm_orientation=" + dm_orientation + "&dm_paper_size=" + dm_paper_size + "&dm_copies=" + dm_copies + "&dm_color=" + dm_color + "&dm_duplex=" + dm_duplex + "&print_pages=" + print_pages + "&print_money=" + print_money + "&filepages=" + filepages + "&filesizes=" + filesizes + "&filepdf=" + HttpUtility.UrlEncode(filepdf, System.Text.Encoding.UTF8);
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetUpLoadUsbOrder", ex.Message.ToString());
        }
        return null;
    }
    /// <summary>
    /// Sends only the order number, with the same 200-or-0 filter as the other set helpers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetCopyOrder(string order_sn)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/set_CopyOrder";
            string post_data = "host_id=" + Work.host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&order_sn=" + order_sn;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetUpLoadUsbOrder", ex.Message.ToString());
        }
        return null;
    }

    /// <summary>
    /// Returns the given string unchanged; Convert.ToString on a string does not reformat it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetCodePayPrice(string price)
    {
        return Convert.ToString(price);
    }

    /// <summary>
    /// Chooses a unit price from colour, duplex mode and paper size, and turns the page count into
    /// billable units. It writes units times printCount to pageCount and returns unit price times
    /// that figure. Duplex modes halve the pages rounding up, and mode 4 on A3 quarters them. A
    /// combination that matches no branch returns -1 but still sets pageCount, so callers must test
    /// for a negative price.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float MoneyCalculation(PrintPrice printPrice, int color, int duplex, int paper_size, int pageNumber, int printCount, out int pageCount)
    {
        int pages = pageNumber;
        float totalPrice = 0;
        float price = 0;
        pageCount = 0;
        try
        {
            // The A4 test uses >= and is checked before the A3 branch, so A3 reaches its own
            // branch only when its value is below A4's.
            if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size >= (int)DMPAPER.A4)
            {
                price = printPrice.black_a4_single;
            }
            else if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size == (int)DMPAPER.A3)
            {
                price = printPrice.black_a3_single;
            }
            //单双面打印
            else if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size >= (int)DMPAPER.A4)
            {
                price = printPrice.black_a4_double;
                // Float division followed by Math.Ceiling rounds up. Example: 5 pages on A4
                // two-sided give ceil(2.5) = 3; with printCount 2, pageCount is 6 and the total is
                // 6 times black_a4_double. Zero pages is raised to 1 here, while the one-sided
                // branches leave it at 0.
                float p = (float)pages / 2;
                double pp = Math.Ceiling(p);
                pages = (int)pp;
                if (pages <= 0) pages = 1;
            }
            else if (color == (int)DMCOLOR.DMCOLOR_MONOCHROME && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size == (int)DMPAPER.A3)
            {
                price = printPrice.black_a3_double;
                float p;
                double pp;
                // On A3, mode 4 counts four pages per billed unit, so 5 pages give ceil(1.25) = 2.
                // The other duplex modes divide by 2 as on A4, and on A4 mode 4 is also divided by
                // 2.
                if (duplex == 4)
                {
                    p = (float)pages / 4;
                    pp = Math.Ceiling(p);
                    pages = (int)pp;
                    if (pages <= 0) pages = 1;
                }
                else
                {
                    p = (float)pages / 2;
                    pp = Math.Ceiling(p);
                    pages = (int)pp;
                    if (pages <= 0) pages = 1;
                }
            }
            else if (color == (int)DMCOLOR.DMCOLOR_COLOR && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size >= (int)DMPAPER.A4)
            {
                price = printPrice.colored_a4_single;
            }
            else if (color == (int)DMCOLOR.DMCOLOR_COLOR && duplex == (int)DMDUP.DMDUP_SIMPLEX && paper_size == (int)DMPAPER.A3)
            {
                price = printPrice.colored_a3_single;
            }
            //单双面打印
            else if (color == (int)DMCOLOR.DMCOLOR_COLOR && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size >= (int)DMPAPER.A4)
            {
                price = printPrice.colored_a4_double;
                float p = (float)pages / 2;
                double pp = Math.Ceiling(p);
                pages = (int)pp;
                if (pages <= 0) pages = 1;
            }
            else if (color == (int)DMCOLOR.DMCOLOR_COLOR && (duplex == (int)DMDUP.DMDUP_VERTICAL || duplex == (int)DMDUP.DMDUP_HORIZONTAL || duplex == 4) && paper_size == (int)DMPAPER.A3)
            {
                price = printPrice.colored_a3_double;
                float p;
                double pp;
                //四页单面
                if (duplex == 4)
                {
                    p = (float)pages / 4;
                    pp = Math.Ceiling(p);
                    pages = (int)pp;
                    if (pages <= 0) pages = 1;
                }
                else
                {
                    p = (float)pages / 2;
                    pp = Math.Ceiling(p);
                    pages = (int)pp;
                    if (pages <= 0) pages = 1;
                }
            }
            else
            {
                // pageCount is still filled in, so the caller can report the page total alongside
                // the -1.
                pageCount = pages * printCount;
                return -1;
            }
            pageCount = pages * printCount;
            // The total is float arithmetic, so it carries float rounding; 0.1 times 3, for
            // instance, is not exactly 0.3.
            totalPrice = price * pageCount;
        }
        catch (Exception ex)
        {
            // On an exception the method returns whatever totalPrice held, which is 0 if it had
            // not been computed yet.
            Tool.Log(Work.logFile, "Work", "MoneyCalculation", ex.Message.ToString());
        }
        return totalPrice;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float SaleMoney(float money)
    {
        return 0;
    }

    /// <summary>
    /// Reads one printer's web status page and pulls text from two blocks. The page must contain
    /// the marker text checked below, or the method returns false with all outputs empty. The first
    /// WorkingStatus block goes to ink after its tags, the word Power and line breaks are removed.
    /// The first PowerWarming block goes to error, and status and paper stay empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool FujiXeroxP225dStatus(out string status, out string error, out string paper, out string ink)
    {
        status = "";
        error = "";
        paper = "";
        ink = "";
        try
        {
            System.Net.CookieContainer CookieContainer = null;
            string indexUrl = "http://203.0.113.10/Status/Status/Operation";
            string indexResult = WebSession.GetUrl(indexUrl, CookieContainer);
            // A null page throws here and ends in the catch, so the method returns false.
            if (indexResult.IndexOf("TonerBox Information") < 0)
            {
                return false;
            }
            System.Text.RegularExpressions.MatchCollection mc = null;
            string print_status = "";
            //打印机状态
            mc = System.Text.RegularExpressions.Regex.Matches(indexResult, "<div class=\"WorkingStatus\">(.*?)</div>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            foreach (System.Text.RegularExpressions.Match m in mc)
            {
                string text_val = m.Value;
                // The non-greedy pattern removes each tag on its own, so the text between tags
                // survives; Singleline lets a tag span line breaks.
                text_val = System.Text.RegularExpressions.Regex.Replace(text_val, "<(.*?)>", "", System.Text.RegularExpressions.RegexOptions.Singleline);
                text_val = text_val.Replace("Power", "");
                text_val = text_val.Replace("\r\n", "");
                text_val = text_val.Trim();
                print_status = text_val;
                // Only the first match is used.
                break;
            }

            string print_paper = "";
            string print_state = "";
            string print_error = "";
            mc = System.Text.RegularExpressions.Regex.Matches(indexResult, "<div class=\"PowerWarming\">(.*?)</div>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            foreach (System.Text.RegularExpressions.Match m in mc)
            {
                string text_val = m.Value;
                text_val = System.Text.RegularExpressions.Regex.Replace(text_val, "<(.*?)>", "", System.Text.RegularExpressions.RegexOptions.Singleline);
                text_val = text_val.Trim();
                print_error = text_val;
                break;
            }

            status = print_state;
            error = print_error;
            paper = print_paper;
            ink = print_status;

            return true;
        }
        catch (Exception ex)
        {
            Tool.Log("", "Work", "FujiXeroxP225dStatus", ex.Message.ToString());
        }
        return false;
    }
    /// <summary>
    /// Reads three pages of a printer's web interface in turn: the status reply, the paper tray
    /// page and the toner page. Each page must contain its marker text, and a missing marker
    /// returns false. The outputs are assigned only at the end, so a failure part-way leaves all
    /// four empty. On success error holds the status reply's html block, paper a ten-digit A3 and
    /// A4 figure, ink the four toner numbers joined, and status stays empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool FujiXeroxC3360Status(out string status, out string error, out string paper, out string ink)
    {
        status = "";
        error = "";
        paper = "";
        ink = "";
        try
        {
            System.Net.CookieContainer CookieContainer = null;
            string indexUrl = "http://203.0.113.10/index.php/psweb/PSAjax/status";
            string indexResult = WebSession.GetUrl(indexUrl, CookieContainer);
            if (indexResult.IndexOf("deviceTonerLifeAmount") < 0)
            {
                return false;
            }

            System.Text.RegularExpressions.MatchCollection mc = null;
            string print_status = "";
            string print_error = "";
            // The whole html element is kept without stripping its tags, so error holds markup
            // rather than plain text.
            mc = System.Text.RegularExpressions.Regex.Matches(indexResult, "<html>(.*?)</html>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            foreach (System.Text.RegularExpressions.Match m in mc)
            {
                string text_val = m.Value;
                text_val = text_val.Trim();
                print_error = text_val;
                break;
            }

            Tool.Log("FujiXeroxC3360Status", "Work", "FujiXeroxC3360Status", print_error);
            indexUrl = "http://203.0.113.10/index.php/psweb/status_paper";
            indexResult = WebSession.GetUrl(indexUrl, CookieContainer);
            if (indexResult.IndexOf("class=\"font-size-1x\"") < 0)
            {
                return false;
            }

            string print_paper = "";
            // Only tray 1's detail block is used; the paragraphs inside it are parsed below.
            mc = System.Text.RegularExpressions.Regex.Matches(indexResult, "<div id=\"detailPaperTray1\">(.*?)</div></div>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            foreach (System.Text.RegularExpressions.Match m in mc)
            {
                string text_val = m.Value;
                text_val = text_val.Trim();
                print_paper = text_val;
                break;
            }
            Tool.Log("FujiXeroxC3360Status", "Work", "FujiXeroxC3360Status", print_paper);

            string print_paper_cal = "";
            {
                int print_paper_cal_a3 = 0;
                int print_paper_cal_a4 = 0;
                mc = System.Text.RegularExpressions.Regex.Matches(print_paper, "<p title=\"(.*?)\"(.*?)</p>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                foreach (System.Text.RegularExpressions.Match m in mc)
                {
                    string text_val = m.Value;
                    text_val = text_val.Replace("<b>", "");
                    text_val = text_val.Trim();
                    if (text_val.IndexOf("A3(平量550g)") >= 0)
                    {
                        string a3 = text_val.Substring(12, 3);
                        if (a3.Equals("100%"))
                        {
                            print_paper_cal_a3 += 400;
                        }
                        else if (a3.Equals("75%"))
                        {
                            print_paper_cal_a3 += 300;
                        }
                        else if (a3.Equals("50%"))
                        {
                            print_paper_cal_a3 += 200;
                        }
                        else if (a3.Equals("25%"))
                        {
                            print_paper_cal_a3 += 100;
                        }
                        else if (a3.Equals("EMPTY"))
                        {
                            print_paper_cal_a3 += 30;
                        }
                        else if (a3.Equals("NOSEPARATATION"))
                        {
                            print_paper_cal_a3 += 0;
                        }
                    }
                    if (text_val.IndexOf("A4(平量175g)") >= 0)
                    {
                        string a4 = text_val.Substring(12, 3);
                        if (a4.Equals("100%"))
                        {
                            print_paper_cal_a4 += 400;
                        }
                        else if (a4.Equals("75%"))
                        {
                            print_paper_cal_a4 += 300;
                        }
                        else if (a4.Equals("50%"))
                        {
                            print_paper_cal_a4 += 200;
                        }
                        else if (a4.Equals("25%"))
                        {
                            print_paper_cal_a4 += 100;
                        }
                        else if (a4.Equals("EMPTY"))
                        {
                            print_paper_cal_a4 += 30;
                        }
                        else if (a4.Equals("NOSEPARATATION"))
                        {
                            print_paper_cal_a4 += 0;
                        }
                    }
                }
                // Each total is zero-padded to five digits, and the two are joined with A3 first.
                // Example: 400 for A3 and 200 for A4 give 0040000200, which a reader splits after
                // the fifth character.
                print_paper_cal = print_paper_cal_a3.ToString("00000") + print_paper_cal_a4.ToString("00000");
                Tool.Log("FujiXeroxC3360Status", "Work", "FujiXeroxC3360Status", print_paper_cal);
            }

            indexUrl = "http://203.0.113.10/index.php/psweb/tonerinfo";
            indexResult = WebSession.GetUrl(indexUrl, CookieContainer);
            if (indexResult.IndexOf("tonerBox_") < 0)
            {
                return false;
            }

            string print_ink = "";
            mc = System.Text.RegularExpressions.Regex.Matches(indexResult, "<div class=\"tonerInfoContent\">(.*?)</div></div>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            foreach (System.Text.RegularExpressions.Match m in mc)
            {
                string text_val = m.Value;
                text_val = text_val.Trim();
                print_ink = text_val;
                break;
            }
            Tool.Log("FujiXeroxC3360Status", "Work", "FujiXeroxC3360Status", print_ink);

            string print_ink_cal = "";
            {
                int print_paper_cal_tr = 0;
                int print_paper_cal_tk = 0;
                int print_paper_cal_ty = 0;
                int print_paper_cal_tc = 0;
                // Drops the first 38 characters of the toner block before matching. A block
                // shorter than that throws, and the method returns false.
                print_ink = print_ink.Substring(38);
                print_ink = print_ink.Replace("<b>", "");
                mc = System.Text.RegularExpressions.Regex.Matches(print_ink, "<p title=\"(.*?)\"(.*?)</p>", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
                foreach (System.Text.RegularExpressions.Match m in mc)
                {
                    string text_val = m.Value;
                    text_val = text_val.Replace("<b>", "");
                    text_val = text_val.Trim();

                    if (text_val.IndexOf("tonerBox_TR") >= 0)
                    {
                        // The value is the third comma-separated field with its spaces removed. An
                        // entry with fewer than three fields keeps 0, and a non-numeric field
                        // throws and ends in false. Example: a title of a,b, 75 gives 75.
                        string[] spl = text_val.Split(',');
                        if (spl.Length >= 3)
                        {
                            spl[2] = spl[2].Replace(" ", "");
                            print_paper_cal_tr = int.Parse(spl[2]);
                        }
                    }
                    if (text_val.IndexOf("tonerBox_TK") >= 0)
                    {
                        string[] spl = text_val.Split(',');
                        if (spl.Length >= 3)
                        {
                            spl[2] = spl[2].Replace(" ", "");
                            print_paper_cal_tk = int.Parse(spl[2]);
                        }
                    }
                    if (text_val.IndexOf("tonerBox_TY") >= 0)
                    {
                        string[] spl = text_val.Split(',');
                        if (spl.Length >= 3)
                        {
                            spl[2] = spl[2].Replace(" ", "");
                            print_paper_cal_ty = int.Parse(spl[2]);
                        }
                    }
                    if (text_val.IndexOf("tonerBox_TC") >= 0)
                    {
                        string[] spl = text_val.Split(',');
                        if (spl.Length >= 3)
                        {
                            spl[2] = spl[2].Replace(" ", "");
                            print_paper_cal_tc = int.Parse(spl[2]);
                        }
                    }
                }
                // The four numbers are joined in TR, TK, TY, TC order with no padding or
                // separator, so 80, 45, 100 and 7 give 80451007. The width of each part therefore
                // varies with its value.
                print_ink_cal = print_paper_cal_tr.ToString("") + print_paper_cal_tk.ToString("") + print_paper_cal_ty.ToString("") + print_paper_cal_tc.ToString("");
                Tool.Log("FujiXeroxC3360Status", "Work", "FujiXeroxC3360Status", print_ink_cal);
            }

            status = print_status;
            error = print_error;
            paper = print_paper_cal;
            ink = print_ink_cal;

            return true;
        }
        catch (Exception ex)
        {
            Tool.Log("FujiXeroxC3360Status", "Work", "FujiXeroxC3360Status", ex.Message.ToString());
        }
        return false;
    }

    /// <summary>
    /// Fills a MessageDialog, creating one if none is passed, and shows it. style 0 with colseCount
    /// 0 gets a count of 120; any other style keeps colseCount as given, including 0. showType 1
    /// shows it modally, so status is read after the user closes it. Any other value shows it
    /// without waiting and returns whatever status holds at that moment. Returns 0 if anything
    /// throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ShowDialogWindow(string title, string content, MessageDialog promptWindow = null, int style = 0, int showType = 0, int colseCount = 0)
    {
        try
        {
            if (promptWindow == null)
            {
                promptWindow = new MessageDialog();
            }
            promptWindow.style = style;
            promptWindow.showType = showType;
            promptWindow.SetTitle(title);
            promptWindow.SetContent(content);
            if (style == 0)
            {
                if (colseCount == 0)
                {
                    colseCount = 120;
                }
            }
            promptWindow.colseCount = colseCount;
            if (showType == 1)
            {
                promptWindow.ShowDialog();
            }
            else
            {
                promptWindow.Show();
            }
            return promptWindow.status;
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "ShowDialogWindow", ex.Message.ToString());
        }
        return 0;
    }

    /// <summary>
    /// Shows a new PrintDone window modally with the given count and returns its status once it
    /// closes, or 0 if showing it throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int PrintDoneWindow(string title, string content, int colseCount = 0)
    {
        try
        {
            PrintDone doneWindow = new PrintDone();
            doneWindow.colseCount = colseCount;
            doneWindow.ShowDialog();
            return doneWindow.status;
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "PrintDoneWindow", ex.Message.ToString());
        }
        return 0;
    }

    /// <summary>
    /// Asks each process with the name to close its main window, and kills it when that request
    /// cannot be sent, as with a process that has no main window. A close request that was sent is
    /// not waited for, so the process may still be running on return. The try wraps the whole loop,
    /// so an exception on one process skips the ones after it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void KillProcess(string processName)
    {
        //得到所有打开的进程 
        try
        {
            foreach (Process thisproc in Process.GetProcessesByName(processName))
            {
                if (!thisproc.CloseMainWindow())
                {
                    thisproc.Kill();
                }
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "KillProcess", "name=" + processName + ",message=" + ex.ToString());
        }
    }

    /// <summary>
    /// Blocks the caller until the QR view window is closed, because it is shown modally.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void QrcodeViewWindow(string text, string qrcode_url)
    {
        QrcodeView qrcodeView = new QrcodeView();
        qrcodeView.text = text;
        qrcodeView.qrcode_url = qrcode_url;
        qrcodeView.ShowDialog();
    }
    /// <summary>
    /// Style 110 is not 0, so the count of 20 is used as given; showType 1 makes the dialog modal.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void HelpWindow()
    {
        Work.ShowDialogWindow("帮助", "如果没有使用成功,请联系工作人员进行指导", null, 110, 1, 20);
    }
    /// <summary>
    /// Same dialog settings as HelpWindow; only the content differs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ContactWindow()
    {
        Work.ShowDialogWindow("帮助", "自动逗印客服微信:kefu_example\r由于用户较多,回复可能有延期", null, 110, 1, 20);
    }


    /// <summary>
    /// Uses the Windows Forms primary screen bounds, which cover the whole screen including the
    /// taskbar, and returns the width as X and the height as Y.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static System.Drawing.Point GetScreen()
    {
        System.Drawing.Rectangle rectangle = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
        int Height = rectangle.Height;
        int Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        return new System.Drawing.Point(Width, Height);
    }

    /// <summary>
    /// Tries QR versions 6 to 39 in turn. Any exception, such as the text not fitting the version,
    /// is logged and the next version is tried. The first image that saves and reloads through
    /// GetImage wins, and its path is returned. Each call overwrites the same tmp/qrcode.jpg, so a
    /// caller must use the file before the next call. If every version fails, null is returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string MakeQrcode(string qrcode_url)
    {
        for (int ve = 6; ve < 40; ve++)
        {
            try
            {
                QRCodeEncoder QREncoder = new QRCodeEncoder();
                QREncoder.QRCodeVersion = ve;
                System.Drawing.Image image = QREncoder.Encode(qrcode_url, System.Text.Encoding.UTF8);
                image.Save(Tool.GetFilePath("tmp/qrcode.jpg"));
                image.Dispose();
                GetImage(Tool.GetFilePath("tmp/qrcode.jpg"));//加载测试，判断是否可以正常读取生成的图片
                return Tool.GetFilePath("tmp/qrcode.jpg");
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "Work", "MakeQrcode", ex.Message.ToString());
                continue;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the whole file into memory first, so the file is not held open and can be overwritten,
    /// as MakeQrcode does on each call. OnLoad caching decodes during EndInit, which lets the
    /// stream be disposed on return. Freeze makes the image usable from other threads. A missing
    /// file gives an empty, uninitialized BitmapImage rather than null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static System.Windows.Media.Imaging.BitmapImage GetImage(string imagePath)
    {
        System.Windows.Media.Imaging.BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage();
        if (System.IO.File.Exists(imagePath))
        {
            System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage();
            bmp.BeginInit();
            bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            using (System.IO.Stream ms = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(imagePath)))
            {
                bmp.StreamSource = ms;
                bmp.EndInit();
                bmp.Freeze();
                return bmp;
            }
        }
        return bi;
    }

    /// <summary>
    /// Uses the host_id argument rather than Work.host_id, and sends the model string without URL
    /// encoding. The same 200-or-0 filter applies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SetHostprinterModel(string host_id, string hostprinter_model)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/set_HostprinterModel";
            string post_data = "host_id=" + host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&hostprinter_model=" + hostprinter_model;
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "SetHostprinterModel", ex.Message.ToString());
        }
        return null;
    }

    /// <summary>
    /// Sends a password type and value for the loaded host to the service, both URL-encoded. The
    /// reply comes back on code 200 or 0, so the caller decides from its content whether the
    /// password was accepted.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string CheckHostPassWord(string pass_type, string pass_word)
    {
        try
        {
            string api_url = WorkApiUrl+"host_print/check_HostPassWord";
            string post_data = "host_id=" + host_id + "&token=" + Work.token + "&machine_code=" + Work.machine_code + "&ver=" + Work.ver + "&pass_type=" + HttpUtility.UrlEncode(pass_type, System.Text.Encoding.UTF8) + "&pass_word=" + HttpUtility.UrlEncode(pass_word, System.Text.Encoding.UTF8);
            string result = Tool.PostWebRequest(api_url, post_data, System.Text.Encoding.UTF8, 15000);
            if (result == null)
            {
                return null;
            }
            string code = Json.GetFieldValue("code", result);
            if (code.Equals("200"))
            {
                return result;
            }
            else if (code.Equals("0"))
            {
                return result;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "CheckHostPassWord", ex.Message.ToString());
        }
        return null;
    }

    /// <summary>
    /// True when the ProgID is registered for COM, as for the Word.Application that FitOfficeCopys
    /// passes. Type.GetTypeFromProgID returns null rather than throwing when the ProgID is not
    /// registered.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsOfficeInstalled(string app)
    {
        Type officeType = Type.GetTypeFromProgID(app);
        return officeType != null;
    }

    /// <summary>
    /// Checks the Common key of Office versions 11 to 16 under the local machine hive and returns
    /// the highest one present, because each later check overwrites the earlier result. Example:
    /// with 12.0 and 16.0 both present, the result is 16; 0 means none was found. The registry view
    /// follows the OS bitness. Every opened key is closed before returning, and the
    /// null-conditional skips keys that were absent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetOfficeNumber()
    {
        int number = 0;
        RegistryKey HKLM;
        if (Environment.Is64BitOperatingSystem)
        {
            HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        }
        else
        {
            HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        }
        RegistryKey office2003 = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Office\11.0\Common");
        RegistryKey office2007 = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\Common");
        RegistryKey office2010 = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Office\13.0\Common");
        RegistryKey office2012 = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Office\14.0\Common");
        RegistryKey office2013 = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Office\15.0\Common");
        RegistryKey office2016 = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Office\16.0\Common");
        if (office2003 != null)
        {
            number = 11;
        }
        if (office2007 != null)
        {
            number = 12;
        }
        if (office2010 != null)
        {
            number = 13;
        }
        if (office2012 != null)
        {
            number = 14;
        }
        if (office2013 != null)
        {
            number = 15;
        }
        if (office2016 != null)
        {
            number = 16;
        }
        foreach (RegistryKey office in new RegistryKey[] { office2003, office2007, office2010, office2012, office2013, office2016, HKLM })
        {
            office?.Close();
        }
        return number;
    }
    /// <summary>
    /// Returns 1 when the ForceOfficePrintCopiesProperty value exists, whatever its content, under
    /// the current user's Licensing Security key for the detected Office version. It returns 0 when
    /// no version is detected, the key is missing or the value is absent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int IsOfficeForceSetCopyCount()
    {
        int number = Work.GetOfficeNumber();
        int result = 0;
        if (number > 0)
        {
            RegistryKey HKCU;
            if (Environment.Is64BitOperatingSystem)
            {
                HKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            }
            else
            {
                HKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
            }
            RegistryKey security = HKCU.OpenSubKey(@"Software\Microsoft\Office\" + number.ToString("") + @"\Common\Licensing\Security");
            // The base key can be closed here because the subkey returned by OpenSubKey keeps its
            // own handle.
            HKCU.Close();
            if (security == null)
            {
                return result;
            }
            object o = security.GetValue("ForceOfficePrintCopiesProperty", null);
            security.Close();
            if (o != null)
            {
                return 1;
            }
        }
        return result;
    }
    /// <summary>
    /// Compares names case-insensitively against ProcessName, which has no .exe extension. It
    /// returns true on the first match and, when is_kill is set, kills only that process; others
    /// with the same name are left running. Returns false when nothing matches. With is_kill false
    /// it is only a presence check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool KillExe(string name, bool is_kill)
    {
        Process[] processes = Process.GetProcesses();
        foreach (Process item in processes)
        {
            if (item.ProcessName.ToLower().Equals(name.ToLower()))
            {
                if (is_kill)
                {
                    // Kill only starts the ending, so it is waited for; a kill that is refused leaves
                    // the process running for the caller's next check to find.
                    try
                    {
                        item.Kill();
                        item.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        Tool.Log(Work.logFile, "Work", "KillExe", ex.Message.ToString());
                    }
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Return codes are as follows. 2 means the ForceOfficePrintCopiesProperty value is already
    /// present. 1 means reg/RegFile.exe was run with the detected version and the .reg file and has
    /// exited, whatever its exit code. 3 means neither of those happened and Word.Application is
    /// not registered. 0 covers the rest, such as a detected version of 0 while Word is registered.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int FitOfficeCopys()
    {
        bool isoffice = false;
        try
        {
            isoffice = Work.IsOfficeInstalled("Word.Application");

            if (1 != Work.IsOfficeForceSetCopyCount())
            {
                int number = Work.GetOfficeNumber();
                if (number > 0)
                {
                    Process proc = new Process();
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.FileName = "reg/RegFile.exe";
                    startInfo.Arguments = "officeforcesetcopy " + number.ToString("") + " \"reg/officeforcesetcopy.reg\"";
                    // RunAs asks for elevation through the shell. If the user declines, Start
                    // throws, and the method falls through to the 3 or 0 result.
                    startInfo.Verb = "RunAs";
                    proc.StartInfo = startInfo;
                    proc.Start();
                    // Blocks the caller until the helper exits, so whatever it changes in the
                    // registry is done before the method returns 1.
                    proc.WaitForExit();
                    proc.Close();
                    return 1;
                }
            }
            else
            {
                return 2;
            }
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "officeforcesetcopy", ex.Message.ToString());
        }
        if (!isoffice)
        {
            return 3;
        }
        return 0;
    }
    /// <summary>
    /// Returns the first four hex characters of MakeMD5's 16-character form, which is the hex of
    /// digest bytes 4 and 5.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string MakePcHookMD5(string input, string key)
    {
        return MakeMD5(input, 16).Substring(0, 4);
    }
    /// <summary>
    /// coda 16 returns the 16-character middle of the 32-character hex digest, taken from bytes 4
    /// to 11; any other value returns all 32 characters. The input bytes come from
    /// Encoding.Default, the system ANSI code page on .NET Framework, so non-ASCII input can hash
    /// differently on machines with different code pages.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string MakeMD5(string input, int coda)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] result = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(input));
        System.Text.StringBuilder strbul = new System.Text.StringBuilder();
        int i = 0;
        if (coda == 16)
        {
            i = 4;
            for (; i <= 11; i++)
            {
                strbul.Append(result[i].ToString("x2"));
            }
        }
        else
        {
            i = 0;
            for (; i <= 15; i++)
            {
                strbul.Append(result[i].ToString("x2"));
            }
        }
        return strbul.ToString();
    }
    /// <summary>
    /// Returns 1 when a LanriZo value exists under the current user's Run key, whatever path it
    /// holds, and 0 otherwise. The registry view follows the OS bitness.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int IsAutoStart()
    {
        int result = 0;
        RegistryKey HKCU;
        if (Environment.Is64BitOperatingSystem)
        {
            HKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
        }
        else
        {
            HKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
        }
        RegistryKey reg = HKCU.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
        object o = reg.GetValue("LanriZo", null);
        if (o != null)
        {
            return 1;
        }
        return result;
    }
    /// <summary>
    /// When enabling, it returns at once if the value already exists, so a previously stored path
    /// is kept; otherwise it writes the current executable path. When disabling, it deletes the
    /// value, and DeleteValue with false does not throw if the value is absent. CreateSubKey opens
    /// the Run key or creates it. Any failure is logged and returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AutoStart(bool isAuto)
    {
        try
        {
            if (isAuto && Work.IsAutoStart() == 1)
            {
                return true;
            }
            RegistryKey HKCU;
            if (Environment.Is64BitOperatingSystem)
            {
                HKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
            }
            else
            {
                HKCU = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
            }
            if (isAuto)
            {
                RegistryKey key = HKCU.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                key.SetValue("LanriZo", System.Windows.Forms.Application.ExecutablePath);
                key.Close();
            }
            else
            {
                RegistryKey key = HKCU.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                key.DeleteValue("LanriZo", false);
                key.Close();
            }
            return true;
        }
        catch (Exception ex)
        {
            Tool.Log(Work.logFile, "Work", "AutoStart", ex.Message.ToString());
        }
        return false;
    }

} }
