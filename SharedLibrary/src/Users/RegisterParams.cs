namespace SharedLibrary.Users
{
    /// <summary>
    /// Request body of a sign-up.
    /// </summary>
    public class RegisterParams
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Confirm { get; set; }
    }
}
