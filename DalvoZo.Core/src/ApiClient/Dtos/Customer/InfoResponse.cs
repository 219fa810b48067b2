/*
 * Pairs a customer info model with a list of error strings.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Customer
{
    public sealed record InfoResponse : BaseDto
    {
        public CustomerInfoModelDto Model { get; set; }
        public IList<string> Errors { get; set; }
    }
}
