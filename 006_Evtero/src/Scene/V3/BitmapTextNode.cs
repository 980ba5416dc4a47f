using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Text;



namespace Evtero.Scene.V3
{
/// <summary>
/// Узел, объединяющий функциональность TextRenderer и BitmapGlyphMap.
/// </summary>
/// <remarks>
/// Если частью сцены частью является узел, который берёт растеризованный текст из TextRenderer и рисует средствами BitmapGlyphMap, то он является экземпляром данного узела.
/// Загрузка шрифта происходит при инициализации и сбрасывается при деинициализации. Имя ресурса шрифта до этого устанавливается через свойство FontName.
/// </remarks>
public class BitmapTextNode : TextRendererNode
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
/// <summary>
/// Менеджер ресурсов.
/// </summary>
public readonly IContentManager ContentManager;
/// <summary>
/// Имя ресурса шрифта.
/// </summary>
public string FontName;
/// <summary>
/// Создаёт объект.
/// </summary>
/// <param name="game">Объект игры.</param>
/// <param name="manager">Менеджер ресурсов.</param>
public BitmapTextNode(Game game, IContentManager manager)
: base(game, new TextLineRenderer())
{
ContentManager = manager;
}
/// <summary>
/// Тип отрисовщика текстовых строк.
/// </summary>
public TextLineRenderer NormalTextLineRenderer
{ get { return (TextLineRenderer)TextLineRenderer; } }
protected override void OnInitialize()
{
base.OnInitialize();
// A missing or empty FontName leaves the glyph map unset; the font is loaded only during
// initialization, so changing FontName afterwards has no effect until the next initialization.
if (!string.IsNullOrEmpty(FontName))
NormalTextLineRenderer.GlyphMap = ContentManager.Load<BitmapGlyphMap>(FontName);
}
protected override void OnDeinitialize()
{
base.OnDeinitialize();
// The glyph map is cleared after the base deinitialization, so the font stays attached while the
// base class tears down.
NormalTextLineRenderer.GlyphMap = null;
}
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<BitmapTextNode, string>("FontName",
(o, v) => o.FontName = v, o => o.FontName, null);
return TextRendererNode.RegisterProperties(map);
}
}
}
