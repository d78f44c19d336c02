// Stand-in for Reactive Extensions v1 (System.CoreEx): IEvent, one raised .NET event.
namespace System
{
    /// <summary>
    /// One occurrence of a .NET event: its sender and arguments.
    /// </summary>
    public interface IEvent<out TEventArgs>
    {
        object Sender { get; }

        TEventArgs EventArgs { get; }
    }

    internal sealed class Event<TEventArgs> : IEvent<TEventArgs>
    {
        public Event(object sender, TEventArgs eventArgs)
        {
            Sender = sender;
            EventArgs = eventArgs;
        }

        public object Sender { get; private set; }

        public TEventArgs EventArgs { get; private set; }
    }
}
