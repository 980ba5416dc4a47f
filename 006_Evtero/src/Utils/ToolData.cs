/*
 * Attaches profiling data to objects without changing their classes: a text description per action
 * and a list of output components per texture source holder. Both tables are
 * ConditionalWeakTables, so a described object can still be collected, and its entry goes with it.
 * The setters are marked Conditional("PROFILE") and vanish from callers built without that symbol,
 * so the getters then return null.
 */
namespace Evtero.Utils {
    public static class ToolData {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Evtero.Actions.AbstractAction, string> ActionDescriptions = new System.Runtime.CompilerServices.ConditionalWeakTable<Evtero.Actions.AbstractAction, string>();
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Evtero.Graphics.ITextureSourceHolder, System.Collections.Generic.IList<Evtero.Components.GameComponent>> TextureOutputs = new System.Runtime.CompilerServices.ConditionalWeakTable<Evtero.Graphics.ITextureSourceHolder, System.Collections.Generic.IList<Evtero.Components.GameComponent>>();
        
        [System.Diagnostics.Conditional("PROFILE")]
        public static void SetDescription(this Evtero.Actions.AbstractAction action, string description)
        {
            // ConditionalWeakTable.Add throws ArgumentException when the action already has an
            // entry, so each action can be described only once.
            ActionDescriptions.Add(action, description);
        }

        [System.Diagnostics.Conditional("PROFILE")]
        public static void SetOutputDescription(this Evtero.Graphics.ITextureSourceHolder holder, Evtero.Components.GameComponent output)
        {
            System.Collections.Generic.IList<Evtero.Components.GameComponent> instance;
            // The list is created on first use and later calls append to it, so the same output
            // can appear more than once.
            if (!TextureOutputs.TryGetValue(holder, out instance))
            {
                instance = new System.Collections.Generic.List<Evtero.Components.GameComponent>();
                TextureOutputs.Add(holder, instance);
            }
            instance.Add(output);
        }

        public static System.Collections.Generic.IEnumerable<Evtero.Components.GameComponent> GetOutputDescription(this Evtero.Graphics.ITextureSourceHolder holder)
        {
            System.Collections.Generic.IList<Evtero.Components.GameComponent> instance;
            // A holder with no recorded outputs yields null rather than an empty sequence.
            TextureOutputs.TryGetValue(holder, out instance);
            return instance;
        }

        public static string GetDescription(this Evtero.Actions.AbstractAction action)
        {
            string value;
            if (ActionDescriptions.TryGetValue(action, out value))
            {
                return value;
            }
            return null;
        }
    }
}
