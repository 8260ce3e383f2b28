namespace Mobile.Helpers
{
	/// <summary>
	/// Kind of competition document, stored as an int with each saved document.
	/// </summary>
	public enum DocumentType
	{
		Schedule,
		Program,
		Result
	}
}
