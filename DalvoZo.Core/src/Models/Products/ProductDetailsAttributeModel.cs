/*
 * Describes one configurable product attribute and its selectable values. Most members are plain
 * auto-properties that report no change. Only ValuesCollectionHeight and Values call
 * OnPropertyChanged, so only those two report later updates.
 */
using System.Collections.Generic;
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Products;

public sealed class ProductDetailsAttributeModel : BaseModelWithId
{
    public int ProductId { get; set; }
    public int ProductAttributeId { get; set; }
    public string Name { get; set; }
    public string Info { get; set; }
    public string Benefits { get; set; }
    public string Description { get; set; }
    public string TextPrompt { get; set; }
    public bool IsRequired { get; set; }
    public string DefaultValue { get; set; }
    /// <summary>
    /// Day, month and year are three separate nullable fields. Nothing here checks that they form a
    /// valid date, and any of them may be null while the others are set.
    /// </summary>
    public int? SelectedDay { get; set; }
    public int? SelectedMonth { get; set; }
    public int? SelectedYear { get; set; }
    public bool HasCondition { get; set; }
    public IList<string> AllowedFileExtensions { get; set; }
    public int AttributeControlType { get; set; }
    public int ValuesHeight { get; set; }
    public bool IsAdjustment { get; set; }
    public bool IsDonateForMelrador { get; set; }

    /// <summary>
    /// This double is kept apart from the int ValuesHeight above, and nothing here copies one into
    /// the other.
    /// </summary>
    private double valuesCollectionHeight;
    public double ValuesCollectionHeight
    {
        get { return valuesCollectionHeight; }
        set
        {
            valuesCollectionHeight = value;
            OnPropertyChanged(nameof(ValuesCollectionHeight));
        }
    }

    private ObservableRangeCollection<ProductAttributeValueModel> values;
    public ObservableRangeCollection<ProductAttributeValueModel> Values
    {
        get { return values; }
        set
        {
            values = value;
            OnPropertyChanged(nameof(Values));
        }
    }
}
