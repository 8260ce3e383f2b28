/*
 * News item model implementing INews. Loaded() raises the ImgLoaded event for any listeners once
 * the article image is ready, and FullImagePath builds the image location from the shared news
 * path.
 */
using System;
using Mobile.Helpers;
using SQLite;
using XLabs;
using SharedLibrary.News;

namespace Mobile.Models
{
	public class Article : INews
	{
		public delegate void Handler(object sender, EventArgs e);
		/// <summary>
		/// Listeners subscribe here; the event fires only when Loaded() is called.
		/// </summary>
		public event Handler ImgLoaded;

		#region Properties
		public int NewsID { get; set; }
		public string Title { get; set; }
		public string NewsContent { get; set; }
		public DateTime NewsDate { get; set; }
		public string ImagePath { get; set; }
		public string LinkURL { get; set; }
		public bool Active { get; set; }
        public string FullImagePath
        {
            get
            {
                // Plain concatenation with no separator added, so a null ImagePath yields only the
                // base path.
                return Paths.NewsImagesPath + ImagePath;
            }
        }
		#endregion
		#region Methods

		public void Loaded()
		{
			//fire the image loaded handler to trigger listeners and let them know the image loaded
			if (ImgLoaded != null)
				ImgLoaded (this, new EventArgs ());
		}
		#endregion
}
}
