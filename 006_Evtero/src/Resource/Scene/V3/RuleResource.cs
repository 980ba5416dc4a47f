/*
 * Rule records tagged by RuleType, 0 for signal and 1 for parameter rules, where parameter rules
 * carry typed parameter values and Comparers.
 */
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
    public class RuleResource
    {
        public const int SignalRule = 0;
        public const int ParameterRule = 1;

        public const int RuleTypesCount = 2;

        public int RuleType;
    }

    public class ParameterRuleResource : RuleResource
    {
        public UnsafeIntArray ParameterTypes;
        public object[] Parameters;

        public UnsafeIntArray Comparers;
    }
}
