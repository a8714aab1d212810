/*
 * Gets the trip data for one sid and date range from the trames endpoint and deserializes the body
 * as a single Tram.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BelriNo.Models;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace BelriNo.Services
{
     public interface ITramDataStore<T>
     {
          Task<Tram> GetItemsAsync(string token, string sid, string DateDebut, string DateFin);
     }

     public class TramDataStore : ITramDataStore<Tram>
     {

          readonly string BASE_URL = (Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1") + "/";
     
          public async Task<Tram> GetItemsAsync(string token, string sid, string DateDebut, string DateFin)
          {
               using HttpClient httpClient = new HttpClient();
               httpClient.Timeout = TimeSpan.FromSeconds(30);
               httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
               var apiUrl = BASE_URL + "Clients/flotte/" + sid + "/trames?startDate=" + DateDebut + "&endDate=" + DateFin;

               using HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
               var json = await response.Content.ReadAsStringAsync();
               // There is no status check and no catch. An error body is still deserialized into a
               // Tram, and network failures or the 30-second timeout reach the caller as
               // exceptions.
               return (JsonConvert.DeserializeObject<Tram>(json));
          }
     }
}
