/*
 * Code-behind for a page that edits the user's gender, birth date and address through three pop-up
 * pickers bound to the page's view model. When the view model raises Navigated, each picker is
 * seeded from its current values. Tapping a field opens its picker, and pressing OK writes the
 * selection back to the view model.
 */
using SleepInterventionSystem.Controls;
using SleepInterventionSystem.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SleepInterventionSystem.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateUserInfoPage : ContentPage
    {
        UpdateUserInfoPageViewModel _vm;
        public UpdateUserInfoPage()
        {
            InitializeComponent();
            // InitializeComponent must run first, because the view model is taken from the
            // BindingContext it sets.
            _vm = this.BindingContext as UpdateUserInfoPageViewModel;
            _vm.Navigated += _vm_Navigated;
        }

        private void _vm_Navigated(object sender, EventArgs e)
        {
            GenderPicker.SelectedItem = _vm.Gender;
            // The date picker takes year, month and a two-digit day as strings; 2001-03-07 becomes
            // {"2001","3","07"}.
            DatePicker.SelectedItem= new string[] { _vm.Birth.Year.ToString(), _vm.Birth.Month.ToString(), _vm.Birth.Day.ToString("00") };
            AddressPicker.PopulateAddressCollection(_vm.Address);
        }

        private void GenderTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            GenderPicker.IsOpen = true;
        }
        
        private void GenderPicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            _vm.Gender = (string)GenderPicker.SelectedItem;
        }

        private void BirthTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DatePicker.IsOpen = true;
        }

        private void DatePicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            // Exactly three columns are required, parsed back as year, month, day:
            // {"2001","3","07"} gives 2001-03-07.
            if (DatePicker.SelectedItem is IList ls && ls.Count == 3)
                _vm.Birth = new DateTime(int.Parse(ls[0].ToString()), int.Parse(ls[1].ToString()), int.Parse(ls[2].ToString()));
        }

        private void AddressTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            AddressPicker.IsOpen = true;
        }

        private void AddressPicker_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            // The address is the last selected column's value; an empty or other-typed selection
            // clears it.
            if (e.NewValue is System.Collections.ObjectModel.ObservableCollection<object> observableCollection
                && observableCollection.Count > 0)
                _vm.Address = observableCollection.Last().ToString();
            else
                _vm.Address = string.Empty;
        }
    }
}
