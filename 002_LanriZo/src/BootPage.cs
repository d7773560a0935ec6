/*
 * Runs the start window of a printing client. A one-second WinForms timer drives an idle counter,
 * advertCount, which opens an advertisement window after about half a minute without input. The
 * same timer opens ScanPrint for a pending host work order and, on every thirtieth tick, rechecks
 * USB devices and printer states. A WMI device-change watcher only refreshes HardwareList; the
 * timer and the ad-window return path act on it. Scanner characters collect in keyboard_input
 * until Enter opens ScanPrint, and each handler that opens a modal window sets advertCount to -1
 * before it and to 0 after, which pauses idle counting and printer warnings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.Management;
using MoonPdfLib;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Threading;
using System.Drawing.Printing;
using System.Data;
using Spire.Pdf.Robust.ContentParser;
namespace LanriZo
{
    /// <summary>
    /// BootPage.xaml 的交互逻辑
    /// </summary>
    public partial class BootPage : Window
    {
        /// <summary>
        /// Ticks once per second after Window_Loaded sets its interval. Its Tick event runs on the
        /// UI thread, so timer1_Tick can open modal windows directly.
        /// </summary>
        private System.Windows.Forms.Timer Timer1;              //定时器
        /// <summary>
        /// Counts ticks since load. timeCount % 30 == 0 picks every thirtieth tick, for example
        /// ticks 30, 60 and 90, for the USB and printer checks.
        /// </summary>
        int timeCount;                                          //时间计数
        /// <summary>
        /// Idle counter with a pause value. -1 means a modal window opened from here is showing: it
        /// does not grow, and the ad, work-order and printer-warning paths stay off. 0 and up
        /// counts idle seconds. Every modal path sets -1 before ShowDialog and 0 after it.
        /// </summary>
        int advertCount;                                        //广告计数
        /// <summary>
        /// Passed to the advertisement window and read back after it closes, so the next showing
        /// continues the rotation from where the last one stopped.
        /// </summary>
        int advertisement_index;                                //轮播广告数量索引
        /// <summary>
        /// Reused for warnings. Before a new warning is shown, the old dialog is closed with
        /// SetColse and replaced by a fresh MessageDialog.
        /// </summary>
        MessageDialog promptWindow;                             //提示窗口对象
        ManagementEventWatcher managementEventWatcher;          //监听设备插拔
        HH_Lib hardwareInfo;                                    //获取硬件信息对象
        /// <summary>
        /// Filled from hardwareInfo at load, on every WMI device-change event and on every
        /// thirtieth tick. MonitorUSBDevice reads it and needs it to be non-null.
        /// </summary>
        String[] HardwareList;                                  //硬件设备列表
        NotifyIcon notifyIcon;                                  //托盘对象
       /// <summary>
       /// Collects scanner characters between Enter keys. It is public so the value can be set from
       /// outside, and each Enter clears it.
       /// </summary>
       public string keyboard_input;                           //条码枪输入

        /// <summary>
        /// Once-per-second tick that works in three steps. It opens ScanPrint for a waiting host
        /// work order and returns. On every thirtieth tick it refreshes HardwareList and runs the
        /// USB and printer checks. After more than 30 idle ticks it shows an advertisement. Each
        /// ShowDialog here blocks until its window closes, so advertCount is held at -1 around it
        /// to keep later ticks from opening a second copy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void timer1_Tick(object sender, EventArgs e)
        {
            //定时器事件
            timeCount++;
            // A negative value is the paused state and is left as it is. Otherwise the counter
            // grows by one, so with no mouse press it reaches 31 after 31 ticks, about 31 seconds.
            if (advertCount >= 0)
            {
                advertCount++;
            }
            // Any integer modulo 1 is 0, so this check passes on every tick and the work-order
            // test below runs each second.
            if (timeCount % 1 == 0)
            {
                // A pending order needs an unpaused idle counter, a positive order_id and a
                // non-empty print_code. Otherwise the tick falls through to the periodic checks.
                if (advertCount >= 0 && Work.hostWorkOrder.order_id > 0 && !Work.hostWorkOrder.upload.print_code.Equals(""))
                {
                    // A multifile_id of "0" keeps print_code as it is. Any other value overwrites
                    // print_code, so ScanPrint receives the multifile id instead; for example, a
                    // multifile_id of "57" makes the code passed on "57".
                    if (Work.hostWorkOrder.upload.multifile_id.Equals("0"))
                    {
                    }
                    else
                    {
                        Work.hostWorkOrder.upload.print_code = Work.hostWorkOrder.upload.multifile_id;
                    }
                    // Paused before the dialog so the ad, the printer warning and this same order
                    // path stay off while ScanPrint is open.
                    advertCount = -1;
                    ScanPrint scanPrint = new ScanPrint();
                    scanPrint.Owner = this;
                    scanPrint.keyboard_input = Work.hostWorkOrder.upload.print_code;
                    scanPrint.ShowDialog();
                    // The idle count restarts from zero once ScanPrint closes. The early return
                    // skips the USB, printer and ad checks for this tick.
                    advertCount = 0;
                    return;
                }
            }
            // On every thirtieth tick the device list is refreshed and both warnings are
            // rechecked; the whole step is skipped when the machine name equals the literal here.
            // ShowPrinterErr returns at once if advertCount is negative.
            if (timeCount % 30 == 0 && !Environment.MachineName.Equals("DEV-PC-0001"))
            {
                HardwareList = hardwareInfo.GetAll("MonitorUSBDevice");
                MonitorUSBDevice(); //监控USB设备插拔
                ShowPrinterErr();   //打印机提示
            }
            // Runs only after 31 idle ticks. A paused counter of -1 never passes this test.
            if (advertCount > 30)
            {
                // Paused first so this branch cannot start again while Work.ShowAdvertisement or
                // the ad window is busy.
                advertCount = -1;
                Advertisement advertisement = Work.ShowAdvertisement(0);
                // No advertisement, or one with id 0, resets the counter, so the next attempt
                // comes after another 31 idle ticks.
                if (advertisement == null)
                {
                    advertCount = 0;
                    return;
                }
                if (advertisement.advertisement_id == 0)
                {
                    advertCount = 0;
                    return;
                }
                // The current warning dialog is hidden while the ad is shown. The checks run after
                // the ad closes may then replace it.
                if (promptWindow != null)
                {
                    promptWindow.SetShowHide(false);
                }
                // Owned by this window and shown modally. The rotation index goes in and is read
                // back out.
                AdvertisementWindow advertisementWindow = new AdvertisementWindow();
                advertisementWindow.Owner = this;
                advertisementWindow.advertisement_index = advertisement_index;
                advertisementWindow.ShowDialog();
                advertisement_index = advertisementWindow.advertisement_index;
                advertCount = 0;
                // While the ad was open, ShowPrinterErr returned early on every thirtieth tick.
                // Both checks are therefore run again now that advertCount is back to 0.
                MonitorUSBDevice(); //监控USB设备插拔
                ShowPrinterErr();   //打印机提示
                // The ad window captures scanner input on its own. A non-empty capture replaces
                // this buffer, and the text "Enter" is passed to KeyBoardInput as if the scan had
                // ended here, so its 12-character minimum still applies.
                if (!advertisementWindow.keyboard_input.Equals(""))
                {
                    keyboard_input = advertisementWindow.keyboard_input;
                    KeyBoardInput("Enter"); //判断是否进入扫码打印
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BootPage()
        {
            // Only objects are created here; the timer is not hooked up or started until
            // Window_Loaded. promptWindow is created up front so the later null checks find a
            // dialog to close and replace.
            timeCount = 0;
            Timer1 = new System.Windows.Forms.Timer();
            promptWindow = new MessageDialog();
            hardwareInfo = new HH_Lib();
            keyboard_input = "";
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Ticks run on the UI thread, so none can run before this handler returns or reaches a
            // dialog. By then WorkInit has run and HardwareList is filled, and timer1_Tick relies
            // on both.
            Timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // Setting Enabled to true and calling Start both start a WinForms timer. The 1000 ms
            // interval set between them is what the one-second tick counts assume.
            Timer1.Enabled = true;  //计时器 
            Timer1.Interval = 1000; //计时器 毫秒
            Timer1.Start();
            // Runs before the calls below, which read Work fields such as hardware, host,
            // hardware_screen and is_usb_or_pc.
            Work.WorkInit();        //工作初化
            // The WMI query matches every Win32_DeviceChangeEvent, not only USB ones. The handler
            // just refreshes HardwareList on the watcher's own thread.
            managementEventWatcher = new ManagementEventWatcher("Select * From Win32_DeviceChangeEvent");
            managementEventWatcher.EventArrived += new EventArrivedEventHandler(managementEventWatcher_EventArrived); //监听USB插拔
            managementEventWatcher.Start();         //启动监听
            // Filled once here so MonitorUSBDevice on the next line has a list to scan. A device
            // already plugged in at start-up is therefore warned about right away.
            HardwareList = hardwareInfo.GetAll("MonitorUSBDevice");                   //获取USB信息
            MonitorUSBDevice(); //监控USB设备插拔
            ControlMarginMove();    //控件布局适应
            MakeSmallQrcode();  //生成二维码
            ShowSalesman(); //显示业务员  
            ShowPcPrint(); //显示PC打印
            ShowSetWindow(); //显示系统位置
            // The tray icon is created last. Window_Closed sets its Visible property, so it
            // depends on this call having run.
            InitNotifyIcon();   //系统托盘初始化
        }


        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Closed(object sender, EventArgs e)
        {
            // The watcher is stopped first so no WMI callback arrives during shutdown. The tray
            // icon is hidden as the tray's exit item does, so no stale icon stays behind.
            managementEventWatcher.Stop();  //停止监听
            notifyIcon.Visible = false;     //删除托盘
            System.Windows.Application.Current.Shutdown(); //退出程序
            // Shutdown only asks the application to end. Environment.Exit(0) then ends the process
            // at once with exit code 0, along with any threads still running.
            System.Environment.Exit(0); //彻底退出程序
        }

        /// <summary>
        /// 按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the window restarts the idle count, which delays the next
            // advertisement by a full 31 ticks.
            advertCount = 0;
        }

        /// <summary>
        /// 扫码照片或文档打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SCAN_PRINT_Click(object sender, RoutedEventArgs e)
        {
            // Opens ScanPrint with no code, so the user scans inside it. Idle counting is paused
            // while it is open.
            advertCount = -1;
            ScanPrint scanPrint = new ScanPrint();
            scanPrint.Owner = this;
            scanPrint.ShowDialog();
            advertCount = 0;
            return;
        }

        /// <summary>
        /// U盘文档打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void U_PRINT_Click(object sender, RoutedEventArgs e)
        {
            // When is_usb_or_pc is 1, this button opens the PC file picker, which pauses and
            // resumes advertCount itself. Otherwise the USB window opens.
            if (Work.is_usb_or_pc == 1)
            {
                PcPrintChooseFile();
                return;
            }
            advertCount = -1;
            UsbHome usbHome = new UsbHome();
            usbHome.Owner = this;
            usbHome.ShowDialog();
            advertCount = 0;
            return;
        }

        /// <summary>
        /// 显示打印机错误信息
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowPrinterErr()
        {
            // Warnings are skipped while a dialog from this window is open (advertCount is -1). A
            // printer fault is then reported on the first thirtieth tick or ad close after that.
            if (advertCount < 0)
            {
                return;
            }
            // Starts with the general notice. Each faulty printer adds a line, and the dialog
            // opens only if at least one did.
            string promptMsg = "打印机故障。请联系管理员或客服！";
            Boolean showMessage = false;
            if (Work.host != null)
            {
                // For example, printers with codes 0 and 2 add one line, for the second printer,
                // and play the error sound once. Two faulty printers play it twice, once per
                // printer.
                for (int i = 0; i < Work.host.printers.Count; i++)
                {
                    // Codes 0, 1, 128 and 1024 count as normal and are skipped. Any other code is
                    // treated as a fault.
                    if (Work.host.printers[i].hostPrinterState.hostprinter_error_code != 0 && Work.host.printers[i].hostPrinterState.hostprinter_error_code != 1 && Work.host.printers[i].hostPrinterState.hostprinter_error_code != 128 && Work.host.printers[i].hostPrinterState.hostprinter_error_code != 1024)//打印机空闲状态/脱机，负空闲状态
                    {
                        promptMsg += "\n打印机:" + Work.host.printers[i].hostprinter_model + ",状态:" + Work.host.printers[i].hostPrinterState.hostprinter_error_message; 
                        showMessage = true;
                        // Every branch below, the named codes and the else alike, plays the same
                        // sound-err.wav when sound_mode is above 0. The split only labels the
                        // codes.
                        if (Work.host.printers[i].hostPrinterState.hostprinter_error_code == 2)//默认值为2：错误
                        {
                            if (Work.sound_mode > 0)    //1语音 2音乐 21音乐语音同时
                            {
                                Tool.PlaySoundWav("sound-err.wav");
                            }
                        }
                        else if (Work.host.printers[i].hostPrinterState.hostprinter_error_code == 8)//本地打印机
                        {
                            if (Work.sound_mode > 0)    //1语音 2音乐 21音乐语音同时
                            {
                                Tool.PlaySoundWav("sound-err.wav");
                            }
                        }
                        else if (Work.host.printers[i].hostPrinterState.hostprinter_error_code == 16)//因为正在删除而无法访问
                        {
                            if (Work.sound_mode > 0)    //1语音 2音乐 21音乐语音同时
                            {
                                Tool.PlaySoundWav("sound-err.wav");
                            }
                        }
                        else if (Work.host.printers[i].hostPrinterState.hostprinter_error_code == 262144)//需要用户干预
                        {
                            if (Work.sound_mode > 0)    //1语音 2音乐 21音乐语音同时
                            {
                                Tool.PlaySoundWav("sound-err.wav");
                            }
                        }
                        else if (Work.host.printers[i].hostPrinterState.hostprinter_error_code == 131072)//需要维护
                        {
                            if (Work.sound_mode > 0)    //1语音 2音乐 21音乐语音同时
                            {
                                Tool.PlaySoundWav("sound-err.wav");
                            }
                        }
                        else
                        {
                            if (Work.sound_mode > 0)    //1语音 2音乐 21音乐语音同时
                            {
                                Tool.PlaySoundWav("sound-err.wav");
                            }
                        }
                    }
                }
            }
            if (showMessage)
            {
                // The previous dialog is closed and replaced before the new one is shown, so
                // repeated checks do not stack warnings.
                if (promptWindow != null)
                {
                    promptWindow.SetColse();
                    promptWindow=new MessageDialog();
                }
                Work.ShowDialogWindow("温馨提示", promptMsg, promptWindow, 110, 0, 30);
                return;
            }
        }


        /// <summary>
        /// 扫码照片或文档打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SCAN_PRINT_TouchUp(object sender, TouchEventArgs e)
        {
            // A touch opens the window only when is_touch_mode is 1. Otherwise this touch-up does
            // nothing.
            if (Work.is_touch_mode == 1)
            {
                this.SCAN_PRINT_Click(null, null);
            }
        }

        /// <summary>
        /// U盘文档打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void U_PRINT_TouchUp(object sender, TouchEventArgs e)
        {
            // Same rule as SCAN_PRINT_TouchUp: the touch-up is passed to the click handler only
            // when is_touch_mode is 1.
            if (Work.is_touch_mode == 1)
            {
                this.U_PRINT_Click(null, null);
            }

        }


        /// <summary>
        /// 帮助窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HELP_MouseUp(object sender, MouseButtonEventArgs e)
        {   //鼠标抬起事件          
            // The counter stays paused for as long as Work.HelpWindow runs, and the idle count
            // restarts afterwards.
            advertCount = -1;
            Work.HelpWindow();
            advertCount = 0;
        }

        /// <summary>
        /// 联系我们
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CONTACT_MouseUp(object sender, MouseButtonEventArgs e)
        {   //鼠标抬起事件            
            advertCount = -1;
            Work.ContactWindow();
            advertCount = 0;
        }


        /// <summary>
        /// 帮助窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HELP_TouchUp(object sender, TouchEventArgs e)
        {
            // Unlike the print buttons, help and contact pass touches on without checking
            // is_touch_mode.
            this.HELP_MouseUp(null, null);
        }

        /// <summary>
        /// 联系我们
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CONTACT_TouchUp(object sender, TouchEventArgs e)
        {
            this.CONTACT_MouseUp(null, null);
        }

        /// <summary>
        /// 监听USB插拔事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void managementEventWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // This runs on the watcher's thread, not the UI thread, so it only swaps the list. Any
            // warning about the change is shown later by timer1_Tick. An error from GetAll is
            // logged, and the old list stays.
            try
            {
                HardwareList = hardwareInfo.GetAll("MonitorUSBDevice");
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "主机硬件", "启动错误", ex.Message.ToString());
            }
        }

        /// <summary>
        /// 设备监控
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MonitorUSBDevice()
        {
            // Only the first entry equal to the marker string is acted on, and a list without it
            // never warns. For example, with hardware_usb at 3, a marked list of 4 entries warns
            // and one of 3 does not.
            Boolean showWarning = false;
            foreach (String hardware in HardwareList)
            {
                if (hardware.Equals("MonitorUSBDevice"))
                {
                    showWarning = false;
                    if (HardwareList.Length > Work.hardware_usb)
                    {
                        showWarning = true;
                    }
                    if (!showWarning)
                    {
                        return;
                    }
                    Tool.Log(Work.logFile, "USB", "USB设备插拔", hardware);
                    if (Work.sound_mode > 0)
                    {    //1语音 2音乐 21音乐语音同时
                        Tool.PlaySoundWav("sound-err.wav");
                    }
                    // Same replace-before-show step as ShowPrinterErr. There is no pause check
                    // here, so this warning appears even while advertCount is -1.
                    if (promptWindow != null)
                    {
                        promptWindow.SetColse();
                        promptWindow = new MessageDialog();
                    }
                    Work.ShowDialogWindow("温馨提示", "请尽快取出USB设备！", promptWindow, 110, 0, 30);
                    return;
                }
            }
            return;
        }


        /// <summary>
        /// 条码打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Every text composition, whether from a keyboard or a scanner acting as one, goes to
            // the scan buffer, including the "\r" that ends a scan.
            KeyBoardInput(e.Text);
        }

        /// <summary>
        /// 扫码打印监听键盘输入
        /// </summary>
        /// <param name="input"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void KeyBoardInput(string input)
        {
            // Characters are added to the buffer until a scanner's Enter ("\r") or the text
            // "Enter" from the ad window arrives. The buffer is cleared on either in every case,
            // and a code shorter than 12 characters is dropped. For example, an 11-character scan
            // opens nothing.
            if (input.Equals("\r") || input.Equals("Enter"))
            {
                if (keyboard_input.Length >= 12)
                {
                    advertCount = -1;
                    // The whole buffer goes to ScanPrint as its code, and counting stays paused
                    // until ScanPrint closes.
                    ScanPrint scanPrint = new ScanPrint();
                    scanPrint.Owner = this;
                    scanPrint.keyboard_input = keyboard_input;
                    scanPrint.ShowDialog();
                    advertCount = 0;
                }
                keyboard_input = "";
                return;
            }
            keyboard_input += input;
        }

        /// <summary>
        /// 控件布局调整
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ControlMarginMove()
        {
            // Only at a screen width of 1280 are seven controls moved 140 units to the right. For
            // example, a left margin of 100 becomes 240.
            if (Work.hardware_screen.X == 1280)
            {
                Thickness t1 = this.label_title.Margin;
                t1.Left = t1.Left + 140;
                this.label_title.Margin = t1;

                Thickness t2 = this.label_subtitle.Margin;
                t2.Left = t2.Left + 140;
                this.label_subtitle.Margin = t2;

                Thickness t3 = this.SCAN_PRINT.Margin;
                t3.Left = t3.Left + 140;
                this.SCAN_PRINT.Margin = t3;

                Thickness t4 = this.U_PRINT.Margin;
                t4.Left = t4.Left + 140;
                this.U_PRINT.Margin = t4;

                // PC_PRINT takes U_PRINT's shifted margin, so it sits exactly over U_PRINT.
                // ShowPcPrint makes it visible only when is_usb_or_pc is 1.
                this.PC_PRINT.Margin = t4;

                Thickness t5 = this.QRCODE.Margin;
                t5.Left = t5.Left + 140;
                this.QRCODE.Margin = t5;

                Thickness t6 = this.QRCODETEXT.Margin;
                t6.Left = t6.Left + 140;
                this.QRCODETEXT.Margin = t6;
            }
            // Both fixed sizes must be positive for the window to leave its default state; it is
            // then centred by hand. For example, a primary screen 1920 wide and a width of 1280
            // give Left = (1920 - 1280) / 2 = 320.
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                WindowState = WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                var screenHeight = SystemParameters.FullPrimaryScreenHeight;
                var screenWidth = SystemParameters.FullPrimaryScreenWidth;
                Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                // Resizing is turned off so the fixed size stays in place.
                ResizeMode = ResizeMode.NoResize;
            }
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void MakeSmallQrcode()
        {
            try
            {
                // For the four listed hardware values, the QR code encodes the API URL with
                // host_id appended. For any other value, a fixed text is used, and on some API
                // URLs a bundled image as well.
                if (Work.hardware.Equals("sp3") || Work.hardware.Equals("bool1") || Work.hardware.Equals("xy9") || Work.hardware.Equals("HARDWARE_MODEL_4"))
                {
                    String url = Work.WorkApiUrl + "qrcode/przn-client-host.html?host_id=" + Work.host_id;
                    String file = Work.MakeQrcode(url);
                    // A null file path leaves the image defined in XAML in place.
                    if (file != null)
                    {
                        BitmapImage bitmapImage = Work.GetImage(file);
                        this.QRCODE.Source = bitmapImage.Clone();
                    }
                }
                else
                {
                    HOSTID.Text = "文件助手 微信公众号：ZNCKYF\n扫码关注 点击下载" + Work.host_id + ",状态:" + Work.host_id;
                    // IndexOf above 0 needs the substring to appear somewhere after the first
                    // character. A match at index 0, or no match, keeps the default title and
                    // image.
                    if (Work.WorkApiUrl.IndexOf("taotiao") > 0)
                    {
                        label_title.Content = "微信传照片 打印没烦恼";
                        this.QRCODE.Source = new BitmapImage(new Uri("assets/bootpage/qrcode-tt.jpg", UriKind.Relative)).Clone();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error is logged, so the window still finishes loading.
                Tool.Log(Work.logFile, "生成二维码", "启动错误", ex.Message.ToString());
            }
        }


        /// <summary>
        /// 显示业务员
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowSalesman()
        {
            // An empty salesman name leaves the subtitle as it is defined in XAML.
            if (Work.host != null)
            {
                if (!Work.host.host_salesman.Equals(""))
                {
                    this.textblock_subtitle.Text = Work.host.host_salesman;
                    this.textblock_subtitle.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 显示PC打印按钮,线下打印
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowPcPrint()
        {
            if (Work.is_usb_or_pc == 1)
            {
                this.PC_PRINT.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps PC_PRINT's layout space, unlike Collapsed.
                this.PC_PRINT.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// PC文件打印
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PcPrintChooseFile()
        {
            // Paused across both the file dialog and UsbFileList. A cancelled dialog opens nothing
            // and just resumes counting.
            advertCount = -1;
            string strFilePath = "";
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = "所有文件（*.*）|*.*";
            if (fileDialog.ShowDialog() == true)
            {
                //strFilePath已经是选中文件的完整路径了                                
                strFilePath = fileDialog.FileName;
                UsbFileList usbFileList = new UsbFileList();
                usbFileList.Owner = this;
                // The chosen full path is handed to UsbFileList as pcFile before the window is
                // shown.
                usbFileList.pcFile = strFilePath;
                usbFileList.ShowDialog();
            }
            advertCount = 0;
        }

        /// <summary>
        /// 显示系统位置
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowSetWindow()
        {
            // Setup runs when is_show_set is 1 or no host id is set (empty or "0"). After the
            // settings window closes, auto-start is requested, and a false return shows the
            // permission notice.
            if (Work.is_show_set == 1 || Work.host_id.Equals("0") || Work.host_id.Equals(""))
            {   //开机运行
                SetWindow setWindow = new SetWindow();
                setWindow.Owner = this;
                setWindow.ShowDialog();
                if (!Work.AutoStart(true))
                {
                    // This notice reuses promptWindow without the close-and-replace step the
                    // warnings use.
                    Work.ShowDialogWindow("温馨提示", "权限不足，无法设置开机运行！", promptWindow, 110, 0, 10);
                }
            }
        }

        /// <summary>
        /// 初始化系统托盘图标
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitNotifyIcon()
        {
            // The icon comes from the running executable. The balloon is given 2000 ms as its
            // timeout.
            notifyIcon = new NotifyIcon();
            notifyIcon.BalloonTipText = "微信传照片 打印没烦恼";
            notifyIcon.Text = "客户端";
            notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            notifyIcon.Visible = true;
            // The balloon is requested once the icon has its image and is visible.
            notifyIcon.ShowBalloonTip(2000);
            System.Windows.Forms.MenuItem runMenuItem = new System.Windows.Forms.MenuItem("显示");
            runMenuItem.Click += new System.EventHandler(Show);
            System.Windows.Forms.MenuItem hideMenuItem = new System.Windows.Forms.MenuItem("隐藏");
            hideMenuItem.Click += new System.EventHandler(Hide);
            System.Windows.Forms.MenuItem openMenuItem = new System.Windows.Forms.MenuItem("开启交流");
            openMenuItem.Click += new System.EventHandler(OpenPcHook);
            System.Windows.Forms.MenuItem closeMenuItem = new System.Windows.Forms.MenuItem("关闭交流");
            closeMenuItem.Click += new System.EventHandler(ClosePcHook);
            System.Windows.Forms.MenuItem exitMenuItem = new System.Windows.Forms.MenuItem("关闭退出");
            exitMenuItem.Click += new System.EventHandler(Close);
            // The menu follows this array order, not the creation order: show, hide, exit, then
            // open and close.
            System.Windows.Forms.MenuItem[] children = new System.Windows.Forms.MenuItem[] { runMenuItem, hideMenuItem, exitMenuItem, openMenuItem, closeMenuItem };
            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(children);
            // A left double-click only restores the window; the context menu holds every other
            // action.
            notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
        }

        //显示窗口
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Show(object sender, EventArgs e)
        {
            // Restores the window after Hide. It was never closed, so the timer kept running while
            // it was hidden.
            this.Visibility = Visibility.Visible;
            this.ShowInTaskbar = true;
            this.Activate();
        }

        //隐藏窗口
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Hide(object sender, EventArgs e)
        {
            // Hiding keeps the window alive and the timer ticking; only its visibility and taskbar
            // entry change.
            this.ShowInTaskbar = false;
            this.Visibility = Visibility.Hidden;
        }

        // 关闭托盘
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Close(object sender, EventArgs e)
        {   //退出程序
            // Overload of Close used by the tray's exit item. Exit needs a password checked by
            // Work.CheckHostPassWord, and a check_code of "1" hides the icon and shuts down. "0"
            // shows the wrong-password notice, while a null result, a cancelled dialog or any
            // other code does nothing.
            InputDialog inputDialog = new InputDialog();
            inputDialog.Owner = this;
            inputDialog.ShowDialog();
            if (inputDialog.status == 1)
            {
                String uri = "a" + "p" + "i" + "/" + "h" + "o" + "s" + "t";
                String password = inputDialog.TEXT.Text.ToString();
                String result = Work.CheckHostPassWord(uri, password);
                if (result != null)
                {
                    String check_code = Json.GetFieldValue("check_code", result);
                    if (check_code.Equals("1")) //1退出，0密码错误
                    {
                        notifyIcon.Visible = false;             //删除托盘
                        System.Windows.Application.Current.Shutdown();    //退出应用程序
                    }
                    else if (check_code.Equals("0"))
                    {
                        Work.ShowDialogWindow("温馨提示", "密码错误！", promptWindow, 110, 0, 10);
                    }
                }
            }
            return;
        }


        /// <summary>
        /// Starts the helper exe from the tray. It first needs FitOfficeCopys not to return 3 and
        /// auto-start to succeed, then KillExe with false checks whether the helper is already
        /// running. After Process.Start that check runs once, straight away, and no notice appears
        /// if it finds nothing yet.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenPcHook(object sender, EventArgs e)
        {   //开始客户端手机请求
            if (Work.FitOfficeCopys() == 3)
            {
                Work.ShowDialogWindow("温馨提示", "请先安装WPS或Office！", promptWindow, 110, 0, 10);
                return;
            }
            if (!Work.AutoStart(true))
            {
                Work.ShowDialogWindow("温馨提示", "权限不足，无法设置开机运行！", promptWindow, 110, 0, 10);
                return;
            }
            // KillExe with false is used here as a check for whether ValdeVel is already running.
            // If it is, a second copy is not started.
            if (Work.KillExe("ValdeVel", false))
            {
                Work.ShowDialogWindow("温馨提示", "当前交流功能已开启！无需再开启！", promptWindow, 110, 0, 10);
                return;
            }
            else
            {
                // With UseShellExecute set to false, the file is started directly from the path
                // Tool.GetFilePath returns.
                Process.Start(new ProcessStartInfo { FileName = Tool.GetFilePath("ValdeVel.exe"), UseShellExecute = false });
                if (Work.KillExe("ValdeVel", false))
                {
                    Work.ShowDialogWindow("温馨提示", "当前交流功能已开启！", promptWindow, 110, 0, 10);
                    return;
                }
            }
        }

        /// <summary>
        /// Stops the helper from the tray behind the same password check as Close. A wrong password
        /// shows a notice, and a cancelled dialog does nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClosePcHook(object sender, EventArgs e)
        {   //关闭客户端手机请求

            InputDialog inputDialog = new InputDialog();
            inputDialog.Owner = this;
            inputDialog.ShowDialog();
            if (inputDialog.status == 1)
            {
                String uri = "a" + "p" + "i" + "/" + "h" + "o" + "s" + "t";
                String password = inputDialog.TEXT.Text.ToString();
                String result = Work.CheckHostPassWord(uri, password);
                if (result != null)
                {
                    String check_code = Json.GetFieldValue("check_code", result);
                    if (check_code.Equals("1")) //1退出，0密码错误
                    {
                        // The call with true ends ValdeVel, and the call with false checks it
                        // again. A true result from that second call makes the code show the
                        // permission prompt.
                        Work.KillExe("ValdeVel", true);
                        if (Work.KillExe("ValdeVel", false))
                        {
                            Work.ShowDialogWindow("温馨提示", "权限不足，无法关闭交流功能！", promptWindow, 110, 0, 10);
                            return;
                        }
                    }
                    else if (check_code.Equals("0"))
                    {
                        Work.ShowDialogWindow("温馨提示", "密码错误！", promptWindow, 110, 0, 10);
                    }
                }
            }
        }

        //双击托盘图标显示窗口
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void notifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only the left button restores the window; a double-click with any other button is
            // ignored.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                Show(sender, e);
            }
        }
    }
}
