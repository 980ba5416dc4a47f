/*
 * Moves the node by device tilt. Each update, the sine of each attitude angle, scaled by
 * Acceleration, adds to the velocity kept in _speed, which OnInitialize resets to zero. Friction
 * then decays that velocity, and the projected position is clamped to Edge, bouncing off each
 * side. The position is written before base.Update, so the children update from it.
 */
using System;
using Evtero.Components;
using Evtero.Device;
using Evtero.Models;
using Evtero.Utils;


namespace Evtero.Scene.V3
{
/// <summary>
/// Реализация движения по инерции и положению устройства.
/// </summary>
public class AttitudeNode : ContainerNode
{
public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
private readonly IInclenometr _inclenometr;
private Vector2D _speed;
public AttitudeNode(Game game, int capacity = 0)
: base(game, capacity)
{
_inclenometr = game.Platform.Inclenometr;
}
public RectangleF Edge;
/// <summary>
/// Ускорение.
/// </summary>
public Vector2D Acceleration;
/// <summary>
/// Сила трения.
/// </summary>
public Vector2D Friction;
/// <summary>
/// Эластичность. 1 - абсолютно упругий.
/// </summary>
public float Elasticity;
protected override void OnInitialize()
{
_speed = Vector2D.Zero;
base.OnInitialize();
}
public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
{
var time_sec = (float)time.ElapsedTime.TotalSeconds;
var attitude = _inclenometr.OrientedAttitude;
// ускорение
Vector2D intensity = new Vector2D(
MathHelper.Sin(attitude.X) * Acceleration.X,
MathHelper.Sin(attitude.Y) * Acceleration.Y);
// прибавка
Vector2D.Multiply(ref intensity, time_sec, out intensity);
Vector2D.Add(ref _speed, ref intensity, out _speed);
// трение
_speed.X *= (float)Math.Pow(Friction.X, time_sec);
_speed.Y *= (float)Math.Pow(Friction.Y, time_sec);
var expect = Vector2D.Multiply(_speed, time_sec);
// The base position comes from the node's own TransformModel field, not from the transformModel
// argument.
Vector2D.Add(ref expect, ref TransformModel.position, out expect);
// столкновения
if (expect.X < Edge.X)
{
expect.X = Edge.X;
_speed.X = -_speed.X;
// Elasticity scales both components, so a bounce on one axis also damps the other.
Vector2D.Multiply(ref _speed, Elasticity, out _speed);
}
if (expect.Y < Edge.Y)
{
expect.Y = Edge.Y;
_speed.Y = -_speed.Y;
Vector2D.Multiply(ref _speed, Elasticity, out _speed);
}
if (expect.X > Edge.X + Edge.Width)
{
expect.X = Edge.X + Edge.Width;
_speed.X = -_speed.X;
Vector2D.Multiply(ref _speed, Elasticity, out _speed);
}
if (expect.Y > Edge.Y + Edge.Height)
{
expect.Y = Edge.Y + Edge.Height;
_speed.Y = -_speed.Y;
Vector2D.Multiply(ref _speed, Elasticity, out _speed);
}
TransformModel.Position = expect;
base.Update(time, transformModel, customModels);
}
public override PropertyMap GetPropertyMap() { return PropertyMap; }
protected new static PropertyMap RegisterProperties(PropertyMap map)
{
map.Register<AttitudeNode, Vector2D>("Acceleration",
(o, v) => o.Acceleration = v, o => o.Acceleration, default(Vector2D));
map.Register<AttitudeNode, Vector2D>("Friction",
(o, v) => o.Friction = v, o => o.Friction, default(Vector2D));
map.Register<AttitudeNode, float>("Elasticity",
(o, v) => o.Elasticity = v, o => o.Elasticity, 0f);
map.Register<AttitudeNode, RectangleF>("Edge",
(o, v) => o.Edge = v, o => o.Edge, default(RectangleF));
return AbstractNode.RegisterProperties(map);
}
}
}
