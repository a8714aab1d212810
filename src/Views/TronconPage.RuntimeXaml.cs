/*
 * Builds the page's visual tree from its XAML at runtime, then stores each named element in a
 * field so the page's code can reach it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriNo.Views {
    /// <summary>
    ///TronconPage
    /// </summary>
    public partial class TronconPage : ContentPage {
        
        private void __InitComponentRuntime() {
            // This has to run first, because the FindByName lookups below only find elements once
            // the XAML tree exists.
            this.LoadFromXaml(typeof(TronconPage));
            // Each lookup matches the x:Name in the XAML, and the type argument must match that
            // element's declared type.
            MyStack = this.FindByName<StackLayout>("MyStack");
            myRefreshTrocon = this.FindByName<RefreshView>("myRefreshTrocon");
            TroconListView = this.FindByName<CollectionView>("TroconListView");
            ButtonPicker = this.FindByName<StackLayout>("ButtonPicker");
            PickerDateBalise = this.FindByName<StackLayout>("PickerDateBalise");
            PickerDate = this.FindByName<CustomDatePicker>("PickerDate");
            PickerTronconBalise = this.FindByName<StackLayout>("PickerTronconBalise");
            PickerTroncon = this.FindByName<Picker>("PickerTroncon");
            PickerTronconBaliseTramJ = this.FindByName<StackLayout>("PickerTronconBaliseTramJ");
            loader = this.FindByName<CustomLoader>("loader");
        }
    }
}
