using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evtero.Components;
using Evtero.Dev;
using Evtero.Events;
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Graphics.Primitives;
using Evtero.Models;

namespace Evtero.Scene.V3
{
	/// <summary>
	/// Base scene node: holds local transform and bounds, forwards events up the parent chain and
	/// searches its subtree.
	/// </summary>
	public class AbstractNode : GameComponent, IEventListener
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());

		/// <summary>
		/// Shared between all of nodes.
		/// </summary>
		private static readonly IReadOnlyList<AbstractNode> EmptyChildrenList = new List<AbstractNode>(0);

		/// <summary>
		/// Shared by every root update; Update overrides copy it before writing their own model
		/// slots.
		/// </summary>
		protected static readonly AbstractModel[] EmptyModelCollection = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];

		private AbstractNode _parent;

		/// <summary>
		/// Determines node's local space transformations (translation, rotation, scaling).
		/// </summary>
		public readonly TransformModel TransformModel;

		/// <summary>
		/// Use this property if TransfromModel of a parent node is different from actual Parent.TransformModel.
		/// </summary>
		public TransformModel ParentTransformModel;

		/// <summary>
		/// Specifies node's bounding area (local space).
		/// </summary>
		public Rectangle BoundingRect;

		public override PropertyMap GetPropertyMap() { return PropertyMap; }

		public override MethodMap GetMethodMap() { return MethodMap; }

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<AbstractNode, float>("Angle", (o, v) => o.TransformModel.Angle = v, o => o.TransformModel.Angle);
			map.Register<AbstractNode, Color>("Color", (o, v) => o.TransformModel.Color = v, o => o.TransformModel.color, Color.White);
			map.Register<AbstractNode, Vector2D>("Origin", (o, v) => o.TransformModel.Origin = v, o => o.TransformModel.origin);
			map.Register<AbstractNode, Vector2D>("Position", (o, v) => o.TransformModel.Position = v, o => o.TransformModel.position);
			map.Register<AbstractNode, Vector2D>("Scale", (o, v) => o.TransformModel.Scale = v, o => o.TransformModel.scale, Vector2D.One);
			map.Register<AbstractNode, Vector2D>("Skew", (o, v) => o.TransformModel.Skew = v, o => o.TransformModel.skew);
			map.Register<AbstractNode, Rectangle>("Bounds", (o, v) => o.BoundingRect = v, o => o.BoundingRect);
			return GameComponent.RegisterProperties(map);
		}

		protected static MethodMap RegisterMethods(MethodMap map)
		{
			map.Register<AbstractNode, string>("SendEvent", (node, p) => node.SendEvent(new ParamEvent<string>(p)));
			// Sends the event later on the game context instead of immediately.
			map.Register<AbstractNode, string>("SendEventAsync", (node, p) => ContextMarshaller.MarshalAsync<ParamEvent<string>>(node.Game, node.SendEvent, new ParamEvent<string>(p)));
			return GameComponent.RegisterMethods(map);
		}

		public AbstractNode(Game game)
			: base(game)
		{
			TransformModel = new TransformModel();
		}

		/// <summary>
		/// Performs hit test in node's local space.
		/// </summary>
		/// <param name="point">Point in a world space.</param>
		/// <param name="localRect">BoundingRect in a local coordinate space.</param>
		/// <returns>true, if provided point is inside specified rectangle.</returns>
		public bool IsInPoint(Point point, Rectangle localRect)
		{
			var hit = false;

			// A zero determinant means a degenerate transform with no inverse, so the point cannot
			// hit.
			var matrix = TransformModel.worldTransform;
			var determinant = matrix.Determinant();
			if (determinant != 0)
			{
				var coordinates = new Vector2D(point);
				var worldPosition = TransformModel.worldPosition;
				// The point is made relative to the world position, then inverse-transformed, then
				// shifted by origin into BoundingRect's space.
				Vector2D.Subtract(ref coordinates, ref worldPosition, out coordinates);

				Matrix2D.Invert(determinant, ref matrix, out matrix);
				Matrix2D.Multiply(ref matrix, ref coordinates, out coordinates);
				coordinates = Vector2D.Add(TransformModel.origin, coordinates);

				// Coordinates are truncated toward zero, so -0.5 becomes 0 and counts as inside a
				// rectangle starting at 0.
				hit = localRect.Contains((int)coordinates.X, (int)coordinates.Y);
			}

			return hit;
		}

		/// <summary>
		/// Transforms vector from worldspace to local space.
		/// </summary>
		/// <param name="worldPos">Vector in worldspace.</param>
		/// <returns>Vector in local space.</returns>
		public Vector2D TransformWorldToLocal(Vector2D worldPos)
		{
			return TransformModel.InvertTransformVector(worldPos);
		}

		/// <summary>
		/// Transforms vector from local space to worldspace of a parient node.
		/// </summary>
		/// <param name="localPos">Vector in local space.</param>
		/// <returns>Vector in worldspace of a parent node.</returns>
		public Vector2D TransformLocalToWorld(Vector2D localPos)
		{
			// Throws if neither ParentTransformModel nor Parent is set.
			return (ParentTransformModel ?? Parent.TransformModel).TransformVector(localPos);
		}

		/// <summary>
		/// Transforms vector from global space to local space.
		/// </summary>
		/// <param name="worldPos">Vector in global space.</param>
		/// <returns>Vector in local space.</returns>
		public Vector2D CalculateWorldToLocal(Vector2D worldPos)
		{
			var parameters = CalculateTransformModel();

			return parameters.InvertTransformVector(worldPos);
		}

		/// <summary>
		/// Transforms vector from local space to world space.
		/// </summary>
		/// <param name="localPos">Vector in local space.</param>
		/// <returns>Vector in global space.</returns>
		public Vector2D CalculateLocalToWorld(Vector2D localPos)
		{
			var parameters = CalculateTransformModel();

			return parameters.TransformVector(localPos);
		}

		/// <summary>
		/// Transforms local-to-world transformation model to a provided model.
		/// </summary>
		/// <param name="model">Model to calculate.</param>
		/// <returns>Provided transformation model as an output.</returns>
		public TransformModel CalculateTransformModel(TransformModel model)
		{
			var localParams = CalculateTransformModel();
			model.CalculateWorldParams(localParams);
			return model;
		}

		/// <summary>
		/// Rebuilds world parameters recursively up to the root without using cached world state;
		/// the cost grows with the node's depth.
		/// </summary>
		public virtual TransformModel CalculateTransformModel()
		{
			// Works on a copy so the node's own TransformModel is left untouched.
			var localParams = new TransformModel(TransformModel);

			var globalParams = TransformModel.Identity;

			if (Parent != null)
			{
				globalParams = Parent.CalculateTransformModel();
			}

			localParams.CalculateWorldParams(globalParams);
			return localParams;
		}

		/// <summary>
		/// Indicates if this node should block all incoming events.
		/// </summary>
		public bool BlockEvents { get; set; }

		public virtual void SendEvent(Event e)
		{
			if (!e.IsAccepted)
			{
				DispatchEvent(e);
			}
		}

		/// <summary>
		/// Each ancestor gets a dispatch only while the event is unaccepted, yet propagation
		/// continues to the root regardless.
		/// </summary>
		public virtual void ProcessEvent(Event e)
		{
			if (!e.IsAccepted)
			{
				DispatchEvent(e);
			}

			if (Parent != null)
			{
				Parent.ProcessEvent(e);
			}
		}

		/// <summary>
		/// Invokes an associated state machine and does nothing by default.
		/// </summary>
		/// <param name="e">Event to react.</param>
		public virtual void DispatchEvent(Event e)
		{ }

		public virtual void RestartStateMachine()
		{ }

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// 7 marks every transform component dirty so world parameters are recomputed on the
			// next update.
			TransformModel.Dirty = 7;
		}

		protected override void OnActiveChanged()
		{
			TransformModel.Dirty = 7;
			// Activation or reparenting also resets WorldDirty, so the cached world result is not
			// reused.
			TransformModel.WorldDirty = 0;
			base.OnActiveChanged();
		}

		protected virtual void OnParentChanged()
		{
			TransformModel.Dirty = 7;
			TransformModel.WorldDirty = 0;
		}

		public override bool Hidden
		{
			// Hidden reports true only when both blocking and the base hidden flag are set; the
			// setter keeps them equal.
			get { return BlockEvents && base.Hidden; }
			set
			{
				BlockEvents = value;
				base.Hidden = value;
			}
		}

		public override void Update(GameTime time)
		{
			Update(time, TransformModel.Identity, EmptyModelCollection);
		}

		public virtual void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			// ParentTransformModel, when set, takes priority over the transform passed down by the
			// parent.
			TransformModel.CalculateWorldParams(ParentTransformModel ?? transformModel);
		}

		public AbstractNode this[string id] { get { return FindById(id); } }

		/// <summary>
		/// Breadth-first search returns the shallowest match, while FindById returns the first
		/// match in depth-first order.
		/// </summary>
		public T BfSearch<T>(string id) where T : class
		{
			return BfSearch(id) as T;
		}

		#region Abstract nodes tree tools.

		/// <summary>
		/// Looks for a node with a specified id in current subtree.
		/// </summary>
		/// <param name="id">Id to look for.</param>
		/// <returns>A found node or null otherwise.</returns>
		public AbstractNode FindById(string id)
		{
			return FindById<AbstractNode>(id);
		}

		public List<T> FindAllById<T>(string id) where T : class
		{
			var list = new List<T>();
			FindAllById(id, list);
			return list;
		}

		public List<T> FindByType<T>() where T : class
		{
			var list = new List<T>();
			FindByType(list);
			return list;
		}

		public AbstractNode BfSearch(string id)
		{
			AbstractNode node = null;

			var queue = new Queue<AbstractNode>();
			queue.Enqueue(this);

			while (queue.Count > 0)
			{
				AbstractNode current = queue.Dequeue();

				if (current.Id == id)
				{
					node = current;
					break;
				}

				var curChildren = current.Children;
				// Count is read once; children added during the loop are not visited.
				for (int i = curChildren.Count, j = 0; j < i; j++)
				{
					queue.Enqueue(curChildren[j]);
				}
			}

			return node;
		}

		public T FindById<T>(string id) where T : class
		{
			var candidate = this as T;

			// A node with a matching id but of the wrong type is skipped, and the search continues
			// into its children.
			if (Id == id && candidate != null)
			{
				return candidate;
			}

			T node = null;

			var children = Children;
			for (int i = children.Count, j = 0; j < i; j++)
			{
				var child = children[j];
				node = child.FindById<T>(id);

				if (node != null)
				{
					break;
				}
			}

			return node;
		}

		public void FindAllById<T>(string id, ICollection<T> collection) where T : class
		{
			var candidate = this as T;

			// Duplicate ids are all collected in depth-first pre-order.
			if (Id == id && candidate != null)
			{
				collection.Add(candidate);
			}

			var children = Children;
			for (int i = children.Count, j = 0; j < i; j++)
			{
				var child = children[j];
				child.FindAllById(id, collection);
			}
		}

		public void FindByType<T>(ICollection<T> collection) where T : class
		{
			var candidate = this as T;

			if (candidate != null)
			{
				collection.Add(candidate);
			}

			var children = Children;
			for (int i = children.Count, j = 0; j < i; j++)
			{
				var child = children[j];
				child.FindByType(collection);
			}
		}

		/// <summary>
		/// Gets root node of this subtree (node without Parent).
		/// </summary>
		public AbstractNode Root
		{
			get
			{
				var node = this;
				// ReSharper disable once EmptyEmbeddedStatement
				for (; node.Parent != null; node = node.Parent) ;
				return node;
			}
		}

		/// <summary>
		/// Call before assigning Parent; in Debug builds it rejects a node that already has a
		/// parent.
		/// </summary>
		[Conditional("DEBUG")]
		public void ConditionalDebugVerifyParent()
		{
			if (Parent != null)
			{
				throw new InvalidOperationException("Node already has Parent");
			}
		}

		/// <summary>
		/// Parent node. Assign Node.Parent only in Node.Add(Node) implementation.
		/// </summary>
		public AbstractNode Parent
		{
			get { return _parent; }
			internal set
			{
				_parent = value;
				OnParentChanged();
			}
		}

		/// <summary>
		/// List of children nodes of this node (should not include nested children).
		/// </summary>
		public virtual IReadOnlyList<AbstractNode> Children
		{
			get { return EmptyChildrenList; }
		}

		#endregion

		/// <summary>
		/// Draws a rectangle outline around current node bounds. Works only in Debug mode.
		/// </summary>
		/// <param name="renderSupport"></param>
		[Conditional("DEBUG")]
		protected void DebugDrawBounds(RenderSupport renderSupport)
		{
			if (DebugOptions.TargetObject == null || this == DebugOptions.TargetObject)
			{
				if (!BoundingRect.IsEmpty && DebugOptions.DrawBounds)
				{
					var texture = RenderSupport.TextureManager.GetResource(new TextureDescription { Color = new Color(255, 255, 0, 33), Size = new Size(1, 1), Premultiplied = true });

					var polyline = new Polyline(
						3f,
						true,
						new PolylineDataItem(new Vector2D(BoundingRect.X, BoundingRect.Y)),
						new PolylineDataItem(new Vector2D(BoundingRect.X, BoundingRect.Y + BoundingRect.Height)),
						new PolylineDataItem(new Vector2D(BoundingRect.X + BoundingRect.Width, BoundingRect.Y + BoundingRect.Height)),
						new PolylineDataItem(new Vector2D(BoundingRect.X + BoundingRect.Width, BoundingRect.Y)),
						new PolylineDataItem(new Vector2D(BoundingRect.X, BoundingRect.Y)));

					QuadBatch batch = renderSupport.VertexBasedQuadBatch;
					// Polyline vertices come in groups of four per quad, so the quad count is the
					// vertex count divided by 4 (>> 2).
					batch.BeginBatch(texture, polyline.Vertices.Length >> 2);
					batch.AddQuads(polyline.Vertices, polyline.Vertices.Length >> 2, TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, Color.White);
				}
			}
		}
	}
}
