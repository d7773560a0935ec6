using System;
using System.Collections.Generic;
using System.Management;

namespace LanriZo
{
    /// <summary>
    /// 获取硬件信息：本机每个接在USB上的存储设备在结果里占一项，内容为所问的类别名
    /// </summary>
    public class HH_Lib
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string[] GetAll(string kind)
        {
            List<string> list = new List<string>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
                {
                    foreach (ManagementBaseObject device in searcher.Get())
                    {
                        list.Add(kind);
                    }
                }
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "HH_Lib", "GetAll", ex.Message);
            }
            return list.ToArray();
        }
    }
}
