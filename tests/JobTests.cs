/*
 * Runs the game's scenes from scripted input lines and checks player movement, the wisp, switches,
 * dialogue, scene changes and editor drawing. Open zeroes the static respawn points, loads a scene
 * through Program.Open and runs its lines through Program.Execute. Play then feeds more lines to
 * the same scene, so each assertion sees the state that all earlier lines of that test left
 * behind. Get and Position look objects up by name, and Printed captures what a call writes to the
 * console. The expected numbers depend on the scene layouts and on the step counts written in each
 * script.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens a scene that play/ builds and plays it from input lines, as the start program does.
public class JobTests
{
    /// <summary>
    /// Each line steers the wisp with the second stick from its start to the spring, the energy
    /// panel or the torch, and the tests follow it with Fire3 to attach the wisp there.
    /// </summary>
    const string WispToSpring = "25 Horizontal2=1 Vertical2=-0.8";
    const string WispToPanel = "43 Horizontal2=1 Vertical2=0.4";
    const string WispToTorch = "39 Horizontal2=-1 Vertical2=0.27";

    // The respawn points are static and survive a scene load: each run starts without them.
    static void Open(string scene, params string[] lines)
    {
        Player.startPosition = Vector3.zero;
        Player.cameraStartPosition = Vector3.zero;
        Wisp.startPosition = Vector3.zero;
        Enemy.startPosition = Vector3.zero;
        Program.Open(scene);
        Play(lines);
    }

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Execute(line);
        }
    }

    static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static Vector3 Position(string name)
    {
        return GameObject.Find(name).transform.position;
    }

    static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // The console is swapped out for the call and put back in finally, so an exception from
        // the action cannot leave later tests writing into this buffer.
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void Start_opens_a_scene_and_prints_the_state_after_each_line()
    {
        // Main reads its script from standard input, so a StringReader stands in for the keyboard.
        Console.SetIn(new StringReader("10 Horizontal=1\nwalk\n"));
        // With the scene name Body as argument, the test expects three printed lines: the state
        // right after opening, with the player still at (0.00, 0.50), the state after the ten
        // steps, with the player moved, and a usage line for the unknown word walk.
        string[] body = Printed(() => Program.Main(new[] { "Body" })).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Console.SetIn(new StringReader(""));
        // With no argument and empty input, Main is expected to open Intro and print its state
        // once.
        string intro = Printed(() => Program.Main(new string[0]));

        Assert.Equal(3, body.Length);
        Assert.Contains("Body t=", body[0]);
        Assert.Contains("player=(0.00, 0.50)", body[0]);
        Assert.Contains("Body t=", body[1]);
        Assert.DoesNotContain("player=(0.00, 0.50)", body[1]);
        Assert.StartsWith("usage:", body[2]);
        Assert.StartsWith("Intro t=", intro);
    }

    [Fact]
    public void Player_runs_turns_and_jumps()
    {
        Open("Body", "10 Horizontal=1");
        Rigidbody2D body = Get<Rigidbody2D>("Player");
        Assert.InRange(body.velocity.x, 1f, 4.9f);
        Assert.True(Position("Player").x > 0);
        Assert.Equal(0, GameObject.Find("Player").transform.eulerAngles.y);

        Play("20 Horizontal=-1");
        Assert.Equal(180, GameObject.Find("Player").transform.eulerAngles.y);

        Play("20", "Jump");
        // Jump sets the vertical speed to exactly 10; one step later the test expects a gravity
        // scale of 12.
        Assert.Equal(10, body.velocity.y, 3);
        Play("1");
        Assert.Equal(12, body.gravityScale, 3);
    }

    [Fact]
    public void Jump_is_allowed_just_after_leaving_a_ledge_but_not_once_coyote_time_is_over()
    {
        // The two runs differ only by two steps of running before the jump: after 141 steps the
        // jump still gives 10 upward, and after 143 the player is already falling and the jump is
        // refused.
        Open("Body", "141 Horizontal=1", "Horizontal=1 Jump");
        Assert.Equal(10, Get<Rigidbody2D>("Player").velocity.y, 3);

        Open("Body", "143 Horizontal=1", "Horizontal=1 Jump");
        Assert.True(Get<Rigidbody2D>("Player").velocity.y < 0);
    }

    [Fact]
    public void Player_slides_down_a_wall_and_jumps_away_from_it()
    {
        Open("Body", "160 Horizontal=1", "20 Horizontal=1 Jump", "10 Horizontal=1");
        Assert.True(Get<Animator>("Player").GetBool("Sliding"));
        Assert.True(Get<ParticleSystem>("WallParticle").enableEmission);
        // While sliding, gravity is cut to 0.3, and the jump that follows pushes the player off at
        // a speed of 5 away from the wall, turned to face the other way.
        Assert.Equal(0.3f, Get<Rigidbody2D>("Player").gravityScale, 3);

        Play("Horizontal=1 Jump", "Horizontal=1");
        Assert.Equal(-5, Get<Rigidbody2D>("Player").velocity.x, 3);
        Assert.Equal(180, GameObject.Find("Player").transform.eulerAngles.y);
    }

    [Fact]
    public void Spring_switched_on_by_the_wisp_throws_the_player_higher()
    {
        Open("Body", WispToSpring);
        Assert.True(Get<SpriteRenderer>("SpringOutline").enabled);
        Assert.Equal("Elevator", LayerMask.LayerToName(GameObject.Find("SpringBody").layer));

        // The wisp on the spring changes the spring body's layer from Elevator to Spring, and a
        // jump from it gives 15 instead of the usual 10.
        Play("Fire3", "30 Horizontal=1", "10");
        Assert.Equal("Spring", LayerMask.LayerToName(GameObject.Find("SpringBody").layer));
        Play("Jump");
        Assert.Equal(15, Get<Rigidbody2D>("Player").velocity.y, 3);
        Assert.True(Get<Animator>("Spring").GetBool("Jump"));
    }

    [Fact]
    public void Camera_zone_stores_the_checkpoints_of_its_level_and_draws_the_camera()
    {
        Open("Body", "100 Horizontal=1");
        // Running 100 steps right enters the camera zone, which stores these checkpoints; the
        // camera itself is only expected somewhere between x 5 and 12.4, still moving toward the
        // stored start.
        Assert.Equal(new Vector3(10, 0.5f, 0), Player.startPosition);
        Assert.Equal(new Vector3(10, 3, 0), Wisp.startPosition);
        Assert.Equal(new Vector3(6, 0.5f, 0), Enemy.startPosition);
        Assert.Equal(new Vector3(12.5f, 4, -10), Player.cameraStartPosition);
        Assert.InRange(Position("Main Camera").x, 5f, 12.4f);
    }

    [Fact]
    public void Restart_and_the_enemy_bring_everyone_back_to_the_last_checkpoint()
    {
        // R sends the player to the stored checkpoint at x 10 and the wisp to height 3.
        Open("Body", "100 Horizontal=1", "R", "1");
        Assert.Equal(10, Position("Player").x, 3);
        Assert.Equal(3, Position("Wisp").y, 3);

        Play("20 Horizontal=1");
        Assert.True(Position("Enemy").x > 6);
        // After 260 more steps the enemy has reached the player, and both go back to their
        // checkpoints: the player to x 10 and the enemy to about x 6.
        Play("260");
        Assert.Equal(10, Position("Player").x, 3);
        Assert.InRange(Position("Enemy").x, 6f, 7f);
    }

    [Fact]
    public void Wisp_attaches_to_an_interactible_and_detaches()
    {
        Open("Body", "Fire3");
        Wisp wisp = Object.FindObjectOfType<Wisp>();
        Assert.False(wisp.interacting);

        Play(WispToPanel, "Fire3", "1");
        Assert.True(wisp.interacting);
        // Once attached, the wisp sits at the panel's position (5, 5, 0) and changes layer and
        // particle system.
        Assert.Equal(new Vector3(5, 5, 0), Position("Wisp"));
        Assert.Equal("Wisp_Interacting", LayerMask.LayerToName(GameObject.Find("Wisp").layer));
        Assert.True(Get<ParticleSystem>("WispInteractingParticle").enableEmission);
        Assert.False(Get<ParticleSystem>("WispParticle").enableEmission);

        Play("Fire3");
        Assert.False(wisp.interacting);
    }

    [Fact]
    public void Wisp_flying_into_the_ground_is_sent_back_to_its_start()
    {
        Open("Body", "25 Vertical2=-1");
        // Flying down stops the wisp at height 0.12 above the ground; one more step of pushing
        // down sends it back to (0, 3, 0).
        Assert.Equal(0.12f, Position("Wisp").y, 3);
        Play("Vertical2=-1");
        Assert.Equal(new Vector3(0, 3, 0), Position("Wisp"));
    }

    [Fact]
    public void NPC_dialogue_types_its_lines_and_moves_on_with_jump()
    {
        Open("Body", "30 Horizontal=-1", "25");
        Dialogue dialogue = Object.FindObjectOfType<Dialogue>();
        Assert.True(dialogue.inDialogue);
        Assert.True(Get<Animator>("DialogueBox").GetBool("On"));
        Assert.Equal("Wisp", dialogue.messagePortrait.sprite.name);
        Assert.StartsWith("Hel", dialogue.textToPrint);
        Assert.NotEqual("Hello there!", dialogue.textToPrint);

        // Jump while text is still typing shows the whole line at once; the next Jump moves on to
        // the next line and to its portrait.
        Play("Jump", "3");
        Assert.Equal("Hello there!", dialogue.textToPrint);
        Play("Jump", "60");
        Assert.Equal("Npc", dialogue.messagePortrait.sprite.name);
        Assert.Equal("Mind the shadow.", dialogue.textToPrint);

        Play("Jump", "10");
        Assert.False(dialogue.inDialogue);
        Assert.False(Get<Animator>("DialogueBox").GetBool("On"));
        Play("10 Horizontal=1", "20 Horizontal=-1");
        Assert.False(dialogue.inDialogue);

        // ShowMessange is called directly with index 12, which leads to the line checked after 80
        // steps.
        dialogue.ShowMessange(12);
        Play("80");
        Assert.Equal("You made it. Rest now.", dialogue.textToPrint);
    }

    [Fact]
    public void Dialogue_holds_the_player_the_wisp_and_the_enemy()
    {
        // The dialogue is started first; the positions taken after it began must not change under
        // stick input, and Jump must give no upward speed.
        Open("Body", "30 Horizontal=-1 Horizontal2=0.1", "40");
        Vector3 player = Position("Player"), wisp = Position("Wisp"), enemy = Position("Enemy");

        Play("10 Horizontal=-1 Horizontal2=1");
        Assert.Equal(player.x, Position("Player").x, 3);
        Assert.Equal(wisp, Position("Wisp"));
        Assert.Equal(enemy, Position("Enemy"));
        Play("Jump");
        Assert.Equal(0, Get<Rigidbody2D>("Player").velocity.y, 3);
    }

    [Fact]
    public void Energy_panel_opens_its_gate_while_the_wisp_is_at_it()
    {
        Open("Body", WispToPanel, "Fire3", "30");
        Assert.True(Get<Gate>("PanelGate").on);
        Assert.False(Get<BoxCollider2D>("PanelGate").enabled);
        // The gate door is expected partway open after 30 steps, between heights 5.5 and 6.79.
        Assert.InRange(Position("PanelGateDoor").y, 5.5f, 6.79f);
    }

    [Fact]
    public void Panel_and_torch_switch_off_when_the_wisp_is_gone()
    {
        // Leaving for 100 steps carries the wisp away from the panel or the torch, and the gate or
        // the portal goes off again.
        Open("Body", WispToPanel, "Fire3", "100 Horizontal=1");
        Assert.False(Get<Gate>("PanelGate").on);

        Open("Body", WispToTorch, "Fire3", "100 Horizontal=1");
        Assert.False(Object.FindObjectOfType<Portal>().on);
    }

    [Fact]
    public void Pressure_plate_under_the_box_opens_its_gate()
    {
        Open("Body", "30");
        Assert.True(Get<Gate>("PlateGate").on);
        Assert.False(Get<BoxCollider2D>("PlateGate").enabled);
        // The box is expected to rest on the plate after 30 steps, pushing the button below 1.7.
        Assert.True(Position("PlateButton").y < 1.7f);
    }

    [Fact]
    public void Falling_box_drops_its_horizontal_speed_and_weighs_more()
    {
        Open("Body", "5");
        Rigidbody2D box = Get<Rigidbody2D>("Box");
        // Five steps in, the box is still falling with mass 8; the horizontal speed set by hand is
        // cleared in the next step, and once it has landed the mass is back to 2.
        Assert.Equal(8, box.mass);
        box.velocity = new Vector2(3, box.velocity.y);
        Play("1");
        Assert.Equal(0, box.velocity.x);

        Play("30");
        Assert.Equal(2, box.mass);
    }

    [Fact]
    public void Lit_torch_opens_its_portal()
    {
        Open("Body", WispToTorch, "Fire3", "1");
        Portal portal = Object.FindObjectOfType<Portal>();
        Assert.True(portal.on);
        Assert.False(Get<BoxCollider2D>("Portal").enabled);
        Assert.True(Get<Animator>("Portal").GetBool("On"));
    }

    [Fact]
    public void Elevator_moves_with_the_second_stick_up_to_its_max_marker()
    {
        Open("Body", "12 Vertical2=-1", "92 Horizontal2=1", "Fire3", "100 Vertical2=1");
        // The elevator is expected to stop at its max marker, between 4.5 and 4.55, and stay there
        // after the wisp lets go, even with the stick pushed down.
        Assert.InRange(Position("Elevator").y, 4.5f, 4.55f);
        Assert.False(Get<Gate>("PlateGate").on);

        Play("Fire3", "10 Vertical2=-1");
        Assert.InRange(Position("Elevator").y, 4.5f, 4.55f);
    }

    [Fact]
    public void Scene_change_clears_the_start_positions_and_loads_its_scene()
    {
        // The spring jump carries the player into the zone that loads End, and the load is
        // expected to clear all four static positions.
        Open("Body", WispToSpring, "Fire3", "30 Horizontal=1", "10", "20 Jump");
        Assert.Equal("End", SceneManager.GetActiveScene().name);
        Assert.Equal(Vector3.zero, Player.startPosition);
        Assert.Equal(Vector3.zero, Player.cameraStartPosition);
        Assert.Equal(Vector3.zero, Wisp.startPosition);
        Assert.Equal(Vector3.zero, Enemy.startPosition);
    }

    [Fact]
    public void Intro_plays_its_dialogue_after_two_seconds_then_loads_Body()
    {
        // The dialogue's pause reads the same where the decimal separator is a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The dialogue starts about two seconds in, so after 95 steps it has not begun, and after
        // 40 more it shows its first line.
        Open("Intro", "95");
        Dialogue dialogue = Object.FindObjectOfType<Dialogue>();
        Assert.False(dialogue.inDialogue);

        Play("40");
        Assert.Equal("Wake up.", dialogue.textToPrint);
        Play("Jump", "90");
        Assert.Equal("Follow me.", dialogue.textToPrint);
        Play("Jump", "140");
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Play("20");
        Assert.Equal("Body", SceneManager.GetActiveScene().name);
        // Switching back to the invariant culture keeps later tests' printed numbers, such as the
        // gizmo strings below, with a dot as the decimal separator.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void Ending_tires_the_player_and_the_wisp_brings_the_end()
    {
        // Three talks with the NPC, the torch lit and 50 steps left make the player tired and able
        // to interact, with its outline still hidden until the wisp comes close.
        Open("Body", "30 Horizontal=-1", "30", "Jump", "30", "Jump", "30", WispToTorch, "Fire3", "50 Horizontal=-1");
        Player player = Object.FindObjectOfType<Player>();
        Assert.True(player.interagible);
        Assert.True(Get<Animator>("Player").GetBool("Tired"));
        Assert.False(player.outline.active);

        Play("Fire3", "30 Horizontal2=-1 Vertical2=-0.5");
        Assert.True(player.outline.active);
        Play("Fire3", "80");
        Assert.Equal("You made it. Rest now.", Object.FindObjectOfType<Dialogue>().textToPrint);
        Play("Jump", "30");
        Assert.Equal("End", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Snap_to_grid_snaps_in_edit_mode_and_disables_itself_in_play()
    {
        Open("Body");
        // Opening without any step already snaps the NPC to the grid, and the first played step
        // disables the snapping.
        Assert.Equal(-3.2f, Position("NPC").x, 3);
        Assert.Equal(0.96f, Position("NPC").y, 3);

        Play("1");
        Assert.False(Get<SnapToGrid>("NPC").enabled);
    }

    [Fact]
    public void Selecting_an_object_draws_its_gizmos()
    {
        Open("Body");
        string zone = Printed(() => Play("select ZoneB"));
        // Selecting the zone prints one coloured sphere of radius 0.2 for each stored point, and
        // the player draws a small cube at its origin.
        Assert.Contains("sphere (9.92, 0.64, 0.00) radius 0.2 RGBA(1.00, 0.00, 0.00, 1.00)", zone);
        Assert.Contains("sphere (9.92, 2.88, 0.00) radius 0.2 RGBA(0.00, 0.00, 1.00, 1.00)", zone);
        Assert.Contains("sphere (6.08, 0.64, 0.00) radius 0.2 RGBA(0.00, 1.00, 0.00, 1.00)", zone);
        Assert.Contains("cube (0.00, 0.00, 0.00) size (0.40, 0.10, 0.10)", Printed(() => Play("select Player")));
    }
}
