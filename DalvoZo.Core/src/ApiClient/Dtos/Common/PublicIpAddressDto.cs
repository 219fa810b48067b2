/*
 * Response carrying one public IP address as the Ip string.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Common
{
    public sealed record PublicIpAddressDto : BaseDto
    {
        public string Ip { get; set; }
    }
}
