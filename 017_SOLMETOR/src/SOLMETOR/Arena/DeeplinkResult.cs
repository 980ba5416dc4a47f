/*
 * Carries a deep-link outcome as a type and an integer; Default has type None.
 */
using System;

namespace SOLMETOR.Arena {
    public class DeeplinkResult {
        public DeeplinkResultType Type;
        public int Value;

        public static readonly DeeplinkResult Default = new DeeplinkResult() { Type = DeeplinkResultType.None };
    }
}
