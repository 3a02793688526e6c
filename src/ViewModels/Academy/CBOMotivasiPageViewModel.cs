/*
 * Wraps each motivational picture link in a Motivasi item the page can check. On share it saves
 * the checked pictures to local files one after another, then passes the paths to the platform
 * share service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using TorvoNex.Models.Academy;
using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.ViewModels.Academy
{
    /// <summary>
    /// Motivational pictures; the checked ones are shared together.
    /// </summary>
    public class CBOMotivasiPageViewModel : BindableBase
    {
        /// <summary>
        /// The list is built once, so the user's checks stay on these objects for as long as the
        /// view model lives.
        /// </summary>
        public List<Motivasi> Motivasi { get; } = DummyData.Motivasi_All.Select(x => new Motivasi { Image = x }).ToList();

        private DelegateCommand _shareClicked;
        public DelegateCommand ShareClicked =>
            _shareClicked ?? (_shareClicked = new DelegateCommand(OnShareClickedExecuted));

        async void OnShareClickedExecuted()
        {
            DependencyService.Get<IMessage>().Show("Please wait...");
            var files = new List<string>();
            foreach (var m in Motivasi.Where(x => x.Checked))
            {
                // The file name comes from the link's string hash, so a link maps to the same name
                // within a run; string hashes can differ between runs.
                var fIn = string.Format("sap_image_{0}.jpg", m.Image.GetHashCode());
                files.Add(await DependencyService.Get<ILocalFileProvider>().SaveFileToDisk(m.Image, fIn));
            }
            DependencyService.Get<IMessage>().Hide();

            // The share starts half a second later, and returning false stops the timer after one
            // call. With nothing checked, files is empty and the share is still called.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {
                DependencyService.Get<ILocalFileProvider>().ShareImageMulti(files, "");
                return false;
            });
        }
    }
}
