using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using TorvoNex.Services;
using Xamarin.Forms;

namespace TorvoNex.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Sends a handled error to App Center, with the logged-in user attached.
        /// </summary>
        public static void SendErrReport(this Exception e)
        {
            Crashes.TrackError(e, new Dictionary<string, string>
            {
                { "user", Constants.Me != null ? JsonConvert.SerializeObject(Constants.Me) : "GUEST / without LOGIN" }
            });
        }

        /// <summary>
        /// A left-right shake of the view, the given number of pixels wide, for a field that needs
        /// the user's attention.
        /// </summary>
        public static Animation Shake(View view, int distance)
        {
            var shake = new Animation();
            double[] steps = { distance, -distance, distance / 2.0, -distance / 2.0, 0 };
            for (int i = 0; i < steps.Length; i++)
            {
                double from = i == 0 ? 0 : steps[i - 1], to = steps[i];
                shake.Add(i / (double)steps.Length, (i + 1) / (double)steps.Length,
                    new Animation(v => view.TranslationX = v, from, to));
            }
            return shake;
        }

        /// <summary>
        /// Shows or hides an in-page popup, its title label and its dimmed background, fading them
        /// together.
        /// </summary>
        public static async void AnimatePopup(View pop, View dim, View label, bool show)
        {
            var views = new[] { pop, dim, label };
            if (show)
            {
                foreach (var v in views)
                {
                    v.Opacity = 0;
                    v.IsVisible = true;
                }
            }
            await System.Threading.Tasks.Task.WhenAll(views.Select(v => v.FadeTo(show ? 1 : 0, 200)));
            if (!show)
            {
                foreach (var v in views)
                    v.IsVisible = false;
            }
        }

        /// <summary>
        /// Readable name of a train wagon class code, e.g. "EKS" gives "Eksekutif"; an unknown code
        /// is returned as it is.
        /// </summary>
        public static string TrainClassReadable(string wagonCode)
        {
            switch (wagonCode.ToUpperInvariant())
            {
                case "EKS": return "Eksekutif";
                case "BIS": return "Bisnis";
                case "EKO": return "Ekonomi";
                default: return wagonCode;
            }
        }
    }
}
