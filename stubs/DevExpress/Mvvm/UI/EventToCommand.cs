// Stand-in for DevExpress.Mvvm.UI.EventToCommand: a behavior that runs Command when the element
// raises the event named EventName, with the event's arguments (PassEventArgsToCommand) or
// CommandParameter as the command parameter.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm.UI.Interactivity;

namespace DevExpress.Mvvm.UI
{
    public class EventToCommand : Behavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(EventToCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.Register(nameof(EventName), typeof(string), typeof(EventToCommand), new PropertyMetadata(null, OnEventNameChanged));

        public static readonly DependencyProperty PassEventArgsToCommandProperty =
            DependencyProperty.Register(nameof(PassEventArgsToCommand), typeof(bool), typeof(EventToCommand), new PropertyMetadata(false));

        private EventInfo _event;
        private Delegate _handler;
        private object _source;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public bool PassEventArgsToCommand
        {
            get { return (bool)GetValue(PassEventArgsToCommandProperty); }
            set { SetValue(PassEventArgsToCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            Subscribe();
        }

        protected override void OnDetaching()
        {
            Unsubscribe();
        }

        private static void OnEventNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (EventToCommand)d;
            behavior.Unsubscribe();
            behavior.Subscribe();
        }

        private void Subscribe()
        {
            if (AssociatedObject == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }
            _event = AssociatedObject.GetType().GetEvent(EventName)
                ?? throw new ArgumentException("Event not found: " + AssociatedObject.GetType().FullName + "." + EventName);
            MethodInfo invoke = typeof(EventToCommand).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, invoke);
            _source = AssociatedObject;
            _event.AddEventHandler(_source, _handler);
        }

        private void Unsubscribe()
        {
            if (_event != null && _handler != null && _source != null)
            {
                _event.RemoveEventHandler(_source, _handler);
            }
            _event = null;
            _handler = null;
            _source = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            ICommand command = Command;
            object parameter = PassEventArgsToCommand ? e : CommandParameter;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
