namespace SharedLibrary.Users
{
    /// <summary>
    /// Request body of a password change.
    /// </summary>
    public class UpdatePasswordParams
    {
        public int MobileUserID { get; set; }
        public string UserName { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string Confirm { get; set; }
    }
}
