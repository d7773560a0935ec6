/*
 * A WPF window where the user picks print options for one file and sees the price. The options are
 * colour, duplex, paper size and number of copies. The caller fills the public fields before
 * showing it and reads `status` and the `dm_` settings after it closes. `Window_Loaded` works out
 * the file name, starts a one-second idle timer, makes sure prices are loaded, then calls
 * `UpdateView`. Every control has a mouse handler and a touch handler, gated on
 * `Work.is_touch_mode` so only one of them acts. Both call a shared parameterless method that
 * changes one setting and then calls `UpdateView` to reprice and redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;
using System.Threading;
using PrintUI;


namespace LanriZo
{
    public partial class PrintSet : Window
    {
        public string type = "";
        /// <summary>
        /// Starts at 0 and becomes 1 only in `PAY_Click` after the printer checks pass. Closing by
        /// timeout, price failure or a negative price leaves whatever value it already had.
        /// </summary>
        public int status = 0;
        /// <summary>
        /// Set by the caller before the window loads; `fileName` is derived from it in
        /// `Window_Loaded`.
        /// </summary>
        public string filePath = "";
        public string browsePath = "";
        public string fileName = "";
        /// <summary>
        /// Page count of the document. At 1 or fewer, duplex is forced to simplex. Multiplied by
        /// `printCount`, it picks the price level.
        /// </summary>
        public int pageNumber = 1;
        public int printCount = 1;
        /// <summary>
        /// Filled by the out parameter of `Work.MoneyCalculation` and shown in `Label_PageCount`;
        /// it is not entered by the user.
        /// </summary>
        public int pageCount = 1;

        /// <summary>
        /// Price shown to the user, with any positive `Work.SaleMoney` discount already subtracted
        /// in `UpdateView`.
        /// </summary>
        public float moneyCount = 0;
        /// <summary>
        /// The `dm_` values are passed as they stand to `WPrint.GetReadyPrinter` and
        /// `Work.MoneyCalculation`. The click handlers toggle them between the enum values tested
        /// here.
        /// </summary>
        public int dm_color = (int)DMCOLOR.DMCOLOR_MONOCHROME;
        public int dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
        public int dm_paper_size = (int)DMPAPER.A4;
        public int dm_orientation = 0;

        /// <summary>
        /// Idle ticks counted by `timer1_Tick`; `Window_MouseMove` resets it.
        /// </summary>
        int timeCount = 0;
        /// <summary>
        /// A Windows Forms timer raises `Tick` through the message loop of the creating thread, so
        /// `timer1_Tick` can call `Close` without marshalling.
        /// </summary>
        System.Windows.Forms.Timer Timer1 = new System.Windows.Forms.Timer();

        /// <summary>
        /// Idle limit in ticks, set by the caller. A value of 0 or below turns the auto-close off.
        /// </summary>
        public int colseCount = 0;


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void timer1_Tick(object sender, EventArgs e)
        {
            timeCount++;

            // Example: with `colseCount` = 60 and no mouse movement, `Close` runs on the 60th
            // tick. After a mouse move sets `timeCount` to 1, it runs 59 ticks later.
            if (colseCount > 0 && timeCount >= colseCount)
            {
                Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PrintSet()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Applies the screen-width shift and the fixed window size before anything else is
            // drawn.
            ControlMarginMove();

            // One tick per 1000 ms, so `timeCount` and `colseCount` are measured in seconds.
            // `Window_Closed` disposes the timer so no tick fires after closing.
            Timer1.Tick += new EventHandler(timer1_Tick);
            Timer1.Enabled = true;
            Timer1.Interval = 1000;
            Timer1.Start();

            // A backslash path such as `C:\docs\a.pdf` yields `a.pdf`. A slash path goes through
            // the else branch. With neither separator, `LastIndexOf` returns -1, so `Substring(0)`
            // keeps the whole string. A backslash only at index 0 also falls to the else branch.
            if (filePath.LastIndexOf("\\") > 0)
            {
                fileName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
            }
            else
            {
                fileName = filePath.Substring(filePath.LastIndexOf("/") + 1);
            }

            // A zero single-sided black A4 price means prices are not loaded. `GetWebPrice` runs
            // only in that case, through short-circuit evaluation. If it fails, the user is told
            // and the window closes without touching `status`.
            if (Work.printPrice.black_a4_single == 0f && !Work.GetWebPrice())
            {
                Work.ShowDialogWindow(Work.GetLanguageLabel(LabelId.LabelId_CONFIRMATION, Work.Language), Work.GetLanguageLabel(LabelId.LabelId_NO_PRICE_PLEASE_CONTACT_ADMINISTRATOR, Work.Language), null, 0, 1, 10);
                Close();
                return;
            }

            // A one-page document cannot print double-sided, whatever duplex value the caller
            // passed in.
            if (pageNumber <= 1)
            {
                dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
            }
            UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closed(object sender, EventArgs e)
        {
            Timer1.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            // In touch mode, mouse clicks are ignored so the matching `TouchUp` handler is the
            // only one that acts. The same gate appears on every mouse handler below.
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            BACK_HOME_Click();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BACK_HOME_Click()
        {
            // `status` 0 tells the caller nothing should be printed.
            status = 0;
            Close();
            Tool.Log(Work.logFile, "PrintSet", "BACK_HOME_Click!", "Actively silent exit!");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PAY_Click(object sender, RoutedEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            PAY_Click();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PAY_Click()
        {
            string title = Work.GetLanguageLabel(LabelId.LabelId_CONFIRMATION, Work.Language);
            // The wait dialog is passed in so this method can close it with `SetColse` once
            // `GetReadyPrinter` returns.
            MessageDialog waitDialog = new MessageDialog();
            Work.ShowDialogWindow(title, "Checking printer, please wait...", waitDialog, 0, 0, 0);
            // The printer is picked to match the chosen paper size, colour and duplex settings.
            // Changing options after this point would not affect the printer choice.
            HostPrinter hostPrinter = WPrint.GetReadyPrinter(dm_paper_size, dm_color, dm_duplex);
            waitDialog.SetColse();

            if (hostPrinter == null)
            {
                Work.ShowDialogWindow(title, "No printer is ready.", null, 110, 1, 10);
                return;
            }
            // An id of 0 with no `use_null_status` means no printer at all, as opposed to a
            // printer that reports a status.
            if (hostPrinter.hostprinter_id == 0 && hostPrinter.use_null_status == 0)
            {
                Work.ShowDialogWindow(title, "No printer is available.", null, 110, 1, 10);
                return;
            }
            // Every positive `use_null_status` blocks payment. Values 1, 3 and 5 return right
            // after their message. Values 2, 4 and 6 show a message and reach the shared return.
            // Any other positive value returns with no message.
            if (hostPrinter.use_null_status > 0)
            {
                if (hostPrinter.use_null_status == 1)
                {
                    Work.ShowDialogWindow(title, "Printer is not ready (status 1).", null, 110, 1, 10);
                    return;
                }
                if (hostPrinter.use_null_status == 3)
                {
                    Work.ShowDialogWindow(title, "Printer is not ready (status 3).", null, 110, 1, 10);
                    return;
                }
                if (hostPrinter.use_null_status == 5)
                {
                    Work.ShowDialogWindow(title, "Printer is not ready (status 5).", null, 110, 1, 10);
                    return;
                }
                if (hostPrinter.use_null_status == 2)
                {
                    Work.ShowDialogWindow(title, "Printer is not ready (status 2).", null, 110, 1, 10);
                }
                if (hostPrinter.use_null_status == 4)
                {
                    Work.ShowDialogWindow(title, "Printer is not ready (status 4).", null, 110, 1, 10);
                }
                if (hostPrinter.use_null_status == 6)
                {
                    Work.ShowDialogWindow(title, "Printer is not ready (status 6).", null, 110, 1, 10);
                }
                return;
            }

            // The only place `status` becomes 1; the caller then reads the `dm_` fields and
            // `printCount` to print.
            status = 1;
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CANCEL_Click(object sender, RoutedEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            CANCEL_Click();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CANCEL_Click()
        {
            status = 0;
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateView()
        {
            try
            {
                // The price level depends on the total page count: 5 pages × 3 copies = 15. The
                // result overwrites the shared `Work.printPrice` that `Window_Loaded` checked.
                Work.printPrice = Work.GetWebPriceLevel(Work.printPriceList, pageNumber * printCount);
                moneyCount = Work.MoneyCalculation(Work.printPrice, dm_color, dm_duplex, dm_paper_size, pageNumber, printCount, out pageCount);
                // A negative amount from `MoneyCalculation` closes the window before any label is
                // updated.
                if (moneyCount < 0)
                {
                    Close();
                    return;
                }

                Label_FileName.Content = fileName;
                Label_PageNumber.Content = pageNumber + " " + Work.GetLanguageLabel(LabelId.LabelId_PAGES, Work.Language);
                TextBlock_PrintCount.Text = printCount.ToString();
                Label_PageCount.Content = Work.GetLanguageLabel(LabelId.LabelId_PRINT_QUANTITY, Work.Language) + ": " + pageCount + " " + Work.GetLanguageLabel(LabelId.LabelId_PAGES, Work.Language);
                // The discount is based on the full amount and subtracted only when positive. The
                // label shows two decimals, for example 12.5 as `12.50`.
                float discount = Work.SaleMoney(moneyCount);
                if (discount > 0)
                {
                    moneyCount = moneyCount - discount;
                }
                Label_MoneyCount.Content = Work.GetLanguageLabel(LabelId.LabelId_COST, Work.Language) + " : " + moneyCount.ToString("0.00") + "RMB";

                // Images ending in `_ACT` mark the active option; the other image of the pair gets
                // its plain version.
                if (dm_color == (int)DMCOLOR.DMCOLOR_COLOR)
                {
                    Image_black.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Mono_Single.png", UriKind.Relative)).Clone();
                    Image_color.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Color_Single_ACT.png", UriKind.Relative)).Clone();
                }
                else
                {
                    Image_black.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Mono_Single_ACT.png", UriKind.Relative)).Clone();
                    Image_color.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Color_Single.png", UriKind.Relative)).Clone();
                }

                // Duplex value 4 is also drawn as double-sided, matching the toggle in
                // `Image_double_MouseUp`.
                if (dm_duplex == (int)DMDUP.DMDUP_VERTICAL || dm_duplex == (int)DMDUP.DMDUP_HORIZONTAL || dm_duplex == 4)
                {
                    Image_single.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Duplex_Single.png", UriKind.Relative)).Clone();
                    Image_double.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Duplex_Double_ACT.png", UriKind.Relative)).Clone();
                }
                else
                {
                    Image_single.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Duplex_Single_ACT.png", UriKind.Relative)).Clone();
                    Image_double.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/UI_PrintSet_Duplex_Double.png", UriKind.Relative)).Clone();
                }

                // A paper size other than A3 or A4 leaves both size icons as they were.
                if (dm_paper_size == (int)DMPAPER.A3)
                {
                    Image_a3.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/icons/" + Work.machineConfig.language + "/64_64_002_SIZE_A3_C.bmp", UriKind.Relative)).Clone();
                    Image_a4.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/icons/" + Work.machineConfig.language + "/64_64_003_SIZE_A4_U.bmp", UriKind.Relative)).Clone();
                }
                else if (dm_paper_size == (int)DMPAPER.A4)
                {
                    Image_a3.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/icons/" + Work.machineConfig.language + "/64_64_003_SIZE_A3_U.bmp", UriKind.Relative)).Clone();
                    Image_a4.Source = new BitmapImage(new Uri("Resources/" + Work.machineConfig.themedir + "/PrintSet/icons/" + Work.machineConfig.language + "/64_64_002_SIZE_A4_C.bmp", UriKind.Relative)).Clone();
                }
            }
            catch (Exception err)
            {
                // Any exception, such as an image that fails to load, is logged and swallowed.
                // Labels set before the failing step keep their new values.
                Tool.Log(Work.logFile, "PrintSet", "UpdateView", err.Message.ToString());
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_black_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            Image_black_MouseUp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_black_MouseUp()
        {
            // Both the black and the colour images call this toggle, so clicking either one flips
            // the mode. Clicking the already-active image therefore switches away from it.
            if (dm_color == (int)DMCOLOR.DMCOLOR_COLOR)
            {
                dm_color = (int)DMCOLOR.DMCOLOR_MONOCHROME;
            }
            else
            {
                dm_color = (int)DMCOLOR.DMCOLOR_COLOR;
            }
            UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_color_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            Image_black_MouseUp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_double_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            Image_double_MouseUp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_double_MouseUp()
        {
            // Single-page documents stay simplex, and the method returns without calling
            // `UpdateView` because nothing on screen changes.
            if (pageNumber <= 1)
            {
                dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
                return;
            }

            // Any double-sided value, including 4, goes back to simplex; simplex goes to vertical
            // duplex. Example: 4 → simplex → vertical.
            if (dm_duplex == 4)
            {
                dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
            }
            else if (dm_duplex == (int)DMDUP.DMDUP_VERTICAL || dm_duplex == (int)DMDUP.DMDUP_HORIZONTAL)
            {
                dm_duplex = (int)DMDUP.DMDUP_SIMPLEX;
            }
            else
            {
                dm_duplex = (int)DMDUP.DMDUP_VERTICAL;
            }
            UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_single_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            // The single-sided image shares the same toggle as the double-sided one.
            Image_double_MouseUp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_a4_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            Image_a4_MouseUp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_a4_MouseUp()
        {
            // Flips between A3 and A4. Any other size stays as it is, but the view is still
            // refreshed.
            if (dm_paper_size == (int)DMPAPER.A3)
            {
                dm_paper_size = (int)DMPAPER.A4;
            }
            else if (dm_paper_size == (int)DMPAPER.A4)
            {
                dm_paper_size = (int)DMPAPER.A3;
            }
            UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_a3_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            // The A3 image uses the same toggle as the A4 image.
            Image_a4_MouseUp();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PLUS_Click(object sender, RoutedEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            PLUS_Click();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PLUS_Click()
        {
            // No upper limit here; each added copy changes the price level and the total through
            // `UpdateView`.
            printCount++;
            UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MINUS_Click(object sender, RoutedEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                return;
            }
            MINUS_Click();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MINUS_Click()
        {
            // Copies never drop below 1. The view refreshes even when the count is already 1.
            if (printCount > 1)
            {
                printCount--;
            }
            UpdateView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            // Resets to 1, not 0, so after any movement the idle timeout runs one tick shorter.
            timeCount = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_black_TouchUp(object sender, TouchEventArgs e)
        {
            // Touch handlers act only in touch mode, the reverse of the mouse gate, so one tap
            // never runs an action twice.
            if (Work.is_touch_mode == 1)
            {
                Image_black_MouseUp();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_color_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                Image_black_MouseUp();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_a4_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                Image_a4_MouseUp();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_a3_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                Image_a4_MouseUp();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_double_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                Image_double_MouseUp();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Image_single_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                Image_double_MouseUp();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PLUS_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                PLUS_Click();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MINUS_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                MINUS_Click();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CANCEL_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                CANCEL_Click();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PAY_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                PAY_Click();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BACK_HOME_TouchUp(object sender, TouchEventArgs e)
        {
            if (Work.is_touch_mode == 1)
            {
                BACK_HOME_Click();
            }
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ControlMarginMove()
        {
            // On a 1280-pixel-wide screen, each listed control moves 140 pixels right. Controls
            // added to the layout must be added to this array to move with them.
            if (Work.hardware_screen.X == 1280)
            {
                FrameworkElement[] movedControls = new FrameworkElement[]
                {
                    Content_BG, Set_File, Label_FileName, Label_PageNumber,
                    Image_black, Image_color, Image_a4, Image_a3, Image_double, Image_single,
                    MINUS, TextBlock_PrintCount, PLUS,
                    Label_PageCount, Label_MoneyCount, Label_MoneyFree,
                    CANCEL, PAY
                };
                foreach (FrameworkElement control in movedControls)
                {
                    // `Thickness` is a struct, so the margin is copied, changed and assigned back;
                    // changing `control.Margin.Left` directly would not compile.
                    Thickness margin = control.Margin;
                    margin.Left += 140;
                    control.Margin = margin;
                }
            }

            // Both fixed dimensions must be positive; if either is 0, the window keeps its XAML
            // size and position.
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                WindowState = WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                double screenHeight = SystemParameters.FullPrimaryScreenHeight;
                double screenWidth = SystemParameters.FullPrimaryScreenWidth;
                // `Top` and `Left` are set by hand to centre the window on the primary screen's
                // full size. Example: a 1080-high screen and a 768-high window give `Top` = 156.
                Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Normal;
            }
        }

    }
}
