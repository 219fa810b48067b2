/*
 * One offered shipping option: rate-computation system name, name, description, fee as both text
 * and decimal, rate and a selection flag.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout;

public sealed record CoreShippingMethodModelDto : ModelDto
{
    public string ShippingRateComputationMethodSystemName { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Fee { get; set; }

    public decimal FeeValue { get; set; }

    public decimal Rate { get; set; }

    public bool Selected { get; set; }
}
