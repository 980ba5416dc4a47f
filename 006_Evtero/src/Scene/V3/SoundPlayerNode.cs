/*
 * Base for nodes that own an audio player and let scripts play, stop, loop, and set its volume and
 * category. Each Update queues a MonitorFramePulse on Game.PulserPass and sets the player's volume
 * from its SoundModel, chained to the nearest ancestor SoundModel. The pulse's pause and resume
 * events are forwarded to the player. Independent-mode nodes start the pulse monitor when Play is
 * called. Deinitializing removes the pulse and stops playback, and Dispose frees the player.
 */
using OpenTK;
using Evtero.Components;
using Evtero.AudioPlayers;
using Evtero.Models;
using Evtero.Audio;

namespace Evtero.Scene.V3
{
    public class SoundPlayerNode : AbstractNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
        public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());

        /// <summary>
        /// Wraps game.EndFramePulse; its pause and resume events drive Player.
        /// </summary>
        private readonly MonitorFramePulse _framePulse;
        private readonly ComponentLifeMode _mode;

        public readonly SoundModel SoundModel;
        public readonly AbstractPlayer Player;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }
        public override MethodMap GetMethodMap() { return MethodMap; }

        protected static MethodMap RegisterMethods(MethodMap map)
        {
            map.Register<SoundPlayerNode>("Play", o => o.Play());
            map.Register<SoundPlayerNode>("Stop", o => o.Stop());
            return AbstractNode.RegisterMethods(map);
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SoundPlayerNode, bool>(
                "Loop",
                (o, v) => o.Player.Looping = v,
                o => o.Player.Looping,
                false
            );
            map.Register<SoundPlayerNode, float>(
                "Volume",
                (o, v) => o.SoundModel.Volume = v,
                o => o.SoundModel.Volume,
                1f
            );
            map.Register<SoundPlayerNode, int>(
                "Category",
                (o, v) => o.Player.VoiceCategory = (VoiceCategory)v,
                o => (int)o.Player.VoiceCategory,
                0
            );
            return AbstractNode.RegisterProperties(map);
        }

        protected SoundPlayerNode(Game game, AbstractPlayer player, ComponentLifeMode mode)
            : base(game)
        {
            Player = player;
            SoundModel = new SoundModel();
            // Play is the only place that checks the mode.
            _mode = mode;
            _framePulse = new MonitorFramePulse(game.EndFramePulse);
            _framePulse.PausePulsate += OnPausePulse;
            _framePulse.ResumePulsate += OnResumePulse;
        }

        public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, customModels);
            // The pulse is added to the pulser pass again on every Update.
            Game.PulserPass.Add(_framePulse);

            // Reads the inherited SoundModel slot, using SoundModel.Identity as the parent when
            // there is none. Only this node's own SoundModel is updated; the slot is not replaced
            // for children.
            SoundModel.CalculateWorldParams((SoundModel)customModels[SoundModel.IntType] ?? SoundModel.Identity);
            Player.Volume = SoundModel.WorldVolume;
        }

        public void Play()
        {
            if (_mode == ComponentLifeMode.Independent)
            {
                // In other modes the sound plays without starting the monitor.
                _framePulse.StartMonitor();
            }
            Player.Play();
        }

        public void Stop()
        {
            Player.Stop();
            // Stop always halts the monitor, even when Play never started it.
            _framePulse.StopMonitor();
        }

        private void OnPausePulse() { Player.Pause(); }
        private void OnResumePulse() { Player.Resume(); }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // The pulse is removed through ContextMarshaller before playback is stopped.
            ContextMarshaller.Marshal(Game, Game.PulserPass.Remove, _framePulse);
            Stop();
        }

        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal, and after the base class has run, is the player disposed
            // and the pulse events unhooked.
            base.Dispose(disposing);
            if (disposing)
            {
                Player.Dispose();
                _framePulse.PausePulsate -= OnPausePulse;
                _framePulse.ResumePulsate -= OnResumePulse;
            }
        }
    }
}
