namespace Mobile.Models
{
	/// <summary>
	/// Form fields of a token refresh at the token endpoint.
	/// </summary>
	public class RefreshModel
	{
		public string client_id { get; set; }
		public string client_secret { get; set; }
		public string refresh_token { get; set; }
		public string user_id { get; set; }
		public string grant_type { get { return "refresh_token"; } }
	}
}
