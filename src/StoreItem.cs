/*
 * Holds one store product's display data and derives two values from it: a coin amount parsed from
 * Tag and a product type chosen from an integer code.
 */
using System;
using System.Collections.Generic;

namespace LotuserLib
{
    public class StoreItem
    {
        /// <summary>
        /// Stays Unknown, the enum's zero value, until GetProductTypeFromInt sets it.
        /// </summary>
        private eProductType _productType;

        private int _coinEarned;

        public String FormattedPrice { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public List<String> Keywords { get; set; }
        public String ProductId { get; set; }
        public eProductType ProductType
        {
            get
            {
                return _productType;
            }
        }

        public string Tag { get; set; }
        public Uri ImageUri { get; set; }

        /// <summary>
        /// Int32.TryParse sets the result to 0 on failure, so null, empty or non-numeric tags give
        /// 0, while "12" gives 12.
        /// </summary>
        public static int GetCoinFromTag(string tag)
        {
            int earnedCoin = 0;
            try
            {
                Int32.TryParse(tag, out earnedCoin); 
            }
            catch (Exception)
            {
            }
            return earnedCoin;
        }

        /// <summary>
        /// Maps 1 to Durable and 2 to Consumable, matching the enum's numeric values; any other
        /// code gives Unknown.
        /// </summary>
        public void  GetProductTypeFromInt(int id)
        {
             switch (id)
	        {
		        case 1:
                    _productType = eProductType.Durable;
			        break;
                case 2:
                    _productType = eProductType.Consumable;
                    break;
		        default:
                    _productType = eProductType.Unknown;
			        break;
	        }
        }
        
        /// <summary>
        /// Gives the same result as GetCoinFromTag(Tag); the null and empty check only skips the
        /// parse.
        /// </summary>
        public int GetCoinEarned()
        {
            int coinEarn = 0;
            if (this.Tag != null && this.Tag != "")
            {
                try
                {
                    Int32.TryParse(this.Tag, out coinEarn); 
                }
                catch (Exception)
                {
                }
            }
            return coinEarn;
        }
        public enum eProductType
        {
            Unknown = 0,
            Durable = 1,
            Consumable = 2
        }
    }
}
