/*
 * Toggles the product page between short and full description by flipping the visibility of three
 * XAML elements.
 */
using System;
using System.Runtime.CompilerServices;
using Autofac;
using Autofac.Core;
using DalvoZo.Core.Controls.GestureRecognizers;
using DalvoZo.Core.Extensions;
using DalvoZo.Core.Models;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Models.SevenSpikes;
using DalvoZo.Core.ViewModels.Products;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        /// <summary>
        /// Inverts the current states instead of setting fixed values, so a second click restores
        /// the original layout.
        /// </summary>
        private void ToggleLongDescriptionButtonClicked(object sender, EventArgs e)
        {
            // Each element is flipped independently, so their relative visibility stays as the
            // XAML first set it.
            ShowFullDescription.IsVisible = !ShowFullDescription.IsVisible;
            FullDescriptionLayout.IsVisible = !FullDescriptionLayout.IsVisible;
            ShortDescriptionLayout.IsVisible = !ShortDescriptionLayout.IsVisible;
        }
    }
}
