/*
 * Event data that reports whether a save succeeded and, if it did not, gives an error message.
 */
using System;

namespace Mobile.ViewModels
{
    public class SaveEventArgs : EventArgs
    {
        public bool Succcess { get; set; }
        public string ErrorMessage { get; set; }

        public SaveEventArgs()
        {

        }

        public  SaveEventArgs(bool success, string errorMessage)
        {
            this.Succcess = success;
            this.ErrorMessage = errorMessage;

        }
    }
}
