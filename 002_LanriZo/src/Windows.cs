/*
 * Wraps user32 and shell32 calls to find windows by title or class and act on them: it clicks
 * their buttons, closes, hides or resizes them, reads their text and simulates mouse clicks, and
 * it also declares the Order and Upload data holders. Window handles come back as int, where 0
 * means no match, so each step tests the handle for > 0 before it acts. SendMessageToWindow makes
 * one pass over a fixed list of dialog titles and dismisses whichever ones are present. Some of
 * its branches depend on the shared static fields of Work. Its print-console branch reads
 * Work.order.upload.dm_color and then clears Work.sendmessage_first, so the colour preset is
 * chosen only once until that flag is set again.
 */
using ThoughtWorks.QRCode.Codec;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using AutoClickMouse;

namespace LanriZo
{
    /// <summary>
    /// A static class that keeps no state between calls apart from the public PrinterSetHwnd field.
    /// The helpers find windows with FindWindow or FindWindowEx and act on the int handle only when
    /// it is above 0.
    /// </summary>
    public class WindowsPro
    {
        /// <summary>
        /// These are ShowWindow show commands: 0 hides the window but leaves it open and its
        /// process running, and 5 shows it again.
        /// </summary>
        public const int SW_HIDE = 0;
        public const int SW_SHOW = 5;
        public static int PrinterSetHwnd = 0;
        [DllImport("shell32.dll")]
        public static extern int ShellExecute(IntPtr hwnd, StringBuilder lpszOp, StringBuilder lpszFile, StringBuilder lpszParams, StringBuilder lpszDir, int FsShowCmd);
        //枚举窗体 找到要操作的句柄
        delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);
        /// <summary>
        /// EnumWindows calls the delegate once for each top-level window, in order, and returns
        /// only after the callback has returned false or every window has been visited.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);
        /// <summary>
        /// The string overload marshals lparam as a text pointer, and null becomes a zero lParam;
        /// CB_SELECTSTRING needs it, and so do messages that ignore lParam. The int overload passes
        /// raw numbers.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, string lparam);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lparam);
        /// <summary>
        /// FindWindow returns 0 when no top-level window matches, and a null argument drops that
        /// criterion from the match.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern int FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// FindWindowEx searches the children of hWnd1 that come after hWnd2. Passing the previous
        /// result back as hWnd2 steps to the next sibling of the same class. A parent of 0 searches
        /// the top-level windows instead.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int FindWindowEx(int hWnd1, int hWnd2, string lpsz1, string lpsz2);
        [DllImport("user32.dll")]
        public static extern int SetWindowText(int hwnd, string lpString);
        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        /// <summary>
        /// These W entry points, marshaled as LPWStr, return UTF-16 text, so Chinese titles and
        /// class names come back intact. They write at most nMaxCount characters, terminator
        /// included.
        /// </summary>
        [DllImport("user32.dll")]
        extern static int GetWindowTextW(IntPtr hWnd,
            [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        extern static int GetClassNameW(IntPtr hWnd,
             [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// The flags argument decides which of x, y, Width and Height are applied; see
        /// SetSoftwareWindow.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        extern static int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);
        /// <summary>
        /// Lists every top-level window synchronously, recording its handle, title and class and
        /// printing each one to the console. The callback always returns true, so the enumeration
        /// never stops early.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static WindowInfo[] GetAllDesktopWindows(IntPtr mhWnd)
        {
            //委托的实例必须存在，直到它将      要被回调。  
            List<WindowInfo> wndList = new List<WindowInfo>();

            //枚举所有桌面顶层窗口   
            EnumWindows(delegate (IntPtr hWnd, int lParam)
            {
                WindowInfo wnd = new WindowInfo();
                // One 256-character buffer serves both reads: the title is copied out with
                // ToString before GetClassNameW overwrites the buffer. Text longer than 255
                // characters is cut off.
                StringBuilder sb = new StringBuilder(256);
                wnd.hWnd = hWnd;
                GetWindowTextW(hWnd, sb, sb.Capacity);
                wnd.szWindowName = sb.ToString();
                GetClassNameW(hWnd, sb, sb.Capacity);
                wnd.szClassName = sb.ToString();
                Console.WriteLine("  窗口句柄=" + wnd.hWnd.ToString().PadRight(20) + " 窗口类名=" + wnd.szClassName.PadRight(20) + " 窗口标题=" + wnd.szWindowName);
                wndList.Add(wnd);
                return true;

            }, 0);
            // EnumWindows has returned by this point, so the list is complete when it is copied to
            // the array.
            return wndList.ToArray();
        }

        /// <summary>
        /// Each call makes one pass, checking every listed dialog once. A dialog that appears after
        /// its step has run is handled on a later call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SendMessageToWindow()
        {
            // This block runs only when Work.is_kill_pdf is 1. It clicks the close and exit
            // buttons of the window titled Message.
            if (Work.is_kill_pdf == 1)
            {

                int pdf_hand = FindWindow(null, "Message");
                // If no Message window exists, pdf_hand is 0, and FindWindowEx with a parent of 0
                // then searches the top-level windows rather than returning 0.
                int dui_view_hand = FindWindowEx(pdf_hand, 0, "DUIViewWindow", "");
                int button_hand = FindWindowEx(dui_view_hand, 0, "Button", "关闭按钮");
                int button_hand2 = FindWindowEx(dui_view_hand, 0, "Button", "退出程序");
                if (button_hand > 0)
                {

                    IntPtr ptr1 = new IntPtr(button_hand);

                    // 245 is BM_CLICK. The button acts as if it had been pressed, and the real
                    // cursor does not move.
                    SendMessage(ptr1, 245, 0, null);
                }
                // The else binds only to this test. The Message window is hidden whenever the exit
                // button is missing, even if the close button was clicked just above.
                if (button_hand2 > 0)
                {

                    IntPtr ptr1 = new IntPtr(button_hand2);

                    SendMessage(ptr1, 245, 0, null);
                }
                else if (pdf_hand > 0)
                {

                    ShowWindow(new IntPtr(pdf_hand), SW_HIDE);

                }
            }

            int handle1 = FindWindow(null, "打印传真 - 记事本");
            int DUIViewWindow = FindWindowEx(handle1, 0, "DUIViewWindow", "");
            int DUIDlgWnd = FindWindowEx(DUIViewWindow, 0, "DUIDlgWnd", "");

            int handle1_win = FindWindowEx(DUIDlgWnd, 0, "Button", "取消");
            if (handle1 > 0)
            {
                // 16 is WM_CLOSE, which asks the window to close as if its close box had been
                // used; the owning program may still react with its own prompt.
                SendMessage(new IntPtr(handle1), 16, 0, null);
            }
            if (Work.is_kill_pdf == 1)
            {
                // The Cancel button is looked for inside a DUIViewWindow child when one exists,
                // and otherwise directly under the top window, so both layouts get dismissed.
                int pdf_hand_1 = FindWindow(null, "WPS PDF");
                if (pdf_hand_1 > 0)
                {
                    int dui_view_hand_1 = FindWindowEx(pdf_hand_1, 0, "DUIViewWindow", "");
                    if (dui_view_hand_1 > 0)
                    {
                        int button_hand3 = FindWindowEx(dui_view_hand_1, 0, "Button", "取消");
                        if (button_hand3 > 0)
                        {
                            SendMessage(new IntPtr(button_hand3), 245, 0, null);
                        }
                    }
                    else
                    {
                        int button_hand3 = FindWindowEx(pdf_hand_1, 0, "Button", "取消");
                        if (button_hand3 > 0)
                        {
                            SendMessage(new IntPtr(button_hand3), 245, 0, null);
                        }
                    }

                }
            }
            if (Work.is_kill_pdf == 1)
            {
                // #32770 is the standard dialog class. With a null title, this hides the first
                // such dialog that FindWindow returns, whichever process owns it.
                int pdf_hand_1 = FindWindow("#32770", null);
                if (pdf_hand_1 > 0)
                {
                    ShowWindow(new IntPtr(pdf_hand_1), SW_HIDE);
                }
            }

            int handle2 = FindWindow(null, "收到新的传真 - 记事本");
            if (handle2 > 0)
            {
                SendMessage(new IntPtr(handle2), 16, 0, null);
            }

            // This wizard is hidden rather than closed, so it stays open out of sight.
            int handle3 = FindWindow(null, "添加打印机向导");
            if (handle3 > 0)
            {
                ShowWindow(new IntPtr(handle3), SW_HIDE);
            }

            //关闭只有一页的对话框
            int print_tips = FindWindow(null, "Printer");
            int btn_cancel_prints = 0;
            if (print_tips > 0)
            {
                // Clicking OK dismisses the notice. When the window has no such button, the window
                // is left as it is.
                btn_cancel_prints = FindWindowEx(print_tips, 0, "Button", "确定");
                if (btn_cancel_prints > 0)
                {
                    SendMessage(new IntPtr(btn_cancel_prints), 245, 0, null);
                }
            }


            //关闭打印service对话框
            int print_tips_1 = FindWindow(null, "WPS Office");
            if (print_tips_1 > 0)
            {
                // SendMessage waits until the close has been handled. If the window is gone by
                // then, the Cancel search finds no button and nothing is clicked.
                SendMessage(new IntPtr(print_tips_1), 16, 0, null);
                int btn_cancel_prints1 = FindWindowEx(print_tips_1, 0, "Button", "取消");
                if (btn_cancel_prints1 > 0)
                {
                    SendMessage(new IntPtr(btn_cancel_prints1), 245, 0, null);
                }
            }

            //关闭打印无法替换的文件
            int print_tips_3 = FindWindow(null, "Continue Printing");
            if (print_tips_3 > 0)
            {
                SendMessage(new IntPtr(print_tips_3), 16, 0, null);
            }



            //关闭开始打印[PDF <23，0421-153723-71010-128.pdf>一共是：26页]?
            int print_tips_b = FindWindow(null, "开始打印");
            // These prompts are hidden, not answered, so any choice they are waiting for stays
            // pending.
            if (print_tips_b > 0)
            {
                ShowWindow(new IntPtr(print_tips_b), SW_HIDE);
            }


            //关闭 是否替换
            int print_tips_4 = FindWindow(null, "确认另存为");
            if (print_tips_4 > 0)
            {
                ShowWindow(new IntPtr(print_tips_4), SW_HIDE);
            }

            //关闭 文件名..
            int print_tips_5 = FindWindow(null, "题目要求");
            if (print_tips_5 > 0)
            {
                ShowWindow(new IntPtr(print_tips_5), SW_HIDE);
            }
            int print_tips_6 = FindWindow(null, "签名页");
            if (print_tips_6 > 0)
            {
                ShowWindow(new IntPtr(print_tips_6), SW_HIDE);
            }

            //关闭 关闭PDF.exe 窗口
            if (Environment.MachineName.Equals("Win7计算机") == false)
            {
                if (Work.is_hide_task == 1)
                {
                    // This matches the exact Windows Forms class name with any title. It runs only
                    // when the machine name check passes and Work.is_hide_task is 1.
                    int pdf_close_windows = FindWindow("WindowsForms10.Window.8.app.0.32e9c0b_r15_ad1", null);
                    if (pdf_close_windows > 0)
                    {
                        ShowWindow(new IntPtr(pdf_close_windows), SW_HIDE);
                    }
                    int pdf_close_windows_1 = FindWindow(null, "打印器"); // 打印器提示
                    if (pdf_close_windows_1 > 0)
                    {
                        ShowWindow(new IntPtr(pdf_close_windows_1), SW_HIDE);
                    }
                }
            }
            // 關閉 「列印控制台」
            int pdf_close_windows_2 = FindWindow(null, "列印主控台");
            // The print console is always hidden when it is found. The preset selection below also
            // needs Work.sendmessage_first, a non-null order and upload, and an upload id above 0.
            if (pdf_close_windows_2 > 0)
            {
                ShowWindow(new IntPtr(pdf_close_windows_2), SW_HIDE);
                if (Work.sendmessage_first && Work.order != null && Work.order.upload != null && Work.order.upload.id > 0)
                {
                    // Each lookup runs inside the previous result. The Edit is the first Edit
                    // child of 印表機屬性 that comes after paper_combo.
                    int 印表機屬性 = FindWindowEx(pdf_close_windows_2, 0, "ComboBox", "印表機屬性");
                    int paper_combo = FindWindowEx(印表機屬性, 0, "ComboBox", "通用列印紙");
                    int Edit = FindWindowEx(印表機屬性, paper_combo, "Edit", null);
                    int 確定按鈕 = FindWindowEx(pdf_close_windows_2, 0, "Button", "確定(&O)");

                    string dm_color = "";
                    // dm_color 1 picks the black-and-white preset, and any other value picks
                    // colour; for example, dm_color 0 or 2 selects 預設_彩色.
                    if (Work.order.upload.dm_color == 1)
                    {
                        dm_color = "預設_黑白";
                    }
                    else
                    {
                        dm_color = "預設_彩色";
                    }

                    ShowWindow(new IntPtr(Edit), SW_HIDE);

                    // The combo box that holds the edit receives the combo-box messages. 0x014F is
                    // CB_SHOWDROPDOWN, and wParam 1 opens the list. 0x014D is CB_SELECTSTRING:
                    // wParam -1 searches the whole list for the first item whose text starts with
                    // dm_color, ignoring case. 7 is WM_SETFOCUS, sent to the edit.
                    SendMessage(new IntPtr(印表機屬性), 0x014F, 1, 0);
                    SendMessage(new IntPtr(印表機屬性), 0x014D, -1, dm_color);
                    SendMessage(new IntPtr(Edit), 7, 0, 0);


                    // The three 100 ms pauses between steps block the calling thread for about 300
                    // ms in this branch.
                    Thread.Sleep(100);

                    // 256 and 257 are WM_KEYDOWN and WM_KEYUP, and wParam 13 is the Enter virtual
                    // key. They go straight to the edit, not through the input queue, so focus
                    // does not matter.
                    SendMessage(new IntPtr(Edit), 256, 13, 0);

                    Thread.Sleep(100);

                    SendMessage(new IntPtr(Edit), 257, 13, 0);

                    Thread.Sleep(100);

                    if (確定按鈕 > 0)
                    {

                        // The OK button is clicked only after the preset has been chosen and
                        // confirmed with Enter.
                        SendMessage(new IntPtr(確定按鈕), 245, 0, null);

                    }
                    // The flag is cleared even when no OK button was found. Later calls still hide
                    // the console but skip the selection until Work.sendmessage_first is set
                    // again.
                    Work.sendmessage_first = false;
                }
            }
        }

        /// <summary>
        /// Returns true when some top-level window has exactly this title.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsFindExist(string title)
        {
            int handle = FindWindow(null, title);
            if (handle > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the raw handle, or 0 when no window has this title.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int FindHandle(string title)
        {
            return FindWindow(null, title);
        }


        //当前前台窗口
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPtr GetTopWindow()
        {
            return GetForegroundWindow();
        }

        //把窗口带到最前
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ShowTopWindow(IntPtr hWnd)
        {
            // Returns false when Windows refuses the foreground change.
            return SetForegroundWindow(hWnd);
        }

        //按类名或标题找到窗口并关闭，找不到时不做任何事
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CloseWindow(string className, string windowName)
        {
            // A null className or windowName leaves that criterion out of the match.
            int handle = FindWindow(className, windowName);
            if (handle > 0)
            {
                SendMessage(new IntPtr(handle), 16, 0, null);
            }
        }

        /// <summary>
        /// Moves the real cursor to screen point (0,0) and left-clicks there, so the click lands on
        /// whatever window covers that corner.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SendTouchBug(int hand)
        {
            Mouse.MoveTo(new System.Drawing.Point(0, 0));
            Mouse.Click(MouseButton.Left);
        }

        /// <summary>
        /// x and y are screen coordinates, and the click goes to whatever window is under that
        /// point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SendTouchBug(int x, int y)
        {
            Mouse.MoveTo(new System.Drawing.Point(x, y));
            Mouse.Click(MouseButton.Left);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetP235StatusText()
        {
            try
            {
                // The status window is hidden before it is read, and GetWindowTextW still works on
                // a hidden window.
                int status_window = FindWindow(null, "打印机状态");
                if (status_window > 0)
                {
                    ShowWindow(new IntPtr(status_window), SW_HIDE);
                }
                if (status_window > 0)
                {
                    // The result is the text of the third WTL:CWindow child. With two such
                    // children the third lookup returns 0, and the method returns null. With only
                    // one child, the second lookup returns 0 and the third starts again from the
                    // first child and returns it.
                    int p235_state = FindWindowEx(status_window, 0, "WTL:CWindow", null);
                    p235_state = FindWindowEx(status_window, p235_state, "WTL:CWindow", null);
                    p235_state = FindWindowEx(status_window, p235_state, "WTL:CWindow", null);
                    if (p235_state > 0)
                    {
                        // A child with no text gives an empty string, not null.
                        StringBuilder sb = new StringBuilder(256);
                        GetWindowTextW(new IntPtr(p235_state), sb, sb.Capacity);
                        return sb.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Tool.Log("WindowsPro", "GetP235StatusText", "GetP235StatusText-exception", ex.Message.ToString());
            }
            // Returns null when the window or the child is missing, or when an exception has been
            // logged.
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SetSoftwareWindow(int w, int h)
        {
            try
            {
                // Looks up the client's main window by its exact title; if the title differs,
                // nothing is resized.
                int softWare_window = FindWindow(null, "自主研发打印机软件[云印客客户端]");
                if (softWare_window > 0)
                {
                    if (w > 0 && h > 0)
                    {
                        // 66 is SWP_NOMOVE | SWP_SHOWWINDOW, so the 0,0 position is ignored: the
                        // window keeps its place, takes the new size and is shown. A width or
                        // height of 0 or less skips the resize. The method returns null in every
                        // case.
                        SetWindowPos(new IntPtr(softWare_window), 0, 0, 0, w, h, 66);
                    }
                }
            }
            catch (Exception ex)
            {
                Tool.Log("WindowsPro", "GetP235StatusText", "GetP235StatusText-exception", ex.Message.ToString());
            }
            return null;
        }
    }

    /// <summary>
    /// 模拟鼠标：移动光标并点击
    /// </summary>
    public class Mouse
    {
        /// <summary>
        /// The cursor position is in screen coordinates, and Click acts wherever the cursor is, so
        /// MoveTo comes first.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetCursorPos(int x, int y);
        [DllImport("user32.dll")]
        static extern void mouse_event(int dwFlags, int dx, int dy, int dwData, IntPtr dwExtraInfo);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void MoveTo(Point point)
        {
            SetCursorPos(point.X, point.Y);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Click(MouseButton button)
        {
            // 按下：左 0x02，右 0x08，中 0x20；抬起是按下的两倍
            int down = button == MouseButton.Right ? 0x08 : button == MouseButton.Middle ? 0x20 : 0x02;
            // Any other button value, such as XButton1, falls back to the left flags. For example,
            // Right sends 0x08 and then 0x10.
            mouse_event(down, 0, 0, 0, IntPtr.Zero);
            mouse_event(down * 2, 0, 0, 0, IntPtr.Zero);
        }
    }

    /// <summary>
    /// A holder with public fields. The constructor sets the strings to empty and creates an empty
    /// Upload and list, so a new Order has no null there; SendMessageToWindow still checks upload
    /// for null because it can be reassigned.
    /// </summary>
    public class Order
    {
        public int order_id;
        public string order_sn;
        public string pay_sn;
        public int seller_id;
        public string seller_name;
        public int buyer_id;
        public string buyer_name;
        public long add_time;
        public float goods_amount;
        public float order_amount;
        public int order_state;
        public Upload upload;
        public List<Upload> upload_list;

        public Order()
        {
            order_sn = "";
            pay_sn = "";
            seller_name = "";
            buyer_name = "";
            upload = new Upload();
            upload_list = new List<Upload>();
        }
    }


    public class Upload
    {
        /// <summary>
        ///上传文件ID
        /// </summary>
        public int id;
        /// <summary>
        ///上传用户ID
        /// </summary>
        public int userid;
        /// <summary>
        ///上传用户名
        /// </summary>
        public string username;
        /// <summary>
        ///上传文件名
        /// </summary> 
        public string filename;
        /// <summary>
        /// 上传文件标题
        /// </summary>
        public string filetitle;
        /// <summary>
        ///上传文件URL地址
        /// </summary>
        public string fileurl;
        /// <summary>
        ///上传时间
        /// </summary>
        public long uptime;
        /// <summary>
        ///上传文件扩展名
        /// </summary>
        public string filetype;
        /// <summary>
        ///打印文件页数
        /// </summary>
        public int filepages;
        /// <summary>
        ///打印文件大小
        /// </summary>
        public int filesizes;
        /// <summary>
        ///打印文件状态
        /// </summary>
        public int filestate;
        /// <summary>
        ///打印验证码
        /// </summary>
        public string print_code;
        /// <summary>
        ///打印状态  0.等待打印 1.打印完成 10.删除文件
        /// </summary>
        public int print_state;
        /// <summary>
        ///打印时间
        /// </summary>
        public long print_time;
        /// <summary>
        ///打印文件的费用
        /// </summary>
        public float print_money;
        /// <summary>
        ///用于打印参数
        /// </summary>
        public int dm_orientation;
        public int dm_paper_size;
        public int dm_copies;
        /// <summary>
        /// SendMessageToWindow reads dm_color to choose the print preset, where 1 means
        /// black-and-white.
        /// </summary>
        public int dm_color;
        public int dm_duplex;
        /// <summary>
        ///用于调试的print page
        /// </summary>
        public int print_pages;
        /// <summary>
        ///pdf 多文件的文件名
        /// </summary>
        public string multifile_id;
        /// <summary>
        /// 指定打印范围
        /// </summary>
        public string print_ranges;
        /// <summary>
        /// 从服务器下载的文件实际保存到电脑的路径
        /// </summary>
        public string down_path;

        /// <summary>
        /// The strings start empty except multifile_id, which starts as "0". The numeric fields
        /// stay 0, so a new Upload fails the id &gt; 0 test in SendMessageToWindow.
        /// </summary>
        public Upload()
        {
            username = "";
            filename = "";
            filetitle = "";
            fileurl = "";
            filetype = "";
            print_code = "";
            multifile_id = "0";
            print_ranges = "";
            down_path = "";
        }
    }
}
