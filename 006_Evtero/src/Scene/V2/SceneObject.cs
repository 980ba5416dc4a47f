/*
 * Defines a node of a scene tree: each node owns its children through a component collection, and
 * the sorted view of that collection drives updating, drawing and event routing. Update runs
 * top-down, combining each parent's world transform, colour correction and custom models into the
 * child's own. Draw pushes this node's batch states only when a state bit is set, then draws
 * children with negative draw order, then itself, then the rest. Events go through the node's
 * filters, then to children from last to first, then to the node's own dispatch if nothing
 * accepted them. Static property and method maps expose named setters, getters and calls for this
 * type on top of GameComponent's.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Dev;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Graphics.States;
using Evtero.Models;

namespace Evtero.Scene.V2
{
	public class SceneObject : GameComponent, IEventListener
	{
		/// <summary>
		/// Custom model collection useful as argument or return collection value.
		/// </summary>
		public static readonly AbstractModel[] EmptyModelCollection = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
		/// <summary>
		/// Static initialisers run in text order, so EmptyModelCollection exists before these maps
		/// are built once per type.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());
		public static readonly MethodMap MethodMap = RegisterMethods (new MethodMap ());

		/// <summary>
		/// Owns the children; the two forwarding events below and SortedChildren all sit on this
		/// one collection.
		/// </summary>
		private readonly ComponentCollection<SceneObject> _components;

		public event Action<SceneObject> ComponentAdded
		{
			add { _components.ComponentAdded += value; }
			remove { _components.ComponentAdded -= value; }
		}

		public event Action<SceneObject, ComponentRemoveMode> ComponentRemoved
		{
			add { _components.ComponentRemoved += value; }
			remove { _components.ComponentRemoved -= value; }
		}

		/// <summary>
		/// Created lazily by FramePulse, added to Game.PulserPass on every Update while non-null,
		/// and removed again on deinitialisation.
		/// </summary>
		protected IManualFramePulse Pulser;
		/// <summary>
		/// Sorted view over _components; Update reads its ActiveComponents, while Draw and event
		/// routing read its VisibleComponents.
		/// </summary>
		public readonly GameComponentCollection<SceneObject> SortedChildren;

		/// <summary>
		/// One bit per batch state held by this node; Draw pushes states only when at least one bit
		/// is set.
		/// </summary>
		[Flags]
		protected enum States
		{
			BlendState = 1,
			SamplerState = 1 << 1,
			RasterContext = 1 << 2,
			StencilState = 1 << 3,
			ProjectionState = 1 << 4,
			/// <summary>
			/// Effect has its own bit, independent of the ProjectionState bit.
			/// </summary>
			Effect = 1 << 5
		}

		/// <summary>
		/// Result of ProcessCustomModels from the last Update; it is passed to children and bound
		/// to the effect in Draw.
		/// </summary>
		protected AbstractModel[] ProcessedCustomModels = EmptyModelCollection;

		/// <summary>
		/// Checked in list order by SendEvent; the first filter that returns true stops the event
		/// for this whole subtree, including this node's own dispatch.
		/// </summary>
		public readonly List<IEventFilter> EventFilters;
		public readonly TransformModel TransformModel;
		public readonly ColorCorrectionModel ColorCorrectionModel;

		/// <summary>
		/// Created on first read of Actions; HaveActions tests it without creating it.
		/// </summary>
		private Dictionary<string, AbstractIntervalAction> _actionDictionary;
		private BaseState _stateMachine;

		private ProjectionState _projectionState;
		private BlendState _blendState;
		private SamplerState _samplerState;
		private RasterizerContext _rasterContext;
		private StencilState _stencilState;
		private Effect _effect;

		private SceneObject _parent;

		protected States StatesFlags;

		public bool IsTouchable;
		public Rectangle TouchableArea;

		public Rectangle BoundingRect;

		public event Action<Effect> EffectChanged;

		public event Action<SceneObject, AbstractTouchEvent> TouchEvent;

		public override PropertyMap GetPropertyMap ()
		{
			return PropertyMap;
		}

		public override MethodMap GetMethodMap ()
		{
			return MethodMap;
		}

		/// <summary>
		/// Each entry is name, setter, getter and default value. Colour-correction defaults come
		/// from ColorCorrectionModel.Identity cast to float, Scale defaults to Vector2D.One and
		/// Color to white; the rest use zero values or false.
		/// </summary>
		protected static PropertyMap RegisterProperties (PropertyMap map)
		{
			map.Register ("Brightness",
				(SceneObject o, float v) => o.ColorCorrectionModel.Brightness = v,
				o => o.ColorCorrectionModel.brightness,
				(float)ColorCorrectionModel.Identity.Brightness);
			map.Register ("ColorOffset",
				(SceneObject o, ColorF v) => o.ColorCorrectionModel.ColorOffset = v,
				o => o.ColorCorrectionModel.colorOffset,
				default(ColorF));
			map.Register ("Contrast",
				(SceneObject o, float v) => o.ColorCorrectionModel.Contrast = v,
				o => o.ColorCorrectionModel.contrast,
				(float)ColorCorrectionModel.Identity.Contrast);
			map.Register ("Saturation",
				(SceneObject o, float v) => o.ColorCorrectionModel.Saturation = v,
				o => o.ColorCorrectionModel.saturation,
				(float)ColorCorrectionModel.Identity.Saturation);
			map.Register ("Hue",
				(SceneObject o, float v) => o.ColorCorrectionModel.Hue = v,
				o => o.ColorCorrectionModel.hue,
				(float)ColorCorrectionModel.Identity.Hue);

			map.Register ("Angle", (SceneObject o, float v) => o.TransformModel.Angle = v, o => o.TransformModel.Angle, 0f);
			map.Register ("Color", (SceneObject o, Color v) => o.TransformModel.Color = v, o => o.TransformModel.color, Color.White);
			map.Register ("Origin",
				(SceneObject o, Vector2D v) => o.TransformModel.Origin = v,
				o => o.TransformModel.origin,
				default(Vector2D));
			map.Register ("Position",
				(SceneObject o, Vector2D v) => o.TransformModel.Position = v,
				o => o.TransformModel.position,
				default(Vector2D));
			map.Register ("Scale", (SceneObject o, Vector2D v) => o.TransformModel.Scale = v, o => o.TransformModel.scale, Vector2D.One);
			map.Register ("Skew",
				(SceneObject o, Vector2D v) => o.TransformModel.Skew = v,
				o => o.TransformModel.skew,
				default(Vector2D));

			map.Register ("Bounds", (SceneObject o, Rectangle v) => o.BoundingRect = v, o => o.BoundingRect, default(Rectangle));
			// Bounds and Size share BoundingRect, so setting Size changes only width and height
			// and keeps X and Y.
			map.Register ("Size", (SceneObject o, Size v) => o.Size = v, o => o.Size, default(Size));

			map.Register ("TouchArea", (SceneObject o, Rectangle v) => o.TouchableArea = v, o => o.TouchableArea, default(Rectangle));
			map.Register ("Touchable", (SceneObject o, bool v) => o.IsTouchable = v, o => o.IsTouchable, false);

			// Appends the inherited GameComponent entries to the same map and returns it.
			return GameComponent.RegisterProperties (map);
		}

		protected static MethodMap RegisterMethods (MethodMap map)
		{
			// Each call wraps the string argument in a ParamEvent<string>; the Async variants hand
			// the send to Game.MarshalAsync instead of running it now.
			map.Register ("SendEvent", (SceneObject node, string p) => node.SendEvent (new ParamEvent<string> (p)));
			map.Register ("SendEventAsync", (SceneObject node, string p) => node.Game.MarshalAsync (node.SendEvent, new ParamEvent<string> (p)));
			// The state-machine variants reach _stateMachine directly, so they expect StateMachine
			// to have been set.
			map.Register ("SendSMEvent", (SceneObject node, string p) => node._stateMachine.SendEvent (new ParamEvent<string> (p)));
			map.Register ("SendSMEventAsync",
				(SceneObject node, string p) => node.Game.MarshalAsync (node._stateMachine.SendEvent, new ParamEvent<string> (p)));

			return GameComponent.RegisterMethods (map);
		}

		public SceneObject (Game game) : base (game)
		{
			// The collection starts with capacity 0; subscribing OnChildAdded and OnChildRemoved
			// here is what keeps Parent links and child initialisation in step with the
			// collection.
			_components = new ComponentCollection<SceneObject> (0);
			SortedChildren = new GameComponentCollection<SceneObject> (_components);
			_components.ComponentAdded += OnChildAdded;
			_components.ComponentRemoved += OnChildRemoved;

			TransformModel = new TransformModel ();
			ColorCorrectionModel = new ColorCorrectionModel ();

			EventFilters = new List<IEventFilter> ();
			// Zero flags make Draw skip the state push until some state is assigned.
			StatesFlags = 0;
		}

		public Size Size
		{
			// Size is not stored separately; it reads and writes the width and height of
			// BoundingRect.
			get { return BoundingRect.Size; }
			set
			{
				BoundingRect.Width = value.Width;
				BoundingRect.Height = value.Height;
			}
		}

		public IFramePulse FramePulse
		{
			// Creates the ManualFramePulse on first access and stores it in Pulser, which is what
			// makes Update start adding it to PulserPass.
			get { return Pulser ?? (Pulser = new ManualFramePulse ()); }
		}

		/// <summary>
		/// Transform input position into local rectangle and check intersection.
		/// </summary>
		/// <returns><c>true</c> if intersection founded, otherwise <c>false</c>.</returns>
		/// <param name="point">Point.</param>
		/// <param name="localRect">Local rectangle.</param>
		public bool IsInPoint (Point point, Rectangle localRect)
		{
			// Moves the point into local space: it subtracts the world position, applies the
			// inverse world transform, then adds the origin. Example: world position (100,50),
			// identity transform, origin (0,0), point (110,60) gives (10,10), which lies inside
			// (0,0,20,20). With a uniform scale of 2, the same point maps to (5,5).
			var isIntersection = false;
			var transform = TransformModel.worldTransform;

			// A zero determinant (for example a scale of 0) has no inverse, so the method returns
			// false without testing.
			if (transform.Determinant () != 0) {
				var posVector = new Vector2D (point);
				posVector = new Vector2D (
					posVector.X - TransformModel.worldPosition.X,
					posVector.Y - TransformModel.worldPosition.Y);

				Matrix2D.Invert (transform.Determinant (), ref transform, out transform);
				Matrix2D.Multiply (ref transform, ref posVector, out posVector);

				posVector += TransformModel.origin;
				// The int casts truncate toward zero, so a local X of -0.5 is tested as 0.
				isIntersection = localRect.Contains ((int)posVector.X, (int)posVector.Y);
			}

			return isIntersection;
		}

		/// <summary>
		/// Transforms the world coordinates to the local.
		/// </summary>
		/// <returns>The world to local.</returns>
		/// <param name="worldPos">World position.</param>
		public Vector2D TransformWorldToLocal (Vector2D worldPos)
		{
			// Uses this node's cached world parameters from the last Update; the Calculate
			// variants below rebuild them from the root instead.
			return TransformModel.InvertTransformVector (worldPos);
		}
		/// <summary>
		/// Transforms the local coordinates to the world.
		/// </summary>
		/// <returns>The local to world coords.</returns>
		/// <param name="localPos">Local position.</param>
		public Vector2D TransformLocalToWorld (Vector2D localPos)
		{
			// Applies the parent's transform, not this node's own; a node without a parent returns
			// the input unchanged.
			var worldPos = localPos;
			if (Parent != null) {
				worldPos = Parent.TransformModel.TransformVector (localPos);
			}

			return worldPos;
		}

		/// <summary>
		/// Calculates the world to local transformation matrix depending on the inheritance tree.
		/// </summary>
		/// <returns>The world to local.</returns>
		/// <param name="worldPos">World position.</param>
		public Vector2D CalculateWorldToLocal (Vector2D worldPos)
		{
			// Rebuilds the whole chain from the root on each call, so the cost grows with depth,
			// but the result does not depend on Update having run.
			return CalculateTransformModel ().InvertTransformVector (worldPos);
		}
		/// <summary>
		/// Calculates the local to world transformation matrix depending on the inheritance tree.
		/// </summary>
		/// <returns>The local to world.</returns>
		/// <param name="localPos">Local position.</param>
		public Vector2D CalculateLocalToWorld (Vector2D localPos)
		{
			return CalculateTransformModel ().TransformVector (localPos);
		}

		/// <summary>
		/// Calculates the transform model from the input parameter and *this*.
		/// </summary>
		/// <returns>The transform model.</returns>
		/// <param name="model">Model to start from calculation.</param>
		public TransformModel CalculateTransformModel (TransformModel model)
		{
			// Combines the passed model with this node's recomputed world model; the argument
			// itself is changed and returned.
			var thisModel = CalculateTransformModel ();

			model.CalculateWorldParams (thisModel);

			return model;
		}
		/// <summary>
		/// Calculates the transform model through the path from the Root to the *this*.
		/// </summary>
		/// <returns>The transform model.</returns>
		public virtual TransformModel CalculateTransformModel ()
		{
			// Works on a copy, so recomputing never alters the live TransformModel; recursion
			// climbs to the root, which combines with Identity.
			var ownModel = new TransformModel (TransformModel);
			var parentModel = TransformModel.Identity;
			if (Parent != null) {
				parentModel = Parent.CalculateTransformModel ();
			}

			ownModel.CalculateWorldParams (parentModel);

			return ownModel;
		}

		/// <summary>
		/// Sent by the parent when its hidden and has BlockEvents == true
		/// </summary>
		/// <remarks>Need for recursive propagation RemoveAll etc.</remarks>
		public bool BlockEvents { get; set; }
		public void SendEvent (Event e)
		{
			// BlockEvents is set through the Hidden setter, so a hidden node drops the event for
			// its whole subtree.
			if (!BlockEvents) {
				var propagateToChild = true;
				if (EventFilters.Count > 0) {
					var count = EventFilters.Count;
					for (var i = 0; i < count; i++) {
						if (EventFilters [i].FilterEvent (this, e)) {
							propagateToChild = false;
							break;
						}
					}
				}

				// Children see the event before this node, and this node dispatches it only if no
				// child accepted it.
				if (propagateToChild) {
					ProceedToChildren (e);

					if (!e.IsAccepted) {
						DispatchEvent (e);
					}
				}
			}
		}

		/// <summary>
		/// Bubbles upward: each node dispatches unless the event is already accepted, and then
		/// always calls its parent, so the walk reaches the root even after acceptance.
		/// </summary>
		public virtual void ProcessEvent (Event e)
		{
			if (!e.IsAccepted) {
				DispatchEvent (e);
			}

			if (Parent != null) {
				Parent.ProcessEvent (e);
			}
		}

		protected virtual void ProceedToChildren (Event e)
		{
			// Only visible children take part; Draw draws this array in index order, so iterating
			// from the end reaches the child drawn last first.
			var activeChildren = SortedChildren.VisibleComponents;
			var childrenArray = activeChildren.Collection;
			var childrenCount = activeChildren.Count;
			for (var i = childrenCount - 1; i >= 0; i--) {
				childrenArray [i].SendEvent (e);
				// The first child that accepts ends the loop, so earlier siblings never see the
				// event.
				if (e.IsAccepted) {
					break;
				}
			}
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

			// Marks every local transform part dirty so that the next world calculation recomputes
			// them.
			TransformModel.Dirty = TransformModel.TransformChanges.Position | TransformModel.TransformChanges.Scale |
				TransformModel.TransformChanges.Skew | TransformModel.TransformChanges.Angle;

			// Children added before this node was initialised were skipped by OnChildAdded, so
			// they are initialised here; the state machine starts only after all children.
			for (int count = _components.All.Count, i = 0; i < count; i++) {
				_components.All [i].Initialize ();
			}

			if (StateMachine != null) {
				StateMachine.Start ();
			}
		}

		protected override void OnDeinitialize ()
		{
			// The pulser removal is marshalled through Game rather than done at once; children are
			// deinitialised before the base class.
			Game.Marshal (Game.PulserPass.Remove, Pulser);

			for (int count = _components.All.Count, i = 0; i < count; i++) {
				_components.All [i].Deinitialize ();
			}

			base.OnDeinitialize ();
		}

		protected override void OnActiveChanged ()
		{
			// Activation changes and parent changes reset the transform the same way: all local
			// parts become dirty and the world-dirty set is cleared.
			TransformModel.Dirty = TransformModel.TransformChanges.Position | TransformModel.TransformChanges.Scale |
				TransformModel.TransformChanges.Skew | TransformModel.TransformChanges.Angle;
			TransformModel.WorldDirty = TransformModel.TransformChanges.None;
			base.OnActiveChanged ();
		}

		protected virtual void OnParentChanged ()
		{
			TransformModel.Dirty = TransformModel.TransformChanges.Position | TransformModel.TransformChanges.Scale |
				TransformModel.TransformChanges.Skew | TransformModel.TransformChanges.Angle;
			TransformModel.WorldDirty = TransformModel.TransformChanges.None;
		}

		public virtual void RestartStateMachine ()
		{
			// Restarts this node's machine, then recurses through All children, inactive ones
			// included.
			if (StateMachine != null) {
				StateMachine.Restart ();
			}

			var localChildren = _components.All;
			for (var i = 0; i < localChildren.Count; i++) {
				var child = localChildren [i];
				child.RestartStateMachine ();
			}
		}

		/// <summary>
		/// Hide this instance. When set Hidden = true, this instance will block event propagation, 
		/// but not remove from responders list.
		/// </summary>
		/// <remarks>For RemoveAll etc usage!</remarks>
		/// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
		public override bool Hidden
		{
			// Reads true only when both BlockEvents and the base Hidden flag are set; the setter
			// always writes both.
			get { return BlockEvents && base.Hidden; }
			set
			{
				BlockEvents = value;
				base.Hidden = value;
			}
		}

		public sealed override void Update (GameTime time)
		{
			// Root entry point: the tree starts from identity transform and colour models and the
			// shared empty model array.
			Update (time, TransformModel.Identity, ColorCorrectionModel.Identity, EmptyModelCollection);
		}

		public virtual void Update (GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
		{
			// World values come from the parent's already-updated models, which is why children
			// are updated after this line and never before.
			TransformModel.CalculateWorldParams (transformModel);
			ColorCorrectionModel.CalculateWorldParams (colorModel);

			if (Pulser != null) {
				Game.PulserPass.Add (Pulser);
			}

			// Runs before the child loop so that children inherit the processed models, not the
			// raw input.
			ProcessedCustomModels = ProcessCustomModels(customModels);

			var activeChildren = SortedChildren.ActiveComponents;
			var childrenCount = activeChildren.Count;
			var childrenArray = activeChildren.Collection;
			// Only active children are updated; inactive subtrees keep their last world values.
			for (var i = 0; i < childrenCount; i++) {
				childrenArray[i].Update (time, TransformModel, ColorCorrectionModel, ProcessedCustomModels);
			}
		}


		protected virtual AbstractModel[] ProcessCustomModels (AbstractModel[] customModels)
		{
			// Hook for subclasses; the default passes the incoming array through unchanged.
			return customModels;
		}

		/// <summary>
		/// Indexer, analogue of <see cref="BfSearch"/> method.
		/// Access to children.
		/// </summary>
		/// <param name="id">get child by id</param>
		public SceneObject this [string id]
		{
			get
			{
				// Uses the depth-first FindById, and this node itself can match.
				return FindById (id);
			}
		}

		/// <summary>
		/// <see cref="FindById"/>
		/// </summary>
		/// <returns>The found object.</returns>
		/// <param name="id">Identifier.</param>
		public SceneObject BfSearch (string id)
		{
			// Level-order search starting at this node itself; it walks All children at each level
			// and returns null when no Id matches.
			SceneObject result = null;
			var queue = new Queue<SceneObject> ();
			queue.Enqueue (this);

			while (queue.Count > 0) {
				var gChild = queue.Dequeue ();
				if (gChild.Id == id) {
					result = gChild;
					break;
				}

				var children = gChild._components.All;
				for (int count = children.Count, i = 0; i < count; i++) {
					queue.Enqueue (children[i]);
				}
			}

			return result;
		}

		/// <summary>
		/// <see cref="FindById"/>
		/// </summary>
		/// <returns>The found object.</returns>
		/// <param name="id">Identifier.</param>
		/// <typeparam name="T">Type of the object to search.</typeparam>
		public T BfSearch<T> (string id) where T : class
		{
			// Takes the first node with a matching Id, whatever its type, and then casts it; if
			// that node is not a T the result is null even when a deeper T has the same Id.
			return BfSearch (id) as T;
		}

		/// <summary>
		/// Search object with particular <c>Id</c> and <c>T</c> type starting from <c>this</c>. 
		/// Use DFS method.
		/// </summary>
		/// <returns>founded object (if it exist, otherwise default(T))</returns>
		/// <param name="id">object id</param>
		/// <typeparam name="T">object type</typeparam>
		public T FindById<T> (string id) where T : class
		{
			// Pre-order depth-first search: a node matches only when both Id and type fit, and the
			// first match in child order wins.
			if (Id == id && this is T) {
				return this as T;
			}

			T result = default(T);

			var children = _components.All;
			for (int count = children.Count, i = 0; i < count; i++) {
				var gChild = children [i];

				result = gChild.FindById<T> (id);
				if (result != null) {
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// <see cref="FindById{T}"/> with type argument set to <c>SceneObject</c>
		/// </summary>
		/// <returns>The by identifier.</returns>
		/// <param name="id">Identifier.</param>
		public SceneObject FindById (string id)
		{
			return FindById<SceneObject> (id);
		}

		/// <summary>
		/// Search all object with particular <c>Id</c> and <c>T</c> type starting from <c>this</c>. 
		/// Use DFS method, returns list of object.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <typeparam name="T">Type of the object to search.</typeparam>
		public List<T> FindAllById<T> (string id) where T : class
		{
			// Collects every match into a new list, which is empty when nothing matches.
			var list = new List<T> ();
			FindAllById (id, list);
			return list;
		}

		public void FindAllById<T> (string id, ICollection<T> collection) where T : class
		{
			// Appends to the given collection without clearing it, visiting nodes in pre-order.
			if (Id == id && this is T) {
				collection.Add (this as T);
			}

			var localChildren = _components.All;
			for (int count = localChildren.Count, i = 0; i < count; i++) {
				var gChild = localChildren [i];

				gChild.FindAllById (id, collection);
			}
		}

		/// <summary>
		/// Search all object with type <c>T</c> starting from <c>this</c> DFS method. Returns list of object.
		/// </summary>
		/// <returns>list of all objects with assignable type from <c>T</c>
		/// , empty collection if nothing found</returns>
		/// <typeparam name="T">object type</typeparam>
		public List<T> FindByType<T> () where T : class
		{
			var list = new List<T> ();
			FindByType (list);
			return list;
		}

		public void FindByType<T> (ICollection<T> collection) where T : class
		{
			// Adds every node assignable to T, this node included, in pre-order, appending to what
			// the collection already holds.
			if (this is T) {
				collection.Add (this as T);
			}

			var localChildren = _components.All;
			for (int count = localChildren.Count, i = 0; i < count; i++) {
				var child = localChildren [i];

				child.FindByType (collection);
			}
		}


		public SceneObject Root
		{
			get
			{
				var root = this;
				// Follows Parent links upward; a node without a parent is its own root.
				while (root.Parent != null) {
					root = root.Parent;
				}
				return root;
			}
		}


		/// <summary>
		/// With the Conditional attribute, calls to this method and their argument evaluation
		/// disappear from non-DEBUG builds.
		/// </summary>
		[Conditional("DEBUG")]
		public void ConditionalDebugVerifyParent ()
		{
			if (Parent != null) {
				throw new InvalidOperationException ("SceneObject already has Parent");
			}
		}

		public SceneObject Parent
		{
			get { return _parent; }
			internal set
			{
				// Every assignment, including the same value or null, resets the transform dirty
				// state through OnParentChanged.
				_parent = value;
				OnParentChanged ();
			}
		}

		public IReadOnlyList<SceneObject> Children { get { return _components.All; } }

		public void AddChild (SceneObject child)
		{
			// OnChildAdded, subscribed in the constructor, is what sets the child's Parent and
			// initialises it.
			_components.Add (child);
		}

		public void RemoveChild (SceneObject child, ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
		{
			_components.Remove (child, mode);
		}

		public void RemoveAllChildren (ComponentRemoveMode mode = ComponentRemoveMode.Deinitialize)
		{
			_components.RemoveAll (mode);
		}

		protected virtual void OnChildAdded (SceneObject node)
		{
			// A child is initialised here only if this node is already initialised; otherwise
			// OnInitialize does it later.
			node.Parent = this;

			if (IsInitialized) {
				node.Initialize ();
			}
		}

		protected virtual void OnChildRemoved (SceneObject node, ComponentRemoveMode mode)
		{
			// The parent link is always cleared. Deinitialize mode deinitialises an initialised
			// child, Dispose mode disposes it, and any other mode only detaches it.
			node.Parent = null;
			if (IsInitialized && mode == ComponentRemoveMode.Deinitialize) {
				node.Deinitialize ();
			}
			if (mode == ComponentRemoveMode.Dispose) {
				node.Dispose ();
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				// When disposing is true, every child in All is disposed recursively before the
				// base dispose; the children stay in the collection.
				var localChildren = _components.All;
				for (int count = localChildren.Count, i = 0; i < count; i++) {
					var child = localChildren [i];

					child.Dispose ();
				}


			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Shortcut for set Batch levels. Possible types: <see cref="BlendState"/>, <see cref="SamplerState"/>, <see cref="RasterizerContext"/>
		/// <see cref="StencilState"/>
		/// </summary>
		/// <value>The state of the sprite batch.</value>
		public object SpriteBatchStates
		{
			set
			{
				// The value is tested against each type in turn and the first match is stored with
				// its flag set. This setter only sets: null or any other type is ignored and no
				// bit is ever cleared here.
				var blendState = value as BlendState;
				if (blendState != null) {
					_blendState = blendState;
					StatesFlags |= States.BlendState;

					return;
				}

				var samplerState = value as SamplerState;
				if (samplerState != null) {
					_samplerState = samplerState;
					StatesFlags |= States.SamplerState;

					return;
				}

				var context = value as RasterizerContext;
				if (context != null) {
					_rasterContext = context;
					StatesFlags |= States.RasterContext;

					return;
				}

				var stencilState = value as StencilState;
				if (stencilState != null) {
					_stencilState = stencilState;
					StatesFlags |= States.StencilState;
				}
			}
		}

		/// <summary>
		/// The projection state.
		/// </summary>
		/// <value>The state of the projection.</value>
		public ProjectionState ProjectionState
		{
			get
			{
				return _projectionState;
			}
			set
			{
				// Each state property works the same way: a non-null value sets its bit and null
				// clears it, so StatesFlags tracks which fields Draw should treat as active.
				_projectionState = value;

				if (value != null) {
					StatesFlags |= States.ProjectionState;
				} else {
					StatesFlags &= ~States.ProjectionState;
				}
			}
		}

		/// <summary>
		/// The blend state.
		/// </summary>
		/// <value>The state of the blend.</value>
		public BlendState BlendState
		{
			get { return _blendState; }
			set
			{
				_blendState = value;

				if (value != null) {
					StatesFlags |= States.BlendState;
				} else {
					StatesFlags &= ~States.BlendState;
				}
			}
		}

		public SamplerState SamplerState
		{
			get { return _samplerState; }
			set
			{
				_samplerState = value;

				if (value != null) {
					StatesFlags |= States.SamplerState;
				} else {
					StatesFlags &= ~States.SamplerState;
				}
			}
		}

		public RasterizerContext RasterizerContext
		{
			get { return _rasterContext; }
			set
			{
				_rasterContext = value;

				if (value != null) {
					StatesFlags |= States.RasterContext;
				} else {
					StatesFlags &= ~States.RasterContext;
				}
			}
		}

		public StencilState StencilState
		{
			get { return _stencilState; }
			set
			{
				_stencilState = value;

				if (value != null) {
					StatesFlags |= States.StencilState;
				} else {
					StatesFlags &= ~States.StencilState;
				}
			}
		}

		public Effect Effect
		{
			get { return _effect; }
			set
			{
				// Only a real change updates the flag and raises EffectChanged, and the event also
				// fires with null when the effect is removed.
				if (_effect != value) {
					_effect = value;

					if (value != null) {
						StatesFlags |= States.Effect;
					} else {
						StatesFlags &= ~States.Effect;
					}
					if (EffectChanged != null) {
						EffectChanged (_effect);
					}
				}
			}
		}

		public bool HaveActions { get { return _actionDictionary != null; } }

		public Dictionary<string, AbstractIntervalAction> Actions
		{
			// Created on first read, so reading Actions makes HaveActions true.
			get { return _actionDictionary ?? (_actionDictionary = new Dictionary<string, AbstractIntervalAction> ()); }
		}

		public BaseState StateMachine
		{
			get { return _stateMachine; }
			set
			{
				_stateMachine = value;
				if (_stateMachine != null) {
					// Reading FramePulse here creates the pulser, so assigning a state machine
					// also makes Update add the pulser to PulserPass.
					_stateMachine.FramePulse = FramePulse;
				}
			}
		}

		public bool IsInPoint (Point point)
		{
			// TouchableArea is tested in this node's local coordinates, after IsInPoint's inverse
			// transform.
			return IsInPoint (point, TouchableArea);
		}

		//Overridable
		public virtual void DispatchEvent (Event e)
		{
			// Only touchable nodes react, and only to touch events whose location falls inside
			// TouchableArea.
			if (IsTouchable) {
				var touchEvent = e as AbstractTouchEvent;
				if (touchEvent != null && IsInPoint (touchEvent.Touch.Location)) {
					OnTouch (touchEvent);
				}
			}
		}

		protected virtual void OnTouch (AbstractTouchEvent e)
		{
			// Only TouchEvent and UpEvent are accepted here; other touch events stay unaccepted so
			// propagation continues, but the TouchEvent handlers are raised for all of them.
			if (e is TouchEvent || e is UpEvent) {
				e.Accept ();
			}

			DoTouchEvent (e);
		}

		protected void DoTouchEvent (AbstractTouchEvent ev)
		{
			if (TouchEvent != null) {
				TouchEvent (this, ev);
			}
		}


		public override void Draw (GameTime time, RenderSupport renderSupport)
		{
			if (StatesFlags != 0) {
				if (_effect != null) {
					// The colour-correction slot is filled with this node's model so the binder
					// sees it together with the custom models.
					ProcessedCustomModels [ColorCorrectionModel.IntType] = ColorCorrectionModel;
					ModelEffectBinder.DefaultModelEffectBinder.ApplyModelsToEffect (ProcessedCustomModels, _effect);
				}

				// All six fields are pushed, null ones included, and they are popped after the
				// whole subtree is drawn, so children draw under this node's states.
				renderSupport.BatchStateManager.PushStates (_blendState, _samplerState, _rasterContext, _stencilState, _projectionState, _effect);
				DrawInOrder (time, renderSupport);
				renderSupport.BatchStateManager.PopStates ();
			} else {
				DrawInOrder (time, renderSupport);
			}
		}

		protected virtual void DrawInOrder (GameTime time, RenderSupport renderSupport)
		{
			// The first loop stops at the first child with DrawOrder >= 0, so the split holds only
			// when the list is ordered by DrawOrder. Example: orders -2, -1, 0, 3 draw as -2, -1,
			// this node, 0, 3.
			Components<SceneObject> visibleChildren = SortedChildren.VisibleComponents;
			if (visibleChildren.Count > 0) {
				var array = visibleChildren.Collection;
				var i = 0;
				for (; i < visibleChildren.Count; i++) {
					var child = array [i];
					if (child.DrawOrder >= 0) {
						break;
					}
					child.Draw (time, renderSupport);
				}

				DrawSelf (time, renderSupport);

				for (; i < visibleChildren.Count; i++) {
					array [i].Draw (time, renderSupport);
				}
			} else {
				// With no visible children only the node itself is drawn.
				DrawSelf (time, renderSupport);
			}
		}

		protected virtual void DrawSelf (GameTime time, RenderSupport renderSupport)
		{
			//nothing
		}

		[Conditional ("DEBUG")]
		private void DebugDraw (QuadBatch quadBatch, object obj)
		{
			if (DebugOptions.TargetObject != null) {
				var targetObj = obj;
				var debuggerObj = DebugOptions.TargetObject;
			}
		}

		[Conditional ("DEBUG")]
		private void DebugDrawTouchArea (QuadBatch quadBatch)
		{
			if (!TouchableArea.IsEmpty && DebugOptions.DrawTouchArea) {
				var texture = RenderSupport.TextureManager.GetResource (new TextureDescription () {
					Color = new Color (255, 155, 155, 155),
					Size = new Size (1, 1),
					Premultiplied = true
				});
				// The rectangle starts at the world position, and the touch area's offset is
				// passed through the world transform before it is added.
				var q = new RectangleF (TransformModel.worldPosition.X, TransformModel.worldPosition.Y, TouchableArea.Width, TouchableArea.Height);
				var pos = new Vector2D (TouchableArea.X, TouchableArea.Y);
				Matrix2D.Multiply (ref TransformModel.worldTransform, ref pos, out pos);

				q.X += pos.X;
				q.Y += pos.Y;


				quadBatch.BeginBatch (texture, quadCount: 1);

				quadBatch.AddTexture (texture, q, Rectangle.Empty, TransformModel.origin, TransformModel.worldTransform, Color.White);
			}
		}

		[Conditional ("DEBUG")]
		private void DebugDrawBounds (QuadBatch quadBatch)
		{
			if (!BoundingRect.IsEmpty && DebugOptions.DrawBounds) {
				var texture = RenderSupport.TextureManager.GetResource (new TextureDescription () {
					Color = new Color (255, 255, 0, 33),
					Size = new Size (1, 1),
					Premultiplied = true
				});
				var polyline = new Graphics.Primitives.Polyline (3, true, new[] {
					new PolylineDataItem (new Vector2D (BoundingRect.X, BoundingRect.Y)),
					new PolylineDataItem (new Vector2D (BoundingRect.X, BoundingRect.Y + BoundingRect.Height)),
					new PolylineDataItem (new Vector2D (BoundingRect.X + BoundingRect.Width, BoundingRect.Y + BoundingRect.Height)),
					new PolylineDataItem (new Vector2D (BoundingRect.X + BoundingRect.Width, BoundingRect.Y)),
					new PolylineDataItem (new Vector2D (BoundingRect.X, BoundingRect.Y)),
				}
				);

				// Four vertices form one quad, so the vertex count shifted right by 2 is the quad
				// count; for example, 16 vertices give 4 quads.
				quadBatch.BeginBatch (texture, quadCount: polyline.Vertices.Length >> 2);

				quadBatch.AddQuads (polyline.Vertices, polyline.Vertices.Length >> 2, TransformModel.worldPosition, TransformModel.origin,
					TransformModel.worldTransform, Color.White);
			}
		}
	}
}
