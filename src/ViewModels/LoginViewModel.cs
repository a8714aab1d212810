/*
 * Backs the login form: LoginCommand checks the company identifier, email and password in
 * ItemUser, asks UserDataStore for a user, and when a token comes back saves the account fields
 * and token to Preferences and the password to SecureStorage, then swaps the main page. The
 * constructor pre-fills ItemUser from those same Preferences keys. When a token was saved, it also
 * starts AutoLoginAsync, which reloads the password and runs LoginCommand itself. So each
 * successful login writes the keys that the next construction reads back.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using BelriNo.Models;
using BelriNo.Services;
using BelriNo.ViewMenu;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriNo.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// The form binds to this object, and the command reads its input only from it; it is
        /// created before the command so the lambda never meets a null ItemUser.
        /// </summary>
        public User ItemUser { get; set; }

        //!\ Réference de l'objet
        public ICommand LoginCommand { get; }

        public INavigation Navigation { get; set; }

        public LoginViewModel(INavigation nav)
        {
            ItemUser = new User();
            Navigation = nav;
            LoginCommand = new Command(async () => 
            {
                // Rejects a field that is null, empty or exactly one space; a value of two spaces
                // passes here, and for identifier and email is then reduced to empty by the
                // Replace calls below.
                if (ItemUser.IdentifiantSociete == "" || ItemUser.Email == "" || ItemUser.Password == "" 
                    || ItemUser.IdentifiantSociete == null || ItemUser.Email == null || ItemUser.Password == null 
                    || ItemUser.IdentifiantSociete == " " || ItemUser.Email == " " || ItemUser.Password == " ")
                {
                    UserDialogs.Instance.Toast("Veuillez remplir tous les champs", TimeSpan.FromMilliseconds(6000));
                    return;
                }
                else
                {
                    try
                    {
                        // Loading
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                break;
                            case Device.Android:
                                // Only Android shows the overlay; the matching HideLoading in the
                                // finally block runs on every exit from the try, including the
                                // exception path.
                                UserDialogs.Instance.ShowLoading("", MaskType.Black);
                                break;
                        }

                        // Spaces are removed anywhere in identifier and email, so "a b" is sent
                        // and later stored as "ab"; the password is sent unchanged.
                        ItemUser.IdentifiantSociete = ItemUser.IdentifiantSociete.Replace(" ","");
                        ItemUser.Email = ItemUser.Email.Replace(" ", "");
                        User user = await new UserDataStore().GetItemAsync(ItemUser.IdentifiantSociete, ItemUser.Email, ItemUser.Password);
                        if (user != null)
                        {
                            // ErrorStatusCode must be non-null here, since a null would throw and
                            // end in the generic error toast; a message is shown but the token
                            // check still runs, so a response with both a message and a token
                            // still logs in.
                            if (user.ErrorStatusCode.Length > 0)
                            {
                                UserDialogs.Instance.Toast(user.ErrorStatusCode, TimeSpan.FromSeconds(4));
                                ToastConfig.DefaultPosition = ToastPosition.Top;
                                ToastConfig.DefaultMessageTextColor = System.Drawing.Color.White;
                                ToastConfig.DefaultBackgroundColor = System.Drawing.Color.Black;
                            }
                            if (user.Token != null)
                            {
                                Preferences.Set("my_identifiantSociete", ItemUser.IdentifiantSociete);
                                Preferences.Set("my_email", ItemUser.Email);
                                Preferences.Set("my_nom", user.Nom);
                                Preferences.Set("my_prenom", user.Prenom);
                                try
                                {
                                    // The plain Preferences copy is removed only after the
                                    // SecureStorage write succeeds; if that write throws, the old
                                    // "my_mdp" entry stays for AutoLoginAsync to migrate later.
                                    await SecureStorage.SetAsync("my_mdp", ItemUser.Password);
                                    Preferences.Remove("my_mdp");
                                }
                                catch (Exception) { }
                                Preferences.Set("my_token", user.Token);
                                // Replacing MainPage leaves the login page behind; PopToRootAsync
                                // then acts on the navigation stack passed to the constructor.
                                Application.Current.MainPage = new AppMasterDetailPage();
                                await Navigation.PopToRootAsync(true);
                            }
                        }
                    }
                    catch (Exception) { UserDialogs.Instance.Toast("Erreur, réessayez ultérieurement.", TimeSpan.FromSeconds(4)); }
                    finally
                    {
                        // Loading
                        switch (Device.RuntimePlatform)
                        {
                            case Device.iOS:
                                break;
                            case Device.Android:
                                UserDialogs.Instance.HideLoading();
                                break;
                        }
                    }
                }
            });
            // A non-empty saved token means a past login succeeded, so the form is filled and
            // login retried automatically; otherwise only the fields are pre-filled and the user
            // types the password.
            if (Preferences.Get("my_token", "").Length > 0 )
            {
                ItemUser.IdentifiantSociete = Preferences.Get("my_identifiantSociete", "");
                ItemUser.Email = Preferences.Get("my_email", "");
                ItemUser.Nom = Preferences.Get("my_nom", "");
                ItemUser.Prenom = Preferences.Get("my_prenom", "");
                ItemUser.Token = Preferences.Get("my_token", "");
                // Started without awaiting, so its exceptions are not observed here; it runs
                // synchronously until its first await inside the constructor.
                _ = AutoLoginAsync();
            }
            else
            {
                ItemUser.IdentifiantSociete = Preferences.Get("my_identifiantSociete", "");
                ItemUser.Email = Preferences.Get("my_email", "");
                ItemUser.Nom = Preferences.Get("my_nom", "");
                ItemUser.Prenom = Preferences.Get("my_prenom", "");
            }
        }

        /// <summary>
        /// Looks for the password first in SecureStorage, then in the older "my_mdp" Preferences
        /// key, moving that value into SecureStorage when it is found there; storage exceptions are
        /// swallowed, so the password may remain null.
        /// </summary>
        private async Task AutoLoginAsync()
        {
            string password = null;
            try
            {
                password = await SecureStorage.GetAsync("my_mdp");
            }
            catch (Exception) { }
            if (string.IsNullOrEmpty(password) && Preferences.ContainsKey("my_mdp"))
            {
                password = Preferences.Get("my_mdp", "");
                try
                {
                    await SecureStorage.SetAsync("my_mdp", password);
                    Preferences.Remove("my_mdp");
                }
                catch (Exception) { }
            }
            // A missing password becomes "", which makes the command's empty check show the
            // fill-all-fields toast instead of calling the server.
            ItemUser.Password = password ?? "";
            // Execute does not await the async lambda, so this method finishes before the login
            // request completes.
            LoginCommand.Execute(null);
        }
    }
}
