/*
 * Builds runtime rule objects from rule resources through static dispatch tables keyed by type
 * codes. BuildRules walks the index list, picks a builder by RuleType and stores each result in a
 * shared RuleArray whose CurrentIndex marks the slot being filled. The signal and parameter
 * builders then pick a generic constructor by the first parameter's type code and cast the stored
 * parameter to that type.
 */
using System;
using Evtero.Utils;
using Evtero.Rules;
using Evtero.Resource.Scene.V3;

namespace Evtero.Scene.Builders.V3
{
	public sealed class RuleBuilder
	{
		#region Rule build functions
		/// <summary>
		/// Keyed by RuleResource.RuleType: 0 builds signal rules and 1 builds parameter rules.
		/// </summary>
		private static readonly Func<RuleResource,RuleArray,AbstractRule>[] RuleBuildFunctions = CreateRuleBuildFunctions();
		
		static Func<RuleResource,RuleArray,AbstractRule>[] CreateRuleBuildFunctions()
		{
			var result = new Func<RuleResource,RuleArray,AbstractRule>[2];
			result[0] = BuildSignalRule;
			result[1] = BuildParameterRule;
			
			return result;
		}
		static AbstractRule BuildParameterRule(RuleResource resource, RuleArray array)
		{
			var rule = (ParameterRuleResource)resource;
			// Only single-parameter rules are built; zero or several parameter types fall through
			// to the ArgumentException.
			if (rule.ParameterTypes.Length == 1)
				return ParameterRuleBuildFunc[rule.ParameterTypes[0]].Invoke(rule.Parameters[0]);

			throw new ArgumentException("Parameter rule without parameters");
		}
		static AbstractRule BuildSignalRule(RuleResource resource, RuleArray array)
		{
			var signalRule = (ParameterRuleResource)resource;
			// With no parameter types a plain SignalRule is returned; otherwise only the first
			// type and parameter are used.
			if (signalRule.ParameterTypes.Length == 0)
				return new SignalRule();

			// Get the processing function from the func array
			return SignalRuleBuildFunc[signalRule.ParameterTypes[0]].Invoke(signalRule.Parameters[0]);
		}
		#endregion Rule build functions
		
		#region Parameter type functions
		private static readonly Func<object,AbstractRule>[] ParameterRuleBuildFunc = CreateParameterRuleBuildFunctions();
		static Func<object,AbstractRule>[] CreateParameterRuleBuildFunctions()
		{
			// Thirteen slots keyed by parameter type code; only codes 0, 1 and 7 have a builder,
			// for bool, int and string.
			var result = new Func<object,AbstractRule>[13];
			result[0] = BuildParamerRuleT<bool>;
			result[1] = BuildParamerRuleT<int>;
			result[7] = BuildParamerRuleT<string>;
			
			return result;
		}
		static AbstractRule BuildParamerRuleT<T>(object param)
		{
			// The cast throws InvalidCastException when the stored parameter doesn't match its
			// code's type, e.g. a boxed int under code 0.
			return new ParameterRule<T>((T)param);
		}
		#endregion
		
		#region Signal type functions
		private static readonly Func<object,AbstractRule>[] SignalRuleBuildFunc = CreateSignalRuleBuildFunctions();
		static Func<object,AbstractRule>[] CreateSignalRuleBuildFunctions()
		{
			var result = new Func<object,AbstractRule>[13];
			result[0] = BuildSignalRuleT<bool>;
			result[1] = BuildSignalRuleT<int>;
			result[7] = BuildSignalRuleT<string>;
			
			return result;
		}
		static AbstractRule BuildSignalRuleT<T>(object param)
		{
			return new SignalRule<T>((T)param);
		}
		#endregion
		
		public RuleBuilderResult BuildRules(UnsafeIntArray ruleIndices, RuleResource[] ruleResources)
		{
			var result = new RuleBuilderResult();
			
			// If there are no rules, return
			if (ruleResources == null || ruleResources.Length == 0)
				return result;
			
			var array = new RuleArray();
			// One output slot per index, so a resource index listed twice yields two separate rule
			// instances.
			array.Rules = new AbstractRule[ruleIndices.Length];
			
			for (var i = 0; i < ruleIndices.Length; i++)
			{
				var ruleResource = ruleResources[ruleIndices[i]];
				array.CurrentIndex = i;
				
				// Get the processing function from the func array
				array.Rules[i] = RuleBuildFunctions[ruleResource.RuleType].Invoke(ruleResource, array);
			}
			
			result.Rules = array.Rules;

			return result;
		}
	}
	
	public class RuleArray
	{
		public AbstractRule[] Rules;
		public int CurrentIndex;
	}
}
