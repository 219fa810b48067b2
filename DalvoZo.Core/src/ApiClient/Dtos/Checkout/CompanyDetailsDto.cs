using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DalvoZo.Core.ApiClient.Dtos.Checkout
{
    /// <summary>
    /// Error starts as an empty list, so it is not null when "errors" is absent, though an explicit
    /// JSON null replaces it. Record equality compares the list by reference, so equal messages in
    /// separate lists still compare unequal.
    /// </summary>
    public sealed record CompanyDetailsDto
    {
        /// <summary>
        /// Gets or sets the registration number
        /// </summary>
        [JsonPropertyName("registrationNumber")]
        public string RegistrationNumber { get; set; }

        /// <summary>
        /// Gets or sets the registered name of the company
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the address of the company
        /// </summary>
        [JsonPropertyName("address")]
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the zip or postal code of the company
        /// </summary>
        [JsonPropertyName("zipPostalCode")]
        public string ZipPostalCode { get; set; }

        /// <summary>
        /// Gets or sets the state or province of the company
        /// </summary>
        [JsonPropertyName("stateProvince")]
        public string StateProvince { get; set; }

        /// <summary>
        /// Gets or sets the company's phone number
        /// </summary>
        [JsonPropertyName("phoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Some specific errors for a Company checkout process
        /// </summary>
        [JsonPropertyName("errors")]
        public List<string> Error { get; set; } = new();
    }
}
