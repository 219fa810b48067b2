/*
 * Builds the account page and, for its list of account options, a row template that binds each
 * option's icon, name, connection switch and tap command from an AccountOptionModel. The
 * constructor only loads the XAML-declared layout, and the static template factory shares no state
 * with the page instance.
 */
using DalvoZo.Core.Models.Account;
using DalvoZo.Core.ViewModels.Account;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Account
{
    public sealed partial class AccountPage : BaseContentPage<AccountPageViewModel>
    {
        public AccountPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call returns a new DataTemplate whose lambda runs per rendered item, so every row
        /// gets its own controls bound to that item.
        /// </summary>
        private static DataTemplate CreateOptionTemplate()
        {
            return new DataTemplate(() =>
            {
                var icon = new Image();
                icon.SetBinding(Image.SourceProperty, nameof(AccountOptionModel.Icon));

                var name = new Label { VerticalOptions = LayoutOptions.Center };
                name.SetBinding(Label.TextProperty, nameof(AccountOptionModel.Name));

                var connected = new Switch { HorizontalOptions = LayoutOptions.End };
                // Visibility and toggle state both bind to IsConnect, so the switch shows only
                // while IsConnect is true and then starts toggled on.
                connected.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountOptionModel.IsConnect));
                connected.SetBinding(Switch.IsToggledProperty, nameof(AccountOptionModel.IsConnect));

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AccountOptionModel.Command));

                // The Auto columns size to the icon and the switch, and the star column gives the
                // name the remaining width.
                var row = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                row.Children.Add(icon, 0, 0);
                row.Children.Add(name, 1, 0);
                row.Children.Add(connected, 2, 0);
                // The recognizer is attached to the whole grid, so tapping anywhere in the row
                // runs the bound Command.
                row.GestureRecognizers.Add(tap);

                return row;
            });
        }
    }
}
