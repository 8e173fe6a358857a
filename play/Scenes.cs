/*
 * Registers the game's layer names and scene builders with the engine, and builds each scene's
 * objects when that scene opens. Register fills the layer table and stores the three builders as
 * delegates; Engine.Open runs the named one, so every opening builds fresh objects. Each builder
 * creates objects through Make, gives them colliders through Solid or Trigger, and sets the fields
 * of the game's components by hand, building any object a field refers to first. Intro holds a
 * camera, the dialogue and a Transition naming Body; End holds only a camera; Body holds the
 * playable level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// The scenes, built in code as the editor would have placed them; art is blank placeholders.
// Trigger messages go in creation order, so the player and the wisp come first and the camera zones
// before the interactibles.
public static class Scenes
{
    public static void Register()
    {
        // Clearing first keeps repeated calls from adding the names twice. Each name's list index
        // is its layer number, so Ground is 1, Player 3, Wisp 4, Spring 6, Elevator 7 and Box 8.
        Engine.layers.Clear();
        Engine.layers.AddRange(new[] { "Default", "Ground", "Wall", "Player", "Wisp", "Wisp_Interacting", "Spring", "Elevator", "Box" });
        // Each builder runs again on every Open of its scene, so nothing from an earlier visit is
        // reused.
        Engine.scenes["Intro"] = Intro;
        Engine.scenes["Body"] = Body;
        Engine.scenes["End"] = End;
    }

    static void Intro()
    {
        MakeCamera();
        MakeDialogue();
        Transition transition = Make("Transition", 0, 0).AddComponent<Transition>();
        transition.dialogue = 0;
        transition.scene = "Body";
    }

    static void End()
    {
        MakeCamera();
    }

    static void Body()
    {
        MakeCamera();
        MakeDialogue();

        // Centred at y 0.5 with a collider 1 high, the player has its feet at y 0, the top of the
        // Ground block, which is centred at y -1 and is 2 high.
        GameObject playerObject = Make("Player", 0, 0.5f, "Player", "Player");
        // Solid returns the collider, so .gameObject leads back to the player object to add the
        // Rigidbody2D beside it.
        Solid(playerObject, 0.5f, 1).gameObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<Animator>();
        Player player = playerObject.AddComponent<Player>();
        player.speed = 5;
        player.gravityScale = 3;
        player.acceleration = 10;
        player.airAcceleration = 5;
        player.jumpForce = 10;
        player.springMultiplier = 1.5f;
        player.jumpTolerance = 0.1f;
        player.wallJumpTolerance = 0.1f;
        player.wallJumpStun = 0.2f;
        player.groundCheckColor = Color.green;
        player.groundCheckPivot = new Vector2(0, -0.5f);
        player.groundCheckSize = new Vector2(0.4f, 0.1f);
        // Standing counts on springs, elevators and boxes as well as on ground and walls, while
        // the wall mask below uses only Ground and Wall.
        player.whatIsGround = LayerMask.GetMask("Ground", "Wall", "Spring", "Elevator", "Box");
        player.whatIsSpring = LayerMask.GetMask("Spring");
        player.fallParticle = Make("FallParticle", 0, 0).AddComponent<ParticleSystem>();
        player.jumpParticle = Make("JumpParticle", 0, 0).AddComponent<ParticleSystem>();
        player.wallParticle = Make("WallParticle", 0, 0).AddComponent<ParticleSystem>();
        player.lowerWallCheckColor = Color.blue;
        // Each wall box reaches from 0.25 to 0.35 in x from the player's centre, starting at the
        // collider's edge (half width 0.25). The lower box spans y -0.4 to -0.1 and the upper one
        // 0.1 to 0.4.
        player.lowerWallCheckPivot = new Vector2(0.3f, -0.25f);
        player.lowerWallCheckSize = new Vector2(0.1f, 0.3f);
        player.upperWallCheckColor = Color.blue;
        player.upperWallCheckPivot = new Vector2(0.3f, 0.25f);
        player.upperWallCheckSize = new Vector2(0.1f, 0.3f);
        player.whatIsWall = LayerMask.GetMask("Ground", "Wall");
        player.interactCheckColor = Color.red;
        player.interactCheckPivot = new Vector3(0, 0.5f, 0);
        player.interactCheckSize = new Vector3(3, 3, 0);
        player.whatIsWisp = LayerMask.GetMask("Wisp");
        player.interactCollider = Make("InteractCollider", 0, 0);
        player.outline = Make("PlayerOutline", 0, 0);
        player.cameraSpeed = 3;

        GameObject wispObject = Make("Wisp", 0, 3, "Wisp");
        // A gravity scale of 0 keeps the wisp's rigidbody from falling.
        Trigger(wispObject, 0.2f, 0.2f).gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        Wisp wisp = wispObject.AddComponent<Wisp>();
        wisp.wispVisual = Make("WispVisual", 0, 3);
        wisp.speed = 6;
        wisp.acceleration = 10;
        wisp.particle = Make("WispParticle", 0, 0).AddComponent<ParticleSystem>();
        wisp.interactingParticle = Make("WispInteractingParticle", 0, 0).AddComponent<ParticleSystem>();
        wisp.whatIsAll = LayerMask.GetMask("Ground", "Wall");

        // Ground to a ledge at x 13, a pit floor, and the wall beyond it.
        Solid(Make("Ground", -8.5f, -1, "Ground"), 43, 2);
        // The pit floor spans x 13 to 15 with its top at y -1.5, 1.5 below the ground's top at 0;
        // the wall spans x 15 to 17 and y -2.5 to 8.
        Solid(Make("Pit", 14, -2, "Ground"), 2, 1);
        Solid(Make("Wall", 16, 2.75f, "Wall"), 2, 10.5f);

        // Both zones are 12 high about y 4, so they cover y -2 to 10. ZoneA covers x -8 to 8 and
        // ZoneB covers x 8 to 17, so they meet at x 8.
        MakeZone("ZoneA", 0, 4, 16, new Vector3(0, 0.5f, 0), new Vector3(0, 3, 0), new Vector3(-12, 0.5f, 0));
        MakeZone("ZoneB", 12.5f, 4, 9, new Vector3(10, 0.5f, 0), new Vector3(10, 3, 0), new Vector3(6, 0.5f, 0));

        // Placed off its grid; SnapToGrid puts it on in edit mode.
        GameObject npcObject = Make("NPC", -3.05f, 1.02f);
        Trigger(npcObject, 1, 2);
        npcObject.AddComponent<SnapToGrid>();
        NPC npc = npcObject.AddComponent<NPC>();
        npc.dialogue = 1;
        npc.anim = npcObject.AddComponent<Animator>();

        // The enemy stays on the Default layer, which none of the layer masks in this scene
        // include; its visual is a separate object made at the same point.
        GameObject enemyObject = Make("Enemy", -12, 0.5f, "Default", "Enemy");
        Trigger(enemyObject, 0.5f, 1);
        Enemy enemy = enemyObject.AddComponent<Enemy>();
        enemy.speed = 1;
        enemy.visualSpeed = 5;
        enemy.visual = Make("EnemyVisual", -12, 0.5f);

        // EndTrigger has no component of its own, only its tag and a 1 by 2 trigger.
        Trigger(Make("EndTrigger", -7.5f, 1, "Default", "EndTrigger"), 1, 2);
        GameObject exit = Make("ChangeScene", 3, 3.75f);
        Trigger(exit, 1, 0.5f);
        exit.AddComponent<ChangeScene>().scene = "End";

        // The spring is split in two. SpringBody carries the solid collider that the Spring
        // component holds in its collider field, and it starts on the Elevator layer, spanning y
        // -1 to 0, level with the ground's top. The Spring object keeps the trigger and the
        // behaviour.
        GameObject springBody = Make("SpringBody", 3, -0.5f, "Elevator");
        GameObject springObject = Make("Spring", 3, 0.5f, "Default", "Interactible");
        Trigger(springObject, 1, 1);
        springObject.AddComponent<Animator>();
        Spring spring = springObject.AddComponent<Spring>();
        spring.collider = Solid(springBody, 1, 1);
        spring.outlineSprite = Outline("SpringOutline");
        spring.checkSize = new Vector3(1, 1, 0);
        spring.whatIsWisp = LayerMask.GetMask("Wisp");
        spring.whatIsWispInteract = LayerMask.GetMask("Wisp_Interacting");
        spring.checkPlayerSize = new Vector3(1, 1, 0);
        spring.whatIsPlayer = LayerMask.GetMask("Player");

        GameObject panelObject = Make("Panel", 5, 5, "Default", "Interactible");
        Trigger(panelObject, 1, 1);
        EnergyPainel panel = panelObject.AddComponent<EnergyPainel>();
        // MakeGate builds and returns the gate, so the panel can hold it as its target; the plate
        // below does the same.
        panel.target = MakeGate("PanelGate", 7, 5);
        panel.outlineSprite = Outline("PanelOutline");
        panel.checkSize = new Vector3(1, 1, 0);
        panel.whatIsWisp = LayerMask.GetMask("Wisp");
        panel.whatIsWispInteract = LayerMask.GetMask("Wisp_Interacting");

        // The box falls onto the elevator, which stands on the plate at its lowest.
        PressurePlate plate = Make("Plate", 11, 1.65f).AddComponent<PressurePlate>();
        plate.target = MakeGate("PlateGate", 9.5f, 5);
        plate.button = Make("PlateButton", 11, 1.7f);
        plate.checkPivot = new Vector3(0, 0.4f, 0);
        plate.checkSize = new Vector3(1, 0.4f, 0);
        plate.whatIsHeavy = LayerMask.GetMask("Box", "Player");
        // The plate button moves 0.1 between these two positions.
        plate.closedPosition = new Vector3(11, 1.7f, 0);
        plate.openPosition = new Vector3(11, 1.6f, 0);
        plate.speed = 10;
        // Dropped from y 3.5, the 0.8-high box lands on the elevator's top at y 1.65 (centre 1.5,
        // 0.3 high), with its centre at 2.05. That equals the plate's y of 1.65 plus checkPivot's
        // 0.4.
        GameObject box = Make("Box", 11, 3.5f, "Box");
        Solid(box, 0.8f, 0.8f).gameObject.AddComponent<Rigidbody2D>().mass = 2;
        box.AddComponent<Box>();

        GameObject elevatorObject = Make("Elevator", 11, 1.5f, "Elevator", "Interactible");
        // Kinematic, so gravity does not move it. ElevatorMin matches its start, and ElevatorMax
        // is 3 above.
        Solid(elevatorObject, 1.6f, 0.3f).gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        Elevator elevator = elevatorObject.AddComponent<Elevator>();
        elevator.speed = 100;
        elevator.minPosition = Make("ElevatorMin", 11, 1.5f);
        elevator.maxPosition = Make("ElevatorMax", 11, 4.5f);
        elevator.outlineSprite = Outline("ElevatorOutline");
        elevator.checkSize = new Vector3(1.6f, 0.6f, 0);
        elevator.whatIsWisp = LayerMask.GetMask("Wisp");
        elevator.whatIsWispInteract = LayerMask.GetMask("Wisp_Interacting");

        GameObject portalObject = Make("Portal", -5.5f, 1.5f, "Wall");
        // On the Wall layer, the portal blocks the span x -5.75 to -5.25 and y 0 to 3, standing on
        // the ground; the torch holds its Portal as its target.
        Solid(portalObject, 0.5f, 3);
        portalObject.AddComponent<Animator>();
        GameObject torchObject = Make("Torch", -4.5f, 4, "Default", "Interactible");
        Trigger(torchObject, 1, 1);
        Torch torch = torchObject.AddComponent<Torch>();
        torch.target = portalObject.AddComponent<Portal>();
        torch.outlineSprite = Outline("TorchOutline");
        torch.checkSize = new Vector3(1, 1, 0);
        torch.whatIsWisp = LayerMask.GetMask("Wisp");
        torch.whatIsWispInteract = LayerMask.GetMask("Wisp_Interacting");
    }

    static GameObject Make(string name, float x, float y, string layer = "Default", string tag = "Untagged")
    {
        // Make places every object at z 0; the camera sets its own z afterwards.
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        gameObject.layer = LayerMask.NameToLayer(layer);
        gameObject.tag = tag;
        return gameObject;
    }

    static BoxCollider2D Solid(GameObject gameObject, float width, float height)
    {
        BoxCollider2D collider = gameObject.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(width, height);
        return collider;
    }

    static BoxCollider2D Trigger(GameObject gameObject, float width, float height)
    {
        // A trigger is a Solid box with isTrigger set, so both helpers return a collider for
        // chaining.
        BoxCollider2D collider = Solid(gameObject, width, height);
        collider.isTrigger = true;
        return collider;
    }

    static SpriteRenderer Outline(string name)
    {
        // Each outline sprite is its own object at the origin, one for each interactible.
        return Make(name, 0, 0).AddComponent<SpriteRenderer>();
    }

    static void MakeCamera()
    {
        GameObject camera = Make("Main Camera", 0, 4, "Default", "MainCamera");
        // Make takes no z, so the position is set again to put the camera 10 back.
        camera.transform.position = new Vector3(0, 4, -10);
        camera.AddComponent<Camera>();
    }

    static void MakeDialogue()
    {
        Dialogue dialogue = Make("Dialogue", 0, 0).AddComponent<Dialogue>();
        // Two blank sprites named Npc and Wisp fill the portrait list, in that order.
        dialogue.Portraits = new List<Sprite> { new Sprite { name = "Npc" }, new Sprite { name = "Wisp" } };
        // The dialogue text is read from Dialogues.txt beside the program each time a scene with
        // dialogue opens; File.ReadAllText throws if the file is missing.
        dialogue.dialoguesAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogues.txt")));
        dialogue.messageText = Make("MessageText", 0, 0).AddComponent<Text>();
        dialogue.messagePortrait = Make("MessagePortrait", 0, 0).AddComponent<Image>();
        dialogue.dialogueBoxAnimator = Make("DialogueBox", 0, 0).AddComponent<Animator>();
        dialogue.messageDelay = 0.05f;
    }

    static void MakeZone(string name, float x, float y, float width, Vector3 player, Vector3 wisp, Vector3 enemy)
    {
        GameObject zone = Make(name, x, y, "Default", "CameraTrigger");
        Trigger(zone, width, 12);
        Level level = zone.AddComponent<Level>();
        level.playerPosition = player;
        level.wispPosition = wisp;
        level.enemyPosition = enemy;
        level.area = 0.2f;
    }

    static Gate MakeGate(string name, float x, float y)
    {
        // Each gate is a 0.4 by 2 solid on the Wall layer with a separate door object at the same
        // point; its open position is 1.8 above the closed one.
        GameObject gateObject = Make(name, x, y, "Wall");
        Solid(gateObject, 0.4f, 2);
        Gate gate = gateObject.AddComponent<Gate>();
        gate.gate = Make(name + "Door", x, y);
        gate.closedPosition = new Vector3(x, y, 0);
        gate.openPosition = new Vector3(x, y + 1.8f, 0);
        gate.speed = 5;
        return gate;
    }
}
