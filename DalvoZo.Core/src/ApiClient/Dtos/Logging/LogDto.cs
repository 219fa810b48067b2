/*
 * Carries one log entry: a severity level, short and full messages, request details such as IP and
 * URLs, a UTC timestamp and a build number.
 */
using System;
using DalvoZo.Core.ApiClient.Domain.Logging;

namespace DalvoZo.Core.ApiClient.Dtos.Logging
{
    public sealed record LogDto : ModelDto
    {
        public LogLevel LogLevel { get; set; } // LogLevel

        public string? ShortMessage { get; set; }

        public string? FullMessage { get; set; }

        public string? IpAddress { get; set; }

        /// <summary>
        /// Nullable, so an entry can be recorded without a customer.
        /// </summary>
        public int? CustomerId { get; set; }

        public string? PageUrl { get; set; }

        public string? ReferrerUrl { get; set; }

        public DateTime CreatedOnUtc { get; set; }

        public int CurrentBuildNumber { get; set; }
    }
}
