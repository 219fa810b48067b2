/*
 * Empty abstract root for request and response DTOs that, unlike ModelDto types, carry no
 * CustomProperties.
 */
namespace DalvoZo.Core.ApiClient.Dtos
{
    public abstract record BaseDto
    {
    }
}
