// Stand-in for the phone platform: dependency properties and the UI thread's dispatcher.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Property store and one shared dispatcher queue, which runs only when the host drains it
    /// through RunNext.
    /// </summary>
    public class DependencyObject
    {
        private static readonly Dispatcher _Dispatcher = new Dispatcher();
        private readonly Dictionary<DependencyProperty, object> _Values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher => _Dispatcher;

        public object GetValue(DependencyProperty dp) => _Values.TryGetValue(dp, out var value) ? value : null;

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            _Values[dp] = value;
            // Calls the callback on every set, even with an equal value; Silverlight calls it only
            // when the value changes.
            dp.Metadata?.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(old, value));
        }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata metadata)
        {
            Metadata = metadata;
        }

        internal PropertyMetadata Metadata { get; }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(defaultMetadata);
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        internal PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>Queues work for the UI thread; the host runs it.</summary>
    public sealed class Dispatcher
    {
        private static readonly ConcurrentQueue<Action> _Queue = new ConcurrentQueue<Action>();

        public void BeginInvoke(Action a) => _Queue.Enqueue(a);

        /// <summary>Runs the next queued work, if there is any.</summary>
        internal static bool RunNext()
        {
            if (!_Queue.TryDequeue(out var work))
                return false;
            work();
            return true;
        }
    }
}
