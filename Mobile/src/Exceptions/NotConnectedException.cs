using System;

namespace Mobile.Exceptions
{
	/// <summary>
	/// Raised when the server can't be reached, either because the device is offline or because a
	/// request failed.
	/// </summary>
	public class NotConnectedException : Exception
	{
		public NotConnectedException ()
		{
		}

		public NotConnectedException (string message) : base (message)
		{
		}
	}
}
