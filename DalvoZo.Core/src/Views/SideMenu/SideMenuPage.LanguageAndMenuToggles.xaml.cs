/*
 * Builds in code the side menu's top controls: a RO/EN language toggle pair, a Menu/Categories
 * option toggle pair and a list of menu items. Each toggle is a tappable frame whose tap runs a
 * view model command. Data triggers watch a boolean view model property and swap the background
 * and text colors, so one frame of each pair looks selected. All bindings resolve against the
 * page's inherited binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalvoZo.Core.ViewModels.SideMenu;

namespace DalvoZo.Core.Views.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\SideMenu\\SideMenuPage.xaml")]
    public sealed partial class SideMenuPage : BaseContentPage<SideMenuPageViewModel>
    {
        /// <summary>
        /// Returns a vertical stack that holds the language row, then the option row, then the item
        /// list.
        /// </summary>
        private View CreateSideMenuOptionsLayout()
        {
            var romanianLanguageFrame = new Frame { Padding = new Thickness(10, 5), HasShadow = false };
            // The background has only a true-case trigger, so when the flag is false the frame
            // falls back to its default background. For example, if IsSelectedRomanianLanguage is
            // true, RO shows black with white text and EN shows its default background with black
            // text.
            AddSelectionTrigger(romanianLanguageFrame, nameof(SideMenuPageViewModel.IsSelectedRomanianLanguage), true, VisualElement.BackgroundColorProperty, Color.Black);
            romanianLanguageFrame.GestureRecognizers.Add(CreateTapGesture(nameof(SideMenuPageViewModel.RomanianLanguageCommand)));

            var romanianLanguageLabel = new Label { Text = "RO", HorizontalTextAlignment = TextAlignment.Center };
            // There is one trigger per value, so the text color flips between white and black; if
            // the binding does not resolve to a bool, neither trigger fires and the default color
            // remains.
            AddSelectionTrigger(romanianLanguageLabel, nameof(SideMenuPageViewModel.IsSelectedRomanianLanguage), true, Label.TextColorProperty, Color.White);
            AddSelectionTrigger(romanianLanguageLabel, nameof(SideMenuPageViewModel.IsSelectedRomanianLanguage), false, Label.TextColorProperty, Color.Black);
            romanianLanguageFrame.Content = romanianLanguageLabel;

            var englishLanguageFrame = new Frame { Padding = new Thickness(10, 5), HasShadow = false };
            // English keys off the same Romanian flag, using false, so the two frames can never be
            // highlighted together.
            AddSelectionTrigger(englishLanguageFrame, nameof(SideMenuPageViewModel.IsSelectedRomanianLanguage), false, VisualElement.BackgroundColorProperty, Color.Black);
            englishLanguageFrame.GestureRecognizers.Add(CreateTapGesture(nameof(SideMenuPageViewModel.EnglishLanguageCommand)));

            var englishLanguageLabel = new Label { Text = "EN", HorizontalTextAlignment = TextAlignment.Center };
            AddSelectionTrigger(englishLanguageLabel, nameof(SideMenuPageViewModel.IsSelectedRomanianLanguage), false, Label.TextColorProperty, Color.White);
            AddSelectionTrigger(englishLanguageLabel, nameof(SideMenuPageViewModel.IsSelectedRomanianLanguage), true, Label.TextColorProperty, Color.Black);
            englishLanguageFrame.Content = englishLanguageLabel;

            var menuOptionFrame = new Frame { Padding = new Thickness(10, 5), HasShadow = false };
            AddSelectionTrigger(menuOptionFrame, nameof(SideMenuPageViewModel.IsSelectedMenuOption), true, VisualElement.BackgroundColorProperty, Color.Black);
            menuOptionFrame.GestureRecognizers.Add(CreateTapGesture(nameof(SideMenuPageViewModel.MenuOptionCommand)));

            var menuOptionLabel = new Label { Text = "Menu", HorizontalTextAlignment = TextAlignment.Center };
            AddSelectionTrigger(menuOptionLabel, nameof(SideMenuPageViewModel.IsSelectedMenuOption), true, Label.TextColorProperty, Color.White);
            AddSelectionTrigger(menuOptionLabel, nameof(SideMenuPageViewModel.IsSelectedMenuOption), false, Label.TextColorProperty, Color.Black);
            menuOptionFrame.Content = menuOptionLabel;

            var categoriesOptionFrame = new Frame { Padding = new Thickness(10, 5), HasShadow = false };
            // Mirrors the English frame: Categories is highlighted whenever IsSelectedMenuOption
            // is false.
            AddSelectionTrigger(categoriesOptionFrame, nameof(SideMenuPageViewModel.IsSelectedMenuOption), false, VisualElement.BackgroundColorProperty, Color.Black);
            categoriesOptionFrame.GestureRecognizers.Add(CreateTapGesture(nameof(SideMenuPageViewModel.CategoriesOptionCommand)));

            var categoriesOptionLabel = new Label { Text = "Categories", HorizontalTextAlignment = TextAlignment.Center };
            AddSelectionTrigger(categoriesOptionLabel, nameof(SideMenuPageViewModel.IsSelectedMenuOption), false, Label.TextColorProperty, Color.White);
            AddSelectionTrigger(categoriesOptionLabel, nameof(SideMenuPageViewModel.IsSelectedMenuOption), true, Label.TextColorProperty, Color.Black);
            categoriesOptionFrame.Content = categoriesOptionLabel;

            var sideMenuItemsView = new CollectionView();
            // Binds the items source by path, so the list follows the view model's SideMenuItems
            // property.
            sideMenuItemsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(SideMenuPageViewModel.SideMenuItems));

            return new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { romanianLanguageFrame, englishLanguageFrame }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { menuOptionFrame, categoriesOptionFrame }
                    },
                    sideMenuItemsView
                }
            };
        }

        private static void AddSelectionTrigger(VisualElement element, string path, bool value, BindableProperty property, object setterValue)
        {
            // The trigger's target type must match the element, so the element's runtime type is
            // passed in; it fires when the bound value equals Value.
            var trigger = new DataTrigger(element.GetType())
            {
                Binding = new Binding(path),
                Value = value
            };
            // A trigger undoes its setter when its condition stops matching, which restores the
            // property's previous value without any explicit reset.
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            element.Triggers.Add(trigger);
        }

        private static TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            var tapGesture = new TapGestureRecognizer();
            // Binding the command by path means a tap runs that view model command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tapGesture;
        }
    }
}
