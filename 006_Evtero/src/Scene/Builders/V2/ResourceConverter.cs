/*
 * Turns loosely typed scene values (boxed numbers, strings, key-value dictionaries and state
 * resource objects) into the typed values that component properties expect. Three delegate tables
 * are built once at static initialization, each indexed by the id that Type2Int.Default gives a
 * type: typed converters, setters and object converters. SetObject and ConvertObject pick an entry
 * by the property's TypeId, and those entries call Convert<T>. Convert<T> returns an exact-type
 * value as it is and otherwise dispatches to the typed converter for T. Each converter starts from
 * the fallback it is given and overwrites only what the input supplies.
 */
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Input;
using Evtero.Resource.Scene.V2;
using Evtero.Utils;
using Rectangle = Evtero.Rectangle;

namespace Evtero.Scene.Builders.V2
{
	/// <summary>
	/// A property type must be registered in all three builders. A missing entry is null: SetObject
	/// then does nothing, ConvertObject returns the default, and Convert&lt;T&gt; returns its
	/// fallback. An id not below an array's length makes the lookup throw.
	/// </summary>
	public static class ResourceConverter
	{
		/// <summary>
		/// Each entry is a Func&lt;object, T, T&gt; stored as a MulticastDelegate and cast back at
		/// the call site, so the delegate type must match the type id it sits under.
		/// </summary>
		private static System.MulticastDelegate[] GetConvertersArray()
		{
			// The three tables and the GetIntType<T> and PropertyType.TypeId lookups rely on
			// RegisterType giving a type the same id every time it is called.
			int boolExactConverter = Type2Int.Default.RegisterType<bool>();
			int floatExactConverter = Type2Int.Default.RegisterType<float>();
			int stringExactConverter = Type2Int.Default.RegisterType<string>();
			int intExactConverter = Type2Int.Default.RegisterType<int>();
			int colorExactConverter = Type2Int.Default.RegisterType<Color>();
			int colorFExactConverter = Type2Int.Default.RegisterType<ColorF>();
			int sizeExactConverter = Type2Int.Default.RegisterType<Size>();
			int rectangleExactConverter = Type2Int.Default.RegisterType<Rectangle>();
			int rectangleFExactConverter = Type2Int.Default.RegisterType<RectangleF>();
			int vector2DExactConverter = Type2Int.Default.RegisterType<Vector2D>();
			int halignmentConverter = Type2Int.Default.RegisterType<Evtero.Renderers.HAlignment>();
			int valignmentConverter = Type2Int.Default.RegisterType<Evtero.Renderers.VAlignment>();
			int stretchModeConverter = Type2Int.Default.RegisterType<Evtero.Renderers.StretchMode>();
			int stretchDirectionConverter = Type2Int.Default.RegisterType<Evtero.Renderers.StretchDirection>();
			int blurModeConverter = Type2Int.Default.RegisterType<BlurMode>();
			int blendDescriptionExactConverter = Type2Int.Default.RegisterType<BlendDescription>();
			int stencilDescriptionExactConverter = Type2Int.Default.RegisterType<StencilDescription>();
			int samplerDescriptionExactConverter = Type2Int.Default.RegisterType<SamplerDescription>();
			int editedLineModeConverter = Type2Int.Default.RegisterType<EditedLineMode>();
			int softInputTypeConverter = Type2Int.Default.RegisterType<SoftInputType>();
			// The array is sized from LastFreeId after all registrations, so every id registered
			// above is a valid index, and unassigned entries stay null.
			var convertersArray = new System.MulticastDelegate[Type2Int.Default.LastFreeId];
			convertersArray[boolExactConverter] = new System.Func<object, bool, bool>(BoolConvert);
			convertersArray[floatExactConverter] = new System.Func<object, float, float>(FloatConvert);
			// String and int have no converter. A value that is not exactly string or int
			// therefore falls back in Convert<T>; a boxed decimal 3.0 for an int property, for
			// example, yields the fallback.
			convertersArray[stringExactConverter] = null;
			convertersArray[intExactConverter] = null;
			convertersArray[colorExactConverter] = new System.Func<object, Color, Color>(ColorConvert);
			convertersArray[colorFExactConverter] = new System.Func<object, ColorF, ColorF>(ColorFConvert);
			convertersArray[sizeExactConverter] = new System.Func<object, Size, Size>(SizeConvert);
			convertersArray[rectangleExactConverter] = new System.Func<object, Rectangle, Rectangle>(RectangleConvert);
			convertersArray[rectangleFExactConverter] = new System.Func<object, RectangleF, RectangleF>(RectangleFConvert);
			convertersArray[vector2DExactConverter] = new System.Func<object, Vector2D, Vector2D>(Vector2DConvert);
			convertersArray[halignmentConverter] = new System.Func<object, Evtero.Renderers.HAlignment, Evtero.Renderers.HAlignment>(EnumConvert<Evtero.Renderers.HAlignment>);
			convertersArray[valignmentConverter] = new System.Func<object, Evtero.Renderers.VAlignment, Evtero.Renderers.VAlignment>(EnumConvert<Evtero.Renderers.VAlignment>);
			convertersArray[stretchModeConverter] = new System.Func<object, Evtero.Renderers.StretchMode, Evtero.Renderers.StretchMode>(EnumConvert<Evtero.Renderers.StretchMode>);
			convertersArray[stretchDirectionConverter] = new System.Func<object, Evtero.Renderers.StretchDirection, Evtero.Renderers.StretchDirection>(EnumConvert<Evtero.Renderers.StretchDirection>);
			convertersArray[blurModeConverter] = new System.Func<object, Evtero.Graphics.BlurMode, Evtero.Graphics.BlurMode>(EnumConvert<Evtero.Graphics.BlurMode>);
			convertersArray[blendDescriptionExactConverter] = new System.Func<object, Evtero.Graphics.States.BlendDescription, Evtero.Graphics.States.BlendDescription>(BlendDescriptionConvert);
			convertersArray[stencilDescriptionExactConverter] = new System.Func<object, Evtero.Graphics.States.StencilDescription, Evtero.Graphics.States.StencilDescription>(StencilDescriptionConvert);
			convertersArray[samplerDescriptionExactConverter] = new System.Func<object, Evtero.Graphics.States.SamplerDescription, Evtero.Graphics.States.SamplerDescription>(SamplerDescriptionConvert);
			convertersArray[editedLineModeConverter] = new System.Func<object, Evtero.Utils.EditedLineMode, Evtero.Utils.EditedLineMode>(EnumConvert<Evtero.Utils.EditedLineMode>);
			convertersArray[softInputTypeConverter] = new System.Func<object, Evtero.Input.SoftInputType, Evtero.Input.SoftInputType>(EnumConvert<Evtero.Input.SoftInputType>);
			return convertersArray;
		}

		/// <summary>
		/// Each setter closes SetObject&lt;T&gt; over one registered type, so the boxed value is
		/// converted and written through a typed holder.
		/// </summary>
		private static System.Action<IReflectComponent, IPropertyHolder, object>[] GetSettersArray()
		{
			int boolSetter = Type2Int.Default.RegisterType<bool>();
			int floatSetter = Type2Int.Default.RegisterType<float>();
			int stringSetter = Type2Int.Default.RegisterType<string>();
			int intSetter = Type2Int.Default.RegisterType<int>();
			int colorSetter = Type2Int.Default.RegisterType<Color>();
			int colorFSetter = Type2Int.Default.RegisterType<ColorF>();
			int sizeSetter = Type2Int.Default.RegisterType<Size>();
			int rectangleSetter = Type2Int.Default.RegisterType<Rectangle>();
			int rectangleFSetter = Type2Int.Default.RegisterType<RectangleF>();
			int vector2DSetter = Type2Int.Default.RegisterType<Vector2D>();
			int halignmentSetter = Type2Int.Default.RegisterType<Evtero.Renderers.HAlignment>();
			int valignmentSetter = Type2Int.Default.RegisterType<Evtero.Renderers.VAlignment>();
			int stretchModeSetter = Type2Int.Default.RegisterType<Evtero.Renderers.StretchMode>();
			int stretchDirectionSetter = Type2Int.Default.RegisterType<Evtero.Renderers.StretchDirection>();
			int blurModeSetter = Type2Int.Default.RegisterType<Evtero.Graphics.BlurMode>();
			int blendDescriptionSetter = Type2Int.Default.RegisterType<Evtero.Graphics.States.BlendDescription>();
			int stencilDescriptionSetter = Type2Int.Default.RegisterType<Evtero.Graphics.States.StencilDescription>();
			int samplerDescriptionSetter = Type2Int.Default.RegisterType<Evtero.Graphics.States.SamplerDescription>();
			int editedLineModeSetter = Type2Int.Default.RegisterType<Evtero.Utils.EditedLineMode>();
			int softInputTypeSetter = Type2Int.Default.RegisterType<Evtero.Input.SoftInputType>();
			var settersArray = new System.Action<IReflectComponent, IPropertyHolder, object>[Type2Int.Default.LastFreeId];
			settersArray[boolSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<bool>);
			settersArray[floatSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<float>);
			settersArray[stringSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<string>);
			settersArray[intSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<int>);
			settersArray[colorSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Color>);
			settersArray[colorFSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<ColorF>);
			settersArray[sizeSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Size>);
			settersArray[rectangleSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Rectangle>);
			settersArray[rectangleFSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<RectangleF>);
			settersArray[vector2DSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Vector2D>);
			settersArray[halignmentSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Renderers.HAlignment>);
			settersArray[valignmentSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Renderers.VAlignment>);
			settersArray[stretchModeSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Renderers.StretchMode>);
			settersArray[stretchDirectionSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Renderers.StretchDirection>);
			settersArray[blurModeSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Graphics.BlurMode>);
			settersArray[blendDescriptionSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Graphics.States.BlendDescription>);
			settersArray[stencilDescriptionSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Graphics.States.StencilDescription>);
			settersArray[samplerDescriptionSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Graphics.States.SamplerDescription>);
			settersArray[editedLineModeSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Utils.EditedLineMode>);
			settersArray[softInputTypeSetter] = new System.Action<IReflectComponent, IPropertyHolder, object>(SetObject<Evtero.Input.SoftInputType>);
			return settersArray;
		}

		/// <summary>
		/// Each entry wraps ConvertObject&lt;T&gt; for one type. String and int do have entries
		/// here, but these still end in Convert&lt;T&gt; and so still fall back for non-exact
		/// input.
		/// </summary>
		private static System.Func<object, object, object>[] GetGettersArray()
		{
			int boolConverter = Type2Int.Default.RegisterType<bool>();
			int floatConverter = Type2Int.Default.RegisterType<float>();
			int stringConverter = Type2Int.Default.RegisterType<string>();
			int intConverter = Type2Int.Default.RegisterType<int>();
			int colorConverter = Type2Int.Default.RegisterType<Color>();
			int colorFConverter = Type2Int.Default.RegisterType<ColorF>();
			int sizeConverter = Type2Int.Default.RegisterType<Size>();
			int rectangleConverter = Type2Int.Default.RegisterType<Rectangle>();
			int rectangleFConverter = Type2Int.Default.RegisterType<RectangleF>();
			int vector2DConverter = Type2Int.Default.RegisterType<Vector2D>();
			int halignmentConverter = Type2Int.Default.RegisterType<Evtero.Renderers.HAlignment>();
			int valignmentConverter = Type2Int.Default.RegisterType<Evtero.Renderers.VAlignment>();
			int stretchModeConverter = Type2Int.Default.RegisterType<Evtero.Renderers.StretchMode>();
			int stretchDirectionConverter = Type2Int.Default.RegisterType<Evtero.Renderers.StretchDirection>();
			int blurModeConverter = Type2Int.Default.RegisterType<Evtero.Graphics.BlurMode>();
			int blendDescriptionConverter = Type2Int.Default.RegisterType<Evtero.Graphics.States.BlendDescription>();
			int stencilDescriptionConverter = Type2Int.Default.RegisterType<Evtero.Graphics.States.StencilDescription>();
			int samplerDescriptionConverter = Type2Int.Default.RegisterType<Evtero.Graphics.States.SamplerDescription>();
			int editedLineModeConverter = Type2Int.Default.RegisterType<Evtero.Utils.EditedLineMode>();
			int softInputTypeConverter = Type2Int.Default.RegisterType<Evtero.Input.SoftInputType>();
			var gettersArray = new System.Func<object, object, object>[Type2Int.Default.LastFreeId];
			gettersArray[boolConverter] = new System.Func<object, object, object>(ConvertObject<bool>);
			gettersArray[floatConverter] = new System.Func<object, object, object>(ConvertObject<float>);
			gettersArray[stringConverter] = new System.Func<object, object, object>(ConvertObject<string>);
			gettersArray[intConverter] = new System.Func<object, object, object>(ConvertObject<int>);
			gettersArray[colorConverter] = new System.Func<object, object, object>(ConvertObject<Color>);
			gettersArray[colorFConverter] = new System.Func<object, object, object>(ConvertObject<ColorF>);
			gettersArray[sizeConverter] = new System.Func<object, object, object>(ConvertObject<Size>);
			gettersArray[rectangleConverter] = new System.Func<object, object, object>(ConvertObject<Rectangle>);
			gettersArray[rectangleFConverter] = new System.Func<object, object, object>(ConvertObject<RectangleF>);
			gettersArray[vector2DConverter] = new System.Func<object, object, object>(ConvertObject<Vector2D>);
			gettersArray[halignmentConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Renderers.HAlignment>);
			gettersArray[valignmentConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Renderers.VAlignment>);
			gettersArray[stretchModeConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Renderers.StretchMode>);
			gettersArray[stretchDirectionConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Renderers.StretchDirection>);
			gettersArray[blurModeConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Graphics.BlurMode>);
			gettersArray[blendDescriptionConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Graphics.States.BlendDescription>);
			gettersArray[stencilDescriptionConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Graphics.States.StencilDescription>);
			gettersArray[samplerDescriptionConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Graphics.States.SamplerDescription>);
			gettersArray[editedLineModeConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Utils.EditedLineMode>);
			gettersArray[softInputTypeConverter] = new System.Func<object, object, object>(ConvertObject<Evtero.Input.SoftInputType>);
			return gettersArray;
		}

		/// <summary>
		/// Static initializers run in textual order, so the converter table is built first, and all
		/// three tables exist before any of them is read.
		/// </summary>
		private static readonly System.MulticastDelegate[] ConvertersArray
			= GetConvertersArray();
		private static readonly System.Action<IReflectComponent, IPropertyHolder, object>[] SettersArray
			= GetSettersArray();
		private static readonly System.Func<object, object, object>[] ObjectConvertersArray
			= GetGettersArray();

		/// <summary>
		/// An unregistered or setter-less type leaves the property untouched without error.
		/// </summary>
		public static void SetObject(IReflectComponent instance, IPropertyHolder property, object value)
		{
			var act = SettersArray[property.PropertyType.TypeId];
			if (act != null)
			{
				act(instance, property, value);
			}
		}

		/// <summary>
		/// defaultValue serves both as the fallback and as the starting point that the typed
		/// converters fill in; a type with no entry returns it unchanged.
		/// </summary>
		public static object ConvertObject(PropertyType propertyType, object value, object defaultValue)
		{
			var fnc = ObjectConvertersArray[propertyType.TypeId];
			if (fnc != null)
			{
				return fnc(value, defaultValue);
			}
			return defaultValue;
		}

		/// <summary>
		/// defaultValue must be a boxed T, or null only when T is a reference type such as string,
		/// because the cast throws otherwise.
		/// </summary>
		public static object ConvertObject<T>(object value, object defaultValue)
		{
			return Convert<T>(value, (T)defaultValue);
		}


		/// <summary>
		/// property must implement IPropertyHolder&lt;T&gt; for this same T, or the cast throws.
		/// Null input, or input with no converter, writes DefaultValue instead of keeping the
		/// current value.
		/// </summary>
		public static void SetObject<T>(IReflectComponent instance, IPropertyHolder property, object value)
		{
			IPropertyHolder<T> holder = (IPropertyHolder<T>)property;
			var s = Convert(value, holder.DefaultValue);
			holder.Set(instance, s);
		}

		/// <summary>
		/// Null input returns default(T) at once, which is the same result the two-argument
		/// overload would give.
		/// </summary>
		public static T Convert<T>(object obj)
		{
			if (obj == null) return default(T);
			return Convert(obj, default(T));
		}

		/// <summary>
		/// Resolution runs in this order: null returns inObj, a value whose runtime type is exactly
		/// T is cast as it is, otherwise T's converter decides, and with no converter inObj is
		/// returned. For float, a boxed 1.5f returns at once, while a boxed decimal 1.5 goes
		/// through FloatConvert.
		/// </summary>
		public static T Convert<T>(object fromObj, T inObj)
		{
			if (fromObj == null)
			{
				return inObj;
			}
			if (fromObj.GetType() == typeof(T))
			{
				return (T)fromObj;
			}
			// The cast back to Func<object, T, T> works only because each entry was created with
			// exactly that signature for its id.
			System.MulticastDelegate convert = ConvertersArray[Type2Int.Default.GetIntType<T>()];
			if (convert != null)
			{
				inObj = ((System.Func<object, T, T>)convert)(fromObj, inObj);
			}
			return inObj;
		}

		/// <summary>
		/// inObj is ignored. fromObj must be a string or the cast throws, and Enum.Parse matches
		/// names case-sensitively and throws ArgumentException for an unknown name, so no fallback
		/// applies.
		/// </summary>
		static T EnumConvert<T>(object fromObj, T inObj)
		{
			return (T)System.Enum.Parse(typeof(T), (string)fromObj);
		}

		/// <summary>
		/// inObj is ignored. A string goes through bool.Parse, which accepts "true" or "false" in
		/// any case and throws FormatException for anything else. Any other value goes through
		/// System.Convert.ToBoolean, so a boxed 0 gives false and a boxed 2 gives true.
		/// </summary>
		static bool BoolConvert(object fromObj, bool inObj)
		{
			string b_str = fromObj as string;
			if (b_str == null)
			{
				return (System.Convert.ToBoolean(fromObj));
			}
			else
			{
				var resObj = bool.Parse(b_str);
				return resObj;
			}
		}

		/// <summary>
		/// inObj is ignored. A boxed decimal is narrowed to float, and anything else is unboxed as
		/// int, so a boxed 3 gives 3f while a boxed double or string throws InvalidCastException.
		/// </summary>
		static float FloatConvert(object fromObj, float inObj)
		{
			if (fromObj is System.Decimal)
				return (float)((decimal)fromObj);

			return (int)(fromObj);
		}

		/// <summary>
		/// Reads optional "x" and "y" keys, each decimal or int. A missing key, or input that is
		/// not a dictionary, keeps inObj's coordinate, so {"x": 2.5} over (1, 1) yields (2.5, 1).
		/// </summary>
		static Vector2D Vector2DConvert(object fromObj, Vector2D inObj)
		{
			var temp = fromObj as System.Collections.Generic.Dictionary<string,object>;
			if (temp != null)
			{
				object xObj;
				temp.TryGetValue("x", out xObj);
				if (xObj != null)
				{
					inObj.X = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}
				// xObj can be reused because TryGetValue sets it to null when a key is absent, so
				// a missing "y" never repeats the value of "x".
				temp.TryGetValue("y", out xObj);
				if (xObj != null)
				{
					inObj.Y = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

			}
			return inObj;
		}

		/// <summary>
		/// The "r", "g", "b" and "a" keys must hold boxed ints. In an unchecked context the byte
		/// cast keeps only the low eight bits, so 300 becomes 44, and a decimal such as 0.5 throws
		/// instead of being scaled.
		/// </summary>
		static Color ColorConvert(object fromObj, Color inObj)
		{
			var temp = fromObj as System.Collections.Generic.Dictionary<string,object>;
			if (temp != null)
			{
				object xObj;
				temp.TryGetValue("r", out xObj);
				if (xObj != null)
				{
					inObj.R = (byte)(int)xObj;
				}
				temp.TryGetValue("g", out xObj);
				if (xObj != null)
				{
					inObj.G = (byte)(int)xObj;
				}
				temp.TryGetValue("b", out xObj);
				if (xObj != null)
				{
					inObj.B = (byte)(int)xObj;
				}
				temp.TryGetValue("a", out xObj);
				if (xObj != null)
				{
					inObj.A = (byte)(int)xObj;
				}
			}
			return inObj;
		}

		/// <summary>
		/// Channels are floats taken from decimal or int values and are not clamped, so 2 stays 2.
		/// </summary>
		static ColorF ColorFConvert(object fromObj, ColorF inObj)
		{
			var temp = fromObj as System.Collections.Generic.Dictionary<string,object>;
			if (temp != null)
			{
				object xObj;

				temp.TryGetValue("r", out xObj);
				if (xObj != null)
				{
					inObj.R = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

				temp.TryGetValue("g", out xObj);
				if (xObj != null)
				{
					inObj.G = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

				temp.TryGetValue("b", out xObj);
				if (xObj != null)
				{
					inObj.B = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

				temp.TryGetValue("a", out xObj);
				if (xObj != null)
				{
					inObj.A = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

			}
			return inObj;
		}


		/// <summary>
		/// "w" and "h" must be boxed ints, and a missing key keeps the fallback's field.
		/// </summary>
		static Size SizeConvert(object fromObj, Size inObj)
		{
			var temp = fromObj as System.Collections.Generic.Dictionary<string, object>;
			if (temp != null)
			{
				object xObj;
				temp.TryGetValue("w", out xObj);
				if (xObj != null)
				{
					inObj.Width = (int)xObj;
				}
				temp.TryGetValue("h", out xObj);
				if (xObj != null)
				{
					inObj.Height = (int)xObj;
				}
			}
			return inObj;
		}

		/// <summary>
		/// All four keys must be boxed ints. Given {"w": 10} over Width 5, the result has Width 10
		/// and the other fields unchanged.
		/// </summary>
		static Rectangle RectangleConvert(object fromObj, Rectangle inObj)
		{
			var temp = fromObj as System.Collections.Generic.Dictionary<string,object>;
			if (temp != null)
			{
				object xObj;
				temp.TryGetValue("x", out xObj);
				if (xObj != null)
				{
					inObj.X = (int)xObj;
				}
				temp.TryGetValue("y", out xObj);
				if (xObj != null)
				{
					inObj.Y = (int)xObj;
				}
				temp.TryGetValue("w", out xObj);
				if (xObj != null)
				{
					inObj.Width = (int)xObj;
				}
				temp.TryGetValue("h", out xObj);
				if (xObj != null)
				{
					inObj.Height = (int)xObj;
				}

			}
			return inObj;
		}

		/// <summary>
		/// Same keys as RectangleConvert, but each may be a decimal or an int.
		/// </summary>
		static RectangleF RectangleFConvert(object fromObj, RectangleF inObj)
		{
			var temp = fromObj as System.Collections.Generic.Dictionary<string, object>;
			if (temp != null)
			{
				object xObj;

				temp.TryGetValue("x", out xObj);
				if (xObj != null)
				{
					inObj.X = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

				temp.TryGetValue("y", out xObj);
				if (xObj != null)
				{
					inObj.Y = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

				temp.TryGetValue("w", out xObj);
				if (xObj != null)
				{
					inObj.Width = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

				temp.TryGetValue("h", out xObj);
				if (xObj != null)
				{
					inObj.Height = xObj is System.Decimal ? (float)((decimal)xObj) : (int)(xObj);
				}

			}
			return inObj;
		}

		/// <summary>
		/// The input must be a BlendDescriptionResource object, not a dictionary; any other input
		/// returns inObj unchanged.
		/// </summary>
		static Evtero.Graphics.States.BlendDescription BlendDescriptionConvert(object fromObj, Evtero.Graphics.States.BlendDescription inObj)
		{
			var temp = fromObj as BlendDescriptionResource;
			if (temp != null)
			{
				inObj.Enable = temp.Enable;
				inObj.BlendFunction = temp.BlendFunction;
				inObj.SourceBlendFactor = temp.SourceBlendFactor;
				inObj.DestinationBlendFactor = temp.DestinationBlendFactor;
				inObj.ColorWriteMask = temp.ColorWriteMask;
				// With SeparateAlpha off, the alpha function and factors copy the color ones, and
				// the resource's own alpha fields are ignored.
				if(temp.SeparateAlpha)
				{
					inObj.BlendAlphaFunction = temp.BlendAlphaFunction;
					inObj.SourceAlphaBlendFactor = temp.SourceAlphaBlendFactor;
					inObj.DestinationAlphaBlendFactor = temp.DestinationAlphaBlendFactor;
				}
				else
				{
					inObj.BlendAlphaFunction = temp.BlendFunction;
					inObj.SourceAlphaBlendFactor = temp.SourceBlendFactor;
					inObj.DestinationAlphaBlendFactor = temp.DestinationBlendFactor;
				}
			}
			return inObj;
		}

		/// <summary>
		/// Copies the eight stencil fields below from a StencilDescriptionResource; any other input
		/// returns inObj unchanged.
		/// </summary>
		static Evtero.Graphics.States.StencilDescription StencilDescriptionConvert(object fromObj, Evtero.Graphics.States.StencilDescription inObj)
		{
			var temp = fromObj as StencilDescriptionResource;
			if (temp != null)
			{
				inObj.Enable = temp.Enable;
				inObj.ReferenceValue = temp.ReferenceValue;
				inObj.Function = temp.Function;
				inObj.Fail = temp.Fail;
				inObj.Mask = temp.Mask;
				inObj.WriteMask = temp.WriteMask;
				inObj.ZFail = temp.ZFail;
				inObj.ZPass = temp.ZPass;
			}
			return inObj;
		}

		/// <summary>
		/// Only the two filters and the U and V address modes are copied; other fields keep inObj's
		/// values, and other input returns inObj unchanged.
		/// </summary>
		static Evtero.Graphics.States.SamplerDescription SamplerDescriptionConvert(object fromObj, Evtero.Graphics.States.SamplerDescription inObj)
		{
			var temp = fromObj as SamplerDescriptionResource;
			if (temp != null)
			{
				inObj.MinFilter = temp.MinFilter;
				inObj.MagFilter = temp.MagFilter;
				inObj.AddressModeU = temp.AddressModeU;
				inObj.AddressModeV = temp.AddressModeV;
			}
			return inObj;
		}
	}
}
