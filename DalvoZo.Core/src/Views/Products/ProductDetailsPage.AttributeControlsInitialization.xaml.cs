/*
 * Builds the attribute controls of the product details page from the view model's
 * ProductAttributeClientChoices. Construction resets each value's IsAdded flag and loads the XAML.
 * It then creates one control per value according to the attribute's control type id and adds it
 * to FormsFlowLayout with a press recognizer. Finally it binds the stepper and list controls to
 * page commands. Created controls are kept in three dictionaries keyed by value id, which the
 * press recognizers read when pressed.
 */
using System.Linq;

using DalvoZo.Core.Services.Helpers;
using DalvoZo.Core.Services.Logs.Enums;
using DalvoZo.Core.Services.Logs.Helpers;
using DalvoZo.Core.ViewModels.Products;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvoZo.Core.Views.Products
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public sealed partial class ProductDetailsPage : BaseContentPage<ProductDetailsPageViewModel>
    {
        #region constructors

        public ProductDetailsPage()
            : base()
        {
            InitializeControls();

        }

        #endregion

        #region initialization helpers

        /// <summary>
        /// The height steppers run the page's attribute height decrement and increment commands.
        /// </summary>
        private void InitializeBindCommands()
        {
            this.StepperHeightDown.BindCommand(this.AtrDecrementHeightCommand);
            this.StepperHeightUp.BindCommand(this.AtrIncrementHeightCommand);
        }

        /// <summary>
        /// The two requires-attributes containers are bound together with the name of a view model
        /// flag; each list view gets the command for its date, time, design or file change.
        /// </summary>
        private void InitializeBindings()
        {
            this.StackLayoutRequiresAttributes.BindCommand(this.StackLayoutRequiresAttributesCommand, nameof(this.ViewModel.IsStackLayoutRequiresAttributes));

            this.AtrDateListView.BindCommand(this.DatePickerDateChangedCommand);
            this.AtrTimeListView.BindCommand(this.TimePickerTimeChangedCommand);
            this.DesignListView.BindCommand(this.ProjectTapCommand);
            this.AtrFileListView.BindCommand(this.FileTapCommand);

            this.CollectionViewRequiresAttributes.BindCommand(this.CollectionViewRequiresAttributesCommand, nameof(this.ViewModel.IsContentViewRequiresAttributes));
        }

        private void InitializeBackgrounds()
        {
            // parentValues holds, for each attribute in list order, its first preselected value or
            // null, so its indexes match the loop index i. Example: attribute A with values a1
            // (preselected) and a2, and attribute B with none preselected, give [a1, null].
            var parentValues = this.ViewModel.ProductAttributeClientChoices.Select(x => x.ProductAttributeValues.FirstOrDefault(x => x.IsPreSelected == true)).ToArray();
            for (var i = 0; i < this.ViewModel.ProductAttributeClientChoices.Count; i++)
            {
                var currentProductAttribute = this.ViewModel.ProductAttributeClientChoices[i];
                foreach (var item in currentProductAttribute.ProductAttributeValues)
                {
                    // Only control type ids 2, 3 and 4 create controls; values of attributes with
                    // any other id are skipped. Continuing the example, if A has id 3, two
                    // rectangles are created, both with index 0.
                    switch (currentProductAttribute.AttributeControlTypeId)
                    {
                        case 2:
                            InitializeAtrDynamicButton(item, i, parentValues);
                            break;
                        case 3:
                            InitializeAtrRectangle(item, i, parentValues);
                            break;
                        case 4:
                            InitializeAtrColorSquare(item, i, parentValues);
                            break;
                    }
                }
            }
        }

        #endregion

        #region private helpers

        /// <summary>
        /// Creates a dynamic button for one value. It passes the value's colors, name, price parts
        /// and entry flags, the attribute index, parentValues, the full choice list, and the same
        /// shared page elements that every control receives.
        /// </summary>
        private void InitializeAtrDynamicButton(Models.Products.ProductAttributeValueModel item, int currentIndex, object[] parentValues)
        {
            // TryAdd keeps the first control stored for an id. A later value with the same
            // ProductAttributeValueId is not stored, and the lines below then reuse the earlier
            // control.
            this.DynamicButtons
                .TryAdd(item.ProductAttributeValueId,
                new Controls.AtrDynamicButton(
                    item.ProductAttributeValueId,
                    currentIndex,
                    item.ColorSquaresRgb,
                    item.BorderColor,
                    item.ColorSquaresRgb,
                    item.Name,
                    item.PriceAdjustmentValue,
                    item.PriceAdjustmentValue?.DecimalValue,
                    item.PriceAdjustmentValue?.DecimalValue,
                    item.PriceAdjustmentValue?.IntegerPart,
                    item.PriceAdjustmentValue?.DecimalPart,
                    item.CustomerEntersQty,
                    item.HasCheckBox,
                    item.CustomerEntersQty,
                    item.HasCheckBox,
                    parentValues,
                    this.ViewModel.ProductAttributeClientChoices,
                    this.AtrViewContainerEntry,
                    this.AtrStackLayoutEntry,
                    this.AtrEntryName,
                    this.AtrLabelPriceInteger,
                    this.AtrLabelPriceDecimal,
                    this.AtrListViewDate,
                    this.AtrListViewTime,
                    this.AtrViewContainerListView,
                    this.DesignListView,
                    this.AtrStackLayoutListView,
                    this.AtrFileListView,
                    this.AtrCollectionView,
                    this.AtrViewContainerCollectionView,
                    this.AtrStackLayoutCollectionView,
                    this.StackLayoutRequiresAttributes));
            // The press command looks the control up by id when pressed and runs its ButtonTapped;
            // a missing entry makes the press do nothing.
            var pressGestureRecognizer = new PressGestureRecognizer()
            {
                PressedCommand = new Command(() =>
                {
                    this.DynamicButtons.TryGetValue(item.ProductAttributeValueId, out var button);
                    button?.ButtonTapped.Execute(null);
                })
            };
            // Controls are appended to FormsFlowLayout in attribute order, then value order.
            this.FormsFlowLayout.Children.Add(this.DynamicButtons[item.ProductAttributeValueId]);
            this.DynamicButtons[item.ProductAttributeValueId].GestureRecognizers.Add(pressGestureRecognizer);
        }
        /// <summary>
        /// Same construction as the dynamic button, for rectangle controls kept in Rectangles.
        /// </summary>
        private void InitializeAtrRectangle(Models.Products.ProductAttributeValueModel item, int currentIndex, object[] parentValues)
        {
            this.Rectangles
                .TryAdd(item.ProductAttributeValueId,
                new Controls.AtrRectangle(
                    item.ProductAttributeValueId,
                    currentIndex,
                    item.ColorSquaresRgb,
                    item.BorderColor,
                    item.ColorSquaresRgb,
                    item.Name,
                    item.PriceAdjustmentValue,
                    item.PriceAdjustmentValue?.DecimalValue,
                    item.PriceAdjustmentValue?.DecimalValue,
                    item.PriceAdjustmentValue?.IntegerPart,
                    item.PriceAdjustmentValue?.DecimalPart,
                    item.CustomerEntersQty,
                    item.HasCheckBox,
                    item.CustomerEntersQty,
                    item.HasCheckBox,
                    parentValues,
                    this.ViewModel.ProductAttributeClientChoices,
                    this.AtrViewContainerEntry,
                    this.AtrStackLayoutEntry,
                    this.AtrEntryName,
                    this.AtrLabelPriceInteger,
                    this.AtrLabelPriceDecimal,
                    this.AtrListViewDate,
                    this.AtrListViewTime,
                    this.AtrViewContainerListView,
                    this.DesignListView,
                    this.AtrStackLayoutListView,
                    this.AtrFileListView,
                    this.AtrCollectionView,
                    this.AtrViewContainerCollectionView,
                    this.AtrStackLayoutCollectionView,
                    this.StackLayoutRequiresAttributes));
            var pressGestureRecognizer = new PressGestureRecognizer()
            {
                PressedCommand = new Command(() =>
                {
                    this.Rectangles.TryGetValue(item.ProductAttributeValueId, out var button);
                    button?.ButtonTapped.Execute(null);
                })
            };
            this.FormsFlowLayout.Children.Add(this.Rectangles[item.ProductAttributeValueId]);
            this.Rectangles[item.ProductAttributeValueId].GestureRecognizers.Add(pressGestureRecognizer);
        }

        /// <summary>
        /// Same construction again, for color square controls kept in ColorSquares.
        /// </summary>
        private void InitializeAtrColorSquare(Models.Products.ProductAttributeValueModel item, int currentIndex, object[] parentValues)
        {
            this.ColorSquares
                .TryAdd(item.ProductAttributeValueId,
                new Controls.AtrColorSquare(
                    item.ProductAttributeValueId,
                    currentIndex,
                    item.ColorSquaresRgb,
                    item.BorderColor,
                    item.ColorSquaresRgb,
                    item.Name,
                    item.PriceAdjustmentValue,
                    item.PriceAdjustmentValue?.DecimalValue,
                    item.PriceAdjustmentValue?.DecimalValue,
                    item.PriceAdjustmentValue?.IntegerPart,
                    item.PriceAdjustmentValue?.DecimalPart,
                    item.CustomerEntersQty,
                    item.HasCheckBox,
                    item.CustomerEntersQty,
                    item.HasCheckBox,
                    parentValues,
                    this.ViewModel.ProductAttributeClientChoices,
                    this.AtrViewContainerEntry,
                    this.AtrStackLayoutEntry,
                    this.AtrEntryName,
                    this.AtrLabelPriceInteger,
                    this.AtrLabelPriceDecimal,
                    this.AtrListViewDate,
                    this.AtrListViewTime,
                    this.AtrViewContainerListView,
                    this.DesignListView,
                    this.AtrStackLayoutListView,
                    this.AtrFileListView,
                    this.AtrCollectionView,
                    this.AtrViewContainerCollectionView,
                    this.AtrStackLayoutCollectionView,
                    this.StackLayoutRequiresAttributes));
            var pressGestureRecognizer = new PressGestureRecognizer()
            {
                PressedCommand = new Command(() =>
                {
                    this.ColorSquares.TryGetValue(item.ProductAttributeValueId, out var button);
                    button?.ButtonTapped.Execute(null);
                })
            };
            this.FormsFlowLayout.Children.Add(this.ColorSquares[item.ProductAttributeValueId]);
            this.ColorSquares[item.ProductAttributeValueId].GestureRecognizers.Add(pressGestureRecognizer);
        }

        /// <summary>
        /// Setup order matters. The IsAdded reset runs before any control exists.
        /// InitializeComponent must come before InitializeBackgrounds, because controls are added
        /// to XAML-named elements, and the command bindings use those elements too.
        /// </summary>
        private void InitializeControls()
        {
            try
            {
                // ToList forces the Select to run now, so every value's IsAdded is false before
                // any control is built; each attribute receives a new list holding the same value
                // objects.
                this.ViewModel.ProductAttributeClientChoices.ForEach(x => x.ProductAttributeValues = x.ProductAttributeValues.Select(y =>
                {
                    y.IsAdded = false;
                    return y;
                }).ToList());
                this.InitializeComponent();
                this.InitializeBackgrounds();
                this.InitializeBindCommands();
                this.InitializeBindings();
            }
            catch (System.Exception exception)
            {
                // A failure anywhere in setup is logged with high priority. The back button is
                // then shown and wired to the application's back command, so the page can still be
                // left.
                this.Logger.Log(Category.Error, Priority.High, exception);
                this.HasBackButton = true;
                this.BackTapped = ApplicationHelper.GetBackCommand;

            }
        } 
        #endregion
    }
}
