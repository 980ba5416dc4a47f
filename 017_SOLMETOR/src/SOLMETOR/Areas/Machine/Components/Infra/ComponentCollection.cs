/*
 * A plain list of slot components that adds nothing beyond List itself.
 */
using System.Collections.Generic;

namespace SOLMETOR.Areas.Machine.Components.Infra
{
	class ComponentCollection : List<SlotComponentBase>
	{
		public ComponentCollection()
		{}
	}
}
