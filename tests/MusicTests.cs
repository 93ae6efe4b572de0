using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MusicTests
{
    static BGMManager Bgm
    {
        get { return AudioManager.Instance.mBGMManager; }
    }

    static IEnumerable<BGMSource> AllSources()
    {
        return Bgm.bgmSource.Concat(Bgm.levelSource).Concat(Bgm.badSource);
    }

    /// <summary>
    /// The effect controls SEManager made on the AudioManager's "SE" child.
    /// </summary>
    static AudioControl[] Effects()
    {
        return AudioManager.Instance.transform.Find("SE").GetComponentsInChildren<AudioControl>(true);
    }

    static bool EffectPlaying(string clip)
    {
        return Effects().Any(c => c.audioSource.isPlaying && c.audioSource.clip != null && c.audioSource.clip.name == clip);
    }

    static IEnumerable<string> StartGame()
    {
        foreach (string step in Session.NewGame)
            yield return step;
        yield return "click CloseBtn";
        yield return "wait 2";
    }

    // J21: the era's pieces A, B, C follow one another on the two sources without a gap, the
    // threat's mood track joins in time with the piece, and the effects play.
    [Fact]
    public void MusicPiecesFollowOneAnotherWithMoodTracksAndEffects()
    {
        Play.NewPrefs();
        List<string> pieces = new List<string>();
        bool threatMood = false, daySound = false;
        Session.Run(Script());
        Assert.Equal(new[] { "1A1", "1B1", "1C1", "1A1", "1B1" }, pieces.Take(5));
        Assert.True(threatMood);
        Assert.True(daySound);

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            yield return "click GameSettingBtn";
            Assert.True(EffectPlaying("menuClick"));
            yield return "wait 2";
            yield return "click CloseTutorialBtn";
            yield return "click CloseBtn";
            yield return "wait 2";
            foreach (string step in StartGame())
                yield return step;

            string[] last = new string[2];
            for (int i = 0; i < 240; i++)
            {
                for (int s = 0; s < 2; s++)
                {
                    AudioSource source = Bgm.bgmSource[s].audioSource;
                    string name = source.isPlaying ? source.clip.name : null;
                    if (name != null && name != last[s])
                        pieces.Add(name);
                    last[s] = name;
                }
                Assert.True(last[0] != null || last[1] != null, "no music at " + UserData.gameInfo.GetCurGameTime());
                BGMSource mood = Bgm.badSource[0];
                if (mood.audioSource.isPlaying)
                {
                    threatMood = true;
                    Assert.Equal(mood.bindBGMSource.clipname.Substring(0, 2) + "Threat", mood.audioSource.clip.name);
                    Assert.InRange(mood.audioSource.time - mood.bindBGMSource.audioSource.time, -0.05f, 0.05f);
                }
                daySound |= EffectPlaying("Days_1");
                yield return "wait 0.5";
            }
        }
    }

    // Layers follow the population level (over 100: level 2, over 300: level 3), starting in
    // step with the piece; a piece started later gets the level's layers too.
    [Fact]
    public void LayersFollowThePopulationLevel()
    {
        Play.NewPrefs();
        Session.Run(Script());

        IEnumerable<string> Script()
        {
            foreach (string step in Session.SkipTutorials.Concat(StartGame()))
                yield return step;
            BGMSource piece = Bgm.bgmSource[0];
            Assert.Equal("1A1", piece.clipname);
            BGMSource level2 = piece.bgmLevl2, level3 = piece.bgmLevl3;
            Assert.Equal("1A1L2", level2.clipname);
            Assert.Equal("1A1L3", level3.clipname);

            UserData.gameInfo.UpdatePopulationNum(90);
            Assert.Equal(1, Bgm.curLevel);
            Assert.False(level2.IsPlaying() || level3.IsPlaying());
            UserData.gameInfo.UpdatePopulationNum(150);
            Assert.Equal(2, Bgm.curLevel);
            Assert.True(level2.IsPlaying());
            Assert.False(level3.IsPlaying());
            yield return "wait 1";
            Assert.InRange(level2.audioSource.time - piece.audioSource.time, -0.05f, 0.05f);
            UserData.gameInfo.UpdatePopulationNum(400);
            Assert.Equal(3, Bgm.curLevel);
            Assert.True(level2.IsPlaying() && level3.IsPlaying());
            UserData.gameInfo.UpdatePopulationNum(-550);
            Assert.Equal(1, Bgm.curLevel);
            Assert.False(level2.IsPlaying() || level3.IsPlaying());

            // At level 3, piece C (after B, which found both layers taken) brings its own.
            for (int i = 0; i < 150 && Bgm.bgmSource[1].audioSource.time < 27f; i++)
                yield return Session.Active("AchiTip") ? "click CloseBtn" : "wait 0.5";
            Assert.Equal("1B1", Bgm.bgmSource[1].clipname);
            UserData.gameInfo.UpdatePopulationNum(700 - UserData.gameInfo.populationNum);
            Assert.Equal(3, Bgm.curLevel);
            yield return "wait 1.5";
            piece = Bgm.bgmSource[0];
            Assert.Equal("1C1", piece.clipname);
            Assert.True(piece.bgmLevl2.IsPlaying() && piece.bgmLevl3.IsPlaying());
            Assert.Equal("1C1L3", piece.bgmLevl3.clipname);

            // From era 2 a piece hands over at its own end, often to its own source: the next
            // piece lets go of the last one's layers and gets its own.
            UserData.gameInfo.gameDays = 7;
            UserData.gameInfo.SetCurGameTime(SysData.GetEraConfigById(1).daysSeconds[7] - 0.01f);
            yield return "wait 0.5";
            Assert.Equal(2, UserData.gameInfo.gameTimes);
            // Food for them, so hunger does not take the level away.
            UserData.gameInfo.foodNum = 1000;
            UserData.gameInfo.UpdatePopulationNum(700 - UserData.gameInfo.populationNum);
            Assert.Equal(3, Bgm.curLevel);
            string[] last = new string[2];
            bool selfHandOver = false;
            for (int i = 0; i < 400 && !selfHandOver; i++)
            {
                yield return Session.Active("AchiTip") ? "click CloseBtn" : "wait 0.5";
                for (int s = 0; s < 2; s++)
                {
                    piece = Bgm.bgmSource[s];
                    if (piece.IsPlaying() && piece.clipname.StartsWith("2") && piece.bgmLevl2)
                    {
                        Assert.Equal(piece.clipname + "L2", piece.bgmLevl2.clipname);
                        selfHandOver |= last[s] != null && last[s] != piece.clipname && piece.bgmLevl2.IsPlaying();
                    }
                    last[s] = piece.IsPlaying() ? piece.clipname : null;
                }
            }
            Assert.True(selfHandOver);
        }
    }

    // MusicBtn and SEBtn off: a whole game stays silent (pieces, layers, mood tracks, day sound,
    // clicks). Switched on in the game's pause menu, GoOnBtn brings the era's music back; switched
    // off there while a piece and the day sound play, they stay silent after GoOnBtn.
    [Fact]
    public void SwitchedOffMusicAndEffectsStaySilent()
    {
        Play.NewPrefs();
        Session.Run(Script());

        IEnumerable<string> Script()
        {
            yield return "wait 6";
            yield return "click GameSettingBtn";
            yield return "wait 2";
            yield return "click MusicBtn";
            yield return "click SEBtn";
            yield return "click CloseTutorialBtn";
            Assert.False(AudioManager.Instance.IsPlayMusic() || AudioManager.Instance.IsPlaySE());
            yield return "click CloseBtn";
            yield return "wait 2";
            foreach (string step in StartGame())
                yield return step;
            Assert.True(UserData.gameInfo.isGaming);
            // Past the first day's end (its sound) and the first threat (its mood track).
            for (int i = 0; i < 210; i++)
            {
                Assert.DoesNotContain(AllSources(), s => s.IsPlaying());
                Assert.DoesNotContain(Effects(), c => c.audioSource.isPlaying);
                yield return "wait 0.5";
            }
            Assert.True(UserData.gameInfo.GetCurGameTime() > 100f);

            foreach (string step in SwitchInPauseMenu())
                yield return step;
            Assert.True(AudioManager.Instance.IsPlayMusic() && AudioManager.Instance.IsPlaySE());
            Assert.True(Bgm.bgmSource[0].IsPlaying());
            Assert.Equal("1A1", Bgm.bgmSource[0].clipname);

            for (int i = 0; i < 80 && !EffectPlaying("Days_1"); i++)
                yield return "wait 0.5";
            Assert.True(EffectPlaying("Days_1") && Bgm.bgmSource.Any(s => s.IsPlaying()));
            foreach (string step in SwitchInPauseMenu())
                yield return step;
            for (int i = 0; i < 20; i++)
            {
                Assert.DoesNotContain(AllSources(), s => s.IsPlaying());
                Assert.DoesNotContain(Effects(), c => c.audioSource.isPlaying);
                yield return "wait 0.5";
            }
        }

        IEnumerable<string> SwitchInPauseMenu()
        {
            yield return "click StopBtn";
            yield return "wait 2";
            yield return "click GameSettingBtn";
            yield return "wait 2";
            yield return "click MusicBtn";
            yield return "click SEBtn";
            yield return "click CloseBtn";
            yield return "wait 2";
            yield return "click GoOnBtn";
            yield return "wait 2";
        }
    }
}
