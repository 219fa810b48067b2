/*
 * Holds an order number with a customer email and phone number, plus two flags choosing which
 * contact value to match the order by.
 */
namespace DalvoZo.Core.ApiClient.Dtos.GuestReturnRequest
{
    public sealed record FindOrderModelDto : ModelDto
    {
        public string CustomOrderNumber { get; set; } // String
        public string CustomerEmail { get; set; } // String
        public string CustomerPhoneNumber { get; set; } // String
        public bool FindOrderUsingEmail { get; set; } // Boolean
        public bool FindOrderUsingPhoneNumber { get; set; } // Boolean
    }
}
