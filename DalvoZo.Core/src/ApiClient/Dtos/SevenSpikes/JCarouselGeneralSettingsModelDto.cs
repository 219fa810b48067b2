/*
 * Record derived from ModelDto that holds general carousel settings: three boolean flags and an
 * integer store scope value, all settable.
 */
using System.ComponentModel.DataAnnotations;
using DalvoZo.Core.ApiClient.Dtos;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes;

public sealed record JCarouselGeneralSettingsModelDto() : ModelDto
{
    public bool Enable { get; set; }

    public bool EnableOverrideForStore { get; set; }

    public bool IsTrialVersion { get; set; }

    public int ActiveStoreScopeConfiguration { get; set; }
}
