/*
 * Wires control events to view-model methods named in an attached string. Setting Attach on a
 * control runs OnAttachChanged, which splits the text into event=method pairs, picks a branch by
 * the control's type, and subscribes a handler for each known event name. Each handler looks up
 * the named public method on the control's DataContext by reflection only when the event fires. It
 * calls that method with one CommandArgs built from the control, the property change and the event
 * arguments. Nothing is wired in design mode.
 */
namespace WeldeVik.NewsFramework
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Command attacher
    /// </summary>
    public static class Command
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the attached text.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns>The Attached text.</returns>
        public static string GetAttach(DependencyObject d)
        {
            return d.GetValue(AttachProperty) as string;
        }

        /// <summary>
        /// Sets the attach text.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="attachText">The attach text.</param>
        public static void SetAttach(DependencyObject d, string attachText)
        {
            // Assigning here triggers OnAttachChanged, so the control is wired as soon as the
            // value is set, whether from XAML or code.
            d.SetValue(AttachProperty, attachText);
        }

        #endregion
        #region DP

        /// <summary>
        /// The attach property
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached(
                "Attach", typeof(string), typeof(Command), new PropertyMetadata(new PropertyChangedCallback(OnAttachChanged)));
        #endregion

        #region Methods

        /// <summary>
        /// Called when [attach changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The Arguments.</param>
        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;

            var commandText = e.NewValue as string;

            // Null or empty text wires nothing.
            if (string.IsNullOrEmpty(commandText))
                return;

            // Pairs are comma separated, so "Click=OnSave,Loaded=OnLoad" gives two entries handled
            // in turn; parts are not trimmed, so " Loaded" matches no event name.
            var commands = commandText.Split(',');

            foreach (var command in commands)
            {
                var commandParts = command.Split('=');
                // First is the event name and Last the method name: "Click=OnSave" gives Click and
                // OnSave, while a part with no '=' such as "Click" uses Click for both.
                var handlerName = commandParts.First();
                // commandData is declared inside the loop, so each handler closure captures the
                // method name of its own pair rather than the last one.
                var commandData = new { commandText = commandParts.Last() };

                // ButtonBase, Selector and TextBox are all FrameworkElements, so they are tested
                // before the general branch and only take their one event; a Button never gets
                // Loaded or LostFocus wiring here.
                if (d is ButtonBase)
                {
                    RoutedEventHandler clickHandler = null;
                    var buttonBase = d as ButtonBase;
                    // In the designer the pair is skipped, so no reflection call runs against
                    // design-time data contexts.
                    if (Fx.IsDesignMode) continue;
                    switch (handlerName)
                    {
                        case "Click":
                            // The DataContext is read when the click happens, not at wiring time,
                            // so a context set later is the one whose method is called.
                            buttonBase.Click += clickHandler ?? (clickHandler = (src, ea) =>
                                buttonBase.DataContext.GetType().GetMethod(commandData.commandText).Invoke(
                                    buttonBase.DataContext, new object[] { new CommandArgs(d, e, ea) }));
                            break;
                        default:
                            break;
                    }
                }
                else if (d is Selector)
                {
                    SelectionChangedEventHandler onSelect = null;
                    var selector = d as Selector;
                    if (Fx.IsDesignMode) continue;
                    switch (handlerName)
                    {
                        case "SelectionChanged":
                            selector.SelectionChanged +=
                            onSelect ?? (onSelect = (src, ea) =>
                                selector.DataContext.GetType().GetMethod(commandData.commandText).Invoke(
                                    selector.DataContext, new object[] { new CommandArgs(d, e, ea) }));
                            break;
                        default:
                            break;
                    }
                }
                else if (d is TextBox)
                {
                    TextChangedEventHandler onTextChange = null;
                    var tb = d as TextBox;
                    if (Fx.IsDesignMode) continue;

                    switch (handlerName)
                    {
                        case "TextChanged":
                            tb.TextChanged += onTextChange ?? (onTextChange = (src, ea) =>
                                tb.DataContext.GetType().GetMethod(commandData.commandText).Invoke(
                                    tb.DataContext, new object[] { new CommandArgs(d, e, ea) }));
                            break;
                        default:
                            break;
                    }
                }
                else if (d is FrameworkElement)
                {
                    RoutedEventHandler loaded = null;
                    RoutedEventHandler lostFocus = null;
                    var frameworkElement = d as FrameworkElement;
                    if (Fx.IsDesignMode) continue;
                    switch (handlerName)
                    {
                        // Any other element supports Loaded and LostFocus, both routed to the
                        // named method in the same way; other names are ignored.
                        case "Loaded":
                            frameworkElement.Loaded += loaded ?? (loaded = (src, ea) =>
                                frameworkElement.DataContext.GetType().GetMethod(commandData.commandText).Invoke(
                                    frameworkElement.DataContext, new object[] { new CommandArgs(d, e, ea) }));
                            break;
                        case "LostFocus":
                            frameworkElement.LostFocus += lostFocus ?? (lostFocus = (src, ea) =>
                                frameworkElement.DataContext.GetType().GetMethod(commandData.commandText).Invoke(
                                    frameworkElement.DataContext, new object[] { new CommandArgs(d, e, ea) }));
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
