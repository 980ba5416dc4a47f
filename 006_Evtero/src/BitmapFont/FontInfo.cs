namespace Evtero.BitmapFont
{
	/// <summary>
	/// The info element of the XML font description.
	/// </summary>
	public class FontInfo
	{
		public string Face { get; set; }
		public int Size { get; set; }
		public int Bold { get; set; }
		public int Italic { get; set; }
		public string CharSet { get; set; }
		public int Unicode { get; set; }
		public int StretchHeight { get; set; }
		public int Smooth { get; set; }
		public int SuperSampling { get; set; }
		public string Padding { get; set; }
		public string Spacing { get; set; }
		public int OutLine { get; set; }
	}
}
