/*
 * A WPF message box that shows a title and text, offers one of four button layouts chosen by
 * style, and records which button was pressed in status. A press, or an idle timeout counted by a
 * one-second WinForms timer, hides or closes the window depending on showType. Callers set style,
 * showType and colseCount before the window loads, because Window_Loaded reads style and starts
 * the timer. Window_Closed disposes the timer, so a dialog that is only ever hidden keeps its
 * timer.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace LanriZo
{
    /// <summary>
    /// Interaction logic for MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Window
    {
        /// <summary>
        /// Selects the button layout: 100 gives Cancel only, 110 OK only, 120 Cancel and OK, and
        /// 200 No and Yes. Any other value shows no buttons, and 0 together with showType 0
        /// animates the title instead.
        /// </summary>
        public int style;
        /// <summary>
        /// Set by the button handlers to 1 Cancel, 2 OK, 3 Yes or 4 No. A timeout does not change
        /// it, so it keeps its earlier value.
        /// </summary>
        public int status;
        /// <summary>
        /// 0 hides the window on a press or timeout so it can be shown again, and 1 closes it. Any
        /// other value leaves the window open.
        /// </summary>
        public int showType;
        /// <summary>
        /// Seconds of visibility without mouse movement before the timer hides or closes the
        /// window.
        /// </summary>
        public int colseCount;
        private System.Windows.Forms.Timer Timer1;
        private int timeCount;

        public MessageDialog()
        {
            // Created here rather than on load, so Timer1 is never null when Window_Closed
            // disposes it.
            Timer1 = new System.Windows.Forms.Timer();
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Timer1.Tick += new System.EventHandler(timer1_Tick);
            Timer1.Enabled = true;
            Timer1.Interval = 1000;
            Timer1.Start();

            // All four buttons start hidden, so each style branch only has to reveal its own
            // buttons.
            OK.Visibility = Visibility.Hidden;
            CANCEL.Visibility = Visibility.Hidden;
            YES.Visibility = Visibility.Hidden;
            NO.Visibility = Visibility.Hidden;
            // A single button sits at left margin 216, while a pair uses 110 and 345, with Cancel
            // or No on the left.
            if (this.style == 100)
            {
                CANCEL.Visibility = Visibility.Visible;
                System.Windows.Thickness newMargin;
                newMargin = CANCEL.Margin;
                newMargin.Left = 216;
                CANCEL.Margin = newMargin;
            }
            if (this.style == 110)
            {
                OK.Visibility = Visibility.Visible;
                System.Windows.Thickness newMargin;
                newMargin = OK.Margin;
                newMargin.Left = 216;
                OK.Margin = newMargin;
            }
            if (this.style == 120)
            {
                OK.Visibility = Visibility.Visible;
                CANCEL.Visibility = Visibility.Visible;

                System.Windows.Thickness newMargin;
                newMargin = CANCEL.Margin;
                newMargin.Left = 110;
                CANCEL.Margin = newMargin;

                newMargin = OK.Margin;
                newMargin.Left = 345;
                OK.Margin = newMargin;
            }
            if (this.style == 200)
            {
                NO.Visibility = Visibility.Visible;
                YES.Visibility = Visibility.Visible;

                System.Windows.Thickness newMargin;

                newMargin = NO.Margin;
                newMargin.Left = 110;
                NO.Margin = newMargin;

                newMargin = YES.Margin;
                newMargin.Left = 345;
                YES.Margin = newMargin;
            }

            // In touch mode the same handlers also run on TouchUp, in addition to the Click
            // wiring.
            if (Work.is_touch_mode == 1)
            {
                OK.TouchUp += new EventHandler<System.Windows.Input.TouchEventArgs>(OK_Click);
                NO.TouchUp += new EventHandler<System.Windows.Input.TouchEventArgs>(NO_Click);
                YES.TouchUp += new EventHandler<System.Windows.Input.TouchEventArgs>(YES_Click);
                CANCEL.TouchUp += new EventHandler<System.Windows.Input.TouchEventArgs>(CANCEL_Click);
            }
        }

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 设置界面title
        /// </summary>  
        /// <param name="text"></param>
        public void SetTitle(string text)
        {
            Title.Content = text;
        }

        /// <summary>
        /// 设置界面content
        /// </summary>  
        /// <param name="text"></param>
        public void SetContent(string text)
        {
            CONTENT.Text = text;
        }

        /// <summary>
        /// 设置界面显示/隐藏
        /// </summary>  
        /// <param name="show"></param>
        public void SetShowHide(bool show)
        {
            if (show == true) this.Show();
            if (show == false) this.Hide();
        }

        /// <summary>
        /// 设置界面colse
        /// </summary>  
        public void SetColse()
        {
            this.Close();
        }

        /// <summary>
        /// Each button handler follows the same pattern: it records its status code, then hides or
        /// closes the window according to showType.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            status = 2;
            if (showType == 0) this.Hide();
            if (showType == 1) this.Close();
        }
        private void NO_Click(object sender, RoutedEventArgs e)
        {
            status = 4;
            if (showType == 0) this.Hide();
            if (showType == 1) this.Close();
        }
        private void YES_Click(object sender, RoutedEventArgs e)
        {
            status = 3;
            if (showType == 0) this.Hide();
            if (showType == 1) this.Close();
        }
        private void CANCEL_Click(object sender, RoutedEventArgs e)
        {
            status = 1;
            if (showType == 0) this.Hide();
            if (showType == 1) this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Timer1.Dispose();
        }

        private void Window_MouseMove_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Mouse movement restarts the count. For example, with colseCount 5 the window closes
            // on the fourth tick after the last movement.
            timeCount = 1;
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // While hidden the count stays at 0, so a dialog shown again for reuse gets its full
            // colseCount.
            timeCount = this.IsVisible ? timeCount + 1 : 0;
            // Only a style 0 dialog that is hidden rather than closed animates its title. The dots
            // cycle with the count: 1 gives one dot, 2 gives two, and 3 gives none.
            if (style == 0&&showType==0)
            {
                if (timeCount % 3 == 0)
                {
                    Title.Content = "  ";
                }
                else if (timeCount % 3 == 1)
                {
                    Title.Content = "    .";
                }
                else if (timeCount % 3 == 2)
                {
                    Title.Content = "    . .";
                }
            }

            // A colseCount of 0 or less turns off the auto-close. When hidden, the timer keeps
            // running with the count held at 0.
            if (colseCount > 0)
            {
                // With colseCount 3 and no mouse movement, the counts run 1, 2, 3, so the third
                // tick hides or closes the window.
                if (timeCount >= colseCount)
                {
                    if (showType == 0) this.Hide();
                    if (showType == 1) this.Close();
                }
            }
        }
    }
}
