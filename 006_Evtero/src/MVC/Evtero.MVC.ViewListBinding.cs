using System;
using System.Collections.Generic;

using Evtero.Components;

namespace Evtero.MVC
{
	public interface IDataViewBinding : IDisposable
	{
		/// <summary>
		/// Raised when an item's size changes after creation, so the list can relayout.
		/// </summary>
		event Action<IScrollItem,Size> ItemSizeChanged;

		/// <summary>
		/// Contexts can be returned through CacheItemContext for reuse rather than being rebuilt.
		/// </summary>
		ScrollItemContext CreateItemContext (Index index, object data);

		/// <summary>
		/// Applies data to item
		/// </summary>
		/// <returns><c>true</c>, if data was updated, <c>false</c> otherwise.</returns>
		bool SetData (Index index, IScrollItem so, object data, int role = 0);

		/// <summary>
		/// Returns the context to a reuse cache; do not use the context afterwards.
		/// </summary>
		void CacheItemContext (ScrollItemContext so);

		/// <summary>
		/// Returns size required by an item for the given type
		/// </summary>
		/// <param name="index">model index</param>
		/// <param name="dataType">data type</param>
		Size SizeHint (Index index, Type dataType);

		void Deinitialize ();
	}

	public interface IScrollItem : IDisposable
	{
		IReadOnlyList<GameComponent> Views { get; }

		Size ItemSize { get; }
	}

	public interface IScrollItem<in T> : IScrollItem
	{
		void SetData (T data);
	}
}
