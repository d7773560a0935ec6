/*
 * A prompt window that records the user's choice in status (1 for OK or yes, 0 for no or cancel)
 * and then hides or closes itself, depending on showType. A timer started on load counts the
 * seconds the window is visible. When colseCount is positive, the timer dismisses the window in
 * the same way once that count is reached. Mouse movement over the window restarts the count, and
 * closing the window disposes the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanriZo
{
    /// <summary>
    /// Interaction logic for InputDialog.xaml
    /// </summary>
    public partial class InputDialog : Window
    {
        //界面样式
        public int style;
       
        //隐藏方式 0隐藏 1关闭
        public int showType;
        
        //关闭时间
        public int colseCount;
        
        //返回值
        public int status;

        /// <summary>
        /// The timer is created in the constructor but only wired and started in Window_Loaded, and
        /// it is disposed in Window_Closed.
        /// </summary>
        private System.Windows.Forms.Timer Timer1;

        //计时器计数
        private int timeCount;

        public InputDialog()
        {
            Timer1 = new System.Windows.Forms.Timer();
            InitializeComponent();
        }

        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            //计数++; while hidden the count stays at 0, so a window shown again gets its full time
            this.timeCount = this.IsVisible ? this.timeCount + 1 : 0;
           
            //关闭倒计时
            if (this.colseCount > 0)
            {
                // Once reached, Hide runs while showType is 0; the hidden window's count then
                // starts again from 0.
                if (this.timeCount >= this.colseCount)
                {
                    // Dismissal follows the same showType rule as the buttons; any value other
                    // than 0 or 1 leaves the window open.
                    if (this.showType == 0)
                    {
                        this.Hide();
                    }

                    if (this.showType == 1)
                    {
                        this.Close();
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Timer1.Tick += new EventHandler(this.timer1_Tick);
            //初始化
            this.Timer1.Enabled = true;
            // A 1000 ms interval makes each tick one second, so a colseCount of 5 dismisses the
            // window after five visible ticks.
            this.Timer1.Interval = 1000;
            this.Timer1.Start();

            // In touch mode, OK and CANCEL also react to TouchUp; their RoutedEventArgs handlers
            // accept TouchEventArgs because it derives from RoutedEventArgs.
            if (Work.is_touch_mode == 1)
            {

                OK.TouchUp += OK_Click;
                CANCEL.TouchUp += CANCEL_Click;
            }
          
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
           
          
        }

        //设置标题
        public void SetTitle(string text)
        {
            Title.Content = text;
        }

        //设置显示隐藏
        public void SetShowHide(Boolean show)
        {
            // Hiding keeps the window for reuse, and while it is hidden each tick holds timeCount
            // at 0.
            if (show)
            {
                this.Show();
            }

            if (!show) {
                this.Hide();
            }
        }

        //设置关闭
        public void SetColse() {

            this.Close();
        }

        //ok点击
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // status is set before the window hides or closes, so the caller finds it in place
            // afterwards.
            this.status = 1;
            if (this.showType == 0)
            {
                this.Hide();
            }

            if (this.showType == 1)
            {
                this.Close();
            }
        }
        //点击否 返回0
        private void NO_Click(object sender, RoutedEventArgs e)
        {
            this.status = 0;
            if (this.showType == 0)
            {
                this.Hide();
            }

            if (this.showType == 1)
            {
                this.Close();
            }
        }



        //点击是 返回1
        private void YES_Click(object sender, RoutedEventArgs e)
        {
            this.status = 1;
            //隐藏
            if (this.showType == 0)
            {
                this.Hide();
            }

            if (this.showType == 1)
            {
                this.Close();
            }
        }
        //取消
        private void CANCEL_Click(object sender, RoutedEventArgs e)
        {
            this.status = 0;

            if (this.showType == 0)
            {
                this.Hide();
            }

            if (this.showType == 1)
            {
                this.Close();
            }

         
        }

        //窗口关闭时  释放资源注销计时器
        private void Window_Closed(object sender, EventArgs e)
        {
            // Disposing the timer stops its Tick events from reaching a closed window.
            this.Timer1.Dispose();
        }

        private void Window_MouseMove_1(object sender, MouseEventArgs e)
        {
            // Setting the count to 1 rather than 0 counts the current second, so with a colseCount
            // of 5 the window is dismissed four ticks after the last mouse move.
            this.timeCount = 1;
        }
     
        
    }
}
