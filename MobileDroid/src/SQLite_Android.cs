/*
 * Registers itself with the Xamarin.Forms DependencyService. Each GetConnection call opens a new
 * SQLite connection to a fixed file name in the app's personal folder, and SQLite creates the file
 * when it is missing.
 */
using System.IO;
using Mobile.Data;
using Mobile.Droid;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(SQLite_Android))]
namespace Mobile.Droid
{
    /// <summary>
    /// The app's database, a file in its personal folder.
    /// </summary>
    public class SQLite_Android : ISQLite
    {
        const string sqliteFilename = "Eldedex.db3";

        public SQLiteConnection GetConnection()
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var path = Path.Combine(documentsPath, sqliteFilename);
            return new SQLiteConnection(path);
        }
    }
}
