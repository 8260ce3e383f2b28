/*
 * A news item with title, content, date, image path, link URL and an active flag.
 */
using System;

namespace SharedLibrary.News
{
    public interface INews
    {
        int NewsID { get; set; }
        string Title { get; set; }
        string NewsContent { get; set; }
        System.DateTime NewsDate { get; set; }
        string ImagePath { get; set; }
        string LinkURL { get; set; }
        bool Active { get; set; }
    }
}
