/*
 * Basic customer identity: numeric Id, CustomerGuid, username and email. It derives from BaseDto,
 * so it has no CustomProperties.
 */
using System;

namespace DalvoZo.Core.ApiClient.Dtos
{
    public sealed record CustomerDto : BaseDto
    {
        public int Id { get; set; }
        public Guid CustomerGuid { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
    }
}
