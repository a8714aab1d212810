/*
 * Caches one address per exact latitude and longitude pair, in the same SQLite file as VehiculeDB.
 * A lookup matches both coordinates by exact equality and returns null when no row matches. Saving
 * always inserts a new row.
 */
using System.Threading.Tasks;
using BelriNo.Models;
using SQLite;

namespace BelriNo.Services
{
    /// <summary>
    /// Local cache of the addresses found for a latitude and longitude.
    /// </summary>
    public class GeosAdressesDB
    {
        readonly SQLiteAsyncConnection database;

        public GeosAdressesDB()
        {
            database = new SQLiteAsyncConnection(VehiculeDB.DatabasePath);
            // Blocks until the table exists, so no query can run before it is created.
            database.CreateTableAsync<GeoAdresses>().Wait();
        }

        public Task<GeoAdresses> GetGeoAdresseAsync(double latitude, double longitude)
        {
            return database.Table<GeoAdresses>().Where(g => g.Latitude == latitude && g.Longitude == longitude).FirstOrDefaultAsync();
        }

        public Task<int> SaveGeoAdresseAsync(GeoAdresses geoAdresse)
        {
            return database.InsertAsync(geoAdresse);
        }
    }
}
