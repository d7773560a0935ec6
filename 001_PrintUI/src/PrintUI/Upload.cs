/*
 * Plain data holder for one uploaded file and its print job: who sent it, where to fetch it, its
 * page count, the chosen print settings, and the resulting code, state and money. An Order holds
 * one of these or a list of them.
 */
using System;

namespace PrintUI
{
    public class Upload//上传文件对象
    {
        public int id;                      //id
        public int userid;                  //上传用户ID
        public String username;             //用户名称
        public String filename;             //文件名称
        public String filetitle;            //文件标题
        public String fileurl;              //文件下载路径
        public long uptime;                 //上传时间
        public String filetype;             //文件类型
        public int filepages;               //文件页数
        public int filesizes;               //文件大小
        public int filestate;               //状态
        public String print_code;           //打印编码
        public int print_state;             //打印状态
        public long print_time;             //打印时间 ===最新的打印时间===
        public Single print_money;          //打印金额
        /// <summary>
        /// The dm_ settings are int codes whose values are listed in the comments beside them; the
        /// constructor sets all of them to 0, so dm_copies starts at 0 rather than 1, and paper
        /// size and colour start at their stated defaults of A4 and single colour.
        /// </summary>
        public int dm_orientation;          //介质宽度  1=横向  2=纵向
        public int dm_paper_size;           //纸张大小  0=A4 1=A3，默认为A4
        public int dm_copies;               //打印份数
        public int dm_color;                //颜色模式 0=单色 1=彩色，默认为单色
        public int dm_duplex;               //双面打印 0=单面 1=双面，默认为单面
        public int print_pages;             //打印页数
        public String multifile_id;         //多文件标识
        /// <summary>
        /// print_ranges and down_path start as empty strings, not null.
        /// </summary>
        public string print_ranges;         // 部分打印页码范围
        public string down_path;            // 文件临时下载路径

        public Upload()
        {
            id = 0;
            userid = 0;
            username = "";
            filename = "";
            filetitle = "";
            fileurl = "";
            uptime = 0L;
            filetype = "";
            filepages = 0;
            filesizes = 0;
            filestate = 0;
            print_code = "";
            print_state = 0;
            print_time = 0L;
            print_money = 0f;
            dm_orientation = 0;
            dm_paper_size = 0;
            dm_copies = 0;
            dm_color = 0;
            dm_duplex = 0;
            print_pages = 0;
            print_ranges = "";
            down_path = "";
        }
    }
}
