/*
 * Edits one train traveler's details: the constructor gives the traveler and its index to the
 * page's bound view model, stores the summary view model statically, and shakes whichever field a
 * form alert message names.
 */
using System;
using TorvoNex.Models.Flight;
using TorvoNex.Utils;
using TorvoNex.ViewModels.Train;
using Xamarin.Forms;

namespace TorvoNex.Views.Train
{
    public partial class TrainTravelerFiller : ContentPage
    {
        /// <summary>
        /// Static, so all instances share it and it holds the summary view model from the most
        /// recently built page.
        /// </summary>
        public static TrainSummaryPageViewModel ThisContext { get; set; }

        public TrainTravelerFiller()
        {
            InitializeComponent();
        }

        public TrainTravelerFiller(FlightTraveler trainTraveler, TrainSummaryPageViewModel trainSummaryPageViewModel, int index)
        {
            InitializeComponent();

            ThisContext = trainSummaryPageViewModel;
            // If the binding context is not a TrainTravelerFillerViewModel, vm is null and no
            // traveler is set.
            var vm = (BindingContext as TrainTravelerFillerViewModel);
            vm?.SetCurrentTraveler(trainTraveler, index);

            MessagingCenter.Subscribe<TrainTravelerFillerViewModel, int>(this, "formalert", (s, e) =>
            {
                // The payload picks the field: 0 title, 1 full name, 2 ID card, 3 phone, 4
                // birthday; other values do nothing.
                switch (e)
                {
                    case 0:
                        // Each shake runs 1000 ms, stepping every 16 ms.
                        Utils.Utils.Shake(TravelerTitle, 10).Commit(this, "xxx", 16, 1000);
                        break;
                    case 1:
                        Utils.Utils.Shake(TravelerFullname, 10).Commit(this, "xxx", 16, 1000);
                        break;
                    case 2:
                        Utils.Utils.Shake(TravelerIdCard, 10).Commit(this, "xxx", 16, 1000);
                        break;
                    case 3:
                        Utils.Utils.Shake(TravelerPhone, 10).Commit(this, "xxx", 16, 1000);
                        break;
                    case 4:
                        Utils.Utils.Shake(TravelerBirthday, 10).Commit(this, "xxx", 16, 1000);
                        break;
                }
            });

        }
    }
}
