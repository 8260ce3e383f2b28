/*
 * Outcome of a registration: a success flag, a mobile user ID and an error message.
 */
namespace SharedLibrary.Users
{
    public class RegistrationResult
    {
        /// <summary>
        /// Leaves Success false, MobileUserID 0 and ErrorMessage null, so the properties can be set
        /// afterwards.
        /// </summary>
        public RegistrationResult() { }

        public RegistrationResult(bool success, int muID, string em)
        {
            this.Success = success;
            this.MobileUserID = muID;
            this.ErrorMessage = em;
        }
        public bool Success { get; set; }
        public int MobileUserID { get; set; }
        public string ErrorMessage { get; set; }
    }
}
