/*
 * A WinForms window that takes a print job from the command line, shows a payment QR code and its
 * fee, and exits with a return code that tells the caller whether to print. Form1_Load parses
 * seven arguments into fields and labels. It may exit at once if the file name already carries a
 * matching hook mark; otherwise it starts a worker thread running GetWeixinPayStatus. That thread
 * fetches prices, computes the fee, registers an order, writes a QR image and polls payment state.
 * It talks back only through the shared status, moneyCount, qrcode_path and message_text fields. A
 * one-second UI timer reads those fields, refreshes the display and exits with 666014 on payment,
 * or 0 on cancel, error or countdown end.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using ThoughtWorks.QRCode.Codec;
using LanriZo;

namespace PrintUI
{
    public class Form1 : Form
    {
        /// <summary>
        /// status is written by the worker and read by the timer: 0 while waiting, 1 when paid, 9
        /// when cancelled, -1 on error with message_text set. colseCount is the countdown length in
        /// timer ticks (seconds); at 0 or below there is no auto-close.
        /// </summary>
        public int status = 0, colseCount = 90;
        /// <summary>
        /// Counts ticks since the timer started; the countdown label shows colseCount minus this
        /// value.
        /// </summary>
        private int timeCount = 0;
        public float money = 0;

        /// <summary>
        /// A Forms timer ticks on the UI thread, so its handler may touch controls and call
        /// Application.Exit, which the worker thread never does directly.
        /// </summary>
        private System.Windows.Forms.Timer Timer1 = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set when the form closes; the worker checks it on entry and on every polling pass.
        /// </summary>
        private bool isExit = false;

        private string order_id = "";
        private string qrcode_url = "";
        /// <summary>
        /// Set by the worker once a QR image is written; the timer loads it and clears it.
        /// </summary>
        private string qrcode_path = "";

        /// <summary>
        /// dm_color and dm_duplex hold 2 for a "yes" argument and 1 otherwise; dm_paper_size holds
        /// the raw paper argument.
        /// </summary>
        public int dm_color = 0;
        public int dm_duplex = 0;
        public int dm_paper_size = 0;
        public int dm_copies = 0;
        public int filepages = 0;
        public int print_pages = 0;
        public string filename = "";
        public string printername = "";
        public string message_text = "";
        /// <summary>
        /// Fee from Work.MoneyCalculation; a negative value marks a pricing error.
        /// </summary>
        public float moneyCount = 0f;

        //--------------------------------------
        public string url = Work.WorkApiUrl + "/plugins/wxpay/api/Native.php?";
        /// <summary>
        /// The order_sn returned by the server; while empty, the URL gets no query values and
        /// polling skips the status request.
        /// </summary>
        public string out_trade_no = "";
        /// <summary>
        /// The amount in cents as an integer string, for the payment request.
        /// </summary>
        public string total_fee = "";

        //----------------------------------------
        private string[] names = new string[] { 
            "DMPAPER_ENV_9", 
            "DMPAPER_LETTER", 
            "DMPAPER_ENV_B5", 
            "DMPAPER_ENV_12", 
            "DMPAPER_ENVELOPE", 
            "DMPAPER_ENV_C5", 
            "DMPAPER_LEDGER", 
            "DMPAPER_TABLOID", 
            "DMPAPER_ENV_10", 
            "DMPAPER_ENV_C65", 
            "DMPAPER_ENV_MONARCH", 
            "DMPAPER_ENV_14", 
            "DMPAPER_EXECUTIVE", 
            "DMPAPER_QUARTO", 
            "DMPAPER_ENV_DL", 
            "DMPAPER_ENV_B4", 
            "DMPAPER_A4_EXTRA", 
            "DMPAPER_A3_TRANSVERSE", 
            "DMPAPER_ENV_B6", 
            "DMPAPER_A6", 
            "DMPAPER_A5_EXTRA", 
            "DMENV_20x24", 
            "DMPAPER_B5_TRANSVERSE", 
            "DMPAPER_FOLIO", 
            "DMPAPER_ENV_C3", 
            "DMPAPER_LETTER_EXTRA_TRANSVERSE", 
            "DMPAPER_ISO_B5", 
            "DMPAPER_ENV_B6", 
            "DMPAPER_ENV_ITALY", 
            "DMPAPER_ENV_PERSONAL", 
            "DMPAPER_A4_TRANSVERSE", 
            "DMPAPER_ENV_C4", 
            "DMPAPER_SUPER_B_A3", 
            "DMPAPER_A4_PLUS", 
            "DMPAPER_JAPANESE_POSTCARD_ROTATED_DOUBLE", 
            "DMPAPER_ENV_YOU4", 
            "DMPAPER_A3_EXTRA", 
            "DMPAPER_JAPANESE_POSTCARD", 
            "DMPAPER_LEGAL_EXTRA", 
            "DMPAPER_LETTER_EXTRA", 
            "DMPAPER_LETTER_ROTATED", 
            "DMPAPER_ENV_B4" };

        private IContainer components;
        private Label label1;
        private PictureBox pictureBox_qrcode;
        private Label label_pay;
        private Label label_filename;
        private Label label_timeCount;
        private Label label_filepages;
        private Label label_dm_duplex;
        private Label label_dm_color;
        private Label label_dm_paper_size;
        private Label label_dm_copies;
        private GroupBox groupBox1;
        private Label label_total_fee;

        //---------------------------------------------
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Ticks arrive every 1000 ms, so timeCount counts seconds.
            timeCount++;

            //付款状态
            if (status == 1)
            {
                // The paid outcome, the same code the load path returns for an already marked
                // file.
                Program.return_code = 666014;
                Application.Exit();
            }
            if (status == 9)
            {
                Program.return_code = 0;
                Application.Exit();
            }
            if (status == -1)
            {
                // status is reset before the modal box because the box keeps pumping messages and
                // the timer keeps ticking; without the reset every later tick would open another
                // box.
                status = 0;
                MessageBox.Show(message_text);
                Program.return_code = 0;
                Application.Exit();
            }

            //倒数结束自动关闭
            if (colseCount > 0)
            {
                // With colseCount 90 and timeCount 30 the label reads 60 seconds left; at tick 90
                // the form exits with code 0.
                label_timeCount.Text = "或" + (colseCount - timeCount).ToString() + "秒后自动关闭";
                if (timeCount >= colseCount)
                {
                    Program.return_code = 0;
                    Application.Exit();
                }
            }

            // The image is loaded here on the UI thread, not by the worker. Clearing the path
            // stops it being reloaded on every tick.
            if (!qrcode_path.Equals(""))
            {
                pictureBox_qrcode.SizeMode = PictureBoxSizeMode.StretchImage;
                pictureBox_qrcode.Load(qrcode_path);
                qrcode_path = "";
            }
            // Refreshed on every tick because moneyCount is filled in later by the worker; 1.5
            // shows as ¥1.50元.
            label_total_fee.Text = "¥" + moneyCount.ToString("F2") + "元";
            
        }

        public Form1()
        {
            // The designer code also wires the Load and FormClosed handlers.
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Work is initialised before the timer and worker read its fields.
            Work.WorkInit();

            //定时器
            Timer1.Tick += new EventHandler(timer1_Tick);
            Timer1.Enabled = true;
            Timer1.Interval = 1000;//设置执行间隔（单位为毫秒）
            Timer1.Start();

            //外部参数
            if (Program.arguments.Length > 6)
            {
                // Argument order: window title (also used as printer name), file name, page count,
                // copies, duplex yes/no, color yes/no, paper index. Any beyond the seventh are
                // ignored.
                string item_window = Program.arguments[0];
                string item_filename = Program.arguments[1];
                string item_filepages = Program.arguments[2];
                string item_dm_copies = Program.arguments[3];
                string item_dm_duplex = Program.arguments[4];
                string item_dm_color = Program.arguments[5];
                // uint.Parse throws on negative or non-numeric text, before any label is filled.
                uint item_dm_paper_size = uint.Parse(Program.arguments[6]);
                groupBox1.Text = item_window;
                label_filename.Text = item_filename == null ? "" : item_filename;
                label_filepages.Text = "总页数：" + item_filepages;
                label_dm_duplex.Text = "单双面：" + (item_dm_duplex == "yes" ? "双面" : "单面");
                label_dm_color.Text = "是否彩色：" + (item_dm_color == "yes" ? "彩色" : "黑白");
                // An index past the table falls back to entry 0, so 50 shows names[0].
                label_dm_paper_size.Text = "纸张大小：" + names[item_dm_paper_size < names.Length ? (int)item_dm_paper_size : 0];
                label_dm_copies.Text = "打印份数：" + item_dm_copies;
                //--------------------------------------------------
                printername = item_window;
                filename = item_filename;
                // int.Parse throws here on a non-numeric page count or copy count.
                filepages = int.Parse(item_filepages);
                dm_duplex = item_dm_duplex == "yes" ? 2 : 1;
                dm_color = item_dm_color == "yes" ? 2 : 1;
                string size_name=names[item_dm_paper_size < names.Length ? (int)item_dm_paper_size : 0];
                if (size_name.Equals("DMPAPER_ENV_10"))
                    dm_paper_size = 8;
                if (size_name.Equals("DMPAPER_ENV_C65"))
                    dm_paper_size = 9;
                
                dm_paper_size =(int) item_dm_paper_size;
                dm_copies = int.Parse(item_dm_copies);

                //比对新文件是否已经处理过了，是就返回成功
                string baseName, mark, expectedMark;
                // Names shaped base_mark.ext are checked: "report_abc.pdf" gives base "report" and
                // mark "abc". An underscore at index 0 is not considered.
                if (filename.LastIndexOf("_")>0)
                {
                    try
                    {
                        baseName = filename.Substring(0,  filename.LastIndexOf("_"));
                        // If the last '.' comes before the last '_', the length goes negative and
                        // Substring throws. The catch below logs it and payment proceeds.
                        mark = filename.Substring(filename.LastIndexOf("_")+1,  filename.LastIndexOf(".") - filename.LastIndexOf("_")-1);
                        expectedMark = Work.MakePcHookMD5(baseName, Work.pc_hook_md5_key);
                        if (mark.Equals(expectedMark))
                        {
                            // The return skips both the worker thread and FitOfficeCopys.
                            Program.return_code = 666014;
                            Application.Exit();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any parse or hashing error is logged, and the job falls through to
                        // normal payment.
                        Tool.Log(Work.logFile, "error", "Form1_Load", ex.Message.ToString());
                    }
                }
                
                //否则开启一个线程等待结果
                Thread thread = new Thread(GetWeixinPayStatus);
                // The thread is not marked as background, so the process keeps running until its
                // loop sees isExit or a final status.
                thread.Start();
            }
            else
            {
                // Fewer than seven arguments; the window exits with code 0 after the message.
                MessageBox.Show("传入参数错误，请检查！");
                Program.return_code = 0;
                Application.Exit();
            }
            //==================================================================
            //检查office份数设置为生效
            FitOfficeCopys();
        }

        //---------------------------------------------
        public void GetWeixinPayStatus()
        {
            if (isExit)
                return;

            // Each failure here sets status -1 and returns; the timer then shows message_text and
            // exits.
            if (!Work.GetWebPrice())
            {
                message_text = "获取最新价格失败了，请重试";
                status = -1;
                return;
            }

            //--------------------------------------
            Work.printPrice = Work.GetWebPriceLevel(Work.printPriceList, filepages * dm_copies);
            // The price tier is chosen by total sheets, filepages times copies: 10 pages times 3
            // copies picks the tier for 30. MoneyCalculation also outputs print_pages.
            moneyCount = Work.MoneyCalculation(Work.printPrice, dm_color, dm_duplex, dm_paper_size, filepages, dm_copies, out print_pages);
            if (moneyCount < 0)
            {
                message_text = "系统价格有问题，请联系客服";
                status = -1;
                return;
            }

            //--------------------------------------
            //新增订单信息
            LanriZo.Order order = new LanriZo.Order();
            // Ids and sns are placeholders; the server's reply supplies the real upload id and
            // order_sn.
            order.order_id = 1;
            order.order_sn = "";
            order.pay_sn = "";
            order.goods_amount = moneyCount;
            order.order_amount = moneyCount;
            order.order_state = 10;
            order.upload.id = 1;
            order.upload.userid = 0;
            order.upload.username = "";
            order.upload.filename = filename;
            order.upload.filetitle = filename;
            order.upload.fileurl = "";
            order.upload.uptime = 0;
            order.upload.print_state = 0;
            order.upload.dm_orientation = 0;
            order.upload.dm_paper_size = dm_paper_size;
            order.upload.dm_copies = dm_copies;
            order.upload.dm_color = dm_color;
            order.upload.dm_duplex = dm_duplex;
            order.upload.print_pages = print_pages;
            order.upload.down_path = "";
            order.upload.print_money = moneyCount;
            order.upload.filepages = filepages;
            order.upload.filesizes = 0;
            // Work.order is shared with Work's other calls; the strings below are read back from
            // it to build the upload request.
            Work.order = order;
            string filename_text = Work.order.upload.filename;
            string fileurl = Work.order.upload.fileurl;
            string dm_orientation = Work.order.upload.dm_orientation.ToString();
            string dm_paper_sizes = Work.order.upload.dm_paper_size.ToString();
            string dm_copies_text = Work.order.upload.dm_copies.ToString();
            string dm_color_text = Work.order.upload.dm_color.ToString();
            string dm_duplex_text = Work.order.upload.dm_duplex.ToString();
            string print_pages_text = Work.order.upload.print_pages.ToString();
            string print_moneys = Work.order.upload.print_money.ToString();
            string filepages_text = Work.order.upload.filepages.ToString();
            string filesizes = Work.order.upload.filesizes.ToString();
            string iip = "";
            //--------------------------------------
            string json = Work.SetUpLoadUsbOrder(filename_text, fileurl, dm_orientation, dm_paper_sizes, dm_copies_text, dm_color_text, dm_duplex_text, print_pages_text, print_moneys, filepages_text, filesizes, iip);
            // The reply is JSON; state "yes" is success, anything else puts msg in front of the
            // user.
            string state = Json.GetFieldValue("state", json);
            string msg = Json.GetFieldValue("msg", json);
            if (state.Equals("yes"))
            {
                // Only the upload id and order_sn are copied from the reply; the other fields keep
                // the values built above.
                order = Json.GetOrder(json);
                Work.order.upload.id = order.upload.id;
                Work.order.order_sn = order.order_sn;
            }
            else
            {
                message_text = msg;
                status = -1;
                return;
            }

            //准备请求微信的参数
            out_trade_no = Work.order.order_sn;
            // Yuan to cents, rounded by F0: 1.5 gives "150".
            total_fee = (Work.order.order_amount * 100).ToString("F0");
            if (out_trade_no != "" && total_fee != "")
            {
                url += "host=" + Work.host_id + "&out_trade_no=" + out_trade_no + "&total_fee=" + total_fee;
                // Print settings are appended only when all five are nonzero.
                if (dm_color != 0 && dm_duplex != 0 && dm_paper_size != 0 && dm_copies != 0 && filepages != 0)
                {
                    url += "&dm_color=" + dm_color + "&dm_duplex=" + dm_duplex + "&dm_paper_size=" + dm_paper_size + "&dm_copies=" + dm_copies + "&filepages=" + filepages;
                }
            }

            //请求微信支付二维码
            for (int i = 6; i < 40; i++)
            {
                // Tries QR versions 6 through 39 in turn; a version too small for the URL throws,
                // is logged and the next is tried. The first success breaks out. If all fail,
                // qrcode_path stays empty and polling still runs.
                try
                {
                    QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
                    qrCodeEncoder.QRCodeVersion = i;
                    Bitmap map = qrCodeEncoder.Encode(url, System.Text.Encoding.UTF8);
                    // The same file name is overwritten for each order.
                    map.Save(Tool.GetFilePath("~tmpqrcode.jpg"));
                    map.Dispose();
                    // The path is published only after Save, so the timer never loads a
                    // half-written file.
                    qrcode_path = Tool.GetFilePath("~tmpqrcode.jpg");
                }
                catch (Exception ex)
                {
                    Tool.Log(Work.logFile, "error", "GetWeixinPayStatus", ex.Message.ToString());
                    continue;
                }
                break;
            }

            //===============================check=========================
            while (true)
            {
                try
                {
                    // Closing the form ends polling on the next pass.
                    if (isExit)
                    {
                        break;
                    }
                    // Once a final status is set, the loop stops and the timer performs the exit.
                    if (status == 1 || status == 9)
                    {
                        break;
                    }

                    if (!out_trade_no.Equals(""))
                    {
                        //请求微信支付状态
                        json = Work.GetWeixinPayStatus(out_trade_no);
                        state = Json.GetFieldValue("state", json);
                        // State "1" means paid, "503" means cancelled, and anything else means
                        // still waiting.
                        if (state.Equals("1"))
                        {
                            //支付成功
                            Tool.Log(Work.logFile, "info", "GetWeixinPayStatus", json);
                            // status is set before SetPrinterState, so the timer may begin the
                            // exit while the paid order is being reported.
                            status = 1;
                            Work.SetPrinterState(Work.order.upload.id.ToString(), "", Work.order.order_amount.ToString("F2"), "F0", Work.order.upload.dm_color.ToString(), Work.order.upload.dm_duplex.ToString(), Work.order.upload.dm_paper_size.ToString(), Work.order.upload.dm_copies.ToString(), Work.order.upload.print_pages.ToString());
                        }
                        else if (state.Equals("503"))
                        {
                            //取消订单
                            Tool.Log(Work.logFile, "info", "GetWeixinPayStatus", json);
                            status = 9;
                        }
                        else
                        {
                            //等待支付中
                            Tool.Log(Work.logFile, "info", "GetWeixinPayStatus", json);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and polling continues.
                    Tool.Log(Work.logFile, "error", "GetWeixinPayStatus", ex.Message.ToString());
                }
                // Polls every 500 ms with no count limit; only close or a final status ends it.
                Thread.Sleep(500);
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The only signal to the worker thread.
            isExit = true;
        }

        //==================================================================
        //检查office份数设置为生效
        private void FitOfficeCopys()
        {
            try
            {
                // Skipped when IsOfficeForceSetCopyCount returns 1.
                if (Work.IsOfficeForceSetCopyCount() != 1)
                {
                    int num = Work.GetOfficeNumber();
                    if (num > 0)
                    {
                        Process process = new Process();
                        ProcessStartInfo info = new ProcessStartInfo();
                        info.WindowStyle = ProcessWindowStyle.Hidden;  //窗口设为隐藏
                        info.FileName = @"taskkill";  //启动程序
                        // /F forces termination and /T includes child processes, so open Word
                        // documents close without saving.
                        info.Arguments = @"/IM winword.exe /F /T";  //启动参数
                        // The runas verb asks for elevation; a declined prompt throws and lands in
                        // the catch.
                        info.Verb = "runas";  //以管理员权限启动
                        process.StartInfo = info;
                        process.Start();
                        // Blocks the UI thread until taskkill ends; this runs at the end of
                        // Form1_Load.
                        process.WaitForExit();
                        process.Close();
                    }
                }
            }
            catch (Exception e1)
            {
                Tool.Log(Work.logFile, "error", "FitOfficeCopys", e1.Message.ToString());
            }
        }

        //==================================================================
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when this form set it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out the fixed dialog and wires the Load and FormClosed handlers; the window stays
        /// on top and centred.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.label1 = new Label();
            this.pictureBox_qrcode = new PictureBox();
            this.label_pay = new Label();
            this.label_filename = new Label();
            this.label_timeCount = new Label();
            this.label_filepages = new Label();
            this.label_dm_duplex = new Label();
            this.label_dm_color = new Label();
            this.label_dm_paper_size = new Label();
            this.label_dm_copies = new Label();
            this.groupBox1 = new GroupBox();
            this.label_total_fee = new Label();
            ((ISupportInitialize)(this.pictureBox_qrcode)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)(134));
            this.label1.ForeColor = Color.Red;
            this.label1.Location = new Point(214, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(239, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "请扫描支付以下订单，提交打印。";
            //
            // pictureBox_qrcode
            //
            this.pictureBox_qrcode.BackgroundImageLayout = ImageLayout.Center;
            this.pictureBox_qrcode.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox_qrcode.Location = new Point(338, 40);
            this.pictureBox_qrcode.Name = "pictureBox_qrcode";
            this.pictureBox_qrcode.Size = new Size(300, 300);
            this.pictureBox_qrcode.TabIndex = 1;
            this.pictureBox_qrcode.TabStop = false;
            //
            // label_pay
            //
            this.label_pay.AutoSize = true;
            this.label_pay.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, (byte)(134));
            this.label_pay.ForeColor = Color.Red;
            this.label_pay.Location = new Point(415, 349);
            this.label_pay.Name = "label_pay";
            this.label_pay.Size = new Size(161, 12);
            this.label_pay.TabIndex = 2;
            this.label_pay.Text = "请用微信扫描上方的二维码";
            //
            // label_filename
            //
            this.label_filename.Font = new Font("宋体", 10.5F, FontStyle.Bold, GraphicsUnit.Point, (byte)(134));
            this.label_filename.Location = new Point(33, 66);
            this.label_filename.Name = "label_filename";
            this.label_filename.Size = new Size(272, 42);
            this.label_filename.TabIndex = 3;
            this.label_filename.Text = "文件名";
            //
            // label_timeCount
            //
            this.label_timeCount.AutoSize = true;
            this.label_timeCount.Location = new Point(126, 349);
            this.label_timeCount.Name = "label_timeCount";
            this.label_timeCount.Size = new Size(53, 12);
            this.label_timeCount.TabIndex = 4;
            this.label_timeCount.Text = "90秒后自动关闭";
            //
            // label_filepages
            //
            this.label_filepages.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)(134));
            this.label_filepages.Location = new Point(33, 110);
            this.label_filepages.Name = "label_filepages";
            this.label_filepages.Size = new Size(272, 17);
            this.label_filepages.TabIndex = 5;
            this.label_filepages.Text = "总页数：";
            //
            // label_dm_duplex
            //
            this.label_dm_duplex.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)(134));
            this.label_dm_duplex.Location = new Point(33, 138);
            this.label_dm_duplex.Name = "label_dm_duplex";
            this.label_dm_duplex.Size = new Size(272, 17);
            this.label_dm_duplex.TabIndex = 5;
            this.label_dm_duplex.Text = "单双面：";
            //
            // label_dm_color
            //
            this.label_dm_color.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)(134));
            this.label_dm_color.Location = new Point(33, 164);
            this.label_dm_color.Name = "label_dm_color";
            this.label_dm_color.Size = new Size(272, 17);
            this.label_dm_color.TabIndex = 5;
            this.label_dm_color.Text = "是否彩色";
            //
            // label_dm_paper_size
            //
            this.label_dm_paper_size.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)(134));
            this.label_dm_paper_size.Location = new Point(33, 192);
            this.label_dm_paper_size.Name = "label_dm_paper_size";
            this.label_dm_paper_size.Size = new Size(272, 17);
            this.label_dm_paper_size.TabIndex = 5;
            this.label_dm_paper_size.Text = "纸张大小：";
            //
            // label_dm_copies
            //
            this.label_dm_copies.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)(134));
            this.label_dm_copies.Location = new Point(33, 224);
            this.label_dm_copies.Name = "label_dm_copies";
            this.label_dm_copies.Size = new Size(272, 17);
            this.label_dm_copies.TabIndex = 5;
            this.label_dm_copies.Text = "打印份数：";
            //
            // label_total_fee
            //
            this.label_total_fee.AutoSize = true;
            this.label_total_fee.Font = new Font("宋体", 21.75F, FontStyle.Bold, GraphicsUnit.Point, (byte)(134));
            this.label_total_fee.ForeColor = Color.Red;
            this.label_total_fee.Location = new Point(59, 253);
            this.label_total_fee.Name = "label_total_fee";
            this.label_total_fee.Size = new Size(137, 29);
            this.label_total_fee.TabIndex = 2;
            this.label_total_fee.Text = "200.00元";
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.label_total_fee);
            this.groupBox1.Location = new Point(22, 31);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(294, 309);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "正在打印的文61111件";
            //
            // Form1
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(666, 395);
            this.Controls.Add(this.label_dm_copies);
            this.Controls.Add(this.label_dm_paper_size);
            this.Controls.Add(this.label_dm_color);
            this.Controls.Add(this.label_dm_duplex);
            this.Controls.Add(this.label_filepages);
            this.Controls.Add(this.label_timeCount);
            this.Controls.Add(this.label_filename);
            this.Controls.Add(this.label_pay);
            this.Controls.Add(this.pictureBox_qrcode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ZenlaLin print ui";
            this.TopMost = true;
            this.FormClosed += new FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new EventHandler(this.Form1_Load);
            ((ISupportInitialize)(this.pictureBox_qrcode)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
