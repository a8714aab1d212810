/*
 * Loads the current user from saved app preferences and exposes two commands for the about screen:
 * one opens a web page, the other logs out. Logging out clears the saved password and token, so
 * the next construction finds no session, then swaps the app's main page for the access page.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Essentials;
using BelriNo.Models;
using BelriNo.Views;

namespace BelriNo.ViewModels
{
    public class AboutViewModel
    {
        public ICommand OpenWebCommand { get; }
        public ICommand DeconnexionCommand { get; }

        //L'utilisateur
        public User ItemUser { get; set; }
        public AboutViewModel()
        {
            // A non-empty token marks a logged-in session; a missing key reads as "", so a fresh
            // install takes the else branch.
            if(Xamarin.Essentials.Preferences.Get("my_token", "").Length > 0 ){
                ItemUser = new User
                {
                    IdentifiantSociete = Xamarin.Essentials.Preferences.Get("my_identifiantSociete", ""),
                    Email = Xamarin.Essentials.Preferences.Get("my_email", ""),
                    Nom = Xamarin.Essentials.Preferences.Get("my_nom", ""),
                    Prenom = Xamarin.Essentials.Preferences.Get("my_prenom", ""),
                    Password = Xamarin.Essentials.Preferences.Get("my_mdp", ""),
                    Token = Xamarin.Essentials.Preferences.Get("my_token", "")
                };
            }else{
                    ItemUser = new User
                    {
                        IdentifiantSociete = "",
                        Email = "",
                        Nom = "",
                        Prenom = "",
                        Password = "",
                        Token = ""
                    };
            }


            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://vendor.example"));
            DeconnexionCommand = new Command(() => {
                // Only the password and token are cleared; email, names and company identifier
                // stay stored.
                Preferences.Set("my_mdp", "");
                Preferences.Set("my_token","");

                // Navigate to the access page
                var loginPage = new NavigationPage(new AccessPage());
                NavigationPage.SetHasNavigationBar(loginPage.CurrentPage, false);
                // Replacing MainPage drops the current navigation stack, so Back cannot return
                // here.
                Application.Current.MainPage = loginPage;
            });
        }
    }
}
