/*
 * Implements a kiosk window that waits for a USB drive and then hands off to a modal UsbFileList
 * window, closing itself once that list is dismissed. Two paths lead there: Window_Loaded checks
 * up to nine folders configured in an ini file, and WndProc, hooked onto the window handle in
 * SourceInitialized, reacts to device-arrival messages. A one-second Windows Forms timer closes
 * the window when idle, and mouse movement restarts that count. The close_status flag is shared by
 * these paths: while a file list is open it is false, which stops the timer from closing the
 * window underneath the dialog.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;


namespace LanriZo
{
    /// <summary>
    /// UsbHome.xaml 的互動邏輯
    /// </summary>
    public partial class UsbHome : System.Windows.Window
    {
        #region 定義全域變數
        /// <summary>
        /// Idle limit in timer ticks; because the timer fires every second this is roughly seconds,
        /// and a value of zero or less turns automatic closing off entirely.
        /// </summary>
        public int colseCount = 45;
        /// <summary>
        /// Ticks since the last reset; it starts at 0 and is set back to 1 by mouse movement.
        /// </summary>
        private int timeCount;
        private System.Windows.Forms.Timer Timer1;
        /// <summary>
        /// True while the window may be closed by the timer or may open a file list; it is cleared
        /// for as long as a UsbFileList dialog is showing.
        /// </summary>
        private bool close_status = true;
        #endregion

        #region 定義USB狀態參數
        /// <summary>
        /// Message number compared with msg in WndProc; the DBT_ values below are compared with its
        /// wParam.
        /// </summary>
        public const int WM_DEVICECHANGE = 537;
        /// <summary>
        /// 設備插入
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 32768;
        /// <summary>
        /// 請求配置已取消
        /// </summary>
        public const int DBT_CONFIGCHANGECANCELED = 25;
        /// <summary>
        /// 配置已更改
        /// </summary>
        public const int DBT_CONFIGCHANGED = 24;
        /// <summary>
        /// 用戶自定義事件
        /// </summary>
        public const int DBT_CUSTOMEVENT = 32774;
        /// <summary>
        /// 請求刪除設備
        /// </summary>
        public const int DBT_DEVICEQUERYREMOVE = 32769;
        /// <summary>
        /// 請求刪除失敗
        /// </summary>
        public const int DBT_DEVICEQUERYREMOVEFAILED = 32770;
        /// <summary>
        /// 設備刪除
        /// </summary>
        public const int DBT_DEVICEREMOVECOMPLETE = 32772;
        /// <summary>
        /// 設備可能被刪除
        /// </summary>
        public const int DBT_DEVICEREMOVEPENDING = 32771;
        /// <summary>
        /// 設備特發的事件
        /// </summary>
        public const int DBT_DEVICETYPESPECIFIC = 32773;
        /// <summary>
        /// 設備的硬件配置已更改
        /// </summary>
        public const int DBT_DEVNODES_CHANGED = 7;
        /// <summary>
        /// 請求更改設備的硬件配置
        /// </summary>
        public const int DBT_QUERYCHANGECONFIG = 23;
        /// <summary>
        /// 自定義事件
        /// </summary>
        public const int DBT_USERDEFINED = 65535;
        #endregion

        #region 定時器
        /// <summary>
        /// 定時器,時間到直接關閉此頁面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The counter advances even while closing is suspended, so after a dialog returns it
            // is reset before it can trigger an immediate close.
            timeCount = timeCount + 1;
            if (close_status == true)
            {
                if (colseCount > 0)
                {
                    // With colseCount 45 and no mouse movement, the window closes on tick 45 from
                    // load (counter 0 to 45), or 44 ticks after a mouse reset (1 to 45).
                    if (timeCount >= colseCount)
                    {
                        this.Close();
                    }
                }
            }
        }
        #endregion

        #region 看到此頁面程式正式開始跑
        /// <summary>
        /// UsbHome這個視窗初始化時,掛上抓取USB動作的處理來做後面判斷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void win_SourceInitialized(object sender, System.EventArgs e)
        {
            // The hook needs the Win32 handle, which exists only from SourceInitialized onward,
            // which is why the hook is attached there and not in the constructor.
            HwndSource source = System.Windows.PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 建構式,先連結windowns底下的定時器跟init元件,然後抓取事件 
        /// </summary>
        public UsbHome()
        {
            Timer1 = new System.Windows.Forms.Timer();
            InitializeComponent();
            //抓到USB
            this.SourceInitialized += new EventHandler(win_SourceInitialized);
        }
        #endregion

        #region 載入視窗
        /// <summary>
        /// 一來到UsbHome這個頁面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //啟動定時器並設定,定時與去做自動化偵測
            Timer1.Tick += new EventHandler(timer1_Tick);
            // Enabled is set before Interval, so the one-second interval is what governs the ticks
            // once Start runs.
            Timer1.Enabled = true;
            Timer1.Interval = 1000;
            Timer1.Start();

            Explain.Text = "P-info-1";
            if (Work.is_touch_mode == 1)
            {
                // The click handler takes RoutedEventArgs, and it can serve as a touch handler
                // because TouchEventArgs derives from RoutedEventArgs.
                this.BACK_HOME.TouchUp += new EventHandler<TouchEventArgs>(BACK_HOME_Click);
            }
            ControlMarginMove();
            MakeSmallQrcode();
            // Reads keys path1 through path9 (j runs 1 to 9) from the USB section; the first key
            // that names an existing directory opens the file list, and any later keys are not
            // checked.
            for (int j = 1; j < 10; j++)
            {
                string key = "path" + j.ToString();
                string folder = Tool.ReadIniData("USB", key, "", Tool.GetFilePath("Inf/PJD.ini"));
                if (folder != string.Empty)
                {
                    if (System.IO.Directory.Exists(folder))
                    {
                        // ShowDialog still pumps messages, so the timer keeps ticking during the
                        // dialog; clearing the flag keeps those ticks from closing this owner
                        // window.
                        close_status = false;
                        UsbFileList fileList = new UsbFileList() { Owner = this };
                        fileList.ShowDialog();
                        // Resetting the counter before the flag is restored keeps a count that
                        // grew during the dialog from firing a close before this window closes.
                        timeCount = 1;
                        close_status = true;
                        this.Close();
                        // Returning here skips the sound below, so the sound plays only when no
                        // configured folder was found.
                        return;
                    }
                }
            }
            if (Work.sound_mode > 0)
            {
                Tool.PlaySoundWav("Resource/flash.wav");
            }
        }
        #endregion 載入視窗結束

        #region 關閉視窗
        /// <summary>
        /// 關閉UsbHome頁面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Stops the timer and releases it, so no Tick runs against the closed window.
            Timer1.Dispose();
        }
        #endregion 關閉視窗結束

        #region 返回按鈕
        /// <summary>
        /// 返回,關閉此頁面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion 返回按鈕

        #region 滑鼠移動
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Any mouse movement restarts the idle countdown from 1.
            timeCount = 1;


        }
        #endregion
        #region 抓取USB裝置並判斷回傳是不是USB並做狀態顯示
        /// <summary>
        /// 抓取USB裝置並判斷是不是USB
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (msg == UsbHome.WM_DEVICECHANGE)
                {
                    int deviceEvent = wParam.ToInt32();

                    // Configuration codes (7, 23, 24, 25) are all 25 or below and device codes are
                    // 32768 and above, so this test splits them into two switches; none of the
                    // first group does anything.
                    if (deviceEvent <= UsbHome.DBT_CONFIGCHANGECANCELED)
                    {
                        switch (deviceEvent)
                        {
                            case UsbHome.DBT_DEVNODES_CHANGED:
                                break;
                            case UsbHome.DBT_QUERYCHANGECONFIG:
                                break;
                            case UsbHome.DBT_CONFIGCHANGED:
                                break;
                            case UsbHome.DBT_CONFIGCHANGECANCELED:
                                break;
                        }
                    }
                    else
                    {
                        switch (deviceEvent)
                        {
                            case UsbHome.WM_DEVICECHANGE:
                                break;
                            case UsbHome.DBT_DEVICEARRIVAL:
                                //usb動作開始進入裝置
                                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                                // Every drive is checked, not just the one that arrived, so any
                                // removable drive already present also satisfies the test.
                                foreach (System.IO.DriveInfo drive in drives)
                                {
                                    // close_status is false while a file list is open, so a drive
                                    // that arrives meanwhile opens no second, nested list.
                                    if (drive.DriveType == System.IO.DriveType.Removable && close_status)
                                    {
                                        // The flag stays false after the dialog because the window
                                        // is closed right after it returns.
                                        close_status = false;
                                        UsbFileList fileList = new UsbFileList() { Owner = this };
                                        fileList.ShowDialog();
                                        this.Close();
                                        // Leaves the loop after the first matching drive, so one
                                        // arrival opens at most one list.
                                        break;
                                    }
                                }
                                break;
                            case UsbHome.DBT_CUSTOMEVENT:
                                break;
                            case UsbHome.DBT_DEVICEQUERYREMOVE:
                                break;
                            case UsbHome.DBT_DEVICEQUERYREMOVEFAILED:
                                break;
                            case UsbHome.DBT_DEVICEREMOVECOMPLETE:
                                break;
                            case UsbHome.DBT_DEVICEREMOVEPENDING:
                                break;
                            case UsbHome.DBT_DEVICETYPESPECIFIC:
                                break;
                            case UsbHome.DBT_USERDEFINED:
                                break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Errors are written to the console only, and the method goes on to return.
                System.Console.WriteLine(ex.Message.ToString()+"(USBHOME-743)");
            }
            // handled is never set, so every message, including device changes, still reaches the
            // default window processing.
            return IntPtr.Zero;
        }
        #endregion
        #region 點選函式說明點選後查看教學
        /// <summary>
        /// 跳轉教學頁面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HELP_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Work.HelpWindow();
        }
        #endregion
        #region 點選聯絡我們
        /// <summary>
        /// 跳轉聯絡我們的頁面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CONTACT_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Work.ContactWindow();
        }
        private void HELP_TouchUp(object sender, TouchEventArgs e)
        {
            // Forwards the touch to the mouse handler with null arguments, which it never reads.
            HELP_MouseUp(null, null);
        }

        private void CONTACT_TouchUp(object sender, TouchEventArgs e)
        {
            CONTACT_MouseUp(null, null);
        }
        #endregion

        /// <summary>
        /// 根據螢幕來改變應畫面的位置
        /// </summary>
        public void ControlMarginMove()
        {
            // On a 1280-pixel-wide screen, four elements are moved 100 units to the right by
            // editing a copy of each Margin struct and assigning it back.
            if (Work.hardware_screen.X == 1280)
            {
                Thickness mm = this.UsbHomeU.Margin;
                mm.Left = mm.Left + 100;
                this.UsbHomeU.Margin = mm;

                Thickness mm1 = this.TitleText.Margin;
                mm1.Left = mm1.Left + 100;
                this.TitleText.Margin = mm1;

                Thickness mm2 = this.label_subtitle.Margin;
                mm2.Left = mm2.Left + 100;
                this.label_subtitle.Margin = mm2;

                Thickness mm4 = this.Flowsheet.Margin;
                mm4.Left = mm4.Left + 100;
                this.Flowsheet.Margin = mm4;
            }
            // A fixed size is applied only when both dimensions are positive; a single positive
            // value leaves the window state untouched.
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                double height = System.Windows.SystemParameters.FullPrimaryScreenHeight;
                double width = System.Windows.SystemParameters.FullPrimaryScreenWidth;

                // Centres the window by hand within the primary display's full-screen client area;
                // for example, an area 1920 wide with a 1280-wide window gives Left = (1920 -
                // 1280) / 2 = 320.
                this.Top = (height - this.Height) / 2;
                this.Left = (width - this.Width) / 2;
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
            }

        }
        /// <summary>
        /// 產生mmqrcode!!
        /// </summary>
        #region 製造此機器的QRCODE
        public void MakeSmallQrcode()
        {
            try
            {
                // The QR code is produced only for these three hardware model names; for any other
                // model the QRCODE image stays as loaded.
                if (Work.hardware.Equals("HARDWARE_MODEL_1") || Work.hardware.Equals("HARDWARE_MODEL_2") || Work.hardware.Equals("HARDWARE_MODEL_3"))
                {
                    string qrcode = "http://upload.kiosk-service.example/device.php?machine_id=" + Work.host_id;
                    // MakeQrcode returns a file path, or null, in which case the image is left
                    // unchanged; the encoded text is a device page link ending in the host id.
                    string path = Work.MakeQrcode(qrcode);
                    if (path != null)
                    {
                        BitmapImage img = Work.GetImage(path);
                        // The window displays a clone of the loaded bitmap, not the instance
                        // GetImage returned.
                        this.QRCODE.Source = img.Clone();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in building or loading the code is logged and leaves the window open
                // without it.
                Tool.Log(Work.logFile, "LOG_SOURCE", "LOG_ACTION", ex.Message.ToString());
            }
        }
        #endregion
    }
}
