using System.ComponentModel.DataAnnotations;
using DalvoZo.Core.ApiClient.Dtos;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    /// <summary>
    /// Represents a nopCommerce j carousel settings model
    /// </summary>
    public sealed record JCarouselSettingsModelDto() : ModelDto
    {
        /// <summary>
        /// Gets or sets the name of the carousel
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Gets or sets the title of the carousel
        /// </summary>
        public string? Title { get; set; }

        /// <summary>
        /// Gets or sets the Data source type of the carousel
        /// </summary>
        public string? DataSourceType { get; set; }

        /// <summary>
        /// Gets or sets the settings for Big Carousel
        /// </summary>
        public JCarouselEntitySettingsModelDto? JCarouselEntitySettings { get; set; }
    }
}
