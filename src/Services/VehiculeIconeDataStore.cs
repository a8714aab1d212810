using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BelriNo.Models;

namespace BelriNo.Services
{
    public interface IVehiculeIconeDataStore<T>
    {
        Task<VehiculeIcone> GetVehiWithIconAsync(string token, string id);
    }

    /// <summary>
    /// Fetches one vehicle's full details by id.
    /// </summary>
    public class VehiculeIconeDataStore : IVehiculeIconeDataStore<VehiculeIcone>
    {

        readonly string BASE_URL = Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1";
     
        public async Task<VehiculeIcone> GetVehiWithIconAsync(string token,string id)
        {
            VehiculeIcone vi;
            HttpClient httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(30);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var apiUrl = BASE_URL + "/Vehicules/" + id;
            HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
            var json = await response.Content.ReadAsStringAsync();
            // The status code is not checked, so an error reply may give a mostly default object
            // or null.
            vi = (JsonConvert.DeserializeObject<VehiculeIcone>(json));
            return (vi);
        }
    }
}
