/*
 * Plain data holders: a widget value pairs a LabelVO with a two-line tooltip.
 */
using Evtero;

namespace SOLMETOR.Areas.TopPanel.FeatureWidget {
	public class TooltipVO {
		public string FirstLine { get; set; }
		public string SecondLine { get; set; }
		/// <summary>
		/// Starts true on each new instance unless set otherwise.
		/// </summary>
		public bool HasTitle = true;
	}

	public class FeatureWidgetVO {
		public LabelVO      LabelVO       { get; set; }
		public TooltipVO    TooltipVO     { get; set; }
	}
}
