/*
 * Shows a payment QR code for an order and closes itself once payment is confirmed, a failure or
 * refresh is reported, the user cancels, or an optional countdown runs out. Window_Loaded reads
 * the fields the caller set, builds the query URL and starts a one-second timer plus a background
 * thread running GetWeixinPayStatus. That thread encodes the URL into an image file and then polls
 * the payment state every half second, handing results back only through the shared fields
 * qrcode_path and status. The timer tick on the UI thread displays any new image and closes on
 * status 1 or 9. Closing sets isExit, which is what ends the polling loops. Scanner-gun input
 * typed into the window is buffered by KeyBoardInput and sent as a micropay request on Enter.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Navigation;
using System.Windows.Threading;
using ThoughtWorks.QRCode.Codec;
using ThoughtWorks.QRCode.Codec.Data;
using ThoughtWorks.QRCode.Codec.Util;
using WIA;
using System.Windows.Forms;


namespace LanriZo
{
    /// <summary>
    /// QrcodePay.xaml 的交互逻辑
    /// </summary>
    public partial class QrcodePay : Window
    {
        public string price = "";
        public string user = "扫码得购";
        public string type = "支付宝";
        /// <summary>
        /// Outcome read by the tick handler: 1 means paid (also set when money is 0), 9 is a result
        /// that also closes the window, and 0 is left on cancel or when no payment was confirmed.
        /// </summary>
        public int status = 0;
        /// <summary>
        /// Zero means there is nothing to pay, so Window_Loaded marks the window paid and closes it
        /// without starting the timer or a worker thread.
        /// </summary>
        public float money = 0f;
        /// <summary>
        /// Countdown length in timer ticks, which are seconds. Zero or less turns off the countdown
        /// label, the back-button delay and the automatic close.
        /// </summary>
        public int colseCount = 0;
        private int timeCount = 0;
        /// <summary>
        /// A WinForms timer raises Tick on the thread that created it, so the handler can touch WPF
        /// controls directly, unlike the worker threads.
        /// </summary>
        System.Windows.Forms.Timer Timer1=new System.Windows.Forms.Timer();
        /// <summary>
        /// Set only by Window_Closed. Worker loops check it before each poll, and it is the only
        /// way they stop.
        /// </summary>
        bool isExit = false;
        private string order_id = "";
        private string qrcode_url = "";
        /// <summary>
        /// Hand-off slot from worker threads to the tick handler: a non-empty value is an image
        /// file not yet shown, and the handler empties it after loading.
        /// </summary>
        private string qrcode_path = "";
        /// <summary>
        /// The five print parameters below are added to a request only when every one of them is
        /// non-zero.
        /// </summary>
        public int dm_color = 0;
        public int dm_duplex = 0;
        public int dm_paper_size = 0;
        public int dm_copies = 0;
        public int filepages = 0;
        /// <summary>
        /// Window_Loaded appends the order parameters. The finished string is the text encoded into
        /// the QR image by GetWeixinPayStatus and the request sent by GetCodePayStatus.
        /// </summary>
        public string url = Work.WorkApiUrl + "/pay/codepay.php?do=getqrcode";
        /// <summary>
        /// Both this and total_fee must be non-empty, or the window closes right after loading.
        /// </summary>
        public string out_trade_no = "";
        public string total_fee = "";
        int click_num = 0;

        /// <summary>
        /// Characters received from the scanner gun since the last Enter.
        /// </summary>
        public string keyboard_input = "";

        /// <summary>
        /// Runs once a second. Because worker threads only set fields, this is where their results
        /// reach the UI and where the window closes for them.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timeCount++;

            if (this.status == 1)
            {
                this.Close();
            }

            if (this.status == 9)
			{
                this.Close();
            }

            // Example with colseCount 60: on tick 1 the back button is hidden and the label shows
            // 59; from tick 2 it is visible; on tick 60 the label reads 0 and the window closes.
            if (this.colseCount > 0)
            {
                if (this.timeCount < 2)
                {
                    this.BACK_HOME.Visibility = System.Windows.Visibility.Hidden;
                }else{
                    this.BACK_HOME.Visibility = System.Windows.Visibility.Visible;
                }

                this.BACK_LABEL.Content = (this.colseCount - this.timeCount).ToString();

                if (this.timeCount >= this.colseCount)
                {
                    this.Close();
                }
            }

            if (!this.qrcode_path.Equals(""))
            {
                BitmapImage qrcodeImage = new BitmapImage();
                qrcodeImage.BeginInit();
                // OnLoad reads the whole file during EndInit, so it is not held open.
                // IgnoreImageCache forces a fresh read because each regeneration reuses the same
                // file name.
                qrcodeImage.CacheOption = BitmapCacheOption.OnLoad;
                qrcodeImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                qrcodeImage.UriSource = new Uri(qrcode_path);
                qrcodeImage.EndInit();
                this.CODEPAYQRCODE.Source = qrcodeImage.Clone();
                this.qrcode_path = "";
            }
        }

        public QrcodePay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Callers must set money, out_trade_no, total_fee and any print fields before the window
        /// loads, because they are read only here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ControlMarginMove();

            if (this.money==0)
            {
                this.status = 1;
                this.Close();
            }
            else
            {
                this.Timer1.Tick += new EventHandler(timer1_Tick);
                this.Timer1.Enabled = true;
                this.Timer1.Interval = 1000;
                this.Timer1.Start();

                // Example: money 12.5 is passed as "12.50".
                this.price = Work.GetCodePayPrice(money.ToString("0.00"));

                if (this.out_trade_no != "" && this.total_fee != "")
                {
                    // Values are appended as they stand, e.g.
                    // "...do=getqrcode&id=<host_id>&out_trade_no=A1&total_fee=100".
                    this.url = this.url + "&id=" + Work.host_id + "&out_trade_no=" + this.out_trade_no + "&total_fee=" + this.total_fee;
                    if (this.dm_color != 0 && this.dm_duplex != 0 && this.dm_paper_size != 0 && this.dm_copies != 0 && this.filepages != 0)
                    {
                        this.url += "&dm_color=" + this.dm_color + "&dm_duplex=" + this.dm_duplex + "&dm_paper_size=" + this.dm_paper_size + "&dm_copies=" + this.dm_copies + "&filepages=" + this.filepages;
                    }
                    // A background thread keeps QR generation and network polling off the UI
                    // thread. It talks back only through qrcode_path and status.
                    System.Threading.Thread t = new System.Threading.Thread(this.GetWeixinPayStatus);
                    t.Start();
                }
                else
                {
                    // Without order data the window closes at once with status still 0.
                    this.Close();
                }

                if (Work.is_touch_mode == 1)
                {
                    // TouchUp passes TouchEventArgs, which derives from RoutedEventArgs, so the
                    // existing click handlers can be attached unchanged.
                    NEXT.TouchUp += new EventHandler<TouchEventArgs>(NEXT_Click);
                    BACK_HOME.TouchUp += new EventHandler<TouchEventArgs>(BACK_HOME_Click);
                }

                if (Work.sound_mode > 0)
                {
                    Tool.PlaySoundWav("Audio/wav/qrcodepay_order.wav");
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.isExit = true;

            // After this no tick can run, so nothing more is shown or closed from worker results.
            this.Timer1.Dispose();
        }

        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            this.click_num++;
            Tool.Log(Work.logFile, "支付窗口", "点击关闭支付窗口", this.click_num.ToString());

            // Only a return value of 3 counts as confirmation. Any other answer leaves the window
            // open and polling.
            int r = Work.ShowDialogWindow("您确实要取消操作吗?", "支付窗口", null, 200, 1, 10);

            if (r == 3)
            {
                this.status = 0;
                this.Close();
            }
        }

        private void NEXT_Click(object sender, RoutedEventArgs e)
        {
            ConfirmWeixinPayStatus();
        }

        /// <summary>
        /// Manual payment check run synchronously on the UI thread from NEXT and Button_Click_1. It
        /// only sets status to 1, and the next tick closes the window. Errors are logged and
        /// ignored.
        /// </summary>
        private void ConfirmWeixinPayStatus()
        {
            if (this.out_trade_no.Equals(""))
            {
                return;
            }

            try
            {
                string weixinpay_res = Work.GetWeixinPayStatus(this.out_trade_no);
                string result_code_wx = Json.GetFieldValue("result_code", weixinpay_res);
                if (result_code_wx.Equals("0"))
                {
                    Tool.Log(Work.logFile, "微信支付", "支付成功", weixinpay_res);
                    this.status = 1;
                }
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "printError", "ConfirmWeixinPayStatus", ex.Message.ToString());
            }
        }

        private void webBrowser1_Navigating(object sender, NavigatingCancelEventArgs e)
        {

        }

        private void webBrowser1_LoadCompleted(object sender, NavigationEventArgs e)
        {

        }

        //二维码支付
        public void GetCodePayStatus()
        {
            if (this.isExit == true)
            {
                return;
            }

            // A null reply, a failed download or a non-zero code waits one second, then starts a
            // fresh recursive call.
            string res = Work.GetCodePayQrcode(this.url);

            if (res == null)
            {
                System.Threading.Thread.Sleep(1000);
                GetCodePayStatus();
            }
            else
            {
                // A "0" code is expected to carry the image link and the order id that the polling
                // loop below uses.
                string code = Json.GetFieldValue("code", res);
                if (code.Equals("0"))
                {
                    this.qrcode_url = Json.GetFieldValue("img", res);
                    this.order_id = Json.GetFieldValue("order_id", res);
                    string savepath = Tool.GetFilePath() + "\\codepay_qrcode.png";
                    // An empty return means the download failed, and the branch below retries. A
                    // non-empty path is picked up and shown by the next timer tick.
                    this.qrcode_path = Tool.HttpDownloadFile(qrcode_url, savepath, 15000);
                    if (this.qrcode_path.Equals(""))
                    {
                        Tool.Log(Work.logFile, "扫码支付", "下载支付二维码", res);
                        System.Threading.Thread.Sleep(1000);
                        GetCodePayStatus();
                    }

                    // Once the window has closed, after a retry above has polled, there is
                    // nothing left to poll.
                    if (this.isExit == true)
                    {
                        return;
                    }
                }
                else
                {
                    Tool.Log(Work.logFile, "扫码支付", "下载支付二维码", res);
                    System.Threading.Thread.Sleep(1000);
                    GetCodePayStatus();
                }
            }

            // The loop keeps polling after success or status 9. It ends only when the closed
            // window sets isExit, which the next tick causes for those states.
            while (true)
            {

                try
                {
                    if (this.isExit == true)
                    {
                        break;
                    }

                    if (!this.order_id.Equals(""))
                    {
                        string codepay_res = Work.GetCodePayStatus(this.order_id);

                        string status = Json.GetFieldValue("status", codepay_res);

                        // Remote state "1" maps to status 1, and "3" maps to status 9 so the
                        // window closes. Any other state is only logged.
                        if (status.Equals("1"))
                        {
                            Tool.Log(Work.logFile, "扫码支付", "支付成功", codepay_res);

                            this.status = 1;
                        }
                        else if(status.Equals("3"))
                        {
                            Tool.Log(Work.logFile, "扫码支付", "支付界面刷新", codepay_res);

                            this.status = 9;
                        }
                        else
                        {
                            Tool.Log(Work.logFile, "扫码支付", "正在支付", codepay_res);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Tool.Log(Work.logFile, "printError", "GetCodePayStatus", ex.Message.ToString());
                }

                System.Threading.Thread.Sleep(500);
            }
        }

        //微信支付
        public void GetWeixinPayStatus()
        {
            if (this.isExit == true)
            {
                return;
            }

            // Reports the URL against the current host work order, and only when one exists.
            if (Work.hostWorkOrder.order_id > 0)
            {
                Work.SetHostWorkState(Work.hostWorkOrder.order_sn, "1", url);
            }

            // Tries QR versions 6 through 39 in turn and keeps the first one that can encode the
            // URL. A longer URL, such as one with print parameters, needs a larger version. If
            // every version fails, no image is shown but polling still runs.
            for (int count = 6; count < 40; count++)
            {
                try
                {
                    ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                    qrCodeEncoder.QRCodeVersion = count;
                    Bitmap image = qrCodeEncoder.Encode(url, Encoding.UTF8);

                    image.Save(Tool.GetFilePath("\\weixin_qrcode.png"));
                    image.Dispose();
                    this.qrcode_path = Tool.GetFilePath("\\weixin_qrcode.png");

                }
                catch (Exception ex)
                {
                    Tool.Log(Work.logFile, "二维码支付", "生成支付二维码", ex.Message.ToString());
                    continue;
                }

                break;
            }

            // Same polling pattern as GetCodePayStatus, but keyed on out_trade_no: result_code "0"
            // sets status 1, "9" sets status 9, and anything else is logged.
            while (true)
            {
                try
                {
                    if (this.isExit == true)
                    {
                        break;
                    }

                    if (!this.out_trade_no.Equals(""))
                    {
                        string weixinpay_res = Work.GetWeixinPayStatus(this.out_trade_no);

                        string result_code_wx = Json.GetFieldValue("result_code", weixinpay_res);

                        if (result_code_wx.Equals("0"))
                        {
                            Tool.Log(Work.logFile, "微信支付", "支付成功", weixinpay_res);

                            this.status = 1;
                        }
                        else if (result_code_wx.Equals("9"))
                        {
                            Tool.Log(Work.logFile, "微信支付", "被扫支付失败", weixinpay_res);

                            this.status = 9;
                        }
                        else
                        {
                            Tool.Log(Work.logFile, "微信支付", "正在支付", weixinpay_res);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Tool.Log(Work.logFile, "printError", "GetWeixinPayStatus", ex.Message.ToString());
                }

                System.Threading.Thread.Sleep(500);
            }
        }

        private void Window_MouseMove_1(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            ConfirmWeixinPayStatus();
        }

        /// <summary>
        /// A scanner gun delivers its code as typed text, so each fragment is passed on as it
        /// arrives.
        /// </summary>
        private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            KeyBoardInput(e.Text);
        }

        /// <summary>
        /// 扫除二维码读取枪分输入流程序
        /// </summary>
        /// <param name="input">输入的字符</param>
        private void KeyBoardInput(string input)
        {
            // Enter ends a scanned code. Buffers shorter than 18 characters are discarded without
            // a request, and the buffer is cleared either way.
            if (input.Equals("\r"))
            {
                if (this.keyboard_input.Length >= 18)
                {
                    // The code is taken out of the buffer first, so an Enter that arrives while
                    // the request runs finds the buffer empty and sends nothing again.
                    string auth_code = this.keyboard_input;
                    this.keyboard_input = "";
                    // The worker clears this through Dispatcher.Invoke, so the write happens on
                    // the UI thread that is spinning in the loop below.
                    bool is_wait = true;
                    new System.Threading.Thread(() => {
                        if (!this.out_trade_no.Equals(""))
                        {
                            string dm_data = "";
                            if (this.dm_color != 0 && this.dm_duplex != 0 && this.dm_paper_size != 0 && this.dm_copies != 0 && this.filepages != 0)
                            {
                                // Same all-non-zero rule as in Window_Loaded.
                                dm_data = "&dm_color=" + this.dm_color + "&dm_duplex=" + this.dm_duplex + "&dm_paper_size=" + this.dm_paper_size + "&dm_copies=" + this.dm_copies + "&filepages=" + this.filepages;
                            }
                            // The reply is only logged. The payment outcome reaches status through
                            // the polling loop in GetWeixinPayStatus.
                            string weixininput_res = Work.SetWeixinMicropay(this.out_trade_no, this.total_fee, auth_code, dm_data);

                            Tool.Log(Work.logFile, "微信被扫支付", "被扫支付直接返回", weixininput_res);
                        }
                        this.Dispatcher.Invoke(new Action(() => { is_wait = false; }));
                    }).Start();

                    // Keeps this handler from returning until the micropay request finishes, while
                    // DoEvents lets queued messages, including the Invoke above, run in the
                    // meantime.
                    while(is_wait)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        System.Threading.Thread.Sleep(500);
                    }
                }

                this.keyboard_input = "";
            }
            else
            {
                this.keyboard_input += input;
            }
        }

        public void ControlMarginMove()
        {
            // On a 1280-pixel-wide screen the QR image and its label are moved 100 pixels to the
            // right.
            if (Work.hardware_screen.X == 1280)
            {
                Thickness margin = this.CODEPAYQRCODE.Margin;
                margin.Left += 100;
                this.CODEPAYQRCODE.Margin = margin;

                margin = this.Label1_TEXT.Margin;
                margin.Left += 100;
                this.Label1_TEXT.Margin = margin;
            }
            // When both fixed sizes are set, the window uses that size and is centred by hand.
            // Example: width 1024 on a 1920-wide work area gives Left = 448.
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                WindowState = System.Windows.WindowState.Normal;
                Width = Work.is_fixed_width;
                Height = Work.is_fixed_height;

                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                var screenH = SystemParameters.FullPrimaryScreenHeight;
                var screenW = SystemParameters.FullPrimaryScreenWidth;
                Top = (screenH - Height) / 2;
                Left = (screenW - Width) / 2;

                ResizeMode = System.Windows.ResizeMode.NoResize;
            }
        }
    }
}
