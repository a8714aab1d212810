/*
 * Fetches the daily reports for one sid over a date range and always returns a wrapper instead of
 * throwing. The body is deserialized before the status is checked, and then ErrorMsg is
 * overwritten. It is empty on success with rows, holds a no-trip message on success without rows,
 * and holds a retry message on any other status or exception.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BelriNo.Models;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace BelriNo.Services
{
    public interface IRapportJDataStore<T>
    {
        Task<RapportJ.ListWrapperRapportJ> GetItemsAsync(string token, string sid, string DateDebut, string DateFin);
    }

    public class RapportsJDataStore : IRapportJDataStore<RapportJ>
    {

        /// <summary>
        /// Read once per instance; the trailing slash lets the relative path below start without
        /// one.
        /// </summary>
        readonly string BASE_URL = (Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1") + "/";

        public RapportsJDataStore() { }

        public async Task<RapportJ.ListWrapperRapportJ> GetItemsAsync(string token, string sid, string DateDebut, string DateFin)
        {
            RapportJ.ListWrapperRapportJ listWrapper = new RapportJ.ListWrapperRapportJ();
            try
            {
                using HttpClient httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromSeconds(30);
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // Requests one page of up to 20000 rows, newest first; sid and both dates are
                // pasted in as given, so they must already be in the form the API expects.
                var apiUrl = BASE_URL + "Clients/flotte/" + sid + "/journees?startDate=" + DateDebut + "&endDate=" + DateFin + "&page=1&itemsPerPage=20000&sortKey=datedebut&sortOrder=desc";
                using HttpResponseMessage response = await httpClient.GetAsync(apiUrl);
                var json = await response.Content.ReadAsStringAsync();
                listWrapper = JsonConvert.DeserializeObject<RapportJ.ListWrapperRapportJ>(json) ?? new RapportJ.ListWrapperRapportJ();

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    listWrapper.ErrorMsg = "";
                    if (listWrapper == null || listWrapper.Results == null || listWrapper.Results.Count == 0)
                        listWrapper.ErrorMsg += "Aucun trajet à cette date.";
                }
                else
                    listWrapper.ErrorMsg = "Erreur, réessayez ulterieurement.";


            }
            catch (Exception ex)
            {
                // If the failure came before deserialization, listWrapper is still the empty
                // wrapper created above.
                listWrapper.ErrorMsg = "Erreur, réessayez ulterieurement.";
            }
            return listWrapper;
        }

    }
}
