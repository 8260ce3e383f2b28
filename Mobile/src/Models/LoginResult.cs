/*
 * OAuth-style token response kept as a single SQLite row. highlander always reads 1 and ignores
 * writes, so every saved LoginResult has the same primary key.
 */
using SQLite;
using System;

namespace Mobile.Models
{
    public class LoginResult
    {
        public LoginResult()
        { }

        /// <summary>
        /// The setter is empty, so values loaded from the table cannot change the key.
        /// </summary>
        [PrimaryKey]
        public int highlander { get { return 1; } set { } }
        #region Returned variables
        public string access_token { get; set; }
        public string token_type { get; set; }
        /// <summary>
        /// expires_in is an unsigned count, while issued and expires hold absolute times.
        /// </summary>
        public uint expires_in { get; set; }
        public string refresh_token { get; set; }
        public string userName { get; set; }
        public uint user_id { get; set; }
        public uint client_id { get; set; }
        public DateTime issued { get; set; }
        public DateTime expires { get; set; }

        #endregion
    }
}
