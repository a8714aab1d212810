/*
 * Fetches recorded tram points from TramDataStore for one Troncon or for a collection of them, and
 * draws each trip on a Google Maps Map as a polyline with a start pin and an end pin. Each
 * constructor builds its own LoadItemsCommand. The single-item one draws one blue line; the
 * collection one draws one line per qualifying segment, in that segment's colour. ListeCoordonnes
 * is the shared state: the load commands fill it, Recenter reads it to frame the map, and
 * TramSelected walks it alongside MyMap.Pins. Nothing is drawn until LoadItemsCommand is executed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using BelriNo.Models;
using BelriNo.Services;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Tram = BelriNo.Models.Tram;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace BelriNo.ViewModels
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TramViewModel : BaseViewModel
    {
        /// <summary>
        /// Bounding box of ListeCoordonnes, recomputed by Recenter. The 9999 and -9999 starting
        /// values make the first point replace both extremes.
        /// </summary>
        public double LowestLat { get; set; }
        public double HighestLat { get; set; }
        public double LowestLong { get; set; }
        public double HighestLong { get; set; }
        /// <summary>
        /// Midpoint of the bounding box, used by Recenter as the map centre.
        /// </summary>
        public double FinalLat { get; set; }
        public double FinalLong { get; set; }

        /// <summary>
        /// Points currently drawn. The single-item command replaces this list with the fetched one;
        /// the collection command appends every segment's points to it.
        /// </summary>
        public List<CoordonneeTram> ListeCoordonnes { get; set; }
        public string TramFocus { get; set; }

        /// <summary>
        /// Read once from the "my_token" preference, empty if unset, and passed to every
        /// GetItemsAsync call together with Sid.
        /// </summary>
        public string Token { get; set; }
        public Troncon Item { get; set; }
        public ObservableCollection<Troncon> Items { get; set; }
        public string Sid { get; set; }

        public Map MyMap { get; set; }

        public IList<Pin> Pins { get; set; }
        public Command LoadItemsCommand { get; set; }


        /// <summary>
        /// Set-up for showing one segment. The map starts on a fixed home region and is reframed
        /// after loading.
        /// </summary>
        public TramViewModel(Troncon item, string sid)
        {
            Token = Preferences.Get("my_token", "");
            Item = item;
            Sid = sid;

            LowestLat = 9999;
            HighestLat = -9999;
            LowestLong = 9999;
            HighestLong = -9999;
            FinalLat = 0;
            FinalLong = 0;

            ListeCoordonnes = new List<CoordonneeTram>();

            // Home region centred at latitude 47, longitude 2, spanning 11 degrees in each
            // direction.
            var homeSpan = new MapSpan(new Position(47.0, 2), 11.0, 11.0);
            MyMap = new Map();
            MyMap.MoveToRegion(homeSpan);

            Pins = new List<Pin>();

            // ListeCoordonnes is still empty here, so Recenter's loop does nothing and its Count
            // check keeps the map on the home region.
            Recenter();

            LoadItemsCommand = new Command(async () =>
            {

                try
                {
                    IsBusy = true;

                    if (Device.RuntimePlatform == "iOS")
                    {
                        Pins = new List<Pin>();
                    }

                    // The map is emptied before the fetch, so a failed or too-short response
                    // leaves no stale line on screen.
                    Pins.Clear();
                    MyMap.Pins.Clear();
                    MyMap.Polylines.Clear();

                    var tramDataStore = new TramDataStore();
                    // Minutes precision only: a start at 08:15:42 is sent as "… 08:15".
                    var dateDebut = Item.DateDebut.ToString("yyyy-MM-dd HH:mm");
                    var dateFin = Item.DateFin.ToString("yyyy-MM-dd HH:mm");

                    Tram tram = await tramDataStore.GetItemsAsync(Token, Sid, dateDebut, dateFin);

                    // At least two points are needed for a line and for distinct start and end
                    // pins; with fewer, only a toast is shown over the emptied map.
                    if (tram == null || tram.trames == null || tram.trames.Count < 2)
                    {
                        ToastConfig.DefaultPosition = ToastPosition.Top;
                        ToastConfig.DefaultMessageTextColor = System.Drawing.Color.Black;
                        ToastConfig.DefaultBackgroundColor = System.Drawing.Color.White;
                        UserDialogs.Instance.Toast(
                            "⏱️ Trajet trop court pour afficher une trame.",
                            TimeSpan.FromSeconds(3)
                        );
                        return;
                    }

                    // The fetched list replaces the shared one, so Recenter frames only this trip.
                    ListeCoordonnes = tram.trames;

                    var polyline = new Polyline();
                    polyline.IsClickable = true;
                    polyline.StrokeColor = Color.FromHex("#3388ff");
                    polyline.StrokeWidth =5f;
                    polyline.Tag = "Vitesse maximum  " + tram.VitesseMaxi;
                    polyline.Tag = "Vitesse moyenne  " + tram.VitesseMoyenne;

                    foreach (CoordonneeTram co in tram.trames)
                    {
                        polyline.Positions.Add(new Position(co.Lat, co.Lon));
                    }


                    // The address comes from the response when non-empty, otherwise from the
                    // segment, otherwise it is empty.
                    var depart = new Pin
                    {
                        Position = new Position(ListeCoordonnes[0].Lat, ListeCoordonnes[0].Lon),
                        Address = (tram.AdresseDepart != null && tram.AdresseDepart != "") ? tram.AdresseDepart : ((Item.AdresseDepart != null && Item.AdresseDepart != "") ? Item.AdresseDepart : ""),
                        Label = "DEPART   " + tram.DateDebutStr,
                        Type = PinType.Place,
                        Icon = BitmapDescriptorFactory.FromBundle("pinD"),
                    };


                    // The check above guarantees n is at least 2, so index n - 1 is a different
                    // point from index 0.
                    int n = ListeCoordonnes.Count;

                    var arrivee = new Pin
                    {
                        Position = new Position(ListeCoordonnes[n - 1].Lat, ListeCoordonnes[n - 1].Lon),
                        Address = (tram.AdresseArrivee != null && tram.AdresseArrivee != "") ? tram.AdresseArrivee : ((Item.AdresseFinale != null && Item.AdresseFinale != "") ? Item.AdresseFinale : ""),
                        Label = "ARRIVEE   " + tram.DateFinStr,
                        Type = PinType.Place,
                        Icon = BitmapDescriptorFactory.FromBundle("pinA"),
                    };
                    polyline.IsClickable = true;
                    try
                    {
                        SendMarkerClick(depart);
                        // Tapping the line shows a 5-second toast with duration, average and
                        // maximum speed. The distance is cast to int, so 12.8 km shows as 12 Km.
                        polyline.Clicked += (sender, e) =>
                        {
                            ToastConfig.DefaultPosition = ToastPosition.Top;
                            ToastConfig.DefaultMessageTextColor = System.Drawing.Color.Black;
                            ToastConfig.DefaultBackgroundColor = System.Drawing.Color.White;
                            UserDialogs.Instance.Toast(
                                "⏱️ " + tram.DureeStr +" min"+ "                      Vitesse moy  " + tram.VitesseMoyenne + " Km/h       \n📍  "+ ((int)tram.NbKms) + " Km"+ "                             Vitesse max  "+tram.VitesseMaxi +" Km/h   ",
                                TimeSpan.FromSeconds(5)
                            );
                        };
                    }
                    catch (Exception p)
                    {
                    }

                    // Pins and line are added only after the click handler is attached, so the
                    // line is clickable as soon as it appears.
                    MyMap.Pins.Add(depart);
                    MyMap.Pins.Add(arrivee);
                    MyMap.Polylines.Add(polyline);

                    // Recenter runs after a short pause. Example: points spanning latitude
                    // 48.80–48.90 give a latitude span of 0.1 + 0.025 = 0.125.
                    await Task.Delay(100);
                    Recenter();


                }
                catch (Exception p)
                {
                    UserDialogs.Instance.Toast("Erreur, réessayez ulterieurement.", TimeSpan.FromSeconds(3));
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Set-up for showing several segments on one map, each drawn separately but framed
        /// together.
        /// </summary>
        public TramViewModel(ObservableCollection<Troncon> items, string sid)
        {

            Token = Preferences.Get("my_token", "");
            Items = items;
            Sid = sid;

            LowestLat = 9999;
            HighestLat = -9999;
            LowestLong = 9999;
            HighestLong = -9999;
            FinalLat = 0;
            FinalLong = 0;


            ListeCoordonnes = new List<CoordonneeTram>();


            var homeSpan = new MapSpan(new Position(47.0, 2), 11.0, 11.0);
            MyMap = new Map();
            MyMap.MoveToRegion(homeSpan);

            Pins = new List<Pin>();

            Recenter();

            LoadItemsCommand = new Command(async () =>
            {

                try
                {
                    IsBusy = true;

                    if (Device.RuntimePlatform == "iOS")
                    {
                        Pins = new List<Pin>();
                        // On iOS the point list is also replaced by a new instance before being
                        // cleared.
                        ListeCoordonnes = new List<CoordonneeTram>();
                    }

                    Pins.Clear();
                    MyMap.Pins.Clear();
                    MyMap.Polylines.Clear();
                    // This command appends to ListeCoordonnes, so the list must be emptied first
                    // or points from earlier loads would be framed too.
                    ListeCoordonnes.Clear();

                    // Number shown on each arrival pin. It advances for every segment that passes
                    // the threshold, even when the fetch yields under two points. Example: if the
                    // second of three segments returns nothing, the labels read "1." and "3.".
                    var nombrePinRouges = 1;


                    foreach (Troncon m in Items)
                    {
                        // The current segment is stored in Item because the address fallback and
                        // line colour are read from it.
                        Item = m;
                        var tramDataStore = new TramDataStore();

                        TimeSpan difference = Item.DateFin.Subtract(Item.DateDebut);

                        // A segment is fetched if it lasts over 40 seconds or covers more than
                        // 0.005 km. A 30-second, 0.01 km segment is fetched; a 30-second, 0 km one
                        // is skipped and does not advance the counter.
                        if (difference.TotalSeconds > 40 || m.NbKms > 0.005)
                        {
                            Tram tram = await tramDataStore.GetItemsAsync(Token, Sid, Item.DateDebut.ToString("yyyy-MM-dd HH:mm"), Item.DateFin.ToString("yyyy-MM-dd HH:mm"));

                            if (tram != null && tram.trames != null && tram.trames.Count >= 2)
                            {

                                var polyline = new Polyline();
                                polyline.IsClickable = true;
                                // The line colour comes from the segment's Color hex string, so
                                // segments are visually distinct.
                                polyline.StrokeColor = Color.FromHex(Item.Color);
                                polyline.StrokeWidth = 6;
                                polyline.Tag = "Vitesse maximum  " + tram.VitesseMaxi;
                                polyline.Tag = "Vitesse moyenne  " + tram.VitesseMoyenne;

                                foreach (CoordonneeTram co in tram.trames)
                                {
                                    // Points go into the shared list so Recenter can frame all
                                    // segments at once.
                                    ListeCoordonnes.Add(co);
                                    polyline.Positions.Add(new Position(co.Lat, co.Lon));
                                }
                                var depart = new Pin
                                {
                                    Position = new Position(tram.trames[0].Lat, tram.trames[0].Lon), 
                                    Address = (tram.AdresseDepart != null && tram.AdresseDepart != "") ? tram.AdresseDepart : ((Item.AdresseDepart != null && Item.AdresseDepart != "") ? Item.AdresseDepart : ""),
                                    Label = tram.DateDebutStr,
                                    Type = PinType.Place,
                                    Icon = BitmapDescriptorFactory.FromBundle("pinD"),
                                };


                                // n counts points from all segments so far. The last entry was
                                // just appended from this trip, so the arrival pin marks this
                                // segment's end.
                                int n = ListeCoordonnes.Count;

                                var arrivee = new Pin
                                {
                                    Position = new Position(ListeCoordonnes[n - 1].Lat, ListeCoordonnes[n - 1].Lon), 
                                    Address = (tram.AdresseArrivee != null && tram.AdresseArrivee != "")? tram.AdresseArrivee : ((Item.AdresseFinale != null && Item.AdresseFinale != "") ? Item.AdresseFinale : ""),
                                    Label = nombrePinRouges + ".   " + tram.DateFinStr,
                                    Type = PinType.Place,
                                    Icon = BitmapDescriptorFactory.FromBundle("pinA"),
                                };

                                polyline.IsClickable = true;
                                try
                                {
                                    SendMarkerClick(depart);
                                    polyline.Clicked += (sender, e) =>
                                    {
                                        ToastConfig.DefaultPosition = ToastPosition.Top;
                                        ToastConfig.DefaultMessageTextColor = System.Drawing.Color.Black;
                                        ToastConfig.DefaultBackgroundColor = System.Drawing.Color.White;
                                        UserDialogs.Instance.Toast(
                                            "⏱️ " + tram.DureeStr + " min" + "                      Vitesse moy  " + tram.VitesseMoyenne + " Km/h       \n📍  " + ((int)tram.NbKms) + " Km" + "                             Vitesse max  " + tram.VitesseMaxi + " Km/h   ",
                                            TimeSpan.FromSeconds(5)
                                        );
                                    };
                                }
                                catch (Exception p)
                                {
                                }


                                MyMap.Pins.Add(depart);
                                MyMap.Pins.Add(arrivee);
                                MyMap.Polylines.Add(polyline);

                            }

                            nombrePinRouges = nombrePinRouges+ 1;



                        }





                    }


                    // Framing happens once, after every segment has been processed.
                    await Task.Delay(100);
                    Recenter();


                }
                catch (Exception p)
                {
                    UserDialogs.Instance.Toast("Erreur, réessayez ulterieurement.", TimeSpan.FromSeconds(3));
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }



        /// <summary>
        /// Returns true whatever pin is passed. The load commands call it without using the result.
        /// </summary>
        public bool SendMarkerClick(Pin pin)
        {
            return true;
        }



        /// <summary>
        /// Reduces ListeCoordonnes to a min/max bounding box, then centres the map on its midpoint
        /// with the box enlarged by 25% on each axis.
        /// </summary>
        public void Recenter()
        {

            // The bounds are reset on every call so a reload does not keep extremes from earlier
            // points.
            LowestLat = 9999;
            HighestLat = -9999;
            LowestLong = 9999;
            HighestLong = -9999;

            foreach (CoordonneeTram p in ListeCoordonnes)
            {
                if (LowestLat > p.Lat)
                {
                    LowestLat = p.Lat;
                }

                if (HighestLat < p.Lat)
                {
                    HighestLat = p.Lat;
                }

                if (LowestLong > p.Lon)
                {
                    LowestLong = p.Lon;
                }

                if (HighestLong < p.Lon)
                {
                    HighestLong = p.Lon;
                }

            }

            // With an empty list this gives (9999 + -9999) / 2 = 0, but the Count check below
            // keeps such a value from moving the map.
            FinalLat = (LowestLat + HighestLat) / 2;
            FinalLong = (LowestLong + HighestLong) / 2;

            if (ListeCoordonnes != null)
            {
                // The map moves only with two or more points. Zero points leave the current region
                // unchanged.
                if (ListeCoordonnes.Count > 1)
                {
                    // Example: longitudes 2.30–2.40 give a span of 0.1 + 0.025 = 0.125 degrees,
                    // centred on 2.35.
                    var homeSpan = new MapSpan(new Position(FinalLat, FinalLong), ((HighestLat - LowestLat) * 0.25) + HighestLat - LowestLat, ((HighestLong - LowestLong) * 0.25) + HighestLong - LowestLong);
                    MyMap.MoveToRegion(homeSpan);
                }

            }

        }

        /// <summary>
        /// Pairs point index i with pin index i. The first point with positive latitude and
        /// longitude whose index is below the pin count becomes the map centre, at a 0.02-degree
        /// zoom, and its pin is selected. Pins are added start then arrival, so index 0 is the
        /// first start pin. Returns false if no point qualifies, for example when the list is
        /// empty.
        /// </summary>
        public bool TramSelected(string Sid)
        {
            var i = 0;

            foreach (CoordonneeTram p in ListeCoordonnes)
            {
                if (ListeCoordonnes != null)
                {
                    if ((p.Lat > 0 && p.Lon > 0) && MyMap.Pins.Count() > i)
                    {
                        var homeSpan = new MapSpan(new Position(p.Lat, p.Lon), 0.02, 0.02);
                        MyMap.MoveToRegion(homeSpan);
                        MyMap.SelectedPin = MyMap.Pins[i];
                        return true;
                    }
                }
                // i advances for every point, including those skipped for non-positive
                // coordinates, so it stays aligned with the point's position in the list.
                i++;

            }
            return false;
        }

    }
}
