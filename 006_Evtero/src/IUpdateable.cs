/*
 * Updatable item: Active and UpdateOrder, change events that pass the sender, and Update with a
 * GameTime.
 */
namespace Evtero
{
    using System;

    public interface IUpdateable
    {
        event Action<IUpdateable> UpdateOrderChanged;
        event Action<IUpdateable> ActiveChanged;

        bool Active { get; set; }
        int UpdateOrder { get; set; }

        void Update(GameTime time);
    }
}
