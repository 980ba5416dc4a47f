using System.IO;
using System.Threading;
using Evtero.Audio;
using Evtero.Audio.NullAudio;
using Evtero.Audio.Wav;
using Evtero.AudioPlayers;
using Evtero.Content;
using Evtero.Platform;
using Evtero.Platform.Android;
using Evtero.Platform.Null;
using Xunit;

namespace Game.Tests.Evtero
{
    public class SoundPlayerTests
    {
        [Fact]
        public void FinishedPlayerDoesNotPlayAgain()
        {
            var options = new AndroidPlatformOptions();
            using (var platform = new NullPlatform(options, Path.GetTempPath(), new DisplayMode(800, 600, ScreenOrientation.LandscapeSensor, 8)))
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var player = new SoundPlayer(game.AudioSupport, platform.GameThreadEnvironment);
                var finished = 0;
                player.PlayingFinished += () => finished++;
                // With no sound there is no voice: the player stays Initial and can be played later.
                Assert.False(player.Play());
                Assert.Equal(PlayerState.Initial, player.State);

                var wave = WavTests.Wave(1, 8000, 8, new byte[80], false);
                player.SoundResource = SoundReader.ReadSound(new WavAudioDecoder(wave), platform.AudioDevice);
                Assert.True(player.Play());
                for (var i = 0; i < 500 && player.State == PlayerState.Playing; i++)
                {
                    Thread.Sleep(2);
                    platform.GameView.RunOneFrame();
                }

                Assert.Equal((PlayerState.Stopped, 1), (player.State, finished));
                Assert.False(player.Play());
                Assert.Equal(PlayerState.Stopped, player.State);
            }
        }

        [Fact]
        public void DisposedPooledVoiceIsNotHandedOutAgain()
        {
            using (var device = new NullAudioDevice())
            using (var manager = new VoiceManager(device, 4))
            {
                SourceVoice voice = manager.AllocateSourceVoice(PcmFormat.Mono16Bit44100);
                manager.FreeAudioVoice(voice);
                voice.Dispose();

                Assert.NotSame(voice, manager.AllocateSourceVoice(PcmFormat.Mono16Bit44100));
            }
        }
    }
}
