/*
 * Plain data holder for one order: seller and buyer ids and names, order and payment numbers,
 * amounts and state, with the uploaded files it covers.
 */
using System;
using System.Collections.Generic;

namespace PrintUI
{
    public class Order//订单对象
    {
        public int order_id;            //主键
        public String order_sn;         //系统订单号
        public String pay_sn;           //支付单号
        public int seller_id;           //卖家ID
        public String seller_name;      //卖家名称
        public int buyer_id;            //买家ID
        public String buyer_name;       //买家名称
        public long add_time;           //订单时间
        public Single goods_amount;     //货款金额
        public Single order_amount;     //订单金额
        public int order_state;         //订单状态
        /// <summary>
        /// Both a single upload and a list exist; the constructor creates each as an empty object
        /// or list, so neither is null after construction.
        /// </summary>
        public Upload upload;
        public List<Upload> upload_list;

        public Order()
        {
            order_id = 0;
            order_sn = "";
            pay_sn = "";
            seller_id = 0;
            seller_name = "";
            buyer_id = 0;
            buyer_name = "";
            add_time = 0L;
            goods_amount = 0f;
            order_amount = 0f;
            order_state = 0;
            upload = new Upload();
            upload_list = new List<Upload>();
        }
    }
}
