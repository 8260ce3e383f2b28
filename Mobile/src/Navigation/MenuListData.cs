/*
 * Defines the fixed, ordered list of side-menu entries, which MenuListView binds as its items.
 * Each entry names the page type that MasterDetail instantiates when it is tapped. Only Logout is
 * modal, so only it asks for confirmation before opening, using its ModalMessage as the prompt
 * text.
 */
using System.Collections.Generic;

using Mobile.Helpers;
using Mobile.Views;

namespace Mobile.Navigation
{
	/// <summary>
	/// List order is the order the rows appear in the menu.
	/// </summary>
	public class MenuListData : List<MenuItem>
	{
		public MenuListData()
		{
			this.Add(new MenuItem()
			{
				Title = "Events",
				IconSource = Icons.MenuEvents(),
				TargetType = typeof(RXEventsPage),
				Modal = false,
			});

            this.Add(new MenuItem()
            {
                Title = "News",
                IconSource = Icons.News(),
                TargetType = typeof(NewsListPage),
                Modal = false,
            });

			this.Add(new MenuItem() 
			{
				Title = "Audience Choice",
				IconSource = Icons.MenuAudience(),
				TargetType = typeof(AudienceChoicePage), 
				Modal = false,
			});

			this.Add(new MenuItem()
			{
				Title = "Change Password",
				IconSource = Icons.MenuPassword(),
				TargetType = typeof(PasswordResetPage),
				Modal = false,
			});

			this.Add(new MenuItem()
			{
				Title = "Logout",
				IconSource = Icons.MenuLogout(),
				TargetType = typeof(LogoutView),
				Modal = true,
                ModalMessage = "Are you sure you want to logout?"
			});
		}
	}
}
