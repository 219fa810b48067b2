using System;

namespace DalvoZo.Core.Models.Products
{
    public sealed class PriceModel : BaseModel
    {
        public decimal DecimalValue { get; set; }
        public string IntegerPart { get; set; }
        public string DecimalPart { get; set; }

        /// <summary>
        /// Set-only: fills DecimalValue and, from the amount rounded to 2 places, IntegerPart and
        /// a two-digit DecimalPart without sign (-12.5 gives "-12" and "50").
        /// </summary>
        public decimal PriceValue
        {
            set
            {
                var rounded = Math.Round(value, 2);
                var integer = Math.Truncate(rounded);
                DecimalValue = value;
                IntegerPart = (rounded < 0 && integer == 0 ? "-" : string.Empty) + string.Format("{0:0}", integer);
                DecimalPart = string.Format("{0:00}", Math.Abs((rounded - integer) * 100));
            }
        }
    }

}
