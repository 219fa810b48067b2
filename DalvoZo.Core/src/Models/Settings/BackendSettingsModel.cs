/*
 * Holds two build numbers, one labelled for a mandatory update and one for an optional update.
 */
namespace DalvoZo.Core.Models.Settings;

public sealed class BackendSettingsModel : SimpleModel
{
    public int MandatoryUpdateBuildNumber { get; set; }
    public int OptionalUpdateBuildNumber { get; set; }
}
