/*
 * Manufacturers grouped under one letter, together with the group's collection height, its
 * vertical scroll offset and a notifying IsOnScreen flag.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace DalvoZo.Core.Models.Manufacturers;

public sealed class LetterManufacturersGroupModel : SimpleModel
{
    public string Letter { get; set; }
    public ObservableRangeCollection<ManufacturerModel> LetterManufacturers { get; set; }
    /// <summary>
    /// The height and the scroll offset raise no notification, so changing them does not update
    /// bindings.
    /// </summary>
    public double ManufacturersCollectionHeight { get; set; }
    public double VerticalScrollPosition { get; set; }

    private bool isOnScreen;
    public bool IsOnScreen { get => isOnScreen; set { isOnScreen = value; OnPropertyChanged(nameof(IsOnScreen)); } }
}
