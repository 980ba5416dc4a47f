using System.Collections.Generic;

namespace Evtero.Layouts.Elements
{
	/// <summary>
	/// Base for two-axis rules that estimate overall size and place elements. IntType is an
	/// identifier given at construction.
	/// </summary>
	public abstract class AbstractStrategy
	{
		#region Properties

		public readonly int IntType;

		#endregion Properties

		#region Constructors

		protected AbstractStrategy(int intType)
		{
			IntType = intType;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Calculate overall element info for specified list and specified strategy. Function mainly returns
		/// element info wide enough to contain all elements from input list with given strategy. Calculation takes
		/// into account spacing and padding.
		/// </summary>
		/// <param name="padding">Free space of single element.</param>
		/// <param name="spacing">Spacing between two adjacent elements.</param>
		/// <param name="elementInfos">Input element list.</param>
		/// <returns>New element info with combined memory requirements.</returns>
		public abstract ElementInfo CalculateOverallElementInfo(Rectangle padding, Size spacing, IReadOnlyList<ElementInfo> elementInfos);

		/// <summary>
		/// Calculate elements for specified list and specified strategy. Function mainly returns element list, which covers
		/// given free space.
		/// </summary>
		public abstract void CalculateElements(StrategyParameters parameters, ElementInfo elementInfo, IReadOnlyList<ElementInfo> elementInfos, Element[] elements);

		#endregion Methods
	}
}
