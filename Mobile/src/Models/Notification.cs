/*
 * Notification holding an ID, title and text, built only through its empty constructor.
 */
using SQLite;

namespace Mobile.Models
{
    public class Notification
    {		
        public Notification() { }
        public int NotificationID { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
    }
}
