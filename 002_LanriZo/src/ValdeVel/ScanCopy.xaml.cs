/*
 * Lets the user scan a document through the WIA acquire dialog, saves the scan as bmp\scanning.jpg
 * under the application startup folder and shows it in image1. The saved path is kept in
 * printerFile. COPY closes the window only once a scan exists, while BACK_HOME closes it
 * regardless.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using MoonPdfLib;
using WIA;

namespace ValdeVel
{
    /// <summary>
    /// ScanCopy.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCopy : Window
    {
        /// <summary>
        /// Stays empty until a scan has been saved. COPY uses it as the sign that there is
        /// something to copy.
        /// </summary>
        public string printerFile = "";

        public ScanCopy()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closed(object sender, EventArgs e)
        {

        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //扫描
        private void SCAN_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult scanRes = MessageBox.Show("是否要扫描复印件？","扫描窗口",MessageBoxButton.YesNo,MessageBoxImage.Question);
            if(scanRes != MessageBoxResult.Yes)
            {
                return;
            }

            WIA.ImageFile scannedImage;
            scannedImage=Scan();
            if(scannedImage!=null)
            {
                string filename = System.Windows.Forms.Application.StartupPath + "\\bmp\\scanning.jpg";
                // The previous scan is removed so the same file name can be written again.
                File.Delete(filename);

                scannedImage.SaveFile(filename);
                this.printerFile = filename;
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                // The file is read fully and not taken from the image cache, so a rescan saved
                // under the same name shows the new page and leaves the file unlocked.
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmap.UriSource = new Uri(filename, UriKind.RelativeOrAbsolute);
                bitmap.EndInit();
                this.image1.Source = bitmap;
            }
        }

        /// <summary>
        /// Returns null when the WIA COM call throws, and SCAN_Click then keeps the previous image
        /// and printerFile.
        /// </summary>
        public ImageFile Scan()
        {
            ImageFile imgFile;
            try
            {
                CommonDialog dialog = (CommonDialog)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("{850D1D11-70F3-4BE5-9A11-77AA6B2BB201}")));

                imgFile = dialog.ShowAcquireImage(WiaDeviceType.ScannerDeviceType, WiaImageIntent.ColorIntent, WiaImageBias.MaximizeQuality, "{00000000-0000-0000-0000-000000000000}", false, true, false);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                imgFile = null;
            }
            return imgFile;
        }

        private void COPY_Click(object sender, RoutedEventArgs e)
        {
            // Closing only after a scan lets the caller rely on printerFile being set when the
            // window closes this way.
            if(!this.printerFile.Equals(""))
            {
                this.Close();
            }
        }
    }//Class
}//Ns
