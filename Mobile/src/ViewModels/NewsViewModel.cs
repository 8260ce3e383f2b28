using System;
using System.Collections.Generic;
using Mobile.Models;
using Mobile.Services;

namespace Mobile.ViewModels
{
    /// <summary>
    /// News articles, a page at a time.
    /// </summary>
    public class NewsViewModel : RXSearchViewModel<Article>
    {
        public override IObservable<List<Article>> GetObservable(string filter, int skip = 0)
        {
            return Load(() => NewsService.Instance.GetList(filter, skip));
        }
    }
}
