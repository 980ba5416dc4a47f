/*
 * A pair of state names for the label's two lines.
 */
namespace SOLMETOR.Areas.TopPanel.FeatureWidget
{
    public class LabelVO
    {
        public string FirstLineState { get; set; }
        public string SecondLineState{ get; set; }
    }
}
