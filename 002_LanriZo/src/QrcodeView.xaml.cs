/*
 * Window that shows a caption and a QR code for qrcode_url, closes itself after a countdown and
 * reports through status which button closed it. The caller sets text, qrcode_url and optionally
 * colseCount before the window loads. Window_Loaded then lays out, starts the one-second timer,
 * encodes the URL to a bitmap file and reads that file back through GetImage into Image_QR.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using System.IO;
namespace LanriZo
{
	public partial class QrcodeView : System.Windows.Window
	{
        public string type = "";
        public int status = 0;
        public string text = "";
        /// <summary>
        /// The text encoded into the QR image on load.
        /// </summary>
        public string qrcode_url = "";
        /// <summary>
        /// One-second ticks before auto-close: 60 gives about a minute, and zero or less keeps the
        /// window open.
        /// </summary>
        public int colseCount = 60;
        private int timeCount = 0;
        private System.Windows.Forms.Timer Timer1;
        
		public QrcodeView()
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
            ControlMarginMove();
            this.Timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.Timer1.Enabled = true;
            this.Timer1.Interval = 1000;
            this.Timer1.Start();
            if(Work.is_touch_mode == 1)
            {
                this.BACK_HOME.TouchUp += BACK_HOME_Click;
            }

            Label_TEXT.Content = this.text;

            // Tries QR versions 6 up to 39 in turn, since larger versions hold more data; a
            // failure at one version is logged and the next is tried, and the first success breaks
            // out. If every version fails, Image_QR keeps its previous source.
            for (int i = 6; i < 40; i++)
            {
                try
                {
                    ThoughtWorks.QRCode.Codec.QRCodeEncoder encoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                    encoder.QRCodeVersion = i;
                    System.Drawing.Bitmap img = encoder.Encode(this.qrcode_url, System.Text.Encoding.UTF8);
                    // The bitmap goes through a file and is loaded back, so the displayed image
                    // comes from GetImage rather than from the GDI+ bitmap, which is disposed
                    // first.
                    img.Save(Tool.GetFilePath(StringLookup.Get(8146)));
                    img.Dispose();
                    BitmapImage bi = GetImage(Tool.GetFilePath(StringLookup.Get(8146)));
                    this.Image_QR.Source = bi.Clone();
                    break;
                }
                catch (Exception e1)
                {
                    Tool.Log(StringLookup.Get(12292), StringLookup.Get(12324), StringLookup.Get(8170), e1.Message.ToString());
                }
            }
            
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Timer1.Dispose();
        }

        private void BACK_HOME_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // status 0 means back or home and 1 means next; a timer close leaves whatever status
            // already held, 0 by default.
            this.status = 0;
            Close();
        }

        
        private void NEXT_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.status = 1;
            Close();
        }

        /// <summary>
        /// Returns an uninitialized, empty BitmapImage when the file is missing instead of
        /// throwing.
        /// </summary>
        public static BitmapImage GetImage(string imagePath)
        {
            BitmapImage bitmapImage = new BitmapImage();
            if (File.Exists(imagePath))
            {
                bitmapImage.BeginInit();
                // OnLoad makes EndInit decode the whole stream at once, which is required because
                // the MemoryStream is disposed when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                // Reading the bytes into memory first leaves the file unlocked, so the next load
                // can overwrite it.
                using (Stream ms = new MemoryStream(File.ReadAllBytes(imagePath)))
                {
                    bitmapImage.StreamSource = ms;
                    bitmapImage.EndInit();
                    // 冻结抽象，为了线程间共享(冻结的对象是只读)
                    bitmapImage.Freeze();
                }
            }
            return bitmapImage;
        }

        public void ControlMarginMove()
        {

            if (Work.hardware_screen.X == 1280)
            {
                Thickness margin = this.Image_QR.Margin;
                margin.Left = margin.Left + 100;
                this.Image_QR.Margin = margin;

                margin = this.Label_TEXT.Margin;
                margin.Left = margin.Left + 100;
                this.Label_TEXT.Margin = margin;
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
