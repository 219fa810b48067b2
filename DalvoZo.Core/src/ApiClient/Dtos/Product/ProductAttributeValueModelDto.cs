/*
 * One selectable value of a product attribute. It holds a name, colour square RGB text, an
 * optional square picture, and the price adjustment as text and decimal with a percentage flag. It
 * also holds a preselection flag, a picture id and the quantity settings.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Product
{
    public sealed record ProductAttributeValueModelDto : EntityModelDto
    {
        public string Name { get; set; }
        public string ColorSquaresRgb { get; set; }
        public PictureModelDto ImageSquaresPictureModel { get; set; }
        public string PriceAdjustment { get; set; }
        public bool PriceAdjustmentUsePercentage { get; set; }
        public decimal PriceAdjustmentValue { get; set; }
        public bool IsPreSelected { get; set; }
        public int PictureId { get; set; }
        public bool CustomerEntersQty { get; set; }
        public int Quantity { get; set; }
    }
}
