/*
 * Holds an order address as plain settable strings, most of them paired with a bool flag. No
 * property here reports changes, and the class never derives a flag from its string, so whoever
 * fills the model must set both members of each pair.
 */
namespace DalvoZo.Core.Models.Orders;

public sealed class AddressModel : BaseModelWithId
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public string Company { get; set; }
    /// <summary>
    /// This flag is set apart from Company, so nothing here stops an empty Company from having a
    /// true flag.
    /// </summary>
    public bool IsNotEmptyCompany { get; set; }
    public string CountryName { get; set; }
    public bool IsNotEmptyCountryName { get; set; }
    public string StateProvinceName { get; set; }
    public bool IsNotEmptyStateProvinceName { get; set; }
    public string County { get; set; }
    public bool IsNotEmptyCounty { get; set; }
    public string City { get; set; }
    public bool IsNotEmptyCity { get; set; }
    public string StreetAddress { get; set; }
    public bool IsNotEmptyStreetAddress { get; set; }
    public string ZipPostalCode { get; set; }
    public bool IsNotEmptyZipPostalCode { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsNotEmptyPhoneNumber { get; set; }
    public string FaxNumber { get; set; }
    public bool IsNotEmptyFaxNumber { get; set; }

    public string Address1 { get; set; }
}
