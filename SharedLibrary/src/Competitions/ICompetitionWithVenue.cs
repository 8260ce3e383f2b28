/*
 * Bundles a competition with its venue, whether its program was purchased, and the program's SKU.
 */
using SharedLibrary.Venues;

namespace SharedLibrary.Competitions
{
    public interface ICompetitionWithVenue
    {
        ICompetition Competition { get; set; }
        IVenue Venue { get; set; }
        bool PurchasedProgram { get; set; }
        string ProgramSKU { get; set; }

    }
}
