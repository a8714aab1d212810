/*
 * Lists the fleet with a bearer-token GET on Clients/flotte and deserializes the JSON array into a
 * list of Vehicule.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BelriNo.Models;

namespace BelriNo.Services
{
     public interface IVehiculeDataStore<T>
     {
          Task<List<Vehicule>> GetItemAsync(String token);
     }

     public class VehiculeDataStore : IVehiculeDataStore<Vehicule>
     {

          readonly string BASE_URL = Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1";
          
          public async Task<List<Vehicule>> GetItemAsync(String token)
          {
               using HttpClient httpClient = new HttpClient();
               httpClient.Timeout = TimeSpan.FromSeconds(30);
               httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
               var apiUrl = BASE_URL + "/Clients/flotte";
               using HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
               var json = await response.Content.ReadAsStringAsync();
               // There is no status check or catch. An error body goes to the deserializer as is,
               // and timeouts or network failures surface to the caller.
               return JsonConvert.DeserializeObject<List<Vehicule>> (json);
          }
     }
}
