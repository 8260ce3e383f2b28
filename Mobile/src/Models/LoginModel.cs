namespace Mobile.Models
{
	/// <summary>
	/// Form fields of a password sign-in at the token endpoint.
	/// </summary>
	public class LoginModel
	{
		public string client_id { get; set; }
		public string client_secret { get; set; }
		public string username { get; set; }
		public string password { get; set; }
		public string grant_type { get { return "password"; } }
	}
}
