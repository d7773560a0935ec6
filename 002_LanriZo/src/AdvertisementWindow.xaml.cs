/*
 * Plays advertisement media in a loop until user input, a scanned code or a host work order closes
 * the window. On load it starts a one-second WinForms timer, fetches the ad at advertisement_index
 * from Work and plays its down_path; a missing ad, id 0 or empty path closes the window at once.
 * When a clip ends it waits that ad's play time while pumping messages, loads the next ad and
 * reports its play count on a background thread. Mouse or touch closes the window, as does Enter
 * after at least 12 typed characters or a timer tick that finds a work order with a print code,
 * which ends up in keyboard_input.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanriZo
{
    /// <summary>
    /// AdvertisementWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AdvertisementWindow : Window
    {


        /// <summary>
        /// A WinForms timer raises Tick on the creating UI thread, so the handler can touch
        /// mediaShow and call Close without the dispatcher.
        /// </summary>
        private System.Windows.Forms.Timer Timer1=new System.Windows.Forms.Timer();

        private Advertisement advertisement = new Advertisement();

        /// <summary>
        /// Index into Work.advertisementList; it wraps to 0 once it reaches the list count, e.g.
        /// count 3 and index 3 gives 0.
        /// </summary>
        public int advertisement_index = 0;
        private int timeCount = 0;
        private double mediaPosition = 0;

        /// <summary>
        /// Holds typed characters, or the print code copied in by the timer before closing.
        /// </summary>
        public string keyboard_input = "";

        public AdvertisementWindow()
        {
            InitializeComponent();

            // Manual behavior means nothing plays until Play is called, as Window_Loaded and the
            // MediaEnded handler do.
            mediaShow.LoadedBehavior = System.Windows.Controls.MediaState.Manual;

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            timeCount++;

            mediaPosition = mediaShow.Position.TotalSeconds;//获取该时间节点

            if (timeCount % 1 == 0)
            {
                if (Work.hostWorkOrder.order_id > 0)
                {
                    if (!Work.hostWorkOrder.upload.print_code.Equals(""))
                    {
                        // Any multifile_id other than "0" overrides print_code, so keyboard_input
                        // receives the multifile id instead.
                        if (!Work.hostWorkOrder.upload.multifile_id.Equals("0"))
                        {
                            Work.hostWorkOrder.upload.print_code = Work.hostWorkOrder.upload.multifile_id;
                        }
                        //关闭窗体
                        keyboard_input = Work.hostWorkOrder.upload.print_code;
                        // Closing raises Window_Closed, which disposes the timer so no further
                        // ticks arrive.
                        this.Close();
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Timer1.Tick += new System.EventHandler(timer1_Tick);
            Timer1.Enabled = true;
            // One tick per 1000 ms, so a new work order is noticed within about a second.
            Timer1.Interval = 1000;
            Timer1.Start();

            try
            {

                // With an empty list the index still becomes 0 and ShowAdvertisement(0) is called;
                // a null result closes the window below.
                if (advertisement_index >= Work.advertisementList.Count)
                {
                    advertisement_index = 0;
                }

                advertisement = Work.ShowAdvertisement(advertisement_index);

                if (advertisement == null)
                {
                    this.Close();
                    return;
                }

                if (advertisement.advertisement_id == 0 || string.IsNullOrEmpty(advertisement.down_path))
                {
                    this.Close();
                    return;
                }

                mediaShow.Source = new Uri(advertisement.down_path);

                mediaShow.Play();  

            }
            catch (Exception ex)
            {
                // Failures are only logged; the window stays open and the timer keeps checking for
                // orders.
                Tool.Log(Work.logFile, "AdvertisementWindow Window_Loaded ", "error ", ex.Message.ToString());
            }

        }

        

        private void Window_Closed(object sender, EventArgs e)
        {
            Timer1.Dispose();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_TouchUp(object sender, TouchEventArgs e)
        {
            Close();
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            try
            {
                //先播放完整视频和广告播放时长后跳转下一个广告
                advertisement_index++;         //播放下一个广告
                if (advertisement_index >= Work.advertisementList.Count)
                {
                    advertisement_index = 0;
                }

                // The loop below pumps messages every 500 ms until the sleeper thread clears
                // is_wait through the dispatcher; a play time of 5 gives roughly a 5-second pause
                // after the clip ends.
                var is_wait = true;

                new System.Threading.Thread(() =>
                {
                    // advertisement still refers to the clip that just ended, so its own play time
                    // sets the pause.
                    System.Threading.Thread.Sleep(advertisement.advertisement_play_time * 1000);

                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        is_wait = false;
                    }));

                }).Start();

                while (is_wait)
                {
                    System.Windows.Forms.Application.DoEvents();

                    System.Threading.Thread.Sleep(500);//线程暂停
                }

                advertisement = Work.ShowAdvertisement(advertisement_index);

                if (advertisement == null)
                {
                    return;
                }

                if (advertisement.advertisement_id == 0)
                {
                    return;
                }

                // A null or empty path falls back to the bundled media file instead of being
                // rejected as in Window_Loaded.
                if (advertisement.down_path == null)
                {
                    advertisement.down_path = Tool.GetFilePath("media/d.swf");
                }

                if (advertisement.down_path.Equals(""))
                {
                    advertisement.down_path = Tool.GetFilePath("media/d.swf");
                }

                //先播放完整视频和广告播放时长后跳转下一个广告
                mediaShow.Source = new Uri(advertisement.down_path);
                
                ((MediaElement)sender).Stop();
                ((MediaElement)sender).Play();

                ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));

                // Counts a play for the newly loaded ad off the UI thread, since
                // ViewHostAdvertisement runs synchronously inside AdvertisementView.
                AdvertisementViewThread();
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "AdvertisementWindow Window_Loaded ", "error ", ex.Message.ToString());
            }
        }

        private void mediaShow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void mediaShow_TouchUp(object sender, TouchEventArgs e)//释放
        {
            Close();
        }

        private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string input = e.Text;

            // 处理返回值
            if (input.Equals("\r"))
            {
                // Enter after 12 or more characters closes the window with them kept in
                // keyboard_input; shorter input, e.g. 8 digits, is discarded.
                if (keyboard_input.Length >= 12)
                {
                    Close();
                }
                else
                {
                    keyboard_input = "";
                }

            }
            else
            {
                keyboard_input += input;
            }
        }


        public void AdvertisementViewThread()
        {

            System.Threading.Thread viewThread = new System.Threading.Thread(AdvertisementView);
            viewThread.Start();
        }

        public void AdvertisementView()
        {
            if (advertisement != null)
            {
                // Sends the id as a string with "play_count" naming the counter to update.
                Work.ViewHostAdvertisement(advertisement.advertisement_id.ToString(), "play_count");
            }
        }




    }
}
