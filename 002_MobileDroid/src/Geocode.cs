using Android.App;
using Android.Locations;
using Mobile.DependencyServices;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(Mobile.Droid.Geocode))]

namespace Mobile.Droid
{
    public class Geocode : IGeocode
    {
        /// <summary>
        /// Indexes addresses[0] without a check, so an address with no match fails here instead of
        /// returning a value.
        /// </summary>
        public async Task<LatLong> LatLongFromAddress(string fullAddress)
        {
            Geocoder geocoder = new Geocoder(Application.Context);
            // Asks for at most one match.
            var addresses = await geocoder.GetFromLocationNameAsync(fullAddress, 1);
            return new LatLong() { Latitude = addresses[0].Latitude, Longitude = addresses[0].Longitude };
        }
    }
}
