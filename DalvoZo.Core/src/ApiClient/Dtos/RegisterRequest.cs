/*
 * Registration request that pairs a RegisterModelDto with a string-to-string Form dictionary, the
 * same shape as BaseModelDtoRequest.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record RegisterRequest : BaseDto
    {
        public RegisterModelDto Model { get; set; }
        public Dictionary<string, string> Form { get; set; }
    }
}
