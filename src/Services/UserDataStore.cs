/*
 * Logs in by posting the company identifier, email and password as JSON to Auth/login and returns
 * the reply as a User. The body is deserialized first whatever the status, and then
 * ErrorStatusCode is overwritten with a message chosen from the status code. Network errors and
 * the 10-second timeout are not caught and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;


using System.Threading.Tasks;
using Newtonsoft.Json;
using BelriNo.Models;

namespace BelriNo.Services
{
    public interface IUserDataStore<T>
    {
        Task<User> GetItemAsync(string identifiantSociete, string email, string password);
    }

    public class UserDataStore : IUserDataStore<User>
    {

        /// <summary>
        /// Unlike the journey stores, this base URL has no trailing slash, so the path below adds
        /// its own leading slash.
        /// </summary>
        readonly string BASE_URL = Environment.GetEnvironmentVariable("FLEET_API_URL") ?? "https://api.example/api/v1";

        public UserDataStore() { }


        public async Task<User> GetItemAsync(string identifiantSociete, string email, string password)
        {
            using HttpClient httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(10);
            using var content = new StringContent(JsonConvert.SerializeObject(
                    new Dictionary<string, string>()
                    {
                    { "identifiantSociete", identifiantSociete },
                    { "email", email },
                    { "password", password }

                    }),
             Encoding.UTF8, "application/json");
            var apiUrl = BASE_URL + "/Auth/login";

            using HttpResponseMessage response = await httpClient.PostAsync(apiUrl, content);
            var json = await response.Content.ReadAsStringAsync();
            User credentials = JsonConvert.DeserializeObject<User>(json) ?? new User();

            // Status 200 gives the success text, 401 or 400 the wrong-credentials text, and any
            // other status the retry text.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
                credentials.ErrorStatusCode = "Idetifiants corrects.";
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized || response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                credentials.ErrorStatusCode = "Identifiants incorrects.";
            else
                credentials.ErrorStatusCode = "Erreur, réessayez ultérieurement.";


            return (credentials);

        }
    }
}
