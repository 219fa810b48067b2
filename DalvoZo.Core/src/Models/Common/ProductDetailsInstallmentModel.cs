/*
 * Groups a product's installment offers, a three-installment plan and a four-installment plan,
 * under one currency code and one legal text.
 */
namespace DalvoZo.Core.Models.Common;

public sealed class ProductDetailsInstallmentModel : SimpleModel
{
    public string CurrencyCode { get; set; }
    public string LegalMentions { get; set; }
    public ProductDetailsInstallmentDataModel ThreeInstallmentsModel { get; set; }
    public ProductDetailsInstallmentDataModel FourInstallmentsModel { get; set; }
}
