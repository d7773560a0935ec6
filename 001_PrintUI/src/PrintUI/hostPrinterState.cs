/*
 * Plain data holder for the live readings of one printer, keyed by hostprinter_id: an error code
 * and message, paper and toner levels, and temperature and humidity.
 */
using System;

namespace PrintUI
{
    public class HostPrinterState//设备状态对象
    {
        public int hostprinter_id;              //打印机ID
        public int hostprinter_error_code;      //打印机错误代码
        public String hostprinter_error_message;//打印机状态描述
        public int hostprinter_paper_a3;        //A3纸张剩余量
        public int hostprinter_paper_a4;        //A4纸张剩余量
        public int hostprinter_ink_black;       //黑色墨粉剩余量
        public int hostprinter_ink_color;       //彩色墨粉量
        public Single hostprinter_temperature;  //打印机当前温度
        public Single hostprinter_humidity;     //打印机当前湿度

        public HostPrinterState()
        {
            hostprinter_id = 0;
            // Unlike the other fields, the error code defaults to 1 instead of 0, so a fresh state
            // object does not carry a zero code.
            hostprinter_error_code = 1;
            hostprinter_error_message = "";
            hostprinter_paper_a3 = 0;
            hostprinter_paper_a4 = 0;
            hostprinter_ink_black = 0;
            hostprinter_ink_color = 0;
            hostprinter_temperature = 0f;
            hostprinter_humidity = 0f;
        }
    }
}
