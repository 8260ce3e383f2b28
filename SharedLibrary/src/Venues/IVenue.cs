/*
 * Defines the fields of a venue record: its id and name, two address lines with city, state and
 * zip, a country id, contact and web details, an image, directions, two note fields and an active
 * flag.
 */
namespace SharedLibrary.Venues
{
    /// <summary>
    /// Venue address and contact data of a competition.
    /// </summary>
    public interface IVenue
    {
        int VenueID { get; set; }
        string VenueName { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string Zip { get; set; }
        string Email { get; set; }
        string Phone { get; set; }
        string Fax { get; set; }
        string Contact { get; set; }
        string Website { get; set; }
        string image { get; set; }
        string Direction { get; set; }
        string Notes { get; set; }
        string MergeNotes { get; set; }
        bool Active { get; set; }
        int CountryID { get; set; }
    }
}
