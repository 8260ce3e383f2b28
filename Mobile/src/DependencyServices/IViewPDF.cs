namespace Mobile.DependencyServices
{
	/// <summary>
	/// Opens a saved PDF in the platform's viewer.
	/// </summary>
	public interface IViewPDF
	{
		void OpenPDF (string path);
	}
}
