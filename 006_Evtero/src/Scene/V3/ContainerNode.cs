using System;
using System.Collections.Generic;
using Evtero.Components;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V3
{
/// <summary>
/// Контейнерный узел, содержащий другие узлы.
/// </summary>
/// <remarks>
/// Если частью сцены частью является содержащий с с точки зрения логики другие объекты сцены узел, то он является экземпляром данного класса.
/// </remarks>
public class ContainerNode : AbstractNode
{
/// <summary>
/// Контейнер для дочерних элементов.
/// </summary>
private readonly ComponentCollection<AbstractNode> _components;
/// <summary>
/// Дочерние элементы, отсортированные по порядку.
/// </summary>
/// <remarks>
/// При добавлении узлов в данную коллекцию, новые объекты незаметно добавляются в контейнер.
/// При удалении узлов из данной коллекции, объекты незаметно удаляются контейнера.
/// </remarks>
public readonly GameComponentCollection<AbstractNode> SortedChildren;
/// <summary>
/// Фильтры событий.
/// </summary>
public readonly List<IEventFilter> EventFilters;
/// <summary>
/// Дочерний элемент был добавлен в контейнер.
/// </summary>
public event Action<AbstractNode> ComponentAdded
{
add { _components.ComponentAdded += value; }
remove { _components.ComponentAdded -= value; }
}
/// <summary>
/// Дочерний элемент был удалён из контейнера.
/// </summary>
public event Action<AbstractNode, ComponentRemoveMode> ComponentRemoved
{
add { _components.ComponentRemoved += value; }
remove { _components.ComponentRemoved -= value; }
}
/// <summary>
/// Создание объекта.
/// </summary>
/// <param name="game">Объект игры, на котором создаётся.</param>
/// <param name="capacity">Первоначальный размер ёмкости коллекции дочерних элементов.</param>
public ContainerNode(Game game, int capacity = 0)
: base(game)
{
// Children live in _components; SortedChildren is a view over it, so adding through either one
// raises the same handlers.
_components = new ComponentCollection<AbstractNode>(capacity);
SortedChildren = new GameComponentCollection<AbstractNode>(_components);
_components.ComponentAdded += OnChildAdded;
_components.ComponentRemoved += OnChildRemoved;
EventFilters = new List<IEventFilter>();
}
public override void SendEvent(Event e)
{
if (!BlockEvents)
{
var result = true;
// If any filter returns true the event is swallowed, and then neither the children nor this node
// see it.
if (EventFilters.Count > 0)
for (var i = 0; i < EventFilters.Count; i++)
if (EventFilters[i].FilterEvent(this, e))
{
result = false;
break;
}
if (result)
{
// Children get the event before this node does, so a child that accepts the event can stop it from
// reaching the parent's handlers.
ProceedToChildren(e);
base.SendEvent(e);
}
}
}
/// <summary>
/// Перенаправить событие дочерним узлам.
/// </summary>
/// <param name="e">Событие.</param>
protected virtual void ProceedToChildren(Event e)
{
var components = SortedChildren.VisibleComponents;
var collection = components.Collection;
// The loop runs in reverse draw order, so the topmost visible child gets the event first, and the
// loop stops as soon as a child accepts it.
for (var i = components.Count - 1; i >= 0; i--)
{
collection[i].SendEvent(e);
if (e.IsAccepted)
break;
}
}
protected override void OnInitialize()
{
// The base class is initialized before the children and deinitialized after them, so children
// always run inside an initialized parent.
base.OnInitialize();
var children = _components.All;
for (var i = 0; i < children.Count; i++)
children[i].Initialize();
}
protected override void OnDeinitialize()
{
var children = _components.All;
for (var i = 0; i < children.Count; i++)
children[i].Deinitialize();
base.OnDeinitialize();
}
public override void RestartStateMachine()
{
var children = _components.All;
for (var i = 0; i < children.Count; i++)
children[i].RestartStateMachine();
}
public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
{
// Children get TransformModel, the property, and not the incoming parameter, so they inherit this
// node's own transform.
base.Update(time, transformModel, customModels);
var components = SortedChildren.ActiveComponents;
var collection = components.Collection;
for (var i = 0; i < components.Count; i++)
collection[i].Update(time, TransformModel, customModels);
}
public override void Draw(GameTime time, RenderSupport renderSupport)
{
var components = SortedChildren.VisibleComponents;
var collection = components.Collection;
for (var i = 0; i < components.Count; i++)
collection[i].Draw(time, renderSupport);
}
/// <summary>
/// Дочерние узлы.
/// </summary>
public override IReadOnlyList<AbstractNode> Children { get { return _components.All; } }
/// <summary>
/// Добавить дочерний узел.
/// </summary>
/// <param name="child">Дочерний узел, который требуется добавить.</param>
public void AddChild(AbstractNode child)
{ _components.Add(child); }
/// <summary>
/// Удалить дочерний узел.
/// </summary>
/// <param name="child">Дочерний узел, которого требуется удалить.</param>
/// <param name="mode">Режим удаления.</param>
public void RemoveChild(AbstractNode child, ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
{ _components.Remove(child, mode); }
/// <summary>
/// Удалить все дочерние узлы.
/// </summary>
/// <param name="mode">Режим удаления.</param>
public void RemoveAllChildren(ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
{ _components.RemoveAll(mode); }
/// <summary>
/// Обработка добавления дочернего узла в коллекцию.
/// </summary>
/// <param name="node">Добавленный узел.</param>
protected virtual void OnChildAdded(AbstractNode node)
{
node.Parent = this;
// A child added to a container that is already initialized is initialized at once; before
// initialization, OnInitialize initializes it later.
if (IsInitialized)
node.Initialize();
}
/// <summary>
/// Обработка удаления дочернего узла из коллекции.
/// </summary>
/// <param name="node">Удалённый узел.</param>
/// <param name="mode">Режим удаления.</param>
protected virtual void OnChildRemoved(AbstractNode node, ComponentRemoveMode mode)
{
node.Parent = null;
// Deinitialize mode deinitializes the child only when the container itself is initialized; Dispose
// mode disposes it. Any other mode just detaches the child.
if (IsInitialized && mode == ComponentRemoveMode.Deinitialize)
node.Deinitialize();
if (mode == ComponentRemoveMode.Dispose)
node.Dispose();
}
/// <summary>
/// Освобождение неуправляемых и по необходимости управляемых контейнером ресурсов.
/// </summary>
/// <param name="disposing">В значении "истина" производится освобождение управляемых и неуправляемых ресурсов. В значении "ложь" - только неуправляемых.</param>
protected override void Dispose(bool disposing)
{
if (disposing)
{
// Only managed disposal walks the children.
var children = _components.All;
for (var i = 0; i < children.Count; i++)
children[i].Dispose();
}
base.Dispose(disposing);
}
}
}
