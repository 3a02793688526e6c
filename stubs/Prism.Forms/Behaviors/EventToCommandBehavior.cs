// Stand-in for Prism's EventToCommandBehavior (Prism.Behaviors): runs a bound command when an event
// of the attached element fires, passing a property of the event args.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty EventArgsParameterPathProperty =
            BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

        static readonly MethodInfo HandlerMethod =
            typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic);

        VisualElement _associatedObject;
        EventInfo _event;
        Delegate _handler;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        /// <summary>Property path read from the event args as the command parameter, e.g. "Item".</summary>
        public string EventArgsParameterPath
        {
            get => (string)GetValue(EventArgsParameterPathProperty);
            set => SetValue(EventArgsParameterPathProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _associatedObject = bindable;
            // Like Prism's BehaviorBase: share the element's BindingContext so {Binding X} resolves.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            Subscribe();
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            Unsubscribe();
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            _associatedObject = null;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        void OnElementBindingContextChanged(object sender, EventArgs e) => BindingContext = _associatedObject.BindingContext;

        static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            if (behavior._associatedObject == null)
                return;
            behavior.Unsubscribe();
            behavior.Subscribe();
        }

        void Subscribe()
        {
            if (string.IsNullOrEmpty(EventName))
                return;
            _event = _associatedObject.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{_associatedObject.GetType().Name} has no event '{EventName}'.");
            _handler = HandlerMethod.CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(_associatedObject, _handler);
        }

        void Unsubscribe()
        {
            _event?.RemoveEventHandler(_associatedObject, _handler);
            _event = null;
            _handler = null;
        }

        /// <summary>
        /// The parameter comes only from EventArgsParameterPath, and with no path the command gets
        /// null. This stub has no CommandParameter, EventArgsConverter or
        /// EventArgsConverterParameter, which Prism's behavior offers.
        /// </summary>
        void OnEventRaised(object sender, EventArgs eventArgs)
        {
            var command = Command;
            if (command == null)
                return;
            var parameter = ReadPath(eventArgs, EventArgsParameterPath);
            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }

        /// <summary>Follows a dotted property path from the event args; null without a path.</summary>
        static object ReadPath(object value, string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            foreach (var name in path.Split('.'))
            {
                if (value == null)
                    return null;
                var property = value.GetType().GetRuntimeProperty(name)
                    ?? throw new ArgumentException($"{value.GetType().Name} has no property '{name}'.");
                value = property.GetValue(value);
            }
            return value;
        }
    }
}
