using Xamarin.Forms;

/// <summary>
/// An image that turns, one turn every RotationLenght milliseconds, while IsRunning is true.
/// </summary>
public class CustomLoader : Image
{
    public static readonly BindableProperty IsRunningProperty =
        BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(CustomLoader), false, propertyChanged: OnIsRunningChanged);

    public static readonly BindableProperty RotationLenghtProperty =
        BindableProperty.Create(nameof(RotationLenght), typeof(int), typeof(CustomLoader), 1000);

    public bool IsRunning
    {
        get { return (bool)GetValue(IsRunningProperty); }
        set { SetValue(IsRunningProperty, value); }
    }

    public int RotationLenght
    {
        get { return (int)GetValue(RotationLenghtProperty); }
        set { SetValue(RotationLenghtProperty, value); }
    }

    static async void OnIsRunningChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var loader = (CustomLoader)bindable;
        if (!(bool)newValue)
        {
            ViewExtensions.CancelAnimations(loader);
            return;
        }
        while (loader.IsRunning && !await loader.RotateTo(360, (uint)loader.RotationLenght, Easing.Linear))
            loader.Rotation = 0;
    }
}
