/*
 * Plain data holder for one price level: eight prices, one for each mix of black or colour, A3 or
 * A4, and single or double sided, plus an id and a level, all starting at zero.
 */
using System;

namespace PrintUI
{
    public class PrintPrice//商户文印打印价格定义
    {
        /// <summary>
        /// Prices are Single, so sums of many prices carry float rounding.
        /// </summary>
        public Single black_a3_single;      //黑白A3单面
        public Single black_a4_single;      //黑白A4单面
        public Single black_a3_double;      //黑白A3双面
        public Single black_a4_double;      //黑白A4双面
        public Single colored_a3_single;    //彩印A3单面
        public Single colored_a4_single;    //彩印A4单面
        public Single colored_a3_double;    //彩印A3双面
        public Single colored_a4_double;    //彩印A4双面
        public int price_id;                //价格ID
        public int price_level;             //价格等级

        public PrintPrice()
        {
            black_a3_single = 0f;
            black_a4_single = 0f;
            black_a3_double = 0f;
            black_a4_double = 0f;
            colored_a3_single = 0f;
            colored_a4_single = 0f;
            colored_a3_double = 0f;
            colored_a4_double = 0f;
            price_id = 0;
            price_level = 0;
        }
    }
}
