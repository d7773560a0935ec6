/*
 * Plain data holder for one machine: public fields with defaults set in the constructor, plus the
 * printers it carries, each a HostPrinter that in turn holds its own HostPrinterState.
 */
using System;
using System.Collections.Generic;

namespace PrintUI
{
    public class Host//服务器数据对象
    {
        public int host_id;                     //主键，自动增长
        public String host_name;                //机器名称
        public int seller_id;                   //上级商家id
        public Single host_longitude;           //经度
        public Single host_latitude;            //纬度
        public int host_type;                   //机器类型 0-文印机
        public int host_state;                  //机器状态
        public long host_addtime;               //添加时间
        public String machine_code;             //机器ID
        public String host_salesman;            //业务员
        /// <summary>
        /// The constructor gives this an empty list, so callers can add to it or loop over it
        /// without a null check.
        /// </summary>
        public List<HostPrinter> printers;      //打印机数组

        public Host()
        {
            host_id = 0;
            host_name = "";
            seller_id = 0;
            host_longitude = 0f;
            host_latitude = 0f;
            host_type = 0;
            host_state = 0;
            host_addtime = 0L;
            machine_code = "";
            host_salesman = "";
            printers = new List<HostPrinter>();
        }
    }
}
