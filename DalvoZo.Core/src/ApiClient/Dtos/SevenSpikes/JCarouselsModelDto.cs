using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using DalvoZo.Core.ApiClient.Dtos;

namespace DalvoZo.Core.ApiClient.Dtos.SevenSpikes
{
    /// <summary>
    /// Represents a nopCommerce j carousel model
    /// </summary>
    public sealed record JCarouselsModelDto() : ModelDto
    {
        /// <summary>
        /// Gets or sets the j carousel data source type class
        /// </summary>
        public string DataSourceTypeClass { get; set; }

        /// <summary>
        /// Gets or sets the j carousel general settings
        /// </summary>
        public JCarouselGeneralSettingsModelDto GeneralSettings { get; set; }

        /// <summary>
        /// Gets or sets the j carousel settings
        /// </summary>
        public JCarouselSettingsModelDto Settings { get; set; }

        /// <summary>
        /// Gets or sets the items to be included in the carousel
        /// </summary>
        public IList<JCarouselItemModelDto> Items { get; set; }
    }
}
