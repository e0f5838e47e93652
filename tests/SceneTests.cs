/*
 * Drives the example's scenes frame by frame through World and checks what the player sees: text
 * dilation on hover, scene changes from clicks, video ends and the Return key, the Game scene's
 * starting room, pause and time scale, sound playback, fades and the debug attack. Each test
 * begins with World.Load, which resets Host and gives it a new log, so a test sees no objects or
 * log lines from the one before it. Host.Scene and Host.QuitRequested report what the scene code
 * asked for, and World.Send delivers one UI event inside a single frame.
 */
using System.Collections;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// Reads the face dilation of the named object's TextMeshPro material; the tests expect 0.2
    /// while an item is highlighted and 0 otherwise.
    /// </summary>
    static float Dilate(string text) => World.Find(text).GetComponent<TextMeshProUGUI>().fontMaterial.GetFloat(ShaderUtilities.ID_FaceDilate);

    [Fact]
    public void MainMenuHighlightsButtonsAndPlayLoadsTheCutscene()
    {
        World.Load("MainMenu");
        // The title text is expected at 0.2 straight after loading, before any pointer event.
        Assert.Equal(0.2f, Dilate("LokiText"));
        foreach (var button in new[] { "Play", "Quit" })
        {
            World.Send("enter:" + button);
            Assert.Equal(0.2f, Dilate(button));
            World.Send("exit:" + button);
            Assert.Equal(0f, Dilate(button));
        }
        World.Send("click:Play");
        Assert.Equal("OpenCutscene", Host.Scene);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        World.Load("MainMenu");
        World.Send("click:Quit");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void RobertPlaysOnceThenIdles()
    {
        World.Load("MainMenu");
        World.Run(90);
        var animator = World.Find("Robert").GetComponent<Animator>();
        World.Send("click:Robert");
        World.Run(2);
        // Two frames after the click the animator is in robert, and 60 frames later it is back in
        // idleRobert, so the clip plays once and must end inside that window.
        Assert.Equal("robert", animator.state);
        World.Run(60);
        Assert.Equal("idleRobert", animator.state);
    }

    [Fact]
    public void CutsceneEndOrReturnLoadsGame()
    {
        World.Load("OpenCutscene");
        // The cutscene must still be showing after 170 frames and must have moved on to Game
        // within the next 20.
        LeavesAfterTheVideoOrOnReturn("OpenCutscene", 170, "Game");
    }

    // Still in the scene after the given frames, in the next one 20 frames later; Return leaves at once.
    static void LeavesAfterTheVideoOrOnReturn(string scene, int frames, string next)
    {
        World.Run(frames);
        Assert.Equal(scene, Host.Scene);
        World.Run(20);
        Assert.Equal(next, Host.Scene);

        // Reloading starts the scene over, so the Return path is tested from a fresh start; the
        // key is held on the third frame.
        World.Load(scene);
        World.Run(2);
        World.Run(1, "Return");
        Assert.Equal(next, Host.Scene);
    }

    [Fact]
    public void GameStartsInRoomOne()
    {
        World.Load("Game");
        World.Run(1);
        var room = GameObject.FindGameObjectWithTag("Level").GetComponent<levelManager>();
        Assert.Equal("RoomOne(Clone)", room.name);
        Assert.Equal("RoomOne", room.thisLevel.name);
        var player = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal(World.Find("SpawnPoint").transform.position, player.transform.position);
        Assert.Equal(2, player.GetComponent<MovementController>().health);
        Assert.Same(World.Find("Background").transform, World.Find<CinemachineVirtualCamera>().m_Follow);
        Assert.All(new[] { "HeartOne", "HeartTwo" }, h => Assert.Equal("HeartFull", World.Find(h).GetComponent<Image>().sprite.name));
        Assert.True(AudioManager.instance.IsPlaying("BackgroundMusic"));
    }

    [Fact]
    public void PauseStopsTimeAndMenuReturnsWithTimeRunning()
    {
        World.Load("Game");
        World.Run(2);
        World.Run(1, "Escape");
        Assert.True(World.Find("PauseUI").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // The frame with no keys keeps the two Escape presses apart.
        World.Run(1);
        World.Run(1, "Escape");
        Assert.False(World.Find("PauseUI").activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // With the pause UI closed, a Menu click leaves the scene unchanged; only after Escape
        // opens it again does the click load MainMenu, and time runs at scale 1 there.
        World.Send("click:Menu");
        Assert.Equal("Game", Host.Scene);
        World.Run(1, "Escape");
        World.Send("enter:Menu");
        Assert.Equal(0.2f, Dilate("Menu"));
        World.Send("exit:Menu");
        Assert.Equal(0f, Dilate("Menu"));
        World.Send("click:Menu");
        Assert.Equal("MainMenu", Host.Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SoundsPlayStopAndWarnOnUnknownNames()
    {
        World.Load("Game");
        var audio = AudioManager.instance;
        // Every sound must own its own source, or Play, Stop and IsPlaying on one name would act
        // on another.
        Assert.Equal(audio.sounds.Length, audio.sounds.Select(s => s.source).Distinct().Count());
        audio.Play("Dash");
        Assert.True(audio.IsPlaying("Dash"));
        Assert.False(audio.IsPlaying("Run"));
        audio.Stop("Dash");
        Assert.False(audio.IsPlaying("Dash"));
        // An unknown name writes a warning to World.Log instead of throwing.
        audio.Play("Nothing");
        Assert.Contains("Warning: Sound: Nothing not found!", World.Log.ToString());
    }

    [Fact]
    public void FadesRunOneAfterAnother()
    {
        World.Load("Game");
        var fade = World.Find<Fade>();
        var screen = World.Find("Black").GetComponent<Image>();
        fade.FadeEvent();
        fade.StartCoroutine(fade.fadeFromBlack(1));
        int frames = 0;
        // Counts frames until the screen is fully black, capped at 200 so a fade that never
        // finishes fails instead of looping forever.
        for (; screen.color.a < 1f && frames < 200; frames++) World.Run(1);
        Assert.InRange(frames, 58, 61);
        // The fade from black only runs after the first fade ends, so alpha is back at 0 about 62
        // frames later.
        World.Run(62);
        Assert.True(screen.color.a <= 0f);
    }

    [Fact]
    public void EndReturnsToMenuOnReturnOrAfterTheVideo()
    {
        World.Load("End");
        World.Run(1);
        Assert.Equal(World.Find("Setup").transform.position, World.Find("EndBackground").transform.position);
        // The frame count is given as a sum, and the helper adds 20 frames for the switch to
        // MainMenu.
        LeavesAfterTheVideoOrOnReturn("End", 180 + 230, "MainMenu");
    }

    [Fact]
    public void SpaceSpawnsTheDebugAttack()
    {
        World.Load("Game");
        World.Run(1);
        // No attack is tagged before Space is pressed.
        Assert.Null(GameObject.FindGameObjectWithTag("OdinAttackSide"));
        World.Run(1, "Space");
        Assert.Equal("OdinAttackOne(Clone)", GameObject.FindGameObjectWithTag("OdinAttackSide").name);
    }
}
