/*
 * Loads the judges of the competition whose id is given at construction. The overridden
 * GetObservable ignores filter and skip and calls the parameterless form, so a search or a page
 * request returns the whole list.
 */
using System;
using System.Collections.Generic;
using Mobile.Models;
using Mobile.Services;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Judges of one competition; the list is not searched or paged.
    /// </summary>
    public class RXJudgeViewModel : RXSearchViewModel<Judge>
    {
        readonly int compID;

        public RXJudgeViewModel(int compID)
        {
            this.compID = compID;
        }

        public override IObservable<List<Judge>> GetObservable(string filter, int skip = 0)
        {
            return GetObservable();
        }

        public IObservable<List<Judge>> GetObservable()
        {
            return Load(() => JudgeService.Instance.GetList(compID));
        }
    }
}
