/*
 * Account record with user name, email, password and salt bytes, a reset key and its issue date,
 * an archived flag and a creation date.
 */
using System;

namespace SharedLibrary.Users
{
    public interface IUser
    {
        int UserID { get; set; }
        string UserName { get; set; }
        string Email { get; set; }
        byte[] Password { get; set; }
        byte[] Salt { get; set; }
        byte[] ResetKey { get; set; }
        /// <summary>
        /// Null when no reset key issue date is stored.
        /// </summary>
        Nullable<System.DateTime> DateResetKeyIssued { get; set; }
        bool Archived { get; set; }
        System.DateTime DateCreated { get; set; }
    }
}
