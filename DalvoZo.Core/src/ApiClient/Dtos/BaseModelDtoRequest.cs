/*
 * Generic request that wraps a model of type T together with a string-to-string Form dictionary of
 * extra fields.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record BaseModelDtoRequest<T> : BaseDto
    {
        public T Model { get; set; }
        public Dictionary<string, string> Form { get; set; }
    }
}
