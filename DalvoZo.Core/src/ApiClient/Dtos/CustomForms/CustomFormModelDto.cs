/*
 * Describes a custom form: its name, success message, view name, hide-on-success flag and fields.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.CustomForms;

public sealed record CustomFormModelDto : EntityModelDto
{
	public string Name { get; set; }
	public string SuccessMessage { get; set; }
	public string PartialViewName { get; set; }
	public bool HideFormOnSuccess { get; set; }
	/// <summary>
	/// Starts as an empty list when the record is constructed.
	/// </summary>
	public IList<CustomFormFieldModelDto> AvailableFields { get; set; } = new List<CustomFormFieldModelDto>();
}
