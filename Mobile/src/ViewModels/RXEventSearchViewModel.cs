/*
 * Loads the signed-in user's competitions, filtered by name and starting at the skip offset,
 * through the base class's Load. SearchObservable is the same search started from the first
 * result.
 */
using System;
using System.Collections.Generic;
using Mobile.Models;
using Mobile.Services;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Competitions of the signed-in user, searched by name.
    /// </summary>
    public class RXEventSearchViewModel : RXSearchViewModel<Competition>
    {
        public override IObservable<List<Competition>> GetObservable(string filter, int skip = 0)
        {
            return Load(() => EventService.Instance.GetList(AccountService.Instance.UserID, skip, filter: filter));
        }

        public IObservable<List<Competition>> SearchObservable(string text)
        {
            return GetObservable(text);
        }
    }
}
