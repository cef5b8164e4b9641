using System.Linq;
using MimeDex.EventSystem;
using MimeDex.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Types = MimeDex.EventSystem.CharacterMovementController.DirectionTypes;

public class PlayerTests : SceneTest
{
    [Theory]
    [InlineData(Types.Directions2, 0, 1, Directions.None, Directions.West, false)]
    [InlineData(Types.Directions2, 0.1f, -1, Directions.None, Directions.East, true)]
    [InlineData(Types.Directions2, 0, 0, Directions.South, Directions.East, true)]
    [InlineData(Types.Directions4, -1, 0.5f, Directions.None, Directions.West, false)]
    [InlineData(Types.Directions4, 0.5f, 1, Directions.None, Directions.North, false)]
    [InlineData(Types.Directions4, 0, 0, Directions.NorthWest, Directions.West, false)]
    [InlineData(Types.Directions8, 1, 1, Directions.None, Directions.NorthEast, true)]
    [InlineData(Types.Directions8, -0.5f, -1, Directions.None, Directions.SouthWest, false)]
    [InlineData(Types.Directions8, 1, -0.1f, Directions.None, Directions.East, true)]
    public void CharacterFacesMovementInItsNumberOfDirections(Types type, float x, float y, Directions given,
        Directions expected, bool flipped)
    {
        DemoScene.Build("<event><page/></event>");
        CharacterMovementController character = Globals.Player.GetComponent<CharacterMovementController>();
        Animator animator = Globals.PlayerSprite.GetComponent<Animator>();
        EngineHost.Step();
        character.Type = type;

        if (given == Directions.None)
            CharacterMovementController.Flip(character, new Vector2(x, y));
        else
            CharacterMovementController.Flip(character, given);
        EngineHost.Step(3);

        Assert.Equal(expected, character.CurrentDirection);
        Assert.Equal((int)expected, animator.GetInteger("Direction"));
        Assert.Equal(flipped ? -1 : 1, character.transform.localScale.x);
    }

    [Fact]
    public void SmallOrFrozenMovesKeepTheFacingAndLookAtObjectFollowsItsTarget()
    {
        XMLInterpreter npc = DemoScene.Build("<event><page/></event>");
        CharacterMovementController character = Globals.Player.GetComponent<CharacterMovementController>();
        npc.gameObject.AddComponent<LookAtObject>().Target = Globals.Player;
        EngineHost.Step();
        Assert.Equal(Directions.West, npc.GetComponent<CharacterMovementController>().CurrentDirection);

        character.OnUpdateDirection(new Vector2(0.01f, 0));
        Assert.Equal((Directions)0, character.CurrentDirection);
        character.StartCoroutine(character.SetDirectionFrozen("true"));
        character.OnUpdateDirection(Vector2.up);
        Assert.Equal((Directions)0, character.CurrentDirection);
        Globals.Player.transform.position = new Vector3(3, 2, 0);
        EngineHost.Step();
        Assert.Equal(Directions.North, npc.GetComponent<CharacterMovementController>().CurrentDirection);
        character.StartCoroutine(character.SetDirectionFrozen("false"));
        character.StartCoroutine(character.SetFlipOppositeDirections("false"));
        character.OnUpdateDirection(Vector2.right);
        EngineHost.Step(3);
        Assert.Equal(Directions.East, character.CurrentDirection);
        Assert.Equal(1, character.transform.localScale.x);
    }

    [Fact]
    public void StateMachineFollowsPathGameStateAxisAndForcedMoves()
    {
        DemoScene.Build("<event><page/></event>");
        PlayerController player = Globals.Player.GetComponent<PlayerController>();
        Animator animator = Globals.PlayerSprite.GetComponent<Animator>();
        EngineHost.Step();
        Assert.Equal(PlayerStateMachine.None, player.State);

        player.SetDestination(new Vector2(-4, 0), new Vector2(-4, 0));
        EngineHost.Step(2);
        Assert.Equal(PlayerStateMachine.MouseControl, player.State);
        Assert.Equal(1, animator.GetFloat("Speed"));
        Assert.Equal(Directions.West, player.GetComponent<CharacterMovementController>().CurrentDirection);
        Input.SetAxis("Vertical", -1);
        EngineHost.Step();
        Assert.Equal(PlayerStateMachine.MouseControl, player.State);
        float y = player.transform.position.y;
        IControl.Mode = IControl.Modes.Joypad;
        EngineHost.Step(2);
        Assert.Equal(PlayerStateMachine.KeyboardControl, player.State);
        Assert.Equal(y - 2 * player.MoveSpeed * Time.deltaTime, player.transform.position.y, 4);
        Assert.False(player.agent.hasPath);
        Assert.Equal(Directions.South, player.GetComponent<CharacterMovementController>().CurrentDirection);
        Input.SetAxis("Vertical", 0);

        Global<GameStateHandler>.Instance.State = GAMESTATES.EVENT;
        player.agent.SetDestination(new Vector2(0, 0));
        EngineHost.Step();
        Assert.Equal(PlayerStateMachine.Idling, player.State);
        Assert.False(player.agent.hasPath);
        Assert.Equal(0, animator.GetFloat("Speed"));
        player.StartCoroutine(player.MoveTo(new Vector3(1, 1, 0)));
        EngineHost.Step();
        Assert.Equal(PlayerStateMachine.ForcedMovement, player.State);
        Assert.True(EngineHost.RunUntil(() => !player.ForcedMovement, 300));
        Assert.Equal(new Vector3(1, 1, 0), player.transform.position);

        PlayerController.Movement movement = new PlayerController.Movement(new Vector3(5, 1, 0));
        player.StartCoroutine(player.RunMovement(movement));
        EngineHost.Step(10);
        movement.Stop();
        Assert.True(EngineHost.RunUntil(() => !movement.IsRunning, 5));
        Assert.False(player.agent.hasPath);
        Assert.False(player.ForcedMovement);
        Assert.InRange(player.transform.position.x, 1.1f, 4);
    }

    [Fact]
    public void TeleportParametersPlaceFaceAndAnimateThePlayerOnStart()
    {
        DemoScene.Build("<event><page/></event>");
        EngineHost.Step();
        TeleportManager.Teleport(DemoScene.SceneName, new Params { { "playerPosition", new Vector3(1, 2, 0) },
            { "playerFlip", Directions.East }, { "playerAnimation", Animator.StringToHash("Sit") } });
        EngineHost.Step();
        Globals.PlayerSprite.GetComponent<Animator>().AddState("Sit", 1);
        EngineHost.Step(3);

        Assert.Equal(new Vector3(1, 2, 0), Globals.Player.transform.position);
        Assert.Equal(Directions.East, Globals.Player.GetComponent<CharacterMovementController>().CurrentDirection);
        Assert.Equal(-1, Globals.Player.transform.localScale.x);
        Assert.True(Globals.PlayerSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Sit"));
    }

    [Fact]
    public void JoypadRegistersNearbyEventsCyclesAndClears()
    {
        IControl.Mode = IControl.Modes.Joypad;
        XMLInterpreter npc = DemoScene.Build("<event><page/></event>");
        GameObject sign = new GameObject("Sign");
        sign.transform.position = new Vector3(3, 1, 0);
        sign.AddComponent<BoxCollider2D>().isTrigger = true;
        MapEvent signEvent = sign.AddComponent<MapEvent>();
        JoypadStateManager joypad = Global<JoypadStateManager>.Instance;
        EngineHost.Step();
        Globals.Player.transform.position = new Vector3(3, 0.5f, 0);
        EngineHost.Step();

        Assert.Equal(2, joypad.Interactibles.Count);
        Assert.Equal(0, joypad.currentIndex);
        joypad.currentIndex = -1;
        Assert.Equal(1, joypad.currentIndex);
        joypad.currentIndex = 2;
        Assert.Equal(0, joypad.currentIndex);
        MapEvent first = joypad.current;
        first.gameObject.SetActive(false);
        Assert.Same(joypad.Interactibles.Single(), joypad.current);
        Assert.NotSame(first, joypad.current);
        Globals.Player.transform.position = new Vector3(-3, 0, 0);
        EngineHost.Step();
        Assert.Empty(joypad.Interactibles);
        Assert.Null(joypad.current);

        first.gameObject.SetActive(true);
        Globals.Player.transform.position = new Vector3(3, 0.5f, 0);
        EngineHost.Step();
        Assert.Equal(2, joypad.Interactibles.Count);
        GameEventBus.DispatchEvent(GameEventBus.EventNames.ItemMenu);
        Assert.Equal(JoypadStates.MapItemMenu, joypad.State);
        GameEventBus.DispatchEvent(GameEventBus.EventNames.ItemMenuClosed);
        Assert.Equal(JoypadStates.Freeing, joypad.State);
        EngineHost.Step();
        Assert.Equal(JoypadStates.Free, joypad.State);
        GameEventBus.DispatchEvent(GameEventBus.EventNames.ItemMenu);
        npc.Run();
        Assert.True(EngineHost.RunUntil(() => joypad.State == JoypadStates.Free, 30));

        IControl.Mode = IControl.Modes.KeyboardMouse;
        SceneManager.LoadScene(DemoScene.SceneName);
        EngineHost.Step();
        Assert.Empty(joypad.Interactibles);
        Assert.Null(joypad.current);
    }
}
