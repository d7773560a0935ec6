using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrintUI;

namespace LanriZo
{
    /// <summary>
    /// 服务器应答的解析：订单在 "order"，主机在 "host"，价格在 "price_list"，广告在 "advertisement_list"
    /// </summary>
    public class Json
    {
        /// <summary>
        /// 顶层字段的文本，字段不存在或内容无法解析时返回 ""
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFieldValue(string field, string json)
        {
            try
            {
                JToken token = JObject.Parse(json)[field];
                if (token is JValue value)
                {
                    return Convert.ToString(value.Value, CultureInfo.InvariantCulture) ?? "";
                }
                if (token != null)
                {
                    return token.ToString(Formatting.None);
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// 订单，upload 为第一个文件（应答自带的 upload，否则第一个文件的副本，不与 upload_list[0] 同一对象），
        /// upload_list 为全部文件；解析失败返回空订单
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Order GetOrder(string json)
        {
            Order order = Parse<Order>(json, "order") ?? new Order();
            if (order.upload_list.Count > 0)
            {
                JToken answer = JObject.Parse(json)["order"];
                if (answer["upload"] == null)
                {
                    order.upload = answer["upload_list"][0].ToObject<Upload>();
                }
            }
            return order;
        }

        /// <summary>
        /// 主机及其打印机（各带打印机状态），失败返回 null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Host GetHost(string json)
        {
            return Parse<Host>(json, "host");
        }

        /// <summary>
        /// 价格阶梯，保持服务器的顺序，失败返回 null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<PrintPrice> GetPrintPrice(string json)
        {
            return Parse<List<PrintPrice>>(json, "price_list");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Advertisement> GetAdvertisement(string json)
        {
            return Parse<List<Advertisement>>(json, "advertisement_list");
        }

        private static T Parse<T>(string json, string field) where T : class
        {
            try
            {
                return JObject.Parse(json)[field].ToObject<T>();
            }
            catch (Exception ex)
            {
                Tool.Log(Work.logFile, "Json", "Parse-" + field, ex.Message);
            }
            return null;
        }
    }
}
