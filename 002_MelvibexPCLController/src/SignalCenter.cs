/*
 * Delivers named signals synchronously, in registration order, to every observer in one static
 * list.
 */
namespace Melvibex.PCLController
{
    using System.Collections.Generic;

    public interface ISignalObserver
    {
        void CatchSignal(string signalName, object[] args);
    }

    public static class SignalCenter
    {
        private static List<ISignalObserver> observerList = new List<ISignalObserver>();

        public static void AddObserver(ISignalObserver observer)
        {
            observerList.Add(observer);
        }

        public static void RemoveAllObservers()
        {
            observerList.Clear();
        }

        public static void MakeSignal(string signalName, params object[] args)
        {
            // Adding or clearing observers from inside CatchSignal changes the list during this
            // foreach, and the enumerator then throws InvalidOperationException.
            foreach (var observer in observerList)
            {
                observer.CatchSignal(signalName, args);
            }
        }
    }
}
