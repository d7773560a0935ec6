/*
 * Background window that closes itself after a countdown and, when a fixed size is configured,
 * resizes and centers itself on the primary screen. Window_Loaded starts a one-second Windows
 * Forms timer whose ticks count up in timeCount. timer1_Tick closes the window once colseCount
 * ticks have passed, and Window_Closed disposes the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Printing;
using System.Printing;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Windows.Input;
using System.Web;
using System.Runtime.ConstrainedExecution;
using Spire.Pdf.Graphics;

namespace LanriZo
{
	public partial class BgWindow : System.Windows.Window
	{
        /// <summary>
        /// Number of one-second ticks before auto-close; the default 300 closes the window after
        /// about five minutes, and zero or less disables the countdown.
        /// </summary>
        public int colseCount = 300;
        private int timeCount = 0;
        private System.Windows.Forms.Timer Timer1;
        /// <summary>
        /// Must be true for the tick handler to close the window.
        /// </summary>
        private bool close_status = true;
		public BgWindow()
		{
            this.Timer1 = new Timer();
            InitializeComponent();
        }

        private void timer1_Tick(Object sender, EventArgs e)
        {
            timeCount++;
            if (close_status && colseCount > 0 && timeCount >= colseCount)
            {
                Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
            this.Timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.Timer1.Enabled = true;
            // Interval is in milliseconds, so each tick adds one second to timeCount.
            this.Timer1.Interval = 1000;
            this.Timer1.Start();
            ControlMarginMove();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Timer1.Dispose();
        }
        private void BACK_HOME_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
        }

        public void ControlMarginMove()
        {
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                this.WindowState = WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                var screenHeight = SystemParameters.FullPrimaryScreenHeight;
                var screenWidth = SystemParameters.FullPrimaryScreenWidth;
                // Centering by hand: with a 1920-wide screen and a 1280-wide window, Left = (1920
                // - 1280) / 2 = 320.
                this.Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                this.ResizeMode = ResizeMode.NoResize;
                this.WindowState = WindowState.Normal;
            }
            
        }


    }
}
