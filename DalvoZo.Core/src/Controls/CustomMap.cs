/*
 * Extends the Forms map with two two-way bindable properties whose change handlers drive the map.
 * Setting SelectedPin finds the shown pin with the same label and raises both its marker click and
 * a map click at its position. Setting MapPosition re-centres the map on the new position, using a
 * radius sized to the bounding box of all current pins.
 */
using System;
using System.Linq;
using DalvoZo.Core.Helpers.DistanceCalculation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace DalvoZo.Core.Controls
{
    public sealed class CustomMap : Map
    {
        public Pin SelectedPin { get => (Pin)GetValue(SelectedPinProperty); set => SetValue(SelectedPinProperty, value); }

        public Position MapPosition { get => (Position)GetValue(MapPositionProperty); set => SetValue(MapPositionProperty, value); }

        public static readonly BindableProperty SelectedPinProperty =
            BindableProperty.Create(nameof(SelectedPin),
            typeof(Pin), typeof(CustomMap),
            new Pin(),
            BindingMode.TwoWay, null, (b, _, n) =>
            {
                if (n is null)
                {
                    return;
                }

                // Pins are matched by label, not by reference. The first pin with an equal label
                // wins, and an unknown label leaves the map as it is.
                var pin = ((CustomMap)b).Pins.FirstOrDefault(p => p.Label == ((Pin)n).Label);
                if (pin is null)
                {
                    return;
                }

                pin.SendMarkerClick();
                ((CustomMap)b).SendMapClicked(pin.Position);
            });

        public static readonly BindableProperty MapPositionProperty =
            BindableProperty.Create(nameof(MapPosition),
            typeof(Position),
            typeof(CustomMap), new Position(0, 0),
            BindingMode.TwoWay, null, (b, _, n) =>
            {
                (double minLatitude, double minLongitude, double maxLatitude, double maxLongitude) =
                    (85.05112878, 180.0, -85.05112878, -180.0);

                ((CustomMap)b).Pins.ForEach(p =>
                {
                    // Each pin narrows the bounds inward from the starting values, so after the
                    // loop they span the bounding box of the pins.
                    minLatitude = Math.Min(minLatitude, p.Position.Latitude);
                    minLongitude = Math.Min(minLongitude, p.Position.Longitude);

                    maxLatitude = Math.Max(maxLatitude, p.Position.Latitude);
                    maxLongitude = Math.Max(maxLongitude, p.Position.Longitude);
                });

                // The corner-to-corner distance times 0.55 becomes the radius, with a floor of 1
                // km. Example: pins 10 km apart diagonally give a 5.5 km radius, and a single pin
                // gives 0, so the radius is 1 km.
                var distance = GeoCodeCalc.CalculateDistance(minLatitude, minLongitude, maxLatitude, maxLongitude, GeoCodeCalcMeasurement.Kilometers) * 0.55;
                ((CustomMap)b)
                    .MoveToRegion(MapSpan.FromCenterAndRadius((Position)n, Distance.FromKilometers(Math.Max(distance, 1D))));
            });
    }
}
