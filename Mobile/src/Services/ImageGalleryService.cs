/*
 * Singleton client for an image gallery API, used only for signed-in users: one method fetches a
 * page of images for an id, the other uploads a photo. Each call checks connectivity, then asks
 * AccountService whether the user is signed in, and only then builds a RestClient with a 30-second
 * timeout and a Bearer token. When the user is not signed in, no request is made and the default
 * is returned: an empty list or false. Any exception inside the request is reported to Insights
 * and replaced by NotConnectedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedLibrary;
using ImageGallery = SharedLibrary.ImageGallery;
using Mobile.Models;
using Mobile.Helpers;
using RestSharp.Portable;
using System.Net.Http;
using Mobile.Exceptions;
using Xamarin;

namespace Mobile.Services
{
    public class ImageGalleryService
    {
        private static ImageGalleryService instance;
        /// <summary>
        /// Creates the shared instance on first read and returns that same object on every later
        /// read.
        /// </summary>
        public static ImageGalleryService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ImageGalleryService();
                }
                return instance;
            }
        }

        public async Task<List<GalleryImage>> GetList(int id, int skip = 0, int take = 100)
        {
            // Runs before the try block, so whatever it throws reaches the caller unchanged rather
            // than being converted to NotConnectedException.
            NetworkConnectionService.ConnectedOrThrow();

            List<GalleryImage> eList = new List<GalleryImage>();

            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {
                    // The paging window goes both into Paths.Images and into the skip and take
                    // query parameters. For example, skip 100 and take 100 are sent both ways.
                    using (var client = new RestClient(Paths.Images(id, skip, take)))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Get);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddQueryParameter("skip", skip);
                        request.AddQueryParameter("take", take);

                        var response = await client.Execute<List<GalleryImage>>(request);

                        // The deserialized body replaces the empty default list.
                        eList = response.Data;
                    }
                }
                catch (Exception ex)
                {
                    Insights.Report(ex);
                    // Callers see one exception type for every failure, whatever its cause. The
                    // original exception survives only in the Insights report.
                    throw new NotConnectedException();
                }
            }

            return eList;
        }

        public async Task<bool> UploadPhoto(int compID, byte[] img, ImageGallery.PicOrientation orientation = ImageGallery.PicOrientation.Landscape, string caption = "")
        {
            NetworkConnectionService.ConnectedOrThrow();

            bool result = false;

            bool signedIn = await AccountService.Instance.SignedIn();

            if (signedIn)
            {
                try
                {
                    ImageGallery.PicUpload picUpload = new ImageGallery.PicUpload();

                    picUpload.CompetitionID = compID;
                    picUpload.ImageBytes = img;
                    picUpload.MobileUserID = AccountService.Instance.UserID;
                    picUpload.orientation = orientation;
                    picUpload.Caption = caption;

                    using (var client = new RestClient(Paths.UploadPicture))
                    {
                        client.Timeout = TimeSpan.FromSeconds(30);

                        var request = new RestRequest(HttpMethod.Post);

                        request.AddHeader("Authorization", "Bearer " + AccountService.Instance.AuthenticationToken);
                        request.AddBody(picUpload);

                        var response = await client.Execute(request);

                        // The result is the response's IsSuccess flag, and the body is not read.
                        result = response.IsSuccess;

                    }
                }
                catch (Exception ex)
                {
                    Insights.Report(ex);
                    throw new NotConnectedException();
                }
            }

            return result;
        }
    }
}
