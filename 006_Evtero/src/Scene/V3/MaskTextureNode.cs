using Evtero.Components;
using Evtero.Content;
using Evtero.Models;


namespace Evtero.Scene.V3
{
public class MaskTextureNode : MaskModelNode
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
/// <summary>
/// Менеджер ресурсов.
/// </summary>
public readonly IContentManager ContentManager;
/// <summary>
/// Имя ресурса текстуры маски.
/// </summary>
public string TextureName;
/// <summary>
/// Создаёт объект.
/// </summary>
/// <param name="game">Объект игры.</param>
/// <param name="manager">Менеджер ресурсов.</param>
/// <param name="capacity">Размер первоначальной ёмкости контейнера.</param>
public MaskTextureNode(Game game, IContentManager manager, int capacity = 0)
: base(game, capacity)
{
ContentManager = manager;
}
protected override void OnInitialize()
{
base.OnInitialize();
// The texture is loaded only when TextureName is non-empty during initialization, so later changes
// need a new initialization.
if (!string.IsNullOrEmpty(TextureName))
MaskModel.MaskTexture = ContentManager.Load<Graphics.Texture2D>(TextureName);
}
protected override void OnDeinitialize()
{
base.OnDeinitialize();
// The texture is cleared after the base deinitialization, so during teardown the mask still refers
// to it.
MaskModel.MaskTexture = null;
}
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<MaskTextureNode, string>("TextureName",
(o, v) => o.TextureName = v, o => o.TextureName, null);
return MaskModelNode.RegisterProperties(map);
}
}
}
