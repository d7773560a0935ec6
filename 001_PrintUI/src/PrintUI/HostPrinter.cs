/*
 * Plain data holder for one printer of a machine; host_id links it back to a Host, and each
 * instance owns a nested HostPrinterState for its live readings.
 */
using System;

namespace PrintUI
{
    public class HostPrinter//商户打印机对象
    {
        public int hostprinter_id;                  //主键
        public String hostprinter_name;             //打印机名称
        public int host_id;                         //商户ID
        public int hostprinter_type;                //0===A3彩印机
        public int hostprinter_state;               //状态
        public String hostprinter_model;            //设备型号
        public int order_number;                    //排序编号
        /// <summary>
        /// These capability fields are ints, not bools, and the constructor sets each of them to 0,
        /// so they all start at 0 until filled in.
        /// </summary>
        public int is_a3;                           //是否支持A3
        public int is_a4;                           //是否支持A4
        public int is_white_black;                  //黑白
        public int is_color;                        //是否彩印
        public int is_single;                       //支持单面
        public int is_double;                       //支持双面
        public HostPrinterState hostPrinterState;   //打印机状态
        public int use_null_status;                 //打印机使用情况 0-未使用  1-已锁定 2-使用中

        public HostPrinter()
        {
            hostprinter_id = 0;
            hostprinter_name = "";
            host_id = 0;
            hostprinter_type = 0;
            hostprinter_state = 0;
            hostprinter_model = "";
            order_number = 0;
            is_a3 = 0;
            is_a4 = 0;
            is_white_black = 0;
            is_color = 0;
            is_single = 0;
            is_double = 0;
            // Created here so the nested state is not null right after construction; its error
            // code starts at 1, not 0.
            hostPrinterState = new HostPrinterState();
            use_null_status = 0;
        }
    }
}
