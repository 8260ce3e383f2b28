/*
 * Venue record implementing IVenue, holding address parts, contact details, notes and a country
 * ID. CompetitionDetails reads Address1, Address2, City, State and Zip to build its display
 * address and map query strings.
 */
using Mobile.Helpers;
using SQLite;
using XLabs;
using SharedLibrary.Competitions;
using SharedLibrary.Venues;

namespace Mobile.Models
{
    public class Venue : IVenue
    {
        #region Properties

        public int VenueID { get; set; }
        public string VenueName { get; set; }
        public string Address1 { get; set; }
        /// <summary>
        /// Optional second address line. When it is null, empty or whitespace, CompetitionDetails
        /// leaves it out of both built addresses.
        /// </summary>
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Contact { get; set; }
        public string Website { get; set; }
        public string image { get; set; }
        public string Direction { get; set; }
        public string Notes { get; set; }
        public string MergeNotes { get; set; }
        public bool Active { get; set; }
        public int CountryID { get; set; }
        #endregion
    }
}
