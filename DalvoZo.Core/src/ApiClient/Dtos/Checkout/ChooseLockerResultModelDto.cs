/*
 * Result of a locker search: the lockers found, error messages, and a success flag derived from
 * those errors.
 */
using System.Collections.Generic;
using System.Linq;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    public sealed record ChooseLockerResultModelDto : ModelDto
    {
        public ChooseLockerResultModelDto()
        {
            this.Lockers = new List<LockerModelDto>();
            this.Errors = new List<string>();
        }

        public IList<LockerModelDto> Lockers { get; set; }

        /// <summary>
        /// Computed on each read; true while Errors is empty, as it is after construction.
        /// </summary>
        public bool Success => !this.Errors.Any();

        public IList<string> Errors { get; set; }
    }
}
