/*
 * Checkout step response. It names the section to go to, or the section to update along with a
 * model of type T, and flags a wrong billing address.
 */
namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record NextStepResponse<T> : BaseDto
    {
        public UpdateSectionModelDto UpdateSectionModel { get; set; }
        public string GotoSection { get; set; }
        public bool WrongBillingAddress { get; set; }
        public sealed record UpdateSectionModelDto
        {
            public string Name { get; set; }
            public T Model { get; set; }
        }
    }
}
