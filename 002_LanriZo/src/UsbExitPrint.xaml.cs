/*
 * Choice window with home, continue and exit buttons; each closes the window and leaves its choice
 * in status (0, 1 and 2) for the caller. A one-second timer closes the window after colseCount
 * ticks, stays off at the default 0, and any mouse movement restarts that countdown.
 * ControlMarginMove shifts the controls for one screen width and applies a fixed window size when
 * one is configured.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Timer = System.Windows.Forms.Timer;
namespace LanriZo
{
	public partial class UsbExitPrint : System.Windows.Window
	{
        public int status = 0;
        /// <summary>
        /// Set by the caller before load to enable auto-close; a timer close leaves status at 0
        /// unless a button already set it.
        /// </summary>
        public int colseCount = 0;
        private int timeCount = 0;
        private System.Windows.Forms.Timer Timer1;
        
		public UsbExitPrint()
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
            this.Timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.Timer1.Enabled = true;
            this.Timer1.Interval = 1000;
            this.Timer1.Start();
            if(Work.is_touch_mode == 1)
            {
                // Touch mode wires TouchUp for continue and home only; USB_EXIT gets no TouchUp
                // handler here.
                this.USB_CONTINUE.TouchUp += USB_CONTINUE_Click;
                this.BACK_HOME.TouchUp += BACK_HOME_Click;
            }

            ControlMarginMove();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Timer1.Dispose();
        }

        private void BACK_HOME_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.status = 0;
            Close();
        }

        private void USB_CONTINUE_Click(object sender, RoutedEventArgs e)
        {
            this.status = 1;
            Close();
        }
        private void USB_EXIT_Click(object sender, RoutedEventArgs e)
        {
            this.status = 2;
            Close();
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Resets to 1, not 0, so with colseCount 30 the window closes 29 ticks after the last
			// movement.
			timeCount = 1;
		}

        public void ControlMarginMove()
        {

            if (Work.hardware_screen.X == 1280)
            {
                Thickness margin = this.Exit_Print_BG.Margin;
                margin.Left = margin.Left + 100;
                this.Exit_Print_BG.Margin = margin;

                margin = this.Exit_Title.Margin;
                margin.Left = margin.Left + 100;
                this.Exit_Title.Margin = margin;

                margin = this.USB_EXIT.Margin;
                margin.Left = margin.Left + 100;
                this.USB_EXIT.Margin = margin;

                margin = this.USB_CONTINUE.Margin;
                margin.Left = margin.Left + 100;
                this.USB_CONTINUE.Margin = margin;

            }


            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                this.WindowState = WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                var screenHeight = SystemParameters.FullPrimaryScreenHeight;
                var screenWidth = SystemParameters.FullPrimaryScreenWidth;
                // Manual centering: on a 1080-high screen a 720-high window gets Top = (1080 -
                // 720) / 2 = 180.
                this.Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                this.ResizeMode = ResizeMode.NoResize;
            }
            
        }
    }
}
