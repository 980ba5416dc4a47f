/*
 * Provides the shared behaviour of single-line text-edit widgets. EditedLine holds the text and
 * its mode, and TextLineRenderer draws the visible text. Editor properties are exposed through a
 * PropertyMap of setter/getter lambdas that forward to those two objects. A touch released inside
 * the node switches to text mode and opens the platform soft keyboard. Text events write into
 * EditedLine. Back or Enter key releases, or the keyboard hiding, return the line to watermark
 * mode. Text changes are pushed back to the soft keyboard.
 */
using Evtero.Graphics;
using Evtero.Events;
using Evtero.Actions;
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Utils;
using Evtero.Text;
using Evtero.Content;
using Evtero.Input;

namespace Evtero.Scene.V3.Widgets
{
	public abstract class AbstractTextEditNode : WidgetNode
	{
		#region Properties

		// Hide
		public override PropertyMap GetPropertyMap ()
		{
			return PropertyMap;
		}

		/// <summary>
		/// Each registration pairs a name with a setter and getter lambda. Enum-valued properties
		/// travel as int and are cast both ways. The chain ends in WidgetNode.RegisterProperties,
		/// so the base widget properties are added to the same map.
		/// </summary>
		protected static PropertyMap RegisterProperties (PropertyMap map)
		{
			// Spacing and SpacingF share LetterSpacing. The int getter truncates, so 2.7 reads
			// back as 2.
			map.Register<AbstractTextEditNode, int> ("Spacing",
			                                         (o, v) => o.TextLineRenderer.LetterSpacing = v,
			                                         (o) => (int)o.TextLineRenderer.LetterSpacing);

			map.Register<AbstractTextEditNode, float> ("SpacingF",
			                                         (o, v) => o.TextLineRenderer.LetterSpacing = v,
			                                         (o) => o.TextLineRenderer.LetterSpacing);

			map.Register<AbstractTextEditNode, bool> ("Clip",
			                                          (o, v) => o.TextLineRenderer.Clip = v,
			                                          (o) => o.TextLineRenderer.Clip);

			map.Register<AbstractTextEditNode, bool> ("UseKerning",
			                                          (o, v) => o.TextLineRenderer.UseKerning = v,
			                                          (o) => o.TextLineRenderer.UseKerning);
			
			map.Register<AbstractTextEditNode, bool> ("UseAdvance",
			                                          (o, v) => o.TextLineRenderer.UseAdvance = v,
			                                          (o) => o.TextLineRenderer.UseAdvance);
			
			map.Register<AbstractTextEditNode, int> ("StretchMode",
			                                         (o, v) => o.TextLineRenderer.StretchMode = (StretchMode)v,
			                                         (o) => (int)o.TextLineRenderer.StretchMode);
			
			map.Register<AbstractTextEditNode, int> ("StretchDirection",
			                                         (o, v) => o.TextLineRenderer.StretchDirection = (StretchDirection)v,
			                                         (o) => (int)o.TextLineRenderer.StretchDirection);

			map.Register<AbstractTextEditNode, int> ("HAlignment",
			                                         (o, v) => o.TextLineRenderer.HorizontalAlignment = (HAlignment)v,
			                                         (o) => (int)o.TextLineRenderer.HorizontalAlignment);

			map.Register<AbstractTextEditNode, int> ("VAlignment",
			                                         (o, v) => o.TextLineRenderer.VerticalAlignment = (VAlignment)v,
			                                         (o) => (int)o.TextLineRenderer.VerticalAlignment);

			map.Register<AbstractTextEditNode, string> ("Text", 
			                                        (o, v) => o.EditedLine.Text = v,
			                                        (o) => o.EditedLine.Text);
			
			map.Register<AbstractTextEditNode, int> ("Num", 
			                                        (o, v) => o.EditedLine.Number = v,
			                                        (o) => o.EditedLine.Number);
			
			// Unlike the other registrations, this one passes "{0}" as an extra final argument.
			map.Register<AbstractTextEditNode, string> ("Format", 
			                                        (o, v) => o.EditedLine.Format = v,
			                                        (o) => o.EditedLine.Format,
			                                        "{0}");

			map.Register<AbstractTextEditNode, Size> ("Size",
			                                          (o, v) => o.TextLineRenderer.Size = v,
			                                          (o) => o.TextLineRenderer.Size);
			
			map.Register<AbstractTextEditNode, int> ("MaxTextLength",
			                                         (o, v) => o.EditedLine.MaxLength = v,
			                                         (o) => o.EditedLine.MaxLength);
			
			map.Register<AbstractTextEditNode, string> ("Watermark", 
			                                        (o, v) => o.EditedLine.Watermark = v,
			                                        (o) => o.EditedLine.Watermark);
			
			map.Register<AbstractTextEditNode, int> ("EditedLineMode",
			                                         (o, v) => o.EditedLine.Mode = (EditedLineMode)v,
			                                         (o) => (int)o.EditedLine.Mode);

			map.Register<AbstractTextEditNode, int> ("KeyboardInputType",
			                                         (o, v) => o.SoftInputType = (SoftInputType)v,
			                                         (o) => (int)o.SoftInputType);
			
			return WidgetNode.RegisterProperties (map);
		}

		// Hide
		public readonly EditedLine EditedLine;

		// Hide
		public readonly TextLineRenderer TextLineRenderer;

		// Hide
		public SoftInputType SoftInputType;

		#endregion

		#region Static

		/// <summary>
		/// This is built once when the type is initialized. GetPropertyMap returns it for every
		/// instance.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

		#endregion

		#region Constructor

		protected AbstractTextEditNode (Game game, int capacity) : base(game, capacity)
		{
			EditedLine = new EditedLine ();

			// TextLineRenderer
			TextLineRenderer = new TextLineRenderer ();
			
			// EditedLine callback
			EditedLine.VisualTextChanged += (t) => {
				TextLineRenderer.Text = t;
			};

			EditedLine.TextChanged += OnTextChanged;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Key events go to OnKey, and text events replace the whole EditedLine text and are
		/// accepted. In both cases the event is still passed on to the base dispatch afterwards.
		/// </summary>
		public override void DispatchEvent (Event e)
		{
			var evt = e as KeyEvent;
			if (evt != null) {
				OnKey (evt);
			} else {
				var ie = e as TextEvent;
				if (ie != null) {
					// If EditedLine raises TextChanged for this assignment, OnTextChanged sends
					// the same text back to the soft keyboard.
					EditedLine.Text = ie.Text;
					ie.Accept (this);
				}
			}

			base.DispatchEvent (e);
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

			// SoftInput event subscription
			Game.Platform.SoftInput.Hiding += OnHiddingSoftInput;
		}

		protected override void OnDeinitialize ()
		{
			// SoftInput event subscription
			Game.Platform.SoftInput.Hiding -= OnHiddingSoftInput;

			base.OnDeinitialize ();
		}

		protected override void OnTouch (AbstractTouchEvent e)
		{
			// Only a release inside the node starts editing, so a touch dragged out before release
			// does not. Every touch event is accepted either way.
			if (e is UpEvent && IsInPoint (((UpEvent)e).UpTouch.Location)) {
				// Active edit mode
				EditedLine.Mode = EditedLineMode.Text;

				// SoftInput
				Game.Platform.SoftInput.Show (this, new SoftInputData () {
					Text = EditedLine.Text,
					InputType = SoftInputType
				});
			}

			e.Accept (this);
		}

		protected void OnKey (KeyEvent keyEvent)
		{
			// Only key releases are acted on, and all key events are accepted, whether or not they
			// are Back or Enter.
			if (keyEvent.State == KeyState.Up) {
				switch (keyEvent.KeyCode) {
				case Keys.Back:
				case Keys.Enter:
					// Hide
					Game.Platform.SoftInput.Hide ();
					EditedLine.Mode = EditedLineMode.Watermark;
					break;
				}
			}
			
			keyEvent.Accept (this);
		}

		public override void Draw (GameTime time, RenderSupport renderSupport)
		{
			base.Draw (time, renderSupport);

			// The text is drawn after the base content, so it appears on top, using the node's
			// world transform and color.
			TextLineRenderer.Draw (TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.QuadBatch);
		}

		#endregion

		#region Private methods

		private void OnHiddingSoftInput ()
		{
			EditedLine.Mode = EditedLineMode.Watermark;
		}
		
		private void OnTextChanged (string text)
		{
			Game.Platform.SoftInput.SetText (text);
		}

		#endregion
	}
}
