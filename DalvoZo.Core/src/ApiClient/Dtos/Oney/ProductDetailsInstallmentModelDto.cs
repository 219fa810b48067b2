/*
 * Groups a currency code, legal text and three- and four-instalment plan details, each null until
 * set.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Oney;

public sealed record ProductDetailsInstallmentModelDto : ModelDto
{
    public string CurrencyCode { get; set; }

    public ProductDetailsInstallmentDataModelDto ThreeInstallmentsModel { get; set; }

    public ProductDetailsInstallmentDataModelDto FourInstallmentsModel { get; set; }

    public string LegalMentions { get; set; }
}
