/*
 * Describes one shop item with its price, coupon and discount settings, starting from fixed
 * defaults and signing its current field values on request. signDo puts every public field, plus
 * version, nonce and timestamp, into a dictionary and stores the result of Root.RN.MakeSgin in the
 * private sign field, the only field it changes.
 */
using GarneLix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace garneLix._selviza
{
    using Root = GarneLix.Root;
    [Serializable]
    public class OneDShop
    {

        /// <summary>
        /// 商品id
        /// </summary>
        public int id;
        /// <summary>
        /// 类型1道具2货币3章节
        /// </summary>
        public int type;
        /// <summary>
        /// 商品名
        /// </summary>
        public string name;
        /// <summary>
        /// 商品价格
        /// </summary>
        public int price;
        /// <summary>
        /// 商品图标
        /// </summary>
        public string icon;
        /// <summary>
        /// 商品状态：0下架1上架
        /// </summary>
        public int status;
        /// <summary>
        /// 显示顺序(权重值越大往前排)
        /// </summary>
        public int weights;
        /// <summary>
        /// 商品描述
        /// </summary>
        public string desc;

        /// <summary>
        /// 限购数量（0不限）
        /// </summary>
        public int limit;

        /// <summary>
        /// 是否需要优惠券付费
        /// </summary>
        public bool needCoupon;
        /// <summary>
        /// 优惠券类型（1货币2章节）
        /// </summary>
        public int couponType;
        /// <summary>
        /// 优惠券商品id/章节id
        /// </summary>
        public int couponNum;

        #region 打折
        /// <summary>
        /// 打折类型（0不打折1永久还打折2限时打折3免费4限时免费）
        /// </summary>
        public int discountType;

        /// <summary>
        /// 打折开始时间
        /// </summary>
        public long discountBegin;

        /// <summary>
        /// 打折结束时间
        /// </summary>
        public long discountEnd;

        /// <summary>
        /// 打折价格
        /// </summary>
        public int discountPrice;

        /// <summary>
        /// 打折显示文本
        /// </summary>
        public string discountDesc;
        #endregion

        private string sign;

        /// <summary>
        /// There is no parameterless constructor, so when a saved project is loaded Newtonsoft.Json
        /// calls this one with the stored id and then sets the public fields found in the JSON; the
        /// defaults below remain only for fields absent from the file.
        /// </summary>
        public OneDShop(int id)
        {
            this.id = 0;
            this.type = 2;
            this.name = "";
            this.price = 1;
            this.icon = "";
            this.status = 1;
            this.weights = 1;
            this.desc = "";

            this.limit = 0;

            this.needCoupon = false;
            this.couponType = 1;
            this.couponNum = 0;

            this.discountType = 0;
            this.discountBegin = 0;
            this.discountEnd = 0;
            this.discountPrice = 1;
            this.discountDesc = "";

            this.sign = "";

            this.id = id;
            // D5 pads to at least five digits without cutting: id 42 gives the prefix followed by
            // 00042, and id 100001 gives 100001.
            this.name = "名称_" + string.Format("{0:D5}", id);

        }

        /// <summary>
        ///  给他签名
        /// </summary>
        public void signDo()
        {
            // sign reflects the field values at the time of this call; changing a field afterwards
            // leaves it stale until signDo runs again.
            var list = new Dictionary<string, string>();
            list.Add("version", "1.0");
            list.Add("nonce", Root.RN.MakerNonce());
            list.Add("timestamp", Root.RF.GetTime1001().ToString() ?? "");
            list.Add("id", id.ToString() ?? "");
            list.Add("type", type.ToString() ?? "");
            // Null strings are sent as empty strings, so a null name and an empty name produce the
            // same entry.
            list.Add("name", name ?? "");
            list.Add("price", price.ToString() ?? "");
            list.Add("icon", icon ?? "");
            list.Add("status", status.ToString() ?? "");
            list.Add("weights", weights.ToString() ?? "");
            list.Add("desc", desc ?? "");

            list.Add("limit", limit.ToString() ?? "");

            // bool.ToString gives True or False, and that text is what enters the signed
            // dictionary.
            list.Add("needCoupon", needCoupon.ToString() ?? "");
            list.Add("couponType", couponType.ToString() ?? "");
            list.Add("couponNum", couponNum.ToString() ?? "");

            list.Add("discountType", discountType.ToString() ?? "");
            list.Add("discountBegin", discountBegin.ToString() ?? "");
            list.Add("discountEnd", discountEnd.ToString() ?? "");
            list.Add("discountPrice", discountPrice.ToString() ?? "");
            list.Add("discountDesc", discountDesc ?? "");

            sign = Root.RN.MakeSgin(list);


        }

    }
}
