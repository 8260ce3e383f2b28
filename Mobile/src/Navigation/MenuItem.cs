/*
 * Describes one menu entry: its label, icon, page type to open and optional confirmation prompt.
 */
using System;

namespace Mobile.Navigation
{
	public class MenuItem
	{
		public string Title { get; set; }
		public string IconSource { get; set; }
		public Type TargetType { get; set; }
		public bool Modal { get; set; }
        public string ModalMessage { get; set; }
	}
}
