/*
 * Holds one address's values together with the per-field state an address form needs: paired
 * Enabled and Required flags, a border colour per field, catalog switches, and the option lists
 * for the country, state, city and street pickers. Every property is backed by a private field,
 * and its setter stores the value, then raises PropertyChanged through the inherited helper, so
 * any binding refreshes whenever code assigns it. The model holds no rules linking its properties:
 * ids, names, flags, colours and lists are set independently, and nothing here reacts to another
 * property changing.
 */
using DalvoZo.Core.Models.SpecificationAtributes;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace DalvoZo.Core.Models.Address;

/// <summary>
/// The address form edits this model in place, so every property notifies.
/// </summary>
public sealed class CoreAddressModel : BaseModelWithId
{
    /// <summary>
    /// Setters do not compare old and new values, so assigning the current value again still raises
    /// PropertyChanged; adding an equality check would change that and skip the refresh bound views
    /// get today.
    /// </summary>
    private string firstName;
    public string FirstName { get => firstName; set { firstName = value; OnPropertyChanged(nameof(FirstName)); } }

    private string lastName;
    public string LastName { get => lastName; set { lastName = value; OnPropertyChanged(nameof(LastName)); } }

    /// <summary>
    /// FullName is a stored value, not computed from FirstName and LastName; setting either name
    /// leaves FullName untouched, so code that wants them consistent must set FullName as well.
    /// </summary>
    private string fullName;
    public string FullName { get => fullName; set { fullName = value; OnPropertyChanged(nameof(FullName)); } }

    private string email;
    public string Email { get => email; set { email = value; OnPropertyChanged(nameof(Email)); } }

    /// <summary>
    /// Company, ContactPerson, VatNumber and RegistrationNumber are ordinary strings whatever
    /// IsCompany says; the model does not clear them when IsCompany turns false.
    /// </summary>
    private string company;
    public string Company { get => company; set { company = value; OnPropertyChanged(nameof(Company)); } }

    private string contactPerson;
    public string ContactPerson { get => contactPerson; set { contactPerson = value; OnPropertyChanged(nameof(ContactPerson)); } }

    private string vatNumber;
    public string VatNumber { get => vatNumber; set { vatNumber = value; OnPropertyChanged(nameof(VatNumber)); } }

    private string registrationNumber;
    public string RegistrationNumber { get => registrationNumber; set { registrationNumber = value; OnPropertyChanged(nameof(RegistrationNumber)); } }

    /// <summary>
    /// The ids are nullable, so no selection (null) differs from id 0. CountryId and CountryName
    /// are separate, and setting one never updates the other, so after a picker change both must be
    /// assigned to keep the id and display text in step.
    /// </summary>
    private int? countryId;
    public int? CountryId { get => countryId; set { countryId = value; OnPropertyChanged(nameof(CountryId)); } }

    private string countryName;
    public string CountryName { get => countryName; set { countryName = value; OnPropertyChanged(nameof(CountryName)); } }

    /// <summary>
    /// StateProvinceId and StateProvinceName pair the same way, and a new CountryId does not clear
    /// them, so an earlier state stays in place after the country changes unless the caller resets
    /// it.
    /// </summary>
    private int? stateProvinceId;
    public int? StateProvinceId { get => stateProvinceId; set { stateProvinceId = value; OnPropertyChanged(nameof(StateProvinceId)); } }

    private string stateProvinceName;
    public string StateProvinceName { get => stateProvinceName; set { stateProvinceName = value; OnPropertyChanged(nameof(StateProvinceName)); } }

    /// <summary>
    /// County has no id and no option list here; it is free text only.
    /// </summary>
    private string county;
    public string County { get => county; set { county = value; OnPropertyChanged(nameof(County)); } }

    /// <summary>
    /// CityId and City are independent; nothing here checks that CityId matches an entry in
    /// AvailableCities or that City matches that entry's text.
    /// </summary>
    private int? cityId;
    public int? CityId { get => cityId; set { cityId = value; OnPropertyChanged(nameof(CityId)); } }

    private string city;
    public string City { get => city; set { city = value; OnPropertyChanged(nameof(City)); } }

    /// <summary>
    /// StreetId has no paired name property and, like CityId, is not checked against
    /// AvailableStreets.
    /// </summary>
    private int? streetId;
    public int? StreetId { get => streetId; set { streetId = value; OnPropertyChanged(nameof(StreetId)); } }

    private string address1;
    public string Address1 { get => address1; set { address1 = value; OnPropertyChanged(nameof(Address1)); } }

    private string address2;
    public string Address2 { get => address2; set { address2 = value; OnPropertyChanged(nameof(Address2)); } }

    /// <summary>
    /// StreetNumber, Building, Entrance and Apartment are strings, so values such as 12A or 007 are
    /// kept exactly as typed.
    /// </summary>
    private string streetNumber;
    public string StreetNumber { get => streetNumber; set { streetNumber = value; OnPropertyChanged(nameof(StreetNumber)); } }

    private string building;
    public string Building { get => building; set { building = value; OnPropertyChanged(nameof(Building)); } }

    private string entrance;
    public string Entrance { get => entrance; set { entrance = value; OnPropertyChanged(nameof(Entrance)); } }

    private string apartment;
    public string Apartment { get => apartment; set { apartment = value; OnPropertyChanged(nameof(Apartment)); } }

    /// <summary>
    /// ZipPostalCode is a string as well, so leading zeros survive and no format is checked here.
    /// </summary>
    private string zipPostalCode;
    public string ZipPostalCode { get => zipPostalCode; set { zipPostalCode = value; OnPropertyChanged(nameof(ZipPostalCode)); } }

    private string phoneNumber;
    public string PhoneNumber { get => phoneNumber; set { phoneNumber = value; OnPropertyChanged(nameof(PhoneNumber)); } }

    private string faxNumber;
    public string FaxNumber { get => faxNumber; set { faxNumber = value; OnPropertyChanged(nameof(FaxNumber)); } }

    /// <summary>
    /// FullAddress is stored, not built from the parts; editing Address1, City or any other part
    /// leaves it unchanged.
    /// </summary>
    private string fullAddress;
    public string FullAddress { get => fullAddress; set { fullAddress = value; OnPropertyChanged(nameof(FullAddress)); } }

    /// <summary>
    /// IsCompany only stores and notifies; it does not toggle CompanyEnabled, CompanyRequired or
    /// any other flag.
    /// </summary>
    private bool isCompany;
    public bool IsCompany { get => isCompany; set { isCompany = value; OnPropertyChanged(nameof(IsCompany)); } }

    /// <summary>
    /// IsSelected lives on this one instance; setting it does not clear IsSelected on other
    /// addresses.
    /// </summary>
    private bool isSelected;
    public bool IsSelected { get => isSelected; set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); } }

    /// <summary>
    /// Enabled flags are bool fields, so each reads false until assigned, and a new model reports
    /// every field disabled until its filler sets them.
    /// </summary>
    private bool companyEnabled;
    public bool CompanyEnabled { get => companyEnabled; set { companyEnabled = value; OnPropertyChanged(nameof(CompanyEnabled)); } }

    private bool vatNumberEnabled;
    public bool VatNumberEnabled { get => vatNumberEnabled; set { vatNumberEnabled = value; OnPropertyChanged(nameof(VatNumberEnabled)); } }

    private bool registrationNumberEnabled;
    public bool RegistrationNumberEnabled { get => registrationNumberEnabled; set { registrationNumberEnabled = value; OnPropertyChanged(nameof(RegistrationNumberEnabled)); } }

    /// <summary>
    /// Country and state/province have Enabled flags but no Required flags in this model, and the
    /// name and email fields have neither.
    /// </summary>
    private bool countryEnabled;
    public bool CountryEnabled { get => countryEnabled; set { countryEnabled = value; OnPropertyChanged(nameof(CountryEnabled)); } }

    private bool stateProvinceEnabled;
    public bool StateProvinceEnabled { get => stateProvinceEnabled; set { stateProvinceEnabled = value; OnPropertyChanged(nameof(StateProvinceEnabled)); } }

    private bool countyEnabled;
    public bool CountyEnabled { get => countyEnabled; set { countyEnabled = value; OnPropertyChanged(nameof(CountyEnabled)); } }

    private bool cityEnabled;
    public bool CityEnabled { get => cityEnabled; set { cityEnabled = value; OnPropertyChanged(nameof(CityEnabled)); } }

    private bool streetAddressEnabled;
    public bool StreetAddressEnabled { get => streetAddressEnabled; set { streetAddressEnabled = value; OnPropertyChanged(nameof(StreetAddressEnabled)); } }

    private bool streetAddress2Enabled;
    public bool StreetAddress2Enabled { get => streetAddress2Enabled; set { streetAddress2Enabled = value; OnPropertyChanged(nameof(StreetAddress2Enabled)); } }

    private bool streetNumberEnabled;
    public bool StreetNumberEnabled { get => streetNumberEnabled; set { streetNumberEnabled = value; OnPropertyChanged(nameof(StreetNumberEnabled)); } }

    private bool buildingEnabled;
    public bool BuildingEnabled { get => buildingEnabled; set { buildingEnabled = value; OnPropertyChanged(nameof(BuildingEnabled)); } }

    private bool entranceEnabled;
    public bool EntranceEnabled { get => entranceEnabled; set { entranceEnabled = value; OnPropertyChanged(nameof(EntranceEnabled)); } }

    private bool apartmentEnabled;
    public bool ApartmentEnabled { get => apartmentEnabled; set { apartmentEnabled = value; OnPropertyChanged(nameof(ApartmentEnabled)); } }

    private bool zipPostalCodeEnabled;
    public bool ZipPostalCodeEnabled { get => zipPostalCodeEnabled; set { zipPostalCodeEnabled = value; OnPropertyChanged(nameof(ZipPostalCodeEnabled)); } }

    /// <summary>
    /// PhoneEnabled and FaxEnabled pair with PhoneNumber and FaxNumber, but the flag names drop the
    /// Number suffix, so bindings must use the names as written.
    /// </summary>
    private bool phoneEnabled;
    public bool PhoneEnabled { get => phoneEnabled; set { phoneEnabled = value; OnPropertyChanged(nameof(PhoneEnabled)); } }

    private bool faxEnabled;
    public bool FaxEnabled { get => faxEnabled; set { faxEnabled = value; OnPropertyChanged(nameof(FaxEnabled)); } }

    /// <summary>
    /// Required flags are independent of the Enabled flags: nothing stops a field from being
    /// required while disabled, and both kinds default to false.
    /// </summary>
    private bool companyRequired;
    public bool CompanyRequired { get => companyRequired; set { companyRequired = value; OnPropertyChanged(nameof(CompanyRequired)); } }

    private bool vatNumberRequired;
    public bool VatNumberRequired { get => vatNumberRequired; set { vatNumberRequired = value; OnPropertyChanged(nameof(VatNumberRequired)); } }

    private bool registrationNumberRequired;
    public bool RegistrationNumberRequired { get => registrationNumberRequired; set { registrationNumberRequired = value; OnPropertyChanged(nameof(RegistrationNumberRequired)); } }

    private bool countyRequired;
    public bool CountyRequired { get => countyRequired; set { countyRequired = value; OnPropertyChanged(nameof(CountyRequired)); } }

    private bool cityRequired;
    public bool CityRequired { get => cityRequired; set { cityRequired = value; OnPropertyChanged(nameof(CityRequired)); } }

    private bool streetAddressRequired;
    public bool StreetAddressRequired { get => streetAddressRequired; set { streetAddressRequired = value; OnPropertyChanged(nameof(StreetAddressRequired)); } }

    private bool streetAddress2Required;
    public bool StreetAddress2Required { get => streetAddress2Required; set { streetAddress2Required = value; OnPropertyChanged(nameof(StreetAddress2Required)); } }

    private bool streetNumberRequired;
    public bool StreetNumberRequired { get => streetNumberRequired; set { streetNumberRequired = value; OnPropertyChanged(nameof(StreetNumberRequired)); } }

    private bool buildingRequired;
    public bool BuildingRequired { get => buildingRequired; set { buildingRequired = value; OnPropertyChanged(nameof(BuildingRequired)); } }

    private bool entranceRequired;
    public bool EntranceRequired { get => entranceRequired; set { entranceRequired = value; OnPropertyChanged(nameof(EntranceRequired)); } }

    private bool apartmentRequired;
    public bool ApartmentRequired { get => apartmentRequired; set { apartmentRequired = value; OnPropertyChanged(nameof(ApartmentRequired)); } }

    private bool zipPostalCodeRequired;
    public bool ZipPostalCodeRequired { get => zipPostalCodeRequired; set { zipPostalCodeRequired = value; OnPropertyChanged(nameof(ZipPostalCodeRequired)); } }

    private bool phoneRequired;
    public bool PhoneRequired { get => phoneRequired; set { phoneRequired = value; OnPropertyChanged(nameof(PhoneRequired)); } }

    private bool faxRequired;
    public bool FaxRequired { get => faxRequired; set { faxRequired = value; OnPropertyChanged(nameof(FaxRequired)); } }

    /// <summary>
    /// The three catalog switches are independent; ForceStreetCatalog can be true while
    /// UseStreetCatalog is false, and none of them loads or clears AvailableCities or
    /// AvailableStreets.
    /// </summary>
    private bool useCityCatalog;
    public bool UseCityCatalog { get => useCityCatalog; set { useCityCatalog = value; OnPropertyChanged(nameof(UseCityCatalog)); } }

    private bool useStreetCatalog;
    public bool UseStreetCatalog { get => useStreetCatalog; set { useStreetCatalog = value; OnPropertyChanged(nameof(UseStreetCatalog)); } }

    private bool forceStreetCatalog;
    public bool ForceStreetCatalog { get => forceStreetCatalog; set { forceStreetCatalog = value; OnPropertyChanged(nameof(ForceStreetCatalog)); } }

    /// <summary>
    /// Border colours are Color structs assigned from outside; each setter notifies only its own
    /// property, so recolouring one field leaves the other fields' bindings untouched.
    /// </summary>
    private Color firstNameBorderColor;
    public Color FirstNameBorderColor { get => firstNameBorderColor; set { firstNameBorderColor = value; OnPropertyChanged(nameof(FirstNameBorderColor)); } }

    private Color lastNameBorderColor;
    public Color LastNameBorderColor { get => lastNameBorderColor; set { lastNameBorderColor = value; OnPropertyChanged(nameof(LastNameBorderColor)); } }

    private Color emailBorderColor;
    public Color EmailBorderColor { get => emailBorderColor; set { emailBorderColor = value; OnPropertyChanged(nameof(EmailBorderColor)); } }

    private Color companyBorderColor;
    public Color CompanyBorderColor { get => companyBorderColor; set { companyBorderColor = value; OnPropertyChanged(nameof(CompanyBorderColor)); } }

    private Color vatNumberBorderColor;
    public Color VatNumberBorderColor { get => vatNumberBorderColor; set { vatNumberBorderColor = value; OnPropertyChanged(nameof(VatNumberBorderColor)); } }

    private Color registrationNumberBorderColor;
    public Color RegistrationNumberBorderColor { get => registrationNumberBorderColor; set { registrationNumberBorderColor = value; OnPropertyChanged(nameof(RegistrationNumberBorderColor)); } }

    private Color countryBorderColor;
    public Color CountryBorderColor { get => countryBorderColor; set { countryBorderColor = value; OnPropertyChanged(nameof(CountryBorderColor)); } }

    private Color stateBorderColor;
    public Color StateBorderColor { get => stateBorderColor; set { stateBorderColor = value; OnPropertyChanged(nameof(StateBorderColor)); } }

    private Color countyBorderColor;
    public Color CountyBorderColor { get => countyBorderColor; set { countyBorderColor = value; OnPropertyChanged(nameof(CountyBorderColor)); } }

    private Color cityBorderColor;
    public Color CityBorderColor { get => cityBorderColor; set { cityBorderColor = value; OnPropertyChanged(nameof(CityBorderColor)); } }

    /// <summary>
    /// StateBorderColor, StreetBorderColor and FaxBorderColor do not match any value property's
    /// name exactly, and FullName and ContactPerson have no border colour, so bindings must use
    /// these names as they stand.
    /// </summary>
    private Color streetBorderColor;
    public Color StreetBorderColor { get => streetBorderColor; set { streetBorderColor = value; OnPropertyChanged(nameof(StreetBorderColor)); } }

    private Color streetNumberBorderColor;
    public Color StreetNumberBorderColor { get => streetNumberBorderColor; set { streetNumberBorderColor = value; OnPropertyChanged(nameof(StreetNumberBorderColor)); } }

    private Color address2BorderColor;
    public Color Address2BorderColor { get => address2BorderColor; set { address2BorderColor = value; OnPropertyChanged(nameof(Address2BorderColor)); } }

    private Color buildingBorderColor;
    public Color BuildingBorderColor { get => buildingBorderColor; set { buildingBorderColor = value; OnPropertyChanged(nameof(BuildingBorderColor)); } }

    private Color entranceBorderColor;
    public Color EntranceBorderColor { get => entranceBorderColor; set { entranceBorderColor = value; OnPropertyChanged(nameof(EntranceBorderColor)); } }

    private Color apartmentBorderColor;
    public Color ApartmentBorderColor { get => apartmentBorderColor; set { apartmentBorderColor = value; OnPropertyChanged(nameof(ApartmentBorderColor)); } }

    private Color zipPostalCodeBorderColor;
    public Color ZipPostalCodeBorderColor { get => zipPostalCodeBorderColor; set { zipPostalCodeBorderColor = value; OnPropertyChanged(nameof(ZipPostalCodeBorderColor)); } }

    private Color phoneNumberBorderColor;
    public Color PhoneNumberBorderColor { get => phoneNumberBorderColor; set { phoneNumberBorderColor = value; OnPropertyChanged(nameof(PhoneNumberBorderColor)); } }

    private Color faxBorderColor;
    public Color FaxBorderColor { get => faxBorderColor; set { faxBorderColor = value; OnPropertyChanged(nameof(FaxBorderColor)); } }

    /// <summary>
    /// Each list is null until assigned. Assigning a new collection raises PropertyChanged for the
    /// property, while adding or removing items in the existing ObservableRangeCollection raises
    /// its own CollectionChanged instead; its range methods batch many items into one notification.
    /// </summary>
    private ObservableRangeCollection<SelectListItem> availableCountries;
    public ObservableRangeCollection<SelectListItem> AvailableCountries { get => availableCountries; set { availableCountries = value; OnPropertyChanged(nameof(AvailableCountries)); } }

    /// <summary>
    /// Nothing here refills AvailableStates when CountryId changes; the code that changes the
    /// country has to replace or refill this list itself.
    /// </summary>
    private ObservableRangeCollection<SelectListItem> availableStates;
    public ObservableRangeCollection<SelectListItem> AvailableStates { get => availableStates; set { availableStates = value; OnPropertyChanged(nameof(AvailableStates)); } }

    /// <summary>
    /// Cities and streets follow the same rule, and these lists exist whether or not UseCityCatalog
    /// or UseStreetCatalog is true.
    /// </summary>
    private ObservableRangeCollection<SelectListItem> availableCities;
    public ObservableRangeCollection<SelectListItem> AvailableCities { get => availableCities; set { availableCities = value; OnPropertyChanged(nameof(AvailableCities)); } }

    private ObservableRangeCollection<SelectListItem> availableStreets;
    public ObservableRangeCollection<SelectListItem> AvailableStreets { get => availableStreets; set { availableStreets = value; OnPropertyChanged(nameof(AvailableStreets)); } }
}
