using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace LanriZo
{
    /// <summary>
    /// WebBrowse.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowse : Window
    {
        
        public String url = "";
        public int state = 0;
        public WebBrowse()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.webBrowser1.Navigate(url);
        }


        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Any navigation whose address does not contain the configured url, ignoring case, is
        /// cancelled and replaced by a new navigation to url, so the browser stays on that one page.
        /// The url is compared in the same written form as the browser's address (escapes, a
        /// trailing slash), so navigating to url itself passes.
        /// </summary>
        private void webBrowser1_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            String currentUrl = e.Uri.ToString().ToLower();
            if (currentUrl.IndexOf(new Uri(url).ToString().ToLower()) < 0)
            {
                e.Cancel = true;
                this.webBrowser1.Navigate(url);
            }
        }

        /// <summary>
        /// Silent is set again after each navigation, because the ActiveX object may not exist
        /// before the first one.
        /// </summary>
        private void webBrowser1_Navigated(object sender, NavigationEventArgs e)
        {
            this.SuppressScriptErrors(this.webBrowser1, true);
        }
        /// <summary>
        /// Sets Silent on the ActiveX browser held in the private field _axIWebBrowser2 through
        /// reflection, so script error dialogs are hidden. It does nothing if the field or its
        /// value is missing.
        /// </summary>
        public void SuppressScriptErrors(WebBrowser wb, bool hide)
        {
            System.Reflection.FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fi == null)
                return;

            Object browser = fi.GetValue(wb);
            if (browser == null)
                return;

            browser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, browser, new object[] { hide });
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }
    }
}
