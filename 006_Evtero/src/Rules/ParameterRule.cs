/*
 * Passes only for ParamEvent<T> events whose parameter matches Param under Comparer, which starts
 * as the default equality delegate and can be replaced; other event types fail.
 */
using System;
using Evtero.Events;
using Evtero.Utils;

namespace Evtero.Rules
{
    public class ParameterRule<T> : AbstractRule
    {
        public T Param;
        public Func<T, T, bool> Comparer;

        public ParameterRule(T param)
        {
            Param = param;
            Comparer = Comparers<T>.EqualsDelegate;
        }

        public override bool Test(Event e)
        {
            var pe = e as ParamEvent<T>;
            return pe != null && Comparer(pe.Param, Param);
        }
    }
}
