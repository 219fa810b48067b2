/*
 * Carries one device installation record with its platform, push channel, user id and string tags.
 */
using System.Collections.Generic;

namespace DalvoZo.Core.ApiClient.Dtos.Notifications
{
    public sealed record DeviceInstallationDto : BaseDto
    {
        public string InstallationId { get; set; }

        public string Platform { get; set; }

        public string PushChannel { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<string> Tags { get; set; } = new();
    }
}
