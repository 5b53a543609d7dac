using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Joins PlayerFootsteps as the example does: a GameObject with its components, the Inspector
/// fields, Start once, then Update per frame. What was played is read from standard output.
/// </summary>
public class PlayerFootstepsTests
{
    // Each scene stands at its own x, so the colliders of earlier tests are never under it.
    private static int Place;

    private readonly StringWriter Output = new StringWriter();

    public PlayerFootstepsTests()
    {
        // xUnit builds a new instance per fact, so the console is pointed at that fact's own
        // writer before anything prints.
        Console.SetOut(Output);
        Input.Axes.Clear();
        Input.Buttons.Clear();
        Time.deltaTime = 0.1f;
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    private static void Ground(float x, string tag)
    {
        GameObject ground = new GameObject { tag = tag };
        ground.transform.position = new Vector3(x, 0, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
    }

    // A player 1 above ground with the given tag, or above nothing when groundTag is null.
    private static PlayerFootsteps Player(string groundTag)
    {
        // Scenes sit 10 apart and each ground box reaches 1.5 at most to either side, so a ray
        // cast down from one player never meets an earlier scene's ground.
        float x = 10 * ++Place;
        if (groundTag != null) Ground(x, groundTag);
        GameObject player = new GameObject();
        player.transform.position = new Vector3(x, 1, 0);
        player.AddComponent<CharacterController>();
        PlayerFootsteps footsteps = player.AddComponent<PlayerFootsteps>();
        footsteps.FootstepAudioSource = player.AddComponent<AudioSource>();
        footsteps.Speed = 2;
        footsteps.StepLength = 1;
        footsteps.DefaultLeg1FootStep = Clip("Default1");
        footsteps.DefaultLeg2FootStep = Clip("Default2");
        footsteps.UseTerrainFootsteps = false;
        footsteps.TerrainFootsteps = new AudioClip[0];
        footsteps.FootstepTags = new[] { "Grass", "Wood" };
        footsteps.Leg1Footsteps = new[] { Clip("Grass1"), Clip("Wood1") };
        footsteps.Leg2Footsteps = new[] { Clip("Grass2"), Clip("Wood2") };
        return footsteps;
    }

    // Runs the frames and returns the clips played during them, in order.
    private string[] Played(PlayerFootsteps footsteps, int frames)
    {
        // Clearing first drops any Start warnings and earlier frames, so only these frames count.
        Output.GetStringBuilder().Clear();
        for (int frame = 0; frame < frames; frame++) footsteps.Update();
        // Trim removes a trailing '\r' where lines end in "\r\n", so the prefix test still
        // matches.
        return Output.ToString().Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("PlayOneShot ")).Select(line => line.Substring("PlayOneShot ".Length)).ToArray();
    }

    [Fact]
    public void HeldAxisPlaysAlternatingDefaultStepEveryHalfSecond()
    {
        PlayerFootsteps footsteps = Player("Grass");
        footsteps.Start();
        // UseTagDependantSounds is not set by Player, so this fact expects the default clips even
        // on Grass; with no axis held, 10 frames play nothing.
        Assert.Empty(Played(footsteps, 10));
        Input.Axes["Vertical"] = 1;
        // 11 frames of 0.1 s cover 1.1 s, one frame past the second half-second mark, so the first
        // leg's clip and then the second leg's are expected.
        Assert.Equal(new[] { "Default1", "Default2" }, Played(footsteps, 11));
    }

    [Fact]
    public void TaggedGroundPlaysClipsOfItsTagAndUntaggedGroundTheDefaults()
    {
        PlayerFootsteps wood = Player("Wood");
        PlayerFootsteps untagged = Player("Untagged");
        wood.UseTagDependantSounds = untagged.UseTagDependantSounds = true;
        wood.Start();
        untagged.Start();
        Input.Axes["Horizontal"] = 1;
        Assert.Equal(new[] { "Wood1", "Wood2" }, Played(wood, 11));
        // Distinct lets repeated default clips pass while checking which clips play and their
        // first order.
        Assert.Equal(new[] { "Default1", "Default2" }, Played(untagged, 11).Distinct());
    }

    [Fact]
    public void DualLegModeCastsFromTheSteppingLeg()
    {
        PlayerFootsteps footsteps = Player(null);
        float x = footsteps.transform.position.x;
        // Each leg stands over its own box, at x - 1 and x + 1, and the player itself stands over
        // nothing.
        Ground(x - 1, "Grass");
        Ground(x + 1, "Wood");
        footsteps.FirstLeg = new GameObject().transform;
        footsteps.SecondLeg = new GameObject().transform;
        footsteps.UseTagDependantSounds = footsteps.UseDualLegMode = true;
        footsteps.FirstLeg.position = new Vector3(x - 1, 1, 0);
        footsteps.SecondLeg.position = new Vector3(x + 1, 1, 0);
        footsteps.Start();
        Input.Axes["Vertical"] = 1;
        // The first step is expected from FirstLeg over Grass, the second from SecondLeg over
        // Wood.
        Assert.Equal(new[] { "Grass1", "Wood2" }, Played(footsteps, 11));
    }

    [Fact]
    public void TerrainGroundPlaysATerrainClip()
    {
        PlayerFootsteps footsteps = Player("Terrain");
        footsteps.UseTagDependantSounds = footsteps.UseTerrainFootsteps = true;
        footsteps.TerrainFootsteps = new[] { Clip("Terrain1"), Clip("Terrain2") };
        footsteps.Start();
        Input.Axes["Vertical"] = 1;
        // The terrain clip is chosen at random, so either name passes; 6 frames cover 0.6 s, room
        // for exactly one step.
        Assert.Contains(Assert.Single(Played(footsteps, 6)), new[] { "Terrain1", "Terrain2" });
        // With tag sounds off, terrain clips still play.
        footsteps.UseTagDependantSounds = false;
        Assert.Contains(Played(footsteps, 5), clip => clip.StartsWith("Terrain"));
    }

    [Fact]
    public void HoldingJumpStopsTheFootstep()
    {
        PlayerFootsteps footsteps = Player("Grass");
        footsteps.Start();
        // With no axis held, the first frame's output must hold no "Stop".
        Played(footsteps, 1);
        Assert.DoesNotContain("Stop", Output.ToString());
        Input.Buttons.Add("Jump");
        Played(footsteps, 1);
        // Played cleared the writer, so with Jump held the whole output of that frame must be the
        // single line "Stop".
        Assert.Equal("Stop", Output.ToString().Trim());
    }

    // A player whose every mode can work, changed by setup, then started.
    private static PlayerFootsteps Started(Action<PlayerFootsteps> setup)
    {
        PlayerFootsteps footsteps = Player(null);
        // With all modes on, legs set and one terrain clip, the only Inspector fields a fact's
        // setup changes are the ones that make a mode fail.
        footsteps.UseTagDependantSounds = footsteps.UseDualLegMode = footsteps.UseTerrainFootsteps = true;
        footsteps.FirstLeg = new GameObject().transform;
        footsteps.SecondLeg = new GameObject().transform;
        footsteps.TerrainFootsteps = new[] { Clip("Terrain1") };
        setup(footsteps);
        footsteps.Start();
        return footsteps;
    }

    [Fact]
    public void StartupCheckTurnsOffTagAndDualLegModesThatCannotWork()
    {
        PlayerFootsteps working = Started(footsteps => { });
        Assert.True(working.UseTagDependantSounds && working.UseDualLegMode && working.UseTerrainFootsteps);
        // Two tags need two clips per leg; one Leg1 clip or no Leg2 clips are both expected to
        // turn off tag sounds and, with them, dual-leg mode.
        foreach (PlayerFootsteps fewerClips in new[] { Started(footsteps => footsteps.Leg1Footsteps = new[] { Clip("Grass1") }), Started(footsteps => footsteps.Leg2Footsteps = new AudioClip[0]) })
        {
            Assert.False(fewerClips.UseTagDependantSounds);
            Assert.False(fewerClips.UseDualLegMode);
        }

        // An empty tag is expected to turn off tag sounds.
        Assert.False(Started(footsteps => footsteps.FootstepTags = new[] { "Grass", "" }).UseTagDependantSounds);
        Assert.False(Started(footsteps => footsteps.UseTagDependantSounds = false).UseDualLegMode);
        Assert.False(Started(footsteps => footsteps.FirstLeg = null).UseDualLegMode);
        Assert.False(Started(footsteps => footsteps.SecondLeg = null).UseDualLegMode);
    }

    [Fact]
    public void StartupCheckTurnsOffTerrainFootstepsThatCannotWork()
    {
        // "Terrain" listed among the tags, or no terrain clips, is each expected to turn off
        // terrain footsteps.
        Assert.False(Started(footsteps => footsteps.FootstepTags = new[] { "Grass", "Terrain" }).UseTerrainFootsteps);
        Assert.False(Started(footsteps => footsteps.TerrainFootsteps = new AudioClip[0]).UseTerrainFootsteps);
    }
}
