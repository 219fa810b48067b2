// Stand-in for Xamarin.Forms.Maps (not served by NuGet): a map view that keeps its pins (also built from ItemsSource/ItemTemplate) and its visible region.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms.Maps
{
    public readonly struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = longitude >= -180.0 && longitude <= 180.0 ? longitude : ((longitude + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;

        public override bool Equals(object obj) => obj is Position other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Latitude, Longitude);

        public override string ToString() => FormattableString.Invariant($"{Latitude}, {Longitude}");

        public static bool operator ==(Position left, Position right) => left.Equals(right);

        public static bool operator !=(Position left, Position right) => !left.Equals(right);
    }

    public readonly struct Distance
    {
        private Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public double Kilometers => Meters / 1000.0;

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
    }

    public sealed class MapSpan
    {
        private const double EarthRadiusKm = 6371.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 0), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 0), 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>The square span around center whose half-side is the radius.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = radius.Kilometers / EarthRadiusKm * 180.0 / Math.PI;
            double longitudeDegrees = latitudeDegrees / Math.Max(Math.Cos(center.Latitude * Math.PI / 180.0), 1e-6);
            return new MapSpan(center, 2 * latitudeDegrees, 2 * longitudeDegrees);
        }
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position position) => Position = position;

        public Position Position { get; }
    }

    public class Pin : Element
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin));

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin));

        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }

        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>A tap on the pin's marker (the device calls it too). Returns whether the handlers hid the info window.</summary>
        public bool SendMarkerClick()
        {
            var args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map), propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), propertyChanged: (b, o, n) => ((Map)b).RebuildItemPins());

        private readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();
        private readonly List<Pin> itemPins = new List<Pin>();

        public Map()
        {
            pins.CollectionChanged += (s, e) =>
            {
                foreach (Pin pin in e.OldItems ?? Array.Empty<Pin>())
                    pin.Parent = null;
                foreach (Pin pin in e.NewItems ?? Array.Empty<Pin>())
                    pin.Parent = this;
            };
        }

        public IList<Pin> Pins => pins;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public MapSpan VisibleRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;

        /// <summary>
        /// In this stub MoveToRegion sets VisibleRegion at once and raises PropertyChanged for it.
        /// In Xamarin.Forms.Maps, MoveToRegion only asks the native map to move, and the platform
        /// renderer sets VisibleRegion later, once the map has moved.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }

        public void SendMapClicked(Position position) => MapClicked?.Invoke(this, new MapClickedEventArgs(position));

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var map = (Map)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= map.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += map.OnItemsChanged;
            map.RebuildItemPins();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => RebuildItemPins();

        private void RebuildItemPins()
        {
            foreach (var pin in itemPins)
                pins.Remove(pin);
            itemPins.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;

            foreach (var item in ItemsSource.Cast<object>().ToList())
            {
                if (!(ItemTemplate.CreateContent() is Pin pin))
                    throw new InvalidOperationException("The map's ItemTemplate must make a Pin");
                pin.BindingContext = item;
                itemPins.Add(pin);
                pins.Add(pin);
            }
        }
    }
}
