/*
 * Store product listing: SKU, names, description, and both raw and formatted price strings.
 */
namespace Mobile.Models
{
    public class InAppProduct
    {
        public string SKU { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        public string FormattedPrice { get; set; }
        public string Title { get; set; }
	}
}
