using System.ComponentModel.DataAnnotations;
using DalvoZo.Core.ApiClient.Domain.AjaxFilter;
using DalvoZo.Core.ApiClient.Dtos;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes;

/// <summary>
///     Represents a manufacturer filter item dto
/// </summary>
public sealed record ManufacturerFilterItemDto() : BaseDto
{
    /// <summary>
    ///     Gets or sets the id
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    ///     Gets or sets the name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets the state of the filter item
    /// </summary>
    public FilterItemState FilterItemState { get; set; }
}
