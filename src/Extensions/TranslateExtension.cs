/*
 * Provides a XAML markup extension that looks up Text as a key in the AppResource resource set.
 * The lookup uses the culture reported by the Multilingual plugin at the moment the value is
 * provided. The resource manager is created lazily once and shared by all instances.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorvoNex.Extensions
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "TorvoNex.Resources.AppResource";

        public string Text { get; set; }

        public TranslateExtension()
        {
        }

        /// <summary>
        /// The manager is built on first use and then reused, so the resource lookup setup happens
        /// once per process.
        /// </summary>
        static readonly Lazy<ResourceManager> resmgr = new Lazy<ResourceManager>(
                    () => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public object ProvideValue(IServiceProvider serviceProvider)
        {

            // A missing key yields an empty string rather than null, so bound text never receives
            // null from this path.
            if (Text == null)
                return "";

            // The culture is read on each call, so a culture change affects only values provided
            // after it.
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            var translation = resmgr.Value.GetString(Text, ci);
            if (translation == null)
                translation = Text; // returns the key, which GETS DISPLAYED TO THE USER


            return translation;

        }

    }
}
