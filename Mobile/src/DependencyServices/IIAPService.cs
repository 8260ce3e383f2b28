/*
 * Platform store purchases: looking up products by id, buying one product, and trying again to
 * consume a purchase given its receipt.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Models;

namespace Mobile.DependencyServices
{
	/// <summary>
	/// The platform store's in-app purchases.
	/// </summary>
	public interface IIAPService
	{
		Task<bool> TryToConsumeAgain (string receipt);

		Task<NativePurchaseResult> Purchase (string productId);

		Task<IEnumerable<InAppProduct>> GetProducts (IEnumerable<string> productsIds);
	}
}
