using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using TorvoNex.Models.Flight;
using TorvoNex.Resources;
using TorvoNex.ViewModels.Flight;
using TorvoNex.Views.Train;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Train
{
    /// <summary>
    /// The modal form of one train traveller. SAVE checks the fields and sends "formalert" with the
    /// first failing one: 1 name under 2 characters, 2 adult ID empty, 3 adult phone under 5
    /// characters, 4 child aged 12 years or more, infant aged 24 months or more. A valid copy goes
    /// back through TrainTravelerFiller.ThisContext and the modal closes.
    /// </summary>
    public class TrainTravelerFillerViewModel : BindableBase
    {
        private FlightTraveler _currentTraveler;
        private int _index;
        private string _title = "...";
        private DelegateCommand _closePageAction;
        private DelegateCommand _saveFormAction;

        public List<string> TitleList { get; } = new List<string> { AppResource.TravelerMr, AppResource.TravelerMrs, AppResource.TravelerMs };

        public FlightTraveler CurrentTraveler
        {
            get => _currentTraveler;
            set => SetProperty(ref _currentTraveler, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>Edits a copy of the traveller at this index of the summary's list.</summary>
        public void SetCurrentTraveler(FlightTraveler traveler, int index)
        {
            _index = index;
            var age = traveler.Age == FlightTraveler.Ages.Adult ? "Dewasa" : traveler.Age == FlightTraveler.Ages.Child ? "Anak" : "Bayi";
            Title = string.Format("Data {0} {1}", age, traveler.Index + 1);
            var current = FlightSearchPageViewModel.Clone(traveler);
            // A traveller not filled in yet starts with a birth date of its age group.
            if (string.IsNullOrEmpty(current.Name) && traveler.Age != FlightTraveler.Ages.Adult)
            {
                current.Birthday = traveler.Age == FlightTraveler.Ages.Child ? DateTime.Now.AddYears(-4) : DateTime.Now.AddYears(-1);
            }
            CurrentTraveler = current;
        }

        public DelegateCommand ClosePageAction =>
            _closePageAction ?? (_closePageAction = new DelegateCommand(ClosePage));

        async void ClosePage()
        {
            await Application.Current.MainPage.Navigation.PopModalAsync(true);
        }

        public DelegateCommand SaveFormAction =>
            _saveFormAction ?? (_saveFormAction = new DelegateCommand(SaveFormActionCommand));

        void SaveFormActionCommand()
        {
            var traveler = CurrentTraveler;
            int alert = 0;
            if (string.IsNullOrEmpty(traveler.Name) || traveler.Name.Length < 2)
                alert = 1;
            else if (traveler.Age == FlightTraveler.Ages.Adult && string.IsNullOrEmpty(traveler.Uid))
                alert = 2;
            else if (traveler.Age == FlightTraveler.Ages.Adult && (traveler.Phone == null || traveler.Phone.Length < 5))
                alert = 3;
            else if ((traveler.Age == FlightTraveler.Ages.Child && traveler.Birthday <= DateTime.Now.AddYears(-12))
                || (traveler.Age == FlightTraveler.Ages.Infant && traveler.Birthday <= DateTime.Now.AddMonths(-24)))
                alert = 4;
            if (alert > 0)
            {
                MessagingCenter.Send(this, "formalert", alert);
                return;
            }

            TrainTravelerFiller.ThisContext.UpdateTravelerView(FlightSearchPageViewModel.Clone(traveler), _index);
            ClosePage();
        }
    }
}
