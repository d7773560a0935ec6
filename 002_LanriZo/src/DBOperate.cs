using System;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace LanriZo
{
    /// <summary>
    /// 离线订单来源（Work.fake_app 大于0时）：从数据库读订单，应答与 host_print/get_Order 相同。
    /// 连接串在 config.ini [data] db_connection，表结构见 DBOperate.sql
    /// </summary>
    public class DBOperate
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ConfirmPrintCode(string print_code)
        {
            try
            {
                string connection = Tool.ReadIniData("data", "db_connection", "", Tool.GetFilePath("config.ini"));
                using (SqlConnection conn = new SqlConnection(connection))
                using (SqlCommand cmd = new SqlCommand("SELECT o.order_sn, o.pay_sn, o.goods_amount, o.order_amount, o.order_state, u.* FROM print_order o JOIN print_upload u ON u.order_id = o.order_id"
                    + " WHERE o.order_id IN (SELECT order_id FROM print_upload WHERE print_code = @code OR multifile_id = @code) ORDER BY u.id", conn))
                {
                    cmd.Parameters.AddWithValue("@code", print_code);
                    conn.Open();
                    JArray uploads = new JArray();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            JObject row = new JObject();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[reader.GetName(i)] = JToken.FromObject(reader.GetValue(i));
                            }
                            uploads.Add(row);
                        }
                    }
                    if (uploads.Count == 0)
                    {
                        return new JObject { ["code"] = "0", ["status"] = "0", ["msg"] = "打印码不存在！" }.ToString();
                    }
                    JObject order = (JObject)uploads[0].DeepClone();
                    order["upload_list"] = uploads;
                    return new JObject { ["code"] = "200", ["status"] = "1", ["msg"] = "", ["order"] = order }.ToString();
                }
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "DBOperate", "ConfirmPrintCode", ex.Message);
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string HttpDownloadFile(string url, string path)
        {
            return Tool.HttpDownloadFile(url, path, 120000);
        }
    }
}
