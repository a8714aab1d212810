namespace BelriNo.Views {
    /// <summary>
    ///TronconPage
    /// </summary>
    public partial class TronconPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Builds the page from its XAML and binds the named controls; the lookups must run after
        /// loading, because only then do those names exist in the page's name scope.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TronconPage));
            // Each lookup matches on the exact x:Name string in the XAML; a renamed or removed
            // element yields null here rather than an error, so the field stays null until first
            // use.
            MyStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "MyStack");
            myRefreshTrocon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RefreshView>(this, "myRefreshTrocon");
            TroconListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView>(this, "TroconListView");
            ButtonPicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "ButtonPicker");
            PickerDateBalise = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "PickerDateBalise");
            // CustomDatePicker and CustomLoader are cast by type, so the XAML element must be that
            // type for the lookup to succeed.
            PickerDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CustomDatePicker>(this, "PickerDate");
            PickerTronconBalise = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "PickerTronconBalise");
            PickerTroncon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "PickerTroncon");
            PickerTronconBaliseTramJ = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "PickerTronconBaliseTramJ");
            loader = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CustomLoader>(this, "loader");
        }
    }
}
