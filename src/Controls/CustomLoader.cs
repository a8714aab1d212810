/*
 * Spins this image while IsRunning is true. Setting the flag to true starts a loop of linear
 * rotations up to 360 degrees, each lasting RotationLength milliseconds. Setting it to false
 * cancels the turn in progress, and that cancellation ends the loop.
 */
using Xamarin.Forms;

/// <summary>
/// An image that turns, one turn every RotationLength milliseconds, while IsRunning is true.
/// </summary>
public class CustomLoader : Image
{
    public static readonly BindableProperty IsRunningProperty =
        BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(CustomLoader), false, propertyChanged: OnIsRunningChanged);

    public static readonly BindableProperty RotationLengthProperty =
        BindableProperty.Create(nameof(RotationLength), typeof(int), typeof(CustomLoader), 1000);

    public bool IsRunning
    {
        get { return (bool)GetValue(IsRunningProperty); }
        set { SetValue(IsRunningProperty, value); }
    }

    public int RotationLength
    {
        get { return (int)GetValue(RotationLengthProperty); }
        set { SetValue(RotationLengthProperty, value); }
    }

    static async void OnIsRunningChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var loader = (CustomLoader)bindable;
        if (!(bool)newValue)
        {
            // Cancels the turn that the loop of an earlier call is awaiting, so its RotateTo
            // completes as cancelled and the loop exits.
            ViewExtensions.CancelAnimations(loader);
            return;
        }
        // RotateTo gives false when a turn completes and true when it is cancelled. So each
        // finished turn resets Rotation to 0 and starts the next one. For example, a
        // RotationLength of 1000 gives one turn per second until cancellation, or until IsRunning
        // reads false.
        while (loader.IsRunning && !await loader.RotateTo(360, (uint)loader.RotationLength, Easing.Linear))
            loader.Rotation = 0;
    }
}
