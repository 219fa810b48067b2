/*
 * Holds one page of customer warranty entries together with the paging data that goes with them.
 */
using System.Collections.Generic;
using DalvoZo.Core.ApiClient.Dtos.Common;

namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record CustomerWarrantiesModelDto : ModelDto
    {
        public IList<CustomerWarrantyModelDto> CustomerWarranties { get; set; }
        public PagerModelDto PagerModel { get; set; }
    }
}
