/*
 * Shared base of the view models. It holds a busy flag, a saved fleet list and a chosen date, and
 * raises PropertyChanged through SetProperty only when a value really changes. VehiculeSelection
 * is not stored here: each get reads it from Preferences.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BelriNo.Models;
using Xamarin.Essentials;

namespace BelriNo.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        ObservableCollection<Vehicule> sauvegardeVehicules = new ObservableCollection<Vehicule>();
        public ObservableCollection<Vehicule> SauvegardeVehicules
        {
            get { return sauvegardeVehicules; }
            set { SetProperty(ref sauvegardeVehicules, value); }
        }

        DateTime datePiker = DateTime.Today;
        public DateTime DatePiker
        {
            get { return datePiker; }
            set { SetProperty(ref datePiker, value); }
        }

        /// <summary>
        /// The vehicle id a list row tap or a pin click saved as "VehiculeSelectionne", "" when none.
        /// </summary>
        public string VehiculeSelection
        {
            get { return Preferences.Get("VehiculeSelectionne", ""); }
        }

        /// <summary>
        /// Compares old and new values with the type's default equality. An equal value returns
        /// false and runs neither the callback nor the event. Otherwise it stores the value, runs
        /// onChanged, and then raises PropertyChanged under the caller's member name, so both see
        /// the new value.
        /// </summary>
        protected bool SetProperty<T>(
            ref T backingStore,
            T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // For a collection this is reference equality, so a new ObservableCollection holding
            // the same items still counts as a change and notifies.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
