/*
 * Drives the attribute-value picker of the product attributes popup. On construction it fills the
 * value list, wires the back command and marks the values that start selected. These are either
 * the preselected ones or those named in the view model's SelectedValues. Tap and selection
 * handlers then change flags on the same ProductAttributeValueModel objects (IsSelected,
 * IsEnabled, IsAlertedSuggestion, CustomerEntersQty). For most control types,
 * DataViewToSelectedControls reapplies the stock and quantity rules after a tap, while checkbox
 * attributes toggle related values directly. The quantity entry handler writes the typed number
 * both to the view model and to the first value that takes a customer quantity.
 */
using DalvoZo.Core.Enums;
using DalvoZo.Core.Models.Common;
using DalvoZo.Core.Models.Fields;
using DalvoZo.Core.Models.Products;
using DalvoZo.Core.Utilities.Infrastructure.ConvertValueConverter;
using DalvoZo.Core.ViewModels.Products;
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductAttributesPopupPage : BasePopupPage<ProductAttributesPopupPageViewModel>
    {
        /// <summary>
        /// InitializeComponent must run first, because DataView reads
        /// HorizontalListProductAttributeControl, a XAML-named element that exists only after it.
        /// </summary>
        public ProductAttributesPopupPage(ProductAttributesPopupPageViewModel viewModel) : base(viewModel)
        {
            InitializeComponent();
            DataView();
        }

        #region Utilities

        /// <summary>
        /// Sets the back command, binds the value list and marks the starting selection. With no
        /// SelectedValues, the first value flagged IsPreSelected is chosen; otherwise
        /// SelectedValues is read as a comma-separated list of value names. Example: for a
        /// Checkboxes attribute with SelectedValues "Red, Blue", the split gives "Red" and "Blue"
        /// and both values are marked. The whole-string lookup finds no value named "Red, Blue", so
        /// the final step marks nothing more.
        /// </summary>
        private void DataView()
        {
            // Going back hands the view model's Parameters to the previous page through the
            // navigation service.
            ToolBarBackButton = new Command(async (arg) => { await ViewModel.NavigationService.GoBackAsync(pageParameters: ViewModel.Parameters); });

            // ToList binds a new list holding the same value objects, so values later added to or
            // removed from the attribute do not appear in the layout until the items source is set
            // again.
            BindableLayout.SetItemsSource(HorizontalListProductAttributeControl,
                    ViewModel.ProductAttributeModel.ProductAttributeValues.ToList());


            ProductAttributeValueModel selectedValue = null;
            if (string.IsNullOrEmpty(ViewModel.SelectedValues))
            {
                selectedValue = ViewModel.ProductAttributeModel.ProductAttributeValues.FirstOrDefault(p => p.IsPreSelected);
            }
            else
            {
                if (ViewModel.SelectedValues.Contains(",") && ViewModel.ProductAttributeModel.AttributeControlType != EAttributeControlType.Checkboxes)
                {

                }
                else
                {
                    // A single name such as "Red" is matched here and again by the split below,
                    // and both mark the same value.
                    selectedValue = ViewModel.ProductAttributeModel.ProductAttributeValues.FirstOrDefault(p => p.Name == ViewModel.SelectedValues);
                    // Names are trimmed after splitting, so "Red, Blue" and "Red,Blue" select the
                    // same values; matching is exact and case-sensitive.
                    foreach (var value in ViewModel.ProductAttributeModel.ProductAttributeValues.Where(p => ViewModel.SelectedValues.Split(',').Select(s => s.Trim()).Contains(p.Name)))
                        value.IsSelected = true;
                }
            }
            // A null lookup result marks nothing more.
            if (selectedValue != null) selectedValue.IsSelected = true;
        }

        /// <summary>
        /// Reapplies the stock and quantity rules to every value in three passes whose order
        /// matters. First, out-of-stock values are deselected and disabled. Next, values whose
        /// customer quantity text is filled are selected. Last, values that take a customer
        /// quantity, have no checkbox and have Quantity above zero are enabled. Example: a value
        /// with InventoryQuantity 0, CustomerEntersQty true, HasCheckBox false, QuantityText "2"
        /// and Quantity 2 is first deselected and disabled, then selected again, then enabled
        /// again.
        /// </summary>
        private void DataViewToSelectedControls()
        {
            ViewModel.ProductAttributeModel.ProductAttributeValues.Where(p => p.InventoryQuantity == 0)
                .ToList()
                .ForEach(p =>
                {
                    p.IsSelected = false;
                    p.IsEnabled = false;
                });

            // Only values with a positive AttributeValueId take part in the last two passes; a
            // value with id 0 stays as the first pass left it.
            ViewModel.ProductAttributeModel.ProductAttributeValues.
                Where(p => p.AttributeValueId > 0 &&
                    p.CustomerEntersQty &&
                    !string.IsNullOrEmpty(p.QuantityText))
                .ToList()
                .ForEach(p =>
                {
                    p.IsSelected = true;
                });

            ViewModel.ProductAttributeModel.ProductAttributeValues.
                Where(p => p.AttributeValueId > 0 &&
                    p.CustomerEntersQty &&
                    !p.HasCheckBox &&
                    p.Quantity > 0)
                .ToList()
                .ForEach(p =>
                {
                    p.IsEnabled = true;
                });
        }

        /// <summary>
        /// Creates a template whose row stacks a bordered color swatch, the name, several
        /// renderings of the price adjustment, and the quantity and checkbox controls. Each element
        /// is bound by property path to the ProductAttributeValueModel used as item context.
        /// </summary>
        private DataTemplate CreateProductAttributeValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var colorSquare = new BoxView();
                colorSquare.SetBinding(BoxView.ColorProperty, nameof(ProductAttributeValueModel.ColorSquaresRgb));

                var border = new Frame { Content = colorSquare };
                // The swatch and the frame background both follow ColorSquaresRgb, while the frame
                // border follows BorderColor.
                border.SetBinding(Frame.BorderColorProperty, nameof(ProductAttributeValueModel.BorderColor));
                border.SetBinding(VisualElement.BackgroundColorProperty, nameof(ProductAttributeValueModel.ColorSquaresRgb));

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, nameof(ProductAttributeValueModel.Name));

                var priceLabel = new Label();
                priceLabel.SetBinding(Label.TextProperty, nameof(ProductAttributeValueModel.PriceAdjustmentValue));

                var decimalValueLabel = new Label();
                decimalValueLabel.SetBinding(Label.TextProperty, "PriceAdjustmentValue.DecimalValue");

                var decimalValueFormattedLabel = new Label();
                // The same decimal amount is shown twice, once raw and once wrapped by the "({0})"
                // format, so an amount of 5 reads "(5)".
                decimalValueFormattedLabel.SetBinding(Label.TextProperty, "PriceAdjustmentValue.DecimalValue", stringFormat: "({0})");

                var integerPartSpan = new Span();
                integerPartSpan.SetBinding(Span.TextProperty, "PriceAdjustmentValue.IntegerPart");

                var decimalPartSpan = new Span();
                decimalPartSpan.SetBinding(Span.TextProperty, "PriceAdjustmentValue.DecimalPart");

                // IntegerPart and DecimalPart become two spans of one label, so both parts render
                // as one text, integer part first.
                var priceFormattedLabel = new Label { FormattedText = new FormattedString() };
                priceFormattedLabel.FormattedText.Spans.Add(integerPartSpan);
                priceFormattedLabel.FormattedText.Spans.Add(decimalPartSpan);

                var quantityEntry = new Entry { Keyboard = Keyboard.Numeric };
                // The quantity entry and its label appear only when CustomerEntersQty is true.
                quantityEntry.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductAttributeValueModel.CustomerEntersQty), BindingMode.OneWay);

                var checkBox = new CheckBox();
                checkBox.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductAttributeValueModel.HasCheckBox));

                var quantityLabel = new Label();
                quantityLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ProductAttributeValueModel.CustomerEntersQty), BindingMode.OneWay);

                var selectionCheckBox = new CheckBox();
                // This second checkbox uses HasCheckBox for its checked state, while the checkbox
                // above uses the same flag for its visibility.
                selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ProductAttributeValueModel.HasCheckBox));

                return new StackLayout
                {
                    Children =
                    {
                        border,
                        nameLabel,
                        priceLabel,
                        decimalValueLabel,
                        decimalValueFormattedLabel,
                        priceFormattedLabel,
                        quantityEntry,
                        checkBox,
                        quantityLabel,
                        selectionCheckBox
                    }
                };
            });
        }
        #endregion

        #region Event's

        /// <summary>
        /// Keeps the customer-entered quantity in the view model and in the first value whose
        /// CustomerEntersQty is true. That lookup must find a value, since FirstOrDefault returns
        /// null when none match. Text that is not a whole number, such as "1a", counts as 0, while
        /// "12" stores 12.
        /// </summary>
        private void CustomerEntersQtyValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            var value = e.NewTextValue;

            if (string.IsNullOrEmpty(value))
            {
                // A cleared field is stored as quantity 0.
                ViewModel.Quantity = Convert.ToInt32("0");

                ViewModel.FindProductAttributeValueByProperty(nameof(ProductAttributeValueModel.CustomerEntersQty),
                 true).FirstOrDefault().Quantity = ViewModel.Quantity;

                // The entry text is replaced by that value's QuantityText. When this changes the
                // text, the entry raises TextChanged again and this handler runs with the new
                // text.
                entry.Text = ViewModel.FindProductAttributeValueByProperty(nameof(ProductAttributeValueModel.CustomerEntersQty),
                    true).FirstOrDefault().QuantityText;
            }
            else
            {
                ViewModel.Quantity = int.TryParse(value, out var quantity) ? quantity : 0;

                ViewModel.FindProductAttributeValueByProperty(nameof(ProductAttributeValueModel.CustomerEntersQty),
                 true).FirstOrDefault().Quantity = ViewModel.Quantity;
            }
        }

        /// <summary>
        /// Handles a tap on an attribute value label. For a required attribute, it first flags the
        /// required values for the alert and resets IsVisibleAlertSuggestionHistory to a single
        /// entry: true when none of them is selected, false otherwise. It then reapplies the
        /// selection rules for the attribute's control type, unless the view model reports
        /// IsSelectedEvent.
        /// </summary>
        private void ProductAttribute_Clicked(object sender, EventArgs e)
        {
            if (ViewModel.ProductAttributeModel.IsRequired)
            {
                ViewModel.FindProductAttributeValueByProperty(nameof(ProductAttributeValueModel.IsRequired), true).
                    ForEach(p => p.IsAlertedSuggestion = true);

                IsVisibleAlertSuggestionHistory.Clear();

                if (!ViewModel.FindProductAttributeValueByProperty(nameof(ProductAttributeValueModel.IsRequired), true).
                   ToList().Any(p => p.IsSelected))
                {
                    IsVisibleAlertSuggestionHistory.Add(true);
                }
                else
                {
                    IsVisibleAlertSuggestionHistory.Add(false);
                }
            }

            if (ViewModel.IsSelectedEvent) return;

            // The tapped value is taken from the CommandParameter of the label's first gesture
            // recognizer. The sender must therefore be a Label whose first recognizer is a
            // TapGestureRecognizer carrying a ProductAttributeValueModel, or a cast throws. Its
            // IsSelected is read before this handler changes any value.
            var isSelectedProductAttributeValue = ((ProductAttributeValueModel)((TapGestureRecognizer)((Label)sender).GestureRecognizers[0]).CommandParameter).IsSelected;

            // Every listed control type except Checkboxes just reapplies
            // DataViewToSelectedControls; types that are not listed change nothing.
            switch (ViewModel.ProductAttributeModel.AttributeControlType)
            {
                case EAttributeControlType.DropdownList:
                    {
                        DataViewToSelectedControls();
                        break;
                    }
                case EAttributeControlType.RadioList:
                    {
                        DataViewToSelectedControls();
                        break;
                    }
                case EAttributeControlType.ColorSquares:
                    {
                        DataViewToSelectedControls();
                        break;
                    }
                case EAttributeControlType.ImageSquares:
                    {
                        DataViewToSelectedControls();
                        break;
                    }
                case EAttributeControlType.Checkboxes:
                    {
                        // Tapping an already selected checkbox value enables every value that has
                        // a positive id and Quantity above 0, and turns off customer quantity
                        // entry on them. Tapping an unselected value instead disables and
                        // deselects the customer-quantity values that have no checkbox and have
                        // Quantity above 0.
                        if (isSelectedProductAttributeValue)
                        {
                            ViewModel.ProductAttributeModel.ProductAttributeValues.
                                Where(p => p.AttributeValueId > 0 &&
                                    p.Quantity > 0)
                                .ToList()
                                .ForEach(p =>
                                {
                                    p.IsEnabled = true;
                                    p.CustomerEntersQty = false;
                                });
                        }
                        else
                        {
                            ViewModel.ProductAttributeModel.ProductAttributeValues.
                                Where(p => p.AttributeValueId > 0 &&
                                        p.CustomerEntersQty &&
                                        !p.HasCheckBox &&
                                        p.Quantity > 0)
                                .ToList()
                                .ForEach(p =>
                                {
                                    p.IsEnabled = false;
                                    p.IsSelected = false;
                                });
                        }
                        break;
                    }
                case EAttributeControlType.ReadonlyCheckboxes:
                    {
                        DataViewToSelectedControls();
                        break;
                    }
                case EAttributeControlType.TextBox:
                    {
                        DataViewToSelectedControls();
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles a selection in the list by marking every value that shares the selected item's
        /// Name as selected and alerted. SingleOrDefault throws when more than one item is
        /// selected, so this handler expects single selection. With nothing selected, it does
        /// nothing.
        /// </summary>
        private void ProductAttribute_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.SingleOrDefault() is ProductAttributeValueModel selectedItem)
            {
                ViewModel.FindProductAttributeValueByProperty(nameof(ProductAttributeValueModel.Name), selectedItem.Name).
                    ToList().
                    ForEach(p =>
                    {
                        p.IsSelected = true;
                        p.IsAlertedSuggestion = true;
                    });

                // A non-empty ClassId on the alert border starts a lookup: entries of
                // ViewModel.Objects whose value text contains it are checked against the items of
                // _listViewColoasableCollection.
                if (!string.IsNullOrEmpty(Border_ListBorder_Alert.ClassId))
                {
                    // The query runs lazily inside the loop and reads ClassId on each test. Once
                    // ClassId is set to "", every later entry matches, since every string contains
                    // the empty string.
                    var internalSelectedGuidIdListView = ViewModel.Objects.Where(p => p.Value.ToString().Contains(Border_ListBorder_Alert.ClassId));

                    foreach (var textPropTemp in internalSelectedGuidIdListView)
                    {
                        _listViewColoasableCollection.List.OfType<object>()
                            .ToList()
                            .ForEach(p =>
                            {
                                // Each entry's Key is used as a property name, looked up by
                                // reflection on every list item; items without that property are
                                // skipped. The property must be a string, or the cast below
                                // throws.
                                var selectedItemName = p.GetType().GetProperty(textPropTemp.Key);

                                if (selectedItemName != null)
                                {
                                    var loadSelectedItemName =
                                        (string)selectedItemName.GetValue(p, null);

                                    // Example: with ClassId "x7" and an entry whose Key is "Title"
                                    // and Value is "list-x7", any item whose Title is non-null
                                    // clears ClassId and empties the alert history.
                                    if (loadSelectedItemName != null)
                                    {
                                        Border_ListBorder_Alert.ClassId = "";
                                        IsVisibleAlertSuggestionHistory.Clear();
                                    }
                            }
                        });
                    }
                }
            }
        }
        #endregion
    }
}
