/*
 * Supplies device information as an ExternalInfoDto for tracking calls.
 */
using DalvoZo.Core.ApiClient.Dtos.Tracking;

namespace DalvoZo.Core.Services.DependencyServices
{
    public interface ITrackingInfoService
    {
        ExternalInfoDto GetDeviceInfo();
    }
}
