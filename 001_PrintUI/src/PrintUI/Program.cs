using System;
using System.Windows.Forms;

namespace PrintUI
{
    /// <summary>
    /// 打印钩子带7个参数启动本程序（窗口、文件名、页数、份数、双面yes/no、彩色yes/no、纸张），退出码交回钩子：666014为已支付
    /// </summary>
    public static class Program
    {
        public static string[] arguments;
        public static int return_code = 0;

        [STAThread]
        public static int Main(string[] args)
        {
            arguments = args;
            AppStartup.Bootstrap.Initialize();
            Application.Run(new Form1());
            return return_code;
        }
    }
}
