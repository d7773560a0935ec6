/*
 * Completion screen shown after printing. On load it starts a one-second countdown timer, wires
 * touch input for the home button and adjusts layout for the screen. It also spawns a background
 * thread: when Work.hostWorkOrder holds an order, the thread clears that order, reports a new host
 * work state for its order number and arms a ten-second auto-close. Without a pending order
 * colseCount stays 0, and the window remains until the user closes it. Help and contact open a QR
 * code window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Windows.Forms.Timer;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Web;
namespace LanriZo
{
	public partial class PrintDone : System.Windows.Window
	{
        public int status = 0;
        /// <summary>
        /// Starts at 0, which disables auto-close; only the background thread in Window_Loaded
        /// raises it.
        /// </summary>
        public int colseCount = 0;
        private int timeCount = 0;
        private System.Windows.Forms.Timer Timer1;
        
		public PrintDone()
		{
            this.Timer1 = new Timer();
            InitializeComponent();
        }

        private void timer1_Tick(Object sender, EventArgs e)
        {
            timeCount++;
            if (colseCount > 0 && timeCount >= colseCount)
            {
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Timer1.Tick += new EventHandler(this.timer1_Tick);
            this.Timer1.Enabled = true;
            this.Timer1.Interval = 1000;
            this.Timer1.Start();
            if (Work.is_touch_mode == 1)
            {
                // In touch mode TouchUp is wired as well, so a tap closes the window even if it
                // raises no click.
                this.BACK_HOME.TouchUp += BACK_HOME_Click;
            }
            
            ControlMarginMove();

            bool is_wait = true;
            new System.Threading.Thread(() =>
            {
                // order_id is zeroed before the state is reported, so a later PrintDone finds 0
                // and neither reports again nor arms the countdown.
                if (Work.hostWorkOrder.order_id > 0)
                {
                    // Ten ticks of the one-second timer, counted from load rather than from this
                    // point: timeCount keeps running, so if ten ticks have already passed, the
                    // next tick closes the window.
                    this.colseCount = 10;
                    Work.hostWorkOrder.order_id = 0;
                    Work.SetHostWorkState(Work.hostWorkOrder.order_sn, StringLookup.Get(8104), "");
                }
                this.Dispatcher.Invoke((Action)(() => {
                    is_wait = false;
                }));
            }).Start();

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Timer1.Dispose();
        }

        private void BACK_HOME_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void HELP_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Work.QrcodeViewWindow(StringLookup.Get(11954), StringLookup.Get(11982));
        }

        private void CONTACT_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Work.QrcodeViewWindow(StringLookup.Get(12076), StringLookup.Get(12104));
        }

        private void HELP_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // The mouse handler ignores its arguments, so passing nulls works.
            HELP_MouseUp(null, null);
        }

        private void CONTACT_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            CONTACT_MouseUp(null, null);
        }

        public void ControlMarginMove()
        {

            // Only when Work.hardware_screen.X is 1280: each of the three elements moves 100 to
            // the right, e.g. a left margin of 40 becomes 140.
            if (Work.hardware_screen.X == 1280)
            {
                Thickness margin = this.ImageDone.Margin;
                margin.Left = margin.Left + 100;
                this.ImageDone.Margin = margin;

                margin = this.TitleText.Margin;
                margin.Left = margin.Left + 100;
                this.TitleText.Margin = margin;

                margin = this.label_subtitle.Margin;
                margin.Left = margin.Left + 100;
                this.label_subtitle.Margin = margin;
            }


            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                this.WindowState = WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                var screenHeight = SystemParameters.FullPrimaryScreenHeight;
                var screenWidth = SystemParameters.FullPrimaryScreenWidth;
                this.Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                this.ResizeMode = ResizeMode.NoResize;
            }
            
        }
	}
}
