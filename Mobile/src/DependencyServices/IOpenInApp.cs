namespace Mobile.DependencyServices
{
	/// <summary>
	/// Opens a social page in its own app, or in the browser when the app is not installed.
	/// </summary>
	public interface IOpenInApp
	{
		void OpenInFacebook (string page = "");

		void OpenInInstagram (string page = "");
	}
}
