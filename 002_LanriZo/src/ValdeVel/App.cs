using System;
using System.Windows;

namespace ValdeVel
{
    /// <summary>
    /// 程序入口：打开扫描复印窗口 ScanCopy
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new ScanCopy());
        }
    }
}
