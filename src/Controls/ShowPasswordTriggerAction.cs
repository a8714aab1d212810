using System.ComponentModel;
using Xamarin.Forms;

namespace ShowHidePasswordTrigger
{
    /// <summary>
    /// The eye button of the password field: each click shows or hides the password and swaps the
    /// button's icon.
    /// </summary>
    public class ShowPasswordTriggerAction : TriggerAction<ImageButton>, INotifyPropertyChanged
    {
        public string ShowIcon { get; set; }
        public string HideIcon { get; set; }

        bool hidePassword = true;
        public bool HidePassword
        {
            get { return hidePassword; }
            set
            {
                hidePassword = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HidePassword)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected override void Invoke(ImageButton sender)
        {
            HidePassword = !HidePassword;
            sender.Source = HidePassword ? ShowIcon : HideIcon;
        }
    }
}
