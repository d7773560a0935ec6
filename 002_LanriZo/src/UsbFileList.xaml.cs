/*
 * Shows the files of a USB stick, or of a folder named in the configuration, in a list box, and
 * runs the chosen file through preview, print settings, local copy, order registration, payment
 * and printing. A hook on the window's message source receives WM_DEVICECHANGE: an arrival lists
 * the first removable drive, and a completed removal clears the list. Choosing a folder row
 * refills the list through UsbToListView and UsbToListData. Choosing a file row calls FileToPrint,
 * which opens its dialogs over a background window and waits on worker threads while still pumping
 * messages. A one-second timer closes the window after colseCount idle ticks; close_status pauses
 * that countdown while printing, and usbDrive and isExitUsb carry the shown drive and whether it
 * has gone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Timer = System.Windows.Forms.Timer;
using Window = System.Windows.Window;
using PrintUI;

namespace LanriZo
{
    /// <summary>
    /// UsbFileList.xaml 的交互逻辑
    /// </summary>
    public partial class UsbFileList
    {
        /// <summary>
        /// USB, WM_DEVICECHANGE 设备状态改变的消息
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219;

        /// <summary>
        /// USB, 检测到新的USB设备，即插入USB设备
        /// </summary>
        public const int DBT_DEVICEARRIVAL = 0x8000;

        /// <summary>
        /// USB, 配置已取消
        /// </summary>
        public const int DBT_CONFIGCHANGECANCELED = 0x0019;

        /// <summary>
        /// USB, 配置改变
        /// </summary>
        public const int DBT_CONFIGCHANGED = 0x0018;

        /// <summary>
        /// USB, 自定义事件
        /// </summary>
        public const int DBT_CUSTOMEVENT = 0x8006;

        /// <summary>
        /// USB, 请求删除设备
        /// </summary>
        public const int DBT_DEVICEQUERYREMOVE = 0x8001;

        /// <summary>
        /// USB, 请求删除被拒绝
        /// </summary>
        public const int DBT_DEVICEQUERYREMOVEFAILED = 0x8002;

        /// <summary>
        /// USB, 设备完成删除
        /// </summary>
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        /// <summary>
        /// USB, 设备已经被卸载
        /// </summary>
        public const int DBT_DEVICEREMOVEPENDING = 0x8003;

        /// <summary>
        /// USB, 删除设备
        /// </summary>
        public const int DBT_DEVICETYPESPECIFIC = 0x8005;

        /// <summary>
        /// 设备发生了改变
        /// </summary>
        public const int DBT_DEVNODES_CHANGED = 0x0007;

        /// <summary>
        /// 请求改变设备配置
        /// </summary>
        public const int DBT_QUERYCHANGECONFIG = 0x0017;

        /// <summary>
        /// 用户定义
        /// </summary>
        public const int DBT_USERDEFINED = 0xFFFF;
        /// <summary>
        /// Access rights ORed together when EXIT_SAVE_Click opens the volume. GENERIC_READ is uint
        /// because its top bit is set, so it would not fit a positive int.
        /// </summary>
        public const uint GENERIC_READ = 0x80000000;
        public const int GENERIC_WRITE = 0x40000000;
        /// <summary>
        /// Share flags passed with the access rights, so the volume can be opened while other
        /// handles on it are still open.
        /// </summary>
        public const int FILE_SHARE_READ = 0x00000001;
        public const int FILE_SHARE_WRITE = 0x00000002;

        /// <summary>
        /// Control code sent through DeviceIoControl on the opened volume handle to eject its
        /// medium.
        /// </summary>
        public const  int  IOCTL_STORAGE_EJECT_MEDIA = 0x2D4808;
        /// <summary>
        /// Maps a window handle to the ID of the process that owns it; KillProcess uses it to find
        /// the process behind an Excel window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr Hwnd, out int PID);
        
        /// <summary>
        /// Opens the "\\.\X:" volume path in EXIT_SAVE_Click and returns the handle that
        /// DeviceIoControl and CloseHandle then use.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr CreateFile(
            string lpFileName,
            uint dwDesireAccess,
            uint dwShareMode,
            IntPtr SecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile
         );

        /// <summary>
        /// Sends the eject control code with no input or output buffers. Its bool result alone
        /// decides which message the eject button shows.
        /// </summary>
        [DllImport("Kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool DeviceIoControl(
            IntPtr hDevice,       // handle to device
            uint dwIoControlCode,  // IOCTL弹出设备
            IntPtr lpInBuffer,   // input data buffer
            uint nInBufferSize,  // size of input data buffer
            IntPtr lpOutBuffer,  // output data buffer
            uint nOutBufferSize, // size of output data buffer
            out uint lpBytesReturned, // byte count
            IntPtr lpOverlapped  // overlapped information
        );

        /// <summary>
        /// Releases the volume handle. EXIT_SAVE_Click calls it whatever the eject result, before
        /// touching the UI.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        #region USB私有成员变量
        /// <summary>
        /// Status dialog used by FileToPrint and UsbPrint for "loading" and "printing" text. Those
        /// methods replace it with a fresh instance, and Window_Closed closes it and sets it to
        /// null.
        /// </summary>
        MessageDialog promptWindow = new MessageDialog();

        /// <summary>
        /// Item source of listBox1. Every navigation clears it and fills it again. Each row's Index
        /// must equal its position, because listBox1_SelectionChanged reads LVDatas[SelectedIndex]
        /// and the touch handler sets SelectedIndex from Index.
        /// </summary>
        private ObservableCollection<LVData> LVDatas = new ObservableCollection<LVData>();
        /// <summary>
        /// When set to a non-empty path before the window loads, Window_Loaded prints that file
        /// straight away and closes, without listing any drive.
        /// </summary>
        public string pcFile = "";
        /// <summary>
        /// Idle seconds before the window closes itself. The tick handler acts only when it is
        /// above zero, so 0 or less turns auto-close off.
        /// </summary>
        public int colseCount = 180;
        /// <summary>
        /// Idle tick counter, raised by one each second by timer1_Tick. Selection, mouse movement
        /// and the end of each print attempt set it back to 1.
        /// </summary>
        int timeCount = 0;
        /// <summary>
        /// WinForms timer started in Window_Loaded with a 1000 ms interval and disposed in
        /// Window_Closed.
        /// </summary>
        Timer Timer1 = new Timer();
        /// <summary>
        /// When true, the idle countdown runs. FileToPrint sets it to false on entry and back to
        /// true on every exit.
        /// </summary>
        bool close_status = true;
        /// <summary>
        /// True after an eject or a device removal, false after a device arrives. FileToPrint
        /// checks it after the preview and aborts if the drive has gone.
        /// </summary>
        bool isExitUsb=false;
        /// <summary>
        /// Running position given to each new row as its Index. UsbToListView resets it to 0 before
        /// each refill.
        /// </summary>
        int ListBoxItemIndex = 0;

        /// <summary>
        /// Drive root such as "E:\" from an arrival, or a configured folder path. EXIT_SAVE_Click
        /// builds the volume name from its first two characters.
        /// </summary>
        string usbDrive = "";
        /// <summary>
        /// Static helpers that turn a file path or an extension into a System.Drawing.Icon through
        /// ExtractIconEx. They try the file's own icon, then the icon registered for the file type.
        /// </summary>
        public static class GetSystemIcon
        {
            /// <summary>
            /// 通过文件名获取与文件关联的Icon
            /// </summary>
            /// <param name="fileName">文件名</param>
            /// <param name="isLarge">是否返回大图标</param>
            /// <returns>Icon</returns>
            public static Icon GetIconByFileName(string fileName, bool isLarge = true)
            {
                // 参数必须是全路径
                int[] phiconLarge = new int[1];
                // ExtractIconEx writes the first large and first small icon handles into element 0
                // of these one-element arrays. The path must be a full path.
                int[] phiconSmall = new int[1];
                // nIcons为1，表示我们只需要抽取指定图标文件的第一个图标。
                Win32.ExtractIconEx(fileName, 0, phiconLarge, phiconSmall, 1);

                // A zero handle means no icon could be taken from the file. The method then
                // returns null, so FileInfoWithIcon falls back to GetIconByFileType.
                IntPtr handle = new IntPtr(isLarge ? phiconLarge[0] : phiconSmall[0]);
                if (handle.ToString() == "0")
                {
                    return null;
                }
                // Wraps the native icon handle in an Icon object.
                return System.Drawing.Icon.FromHandle(handle);
            }

            /// <summary>
            /// 通过文件类型获取与文件关联的大图标
            /// </summary>
            /// <param name="fileType">文件类型如（'.doc'）</param>
            /// <returns>Icon</returns>
            public static Icon GetIconByFileType(string fileType, bool isLarge)
            {
                // A null or empty type gives null. Path.GetExtension returns an empty string for a
                // file without an extension, so such files end here.
                if (fileType == null || fileType.Equals(string.Empty))
                {
                    return null;
                }
                Microsoft.Win32.RegistryKey Reg;
                string filekey = null;
                string ICO_fileName = null;
                // The trailing backslash lets "shell32.dll,N" be appended straight after the
                // system directory to form a "path,index" string.
                string SystemDire = System.Environment.SystemDirectory + "\\";

                //如果类型是后缀名
                if (fileType[0] == '.')
                {
                    //通过HKEY_CLASSES_ROOT\.doc\DefaultIcon判断
                    Reg = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(fileType, false);
                    // The default value of the HKEY_CLASSES_ROOT key for the extension names the
                    // class key. That class key's DefaultIcon default value holds a "path,index"
                    // string.
                    if (Reg != null)
                    {
                        // If the extension key has no default value, filekey is null. The lookup
                        // below then opens just "\DefaultIcon", and if that fails the shell32
                        // fallback applies.
                        filekey = Reg.GetValue("") as string;
                        Reg.Close();
                        //获取DefaultIcon中的值 
                        Reg = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(filekey + "\\DefaultIcon", false);
                        // A missing DefaultIcon key leaves ICO_fileName null, which the fallback
                        // below fills in.
                        if (Reg != null)
                        {
                            ICO_fileName = Reg.GetValue("") as string;
                            Reg.Close();
                        }
                    }
                    //DefaultIcon不存在时，默认为系统文档图标
                    if (ICO_fileName == null)
                    {
                        // Fallback used when the registry gives no icon string: resource index 1
                        // of shell32.dll in the system directory.
                        ICO_fileName = SystemDire + "shell32.dll,1";
                    }
                }
                //如果类型为'文件夹'或其它可分配正确文件类型
                else
                {
                    //如果是文件夹
                    ICO_fileName = SystemDire + "shell32.dll,3";
                }
                // Splits "path,index" into its two parts; for example "C:\App\tool.exe,2" becomes
                // ["C:\App\tool.exe", "2"]. A string with no comma, or with more than one, fails
                // the length test below.
                string[] blocks = ICO_fileName.Split(',');

                //防止文件目录格式不正确，把格式化错误的排除
                if (blocks.Length != 2)
                {
                    // Any value that does not split into exactly two parts is replaced by the same
                    // shell32.dll index 1 fallback.
                    blocks = new string[2];
                    blocks[0] = SystemDire + "shell32.dll";
                    blocks[1] = "1";
                }
                Icon icon = null;
                // A non-numeric index makes int.Parse throw. The empty catch then returns null, as
                // it does for any other failure in this block.
                try
                {
                    //尝试获取文件图标
                    int[] phiconLarge = new int[1];
                    int[] phiconSmall = new int[1];
                    Win32.ExtractIconEx(blocks[0],
                                        int.Parse(blocks[1]),
                                        phiconLarge,
                                        phiconSmall,
                                        1);
                    IntPtr handle = new IntPtr(isLarge ? phiconLarge[0] : phiconSmall[0]);
                    icon = System.Drawing.Icon.FromHandle(handle);
                }
                catch { }
                return icon;
            }
        }

        //抽取图标类，调用操作系统接口函数
        private class Win32
        {
            /// <summary>
            /// Extracts nIcons icons, starting at nIconIndex, from an executable, DLL or icon file
            /// into the two handle arrays.
            /// </summary>
            [DllImport("shell32.dll", EntryPoint = "ExtractIconEx")]
            public static extern uint ExtractIconEx(
                string lpszFile,    //LPCTSTR
                int nIconIndex,     //int
                int[] phiconLarge,  //HICON
                int[] phiconSmall, //HICON
                uint nIcons       //UINT
            );
        }

        /// <summary>
        /// Builds a FileInfoWithIcon for each path, plus two ImageLists of 32×32 and 16×16 icons.
        /// Both lists grow by one image per path, so one index addresses the same file's icon in
        /// either list.
        /// </summary>
        private class FileInfoList
        {
            //文件信息和图标对象列表
            public List<FileInfoWithIcon> list;
            //存放文件图标的ImageList(32*32)
            public ImageList imageListLargeIcon;
            //存放文件图标的ImageList(16*16)
            public ImageList imageListSmallIcon;
            public FileInfoList(string[] filespath)
            {
                this.list = new List<FileInfoWithIcon>();
                this.imageListLargeIcon = new ImageList();
                this.imageListLargeIcon.ImageSize = new System.Drawing.Size(32, 32);
                this.imageListSmallIcon = new ImageList();
                this.imageListSmallIcon.ImageSize = new System.Drawing.Size(16, 16);
                foreach (string path in filespath)
                {
                    //构造一个带图标的对象
                    FileInfoWithIcon fiwi = new FileInfoWithIcon(path);
                    //添加入ImageLit并获取相应图标的索引（同时获取大、小图标用的索引）
                    imageListLargeIcon.Images.Add(fiwi.largeIcon);
                    imageListSmallIcon.Images.Add(fiwi.smallIcon);
                    // The index of the image just added is Count − 1. For example, the third path
                    // gets 2, valid in both image lists.
                    fiwi.iconIndex = imageListLargeIcon.Images.Count - 1;
                    this.list.Add(fiwi);
                }
            }
        }

        //文件信息和图标类
        private class FileInfoWithIcon
        {
            public FileInfo fileInfo;
            public Icon largeIcon;
            public Icon smallIcon;
            public int iconIndex;
            /// <summary>
            /// Resolves the large and small icons separately. Each one tries the file's own
            /// embedded icon first, then the icon registered for its extension.
            /// </summary>
            public FileInfoWithIcon(string path)
            {
                this.fileInfo = new FileInfo(path);
                this.largeIcon = GetSystemIcon.GetIconByFileName(path, true);
                if (this.largeIcon == null)
                {
                    this.largeIcon = GetSystemIcon.GetIconByFileType(Path.GetExtension(path), true);
                }
                this.smallIcon = GetSystemIcon.GetIconByFileName(path, false);
                if (this.smallIcon == null)
                {
                    this.smallIcon = GetSystemIcon.GetIconByFileType(Path.GetExtension(path), false);
                }
            }
        }

        /// <summary>
        /// One row of listBox1. Name is the shown text and Pic the icon file path. Url is the full
        /// path, Type is "0" for a printable file and "2" for a folder or parent row, and Index is
        /// the row's position in LVDatas.
        /// </summary>
        public class LVData //ListView的Binding类
        {
            private string mName;
            private string mPic;
            private string mUrl;
            private string mType;
            private int mIndex;
            public string Name { get => mName; set => mName = value; }
            public string Pic { get => mPic; set => mPic = value; }
            public string Url { get => mUrl; set => mUrl = value; }
            public string Type { get => mType; set => mType = value; }
            public int Index { get => mIndex; set => mIndex = value; }

        }

        #endregion
        /// <summary>
        /// Runs once a second. While close_status is true it closes the window once timeCount
        /// reaches colseCount; with 180, for example, 180 idle ticks close it. While close_status
        /// is false the count is held at 0, so the full countdown starts again after printing.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timeCount++;
            if (close_status)
            {
                if (colseCount > 0 && timeCount >= colseCount)
                {
                    Close();
                }
            }
            else
            {
                timeCount = 0;
            }
        }

        /// <summary>
        /// The HwndSource exists only once SourceInitialized fires. Hooking WndProc here lets the
        /// window receive the device-change messages that drive arrival and removal.
        /// </summary>
        private void win_SourceInitialized(object sender, EventArgs e)
        {
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }

        /// <summary>
        /// Subscribes to SourceInitialized before the window is shown, so the message hook is in
        /// place when the native window is created.
        /// </summary>
        public UsbFileList()
        {
            InitializeComponent();
            SourceInitialized += win_SourceInitialized;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The eject button stays hidden until a drive or folder is listed, so EXIT_SAVE_Click
            // never runs with an empty usbDrive from this path.
            EXIT_SAVE.Visibility = Visibility.Hidden;//初始化时都弹出禁止按钮不可点击
            // Hooks the idle tick and starts the one-second timer that drives auto-close.
            Timer1.Tick += new EventHandler(timer1_Tick);//窗体关闭计时
            Timer1.Enabled = true;
            Timer1.Interval = 1000;
            Timer1.Start();

            // In touch mode, TouchUp also calls the eject and back handlers. Both handlers take
            // RoutedEventArgs, so touch events fit them.
            if (Work.is_touch_mode == 1)
            {
                EXIT_SAVE.TouchUp += EXIT_SAVE_Click;
                BACK_HOME.TouchUp += BACK_HOME_Click;
            }

            // Applies layout for the screen and the optional fixed window size, then loads the QR
            // image, before any listing happens.
            ControlMarginMove();
            MakeSmallQrcode();

            #region 打开指定PC文件夹后打印
            // Direct-print mode: FileToPrint runs its whole modal chain, then the window closes.
            // The return skips the configured-folder scan.
            if (!pcFile.Equals(""))
            {
                FileToPrint(pcFile);
                Close();
                return;
            }
            #endregion

            // Reads keys usb1 to usb9 from section AppSet of conf/path.ini. The first value that
            // names an existing directory is listed and becomes usbDrive, and the loop stops
            // there. If none matches, the list stays empty until a device arrives.
            for (int i = 1; i < 10; i++)//自动打开主机一体机上的USB盘
            {
                string key = "usb" + i;
                string usb_path = Tool.ReadIniData("AppSet", key, "", Tool.GetFilePath("conf/path.ini"));
                if (usb_path != string.Empty&&Directory.Exists(usb_path))
                {
                    LVDatas.Clear();
                    label1.Content = "文件列表：" + usb_path;//原为usb,现在变成usb现有的文件
                    UsbToListView(usb_path);
                    listBox1.ItemsSource = LVDatas;
                    usbDrive = usb_path;
                    // A configured folder also shows the eject button, so ejecting uses the first
                    // two characters of that folder path as the drive.
                    EXIT_SAVE.Visibility = Visibility.Visible;
                    return;
                }
            }
        }

        /// <summary>
        /// Closes the status dialog and disposes the idle timer, so no tick runs after the window
        /// has closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (promptWindow != null)
            {
                promptWindow.SetColse();
                promptWindow = null;
            }
            Timer1.Dispose();
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BACK_HOME_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Window_Closed, which closes the status dialog and disposes the timer.
            Close();
        }
        /// <summary>
        /// 弹出U盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
       private void EXIT_SAVE_Click(object sender, RoutedEventArgs e)
        {
            // Takes the first two characters of the drive root, e.g. "E:\" gives "E:", so the
            // device path becomes "\\.\E:". Remove(2) throws if usbDrive is shorter than two
            // characters, so this needs a stick to have been shown first.
            string path = "\\\\.\\" + usbDrive.Remove(2); //移出的U盘盘符
            // Opens the volume for reading and writing while sharing reads and writes. Whether the
            // open or the eject fails, the result reaches the user through the bool from
            // DeviceIoControl.
            IntPtr drive = CreateFile(path,GENERIC_READ | GENERIC_WRITE,FILE_SHARE_READ| FILE_SHARE_WRITE, IntPtr.Zero , 0x3, 0 , IntPtr.Zero );
            uint bytesReturned;
            // Sends the eject request with no buffers. bytesReturned is required by the signature
            // but is not read afterwards.
            bool ntOk = DeviceIoControl(drive, (uint)IOCTL_STORAGE_EJECT_MEDIA, IntPtr.Zero, 0, IntPtr.Zero, 0, out bytesReturned, IntPtr.Zero);//弹出 
            // The handle is closed before the UI is updated, whether or not the eject succeeded.
            CloseHandle(drive);
            // On success the list, label and button go back to their empty state. isExitUsb is set
            // so that a preview still open in FileToPrint aborts once it is confirmed.
            if (ntOk)
            {
                label1.Content = "文件列表：" ;
                LVDatas.Clear();
                listBox1.ItemsSource = LVDatas;
                EXIT_SAVE.Visibility = Visibility.Hidden;
                isExitUsb = true;
                Work.ShowDialogWindow(Work.alert_title, "USB弹出成功！", null,110,1,60);
            }
            else
            {
                Work.ShowDialogWindow(Work.alert_title, "操作失败，请稍候重试！", null, 110, 1, 20);
            }
        }

        /// <summary>
        /// Handler with no body; it does nothing when called.
        /// </summary>
        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }


        /// <summary>
        /// Also fires when the list is cleared or SelectedIndex is set to -1 in code, so the -1
        /// guard stops those calls. A folder or parent row opens that path; a file row starts
        /// printing.
        /// </summary>
        private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            timeCount = 1;
            if (listBox1.SelectedIndex == -1)
            {
                return;
            }
            LVData lvData = LVDatas[listBox1.SelectedIndex];
            if (lvData.Type.Equals("2"))
            {
                string usb_path = lvData.Url;
                // The parent row's Url ends in a backslash. "E:\Docs\" splits into three parts and
                // loses the trailing backslash to become "E:\Docs". The root "E:\" splits into two
                // and stays as it is, so it remains a valid root path.
                if (usb_path.Split('\\').Length > 2 && lvData.Name.Equals(" ．．"))
                {
                    usb_path = lvData.Url.Remove(lvData.Url.Length-1);
                }
                // UsbToListData only appends, so the rows must be cleared before the new folder is
                // read.
                LVDatas.Clear();
                label1.Content = "文件列表：" + usb_path;//原为usb,现在变成usb现有的文件
                UsbToListView(usb_path);
                listBox1.ItemsSource = LVDatas;
            }
            else
            {
                
                // FileToPrint returns false when a step fails after the preview, and true when it
                // finishes or the preview or settings are not confirmed. Only true brings back the
                // eject button it hid.
                bool isPrint = FileToPrint(lvData.Url.ToString());
                if (isPrint)
                {
                    EXIT_SAVE.Visibility = Visibility.Visible;
                }
                // Clearing the selection lets the same file be picked again. The nested
                // SelectionChanged call this raises stops at the -1 guard.
                this.listBox1.SelectedIndex = -1;
                timeCount = 1;
            }
        }


        /// <summary> 
        /// 终止进程AppObject 
        /// </summary> 
        /// <param name="AppObject">对象</param> 
        static private void KillProcess(Microsoft.Office.Interop.Excel.Application AppObject)
        {
            // Uses the Excel application's window handle to find its process ID, then kills and
            // disposes that process. Any exception is swallowed.
            int lpdwProcessId = 0;
            IntPtr ptr = new IntPtr(AppObject.Hwnd);
            System.Diagnostics.Process process = null;
            try
            {
                GetWindowThreadProcessId(ptr, out lpdwProcessId);
                process = System.Diagnostics.Process.GetProcessById(lpdwProcessId);
                if (process != null)
                {
                    process.Kill();
                    process.Dispose();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        ///Window Procedure 
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param> 
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Always returns IntPtr.Zero and never sets handled, so WPF still processes every
            // message after this hook.
            try
            {
                if (msg == WM_DEVICECHANGE)
                {
                    // For WM_DEVICECHANGE, wParam holds the device event code. Only arrival and
                    // removal-complete change any state here.
                    switch (wParam.ToInt32())
                    {
                        case WM_DEVICECHANGE:
                            break;
                        case DBT_DEVICEARRIVAL:
                            // Lists the first drive, in GetDrives order, whose type is Removable,
                            // then breaks out of the scan. If no removable drive exists, nothing
                            // changes.
                            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                            foreach (System.IO.DriveInfo di in drives)
                            {
                                if (di.DriveType == System.IO.DriveType.Removable)
                                {
                                    usbDrive = di.Name;
                                    label1.Content = "U盘插入成功！\r\n文件列表："  + di.Name.ToString() + "现有的文件";//原为usb,现在变成usb现有的文件
                                    LVDatas.Clear();
                                    UsbToListView(di.Name);
                                    listBox1.ItemsSource = LVDatas;
                                    EXIT_SAVE.Visibility = Visibility.Visible;
                                    // Clearing isExitUsb lets FileToPrint continue past its check
                                    // for a removed drive.
                                    isExitUsb = false;
                                    break;
                                }
                            }
                            break;
                        // Any completed device removal clears the list, hides the eject button and
                        // sets isExitUsb. The code does not check which device was removed.
                        case DBT_DEVICEREMOVECOMPLETE:
                            label1.Content = "文件列表："  ;
                            LVDatas.Clear();
                            listBox1.ItemsSource = LVDatas;
                            EXIT_SAVE.Visibility = Visibility.Hidden;
                            isExitUsb = true;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                // Errors while handling a device message are only written to the console; the hook
                // still returns zero.
                Console.WriteLine(err.Message.ToString() + "U盘剔除失败");
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Appends rows in this order: a parent row when not at a drive root, then subfolders, then
        /// files. It resets ListBoxItemIndex first, but callers must clear LVDatas themselves. An
        /// exception, such as a missing device or denied access, ends the listing with the rows
        /// added so far.
        /// </summary>
        private void UsbToListView(string usb_path)
        {
            ListBoxItemIndex = 0;
            try
            {
                string[] parts = usb_path.Split('\\');
                // Roots like "E:\" are three characters long, so they get no parent row. "E:\Docs"
                // has more than three characters and a backslash, so its parent row points to
                // "E:\".
                if(usb_path.Length > 3&&parts.Length>1)
                {
                    //添加返回上级<==
                    string[] parent = { usb_path.Substring(0, usb_path.LastIndexOf("\\") + 1) };
                    // The parent path ends in a backslash, so its name part is empty.
                    // UsbToListData turns it into the " ．．" row.
                    UsbToListData(parent);
                }
                //读取文件夹
                string[] dirs = Directory.GetDirectories(usb_path);
                UsbToListData(dirs);

                //读取文件
                string[] files = Directory.GetFiles(usb_path);
                UsbToListData(files);
            }
            catch (Exception err)
            {
                Console.Write(err.Message.ToString());
            }
        }

        /// <summary>
        /// 添加文件到列表
        /// </summary>
        private void  UsbToListData(string[] files)
        {
            // Turns full paths into rows, skipping system folders and names it cannot classify.
            // Rows are numbered from ListBoxItemIndex, so it depends on UsbToListView having reset
            // that counter.
            try
            {
                foreach (string file in files)
                {
                    // An empty path ends the whole call, so any later paths in the same array are
                    // not added.
                    if (file.Equals(""))
                    {
                        return;
                    }
                    // The text after the last backslash is the display name. For the parent path
                    // this is the empty string.
                    string fileName = file.Substring(file.LastIndexOf("\\") + 1);
                    string pic = "";
                    string url = file;
                    // The following test checks the lowercased path for each excluded system
                    // folder name. IndexOf <= 0 passes when a name is absent; it would also pass a
                    // name found at position 0, which a full path cannot start with.
                    string type = "";
                    //排除临时文件
                    if (file.ToLower().IndexOf(".trashes")<= 0&&file.ToLower().IndexOf(".fseventsd") <= 0&&
                        file.ToLower().IndexOf(".spotlight-v100") <= 0&&file.ToLower().IndexOf("system volume information") <= 0)
                    {
                        //word
                        if (file.ToLower().EndsWith(".docx") || file.ToLower().EndsWith(".doc"))
                        {
                            // Extensions are matched on the lowercased path, so ".DOCX" counts as
                            // Word. Each printable type gets Type "0" and an icon file from
                            // css\image under the application path.
                            pic = Tool.GetFilePath("") + "css\\image\\word.ico";
                            type = "0";
                        }
                        else if (file.ToLower().EndsWith(".xlsx") || file.ToLower().EndsWith(".xls"))
                        {
                            pic = Tool.GetFilePath("") + "css\\image\\excel.ico";
                            type = "0";
                        }
                        else if (file.ToLower().EndsWith(".ppt") || file.ToLower().EndsWith(".pptx"))
                        {
                            pic = Tool.GetFilePath("") + "css\\image\\ppt.ico";
                            type = "0";
                        }
                        // pdf
                        else if (file.ToLower().EndsWith(".pdf"))
                        {
                            pic = Tool.GetFilePath("") + "css\\image\\pdf.ico";
                            type = "0";
                        }
                        // jpg
                        else if (file.ToLower().EndsWith(".jpg") || file.ToLower().EndsWith(".jpeg") || file.ToLower().EndsWith(".png"))
                        {
                            pic = Tool.GetFilePath("") + "css\\image\\photo.ico";
                            type = "0";
                        }
                        // 文件夹
                        else
                        {
                            // An entry with no recognised extension is listed as a folder only if
                            // its name has no dot and no "$" (the parent entry has an empty name).
                            // Anything else is skipped.
                            if (!fileName.ToLower().Contains(".")&&!fileName.ToLower().Contains("$"))
                            {   
                                // Type "2" marks the row as a folder, so selecting it navigates
                                // instead of printing.
                                pic = Tool.GetFilePath("") + "css\\image\\Directory.ico";
                                type = "2";
                            }
                            else
                            {
                                continue;
                            }
                        }
                        // The empty name of the parent row becomes " ．．" with full-width dots.
                        // listBox1_SelectionChanged compares against this exact text when it
                        // strips the trailing backslash.
                        if (fileName.Equals(""))
                        {
                            pic = Tool.GetFilePath("") + "css\\image\\aunt.ico";
                            type = "2";
                            fileName = " ．．";
                        }
                            // Index takes the running counter. Because the list was cleared and
                            // the counter reset first, it equals the row's position in LVDatas.
                            LVDatas.Add(new LVData()
                        {
                            Name = fileName,
                            Pic = pic,
                            Url = url,
                            Type = type,
                            Index = ListBoxItemIndex
                        });
                        ListBoxItemIndex++;
                    }
                }
            }

            catch (Exception err)
            {
                // Errors are written to the console. Rows already appended stay in the list.
                Console.Write(err.Message.ToString());
            }
        }

        /// <summary>
        /// Runs the full USB print flow: preview, print settings, MD5-suffixed local copy, building
        /// Work.order, paper and ink checks, printer choice, PDF size, API registration, QR
        /// payment, orientation, printing, state report and cleanup. Each failure after the preview
        /// shows a message, closes the background window, restores the idle countdown and returns
        /// false.
        /// </summary>
        private bool FileToPrint(string filePath)
        {
            // Pauses the idle countdown: with close_status false, timer1_Tick holds timeCount at 0
            // while the dialogs are open.
            close_status = false;
            EXIT_SAVE.Visibility = Visibility.Hidden;
            bool is_wait = true;
            // The background window is shown first and owns each modal dialog that follows. It is
            // closed on every exit from this method.
            BgWindow bd = new BgWindow();
            bd.Show();
            //第一步：弹出浏览页预览
            FileBrowse fileBrowse = new FileBrowse();
            fileBrowse.Owner = bd;
            fileBrowse.type = "USB";
            fileBrowse.filePath = filePath;
            fileBrowse.colseCount = 360;
            fileBrowse.ShowDialog();
            // Any preview status other than 1 skips the whole flow and falls through to the end,
            // which returns true.
            if (fileBrowse.status == 1)//成功确认
            {
                // The drive was ejected or removed while the preview was open, so the file can no
                // longer be read from it.
                if (isExitUsb)
                {
                    Work.ShowDialogWindow(Work.alert_title, "输出打印错误,请重新插拔U盘！", null, 110, 1, 20);
                    timeCount = 1;
                    close_status = true;
                    bd.Close();
                    bd = null;
                    return false;
                }
                //第二步：设置打印参数
                PrintSet printSet = new PrintSet();
                printSet.Owner = bd;
                printSet.type = "";
                printSet.filePath = fileBrowse.filePath;
                printSet.browsePath = fileBrowse.browsePath;
                printSet.pageNumber = fileBrowse.pdfPageCount;
                printSet.colseCount = 60;
                printSet.ShowDialog();

                #region 添加MD5
                // "report.pdf" becomes "report_" + MD5 of "report" + ".pdf". A name with no dot
                // makes Substring throw; the error is logged and the name is kept unchanged. This
                // rename runs before the settings status is checked.
                try
                {
                    string old_name = fileBrowse.fileName;
                    string title = old_name.Substring(0, old_name.LastIndexOf("."));
                    string ext = old_name.Substring(old_name.LastIndexOf("."));
                    string md5 = Work.MakePcHookMD5(title, Work.pc_hook_md5_key);
                    fileBrowse.fileName = title + "_" + md5 + ext;
                }
                catch (Exception e)
                {
                    Tool.Log(Work.logFile, "USB", "主机获取文件md5失败！", e.Message.ToString());
                }
                #endregion

                if (printSet.status == 1)//成功确认
                {
                    //第三步：下载文件
                    bool downPdfToLocal = false;
                    // The copy runs on a worker thread, which sets is_wait to false through
                    // Dispatcher.Invoke. The UI thread polls the flag every 500 ms and calls
                    // DoEvents between polls. downPdfToLocal is captured by the closure and read
                    // only after the loop ends.
                    new Thread(() =>
                    {
                        downPdfToLocal = Tool.FileCopy(fileBrowse.browsePath, Tool.GetFilePath("downupload") + "\\" + fileBrowse.fileName);
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            is_wait = false;
                        }), null);
                    }).Start();

                    while (is_wait)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(500);
                    }
                    // is_wait is set back to true so the next worker-and-poll wait in this method
                    // can reuse it.
                    is_wait = true;
                    if (!downPdfToLocal)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "复制文件失败，请重新选择文件！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        return false;
                    }

                    // From here on, browsePath names the local copy, which becomes down_path and
                    // then the file that is measured and printed.
                    printSet.browsePath = Tool.GetFilePath("downupload") + "\\" + fileBrowse.fileName;
                    #region 添加本地订单数据
                    // Replaces the shared static order. The nested upload initializer sets fields
                    // on the upload object the Order constructor creates. print_pages is an
                    // integer division: 12 pages over 3 copies gives 4. order_state 10 is below
                    // 20, so the payment step runs.
                    Work.order = new Order()
                    {
                        order_id = 1,
                        order_sn = "",
                        pay_sn = "",
                        goods_amount = printSet.moneyCount,
                        order_amount = printSet.moneyCount,
                        order_state = 10,
                        upload =
                        {
                            id = 1,
                            userid = 0,
                            username = "",
                            filename = printSet.fileName,
                            filetitle = printSet.fileName,
                            fileurl = printSet.filePath,
                            uptime = 0,
                            print_state = 0,
                            dm_orientation = 0,
                            dm_paper_size = printSet.dm_paper_size,
                            dm_copies = printSet.printCount,
                            dm_color = printSet.dm_color,
                            dm_duplex = printSet.dm_duplex,
                            print_pages = printSet.pageCount / printSet.printCount,
                            down_path = printSet.browsePath,
                            print_money = printSet.moneyCount,
                            filepages = printSet.pageNumber,
                            filesizes = (int)Tool.GetFileLength(printSet.filePath),
                        }
                    };
                    #endregion

                    // Paper is tracked only when paper_init_a4 is above zero and the paper is A4.
                    // With 50 sheets left and a 50-page job, 50 − 50 = 0 ≤ 0, so the job is
                    // refused.
                    if (Work.paper_init_a4 > 0 && (Work.paper_init_a4_count - Work.order.upload.print_pages) <= 0&& Work.order.upload.dm_paper_size == (int)DMPAPER.A4)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，A4打印纸不足，请添加纸张！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        return false;
                    }
                    // The ink check applies only when dm_color is 1 (black, the colour the count is
                    // taken for) and ink tracking is on, using the same "would reach 0 or less" rule.
                    if (Work.ink_init_black > 0 && (Work.ink_init_black_count - Work.order.upload.print_pages) <= 0 && Work.order.upload.dm_color == (int)DMCOLOR.DMCOLOR_MONOCHROME)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，墨盒余量不足，请添加墨盒！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        return false;
                    }

                    // The old status dialog is closed and a fresh one created, so each print
                    // attempt starts with a new dialog.
                    if (promptWindow != null)
                    {
                        promptWindow.SetColse();
                        promptWindow = new MessageDialog();
                    }
                    else
                    {
                        promptWindow = new MessageDialog();
                    }
                    promptWindow.SetContent("文档加载中...");
                    promptWindow.SetShowHide(false);
                    // Asks for a printer that matches size, colour and duplex. Null, or id 0 with
                    // use_null_status 0, means none is available. Values 1 to 6 map to specific
                    // messages; any other positive status shows no message but still aborts.
                    HostPrinter hostPrinter = WPrint.GetReadyPrinter(Work.order.upload.dm_paper_size, Work.order.upload.dm_color, Work.order.upload.dm_duplex);
                    if (hostPrinter == null)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，没有检测到可用的打印机！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        return false;
                    }
                    if (hostPrinter.hostprinter_id == 0 && hostPrinter.use_null_status == 0)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，没有检测到可用的打印机！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        return false;
                    }
                    if (hostPrinter.use_null_status > 0)
                    {
                        if (hostPrinter.use_null_status == 1)
                        {
                            Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩无可用打印机1！", null, 110, 1, 20);
                        }
                        else if (hostPrinter.use_null_status == 3)
                        {
                            Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张无可用打印机1！", null, 110, 1, 20);
                        }
                        else if (hostPrinter.use_null_status == 5)
                        {
                            Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张面数无可用打印机1！", null, 110, 1, 20);
                        }
                        else
                        {
                            if (hostPrinter.use_null_status == 2)
                                Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩无可用打印机2！", null, 110, 1, 20);
                            if (hostPrinter.use_null_status == 4)
                                Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张无可用打印机2！", null, 110, 1, 20);
                            if (hostPrinter.use_null_status == 6)
                                Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张面数无可用打印机2！", null, 110, 1, 20);
                        }
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        return false;
                    }
                    // Shows the status dialog with its loading text while the PDF is measured and
                    // the order is registered.
                    Work.ShowDialogWindow(Work.alert_title, "文档加载中...", promptWindow, 0, 0, 0);

                    #region 获取需要打印的pdf文件
                    string pdfPath = Work.order.upload.down_path;
                    int thisPdfWidth = 0;
                    int thisPdfHeight = 0;
                    // Reads the local copy's width and height. The last out argument writes the
                    // page count straight into the static Work.pdf_wait_pages.
                    bool getPdfWidthHeight = WPrint.GetPdfWidthHeight(pdfPath, out thisPdfWidth, out thisPdfHeight, out Work.pdf_wait_pages);
                    if (!getPdfWidthHeight)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "打印订单'" + Work.order.upload.filetitle + "'获取打印文档信息失败！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        promptWindow.SetShowHide(false);
                        return false;
                    }
                    #endregion

                    #region 添加本地打印到API
                    // Each order field is turned into a string for the upload call. File size goes
                    // out as "0" and filepdf as an empty string.
                    string filename = Work.order.upload.filename;
                    string fileurl = Work.order.upload.fileurl;
                    string dm_orientation = Work.order.upload.dm_orientation.ToString();
                    string dm_paper_size = Work.order.upload.dm_paper_size.ToString();
                    string dm_copies = Work.order.upload.dm_copies.ToString();
                    string dm_color = Work.order.upload.dm_color.ToString();
                    string dm_duplex = Work.order.upload.dm_duplex.ToString();
                    string print_pages = Work.order.upload.print_pages.ToString();
                    string print_money = Work.order.upload.print_money.ToString();
                    string filepages = Work.order.upload.filepages.ToString();
                    string filesizes = "0";
                    string filepdf = "";
                    string response = null;
                    // The API call uses the same worker-thread wait as the copy, so the window
                    // keeps processing messages while the request runs.
                    new Thread(() => 
                    {
                        response = Work.SetUpLoadUsbOrder(filename, fileurl, dm_orientation, dm_paper_size, dm_copies, dm_color, dm_duplex, print_pages, print_money, filepages, filesizes,filepdf);
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            is_wait = false;
                        }), null);
                    }).Start();

                    while (is_wait)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(500);
                    }
                    is_wait = true;

                    // A null response is treated as a failed request, and the status dialog is
                    // hidden before returning.
                    if (response == null)
                    {
                        Work.ShowDialogWindow(Work.alert_title, "打印异常，请求接口错误！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        promptWindow.SetShowHide(false);
                        return false;
                    }
                    // An "ERROR" field of "false" means success. The server's upload id and
                    // order_sn are then copied into Work.order. Any other value shows the "DATA"
                    // text as the failure message.
                    string error = Json.GetFieldValue("ERROR", response);
                    string data = Json.GetFieldValue("DATA", response);
                    if (error.Equals("false"))
                    {
                        Order serverOrder = Json.GetOrder(response);
                        Work.order.upload.id = serverOrder.upload.id;
                        Work.order.order_sn = serverOrder.order_sn;
                    }
                    else
                    {
                        Work.ShowDialogWindow(Work.alert_title, data, null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        promptWindow.SetShowHide(false);
                        return false;
                    }

                    #endregion
                    // The amount is formatted to two decimals, passed through GetCodePayPrice and
                    // parsed back as the charged amount.
                    Work.order.order_amount = float.Parse(Work.GetCodePayPrice(Work.order.order_amount.ToString("0.00")));
                    //第四步：微信支付或跳过支付
                    if (Work.order.order_state < 20)
                    {
                        promptWindow.SetShowHide(false);
                        QrcodePay qrcodePay = new QrcodePay();
                        qrcodePay.Owner = bd;
                        qrcodePay.money = Work.order.order_amount;
                        qrcodePay.out_trade_no = Work.order.order_sn;
                        // The fee is sent in hundredths of the amount: 1.50 × 100 formats as
                        // "150".
                        qrcodePay.total_fee = (Work.order.order_amount * 100).ToString("0");
                        qrcodePay.colseCount = 120;
                        qrcodePay.ShowDialog();
                        // Any result other than 1 from the payment dialog ends the flow. The
                        // status dialog stays hidden and the background window is closed.
                        if (qrcodePay.status != 1)
                        {
                            timeCount = 1;
                            close_status = true;
                            bd.Close();
                            bd = null;
                            return false;
                        }
                        promptWindow.SetShowHide(true);
                    }
                    //第五步：支付成功后配置后实际打印
                    int orientation = Work.order.upload.dm_orientation;
                    // In this method dm_orientation is always 0, so the PDF decides. A page 842
                    // wide and 595 high gives 2 and switches vertical duplex to horizontal; a page
                    // no wider than it is tall gives 1.
                    if (orientation == 0)
                    {
                        //根据pdf判断
                        if (thisPdfWidth > thisPdfHeight)
                        {
                            orientation = 2;
                            if (Work.order.upload.dm_duplex == (int)DMDUP.DMDUP_VERTICAL)
                            {
                                Work.order.upload.dm_duplex = (int)DMDUP.DMDUP_HORIZONTAL;
                            }
                        }
                        else
                        {
                            orientation = 1;
                        }
                    }


                    // For printer models containing "TASKalfa 8003i", sets Work.sendmessage_first
                    // and waits three seconds on a worker thread before the printer is configured.
                    if (hostPrinter.hostprinter_model.Contains("TASKalfa 8003i"))
                    {
                        new Thread(() =>
                        {
                            Work.sendmessage_first = true;
                            Thread.Sleep(3000);
                            this.Dispatcher.Invoke(new Action(delegate
                            {
                                is_wait = false;
                            }), null);
                        }).Start();
                        while (is_wait)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(500);
                        }
                        is_wait = true;
                    }
                    // A fixed paper size replaces the chosen one only after the paper check and
                    // the API registration, which used the original size.
                    if(Work.is_fixed_paper_size > 0)
                    {
                        Work.order.upload.dm_paper_size = Work.is_fixed_paper_size;
                    }
                    // Pushes colour, duplex, paper size, orientation and copies to the chosen
                    // model, each cast to short.
                    WPrint.SetPrinterBCSDA3A4(hostPrinter.hostprinter_model, (short)Work.order.upload.dm_color, (short)Work.order.upload.dm_duplex, (short)Work.order.upload.dm_paper_size, (short)orientation, (short)Work.order.upload.dm_copies);
                    Work.ShowDialogWindow(Work.alert_title, "文档打印中...", promptWindow, 0, 0, 0);
                    bool printFile = false;
                    // Printing runs on a worker thread with the same polling wait, and its bool
                    // result is read after the loop.
                    new Thread(() =>
                    {
                        printFile = WPrint.PrintFile(hostPrinter.hostprinter_model, pdfPath);

                        this.Dispatcher.Invoke(new Action(delegate
                        {
                            is_wait = false;
                        }), null);
                    }).Start();
                    while (is_wait)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(500);
                    }
                    is_wait = true;
                    if (!printFile)
                    {
                        promptWindow.SetShowHide(false);
                        Work.ShowDialogWindow(Work.alert_title, "打印订单'" + Work.order.upload.filetitle + "'失败！", null, 110, 1, 20);
                        timeCount = 1;
                        close_status = true;
                        bd.Close();
                        bd = null;
                        promptWindow.SetShowHide(false);
                        return false;
                    }
                    // Fetches the printer again by model so the error code sent below reflects its
                    // state after printing.
                    hostPrinter = WPrint.GetPrintersFromModel(hostPrinter.hostprinter_model);
                    // The state report and the count updates run on a background thread that is
                    // not waited for, so the method goes on to cleanup and the done dialog at
                    // once.
                    new Thread(() =>
                    {
                        //设置打印机状态
                        Work.SetPrinterState(Work.order.upload.id.ToString(), hostPrinter.hostPrinterState.hostprinter_error_code.ToString(), Work.order.order_amount.ToString("0.00"), hostPrinter.hostprinter_id.ToString(), Work.order.upload.dm_color.ToString(), Work.order.upload.dm_duplex.ToString(), Work.order.upload.dm_paper_size.ToString(), Work.order.upload.dm_copies.ToString(), Work.order.upload.print_pages.ToString());
                        //A4，纸张剩-打印页
                        if (Work.paper_init_a4 > 0 && Work.order.upload.dm_paper_size == (int)DMPAPER.A4)
                        {
                            // Subtracts the printed pages and saves the result under the
                            // server_domain_copy section: 200 − 4 leaves 196.
                            Work.paper_init_a4_count = Work.paper_init_a4_count - Work.order.upload.print_pages;
                            bool is_write_usage = Tool.WriteIniData(Work.server_domain_copy, "paper_init_a4_count", Work.paper_init_a4_count.ToString(), Tool.GetFilePath(Work.ini_path));
                            if (!is_write_usage)
                            {
                                Tool.Log(Work.logFile, "Work", "修改配置paper_init_a4_count失败！", Work.paper_init_a4_count.ToString());
                            }
                        }
                        //墨，黑墨-页
                        if (Work.ink_init_black > 0)
                        {
                            // Black ink is counted down only for monochrome jobs and only when ink
                            // tracking is on; a failed write is logged.
                            if (Work.order.upload.dm_color == (int)DMCOLOR.DMCOLOR_MONOCHROME)
                            {
                                Work.ink_init_black_count = Work.ink_init_black_count - Work.order.upload.print_pages;
                                bool is_write_usage = Tool.WriteIniData(Work.server_domain_copy, "ink_init_black_count", Work.ink_init_black_count.ToString(), Tool.GetFilePath(Work.ini_path));
                                if (!is_write_usage)
                                {
                                    Tool.Log(Work.logFile, "Work", "修改配置ink_init_black_count失败！", Work.ink_init_black_count.ToString());
                                }
                            }
                        }
                    }).Start();
                    try
                    {
                        // The local copy is deleted only when is_print_delete is 1; a failed
                        // delete is only logged.
                        if (Work.is_print_delete == 1)
                        {
                            Tool.FileDelete(pdfPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Tool.Log(Work.logFile, "Work", "删除临时文件失败：", ex.Message.ToString());
                    }
                    #region 打印后跳转
                    // The done dialog closes itself after 5, then the background window is closed
                    // and released.
                    promptWindow.SetShowHide(false);
                    PrintDone printDone = new PrintDone();
                    printDone.Owner = bd;
                    printDone.colseCount = 5;
                    printDone.ShowDialog();
                    bd.Close();
                    bd = null;
                    #endregion
                }
            }

            // bd is still set when the preview or the settings were not confirmed. The successful
            // path has already closed it. Both paths return true.
            if (bd != null)
            {
                bd.Close();
            }
            bd = null;
            // Restores the idle countdown, which starts again from zero because the ticks held
            // timeCount there.
            close_status = true;
            return true;
        }

        /// <summary>
        /// Prints the order already in Work.order, with no preview, copy or background window. It
        /// checks the order, picks a printer, registers with the API, takes payment, waits three
        /// seconds, configures and prints. Unlike FileToPrint, it makes the calls on the UI thread
        /// and does not update the paper or ink counts.
        /// </summary>
        private void UsbPrint()
        {
            if (promptWindow != null)
            {
                promptWindow.SetColse();
                promptWindow = new MessageDialog();
            }
            promptWindow.SetContent("文档加载中...");
            // The checks below stop at the first gap: null order, zero order id, null upload, zero
            // upload id, then an empty fileurl. Each gap shows its own message.
            promptWindow.SetShowHide(false);
            //第一步：获取订单
            if (Work.order == null)
            {
                Work.ShowDialogWindow(Work.alert_title, "订单为空，打印错误！", null, 110, 1, 20);
                return;
            }
            if (Work.order.order_id == 0)
            {
                Work.ShowDialogWindow(Work.alert_title, "订单ID为空，打印错误！", null, 110, 1, 20);
                return;
            }
            if (Work.order.upload == null)
            {
                Work.ShowDialogWindow(Work.alert_title, "订单打印项目为空，打印错误！", null, 110, 1, 20);
                return;
            }
            if (Work.order.upload.id == 0)
            {
                Work.ShowDialogWindow(Work.alert_title, "订单打印项目ID为空，打印错误！", null, 110, 1, 20);
                return;
            }
            if (Work.order.upload.fileurl.Equals(""))
            {
                Work.ShowDialogWindow(Work.alert_title, "订单打印项目文件为空，打印错误！", null, 110, 1, 20);
                return;
            }
            // Uses the same printer choice and use_null_status messages as FileToPrint; any
            // positive status ends the method.
            HostPrinter hostPrinter = WPrint.GetReadyPrinter(Work.order.upload.dm_paper_size, Work.order.upload.dm_color, Work.order.upload.dm_duplex);
            if (hostPrinter == null)
            {
                Work.ShowDialogWindow(Work.alert_title, "打印失败，没有检测到可用的打印机！", null, 110, 1, 20);
                return;
            }
            if (hostPrinter.hostprinter_id == 0 && hostPrinter.use_null_status == 0)
            {
                Work.ShowDialogWindow(Work.alert_title, "打印失败，没有检测到可用的打印机！", null, 110, 1, 20);
                return;
            }
            if (hostPrinter.use_null_status > 0)
            {
                if (hostPrinter.use_null_status == 1)
                {
                    Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩无可用打印机1！", null, 110, 1, 20);
                }
                else if (hostPrinter.use_null_status == 3)
                {
                    Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张无可用打印机1！", null, 110, 1, 20);
                }
                else if (hostPrinter.use_null_status == 5)
                {
                    Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张面数无可用打印机1！", null, 110, 1, 20);
                }
                else
                {
                    if (hostPrinter.use_null_status == 2)
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩无可用打印机2！", null, 110, 1, 20);
                    if (hostPrinter.use_null_status == 4)
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张无可用打印机2！", null, 110, 1, 20);
                    if (hostPrinter.use_null_status == 6)
                        Work.ShowDialogWindow(Work.alert_title, "打印失败，设置的色彩纸张面数无可用打印机2！", null, 110, 1, 20);
                }
                return;
            }
            Work.ShowDialogWindow(Work.alert_title, "文档加载中...", promptWindow, 0, 0, 0);
            #region 获取需要打印的pdf文件
            string pdfPath = Work.order.upload.down_path;
            int thisPdfWidth = 0;
            int thisPdfHeight = 0;
            bool getPdfWidthHeight = WPrint.GetPdfWidthHeight(pdfPath, out thisPdfWidth, out thisPdfHeight, out Work.pdf_wait_pages);
            if (!getPdfWidthHeight)
            {
                Work.ShowDialogWindow(Work.alert_title, "打印订单'" + Work.order.upload.filetitle + "'获取打印文档信息失败！", null, 110, 1, 20);
                return;
            }
            #endregion
            #region 添加本地打印到API
            string filename = Work.order.upload.filename;
            string fileurl = Work.order.upload.fileurl;
            string dm_orientation = Work.order.upload.dm_orientation.ToString();
            string dm_paper_size = Work.order.upload.dm_paper_size.ToString();
            string dm_copies = Work.order.upload.dm_copies.ToString();
            string dm_color = Work.order.upload.dm_color.ToString();
            string dm_duplex = Work.order.upload.dm_duplex.ToString();
            string print_pages = Work.order.upload.print_pages.ToString();
            string print_money = Work.order.upload.print_money.ToString();
            string filepages = Work.order.upload.filepages.ToString();
            string filesizes = "0";
            string filepdf = "";
            // Called directly on the UI thread, so the window does not respond until the request
            // returns.
            string response = Work.SetUpLoadUsbOrder(filename, fileurl, dm_orientation, dm_paper_size, dm_copies, dm_color, dm_duplex, print_pages, print_money, filepages, filesizes, filepdf);
            if (response == null)
            {
                Work.ShowDialogWindow(Work.alert_title, "打印异常，请求接口错误！", null, 110, 1, 20);
                promptWindow.SetShowHide(false);
                return;
            }
            string error = Json.GetFieldValue("ERROR", response);
            string data = Json.GetFieldValue("DATA", response);
            if (error.Equals("false"))
            {
                Order serverOrder = Json.GetOrder(response);
                // Only the upload id is copied from the server. order_sn keeps the value already
                // in Work.order, and that value becomes the payment's out_trade_no.
                Work.order.upload.id = serverOrder.upload.id;
            }
            else
            {
                Work.ShowDialogWindow(Work.alert_title, data, null, 110, 1, 20);
                promptWindow.SetShowHide(false);
                return;
            }

            #endregion
            Work.order.order_amount = float.Parse(Work.GetCodePayPrice(Work.order.order_amount.ToString("0.00")));
            if (Work.order.order_state < 20)
            {
                promptWindow.SetShowHide(false);
                // Same amount-in-hundredths conversion as FileToPrint, but the payment dialog has
                // no owner window here.
                QrcodePay qrcodePay = new QrcodePay();
                qrcodePay.money = Work.order.order_amount;
                qrcodePay.out_trade_no = Work.order.order_sn;
                qrcodePay.total_fee = (Work.order.order_amount * 100).ToString("0");
                qrcodePay.colseCount = 120;
                qrcodePay.ShowDialog();
                if (qrcodePay.status != 1)
                {
                    return;
                }
                promptWindow.SetShowHide(true);
            }
            int orientation = Work.order.upload.dm_orientation;
            if (orientation == 0)
            {
                //根据pdf判断
                if (thisPdfWidth > thisPdfHeight)
                {
                    orientation = 2;
                    if (Work.order.upload.dm_duplex == (int)DMDUP.DMDUP_VERTICAL)
                    {
                        Work.order.upload.dm_duplex = (int)DMDUP.DMDUP_HORIZONTAL;
                    }
                }
                else
                {
                    orientation = 1;
                }
            }

            // The three-second wait with sendmessage_first runs for every printer model here, not
            // only the one model FileToPrint checks for.
            bool is_wait = true;
            new Thread(() =>
            {
                Work.sendmessage_first = true;
                Thread.Sleep(3000);
                this.Dispatcher.Invoke(new Action(delegate
                {
                    is_wait = false;
                }), null);
            }).Start();
            while (is_wait)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(500);
            }
            is_wait = true;
            if(Work.is_fixed_paper_size > 0)
            {
                Work.order.upload.dm_paper_size = Work.is_fixed_paper_size;
            }
            WPrint.SetPrinterBCSDA3A4(hostPrinter.hostprinter_model, (short)Work.order.upload.dm_color, (short)Work.order.upload.dm_duplex, (short)Work.order.upload.dm_paper_size, (short)orientation, (short)Work.order.upload.dm_copies);
            Work.ShowDialogWindow(Work.alert_title, "文档打印中...", promptWindow, 0, 0, 0);
            // Printing blocks the UI thread until PrintFile returns.
            bool printFile = WPrint.PrintFile(hostPrinter.hostprinter_model, pdfPath);
            if (!printFile)
            {
                Work.ShowDialogWindow(Work.alert_title, "打印订单'" + Work.order.upload.filetitle + "'失败！", null, 110, 1, 20);
                promptWindow.SetShowHide(false);
                return;
            }
            hostPrinter = WPrint.GetPrintersFromModel(hostPrinter.hostprinter_model);
            //设置打印机状态
            Work.SetPrinterState(Work.order.upload.id.ToString(), hostPrinter.hostPrinterState.hostprinter_error_code.ToString(), Work.order.order_amount.ToString("0.00"), hostPrinter.hostprinter_id.ToString(), Work.order.upload.dm_color.ToString(), Work.order.upload.dm_duplex.ToString(), Work.order.upload.dm_paper_size.ToString(), Work.order.upload.dm_copies.ToString(), Work.order.upload.print_pages.ToString());
            promptWindow.SetShowHide(false);
            // Reports completion through Work.PrintDoneWindow with 60 as its last argument.
            Work.PrintDoneWindow(Work.alert_title, "订单已打印完成，请及时取走打印文档！", 60);
        }

        #region 窗口移动
        /// <summary>
        /// Any mouse movement over the window restarts the idle countdown from 1.
        /// </summary>
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            timeCount = 1;
        }

        /// <summary>
        /// Only logs the touch-up on a list item.
        /// </summary>
        private void ListBoxItem_PreviewTouchUp(object sender, RoutedEventArgs e)
        {
            Tool.Log("usb", "U盘打印页", "触点抬起", "");
        }
        private void ListBoxItem_PreviewTouchMove(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Selects the touched row by its stored Index, which raises listBox1_SelectionChanged.
        /// This relies on Index matching the row's position in LVDatas.
        /// </summary>
        private void ListBoxItem_PreviewTouchDown(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = (ListBoxItem)sender;
            LVData lvData = (LVData)lbi.Content;
            this.listBox1.SelectedIndex = lvData.Index;
            Tool.Log("usb", "U盘打印页", "点击选择", lvData.Name.ToString());
        }

        private void listBox1_PreviewTouchUp(object sender, TouchEventArgs e)
        {
        }
        private void listBox1_PreviewTouchMove(object sender, TouchEventArgs e)
        {
        }
        private void listBox1_PreviewTouchDown(object sender, TouchEventArgs e)
        {
        }

        private void listBox1_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void listBox1_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void listBox1_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Opens the help window.
        /// </summary>
        private void HELP_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Work.HelpWindow();
        }

        /// <summary>
        /// Opens the contact window.
        /// </summary>
        private void CONTACT_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Work.ContactWindow();
        }
        /// <summary>
        /// Touch versions call the mouse handlers with null arguments, which those handlers do not
        /// read.
        /// </summary>
        private void HELP_TouchUp(object sender, TouchEventArgs e)
        {
            HELP_MouseUp(null, null);
        }

        private void CONTACT_TouchUp(object sender, TouchEventArgs e)
        {
            CONTACT_MouseUp(null, null);
        }
        #endregion

        #region 控件自动边距

        /// <summary>
        /// On a screen 1280 wide, moves five controls 140 to the right. Thickness is a struct, so
        /// each margin is copied, changed and assigned back. A fixed width and height, both above
        /// zero, give a centred window that cannot be resized; 1280 wide on a 1920-wide screen
        /// gives Left 320.
        /// </summary>
        public void ControlMarginMove()
        {
            if (Work.hardware_screen.X == 1280)
            {
                Thickness t;
                t = TitleBackground.Margin;
                t.Left = t.Left + 140;
                TitleBackground.Margin = t;
                t = TitleText.Margin;
                t.Left = t.Left + 140;
                TitleText.Margin = t;
                t = label1.Margin;
                t.Left = t.Left + 140;
                label1.Margin = t;
                t = listBox1.Margin;
                t.Left = t.Left + 140;
                listBox1.Margin = t;
                t = EXIT_SAVE.Margin;
                t.Left = t.Left + 140;
                EXIT_SAVE.Margin = t;

            }
            if (Work.is_fixed_width > 0 && Work.is_fixed_height > 0)
            {
                WindowState = System.Windows.WindowState.Normal;
                this.Width = Work.is_fixed_width;
                this.Height = Work.is_fixed_height;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                double screenHeight = SystemParameters.FullPrimaryScreenHeight;
                double screenWidth = SystemParameters.FullPrimaryScreenWidth;
                Top = (screenHeight - this.Height) / 2;
                this.Left = (screenWidth - this.Width) / 2;
                ResizeMode = ResizeMode.NoResize;
            }
        }
        #endregion
        /// <summary>
        /// 生成小二维码
        /// </summary>
        public void MakeSmallQrcode()
        {
            try
            {
                // Only the three listed hardware names get a QR code, built from a URL that
                // carries Work.host_id. On other hardware the image stays as set in XAML.
                if (Work.hardware.Equals("19.5寸24DE70T硬件屏") || Work.hardware.Equals("21.6寸软件屏") || Work.hardware.Equals("21.6寸硬件触摸屏"))
                {
                    string phoneurl = "http://kiosk.example/wxmanager/index.html?hostid=" + Work.host_id;
                    string imgSrc = Work.MakeQrcode(phoneurl);
                    if (imgSrc != null)
                    {
                        System.Windows.Media.Imaging.BitmapImage bitmap = Work.GetImage(imgSrc);
                        // The cloned bitmap becomes the image source. Any error is logged and the
                        // window still loads.
                        QRCODE.Source = bitmap.Clone();
                    }
                }
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "USB页", "创建二维码图片错误", ex.Message.ToString());
            }
        }
    }
}
