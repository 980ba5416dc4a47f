/*
 * Turns scene resources into live scene object trees. BuildSceneObjectInternal recursively creates
 * each object from its type string, fills in its properties with template fallback, and builds its
 * children, effect and GPU states. Actions, state machines, texture sources and producer outputs
 * are only recorded in four instance dictionaries while the tree is built. Once the whole tree
 * exists, BuildSceneObject resolves them: it builds the actions, builds the state machines against
 * the root, and hooks producers to texture sources. It then empties the dictionaries, so each
 * builder instance carries the state of one build at a time.
 */
using System;
using System.Collections.Generic;
using Evtero.Actions.Interval;
using Evtero.Content;
using Evtero.Dev;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Graphics.States;
using Evtero.Scene.Builders.V2;
using Evtero.Scene.Outputs;
using Evtero.Resource.Scene.V2;
using Evtero.Scene.V2.Outputs;
using Evtero.Scene.V2.Widgets;

namespace Evtero.Scene.V2.Builders.V2
{
    public class SceneBuilder
    {
        /// <summary>
        /// Static map from a resource's exact runtime type to a factory that turns the resource
        /// into a GPU state object. It is shared by every SceneBuilder.
        /// </summary>
        private static readonly Dictionary<Type, Func<Game, object, object>> ObjectBuildFuncs =
            CreateObjectBuildFunctions();

        /// <summary>
        /// Static map from a resource's type string to a factory for that kind of scene object. It
        /// is shared by every SceneBuilder.
        /// </summary>
        private static readonly Dictionary<string, Func<Game, IContentManager, SceneObject>> SceneObjectBuildFuncs =
            CreateSceneObjectsBuildFunctions();

        private readonly ActionBuilder _actionBuilder;

        /// <summary>
        /// Objects whose action resources were loaded during the tree walk. Their actions are built
        /// only after the whole tree exists.
        /// </summary>
        private readonly Dictionary<SceneObject, ActionsResource> _actions;
        private readonly EffectBuilder _effectBuilder;

        private readonly Game _game;

        /// <summary>
        /// Keyed by consumer id, which is the first entry of a resource's ProducerId. Each value
        /// lists the texture renderer objects that feed that consumer.
        /// </summary>
        private readonly Dictionary<string, List<TextureRendererSceneObject>> _outputs;
        private readonly StateMachineBuilder _stateMachineBuilder;
        /// <summary>
        /// Objects whose state machines are built after the tree is complete, so they can be given
        /// the root object.
        /// </summary>
        private readonly Dictionary<SceneObject, StateMachineResource> _stateMachines;
        /// <summary>
        /// Texture source holders keyed by scene object Id. When two objects share an Id, the first
        /// one reached keeps the entry.
        /// </summary>
        private readonly Dictionary<string, ITextureSourceHolder> _textureSourceHolders;

        public SceneBuilder(Game game, IContentManager cm, ActionBuilder actionBuilder, EffectBuilder effectBuilder,
            StateMachineBuilder stateMachineBuilder)
        {
            _game = game;
            _actionBuilder = actionBuilder;
            _effectBuilder = effectBuilder;
            _stateMachineBuilder = stateMachineBuilder;
            ContentManager = cm;

            _stateMachines = new Dictionary<SceneObject, StateMachineResource>();
            _actions = new Dictionary<SceneObject, ActionsResource>();
            _outputs = new Dictionary<string, List<TextureRendererSceneObject>>();
            _textureSourceHolders = new Dictionary<string, ITextureSourceHolder>();
        }

        /// <summary>
        /// The state machine builder gets its own ActionBuilder instance, separate from the one
        /// this builder uses for object actions.
        /// </summary>
        public SceneBuilder(Game game, IContentManager cm)
            : this(game, cm, new ActionBuilder(),
                new EffectBuilder(game.RenderSupport.EffectFactory),
                new StateMachineBuilder(new ActionBuilder()))
        {
        }

        /// <summary>
        /// ContentManager stays null until the property is set. Building anything that names an
        /// animation or a state machine, and LoadActions by file name, call ContentManager.Load.
        /// </summary>
        public SceneBuilder(Game game)
            : this(game, null)
        {
        }

        public IContentManager ContentManager { get; set; }


        private static Dictionary<Type, Func<Game, object, object>> CreateObjectBuildFunctions()
        {
            return new Dictionary<Type, Func<Game, object, object>>
            {
                {typeof (BlendDescriptionResource), BuildBlendState},
                {typeof (StencilDescriptionResource), BuildStencilState},
                {typeof (SamplerDescriptionResource), BuildSamplerState}
            };
        }

        private static Dictionary<string, Func<Game, IContentManager, SceneObject>> CreateSceneObjectsBuildFunctions()
        {
            return new Dictionary<string, Func<Game, IContentManager, SceneObject>>
            {
                {"scene", (g, cmng) => new SceneObject(g)},
                {"sceneObject", (g, cmng) => new SceneObject(g)},

                {"sprite", (g, cmng) => new SpriteSceneObject(g, cmng)},
                {"ninePatch", (g, cmng) => new NinePatchSceneObject(g, cmng)},
                {"tile", (g, cmng) => new TileSceneObject(g, cmng)},

                {"mask", (g, cmng) => new MaskTextureSceneObject(g, cmng)},

                {"text", (g, cmng) => new BitmapTextSceneObject(g, cmng)},
                {"multilineText", (g, cmng) => new MultilineBitmapTextSceneObject(g, cmng)},

                {"multilineTtf", (g, cmng) => new MultilineTtfTextSceneObject(g, cmng)},
                {"ttf", (g, cmng) => new TtfTextSceneObject(g, cmng)},

                {"particles", (g, cmng) => new ParticleSceneObject(g, cmng)},
                {"videoSprite", (g, cmng) => new VideoSpriteSceneObject(g, cmng)},

                {"button", (g, cmng) => new Button(g)},
                {"checkbox", (g, cmng) => new CheckBox(g)},
                {"progressBar", (g, cmng) => new ProgressBar(g)},

                {"texture", (g, cmng) => new TextureSceneObject(g, cmng)},

                {"textEdit", (g, cmng) => new BitmapTextEdit(g, cmng)},
                {
                    "ttfTextEdit", (g, cmng) => new TtfTextEdit(g, cmng)
                },

                {"baseSound", (g, cmng) => new SoundModelSceneObject(g)},
                {"song", (g, cmng) => new StreamingSceneObject(g, cmng, ComponentLifeMode.Auto)},
                {"sound", (g, cmng) => new SoundSceneObject(g, cmng, ComponentLifeMode.Auto)},
                {"renderTarget", (g, cmng) => new RenderTargetSceneObject(g)},
                {"culling", (g, cmng) => new CullingSceneObject(g)},
                {"screenObject", (g, cmng) => new ScreenSceneObject(g)},
                {"blur", (g, cmng) => new BlurSceneObject(g)},
                {"glow", (g, cmng) => new GlowSceneObject(g)}
            };
        }

        /// <summary>
        /// Adds a factory for a type or replaces the existing one. Because the map is static, the
        /// change affects every builder.
        /// </summary>
        public static void RegisterObjectFunction(Type type, Func<Game, object, object> func)
        {
            ObjectBuildFuncs[type] = func;
        }


        /// <summary>
        /// Can also override a built-in name such as "sprite". The change is global across all
        /// builders.
        /// </summary>
        public static void RegisterSceneObjectFunction(string type, Func<Game, IContentManager, SceneObject> func)
        {
            SceneObjectBuildFuncs[type] = func;
        }


        public T BuildSceneObject<T>(SceneObjectResource sor, SceneResource sr) where T : SceneObject
        {
            var res = BuildSceneObjectInternal<T>(sor, sr);
            if (res != null)
            {
                // Actions are built for every object recorded during the walk, and each result
                // that is not null replaces the entry under its name. For example, an "appear"
                // action present in the resource ends up in the object's Actions.
                foreach (var actRes in _actions)
                {
                    var actions = actRes.Value;
                    foreach (var action in actions.Actions.Keys)
                    {
                        var act = _actionBuilder.BuildAction(action, actRes.Key, actions);
                        if (act != null)
                        {
                            actRes.Key.Actions [action] = act;
                        }
                    }
                }
                foreach (var so in _stateMachines.Keys)
                {
                    // Each state machine receives its owner object and the root of the tree just
                    // built.
                    var fsm = _stateMachineBuilder.BuildStateMachine(so, _stateMachines[so], res);
                    so.StateMachine = fsm;
                }
                foreach (string id in _outputs.Keys)
                {
                    ITextureSourceHolder texSource;
                    // Only consumer ids that match a registered texture source holder get wired;
                    // producers that point at any other id are left unconnected.
                    if (_textureSourceHolders.TryGetValue(id, out texSource))
                    {
                        IOutput<Texture2D> output;
                        var outputList = _outputs[id];
                        // Several producers are fanned out through an OutputGroup, while a single
                        // producer gets its output directly.
                        if (outputList.Count > 1)
                        {
                            var subOutput = new IOutput<Texture2D>[outputList.Count];
                            for (int i = 0; i < outputList.Count; i++)
                            {
                                subOutput[i] = new TextureRendererSceneObjectOutput(outputList[i]);
                            }

                            output = new OutputGroup<Texture2D>(subOutput);
                        }
                        else
                        {
                            output = new TextureRendererSceneObjectOutput(outputList [0]);
                        }
                        // From now on, every texture the source reports is pushed to the
                        // producers' outputs.
                        texSource.TextureSource.TextureReady += t =>
                        {
                            output.SetData(t);
                        };
                    }
                }
            }
            else
            {
                Log.WriteLine("ERROR building scene");
            }
            // The pending state is cleared after a failed build as well, so nothing leaks into the
            // next call.
            _outputs.Clear();
            _textureSourceHolders.Clear();
            _stateMachines.Clear();
            _actions.Clear();
            return res;
        }

        /// <summary>
        /// Looks the name up in sr.Objects. When the name or the Objects map is missing, o stays
        /// null and null is returned.
        /// </summary>
        public T BuildSceneObject<T>(string name, SceneResource sr) where T : SceneObject
        {
            object o = null;
            if (sr.Objects != null && sr.Objects.TryGetValue(name, out o))
            {
                o = BuildSceneObject<T>(o as SceneObjectResource, sr);
            }

            return (T) o;
        }

        /// <summary>
        /// Looks up the factory by the exact runtime type, so base types and interfaces do not
        /// match. Returns default when no factory exists or when the result is not a T.
        /// </summary>
        public T BuildObject<T>(object sor) where T : class
        {
            var result = default (T);
            Func<Game, object, object> buildFunc;
            ObjectBuildFuncs.TryGetValue(sor.GetType(), out buildFunc);
            if (buildFunc != null)
            {
                result = buildFunc(_game, sor) as T;
            }
            return result;
        }

        /// <summary>
        /// A name that is absent from sr.Objects yields null.
        /// </summary>
        public T BuildObject<T>(string name, SceneResource sr) where T : class
        {
            object o = null;
            if (sr.Objects != null && sr.Objects.TryGetValue(name, out o))
            {
                o = BuildObject<T>(o);
            }

            return (T) o;
        }

        /// <summary>
        /// Unlike the path through BuildSceneObject, this builds the actions immediately. Only
        /// actions that are not null overwrite entries in so.Actions.
        /// </summary>
        public void LoadActions(SceneObject so, ActionsResource actions)
        {
            if (actions != null)
            {
                foreach (var action in actions.Actions.Keys)
                {
                    var act = _actionBuilder.BuildAction(action, so, actions);
                    if (act != null)
                    {
                        so.Actions [action] = act;
                    }
                }
            }
        }

        public void LoadActions(SceneObject so, string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                var actions = ContentManager.Load<ActionsResource>(fileName);
                LoadActions(so, actions);
            }
        }

        /// <summary>
        /// The resource's Animation value is used as the file name of the actions resource.
        /// </summary>
        public void LoadActions(SceneObject so, SceneObjectResource sor)
        {
            if (sor != null)
            {
                LoadActions(so, sor.Animation);
            }
        }

        /// <summary>
        /// Returns default when Objects is null or the name is not found.
        /// </summary>
        protected T BuildSceneObjectInternal<T>(string name, SceneResource sr) where T : SceneObject
        {
            var result = default (T);
            if (sr.Objects != null)
            {
                object o;
                if (sr.Objects.TryGetValue(name, out o))
                {
                    result = BuildSceneObjectInternal<T>(o as SceneObjectResource, sr);
                }
            }
            return result;
        }

        /// <summary>
        /// When Template is set, the type comes only from the template and gcr.Type is ignored. If
        /// the template name does not resolve to a SceneObjectResource, type stays null and nothing
        /// is built.
        /// </summary>
        protected T BuildSceneObjectInternal<T>(SceneObjectResource gcr, SceneResource sr) where T : SceneObject
        {
            SceneObject res = null;

            string type = null;
            SceneObjectResource template = null;

            if (!string.IsNullOrEmpty(gcr.Template))
            {
                object o;
                sr.Objects.TryGetValue(gcr.Template, out o);
                template = o as SceneObjectResource;
                if (template != null)
                {
                    type = template.Type;
                }
            }
            else
            {
                type = gcr.Type;
            }
            if (type != null)
            {
                var sorSor = gcr;
                var sorSort = template;
                var so = BuildSceneObjectInternal<SceneObject>(type, sorSor, sorSort, sr);
                if (so != null)
                {
                    // Children, effect and GPU states each come as a whole from the object's own
                    // resource when it defines them, otherwise from the template. The two lists
                    // are never merged.
                    BuildChildren(so, sorSor.Children != null ? sorSor : sorSort, sr);
                    BuildEffects(so, sorSor.Effect != null ? sorSor : sorSort, sr);
                    BuildGpuStates(so, sorSor.GpuStates != null ? sorSor : sorSort, sr);
                    // The object's own state machine name wins over the template's. The machine is
                    // loaded now but built later in BuildSceneObject.
                    var smName = sorSor.StateMachine ?? (sorSort != null ? sorSort.StateMachine : null);
                    if (!string.IsNullOrEmpty(smName))
                    {
                        var sm = ContentManager.Load<StateMachineResource>(smName);
                        if (sm != null)
                        {
                            _stateMachines.Add(so, sm);
                        }
                    }

                    var holder = so as ITextureSourceHolder;
                    if (holder != null)
                    {
                        // Objects without an Id are never registered as texture sources.
                        if (so.Id != null && !_textureSourceHolders.ContainsKey(so.Id))
                        {
                            _textureSourceHolders.Add(so.Id, holder);
                        }
                    }

                    var producerSo = so as TextureRendererSceneObject;
                    if (producerSo != null && sorSor.ProducerId != null)
                    {
                        List<TextureRendererSceneObject> producers;
                        // Only the first ProducerId entry is used as the consumer id.
                        var consumerId = sorSor.ProducerId [0];
                        if (!_outputs.TryGetValue(consumerId, out producers))
                        {
                            producers = new List<TextureRendererSceneObject> ();
                            _outputs.Add(consumerId, producers);
                        }
                        producers.Add(producerSo);
                    }
                    res = so;
                }
            }
            // The cast gives null when the built object is not a T.
            return res as T;
        }

        /// <summary>
        /// Creates the object through the factory registered for the type, then applies its own
        /// properties first. Template properties are applied next, but only for names the object's
        /// own resource lacks, so own values win. For example, own {x:1} and template {x:5, y:2}
        /// give x=1 and y=2. Property names with no holder in the property map are skipped.
        /// </summary>
        protected T BuildSceneObjectInternal<T>(string type, SceneObjectResource sor, SceneObjectResource template, SceneResource sr)
            where T : SceneObject
        {
            var result = default (T);
            if (type != null)
            {
                Func<Game, IContentManager, SceneObject> func = null;
                SceneObjectBuildFuncs.TryGetValue(type, out func);
                if (func != null)
                {
                    result = func(_game, ContentManager) as T;

                    if (sor.Properties != null)
                    {
                        var map = result.GetPropertyMap();
                        foreach (var propName in sor.Properties.Keys)
                        {
                            var prop = map.GetPropertyHolder(propName);
                            if (prop != null)
                            {
                                ResourceConverter.SetObject(result, prop, sor.Properties [propName]);
                            }
                        }
                    }
                    if (null != template)
                    {
                        if (template.Properties != null)
                        {
                            var map = result.GetPropertyMap();
                            foreach (var propName in template.Properties.Keys)
                            {
                                if (sor.Properties == null || !sor.Properties.ContainsKey(propName))
                                {
                                    var prop = map.GetPropertyHolder(propName);
                                    if (prop != null)
                                    {
                                        ResourceConverter.SetObject(result, prop, template.Properties [propName]);
                                    }
                                }
                            }
                        }
                    }
                    // The animation name is the object's own when it is not empty, otherwise the
                    // template's. The loaded actions are queued in _actions and are only recorded
                    // when a scene resource is given.
                    if (result != null && sr != null)
                    {
                        string anName = null;
                        if (!string.IsNullOrEmpty(sor.Animation))
                        {
                            anName = sor.Animation;
                        }
                        else if (template != null)
                        {
                            anName = template.Animation;
                        }
                        if (!string.IsNullOrEmpty(anName))
                        {
                            var actions = ContentManager.Load<ActionsResource>(anName);
                            if (actions != null)
                            {
                                _actions.Add(result, actions);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each child entry is either a string naming an object in sr.Objects or an inline
        /// SceneObjectResource. Children that fail to build are skipped, and the rest are added in
        /// list order.
        /// </summary>
        public void BuildChildren(SceneObject so, SceneObjectResource sor, SceneResource sr)
        {
            if (sor != null)
            {
                if (sor.Children != null)
                {
                    foreach (var child in sor.Children)
                    {
                        var name = child as string;
                        SceneObject childSo;
                        if (name != null)
                        {
                            childSo = BuildSceneObjectInternal<SceneObject>(name, sr);
                        }
                        else
                        {
                            childSo = BuildSceneObjectInternal<SceneObject>(child as SceneObjectResource, sr);
                        }
                        if (childSo != null)
                        {
                            so.AddChild(childSo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts from BlendDescription.Opaque, and the resource's values are converted over it.
        /// The state object is then taken from the blend state manager for the resulting
        /// description.
        /// </summary>
        protected static object BuildBlendState(Game game, object resource)
        {
            var gb = resource as BlendDescriptionResource;
            var bd = BlendDescription.Opaque;
            bd = ResourceConverter.Convert(gb, bd);
            return game.RenderSupport.BlendStatesManager.GetResource(bd);
        }

        /// <summary>
        /// Starts from StencilDescription.Disabled before applying the resource.
        /// </summary>
        protected static object BuildStencilState(Game game, object resource)
        {
            var gb = resource as StencilDescriptionResource;
            var bd = StencilDescription.Disabled;
            bd = ResourceConverter.Convert(gb, bd);
            return game.RenderSupport.StencilStatesManager.GetResource(bd);
        }

        /// <summary>
        /// Starts from SamplerDescription.LinearClamp before applying the resource.
        /// </summary>
        protected static object BuildSamplerState(Game game, object resource)
        {
            var gb = resource as SamplerDescriptionResource;
            var bd = SamplerDescription.LinearClamp;
            bd = ResourceConverter.Convert(gb, bd);
            return game.RenderSupport.SamplerStatesManager.GetResource(bd);
        }

        /// <summary>
        /// Each entry is either a name in the scene resource or an inline resource built through
        /// BuildObject. Each result is assigned to SpriteBatchStates in turn, so after the loop the
        /// property holds the last entry's result.
        /// </summary>
        public void BuildGpuStates(SceneObject so, SceneObjectResource sor, SceneResource sr)
        {
            if (sor != null)
            {
                if (sor.GpuStates != null)
                {
                    foreach (var obj in sor.GpuStates)
                    {
                        var name = obj as string;
                        object state;
                        if (name != null)
                        {
                            state = BuildObject<object>(name, sr);
                        }
                        else
                        {
                            state = BuildObject<object>(obj);
                        }
                        so.SpriteBatchStates = state;
                    }
                }
            }
        }

        /// <summary>
        /// A string effect is resolved by name against the scene resource. Anything else is passed
        /// to the builder as an EffectsResource.
        /// </summary>
        public void BuildEffects(SceneObject so, SceneObjectResource sor, SceneResource sr)
        {
            if (sor != null)
            {
                if (sor.Effect != null)
                {
                    var effect = sor.Effect;
                    var name = effect as string;
                    so.Effect = name != null
                        ? _effectBuilder.BuildEffect(name, sr)
                        : _effectBuilder.BuildEffect(effect as EffectsResource);
                }
            }
        }
    }
}
