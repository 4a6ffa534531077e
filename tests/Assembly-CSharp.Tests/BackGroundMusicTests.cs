using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BackGroundMusicTests : SceneTest
    {
        // A bundle "sound" holding the entries bgm and hit, loaded.
        void LoadSoundBundle()
        {
            WriteBundle("Android/sound", "bgm.ogg", "b", "hit.ogg", "h");
            StartLocalBundles("Android", "sound");
            AssetBundleManager.LoadAllFullAssetsBundlePackage("");
            Run(0.1f);
        }

        [Fact]
        public void MusicFromAClipPlaysLoopedAFrameAfterStartAndOutlivesTheScene()
        {
            AudioClip clip = Resources.Load<AudioClip>("Sound/bgm");
            BackGroundMusic.SettingBgMusic(clip);
            BackGroundMusic music = BackGroundMusic.instance;
            BackGroundMusic.SettingBgMusic(clip);
            Assert.Same(music, BackGroundMusic.instance);
            EngineHost.Frame(0.02f);
            AudioSource src = music.sourceSound;
            Assert.False(src.isPlaying);
            EngineHost.Frame(0.02f);
            Assert.Same(clip, src.clip);
            Assert.True(src.isPlaying && src.loop);
            Assert.Equal(0.3f, src.volume);
            SceneManager.LoadSceneAsync("next", LoadSceneMode.Single);
            EngineHost.Frame(0.02f);
            Assert.True(music != null && src.isPlaying);
        }

        [Fact]
        public void MusicFromABundleIsLoadedOnceThenPlayedFromTheCache()
        {
            LoadSoundBundle();
            BackGroundMusic.SettingBgMusicFromBundle("sound", "bgm");
            Run(0.1f);
            AudioSource src = BackGroundMusic.instance.sourceSound;
            AudioClip bgm = src.clip;
            Assert.Equal("bgm", bgm.name);
            Assert.True(src.isPlaying && src.loop);
            Assert.Equal(0.3f, src.volume);

            int calls = 0;
            string playingAtCallback = null;
            BackGroundMusic.instance.PlayBgSoundFromBundle("sound", "bgm", false, 0.5f, () => calls++);
            Assert.Same(bgm, src.clip);
            Assert.False(src.loop);
            Assert.Equal(0.5f, src.volume);
            BackGroundMusic.instance.PlayBgSoundFromBundle("sound", "hit", true, 0.3f, () => { calls++; playingAtCallback = src.clip.name; });
            Run(0.1f);
            Assert.Equal(1, calls);
            Assert.Equal("bgm", playingAtCallback);
            Assert.Equal("hit", src.clip.name);
        }

        [Fact]
        public void MusicControlsSilenceVolumeLoopPauseAndStop()
        {
            AudioClip clip = Resources.Load<AudioClip>("Sound/bgm");
            BackGroundMusic.SettingBgMusic(clip);
            BackGroundMusic music = BackGroundMusic.instance;
            music.silenceBGsound = true;
            Run(0.04f);
            AudioSource src = music.sourceSound;
            Assert.True(src.isPlaying);
            Assert.Equal(0f, src.volume);
            music.SetVol(0.5f);
            Assert.Equal(0f, src.volume);
            music.silenceBGsound = false;
            Assert.Equal(1f, src.volume);
            music.SetVol(0.5f);
            Assert.Equal(0.5f, src.volume);
            music.SetLoop(false);
            Assert.False(src.loop);
            music.PauseBgSound(true);
            Assert.False(src.isPlaying);
            music.PauseBgSound(false);
            Assert.True(src.isPlaying);
            music.StopBgSound();
            Assert.False(src.isPlaying);
        }
    }
}
