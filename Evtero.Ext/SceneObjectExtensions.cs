using System.Linq;
using Evtero.Components;
using Evtero.Events;
using Evtero.Scene.V2;

namespace Evtero.Ext
{
    public static class SceneObjectExtensions
    {
        /// <summary>
        /// Sends the named event to the object's state machine; an object without one ignores it.
        /// </summary>
        public static void PostStateMachineEvent(this SceneObject sceneObject, string eventName)
        {
            if (sceneObject.StateMachine != null)
            {
                sceneObject.StateMachine.SendEvent(new ParamEvent<string>(eventName));
            }
        }

        /// <summary>
        /// Takes the children out of the object, not torn down, in their order.
        /// </summary>
        public static SceneObject[] ExtractChildren(this SceneObject sceneObject)
        {
            var children = sceneObject.Children.ToArray();
            foreach (var child in children)
            {
                sceneObject.RemoveChild(child, ComponentRemoveMode.Remove);
            }
            return children;
        }

        public static SceneObject GetFirstChild(this SceneObject sceneObject)
        {
            return sceneObject.Children.FirstOrDefault();
        }

        public static T GetFirstChild<T>(this SceneObject sceneObject) where T : class
        {
            return sceneObject.Children.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Brings the world position and transform of the object and of its parents up to date,
        /// from the root down.
        /// </summary>
        public static void UpdateModelsForAllParents(this SceneObject sceneObject)
        {
            var parent = sceneObject.Parent;
            if (parent == null)
            {
                sceneObject.TransformModel.CalculateWorldParams();
                return;
            }
            parent.UpdateModelsForAllParents();
            sceneObject.TransformModel.CalculateWorldParams(parent.TransformModel);
        }

        /// <summary>
        /// Makes the object take every touch inside its bounds, so none falls through to what lies
        /// under it.
        /// </summary>
        public static void AcceptAllTouchEvent(this SceneObject sceneObject)
        {
            sceneObject.IsTouchable = true;
            sceneObject.TouchableArea = new Rectangle(sceneObject.Size);
            sceneObject.TouchEvent += (o, e) => e.Accept();
        }

        /// <summary>
        /// Shows the text, cut short with "..." while it is wider than the object less the margin.
        /// </summary>
        public static void SetTrimmedText(this TextRendererSceneObject textObject, string text, int margin = 0)
        {
            textObject.Text = text;
            var width = textObject.BoundingRect.Width - margin;
            if (string.IsNullOrEmpty(text) || width <= 0)
            {
                return;
            }

            var length = text.Length;
            while (length > 1 && textObject.TextLineRenderer.TextBounds.Width > width)
            {
                length--;
                textObject.Text = text.Substring(0, length) + "...";
            }
        }
    }
}
