/*
 * Provides the pieces for tying named signals to listeners and rules. EventKey with EventComparer
 * identifies an event by its name together with its source instance. SignalEventSubscriber and
 * SignalRuleCreator implement IGenericFunctions so a caller can invoke them either untyped or with
 * a payload type T. The subscriber registers a listener with SignalEventTranslator, and the rule
 * creator builds a SignalRule.
 */
using System.Collections.Generic;
using Evtero.Events;
using Evtero.Rules;
using Evtero.Scene.Builders.V2;
using Evtero.Utils;

namespace Evtero.Scene.V2.Builders.V2
{
    public struct EventKey
    {
        public string Name;
        public object Instance;

        public EventKey(string name, object instance)
        {
            Name = name;
            Instance = instance;
        }
    }

    public class EventComparer : IEqualityComparer<EventKey>
    {
        public bool Equals(EventKey x, EventKey y)
        {
            // Names are compared by string value, and instances by reference through object ==.
            return x.Name == y.Name && x.Instance == y.Instance;
        }

        public int GetHashCode(EventKey obj)
        {
            // Hashes both parts with XOR, so Name and Instance must both be non-null.
            return obj.Name.GetHashCode() ^ obj.Instance.GetHashCode();
        }
    }

    internal struct SignalEventContext
    {
        public readonly string SignalName;
        public readonly object SignalSource;
        public readonly IEventListener EventListener;

        public SignalEventContext(string signalName, object signalSource, IEventListener eventListener)
        {
            SignalName = signalName;
            SignalSource = signalSource;
            EventListener = eventListener;
        }
    }

    internal class SignalEventSubscriber : IGenericFunctions<SignalEventContext, Unit>
    {
        public Unit Function(SignalEventContext context)
        {
            // Untyped registration covers signals that carry no payload type.
            SignalEventTranslator.Register(context.SignalSource, context.SignalName, context.EventListener);
            return Unit.Nothing;
        }

        public Unit Function<T>(SignalEventContext context)
        {
            SignalEventTranslator.Register<T>(context.SignalSource, context.SignalName, context.EventListener);
            return Unit.Nothing;
        }
    }


    public class SignalRuleCreator : IGenericFunctions<SignalRuleContext, AbstractRule>
    {
        public AbstractRule Function(SignalRuleContext context)
        {
            return new SignalRule(context.SignalSource, context.SignalName);
        }

        public AbstractRule Function<T>(SignalRuleContext context)
        {
            // The first entry of Params is converted to T and becomes the rule's value, so Params
            // needs at least one entry.
            var f = ResourceConverter.Convert<T>(context.Params [0]);
            return new SignalRule<T>(context.SignalSource, context.SignalName, f);
        }
    }
}
