/*
 * Platform geocoding that turns a full address string into a LatLong.
 */
using System.Threading.Tasks;

namespace Mobile.DependencyServices
{
	public interface IGeocode
	{
		Task<LatLong> LatLongFromAddress (string fullAddress);
	}
}
