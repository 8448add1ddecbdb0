/*
 * Exercises BGMusicManager through the four AudioSources that Music puts on one object: the tests
 * treat index 0 as the background loop, 1 as environment sounds, 2 as fight music and 3 as boss
 * music. Music configures the manager through Engine.Set and steps once, BossTrigger spawns a
 * trigger object and steps 0.1 s, and Played counts track starts by stopping a source every step
 * and noting when it is playing again. The PlayerPrefs keys Music and SFX turn sound off when set
 * to 1 and back on when set to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioTests : SceneTest
{
    static BGMusicManager Music(bool on = true, int loads = 3, params string[] names)
    {
        // Music off is stored as 1 before the manager exists; a later test writes 0 to turn music
        // back on.
        if (!on) PlayerPrefs.SetInt("Music", 1);
        GameObject go = Go("BGMusic");
        // The first two sources start at volume 1 and the fight and boss sources at 0, the levels
        // the fade assertions measure from.
        for (int i = 0; i < 4; i++) go.AddComponent<AudioSource>().volume = i < 2 ? 1 : 0;
        BGMusicManager music = go.AddComponent<BGMusicManager>();
        Engine.Set(music, "nClipsToLoad", loads);
        if (names.Length > 0) Engine.Set(music, "musicNames", names);
        // The only environment entry maps ambience to Clip(3), which is why the ambience test
        // expects the clip named Part 3.
        var info = new EnvClipInfo { soundType = EnvSFXsClip.ambience, audioClip = Clip(3) };
        Engine.Set(music, "EnvClipsInfo", new[] { info });
        go.SetActive(true);
        Engine.Step();
        return music;
    }

    static AudioSource Source(BGMusicManager music, int i) { return music.GetComponents<AudioSource>()[i]; }

    static void BossTrigger()
    {
        GameObject go = Go("BossMusicTrigger");
        go.AddComponent<BossMusicTrigger>();
        go.SetActive(true);
        Engine.Step(0.1f);
    }

    static List<string> Played(AudioSource source, float seconds)
    {
        var names = new List<string>();
        // Each pass stops the source and steps 0.1 s, so a name is recorded only when playback was
        // restarted in that step; the 0.01 margin makes 3 seconds give exactly 30 passes however
        // the float sum of the 0.1 steps rounds.
        for (float t = 0; t < seconds - 0.01f; t += 0.1f)
        {
            source.Stop();
            Engine.Step(0.1f);
            if (source.isPlaying) names.Add(source.clip.name);
        }
        return names;
    }

    [Fact]
    public void BackgroundMusicLoadsTracksAndPlaysThemInTurn()
    {
        AudioSource background = Source(Music(), 0);
        Assert.True(background.isPlaying);
        Assert.StartsWith("Part ", background.clip.name);
        Assert.Equal(3, Played(background, 3).Count);
    }

    [Fact]
    public void BackgroundMusicReachesTheLastTrackAndStaysOffWithMusicOff()
    {
        // Eight loads with only Part 1 and Part 4 named; within 10 s the last track must come up,
        // and after selectedClips is swapped to Clip(1) and Clip(2), Part 2 must too.
        BGMusicManager music = Music(true, 8, "Part 1", "Part 4");
        Assert.Contains("Part 4", Played(Source(music, 0), 10));
        Engine.Set(music, "selectedClips", new[] { Clip(1), Clip(2) });
        Assert.Contains("Part 2", Played(Source(music, 0), 10));
        Assert.False(Source(Music(false), 0).isPlaying);
    }

    [Fact]
    public void BossMusicTriggersFadeBossMusicInThenOut()
    {
        BGMusicManager music = Music();
        AudioSource background = Source(music, 0), boss = Source(music, 3);
        BossTrigger();
        Assert.True(music.IsPlayingBossMusic && boss.isPlaying);
        // The crossfade runs at about 0.1 volume per second: after 5 s both boss and background
        // sit near 0.5, and after 13 s the boss is near 1 and the background has stopped.
        Engine.Run(5, 0.1f);
        Assert.Equal(0.5f, boss.volume, 2);
        Assert.Equal(0.5f, background.volume, 2);
        Engine.Run(8, 0.1f);
        Assert.True(boss.volume > 0.98f);
        Assert.False(background.isPlaying);
        // A second trigger switches back: the background restarts at once while IsPlayingBossMusic
        // stays set until the fade-out ends within 10 s.
        BossTrigger();
        Assert.True(background.isPlaying && music.IsPlayingBossMusic);
        Engine.Run(10, 0.1f);
        Assert.False(boss.isPlaying || music.IsPlayingBossMusic);
        Assert.True(background.volume > 0.98f);
        Assert.Equal(5, Played(background, 5).Count);
        // Another on/off trigger pair must leave the background starting one track per second,
        // five in 5 s, as before.
        BossTrigger();
        Engine.Run(5, 0.1f);
        BossTrigger();
        Engine.Run(10, 0.1f);
        Assert.Equal(5, Played(background, 5).Count);
    }

    [Fact]
    public void FightMusicFadesInWhileInDangerAndBackWhenCleared()
    {
        BGMusicManager music = Music();
        AudioSource background = Source(music, 0), fight = Source(music, 2);
        // The static danger flag is reset first, since static state carries over between tests.
        PlayerManager.isInDanger = false;
        PlayerManager.Raise_PlayerInDanager(null);
        Engine.Run(10, 0.1f);
        Assert.True(fight.isPlaying && fight.volume > 0.98f && background.volume < 0.02f);
        PlayerManager.Raise_DangerCleared(null);
        Engine.Run(10, 0.1f);
        Assert.False(fight.isPlaying);
        Assert.Equal(1, background.volume);
    }

    [Fact]
    public void NothingPlaysWithMusicOffAndFightMusicWaitsForBossMusic()
    {
        // With music off, fight, boss and environment requests start nothing and the boss flag
        // stays clear; once Music is 0 again, boss music plays and the later fight request leaves
        // source 2 silent.
        BGMusicManager music = Music(false);
        music.PlayFightMusic(true);
        BossTrigger();
        music.playEnvSound(EnvSFXsClip.ambience);
        Engine.Step();
        Assert.False(Source(music, 2).isPlaying || Source(music, 3).isPlaying || Source(music, 1).isPlaying);
        Assert.False(music.IsPlayingBossMusic);
        PlayerPrefs.SetInt("Music", 0);
        BossTrigger();
        music.PlayFightMusic(true);
        Engine.Step();
        Assert.True(Source(music, 3).isPlaying);
        Assert.False(Source(music, 2).isPlaying);
    }

    [Fact]
    public void EnvironmentSoundPlaysTheClipGivenForItsCode()
    {
        BGMusicManager music = Music();
        music.playEnvSound(EnvSFXsClip.ambience);
        Assert.True(Source(music, 1).isPlaying);
        Assert.Equal("Part 3", Source(music, 1).clip.name);
    }

    [Fact]
    public void MuteStopsTheBackgroundLoopAndUnmuteStartsItAgain()
    {
        BGMusicManager music = Music();
        AudioSource background = Source(music, 0);
        // muteSounds must keep the background stopped through 3 s of steps, and unMuteSounds must
        // restart it without a further step.
        music.muteSounds();
        Engine.Run(3, 0.1f);
        Assert.False(background.isPlaying);
        music.unMuteSounds();
        Assert.True(background.isPlaying);
    }

    [Fact]
    public void SoundEffectsPlayWhileSfxIsOnAndPlaySfxEitherWay()
    {
        SFXsManager sfx = Sfx();
        Hero h = Player(PlayerClass.Archer);
        AudioSource source = h.go.GetComponent<AudioSource>();
        Engine.Step();
        h.pm.ShotTheArrow();
        Assert.True(source.isPlaying);
        Assert.Equal("Part 1", source.clip.name);
        source.Stop();
        // SFX 1 silences the player's own arrow sound, while SFXsManager.playSFX still plays its
        // clip.
        PlayerPrefs.SetInt("SFX", 1);
        h.pm.ShotTheArrow();
        Assert.False(source.isPlaying);
        sfx.playSFX(SFXsClip.attackArrow);
        Assert.True(sfx.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("Part 1", sfx.GetComponent<AudioSource>().clip.name);
    }
}
