using System;
using Mobile.Models;

namespace Mobile.DependencyServices
{
	/// <summary>
	/// Schedules a local notification for a time, or cancels one by its id.
	/// </summary>
	public interface INotificationFactory
	{
		void CreateNotificationDate (Notification n, DateTime notificationTime);

		void DestroyNotification (int id);
	}
}
