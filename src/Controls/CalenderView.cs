/*
 * Content view that records a chosen date and reports it in two ways, through a bindable command
 * and through a plain event. Invoke is the entry point. It stores the date in CurrentSelected,
 * runs Command if one is bound and accepts the date, and then raises calendarSelected with the
 * stored date.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorvoNex.Controls
{
    public class CalenderView : ContentView
    {
        public Color BaseColor { get; set; }

        public DateTime CurrentSelected { get; set; } = DateTime.Now;

        public CalenderView()
        {
            
        }

        /// <summary>
        /// Bindable so XAML can bind a view-model command; it defaults to null, and then Invoke
        /// skips the command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(CalenderView),
            defaultValue: default(ICommand));

        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Invoke passes the date itself to Command and CanExecute, not this value.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: "CommandParameter",
            returnType: typeof(object),
            declaringType: typeof(CalenderView),
            defaultValue: default);

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public event EventHandler<MyEventArgs> calendarSelected;

        public void Invoke(DateTime dateTime)
        {
            // Stored first, so event handlers reading CurrentSelected see the new date.
            CurrentSelected = dateTime;
            
            if (Command != null && Command.CanExecute(dateTime))
            {
                Command.Execute(dateTime);
            }

            if (calendarSelected != null)
            {
                calendarSelected(this, new MyEventArgs {Current = CurrentSelected});
            }
        }

        /// <summary>
        /// Carries the selected date to calendarSelected subscribers.
        /// </summary>
        public class MyEventArgs : EventArgs
        {
            public DateTime Current { get; set; }
        }
    }
}
