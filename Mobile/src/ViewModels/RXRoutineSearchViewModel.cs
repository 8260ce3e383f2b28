/*
 * Loads the routines of the competition whose id is fixed at construction, filtered by text and
 * offset by skip, through the base class's Load. SearchObservable runs the same search from the
 * first result, with skip 0.
 */
using System;
using System.Collections.Generic;
using Mobile.Models;
using Mobile.Services;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Routines of one competition, searched through RoutineService's search overload.
    /// </summary>
    public class RXRoutineSearchViewModel : RXSearchViewModel<Routine>
    {
        readonly int compID;

        public RXRoutineSearchViewModel(int compID)
        {
            this.compID = compID;
        }

        public override IObservable<List<Routine>> GetObservable(string filter, int skip = 0)
        {
            return Load(() => RoutineService.Instance.GetList(compID, filter, skip));
        }

        public IObservable<List<Routine>> SearchObservable(string text)
        {
            return GetObservable(text);
        }
    }
}
