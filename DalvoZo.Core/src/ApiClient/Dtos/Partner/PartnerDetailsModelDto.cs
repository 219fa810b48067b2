/*
 * Describes one partner for a details view: its text fields, a picture, an address and a nested
 * application record.
 */
#nullable enable
using DalvoZo.Core.ApiClient.Dtos.Product;

namespace DalvoZo.Core.ApiClient.Dtos.Partner
{
    public sealed record PartnerDetailsModelDto : ModelDto
    {
        public string? Name { get; set; }

        public string? Description { get; set; }

        public string? SeName { get; set; }

        public string? PartnerCategory { get; set; }
        
        public PictureModelDto PictureModel { get; set; }

        public DalvoZo.Core.ApiClient.Dtos.Common.CoreAddressDto Address { get; set; }

        public PartnerApplyModelDto Apply { get; set; }

        /// <summary>
        /// The nested objects are created here so that these non-nullable properties already hold
        /// instances after default construction, while the text fields stay null.
        /// </summary>
        public PartnerDetailsModelDto()
        {
            PictureModel = new PictureModelDto();
            Address = new DalvoZo.Core.ApiClient.Dtos.Common.CoreAddressDto();
            Apply = new PartnerApplyModelDto();
        }
    }
}
