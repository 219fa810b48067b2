/*
 * Backend settings with two build numbers, one for a mandatory update and one for an optional
 * update.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Settings
{
    public sealed record BackendSettingsModelDto : ModelDto
    {
        public int MandatoryUpdateBuildNumber { get; set; }
        public int OptionalUpdateBuildNumber { get; set; }
    }
}
