/*
 * Pairs instalment options with a selected option id; the list is null until assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Oney
{
    public sealed record PublicPaymentModelDto : BaseDto
    {
        public List<InstalmentModelDto> Installments { get; set; }

        public string SelectedInstallmentId { get; set; }
    }
}
