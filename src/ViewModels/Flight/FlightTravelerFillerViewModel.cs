/*
 * Backs the modal form for one flight traveler. SetCurrentTraveler loads the traveler through
 * FlightSearchPageViewModel.Clone, fills a default birth date and the title choices for the
 * traveler's age, and takes name, contact and title from SPPD passenger data when that is present.
 * Editing works on CurrentTraveler and CurrentTitleIndex, and SavedTravelerSelected can replace
 * both with a saved traveler. SaveFormAction checks fields in a fixed order and reports the first
 * failure through MessagingCenter "formalert" codes or a dialog. Once every check passes, it
 * passes the traveler to FlightTravelerFiller.ThisContext.UpdateTravelerView and closes the modal.
 * SetCurrentTraveler must run before the form is used, because CurrentTraveler is null until then.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using TorvoNex.Models.Flight;
using TorvoNex.Services;
using System;
using TorvoNex.Views.Flight;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using TorvoNex.Models.APIModels.Login;
using TorvoNex.Resources;
using Xamarin.Essentials;

namespace TorvoNex.ViewModels.Flight
{
    public class FlightTravelerFillerViewModel : BindableBase
    {
        /// <summary>
        /// Stays false until SetCurrentTraveler sets it: true for manual entry, false when SPPD
        /// data fills the form.
        /// </summary>
        private bool _isEnableEditing = false;
        private bool _isSppdEnable = false;
        private ObservableCollection<FlightTraveler> _savedTravelers;
        private FlightTraveler _currentTraveler;
        /// <summary>
        /// -1 means no title is picked; any other value is an index into TitleList, which has three
        /// entries for adults and two otherwise.
        /// </summary>
        private int _currentTitleIndex = -1;
        private string _title = "...";
        private DelegateCommand _closePageAction;
        private DelegateCommand _saveFormAction;
        private IPageDialogService _dialogService;
        private DelegateCommand<FlightTraveler> _savedTravelerSelected;
        /// <summary>
        /// Starts empty; SetCurrentTraveler only appends to it.
        /// </summary>
        private ObservableCollection<string> _titleList = new ObservableCollection<string>();
        private List<string> _userNationality;
        private List<string> _userPassNationality;
        /// <summary>
        /// One day after the view model was built, exposed through MinPassValidity; nothing here
        /// moves it later.
        /// </summary>
        private DateTime _minPassValidity=DateTime.Now.AddDays(1);
        private bool _intlMode;

        /// <summary>
        /// Saved travelers come from DummyData.FlightTravelers. The nationality name lists stay
        /// null in design mode and are filled only in a running app, and UserPassNationality is
        /// derived from UserNationality after that list is complete.
        /// </summary>
        public FlightTravelerFillerViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            SavedTravelers = new ObservableCollection<FlightTraveler>(DummyData.FlightTravelers);
            if (!DesignMode.IsDesignModeEnabled)
            {
                UserNationality = new List<string>();
                foreach (Constants.Nationality n in Constants.Nationlities)
                {
                    UserNationality.Add(n.Name);
                }
                UserPassNationality = FlightSearchPageViewModel.Clone(UserNationality);
            }
        }

        /// <summary>
        /// The only place that sets Title, IntlMode and the TitleList entries; the form needs it
        /// before it is shown or saved.
        /// </summary>
        public void SetCurrentTraveler(FlightTraveler flightTraveler,bool intlmode)
        {
            string ageString = "";
            // Adult maps to "Dewasa", Child to "Anak", and every other age, Infant included, to
            // "Bayi".
            switch (flightTraveler.Age)
            {
                case FlightTraveler.Ages.Adult:
                    ageString = "Dewasa";
                    break;

                case FlightTraveler.Ages.Child:
                    ageString = "Anak";
                    break;

                default:
                    ageString = "Bayi";
                    break;
            }

            // Index is zero-based, so a child at Index 1 gets the heading "Data Anak 2".
            Title = string.Format("Data {0} {1}", ageString, flightTraveler.Index + 1);
            // The birth-date defaults and SPPD fields below are written through CurrentTraveler,
            // not through the flightTraveler argument.
            CurrentTraveler = FlightSearchPageViewModel.Clone(flightTraveler);
            Console.WriteLine("INPUT TRAVELER PAR MASUK: "+JsonConvert.SerializeObject(flightTraveler));
            IntlMode = intlmode;

            // A blank name marks an unfilled slot, which gets a starting birth date: four years
            // back for a child, one year for an infant and seventeen years for an adult. A slot
            // that already has a name keeps its own birth date.
            if (flightTraveler.Age == FlightTraveler.Ages.Child && string.IsNullOrEmpty(flightTraveler.Name))
            {
                CurrentTraveler.Birthday = DateTime.Now.AddYears(-4);
            }
            else if (flightTraveler.Age == FlightTraveler.Ages.Infant && string.IsNullOrEmpty(flightTraveler.Name))
            {
                CurrentTraveler.Birthday = DateTime.Now.AddYears(-1);
            }
            else if (flightTraveler.Age == FlightTraveler.Ages.Adult && string.IsNullOrEmpty(flightTraveler.Name))
            {
                CurrentTraveler.Birthday = DateTime.Now.AddYears(-17);
            }

            // Adults choose among Mr, Mrs and Ms, while children and infants choose between Mr and
            // Ms. Index 1 therefore means Mrs for an adult but Ms otherwise.
            switch (flightTraveler.Age)
            {
                case FlightTraveler.Ages.Adult:
                    TitleList.Add(AppResource.TravelerMr);
                    TitleList.Add(AppResource.TravelerMrs);
                    TitleList.Add(AppResource.TravelerMs);
                    break;
                default:
                    TitleList.Add(AppResource.TravelerMr);
                    TitleList.Add(AppResource.TravelerMs);
                    break;
            }
            // A blank name leaves no title selected; otherwise the stored Title is reused as the
            // picker index.
            CurrentTitleIndex = string.IsNullOrEmpty(CurrentTraveler.Name) ? -1 : CurrentTraveler.Title;

            // When SPPD passenger data is present, it takes over the form: name, employee number,
            // phone, work unit and title come from paxes, and editing is turned off.
            if (SPPD.SppdAirlinePageViewModel.paxes != null)
            {
                IsSppdEnable = true;
                IsEnableEditing = false;
                CurrentTraveler.Name = SPPD.SppdAirlinePageViewModel.paxes.FullName;
                CurrentTraveler.Nip = SPPD.SppdAirlinePageViewModel.paxes.EmployeeNumber;
                CurrentTraveler.Phone = SPPD.SppdAirlinePageViewModel.paxes.Phone;
                CurrentTraveler.WorkUnit = SPPD.SppdAirlinePageViewModel.paxes.WorkUnit;
                // "MR" maps to 0, "MRS" to 1 and any other title to 2; for example, "MRS" selects
                // index 1, which is Mrs in the adult list.
                CurrentTitleIndex = SPPD.SppdAirlinePageViewModel.paxes.Title.Equals("MR") ? 0 : SPPD.SppdAirlinePageViewModel.paxes.Title.Equals("MRS") ? 1 : 2;
            }
            else
            {
                IsEnableEditing = true;
                // Without SPPD data the form stays editable, and the SPPD option is offered only
                // when App.IsSppdAvailable is true and Constants.Me.Role equals
                // SppdUserType.ROLE_OPERATOR.
                IsSppdEnable = App.IsSppdAvailable && Constants.Me.Role.Equals(SppdUserType.ROLE_OPERATOR);
            }
            // FlightTraveler raises no change: the form reads the birth date and SPPD fields set above.
            RaisePropertyChanged(nameof(CurrentTraveler));
        }

        public bool IsEnableEditing
        {
            set => SetProperty(ref _isEnableEditing, value);
            get => _isEnableEditing ;
        }

        public bool IsSppdEnable
        {
            set => SetProperty(ref _isSppdEnable, value);
            get => _isSppdEnable;
        }

        public ObservableCollection<FlightTraveler> SavedTravelers
        {
            get => _savedTravelers;
            set => SetProperty(ref _savedTravelers, value);
        }

        public FlightTraveler CurrentTraveler
        {
            get => _currentTraveler;
            set => SetProperty(ref _currentTraveler, value);
        }

        public int CurrentTitleIndex
        {
            get => _currentTitleIndex;
            set => SetProperty(ref _currentTitleIndex, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public DelegateCommand ClosePageAction =>
            _closePageAction ?? (_closePageAction = new DelegateCommand(ClosePageActionCommand));

        /// <summary>
        /// Closes the form without saving, so nothing reaches UpdateTravelerView. Any exception
        /// from popping the modal is caught here; otherwise it would escape this async void method
        /// to the synchronization context.
        /// </summary>
        async void ClosePageActionCommand()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception)
            { }
        }

        public DelegateCommand SaveFormAction =>
            _saveFormAction ?? (_saveFormAction = new DelegateCommand(SaveFormActionCommand));

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, so each tap reports only one
        /// problem.
        /// </summary>
        async void SaveFormActionCommand()
        {
            // The picker index is written to CurrentTraveler.Title only after every check passes.
            int selectedTitle = CurrentTitleIndex;

            #region VALIDATIONCONTROL

            // Each failure below sends its field code (0 title, 1 name, 2 phone) followed by code
            // 6. The international checks further down send only their own code.
            if (CurrentTitleIndex == -1)
            {
                MessagingCenter.Send(this,"formalert",0);
                MessagingCenter.Send(this,"formalert",6);
                return;
            }
            // A name needs at least two characters, so a single letter fails with code 1.
            if (string.IsNullOrEmpty(CurrentTraveler.Name) || CurrentTraveler.Name.Length < 2)
            {
                MessagingCenter.Send(this,"formalert",1);
                MessagingCenter.Send(this,"formalert",6);
                return;
            }

            // Only adults must give a phone number, and it needs at least five characters.
            if (CurrentTraveler.Age==FlightTraveler.Ages.Adult)
            {
                if (string.IsNullOrEmpty(CurrentTraveler.Phone) || CurrentTraveler.Phone.Length < 5)
                {
                    MessagingCenter.Send(this, "formalert", 2);
                    MessagingCenter.Send(this, "formalert", 6);
                    return;
                }
            }

            if (CurrentTraveler.Age== FlightTraveler.Ages.Child || CurrentTraveler.Age== FlightTraveler.Ages.Infant)
            {
                // Whole months from the birth date to now, as counted by GetMonthsBetween.
                int diff = GetMonthsBetween(CurrentTraveler.Birthday, DateTime.Now);
                Console.WriteLine("=== BEDA "+diff+" BULAN");
                string ageboundaries = CurrentTraveler.Age==FlightTraveler.Ages.Child?(12+" tahun"):(24+" bulan");
                // The limit is 144 months (2 * 72, shown as "12 tahun") for a child and 24 months
                // for an infant, and reaching it fails: an infant at 24 months is rejected, while
                // one at 23 passes. This failure shows a dialog instead of sending a formalert
                // code.
                if ((CurrentTraveler.Age == FlightTraveler.Ages.Child && diff >= 2 * 72) ||
                (CurrentTraveler.Age == FlightTraveler.Ages.Infant && diff >= 24))
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", string.Format("{0} harus dibawah {1}",CurrentTraveler.Age==FlightTraveler.Ages.Child?"Anak-Anak":"Bayi",ageboundaries), "OK");
                    return;
                }
                
            }

            // International bookings also need a Uid of at least four characters (code 4), then a
            // nationality (code 3), then a passport nationality (code 5), checked in that order;
            // -1 means nothing was chosen.
            if (IntlMode)
            {
                if (CurrentTraveler.Uid == null || CurrentTraveler.Uid.Length < 4)
                {
                    MessagingCenter.Send(this, "formalert", 4);
                    return;
                }
                else if (CurrentTraveler.SelectedNat == -1)
                {
                    MessagingCenter.Send(this, "formalert", 3);
                    return;
                }
                else if (CurrentTraveler.SelectedPassNat == -1)
                {
                    MessagingCenter.Send(this, "formalert", 5);
                    return;
                }
            }
            #endregion

            CurrentTraveler.Title = selectedTitle;
            Console.WriteLine("SAVED FORMS: "+JsonConvert.SerializeObject(CurrentTraveler));
            // The saved traveler goes through FlightSearchPageViewModel.Clone to
            // UpdateTravelerView on FlightTravelerFiller.ThisContext, which is reached through the
            // type, before the modal closes.
            FlightTravelerFiller.ThisContext.UpdateTravelerView(FlightSearchPageViewModel.Clone(CurrentTraveler));

            try
            {
                // As in ClosePageActionCommand, a failed pop is caught; the traveler has already
                // been handed over by then.
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception)
            { }

        }
        public DelegateCommand<FlightTraveler> SavedTravelerSelected =>
            _savedTravelerSelected ?? (_savedTravelerSelected = new DelegateCommand<FlightTraveler>(SavedTravelerSelectedCommand));
        
        /// <summary>
        /// The chosen saved traveler takes the Id of the slot being filled, and that item in
        /// SavedTravelers is changed too. The title index is set from it before CurrentTraveler is
        /// replaced, moved to the same title in this slot's list: an adult's Mr, Mrs, Ms against
        /// a child's or infant's Mr, Ms, where an adult's Mrs is Ms too.
        /// </summary>
        void SavedTravelerSelectedCommand(FlightTraveler flightTraveler)
        {
            flightTraveler.Id = CurrentTraveler.Id;
            // For example, an adult saved as Mrs (1) put into a child slot keeps 1 and shows Ms,
            // since Math.Min(1, 1) is 1. A child saved as Ms (1) put into an adult slot becomes 2,
            // which is Ms in the three-entry list.
            var title = flightTraveler.Age == FlightTraveler.Ages.Adult ? flightTraveler.Title : flightTraveler.Title * 2;
            CurrentTitleIndex = TitleList.Count == 3 ? title : Math.Min(title, 1);
            CurrentTraveler = FlightSearchPageViewModel.Clone(flightTraveler);
        }

        public ObservableCollection<string> TitleList
        {
            get => _titleList;
            set => SetProperty(ref _titleList, value);
        }

        public List<string> UserNationality
        {
            get => _userNationality;
            set => SetProperty(ref _userNationality, value);
        }

        public List<string> UserPassNationality
        {
            get => _userPassNationality;
            set => SetProperty(ref _userPassNationality, value);
        }

        public DateTime MinPassValidity
        {
            get => _minPassValidity;
            set => SetProperty(ref _minPassValidity, value);
        }

        public bool IntlMode
        {
            get => _intlMode;
            set => SetProperty(ref _intlMode, value);
        }
        /// <summary>
        /// Counts whole calendar months between two dates, given in either order.
        /// </summary>
        public int GetMonthsBetween(DateTime from, DateTime to)
        {
            // Swapping makes from never later than to, so the result is never negative.
            if (from > to) return GetMonthsBetween(to, from);

            // Each date becomes a month count (year * 12 plus month); from the 20th of one month
            // to the 10th three months later, this gives 3.
            var monthDiff = Math.Abs((to.Year * 12 + (to.Month - 1)) - (from.Year * 12 + (from.Month - 1)));

            // One month is taken off when to has not reached from's day of the month, or when
            // adding the months passes to on the same day at an earlier time. In the example
            // above, the 10th comes before the 20th, so the result is 2.
            if (from.AddMonths(monthDiff) > to || to.Day < from.Day)
            {
                return monthDiff - 1;
            }
            else
            {
                return monthDiff;
            }
        }
    }
}
