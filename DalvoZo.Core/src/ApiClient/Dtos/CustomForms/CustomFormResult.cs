/*
 * Pairs a success flag with a result string for a custom form.
 */
namespace DalvoZo.Core.ApiClient.Dtos.CustomForms;

public sealed record CustomFormResult : ModelDto
{
	public bool Success { get; set; }
	public string Result { get; set; }
}
