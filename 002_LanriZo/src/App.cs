using System;
using System.Windows;

namespace LanriZo
{
    /// <summary>
    /// 程序入口：打开主窗口 BootPage
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new BootPage());
        }
    }
}
