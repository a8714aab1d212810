using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BelriNo.Models;
using SQLite;

namespace BelriNo.Services
{
    /// <summary>
    /// Local copy of the fleet, read by the report pickers.
    /// </summary>
    public class VehiculeDB
    {
        /// <summary>
        /// The app's database file, in the local application-data folder; GeosAdressesDB uses it too.
        /// </summary>
        internal static string DatabasePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BelriNo.db3"); }
        }

        readonly SQLiteAsyncConnection database;

        public VehiculeDB()
        {
            database = new SQLiteAsyncConnection(DatabasePath);
            database.CreateTableAsync<Vehicule>().Wait();
        }

        public Task<List<Vehicule>> GetVehiculesAsync()
        {
            return database.Table<Vehicule>().ToListAsync();
        }

        public Task<int> DeleteAllVehiculesAsync()
        {
            return database.DeleteAllAsync<Vehicule>();
        }

        public Task<int> InsertAllVehiculesAsync(List<Vehicule> vehicules)
        {
            return database.InsertAllAsync(vehicules);
        }
    }
}
