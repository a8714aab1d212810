/*
 * Carries the login fields, the returned Token, and ErrorStatusCode, which UserDataStore fills
 * with a status message.
 */
namespace BelriNo.Models
{
     public class User
     {
          public string IdentifiantSociete { get; set; }
          public string Email { get; set; }
          public string Password { get; set; }
          public string Prenom { get; set; }
          public string Nom { get; set; }
          public string Token { get; set; }
          public string ErrorStatusCode { get; set; }

     }
}
