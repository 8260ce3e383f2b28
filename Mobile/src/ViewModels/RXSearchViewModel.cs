/*
 * Abstract base for list view models that search and page, bound through INotifyPropertyChanged. A
 * subclass supplies GetObservable, and subscribers pass results to OnSearchResult to replace the
 * list or to OnLoadMoreItems to append a page. Errors go to HandleConnectionError. These callbacks
 * drive IsBusy, NoConnection and NoListItems, so the view can show loading, offline and empty
 * states.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Mobile.Exceptions;
using Xamarin.Forms;

namespace Mobile.ViewModels
{
    public abstract class RXSearchViewModel<T> : INotifyPropertyChanged
    {
        public abstract IObservable<List<T>> GetObservable(string filter, int skip = 0);

        public RXSearchViewModel()
        {
        }

        private bool _noListItems;
        public bool NoListItems
        {
            get
            {
                // The getter recomputes its value from _listSource on each read, so a value set
                // through the setter lasts only until the next read. ListSource's setter raises
                // this property's change.
                _noListItems = _listSource == null || _listSource.Count == 0;
                return _noListItems;
            }
            set
            {
                if (_noListItems != value)
                {
                    _noListItems = value;
                    OnPropertyChanged("NoListItems");
                }
            }
        }

        private bool _noConnection;
        public bool NoConnection
        {
            get
            {
                return _noConnection;
            }
            set
            {
                if (_noConnection != value)
                {
                    _noConnection = value;
                    OnPropertyChanged("NoConnection");
                }
            }
        }
          
        protected ObservableCollection<T> _listSource;
        public ObservableCollection<T> ListSource
        {
            get
            {
                return _listSource;
            }
            set
            {
                if (_listSource != value)
                {
                    _listSource = value;
                    OnPropertyChanged("ListSource");
                    OnPropertyChanged("NoListItems");
                }
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public void OnSearchResult(List<T> list)
        {
            // Replacing the whole collection fires the ListSource and NoListItems notifications.
            ListSource = new ObservableCollection<T>(list);
            IsBusy = false;
            NoConnection = false;
        }

        public void OnLoadMoreItems(List<T> list)
        {
            // An empty page leaves the list untouched but still clears the busy and offline flags.
            if (list.Count > 0)
            {
                if (ListSource != null)
                    list.InsertRange(0, ListSource);  
                    
                ListSource = new ObservableCollection<T>(list.Distinct()); 
            }

            IsBusy = false;
            NoConnection = false;
        }

        /// <summary>
        /// Wraps a service call: IsBusy is set while it loads, and its result or error is handed on
        /// on the main thread.
        /// </summary>
        protected IObservable<List<T>> Load(Func<Task<List<T>>> serviceCall)
        {
            // This body runs on each subscription, so every subscriber starts its own service
            // call. Disposing a subscription does not cancel the call.
            return Observable.Create<List<T>>(observer =>
            {
                IsBusy = true;
                // The continuation runs on the main thread, so observers can update bound
                // properties directly.
                serviceCall().ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
                {
                    // The task's AggregateException is unwrapped, so observers see the inner
                    // exception, such as NotConnectedException.
                    if (t.IsFaulted)
                        observer.OnError(t.Exception.InnerException);
                    else
                    {
                        observer.OnNext(t.Result);
                        observer.OnCompleted();
                    }
                }));
                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public virtual void HandleConnectionError(Exception ex)
        {
            // Only NotConnectedException is handled here, and any other exception is rethrown to
            // the caller.
            if (ex is NotConnectedException)
            {
                IsBusy = false;

                NoConnection = true;

                // Sent after the flags are set, with this view model as the sender.
                MessagingCenter.Send(this, "NoConnection");
            }
            else
            {
                throw ex;
            }
        }

        //INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
