/*
 * Holds an email, external identifier and auth method name for an entity record.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Customer;

public sealed record AssociatedExternalAuthModelDto : EntityModelDto
{
	public string Email { get; set; }
	public string ExternalIdentifier { get; set; }
	public string AuthMethodName { get; set; }
}
