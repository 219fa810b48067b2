/*
 * Postal code held as a string, so leading zeros are kept.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Country
{
    public sealed record ZipPostalCodeModelDto : BaseDto
    {
        public string Number { get; set; }
    }
}
