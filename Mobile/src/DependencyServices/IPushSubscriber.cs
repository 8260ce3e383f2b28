namespace Mobile.DependencyServices
{
	/// <summary>
	/// Registers this device's push token for the signed-in user.
	/// </summary>
	public interface IPushSubscriber
	{
		void RegisterUserWithDevice (int userID);
	}
}
