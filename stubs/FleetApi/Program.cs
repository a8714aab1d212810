// Stand-in for the fleet API server that the app calls (https://api.example/api/v1), which can't
// be had here. It serves the same calls under /api/v1 from the company, user, vehicles and trips
// of fleet.json beside it, and computes every answer from that file and the request.
// Start: dotnet run --project stubs/FleetApi --urls http://127.0.0.1:5080
using FleetApi;

FleetServer.Create(args).Run();

namespace FleetApi
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public record Point(string T, double Lat, double Lon);

    public record Trip(int Day, string Conducteur, string AdresseDepart, string AdresseFinale, List<Point> Points);

    public record Vehicle(string Sid, string Imei, string Immatriculation, string Marque, string Modele, string Icone,
        bool EnMarche, int Vitesse, double Latitude, double Longitude, List<Trip> Trips);

    public record User(string Email, string Password, string Prenom, string Nom);

    public record Fleet(string IdentifiantSociete, User User, List<Vehicle> Vehicles);

    public record Login(string IdentifiantSociete, string Email, string Password);

    /// <summary>A GPS point at its date and time, with the trip it belongs to.</summary>
    public record Fix(DateTime Time, double Lat, double Lon, Trip Trip);

    public static class FleetServer
    {
        public static WebApplication Create(string[] args)
        {
            var fleet = JsonSerializer.Deserialize<Fleet>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "fleet.json")),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            var tokens = new ConcurrentDictionary<string, bool>();

            var app = WebApplication.CreateBuilder(args).Build();
            var api = app.MapGroup("/api/v1");

            api.MapPost("/Auth/login", (Login login) =>
            {
                if (login.IdentifiantSociete != fleet.IdentifiantSociete || login.Email != fleet.User.Email || login.Password != fleet.User.Password)
                    return Results.Unauthorized();
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = true;
                return Results.Ok(new { identifiantSociete = fleet.IdentifiantSociete, email = fleet.User.Email, prenom = fleet.User.Prenom, nom = fleet.User.Nom, token });
            });

            // Every other call needs a token given by a login.
            api.AddEndpointFilter(async (context, next) =>
            {
                if (context.HttpContext.Request.Path.Value.EndsWith("/Auth/login"))
                    return await next(context);
                var header = context.HttpContext.Request.Headers.Authorization.ToString();
                return header.StartsWith("Bearer ") && tokens.ContainsKey(header.Substring(7)) ? await next(context) : Results.Unauthorized();
            });

            api.MapGet("/Clients/flotte", () => fleet.Vehicles.Select(v =>
            {
                var last = Fixes(v).LastOrDefault();
                var date = last?.Time ?? Unspecified(DateTime.Now);
                return new
                {
                    sid = v.Sid, imei = v.Imei, immatriculation = v.Immatriculation, marqueModele = v.Marque + " " + v.Modele,
                    latitude = v.Latitude, longitude = v.Longitude, datePosition = date, dateGps = date,
                    vitesse = v.EnMarche ? v.Vitesse : 0, enMarche = v.EnMarche, icone = v.Icone,
                };
            }));

            api.MapGet("/Vehicules/{sid}", (string sid) =>
            {
                var v = fleet.Vehicles.FirstOrDefault(x => x.Sid == sid);
                if (v == null)
                    return Results.NotFound();
                var last = Fixes(v).LastOrDefault();
                return Results.Ok(new
                {
                    sid = v.Sid, immatriculation = v.Immatriculation, marque = v.Marque, modele = v.Modele, icone = v.Icone,
                    latitude = v.Latitude, longitude = v.Longitude,
                    derniereAdresse = last?.Trip.AdresseFinale, derniereDateGps = last?.Time ?? default,
                });
            });

            api.MapGet("/Clients/flotte/{sid}/troncons", (string sid, string date, int? page, int? itemsPerPage, string sortOrder) =>
            {
                var v = fleet.Vehicles.FirstOrDefault(x => x.Sid == sid);
                if (v == null)
                    return Results.NotFound();
                if (!TryDate(date, "yyyy-MM-dd", out var day))
                    return Results.BadRequest();
                var trips = v.Trips.Select(t => Times(t)).Where(f => f[0].Time.Date == day)
                    .Select(f => Summary(f)).OrderBy(t => t.dateDebut).ToList();
                return Results.Ok(Paged(trips, sortOrder, page, itemsPerPage));
            });

            api.MapGet("/Clients/flotte/{sid}/journees", (string sid, string startDate, string endDate, int? page, int? itemsPerPage, string sortOrder) =>
            {
                var v = fleet.Vehicles.FirstOrDefault(x => x.Sid == sid);
                if (v == null)
                    return Results.NotFound();
                if (!TryDate(startDate, "yyyy-MM-dd", out var start) || !TryDate(endDate, "yyyy-MM-dd", out var end))
                    return Results.BadRequest();
                var days = v.Trips.Select(t => Times(t)).Where(f => f[0].Time.Date >= start && f[0].Time.Date <= end)
                    .GroupBy(f => f[0].Time.Date).OrderBy(g => g.Key)
                    .Select(g => Day(g.Key, g.OrderBy(f => f[0].Time).ToList())).ToList();
                return Results.Ok(Paged(days, sortOrder, page, itemsPerPage));
            });

            api.MapGet("/Clients/flotte/{sid}/trames", (string sid, string startDate, string endDate) =>
            {
                var v = fleet.Vehicles.FirstOrDefault(x => x.Sid == sid);
                if (v == null)
                    return Results.NotFound();
                if (!TryDate(startDate, "yyyy-MM-dd HH:mm", out var start) || !TryDate(endDate, "yyyy-MM-dd HH:mm", out var end))
                    return Results.BadRequest();
                // Bounds included: the whole end minute counts.
                var points = Fixes(v).Where(f => f.Time >= start && f.Time < end.AddMinutes(1)).ToList();
                if (points.Count == 0)
                    return Results.Ok(new { trames = new object[0] });
                var km = Km(points);
                var hours = (points[^1].Time - points[0].Time).TotalHours;
                return Results.Ok(new
                {
                    trames = points.Select(p => new { lat = p.Lat, lon = p.Lon }),
                    dateDebut = points[0].Time, dateFin = points[^1].Time,
                    duree = Hm(points[^1].Time - points[0].Time),
                    nbKms = Math.Round(km, 2), vitesseMaxi = (int)Math.Round(MaxSpeed(points)),
                    vitesseMoyenne = hours > 0 ? (int)Math.Round(km / hours) : 0,
                    adresseDepart = points[0].Trip.AdresseDepart, adresseArrivee = points[^1].Trip.AdresseFinale,
                    conducteur = points[0].Trip.Conducteur,
                });
            });

            return app;
        }

        static DateTime Unspecified(DateTime time) => DateTime.SpecifyKind(time, DateTimeKind.Unspecified);

        static bool TryDate(string text, string format, out DateTime date) =>
            DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

        /// <summary>A trip's points dated: its day is an offset from today.</summary>
        static List<Fix> Times(Trip trip) => trip.Points
            .Select(p => new Fix(Unspecified(DateTime.Today.AddDays(trip.Day) + TimeSpan.Parse(p.T, CultureInfo.InvariantCulture)), p.Lat, p.Lon, trip))
            .ToList();

        /// <summary>Every point of a vehicle, oldest first.</summary>
        static List<Fix> Fixes(Vehicle v) => v.Trips.SelectMany(Times).OrderBy(f => f.Time).ToList();

        static string Hm(TimeSpan span) => ((int)span.TotalHours).ToString("00") + ":" + span.Minutes.ToString("00");

        /// <summary>Great-circle distance in km.</summary>
        static double Distance(Fix a, Fix b)
        {
            double Rad(double degrees) => degrees * Math.PI / 180;
            var h = Math.Pow(Math.Sin(Rad(b.Lat - a.Lat) / 2), 2)
                + Math.Cos(Rad(a.Lat)) * Math.Cos(Rad(b.Lat)) * Math.Pow(Math.Sin(Rad(b.Lon - a.Lon) / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }

        static double Km(List<Fix> points) => points.Zip(points.Skip(1), Distance).Sum();

        /// <summary>Fastest stretch between two points, in km/h.</summary>
        static double MaxSpeed(List<Fix> points) => points.Zip(points.Skip(1), (a, b) =>
            (b.Time - a.Time).TotalHours > 0 ? Distance(a, b) / (b.Time - a.Time).TotalHours : 0).DefaultIfEmpty(0).Max();

        record TripSummary(DateTime dateDebut, DateTime dateFin, string dureeTrajetStr, double nbKms, int vitesseMaxi,
            double vitesseMoyenne, string adresseDepart, string adresseFinale, string conducteur);

        static TripSummary Summary(List<Fix> f)
        {
            var km = Km(f);
            var hours = (f[^1].Time - f[0].Time).TotalHours;
            return new TripSummary(f[0].Time, f[^1].Time, Hm(f[^1].Time - f[0].Time), Math.Round(km, 2),
                (int)Math.Round(MaxSpeed(f)), hours > 0 ? Math.Round(km / hours, 2) : 0,
                f[0].Trip.AdresseDepart, f[0].Trip.AdresseFinale, f[0].Trip.Conducteur);
        }

        static object Day(DateTime day, List<List<Fix>> trips)
        {
            var summaries = trips.Select(Summary).ToList();
            var driving = TimeSpan.FromTicks(summaries.Sum(t => (t.dateFin - t.dateDebut).Ticks));
            var stops = TimeSpan.FromTicks(summaries.Zip(summaries.Skip(1), (a, b) => (b.dateDebut - a.dateFin).Ticks).Sum());
            var km = summaries.Sum(t => t.nbKms);
            return new
            {
                date = day, dateDebut = summaries[0].dateDebut, dateFin = summaries[^1].dateFin,
                nbTrajets = summaries.Count, nbKms = Math.Round(km, 2),
                dureeTrajets = (int)driving.TotalMinutes, dureeTrajetStr = Hm(driving),
                dureeArrets = (int)stops.TotalMinutes, dureeArretStr = Hm(stops),
                vitesseMaxi = summaries.Max(t => t.vitesseMaxi),
                vitesseMoyenne = driving.TotalHours > 0 ? Math.Round(km / driving.TotalHours, 2) : 0,
                adresseDepart = summaries[0].adresseDepart, adresseFinale = summaries[^1].adresseFinale,
                latitudeDepart = trips[0][0].Lat, longitudeDepart = trips[0][0].Lon,
                latitudeArrivee = trips[^1][^1].Lat, longitudeArrivee = trips[^1][^1].Lon,
            };
        }

        /// <summary>Items in ascending order, reversed for "desc", then the page asked for.</summary>
        static object Paged<T>(List<T> ascending, string sortOrder, int? page, int? itemsPerPage)
        {
            var items = sortOrder == "desc" ? Enumerable.Reverse(ascending) : ascending;
            var size = itemsPerPage ?? ascending.Count;
            return new { totalCount = ascending.Count, results = items.Skip(((page ?? 1) - 1) * size).Take(size) };
        }
    }
}
