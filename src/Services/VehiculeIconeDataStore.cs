/*
 * Loads one vehicle by id with a bearer-token GET on Vehicules/{id} and returns it as a
 * VehiculeIcone; failures are not caught.
 */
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

    public class VehiculeIconeDataStore : IVehiculeIconeDataStore<VehiculeIcone>
    {

        readonly string BASE_URL = Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1";
     
        public async Task<VehiculeIcone> GetVehiWithIconAsync(string token,string id)
        {
            using HttpClient httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(30);
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // id is appended as given; BASE_URL has no trailing slash, so the path supplies one.
            var apiUrl = BASE_URL + "/Vehicules/" + id;
            using HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
            // An error reply throws rather than passing for a vehicle.
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync();
            // Reached only on a success status; JSON members missing from the body leave the
            // matching properties at their defaults.
            return JsonConvert.DeserializeObject<VehiculeIcone>(json);
        }
    }
}
