/*
 * Wraps the customer's warranty entries in one list, which stays null until assigned.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.Models.Customers;

public sealed class CustomerWarrantiesModel : SimpleModel
{
    public IList<CustomerWarrantyModel> CustomerWarranties { get; set; }
}
