/*
 * Shows one local photo with its user name and timestamp, lets the user add a caption, and uploads
 * the photo to the image gallery service. The constructor checks connectivity first. When offline
 * it shows only a "No connection" label and never builds the controls or bindings. When online,
 * SetupUI creates the controls, SetupBindings ties them to a LocalGalleryImage binding context,
 * and the constructor lays them out in a grid. A successful upload sends a "pop" message through
 * MessagingCenter, and a NotConnectedException sends "NoConnection" instead.
 */
using System;
using Xamarin.Forms;
using Refractored.XamForms.PullToRefresh;
using Mobile.ViewModels;
using Mobile.Models;
using Mobile.Services;
using Mobile.Controls;
using Mobile.Helpers;
using Mobile.Exceptions;
using System.Reactive.Linq;

namespace Mobile.Views
{
    public class ImageGalleryUploadPage : ContentPage
    {
        Label lblUser;
        Label lblTime;
        Image img;
        Entry entCaption;
        Button btnSubmit;
        ActivityIndicator ai;

        public ImageGalleryUploadPage()
        {
            BackgroundColor = Colors.BG;

            // SetupUI must run before SetupBindings and before the grid is filled, since both use
            // the controls it creates.
            if (NetworkConnectionService.IsConnected()){
                SetupUI ();
                SetupBindings ();
            }
            else {
                SetupNoLoad ();
                // Returning here leaves Content as the label, so the grid code below runs only
                // when connected.
                return;
            }

            // The star rows share their height in the ratio 1:8:1:1 after the auto-sized indicator
            // row takes its own height, so the image row gets 8 of 11 parts.
            Grid grid = new Grid {
                ColumnDefinitions = 
                { 
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
                },
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (8, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) }
                },
                Padding = new Thickness(AppSettings.PaddingSize)
            };
            grid.Children.Add (lblUser, 0, 0);
            grid.Children.Add (lblTime, 1, 0);
            // The span arguments are left, right, top and bottom with exclusive ends, so the image
            // covers both columns in row 1 only.
            grid.Children.Add (img, 0,2, 1,2);
            grid.Children.Add (entCaption, 0, 2, 2, 3);
            grid.Children.Add (ai, 0, 2, 3, 4);
            grid.Children.Add (btnSubmit, 0, 2, 4, 5);

            Content = grid;
        }

        private void SetupNoLoad()
        {
            Content = new Label
            { 
                Text = "No connection",
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Start, 
                IsVisible = true,
            };
        }

        protected void SetupUI()
        {
            ai = new ActivityIndicator { Style = Styles.ActivityIndicatorOff };
            lblUser = new Label 
            { 
                FontAttributes = FontAttributes.Bold, 
                TextColor = Colors.Text, 
                XAlign = TextAlignment.Start,
            };
            lblTime = new Label 
            { 
                TextColor = Colors.Text, 
                FontAttributes = FontAttributes.Bold, 
                Opacity = AppSettings.SecondaryOpacity, 
                HorizontalOptions = LayoutOptions.End,
                XAlign = TextAlignment.End 
            };
            img = new Image {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            entCaption = new Entry {
                Placeholder = "Caption"
            };
            btnSubmit = new Button {
                Text = "Submit",
                Style = Styles.ActionButton
            };
        }

        protected void SetupBindings()
        {
            lblTime.SetBinding<LocalGalleryImage> (Label.TextProperty, v => v.Timestamp);
            img.SetBinding<LocalGalleryImage> (Image.SourceProperty, v => v.Source);
            // Rotation is bound only on Android; other platforms show the image unrotated by this
            // binding.
            if (Device.OS == TargetPlatform.Android)
                img.SetBinding<LocalGalleryImage> (VisualElement.RotationProperty, v => v.Rotation);
            lblUser.SetBinding<LocalGalleryImage> (Label.TextProperty, v => v.UserName);

            btnSubmit.Clicked += async (sender, args) => {
                // The binding context is read when the button is clicked, so it must be a
                // LocalGalleryImage by then or the cast throws.
                LocalGalleryImage info =  (LocalGalleryImage)BindingContext;
                // Disabling the button and showing the indicator stop a second upload from
                // starting while this one is awaited.
                btnSubmit.IsEnabled = false;
                ai.Style = Styles.ActivityIndicatorOn;
                try {
                    byte[] photo = Converter.ConvertMediaFileToByteArray(info.Image);
                    bool success = await ImageGalleryService.Instance.UploadPhoto(info.CompetitionID, photo, info.Orientation, entCaption.Text);
                    // Only a true result sends "pop". A false result falls through to re-enable
                    // the button, so the user can submit again.
                    if (success)  
                        MessagingCenter.Send(this as ContentPage, "pop");
                }
                catch (NotConnectedException e){
                    MessagingCenter.Send (this, "NoConnection");
                    ai.Style = Styles.ActivityIndicatorOff;
                    btnSubmit.IsEnabled = true;
                }
                // These lines run both after a normal finish and after a handled
                // NotConnectedException, so the page returns to its idle state.
                ai.Style = Styles.ActivityIndicatorOff;
                btnSubmit.IsEnabled = true;
            };
        }
    }
}
