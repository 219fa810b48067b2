namespace DalvoZo.Core.Models.Products
{
    public sealed class PriceModel : BaseModel
    {
        public decimal DecimalValue { get; set; }
        public string IntegerPart { get; set; }
        public string DecimalPart { get; set; }
    }

}
