using Xamarin.Forms;

/// <summary>
/// The date picker of the report pages.
/// </summary>
public class CustomDatePicker : DatePicker
{
}
