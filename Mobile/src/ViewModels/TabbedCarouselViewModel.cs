/*
 * Backs a tabbed carousel for one event. The ID given to the constructor builds four content views
 * (details, routines, judges and image gallery), and each view is paired with a tab title by
 * position. CurrentPage tracks the view being shown, and all three properties raise change
 * notifications through SetProperty. TakePicture separately opens the front camera through the
 * XLabs media picker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Models;
using Mobile.Views;
using Xamarin.Forms;
using XLabs.Platform.Services.Media;

namespace Mobile.ViewModels
{
    public class TabbedCarouselViewModel : BaseViewModel
    {
            IMediaPicker mediaPicker;
            MediaFile mediaFile;

            IEnumerable<ContentView> _pages;
            IEnumerable<string> _titles;
            ContentView _currentPage;

        public TabbedCarouselViewModel (int id)
                {
                    Pages = new List<ContentView>
                    {
                    new EventDetailView(id),
                    new RoutineListView(id),
                    new JudgeListView (id),
                    new ImageGalleryView(id)
                    };

                    // One title per page, in the same order as Pages.
                    Titles = new List<string>
                    {
                        "Details",
                        "Routines",
                        "Judges",
                        "Image Gallery"
                    };
                    CurrentPage = Pages.First();
            }

            public IEnumerable<ContentView> Pages
            {
                get { return _pages; }
                set
                {

                    this.SetProperty(ref _pages, value);

                    // Assigning a new page list moves the selection to its first view, or to null
                    // when the list is empty.
                    CurrentPage = Pages.FirstOrDefault();

                }
            }

            public IEnumerable<string> Titles
            {
                get { return _titles; }
                set
                {
                    this.SetProperty(ref _titles, value);
                }
            }

            public ContentView CurrentPage
            {
                get { return _currentPage; }
                set
                {
                    this.SetProperty(ref _currentPage, value);
                }
            }

            public async Task<MediaFile> TakePicture()
            {
                // The picker is resolved again on each call.
                mediaPicker = Xamarin.Forms.DependencyService.Get<IMediaPicker>();
                try
                {
                    // Caps the captured photo at 400 pixels on its larger side.
                    return await mediaPicker.TakePhotoAsync(new CameraMediaStorageOptions
                    {
                        DefaultCamera = CameraDevice.Front,
                        MaxPixelDimension = 400
                    }).ContinueWith(t =>
                    {
                        // A failed or cancelled capture yields null instead of an exception, so
                        // callers must check for null.
                        if (t.IsFaulted || t.IsCanceled)
                        {
                            return null;
                        }
                        else
                        {
                            // The last captured file is also kept in mediaFile.
                            mediaFile = t.Result;
                            return mediaFile;
                        }
                    });
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
    }
}
