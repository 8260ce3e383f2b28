// Replacement for the app's web API: its data, in memory, seeded at start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Server
{
    public class User
    {
        public int MobileUserID { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string RefreshToken { get; set; }
        public DateTime RefreshExpires { get; set; }
    }

    public class Venue
    {
        public int VenueID { get; set; }
        public string VenueName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public bool Active { get; set; } = true;
    }

    public class Competition
    {
        public int CompetitionID { get; set; }
        public string CompetitionName { get; set; }
        public int CompetitionStatusID { get; set; }
        public int CompetitionType { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int VenueID { get; set; }
        public bool Active { get; set; } = true;
        public string ScheduleFileName { get; set; }
        public string ContestWinnersFile { get; set; }
        public string ProgramFile { get; set; }
        public string ProgramSKU { get; set; }
        public bool IsFavorite { get; set; }

        /// <summary>
        /// A copy carrying one user's favourite flag.
        /// </summary>
        public Competition WithFavorite(bool favorite)
        {
            var copy = (Competition)MemberwiseClone();
            copy.IsFavorite = favorite;
            return copy;
        }
    }

    public class Student
    {
        public int StudentID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool Active { get; set; } = true;
    }

    public class PaidEntryForm
    {
        public int PaidFormID { get; set; }
        public int? CompetitionID { get; set; }
        public string RoutineName { get; set; }
        public string ContestantNumber { get; set; }
    }

    public class Routine
    {
        public PaidEntryForm PaidEntryForm { get; set; }
        public List<Student> Students { get; set; }
        public string Division { get; set; }
        public int? AgeFrom { get; set; }
        public int? AgeTo { get; set; }
        public string StyleCategory { get; set; }
        public string Level { get; set; }
        public DateTime? StartTime { get; set; }
        public bool IsFavorite { get; set; }
        public bool IsLiked { get; set; }
        public byte Rating { get; set; }
        public double WeightedAverage { get; set; }
    }

    public class Judge
    {
        public int JudgeID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Description { get; set; }
        public string ImagePath { get; set; }
        public bool Active { get; set; } = true;
    }

    public class Article
    {
        public int NewsID { get; set; }
        public string Title { get; set; }
        public string NewsContent { get; set; }
        public DateTime NewsDate { get; set; }
        public string ImagePath { get; set; }
        public string LinkURL { get; set; }
        public bool Active { get; set; } = true;
    }

    public class GalleryImage
    {
        public int ImageID { get; set; }
        public int MobileUserID { get; set; }
        public string UserName { get; set; }
        public int CompetitionID { get; set; }
        public string ImagePath { get; set; }
        public string ThumbnailPath { get; set; }
        public string Caption { get; set; }
        public DateTime DatePosted { get; set; }
        public bool Active { get; set; } = true;
        public int Orientation { get; set; }
        public byte[] Bytes;
    }

    public class Purchase
    {
        public int PurchaseID { get; set; }
        public int MobileUserID { get; set; }
        public int CompetitionID { get; set; }
        public string PaymentID { get; set; }
        public string Receipt { get; set; }
        public string SKU { get; set; }
        public int OSType { get; set; }
        public decimal PurchasePrice { get; set; }
        public DateTime DatePurchased { get; set; }
    }

    public class Device
    {
        public int DeviceID { get; set; }
        public int MobileUserID { get; set; }
        public string DeviceToken { get; set; }
        public int OSType { get; set; }
    }

    public class Token
    {
        public int MobileUserID { get; set; }
        public DateTime Expires { get; set; }
    }

    /// <summary>
    /// Everything the API holds; one lock guards it all.
    /// </summary>
    public class Store
    {
        public readonly object Lock = new object();
        public double AccessTokenMinutes { get; set; }
        public double RefreshTokenDays { get; set; }
        public readonly List<User> Users = new List<User>();
        public readonly Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
        public readonly List<Venue> Venues = new List<Venue>();
        public readonly List<Competition> Competitions = new List<Competition>();
        public readonly List<Routine> Routines = new List<Routine>();
        public readonly List<Judge> Judges = new List<Judge>();
        public readonly List<Article> News = new List<Article>();
        public readonly List<GalleryImage> Images = new List<GalleryImage>();
        public readonly List<Purchase> Purchases = new List<Purchase>();
        public readonly List<Device> Devices = new List<Device>();
        public readonly HashSet<Tuple<int, int>> FavoriteCompetitions = new HashSet<Tuple<int, int>>();
        public readonly HashSet<Tuple<int, int>> FavoriteRoutines = new HashSet<Tuple<int, int>>();
        public readonly HashSet<Tuple<int, int>> Likes = new HashSet<Tuple<int, int>>();
        public readonly Dictionary<Tuple<int, int>, byte> Ratings = new Dictionary<Tuple<int, int>, byte>();

        static readonly string[] names = { "Spring Fling", "Starlight Regional", "Summer Showdown", "Rhythm Nationals", "Autumn Leaves", "Winter Waltz", "City Lights", "Desert Dance-Off", "Coastal Classic", "Mountain Moves", "River Rhythm", "Grand Finale" };

        public Store()
        {
            var today = DateTime.Today;
            Users.Add(new User { MobileUserID = 1, UserName = "Photographer", Email = "photos@example.com", Password = "Photos123!" });
            Venues.Add(new Venue { VenueID = 1, VenueName = "Civic Center", Address1 = "12 Main St", City = "Austin", State = "TX", Zip = "78701" });
            Venues.Add(new Venue { VenueID = 2, VenueName = "Grand Hall", Address1 = "400 Oak Ave", Address2 = "Suite 2", City = "Denver", State = "CO", Zip = "80202" });
            for (int i = 0; i < names.Length; i++)
            {
                var id = i + 1;
                // The first runs today, the second is past, the rest follow week by week.
                var start = id == 1 ? today.AddDays(-1) : id == 2 ? today.AddDays(-40) : today.AddDays(7 * id);
                var venue = Venues[i % 2];
                Competitions.Add(new Competition
                {
                    CompetitionID = id, CompetitionName = names[i], CompetitionStatusID = id == 2 ? 4 : 1,
                    CompetitionType = id % 3 == 0 ? 2 : 1, City = venue.City, State = venue.State, VenueID = venue.VenueID,
                    StartDate = start, EndDate = start.AddDays(2),
                    ScheduleFileName = id <= 3 ? "schedule_" + id + ".pdf" : null,
                    ContestWinnersFile = id == 2 ? "results_2.pdf" : null,
                    ProgramFile = id == 1 ? "program_1.pdf" : null,
                    ProgramSKU = id == 1 ? "com.solletia.eldedex.program.1" : null
                });
            }
            string[] students = { "Ava Lee", "Mia Cruz", "Zoe Park", "Lily Chen", "Emma Ruiz", "Noah Kim", "Liam Ford" };
            string[] routines = { "Firebird", "Swan Song", "Thunderstruck", "Paper Moon", "Glow", "Riptide", "Moonlight", "Starling", "Echoes", "Lullaby", "Wildfire", "Gravity", "Daydream", "Halo" };
            for (int i = 0; i < routines.Length; i++)
                Routines.Add(new Routine
                {
                    PaidEntryForm = new PaidEntryForm { PaidFormID = 100 + i, CompetitionID = 1, RoutineName = routines[i], ContestantNumber = (101 + i).ToString() },
                    Students = new List<Student> { Student(i, students), Student(i + 3, students) },
                    Division = i % 2 == 0 ? "Solo" : "Duet", Level = i % 3 == 0 ? "Elite" : "Intermediate", StyleCategory = "Jazz",
                    AgeFrom = 8 + i % 4, AgeTo = 10 + i % 4, StartTime = today.AddHours(9).AddMinutes(4 * i)
                });
            Routines.Add(new Routine
            {
                PaidEntryForm = new PaidEntryForm { PaidFormID = 200, CompetitionID = 2, RoutineName = "Old Times", ContestantNumber = "201" },
                Students = new List<Student> { Student(1, students) }, Division = "Solo", Level = "Elite", StyleCategory = "Tap"
            });
            Judges.Add(new Judge { JudgeID = 1, FirstName = "Grace", LastName = "Moreno", Description = "Ballet and contemporary", ImagePath = "grace.jpg" });
            Judges.Add(new Judge { JudgeID = 2, FirstName = "Marcus", LastName = "Hale", Description = "Hip hop and tap", ImagePath = "marcus.jpg" });
            Judges.Add(new Judge { JudgeID = 3, FirstName = "Elena", LastName = "Vance", Description = "Jazz and lyrical", ImagePath = "elena.jpg" });
            for (int i = 1; i <= 10; i++)
                News.Add(new Article { NewsID = i, Title = "News " + i, NewsContent = "What happened in week " + i + ".", NewsDate = today.AddDays(-i), ImagePath = "news" + i + ".jpg", LinkURL = i % 2 == 1 ? "https://news.example/" + i : null });
            for (int i = 1; i <= 26; i++)
                AddImage(1, Users[0], new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, "Photo " + i, 0, DateTime.UtcNow.AddHours(-i));
        }

        static Student Student(int i, string[] names)
        {
            var name = names[i % names.Length].Split(' ');
            return new Student { StudentID = i % names.Length + 1, FirstName = name[0], LastName = name[1] };
        }

        public GalleryImage AddImage(int competitionID, User user, byte[] bytes, string caption, int orientation, DateTime posted)
        {
            var id = Images.Count + 1;
            var image = new GalleryImage
            {
                ImageID = id, MobileUserID = user.MobileUserID, UserName = user.UserName, CompetitionID = competitionID,
                ImagePath = id + ".jpg", ThumbnailPath = id + "_thumb.jpg", Caption = caption, DatePosted = posted,
                Orientation = orientation, Bytes = bytes
            };
            Images.Add(image);
            return image;
        }

        /// <summary>
        /// A one-page PDF that reads the given line.
        /// </summary>
        public static byte[] Pdf(string line)
        {
            var text = "BT /F1 18 Tf 72 720 Td (" + line.Replace("(", "").Replace(")", "") + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
