/*
 * Matches signal events by sender and name; the generic form also requires a typed parameter that
 * matches under Comparer. Sender and name may be supplied later through SetContext.
 */
using System;
using Evtero.Events;
using Evtero.Utils;

namespace Evtero.Rules
{
    public class SignalRule : AbstractRule
    {
        private object _signalSender;
        private string _signalName;

        public SignalRule(object signalSender, string signalName)
        {
            SetContext(signalSender, signalName);
        }

        public SignalRule()
        {

        }

        public object SignalSender { get { return _signalSender; } }
        public string SignalName { get { return _signalName; } }

        public override bool Test(Event e)
        {
            var se = e as SignalEvent;
            // When a constructor left sender and name null, SetContext must be called before Test,
            // because Equals is called on both stored values; those stored values therefore decide
            // what counts as equal.
            return se != null && _signalName.Equals(se.Name) && _signalSender.Equals(se.Sender);
        }

        public void SetContext(object signalSender, string signalName)
        {
            _signalSender = signalSender;
            _signalName = signalName;
        }
    }

    public class SignalRule<T> : SignalRule
    {
        public T Param;
        public Func<T, T, bool> Comparer;

        public SignalRule(object signalSender, string signalName, T param)
            : base(signalSender, signalName)
        {
            Param = param;
            Comparer = Comparers<T>.EqualsDelegate;
        }

        public SignalRule(T param)
            : this(null, null, param)
        {

        }

        public override bool Test(Event e)
        {
            var st = e as SignalEvent<T>;
            // The event must be a SignalEvent<T> whose parameter matches before sender and name
            // are compared; Comparer receives the event's value first and Param second.
            return st != null && Comparer(st.Param, Param) && base.Test(e);
        }
    }
}
