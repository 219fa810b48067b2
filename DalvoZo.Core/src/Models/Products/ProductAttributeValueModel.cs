/*
 * Describes one selectable value of a product attribute: a name, optional System.Drawing colours
 * for its square and border, a picture, a price adjustment kept both as text and as a PriceModel
 * with a percentage flag, and selection details such as pre-selection, checkbox, parcel flags and
 * quantity.
 */
using DalvoZo.Core.Models.Media;
using System.Drawing;

namespace DalvoZo.Core.Models.Products
{
    public sealed class ProductAttributeValueModel : BaseModelWithId
    {
        #region Properties

        public string Name { get; set; }

        public Color? ColorSquaresRgb { get; set; }

        public Color? BorderColor { get; set; }

        public PictureModel ImageSquaresPictureModel { get; set; }

        public string PriceAdjustment { get; set; }

        public bool PriceAdjustmentUsePercentage { get; set; }

        public PriceModel PriceAdjustmentValue { get; set; }

        public bool IsPreSelected { get; set; }

        public bool HasCheckBox { get; set; }

        #endregion

        #region Properties With Notify

        public int PictureId { get; set; }

        public bool IsParcelInsurance { get; set; }

        public bool IsParcelOpening { get; set; }
        /// <summary>
        /// In this group only CustomerEntersQty raises a change notification; the others are plain
        /// auto-properties.
        /// </summary>
        private bool customerEntersQuantity;
        public bool CustomerEntersQty
        {
            get => customerEntersQuantity;
            set
            {
                customerEntersQuantity = value;
                OnPropertyChanged(nameof(CustomerEntersQty));
            }
        }

        public int Quantity { get; set; }
        #endregion
    }
}
