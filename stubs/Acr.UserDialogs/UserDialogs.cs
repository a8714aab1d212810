// Stand-in for the Acr.UserDialogs package (not served here): the toasts and the loading overlay
// that the app calls. No phone draws them; a toast prints its message on one line of standard
// output, so a run shows what the user would read.
using System;
using System.Drawing;

namespace Acr.UserDialogs
{
    public enum ToastPosition { Top, Bottom }

    public enum MaskType { None, Clear, Black, Gradient }

    public static class ToastConfig
    {
        public static ToastPosition DefaultPosition { get; set; } = ToastPosition.Bottom;
        public static Color DefaultMessageTextColor { get; set; } = Color.White;
        public static Color DefaultBackgroundColor { get; set; } = Color.Black;
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>True while the loading overlay is shown.</summary>
        public bool IsLoading { get; private set; }

        public IDisposable Toast(string message, TimeSpan? dismissTimer = null)
        {
            Console.WriteLine("toast: " + message.Replace("\r", " ").Replace("\n", " "));
            return null;
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            IsLoading = true;
        }

        public void HideLoading()
        {
            IsLoading = false;
        }
    }
}
