/*
 * Shows one uploaded file in a window. A worker thread converts or resolves the file to a viewable
 * path, and a 300 ms timer on the UI thread waits for that path, then loads it into the PDF panel
 * or the image control. The two sides share only browsePath, which stays empty until the worker
 * writes either a file path or the marker "EXIT". The same timer animates the loading label and,
 * when colseCount is positive, closes the window after that many ticks without mouse movement.
 * Closing through BACK_HOME or NEXT records 0 or 1 in status.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace LanriZo
{
    /// <summary>
    /// FileBrowse.xaml 的交互逻辑
    /// </summary>
    public partial class FileBrowse : Window
    {
        public String type = "pdf";
        /// <summary>
        /// 0 when closed by BACK_HOME and 1 when closed by NEXT; any other close, such as an idle
        /// timeout or a failure, leaves it at 0.
        /// </summary>
        public int status = 0;
        /// <summary>
        /// Path of the source file; it must be set before the window loads, because Window_Loaded
        /// starts the worker that reads it.
        /// </summary>
        public String filePath = "";
        /// <summary>
        /// Empty until OfficeToPdfThread finishes, then either the viewable file path or "EXIT".
        /// Each tick checks it, so the worker's single assignment is picked up on a later tick.
        /// </summary>
        public String browsePath = "";
        public string fileName = "";
        public int pdfPageCount = 1;

        /// <summary>
        /// Being a Windows Forms timer, it raises Tick on the UI thread, so the handler may touch
        /// controls directly.
        /// </summary>
        private System.Windows.Forms.Timer Timer1 = new System.Windows.Forms.Timer();
        /// <summary>
        /// Counts ticks since load or since the last mouse move, and drives both the label
        /// animation and the idle close.
        /// </summary>
        private int timeCount = 0;
        /// <summary>
        /// Idle limit in ticks; zero or less turns the auto close off. For example, 200 closes the
        /// window after about 60 s (200 × 300 ms) without the mouse moving.
        /// </summary>
        public int colseCount = 0;
        public FileBrowse()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Makes the load step in timer1_Tick run only once. It is set before that work starts, so
        /// later ticks return at once even if loading failed.
        /// </summary>
        private bool isExit = false;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NARROW.Visibility = System.Windows.Visibility.Hidden;
            ENLARGE.Visibility = System.Windows.Visibility.Hidden;
            NEXT.Visibility = System.Windows.Visibility.Hidden;

            Timer1.Tick += new EventHandler(timer1_Tick);
            Timer1.Enabled = true;
            Timer1.Interval = 300;
            Timer1.Start();

            var thread = new System.Threading.Thread(OfficeToPdfThread);
            thread.Start();

            // In touch mode these buttons also act on TouchUp. The click handlers take
            // RoutedEventArgs, which TouchEventArgs derives from, so they fit
            // EventHandler<TouchEventArgs>.
            if (Work.is_touch_mode == 1)
            {
                NEXT.TouchUp += new EventHandler<TouchEventArgs>(NEXT_Click);
                BACK_HOME.TouchUp += new EventHandler<TouchEventArgs>(BACK_HOME_Click);
            }

            ControlMarginMove();
            bool is_wait = true;
            // Reports the browse state for the current order off the UI thread, then returns to
            // the UI thread through Dispatcher.Invoke; nothing in this method blocks on that
            // thread, so the window shows at once.
            new System.Threading.Thread(() => {
                if (Work.hostWorkOrder.order_id > 0)
                {
                    Work.SetHostWorkState(Work.hostWorkOrder.order_sn, Work.ORDER_STATE_BROWSE, "");
                }
                this.Dispatcher.Invoke(new Action(() =>
                {
                    is_wait = false;
                }));
            }).Start();
        }

        /// <summary>
        /// These attributes let the catch below receive corrupted-state exceptions such as
        /// AccessViolationException, which .NET Framework otherwise passes by ordinary catch
        /// blocks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private void timer1_Tick(object sender, EventArgs e)
        {
            timeCount++;
            // The dots move one position per tick through six frames, so the cycle repeats every
            // 1.8 s.
            if (timeCount % 6 == 0) { Label_MakePdf.Content = "加载中 ..      "; }
            else if (timeCount % 6 == 1) { Label_MakePdf.Content = "加载中  ..     "; }
            else if (timeCount % 6 == 2) { Label_MakePdf.Content = "加载中   ..    "; }
            else if (timeCount % 6 == 3) { Label_MakePdf.Content = "加载中    ..   "; }
            else if (timeCount % 6 == 4) { Label_MakePdf.Content = "加载中     ..  "; }
            else if (timeCount % 6 == 5) { Label_MakePdf.Content = "加载中      .. "; }

            if (this.colseCount > 0)
            {
                // Tick 1 is the first one after load or after a mouse move, so with colseCount 10
                // the window closes on the tenth tick, about 3 s later.
                if (timeCount >= this.colseCount)
                {
                    Close();
                }
            }

            // Requiring timeCount above 1 delays loading by at least one tick, even when
            // browsePath is already set.
            if (timeCount > 1 && !browsePath.Equals(""))
            {
                try
                {
                    if (isExit) { return; }
                    isExit = true;
                    // The worker writes "EXIT" on any failure. If Word, Excel or PowerPoint is
                    // missing, the message says Office files can't be viewed; otherwise it shows a
                    // general failure naming the file.
                    if (browsePath.Equals("EXIT"))
                    {
                        bool is_word = Work.IsOfficeInstalled("Word");
                        bool is_excel = Work.IsOfficeInstalled("Excel");
                        bool is_ppt = Work.IsOfficeInstalled("PowerPoint");
                        if (!is_word || !is_excel || !is_ppt)
                        {
                            Work.ShowDialogWindow("浏览文件", "，不支持Office文件浏览，请安Office软件！", null, 110, 1, 20);
                        }
                        else
                        {
                            Work.ShowDialogWindow("浏览文件", "浏览文件：" + this.fileName + "返回失败，请重试，或移除U盘重新上传文档！", null, 110, 1, 20);
                        }
                        Close();
                        return;
                    }

                    // The PDF branch tests browsePath and the image branch tests filePath; with
                    // worker code 2 the two paths are equal, so an image passes through unchanged.
                    // Both checks are case-sensitive, and a path that matches neither still hides
                    // the label and shows NEXT.
                    if (browsePath.EndsWith(".pdf"))
                    {
                        try
                        {
                            moonPdfPanel.OpenFile(browsePath, null);
                        }
                        catch (System.AccessViolationException ex)
                        {
                            Tool.Log(Work.logFile, "文件浏览", "MoonPdfPanel.AccessViolationException", ex.Message.ToString());
                            Close();
                            return;
                        }

                        moonPdfPanel.Visibility = System.Windows.Visibility.Visible;
                        image1.Visibility = System.Windows.Visibility.Hidden;

                        moonPdfPanel.ZoomToHeight();
                        // The zoom buttons appear only for PDFs, which matches the zoom methods
                        // ignoring image paths.
                        NARROW.Visibility = System.Windows.Visibility.Visible;
                        ENLARGE.Visibility = System.Windows.Visibility.Visible;

                        pdfPageCount = moonPdfPanel.TotalPages;
                        Label_PdfPage.Content = "总 " + pdfPageCount.ToString() + " 页";
                    }
                    else if (filePath.EndsWith(".jpg") || filePath.EndsWith(".jpeg") || filePath.EndsWith(".png"))
                    {
                        // UriSource must be set between BeginInit and EndInit; the bitmap is
                        // created at EndInit.
                        BitmapImage bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.UriSource = new Uri(filePath, UriKind.RelativeOrAbsolute);
                        bitmap.EndInit();
                        image1.Source = bitmap;

                        moonPdfPanel.Visibility = System.Windows.Visibility.Hidden;
                        image1.Visibility = System.Windows.Visibility.Visible;
                    }
                    Label_MakePdf.Visibility = System.Windows.Visibility.Hidden;
                    // NEXT is shown once the file has loaded; it closes the window with status 1.
                    NEXT.Visibility = System.Windows.Visibility.Visible;
                    NEXT.Focus();
                }
                catch (Exception ex)
                {
                    // Any other failure is logged, shown to the user and closes the window; isExit
                    // is already true, so no later tick retries.
                    Tool.Log(Work.logFile, "异常", "timer1_Tick", ex.Message.ToString());
                    Work.ShowDialogWindow("浏览文件", "浏览文件：" + ex.Message.ToString(), null, 0, 1, 10);
                    Close();
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread and never touches controls; it only sets browsePath, which
        /// timer1_Tick polls on the UI thread. An exception here sends the failure marker "EXIT",
        /// as a failed conversion does.
        /// </summary>
        public void OfficeToPdfThread()
        {
            try
            {
                int pos = filePath.LastIndexOf(@"\");
                if (pos <= 0)
                {
                    pos = filePath.LastIndexOf(@"/");
                }
                String filename = filePath.Substring(pos + 1);
                // The name must contain a dot, otherwise LastIndexOf returns -1 and Substring
                // throws, which the catch below reports as a failure.
                String filenamepdf = filename.Substring(0, filename.LastIndexOf(".")) + ".pdf";
                String pdfPath = Tool.GetFilePath("temp") + @"\" + filenamepdf;
                // Set before the conversion, so the "EXIT" message can name the file even when the
                // conversion fails.
                this.fileName = filenamepdf;
                // A return of 0 ends in "EXIT". A return of 2 shows the source as it is, so both
                // the path and the name fall back to the original. Any other value uses the PDF in
                // the temp folder.
                int ret = WPrint.SetOfficeToPdf(filename, filePath, pdfPath);
                if (ret == 0) {
                    Tool.Log(Work.logFile, "异常", "OfficeToPdfThread", "转存失败，文件:" + filePath + "返回失败，请重试，或移除U盘重新上传文档！");
                    browsePath = "EXIT";
                } else {
                    if (ret == 2) {
                        pdfPath = filePath;
                        this.fileName = filename;
                    }
                    browsePath = pdfPath;
                }
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "异常", "OfficeToPdfThread", ex.Message.ToString());
                browsePath = "EXIT";
            }
        }
       
        private void Window_Closed(object sender, EventArgs e)
        {
            // Disposing the timer stops further ticks, and isExit also blocks the load step if a
            // tick still runs.
            isExit = true;
            Timer1.Dispose();
        }

        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            status = 0;
            Close();
        }
        private void NEXT_Click(object sender, RoutedEventArgs e)
        {
            status = 1;
            Close();
        }

        private void NARROW_Click(object sender, RoutedEventArgs e)
        {
            // In touch mode this mouse path returns at once and NARROW_TouchUp does the zoom, so
            // only one of the two paths acts in each mode.
            if (Work.is_touch_mode == 1) { return; }
            NARROW_Click();
        }
        private void NARROW_Click()
        {
            // Image paths are ignored because only the PDF panel zooms; the extension is matched
            // anywhere in the path, not just at its end.
            if (filePath.IndexOf(".jpg") >= 0 || filePath.IndexOf(".jpeg") >= 0)
            { }
            else if (filePath.IndexOf(".png") >= 0)
            { }
            else
            {
                this.moonPdfPanel.ZoomOut();
            }
        }
        private void ENLARGE_Click(object sender, RoutedEventArgs e)
        {
            if (Work.is_touch_mode == 1) { return; }
            ENLARGE_Click();
        }
        private void ENLARGE_Click()
        {
            if (filePath.IndexOf(".jpg") >= 0 || filePath.IndexOf(".jpeg") >= 0)
            { }
            else if (filePath.IndexOf(".png") >= 0)
            { }
            else
            {
                this.moonPdfPanel.ZoomIn();
            }
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restarts the idle countdown. The value 1 rather than 0 lets the next tick, at 2,
            // pass the timeCount > 1 check for loading.
            timeCount = 1;
        }

        private void NEXT_TouchUp(object sender, TouchEventArgs e)
        {
        }

        private void Window_PreviewTouchUp(object sender, TouchEventArgs e)
        {
        }

        private void moonPdfPanel_TouchMove(object sender, TouchEventArgs e)
        {
        }

        private void ENLARGE_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                ENLARGE_Click();
            }
        }

        private void NARROW_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                NARROW_Click();
            }
        }

        public void ControlMarginMove()
        {
            // On a screen 1280 pixels wide, each listed control moves 140 units to the right.
            if (Work.hardware_screen.X == 1280)
            {
                // Thickness is a struct, so each margin is copied, changed and assigned back;
                // changing the copy alone would move nothing.
                System.Windows.Thickness margin1 = this.TitleBackground.Margin;
                margin1.Left += 140;
                TitleBackground.Margin = margin1;

                System.Windows.Thickness margin2 = this.TitleText.Margin;
                margin2.Left += 140;
                TitleText.Margin = margin2;

                System.Windows.Thickness margin3 = this.moonPdfPanelBorder.Margin;
                margin3.Left += 140;
                moonPdfPanelBorder.Margin = margin3;

                System.Windows.Thickness margin4 = this.image1Grid.Margin;
                margin4.Left += 140;
                image1Grid.Margin = margin4;

                System.Windows.Thickness margin5 = this.Label_MakePdf.Margin;
                margin5.Left += 140;
                Label_MakePdf.Margin = margin5;

                System.Windows.Thickness margin6 = this.Label_PdfPage.Margin;
                margin6.Left += 140;
                Label_PdfPage.Margin = margin6;

                System.Windows.Thickness margin7 = this.ENLARGE.Margin;
                margin7.Left += 140;
                ENLARGE.Margin = margin7;

                System.Windows.Thickness margin8 = this.NARROW.Margin;
                margin8.Left += 140;
                NARROW.Margin = margin8;

                System.Windows.Thickness margin9 = this.NEXT.Margin;
                margin9.Left += 140;
                NEXT.Margin = margin9;
            }

            // Both fixed sizes must be positive to take effect. The window is then centred by
            // hand: a 1920 × 1040 screen and a 1280 × 720 window give Top 160 and Left 320.
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;

                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;//设置窗口起始展示位置
                double screenHeight = System.Windows.SystemParameters.FullPrimaryScreenHeight;
                double screenWidth = System.Windows.SystemParameters.FullPrimaryScreenWidth;

                this.Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                this.ResizeMode = System.Windows.ResizeMode.NoResize;
            }
        }
    }
}
