namespace Mobile.DependencyServices
{
	/// <summary>
	/// Saves a downloaded PDF where a viewer can read it and returns its path.
	/// </summary>
	public interface ISaveAndLoad
	{
		string SavePDF (string fileName, byte[] content);
	}
}
