/*
 * Abstract base that gives every model DTO a CustomProperties dictionary, which starts empty.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public abstract record ModelDto
    {
        public Dictionary<string, object> CustomProperties { get; set; } = new();
    }
}
