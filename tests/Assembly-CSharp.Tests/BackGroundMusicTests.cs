/*
 * Tests BackGroundMusic through its static and instance calls, and also read its private static
 * caches effectDic and BGMDic through reflection. Each test advances the host with
 * EngineHost.Frame or the base class's Run. It then checks the AudioSource values the engine
 * keeps: isPlaying, loop, volume, oneShotClip and oneShotVolume. Clips come from Resources.Load or
 * from a bundle named sound, which LoadSoundBundle writes and loads through AssetBundleManager.
 * The asserts expect three things: music plays only on the second frame after it is set, bundle
 * clips are cached by entry name, and effect sources are keyed by the object's name, either bare
 * or followed by a number.
 */
using System.Collections;
using System.Reflection;
using AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WriteBundle, StartLocalBundles and Run come from SceneTest.
    /// </summary>
    public class BackGroundMusicTests : SceneTest
    {
        // BackGroundMusic's private caches: effectDic (sources by key) and BGMDic (clips by name).
        static IDictionary Dic(string field)
        {
            // The fields are static, so GetValue takes null; if a field is renamed, GetField
            // returns null and this line throws NullReferenceException.
            return (IDictionary)typeof(BackGroundMusic).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        // A bundle "sound" holding the entries bgm and hit, loaded.
        void LoadSoundBundle()
        {
            WriteBundle("Android/sound", "bgm.ogg", "b", "hit.ogg", "h");
            // The platform folder Android must match the one in the path given to WriteBundle just
            // above.
            StartLocalBundles("Android", "sound");
            AssetBundleManager.LoadAllFullAssetsBundlePackage("");
            // Frames pass here before any test asks the bundle for a clip.
            Run(0.1f);
        }

        [Fact]
        public void MusicFromAClipPlaysLoopedAFrameAfterStartAndOutlivesTheScene()
        {
            AudioClip clip = Resources.Load<AudioClip>("Sound/bgm");
            BackGroundMusic.SettingBgMusic(clip);
            BackGroundMusic music = BackGroundMusic.instance;
            // A second SettingBgMusic call must reuse the player rather than make a new one.
            BackGroundMusic.SettingBgMusic(clip);
            Assert.Same(music, BackGroundMusic.instance);
            // After one frame the source exists but must not play yet; it plays after the second
            // frame.
            EngineHost.Frame(0.02f);
            AudioSource src = music.sourceSound;
            Assert.False(src.isPlaying);
            EngineHost.Frame(0.02f);
            Assert.Same(clip, src.clip);
            Assert.True(src.isPlaying && src.loop);
            // SettingBgMusic is given no volume, so 0.3 is the player's own volume as this test
            // expects it.
            Assert.Equal(0.3f, src.volume);
            // Loading a scene in Single mode must leave the player alive, so it still plays after
            // the frame that does the load.
            SceneManager.LoadSceneAsync("next", LoadSceneMode.Single);
            EngineHost.Frame(0.02f);
            Assert.True(music != null && src.isPlaying);
            // the host clears the scene: the player kept in a static is gone with it
            EngineHost.Reset();
            // Both compare equal to null through the engine's destroyed flag, even though the C#
            // references are still held.
            Assert.True(BackGroundMusic.instance == null && src == null);
        }

        [Fact]
        public void MusicFromABundleIsLoadedOnceThenPlayedFromTheCache()
        {
            LoadSoundBundle();
            BackGroundMusic.SettingBgMusicFromBundle("sound", "bgm");
            // The clip is read only after Run(0.1f), and its name must be the entry name without
            // its .ogg extension.
            Run(0.1f);
            AudioSource src = BackGroundMusic.instance.sourceSound;
            AudioClip bgm = src.clip;
            Assert.Equal("bgm", bgm.name);
            Assert.True(src.isPlaying && src.loop);
            Assert.Equal(0.3f, src.volume);

            int calls = 0;
            string playingAtCallback = null;
            // Replaying the cached bgm with loop false and volume 0.5 must take effect with no
            // frames run, since the clip comes from the cache.
            BackGroundMusic.instance.PlayBgSoundFromBundle("sound", "bgm", false, 0.5f, () => calls++);
            Assert.Same(bgm, src.clip);
            Assert.False(src.loop);
            Assert.Equal(0.5f, src.volume);
            BackGroundMusic.instance.PlayBgSoundFromBundle("sound", "hit", true, 0.3f, () => { calls++; playingAtCallback = src.clip.name; });
            Run(0.1f);
            // Only one callback counts. The one given with the cached bgm must not run. The one
            // for hit, not yet cached, runs while the source still holds bgm, before it switches
            // to hit.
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
            // Silence is set before the music starts; the source must still play, only at volume
            // 0.
            music.silenceBGsound = true;
            Run(0.04f);
            AudioSource src = music.sourceSound;
            Assert.True(src.isPlaying);
            Assert.Equal(0f, src.volume);
            // SetVol while silenced leaves the volume at 0.
            music.SetVol(0.5f);
            Assert.Equal(0f, src.volume);
            // Unsilencing yields 1, not the 0.5 passed to SetVol while silenced.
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

        [Fact]
        public void EffectsFromABundlePlayOnceOnASourcePerRotatingKey()
        {
            LoadSoundBundle();
            GameObject gun = new GameObject("gun");
            int loaded = 0;
            // This callback and the one on the later bgm effect make up the expected count of 2.
            BackGroundMusic.PreLoadEffectSoundFromBundle("sound", "hit", () => loaded++);
            Run(0.1f);
            // The clip cached under its entry name is compared by reference with what the effect
            // source plays.
            AudioClip hit = (AudioClip)Dic("BGMDic")["hit"];
            BackGroundMusic.PlayEffectSoundFromBundle(gun, "sound", "hit", 0.5f);
            // The first effect on gun is keyed gun0, the object's name plus a number.
            AudioSource first = (AudioSource)Dic("effectDic")["gun0"];
            Assert.Same(hit, first.oneShotClip);
            Assert.Equal(0.5f, first.oneShotVolume);

            // bgm has not been loaded in this test, so the source under gun1 has no clip until the
            // bundle load finishes during Run.
            BackGroundMusic.PlayEffectSoundFromBundle(gun, "sound", "bgm", 0.8f, () => loaded++);
            AudioSource second = (AudioSource)Dic("effectDic")["gun1"];
            Assert.Null(second.oneShotClip);
            Run(0.1f);
            Assert.Equal("bgm", second.oneShotClip.name);
            Assert.Equal(2, loaded);
            // These four plays bring the plays on gun to six, yet there must be only five keys,
            // one AudioSource each, so at least one key is reused.
            for (int i = 0; i < 4; i++)
            {
                BackGroundMusic.PlayEffectSoundFromBundle(gun, "sound", "hit");
            }
            Assert.Equal(5, Dic("effectDic").Count);
            Assert.Equal(5, gun.GetComponentsInChildren<AudioSource>().Length);

            // a new object of the same name, with effects muted
            Object.Destroy(gun);
            // Destroy acts at the end of a frame, so a frame passes before gun2 takes the same
            // name.
            EngineHost.Frame(0.02f);
            GameObject gun2 = new GameObject("gun");
            BackGroundMusic.silenceEffectSound = true;
            BackGroundMusic.PlayEffectSoundFromBundle(gun2, "sound", "hit", 0.5f);
            // The effect must end up on a new AudioSource on gun2, not on the destroyed object's
            // source, though both share the name gun.
            AudioSource again = gun2.GetComponent<AudioSource>();
            Assert.Same(hit, again.oneShotClip);
            // With the static silenceEffectSound set, the requested 0.5 becomes 0.
            Assert.Equal(0f, again.oneShotVolume);
        }

        [Fact]
        public void EffectsFromAClipAndAPathPlayAtVolOrSilent()
        {
            GameObject door = new GameObject("door");
            AudioClip clip = Resources.Load<AudioClip>("Sound/bgm");
            BackGroundMusic.PlayEffectSound(door, clip, 0.6f);
            // A clip effect takes the numbered key door0, as a bundle effect does.
            AudioSource src0 = (AudioSource)Dic("effectDic")["door0"];
            Assert.Same(clip, src0.oneShotClip);
            Assert.Equal(0.6f, src0.oneShotVolume);
            for (int i = 0; i < 3; i++)
            {
                BackGroundMusic.PlayEffectSound(door, "Sound/hit", 0.4f);
            }
            // Four plays on door leave two keys, and door0 holds the path clip at 0.4, so one of
            // the three path plays reused door0.
            Assert.Equal(2, Dic("effectDic").Count);
            Assert.Equal("hit", src0.oneShotClip.name);
            Assert.Equal(0.4f, src0.oneShotVolume);

            BackGroundMusic.silenceEffectSound = true;
            // Passing false as the last argument keys the source by the bare name door, with no
            // number.
            BackGroundMusic.PlayEffectSound(door, clip, 0.6f, false);
            BackGroundMusic.PlayEffectSound(door, "Sound/hit", 0.4f);
            Assert.Equal(0f, ((AudioSource)Dic("effectDic")["door"]).oneShotVolume);
            Assert.Equal(0f, src0.oneShotVolume);
        }

        [Fact]
        public void EffectControlsReachEachSourceOfTheObject()
        {
            LoadSoundBundle();
            AudioClip clip = Resources.Load<AudioClip>("Sound/hit");
            BackGroundMusic.PreLoadEffectSoundFromBundle("sound", "hit");
            BackGroundMusic.SettingBgMusic(clip);
            Run(0.1f);
            GameObject a = new GameObject("a"), b = new GameObject("b");
            BackGroundMusic.PlayEffectSound(a, clip, 0.5f, false);
            BackGroundMusic.PlayEffectSound(b, clip, 0.5f, false);
            // and one under a CombinePlay key
            BackGroundMusic.PlayEffectSound(a, clip, 0.5f);
            // The keys follow from the plays above: a and b from the two plays with false, a0 from
            // the one without it.
            AudioSource sa = (AudioSource)Dic("effectDic")["a"], sb = (AudioSource)Dic("effectDic")["b"], sa0 = (AudioSource)Dic("effectDic")["a0"];
            BackGroundMusic.silenceEffectSound = true;
            // Setting the static flag must zero the volume at once on sources that already exist.
            Assert.True(sa.volume == 0f && sb.volume == 0f);
            BackGroundMusic.instance.SetEffectSoundVol(a, 0.2f);
            Assert.Equal(0f, sa.volume);
            BackGroundMusic.silenceEffectSound = false;
            // Unsilencing gives 0.8 on both, not the 0.5 each was played at nor the 0.2 given
            // while silenced.
            Assert.True(sa.volume == 0.8f && sb.volume == 0.8f);
            BackGroundMusic.instance.SetEffectSoundVol(a, 0.2f);
            // SetEffectSoundVol reaches only the given object's sources: a changes, b keeps 0.8.
            Assert.True(sa.volume == 0.2f && sb.volume == 0.8f);

            BackGroundMusic.PauseEffectSound(a, true);
            Assert.True(!sa.isPlaying && !sa0.isPlaying && sb.isPlaying);
            BackGroundMusic.PauseEffectSound(a, false);
            Assert.True(sa.isPlaying && sa0.isPlaying);
            BackGroundMusic.PauseEffectAllSound(true);
            Assert.True(!sa.isPlaying && !sb.isPlaying);
            BackGroundMusic.PauseEffectAllSound(false);
            Assert.True(sa.isPlaying && sb.isPlaying);

            BackGroundMusic.DisPoseEffectSound(a);
            // A frame runs before the checks, since destroying takes effect at the end of a frame.
            EngineHost.Frame(0.02f);
            Assert.True(sa == null && sa0 == null && sb != null);
            Assert.False(Dic("effectDic").Contains("a") || Dic("effectDic").Contains("a0"));
            // Disposing one object's effects must keep the cached clip; only CleanEffectSoundDic
            // below empties BGMDic as well.
            Assert.Single(Dic("BGMDic"));
            BackGroundMusic.CleanEffectSoundDic();
            EngineHost.Frame(0.02f);
            Assert.True(sb == null);
            Assert.Equal(0, Dic("effectDic").Count + Dic("BGMDic").Count);
        }
    }
}
