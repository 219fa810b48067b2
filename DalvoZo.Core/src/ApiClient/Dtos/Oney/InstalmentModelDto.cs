/*
 * Describes one instalment option: a total cost, an id and instalment amounts kept as strings.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Oney
{
    public sealed record InstalmentModelDto : BaseDto
    {
        public decimal TotalCost { get; set; }

        public string Id { get; set; }

        public List<string> InstallmentValues { get; set; } = new List<string>();
    }
}
