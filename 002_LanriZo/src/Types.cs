namespace LanriZo
{
    /// <summary>
    /// 广告对象，down_path 为下载到本机的路径，未下载时为空
    /// </summary>
    public class Advertisement
    {
        public int advertisement_id;            //广告ID
        public string advertisement_url;        //广告下载地址
        public long advertisement_play_size;    //广告文件大小（字节）
        public int advertisement_play_time;     //播放时长（秒）
        public string down_path;                //本机保存路径

        public Advertisement()
        {
            advertisement_url = "";
            down_path = "";
        }
    }

    /// <summary>
    /// 界面主题目录与图标语言目录
    /// </summary>
    public class MachineConfig
    {
        public string themedir = "default";
        public string language = "zh-CN";
    }

    public enum Language
    {
        Chinese,
        English
    }

    public enum LabelId
    {
        LabelId_CONFIRMATION,
        LabelId_NO_PRICE_PLEASE_CONTACT_ADMINISTRATOR,
        LabelId_PAGES,
        LabelId_PRINT_QUANTITY,
        LabelId_COST
    }

    //DEVMODE 的取值
    public enum DMCOLOR
    {
        DMCOLOR_MONOCHROME = 1,
        DMCOLOR_COLOR = 2
    }

    public enum DMDUP
    {
        DMDUP_SIMPLEX = 1,
        DMDUP_VERTICAL = 2,
        DMDUP_HORIZONTAL = 3
    }

    public enum DMPAPER
    {
        A3 = 8,
        A4 = 9
    }

    public enum PrinterStatus
    {
        Idle,
        Paused,
        Offline
    }
}
