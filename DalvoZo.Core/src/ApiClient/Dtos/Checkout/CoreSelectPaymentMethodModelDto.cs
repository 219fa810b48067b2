/*
 * Describes the payment step: reward-point details, whether points are used, the chosen method and
 * the offered methods.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Checkout;

using System.Collections.Generic;

public sealed record CoreSelectPaymentMethodModelDto : ModelDto
{
    public CoreSelectPaymentMethodModelDto()
    {
        // Starts as an empty list so callers can add or enumerate without a null check.
        AvailablePaymentMethods = new List<CorePaymentMethodModelDto>();
    }

    public bool DisplayRewardPoints { get; set; }

    public int RewardPointsBalance { get; set; }

    public string RewardPointsAmount { get; set; }

    public bool RewardPointsEnoughToPayForOrder { get; set; }

    public bool UseRewardPoints { get; set; }

    //payment methods
    public string PaymentMethod { get; set; }

    public IList<CorePaymentMethodModelDto> AvailablePaymentMethods { get; set; }
}
