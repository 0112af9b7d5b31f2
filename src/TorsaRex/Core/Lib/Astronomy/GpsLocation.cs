/*
 * Holds a latitude and longitude as an immutable value, reads and writes it as "lat,lng" text, and
 * compares locations by exact coordinates. Zero is the value TryParse returns on failure and the
 * value IsZero tests against.
 */
using System;
using System.Globalization;
using System.Text;

namespace TorsaRex.Core.Lib.Astronomy
{
	/// <summary>
	/// GPS location info.
	/// </summary>
	public struct GpsLocation
	{
		/// <summary>
		/// Left at its default, so both coordinates are 0; a real point at 0,0 also reports IsZero.
		/// </summary>
		public static readonly GpsLocation Zero;

		public readonly double Latitude;

		public readonly double Longitude;

		public GpsLocation(double lat, double lng)
		{
			this.Latitude = lat;
			this.Longitude = lng;
		}

		public bool IsZero
		{
			get
			{
				return this == Zero;
			}
		}

		/// <summary>
		/// Parse input as location in format "lat,lng".
		/// </summary>
		public static bool TryParse(string input, out GpsLocation location)
		{
			// Assigned first so every failing path hands back Zero.
			location = Zero;
			if (!string.IsNullOrEmpty(input))
			{
				double result;
				double result2;
				string[] array = input.Split(new char[]
				{
					','
				});
				// Needs exactly two comma-separated parts in invariant culture, so "1.5,2" parses
				// but "1,5,2" fails; ranges are not checked.
				if (array.Length == 2 && double.TryParse(array[0], NumberStyles.Float, CultureInfo.InvariantCulture, out result) && double.TryParse(array[1], NumberStyles.Float, CultureInfo.InvariantCulture, out result2))
				{
					location = new GpsLocation(result, result2);
					return true;
				}
			}
			return false;
		}

		public static bool operator ==(GpsLocation loc1, GpsLocation loc2)
		{
			// Coordinates are compared with exact double equality, without tolerance.
			return ReferenceEquals(loc1, loc2) || (loc1.Latitude == loc2.Latitude && loc1.Longitude == loc2.Longitude);
		}

		public static bool operator !=(GpsLocation loc1, GpsLocation loc2)
		{
			return !(loc1 == loc2);
		}

		public override bool Equals(object obj)
		{
			return obj is GpsLocation && this == (GpsLocation)obj;
		}

		public override int GetHashCode()
		{
			// Hashes the same two fields that == compares.
			return HashHelper.GetHashCode<double, double>(this.Latitude, this.Longitude);
		}

		public override string ToString()
		{
			// Writes the comma-separated shape that TryParse reads.
			return new StringBuilder().Append(Utils.ToInvariantString(this.Latitude)).Append(',').Append(Utils.ToInvariantString(this.Longitude)).ToString();
		}
	}
}
