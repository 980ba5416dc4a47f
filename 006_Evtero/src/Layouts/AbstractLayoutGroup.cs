/*
 * Base for layout containers that keep an ordered list of child layout elements. Subclasses
 * override the add, insert, remove and clear methods to keep their own per-child layout data in
 * step with this list. They also decide how the group reports its combined ElementInfo and how
 * SetElementRect places the children.
 */
namespace Evtero.Layouts
{
    using System.Collections.Generic;

    public abstract class AbstractLayoutGroup : ILayoutElement
    {
        protected readonly List<ILayoutElement> Elements;

        /// <summary>
        /// Starts true; both shown subclasses set it to false once SetElementRect has placed the
        /// children.
        /// </summary>
        public bool Dirty;

        protected AbstractLayoutGroup()
        {
            this.Elements = new List<ILayoutElement>(5);

            this.Dirty = true;
        }

        public IReadOnlyList<ILayoutElement> LayoutElements
        {
            get
            {
                return this.Elements;
            }
        }

        public virtual void AddElement(ILayoutElement element)
        {
            this.Elements.Add(element);
        }

        public virtual void InsertElement(int index, ILayoutElement element)
        {
            this.Elements.Insert(index, element);
        }

        public virtual void RemoveElementAt(int index)
        {
            this.Elements.RemoveAt(index);
        }

        public virtual void ClearElements()
        {
            this.Elements.Clear();
        }

        public abstract void UpdateElementInfo();
        public abstract Elements.ElementInfo ElementInfo { get; }
        public abstract void SetElementRect(Vector2D position, SizeF size);
    }
}
