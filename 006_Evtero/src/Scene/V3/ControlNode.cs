using System.Collections.Generic;
using Evtero.Actions;
using Evtero.Components;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Models;

namespace Evtero.Scene.V3
{
/// <summary>
/// Управляющий узел с состоянием и множеством команд.
/// </summary>
public class ControlNode : ContainerNode
{
public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());
private ManualFramePulse _framePulse;
private BaseState _stateMachine;
/// <summary>
/// Создание объекта.
/// </summary>
/// <param name="game">Объект игры, на котором создаётся.</param>
/// <param name="capacity">Первоначальный размер ёмкости коллекции дочерних элементов.</param>
public ControlNode(Game game, int capacity = 0)
: base(game, capacity)
{
Actions = new Dictionary<string, AbstractAction>();
}
/// <summary>
/// Фрейм для машины состояния.
/// </summary>
/// <remarks>
/// Лениво создаётся при необходимости автоматически.
/// </remarks>
public IFramePulse FramePulse
{
// The pulse is created only when first read, so a node with no state machine never adds a pulse to
// the pulser pass.
get { return _framePulse ?? (_framePulse = new ManualFramePulse()); }
}
/// <summary>
/// Терминальный автомат.
/// </summary>
/// <remarks>
/// Если не установлен, обработка состояний не производится (event / update)
/// </remarks>
public BaseState StateMachine
{
get { return _stateMachine; }
set
{
_stateMachine = value;
// Assigning a state machine connects it to this node's pulse, which creates the pulse if it is
// missing.
if (_stateMachine != null)
_stateMachine.FramePulse = FramePulse;
}
}
/// <summary>
/// Команды.
/// </summary>
public readonly Dictionary<string, AbstractAction> Actions;
protected override void OnInitialize()
{
base.OnInitialize();
if (StateMachine != null)
StateMachine.Start();
}
public override void RestartStateMachine()
{
if (StateMachine != null)
StateMachine.Restart();
base.RestartStateMachine();
}
public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
{
base.Update(time, transformModel, customModels);
// The pulse is added on every update while it exists; the pass is assumed to handle repeated
// additions.
if (_framePulse != null)
Game.PulserPass.Add(_framePulse);
}
protected override void OnDeinitialize()
{
base.OnDeinitialize();
// Removal is marshalled to the game; _framePulse may be null when no state machine was ever
// assigned.
Game.Marshal(Game.PulserPass.Remove, _framePulse);
}
public override MethodMap GetMethodMap() { return MethodMap; }
protected new static MethodMap RegisterMethods(MethodMap map)
{
// These commands dereference _stateMachine directly, so a state machine must be assigned before
// they are called. The async form sends the event later through the game.
map.Register<ControlNode, string>("SendSMEvent", (node, p) => node._stateMachine.SendEvent(new ParamEvent<string>(p)));
map.Register<ControlNode, string>("SendSMEventAsync", (node, p) => node.Game.MarshalAsync(node._stateMachine.SendEvent, new ParamEvent<string>(p)));
return AbstractNode.RegisterMethods(map);
}
}
}
