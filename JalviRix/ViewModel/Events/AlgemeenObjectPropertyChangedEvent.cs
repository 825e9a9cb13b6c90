/*
 * Wraps an object and the name of one of its properties into a message and publishes it through
 * the shared Context.Messenger, so listeners learn which property changed.
 */
using JalviRix.BouwModel;
using System;

namespace JalviRix.ViewModel.Events
{
    public class AlgemeenObjectPropertyChangedEvent
    {
        public AlgemeenObject AlgemeenObject;
        public string Property;

        public static void Register(AlgemeenObject obj, string property, Action a)
        {
        }

        public static void Send(AlgemeenObject obj, string property)
        {
            var e = new AlgemeenObjectPropertyChangedEvent();
            e.AlgemeenObject = obj;
            e.Property = property;

            Context.Messenger.Send(e);
        }
    }
}
