/*
 * Resolves a free-text address to coordinates with the Android Geocoder and offers the result to
 * shared code as the IGeocode dependency service.
 */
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
        /// An address with no match gives a LatLong with both values 0.
        /// </summary>
        public async Task<LatLong> LatLongFromAddress(string fullAddress)
        {
            Geocoder geocoder = new Geocoder(Application.Context);
            // The second argument caps the results at one, so addresses[0] is the only candidate
            // ever used.
            var addresses = await geocoder.GetFromLocationNameAsync(fullAddress, 1);
            if (addresses.Count == 0)
                return new LatLong();
            return new LatLong() { Latitude = addresses[0].Latitude, Longitude = addresses[0].Longitude };
        }
    }
}
