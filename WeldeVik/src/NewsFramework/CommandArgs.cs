using System;
using System.Windows;

namespace WeldeVik.NewsFramework
{
    /// <summary>
    /// What Command hands the view model's method: the control, the change of its Attach text and the event's arguments.
    /// </summary>
    public sealed class CommandArgs
    {
        #region Public Properties

        public DependencyObject Control { get; private set; }

        public DependencyPropertyChangedEventArgs AttachChange { get; private set; }

        public EventArgs EventArgs { get; private set; }

        #endregion

        #region Constructor

        public CommandArgs(DependencyObject control, DependencyPropertyChangedEventArgs attachChange, EventArgs eventArgs)
        {
            Control = control;
            AttachChange = attachChange;
            EventArgs = eventArgs;
        }

        #endregion
    }
}
