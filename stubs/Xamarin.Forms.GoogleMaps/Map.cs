// Stand-in for the Xamarin.Forms.GoogleMaps package (not served here; its drawing is a native
// renderer). It keeps the map's state (pins, lines, region, selection, type, traffic) as a plain
// View, and lets the host raise the clicks a user would make on a pin, on the map or on a line.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street, Satellite, Hybrid, None }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }
    }

    public class BitmapDescriptor
    {
        internal BitmapDescriptor(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName)
        {
            return new BitmapDescriptor(bundleName);
        }
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
        public BitmapDescriptor Icon { get; set; }
        public object Tag { get; set; }
    }

    public class Polyline
    {
        public ObservableCollection<Position> Positions { get; } = new ObservableCollection<Position>();
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public bool IsClickable { get; set; }
        public object Tag { get; set; }

        public event EventHandler Clicked;

        /// <summary>What the native map does when the user taps a clickable line.</summary>
        public void SendTap()
        {
            if (IsClickable)
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }
        public bool Handled { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public ObservableCollection<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();
        public MapSpan VisibleRegion { get; private set; }
        public Pin SelectedPin { get; set; }
        public MapType MapType { get; set; }
        public bool IsTrafficEnabled { get; set; }

        public event EventHandler<PinClickedEventArgs> PinClicked;
        public event EventHandler<MapClickedEventArgs> MapClicked;

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }

        /// <summary>What the native map does when the user taps a pin: selects it, then tells.</summary>
        public void SendPinClicked(Pin pin)
        {
            SelectedPin = pin;
            PinClicked?.Invoke(this, new PinClickedEventArgs(pin));
        }

        /// <summary>What the native map does when the user taps the map away from any pin.</summary>
        public void SendMapClicked(Position point)
        {
            SelectedPin = null;
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }
    }
}
