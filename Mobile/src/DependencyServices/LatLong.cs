/*
 * Plain pair of latitude and longitude doubles, with no range checks.
 */
namespace Mobile.DependencyServices
{
	public class LatLong
	{
		public double Latitude { get; set; }

		public double Longitude { get; set; }
	}
}
