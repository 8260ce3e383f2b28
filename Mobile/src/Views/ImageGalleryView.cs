/*
 * Shows the gallery images for the given id as a three-column grid of tappable cells inside a
 * pull-to-refresh scroll view, with paging through a "Load More Images" button. The constructor
 * starts Init, which awaits the first page of images and only then builds the controls and
 * handlers, so Content stays unset until that call returns. imgList holds the most recent full
 * fetch, while gridPage.Children is the shown set and serves as the paging offset. Refresh rebinds
 * existing cells and adds or trims cells, and AddImagesToGrid appends a batch. Each tap sends a
 * "push" message that carries a BigImagePage for the tapped image.
 */
using System;
using Xamarin.Forms;
using Refractored.XamForms.PullToRefresh;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.ViewModels;
using Mobile.Models;
using Mobile.Services;
using Mobile.Controls;
using Mobile.Helpers;
using Mobile.Exceptions;
using System.Reactive.Linq;

namespace Mobile.Views
{
    public class ImageGalleryView : ContentView
    {
        int id;

        Grid gridPage;
        List<GalleryImage> imgList;

        ScrollView svWrapper;
        PullToRefreshLayout refreshLayout;

        bool refreshed = false;

        Label lblNoImages;
        Image noConnectionImg;

        Button btnLoadMore;
        /// <summary>
        /// This is the page size for the first load and for each Load More request, and the lower
        /// bound of a refresh fetch.
        /// </summary>
        int take = 24;

        public ImageGalleryView (int id)
        {
            BackgroundColor = Colors.BG;

            this.id = id;

            // Init is async void, so the constructor returns before the images arrive.
            Init (id);
        }

        protected async void Init (int id)
        {
            lblNoImages = new Label
            { 
                Text = "No images loaded",
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Start, 
                IsVisible = false,
            };

            noConnectionImg = NetworkConnectionService.GetNoConnectionImg ();

            try {
                // imgList is null on the first call, so this fetches the first take images. A list
                // that is already set would be reused without a fetch.
                imgList = imgList ?? await ImageGalleryService.Instance.GetList (id, take: take);
                noConnectionImg.IsVisible = false;
            }
            catch (NotConnectedException e) {
                MessagingCenter.Send (this, "NoConnection");
                // An empty list lets SetupUI still build the layout, which then shows the
                // no-images label together with the no-connection image.
                imgList = new List<GalleryImage> ();
                noConnectionImg.IsVisible = true;
            }

            SetNoImagesVisibility ();
            SetupUI ();
            SetupBindings ();
        }

        protected void SetupUI ()
        {
            var totalImages = imgList.Count;

            gridPage = new Grid { 
                RowDefinitions = new RowDefinitionCollection (),
                ColumnDefinitions = { 
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
                }
            };

            //Add row defs and controls 
            for (int i = 0; i < Math.Ceiling (totalImages / 3.0); i++) {
                // There is one auto-height row for every three images, rounded up: 7 images give
                // ceil(7 / 3.0) = 3 rows.
                gridPage.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) });
            }
            for (int i = 0; i < totalImages; i++) {
                var img = new GalleryImageCell { BindingContext = imgList [i] };
                // Cell i goes to column i % 3 and row i / 3, so image 4 lands at column 1, row 1.
                gridPage.Children.Add (img, i % 3, i / 3);
            }


            btnLoadMore = new Button { Text = "Load More Images", TextColor = Color.White, BackgroundColor = Colors.Action};

            var spWrapper = new StackLayout {
                Children = {
                    lblNoImages,
                    noConnectionImg,
                    gridPage,
                    btnLoadMore
                }
            };

            svWrapper = new ScrollView { 
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness (AppSettings.PaddingSize, 0),
                Content = spWrapper
            };

            refreshLayout = new PullToRefreshLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = svWrapper, 
                IsPullToRefreshEnabled = true, 
                BackgroundColor = Color.White,
                RefreshColor = Color.FromHex ("#3498db")
            };

            //Attach  listener for pull to refresh
            refreshLayout.RefreshCommand = new Command (async () => {
                // The flag is set while Refresh is awaited and cleared afterwards, even after a
                // connection failure, because Refresh handles that exception itself.
                refreshLayout.IsRefreshing = true;
                await Refresh ();
                refreshLayout.IsRefreshing = false;
            });

            Content = refreshLayout;
        }

        protected void SetupBindings ()
        {
            //add tap recog to each CV
            foreach (var v in gridPage.Children) {
                // Each handler reads v.BindingContext when the cell is tapped, not when the
                // handler is attached, so cells rebound by Refresh open their new image.
                var recog = new TapGestureRecognizer ();
                recog.Tapped += (s, e) => {
                    GalleryImage gi = (GalleryImage)v.BindingContext;
                    BigImagePage ip = new BigImagePage { BindingContext = gi };
                    // A new empty ContentPage is the message sender, and the page to show travels
                    // as the message argument.
                    MessagingCenter.Send<ContentPage, ContentPage> (new ContentPage (), "push", ip);
                };
                v.GestureRecognizers.Add (recog);
            }

            btnLoadMore.Clicked += async (sender, args) => {
                // The current cell count is the offset, so the next page follows what is already
                // shown.
                try {
                    // The result goes straight into the grid, and imgList is left unchanged.
                    var imgs = await ImageGalleryService.Instance.GetList (id, gridPage.Children.Count, take);
                    AddImagesToGrid (imgs);
                }
                catch (NotConnectedException e) {
                    MessagingCenter.Send (this, "NoConnection");
                }
            };
        }

        /// <summary>
        /// Refetches the shown range and reconciles the grid with it in place, so existing cells
        /// are reused rather than rebuilt.
        /// </summary>
        private async Task Refresh ()
        {
            try {
                // Refetches as many images as are shown, at least one page, starting at 0, so a
                // refresh keeps the loaded depth and an empty grid loads its first page.
                var childrenCount = gridPage.Children.Count;
                imgList = await ImageGalleryService.Instance.GetList (id, 0, Math.Max (childrenCount, take));

                var totalImages = imgList.Count;

                //Add row defs and controls 
                for (int i = gridPage.RowDefinitions.Count; totalImages >= i * 3; i++) {
                    // Rows are added from the current count onward while the image count reaches i
                    // * 3. With 2 rows and 7 images, i = 2 passes (7 >= 6) and i = 3 stops (7 <
                    // 9), which gives 3 rows. Rows are never removed here.
                    gridPage.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) });
                }
                for (int i = 0; i < totalImages; i++) {
                    // Existing cells are rebound in place; surplus cells are removed below.
                    if (i < childrenCount) //set binding again
                        gridPage.Children [i].BindingContext = imgList [i];
                    else {    //add new controls to grid
                        var img = new GalleryImageCell { BindingContext = imgList [i] };


                        // New cells need their own tap handler, because SetupBindings attached
                        // handlers only to the cells that existed at that time.
                        var recog = new TapGestureRecognizer ();
                        recog.Tapped += (s, e) => {
                            GalleryImage gi = (GalleryImage)img.BindingContext;
                            BigImagePage ip = new BigImagePage { BindingContext = gi };
                            MessagingCenter.Send<ContentPage, ContentPage> (new ContentPage (), "push", ip);
                        };
                        img.GestureRecognizers.Add (recog);

                        gridPage.Children.Add (img, i % 3, i / 3);
                    }
                }
                // Removing at index totalImages drops trailing cells one at a time until the grid
                // holds exactly the fetched count. For example, 30 cells and 24 images remove six.
                while (gridPage.Children.Count > totalImages)
                    gridPage.Children.RemoveAt (totalImages);
                noConnectionImg.IsVisible = false;
            }
            catch (NotConnectedException e) {
                MessagingCenter.Send (this, "NoConnection");
                noConnectionImg.IsVisible = true;
            }
            // This runs whether or not the fetch failed. On failure imgList keeps its previous
            // contents, so the label reflects the last successful fetch.
            SetNoImagesVisibility ();
        }

        /// <summary>
        /// Appends a batch after the cells already shown and gives each new cell a tap handler that
        /// opens its image.
        /// </summary>
        public void AddImagesToGrid (List<GalleryImage> imgs)
        {
            var totalImages = imgs.Count;

            var rowDefs = gridPage.RowDefinitions.Count;
            var childrenCount = gridPage.Children.Count;

            // Rows are defined for the cells already in the grid and the new batch together.
            for (int i = rowDefs; totalImages + childrenCount >= i * 3; i++) {
                gridPage.RowDefinitions.Add (new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) });
            }

            for (int i = 0; i < totalImages; i++) {
                // j continues the numbering after the existing cells: with 24 cells shown, the
                // first new image gets j = 24, which is column 0, row 8.
                var j = i + childrenCount;
                var img = new GalleryImageCell { BindingContext = imgs [i] };

                var recog = new TapGestureRecognizer ();
                recog.Tapped += (s, e) => {
                    GalleryImage gi = (GalleryImage)img.BindingContext;
                    BigImagePage ip = new BigImagePage { BindingContext = gi };
                    MessagingCenter.Send<ContentPage, ContentPage> (new ContentPage (), "push", ip);
                };
                img.GestureRecognizers.Add (recog);

                gridPage.Children.Add (img, j % 3, j / 3);
            }
        }

        private void SetNoImagesVisibility ()
        {
            // The label is shown only when the last fetched list is empty.
            lblNoImages.IsVisible = imgList.Count == 0;
        }
    }
}
