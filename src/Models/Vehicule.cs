/*
 * Holds one vehicle's tracking state for data binding. Registration, model, address, speed and
 * running status notify through SetProperty, while coordinates, dates, icon and ids are plain
 * properties that notify nothing. The read-only text, number and colour properties are rebuilt on
 * every read and raise no event of their own, so a bound view refreshes them only when their own
 * name is raised.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelriNo.Models
{
    public class Vehicule : INotifyPropertyChanged
    {
        private string sid;
        private bool enMarche;
        
        protected bool SetProperty<T>(
            ref T backingStore,
            T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            // Assigning an equal value returns false and raises nothing; otherwise onChanged runs
            // before PropertyChanged.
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
            // Copying the handler to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Imei { get; set; }

        private string _Immatriculation = string.Empty;
        public string Immatriculation {
            get { return _Immatriculation; }
            set { SetProperty(ref _Immatriculation, value); }
        }

        private string _MarqueModele = string.Empty;
        public string MarqueModele {
            get { return _MarqueModele; }
            set { SetProperty(ref _MarqueModele, value); }
        }

        public string MarqueModeleImmatriculation {
            // An empty model still keeps the separator: "AB-123-CD" with "" gives "AB-123-CD | ".
            get { return Immatriculation + " | " + MarqueModele; }
        }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        private string _Adresse = string.Empty;
        public string Adresse {
            get { return _Adresse; }
            set { SetProperty(ref _Adresse, value); }
        }
        public DateTime DatePosition { get; set; }

        public DateTime DateGps { get; set; }
        
        private int _Vitesse;
        public int Vitesse {
            get { return _Vitesse; }
            set { SetProperty(ref _Vitesse, value); }
        }
        public string KmH
        {
            // A Vitesse of 50 gives "50 km/h".
            get { return Vitesse.ToString() + " km/h"; }
        }

        public string Icone { get; set; }

        public string DatePositionStr {
            get {
                if (EnMarche) {
                    // The "/" in this format string is replaced by the current culture's date
                    // separator.
                    return "Démarré le " + DatePosition.ToString("dd/MM/yyyy HH:mm:ss");
                }
                else {
                    return "Arrêté le " + DatePosition.ToString("dd/MM/yyyy HH:mm:ss");
                }
            }
        }

        public bool EnMarche {
            get { return enMarche; }
            set { SetProperty(ref enMarche, value); }
        }

        public bool IsEnRoute {
            // Shares the field behind EnMarche, but setting it here raises no PropertyChanged.
            get { return enMarche; }
            set { enMarche = value; }
        }

        public string Sid {
            get { return sid; }
            set { sid = value; }
        }

        /// <summary>
        /// Reads and writes the same field as Sid, so both names always hold one value.
        /// </summary>
        public string VehiculeId {
            get { return sid; }
            set { sid = value; }
        }

        
        public int EnMarcheInt {
            get {
                if (enMarche) {
                    return 1;
                }
                else {
                    return 0;
                }
            }
        }

        public Color EnMarcheColor {
            get {
                // Green while running, red when stopped.
                if (EnMarche) {
                    return new Color(0, 255, 0);
                } else {
                    return new Color(255, 0, 0);
                }
            }
        }
    }
}
