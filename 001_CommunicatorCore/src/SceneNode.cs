/*
 * Serializable snapshot of one scene node: its path, type name, optional property map, children,
 * state machine and changes. GetProperty casts the stored value and returns the default when the
 * key is absent. TryGetProperty also checks the stored value's type before casting.
 */
using Communicator.Core.Selectors.Predicates;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Communicator.Core
{
    public class SceneNode
    {
        /// <summary>
        /// nodekey - path to node
        /// </summary>
        public NodePath Path { get; set; }

        /// <summary>
        /// type of node -only for visual purposes
        /// </summary>
        public string Type { get; set; }

        public Dictionary<string, object> Properties { get; set; }

        public List<SceneNode> Children { get; set; }

        public StateMachineNode StateMachine { get; set; }

        public SceneObjectStateChange[] Changes { get; set; }

        /// <summary>
        /// Visible und Active
        /// </summary>
        public bool? IsActive
        {
            get { return GetProperty<bool?>("Active"); }
        }

        /// <summary>
        /// Visible und Hidden
        /// </summary>
        public bool? IsVisible
        {
            get { return GetProperty<bool?>("Visible"); }
        }

        public T GetProperty<T>(string key)
        {
            object ret;
            // Properties must be set before either lookup runs, and nodes built without the
            // Properties flag leave it null.
            if (Properties.TryGetValue(key, out ret))
            {
                // Throws InvalidCastException when the stored value's type does not fit T, for
                // example when a string is read as bool?.
                return (T) ret;
            }
            return default(T);
        }


        public bool TryGetProperty<T>(string name, out T target)
        {
            object prop;
            if (Properties.TryGetValue(name, out prop) && prop is T)
            {
                target = (T) prop;
                return true;
            }
            target = default(T);
            return false;
        }
    }
}
