/*
 * Fetches the trip segments of one sid for a single date and returns them in a ListWrapperTroncon
 * without throwing. It follows the same flow as the daily report store. The body is deserialized
 * first, then ErrorMsg is replaced by an empty string, a no-trip message or a retry message,
 * depending on the status and the result count.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BelriNo.Models;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace BelriNo.Services
{
    public interface ITronconDataStore<T>
    {
        Task<ListWrapperTroncon> GetItemsAsync(string token, string sid, string date);
    }

    public class TronconDataStore : ITronconDataStore<Troncon>
    {

        readonly string BASE_URL = (Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1") + "/";

        public TronconDataStore() { }

        public async Task<ListWrapperTroncon> GetItemsAsync(string token, string sid, string date)
        {
            ListWrapperTroncon listWrapper = new ListWrapperTroncon();
            try
            {
                using HttpClient httpClient = new HttpClient();
                // A 40-second limit, longer than in the other stores; exceeding it lands in the
                // catch below.
                httpClient.Timeout = TimeSpan.FromSeconds(40);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // Requests up to 20000 segments on one page, sorted by datedebut ascending; sid
                // and date are inserted as given.
                var apiUrl = BASE_URL + "Clients/flotte/" + sid + "/troncons?date=" + date + "&page=1&itemsPerPage=20000&sortKey=datedebut&sortOrder=asc";
                using HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
                var json = await response.Content.ReadAsStringAsync();
                listWrapper = JsonConvert.DeserializeObject<ListWrapperTroncon>(json) ?? new ListWrapperTroncon();

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Clears any ErrorMsg taken from the body; it stays empty only when Results
                    // has at least one item.
                    listWrapper.ErrorMsg = "";
                    if (listWrapper == null || listWrapper.Results == null || listWrapper.Results.Count == 0)
                        listWrapper.ErrorMsg += "Aucun trajet à cette date, réesayez.";
                }
                else
                    listWrapper.ErrorMsg = "Erreur, réessayez ulterieurement.";


            }
            catch (Exception ex)
            {
                listWrapper.ErrorMsg = "Erreur, réessayez ulterieurement.";
            }
            return listWrapper;
        }
    }
}
