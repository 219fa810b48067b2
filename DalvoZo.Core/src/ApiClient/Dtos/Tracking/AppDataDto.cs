/*
 * Wraps the device and app details held in ExtInfo.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Tracking
{
    public sealed record AppDataDto : BaseDto
    {
        public ExternalInfoDto ExtInfo { get; set; }
    }
}
