/*
 * Returns the distance in kilometers unless Miles is asked for, converting the degree inputs to
 * radians first.
 */
using System;

namespace DalvoZo.Core.Helpers.DistanceCalculation
{
    public enum GeoCodeCalcMeasurement
    {
        Miles,
        Kilometers
    }

    /// <summary>
    /// Great-circle (haversine) distance between two coordinates given in degrees.
    /// </summary>
    public static class GeoCodeCalc
    {
        public const double EarthRadiusInMiles = 3956.0;
        public const double EarthRadiusInKilometers = 6367.0;

        public static double CalculateDistance(double latitude1, double longitude1, double latitude2, double longitude2,
            GeoCodeCalcMeasurement measurement = GeoCodeCalcMeasurement.Kilometers)
        {
            // Any value other than Miles, an out-of-range cast included, uses the kilometer
            // radius.
            double radius = measurement == GeoCodeCalcMeasurement.Miles ? EarthRadiusInMiles : EarthRadiusInKilometers;
            double deltaLatitude = ToRadians(latitude2 - latitude1);
            double deltaLongitude = ToRadians(longitude2 - longitude1);

            double a = Math.Pow(Math.Sin(deltaLatitude / 2), 2) +
                       Math.Cos(ToRadians(latitude1)) * Math.Cos(ToRadians(latitude2)) * Math.Pow(Math.Sin(deltaLongitude / 2), 2);

            // Math.Min keeps the Asin argument at most 1, so rounding for nearly opposite points
            // cannot give NaN; identical points give a = 0 and a distance of 0.
            return radius * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private static double ToRadians(double degrees) => degrees * Math.PI / 180;
    }
}
