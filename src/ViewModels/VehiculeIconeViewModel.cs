/*
 * Fills in an Icone for each vehicle in a shared collection by asking VehiculeIconeDataStore, one
 * vehicle at a time, with the stored token. It then replaces the local vehicle database with the
 * updated list. Nothing runs until LoadVehiWithIconCommand is executed. Vehicles are changed in
 * place, so the ones handled before a failure keep their new icon even though the database is not
 * rewritten.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Essentials;
using BelriNo.Models;
using BelriNo.Views;
using BelriNo.Services;

namespace BelriNo.ViewModels
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class VehiculeIconeViewModel : BaseViewModel
    {
        public string Token { get; set; }

        public ObservableCollection<Vehicule> Items { get; set; }

        public Command LoadVehiWithIconCommand { get; set; }

        public VehiculeIconeViewModel(ObservableCollection<Vehicule> items)
        {
            // The token is read once here, so a later login is not seen by this instance.
            Token = Preferences.Get("my_token", "");
            Items = items;

            LoadVehiWithIconCommand = new Command(async () =>
            {
                try
                {
                    List<Vehicule> VehiculesBd = new List<Vehicule>();
                    try
                    {
                        // ToList takes a snapshot, so changes to Items during the awaits cannot
                        // break the loop.
                        foreach (Vehicule item in Items.ToList())
                        {
                            VehiculeIconeDataStore VehiculeService = new VehiculeIconeDataStore();
                            // Requests run one after another. With three vehicles where the second
                            // fails, the first gets its icon, the third is never asked for, and
                            // the database keeps its old rows.
                            VehiculeIcone v = await VehiculeService.GetVehiWithIconAsync(Token, item.VehiculeId);
                            item.Icone = v.icone;
                            VehiculesBd.Add(item);
                        }
                    }
                    catch (Exception e1)
                    {
                        Console.WriteLine("Vehicule Icone");
                        Console.WriteLine("\nMessage     ---\n{0}", e1.Message);
                        Console.WriteLine("\nHelpLink    ---\n{0}", e1.HelpLink);
                        Console.WriteLine("\nSource      ---\n{0}", e1.Source);
                        Console.WriteLine("\nStackTrace   ---\n{0}", e1.StackTrace);
                        Console.WriteLine("\nTargetSite  ---\n{0}", e1.TargetSite);
                        // A partial list would cost the store the vehicles after the failed one.
                        VehiculesBd = null;
                    }
                    // VehiculesBd is null only when an icon failed, and the store is then kept as
                    // it was.
                    if (VehiculesBd != null)
                    {
                        // Deletion comes before insertion, so afterwards the database holds
                        // exactly the vehicles walked in this run.
                        await App.VehiculeDB.DeleteAllVehiculesAsync();
                        await App.VehiculeDB.InsertAllVehiculesAsync(VehiculesBd);
                    }

                }
                catch
                {

                }
            });
        }


    }
}
