/*
 * Runs the game's character selection and single-player battle scripts on scenes that BattleScene
 * builds inside Engine.Build. Time moves through BattleScene.Run, whose frame loop moves each
 * animator through grounded, attack, defence, block and damage states and applies their root
 * motion. The player's input reaches the scripts through UICamera.Notify on the scene's buttons
 * and through the joystick position; opponents are driven by AI brains, by a TestBrain, or by a
 * ProxyInputController. The checks read positions, animator states, IK weights, UI and health,
 * with damage worked out from each attacker's strength, weight and speed.
 */
using System.Linq;
using CallaRio;
using RootMotion.FinalIK;
using UnityEngine;
using Vuforia;
using Xunit;

// Character selection and the single-player battle: the selection screen's models, the battle's start on the
// marker, and the fight through the on-screen buttons, joystick and AI, as the game's scripts compute it.
public class BattleTests : EngineTest
{
    /// <summary>
    /// Makes a child of the given type at the parent's origin through BattleScene.Child.
    /// </summary>
    static T Child<T>(Component parent, string name) where T : Component => BattleScene.Child<T>(parent.transform, name, Vector3.zero);

    /// <summary>
    /// In every test that calls this, only the player's prefab is built with hosting true, so First
    /// finds the player's brain.
    /// </summary>
    static CharacterBrain Player() => Object.FindObjectsOfType<CharacterBrain>().First(b => b.hosting);

    [Fact]
    public void SelectionShowsOnlyTheCentredModel()
    {
        Texture2D stats = new Texture2D(2, 2);
        // Registered under the stats path for Pony in English; the Assert.Same below shows that
        // the specs panel shows this texture once Pony is centred.
        Engine.Register("Text/Stats/Pony_English", stats);
        LoadCharacters loader = null;
        UIWrapContent grid = null;
        DisplayCharacterSpecs specs = null;
        Engine.Build(() =>
        {
            BattleScene.Prefab<CharacterBrain, Character>("TRex", 8f, 6f, 5f, true);
            BattleScene.Prefab<CharacterBrain, Character>("Pony", 4f, 3f, 9f, true).GetComponent<Character>().param.scaleModelFactor = 0.2f;
            DisplayCharacter item = Engine.Asset(new GameObject("Item").AddComponent<DisplayCharacter>());
            item.charName = Child<UILabel>(item, "Name");
            item.thumb = Child<UITexture>(item, "Thumb");
            item.blocked = Child<UISprite>(item, "Lock");
            grid = Child<UIWrapContent>(new GameObject("Scroll View").AddComponent<UIScrollView>(), "Grid");
            grid.gameObject.AddComponent<UICenterOnChild>();
            specs = new GameObject("Specs").AddComponent<DisplayCharacterSpecs>();
            specs.charstats = Child<UITexture>(specs, "Stats");
            specs.charNameSprite = Child<UITexture>(specs, "Name");
            loader = new GameObject("LoadCharacters").AddComponent<LoadCharacters>();
            loader.charactersViewPrefab = item.gameObject;
            loader.scroll = grid;
            loader.displayCharSpecs = specs;
            loader.modelContainer = new GameObject("Models").transform;
            loader.camPivot = new GameObject("Pivot").transform;
            loader.camPivot.position = Vector3.up;
        });
        // After 0.2 s the loader has made one model and one grid item per registered character,
        // and only the first, centred one is active.
        Engine.Run(0.2f);

        Transform trex = loader.modelContainer.GetChild(0), pony = loader.modelContainer.GetChild(1);
        Assert.Equal(2, loader.modelContainer.childCount);
        Assert.Equal(2, grid.transform.childCount);
        Assert.True(trex.gameObject.activeSelf);
        Assert.False(pony.gameObject.activeSelf);
        Assert.Equal(Vector3.one * 0.2f, pony.localScale);

        grid.GetComponent<UICenterOnChild>().CenterOn(grid.transform.GetChild(1));
        Assert.False(trex.gameObject.activeSelf);
        Assert.True(pony.gameObject.activeSelf);
        // Centring on the second item swaps which model is active, and moves the camera pivot from
        // its start at Vector3.up by Pony's rigidbody centre of mass.
        Assert.Equal(Vector3.up + pony.GetComponent<Rigidbody>().centerOfMass, loader.camPivot.position);
        Assert.Same(stats, specs.charstats.mainTexture);
    }

    [Fact]
    public void TheChosenCharacterStandsOnTheMarkerAndLosingItPauses()
    {
        TrackableBehaviour marker = null;
        Engine.Build(() =>
        {
            BattleScene.Prefab<CharacterBrain, CharacterCustomize>("Pony", 4f, 3f, 9f, true);
            WaitingRoutine routine = new GameObject("WaitingRoutine").AddComponent<WaitingRoutine>();
            routine.panelWaitingGO = Child<UIPanel>(routine, "PanelWaiting").gameObject;
            routine.labelWait = Child<UILabel>(routine.panelWaitingGO.transform, "Label");
            routine.panelConnectionGO = Child<UIPanel>(routine, "PanelConnection").gameObject;
            Engine.Register("WaitingRoutine", routine.gameObject);
            BattleScene.Battle();
            marker = Object.FindObjectOfType<TrackableBehaviour>();
        });
        // Stores the chosen character where the single-player start reads it; the next frame
        // spawns Pony as a child of the marker.
        IZUtility.SetCharacterParameterIntoPP(new Parameters { characterName = "Pony" });
        Engine.Frame();

        CharacterBrain pony = Player();
        Assert.Equal("Pony(Clone)", pony.name);
        Assert.Same(marker.transform, pony.transform.parent);
        // Spawned 0.01 above the marker at scale 0.1, with sight layer, angle, trigger use and a
        // radius of 20 set by the battle start, not by the prefab's radius of 5.
        Assert.Equal(0.01f, pony.transform.localPosition.y, 4);
        Assert.Equal(Vector3.one * 0.1f, pony.transform.localScale);
        Assert.Equal(BattleScene.Mask.value, pony.sight.sightLayer.value);
        Assert.Equal(115f, pony.sight.fieldOfViewAngle);
        Assert.True(pony.sight.alsoTrigger);
        Assert.Equal(20f, pony.sight.viewRangeCollider.radius);

        Assert.False(Pause.isPaused); // the AR camera's first report, before the marker was ever seen
        // TRACKED then NOT_FOUND: losing a marker that has been seen pauses the game, sets
        // timeScale to 0 and shows the tracking message; TRACKED again resumes.
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        marker.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.True(Pause.isPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(ConstantKey.M_Tracking, WaitingRoutine.Instance.labelWait.text);
        marker.SetStatus(TrackableBehaviour.Status.TRACKED);
        Assert.False(Pause.isPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AttackButtonHitsTheOpponentOncePerSwingUntilItDies()
    {
        InputController input = null;
        AbstractCharacter dummy = null;
        ProxyInputController proxy = null;
        Engine.Build(() =>
        {
            BattleScene.Prefab<CharacterBrain, Character>("TRex", 8.3f, 6f, 5f, true);
            GameObject prefab = BattleScene.Prefab<CharacterBrain, Character>("Dummy", 5f, 5f, 5f, false);
            input = BattleScene.Battle();
            // Placed 30 ahead, out of the player's sight, so the attack button starts disabled and
            // the look-at weight is near 0.
            dummy = BattleScene.Place<AbstractCharacter>(prefab, new Vector3(0f, 0f, 30f));
            dummy.brain.input = proxy = dummy.gameObject.AddComponent<ProxyInputController>();
        });
        AbstractCharacter died = null;
        dummy.onDeath += c => died = c;
        BattleScene.Run(0.5f);
        CharacterBrain player = Player();
        UIButtonConfig attack = input.buttons[0];
        Assert.False(attack.isEnabled); // nothing in sight
        Assert.InRange(player.GetComponentInChildren<LookAtTarget>().GetComponent<LookAtIK>().solver.IKPositionWeight, 0f, 0.1f);

        // Brought to 3 ahead, into sight: attack is enabled, the dummy becomes the closest target,
        // and the look-at IK aims at it at full weight.
        dummy.transform.position = new Vector3(0f, 0f, 3f);
        BattleScene.Run(0.5f);
        Assert.True(attack.isEnabled);
        Assert.Same(dummy.transform, player.sight.closestTarget);
        IKSolverLookAt look = player.GetComponentInChildren<LookAtTarget>().GetComponent<LookAtIK>().solver;
        Assert.InRange(look.IKPositionWeight, 0.9f, 1f);
        Assert.InRange(Vector3.Distance(look.IKPosition, dummy.transform.position), 0f, 0.3f);
        RootMotion.FinalIK.Demos.Amplifier injury = dummy.GetComponent<RootMotion.FinalIK.Demos.Amplifier>();
        FBBIKController ik = dummy.GetComponent<FBBIKController>();
        // Holds the joystick forward one frame at a time until the gap is at most 1.4, then lets
        // go and settles for 0.5 s.
        void WalkUp()
        {
            input.joystick.position = Vector2.up;
            while (dummy.transform.position.z - player.transform.position.z > 1.4f) BattleScene.Run(1f / 60f);
            input.joystick.position = Vector2.zero;
            BattleScene.Run(0.5f);
        }
        // Each swing takes 1.17. After eight, 10 − 9.36 = 0.64 remains; the ninth leaves −0.53, so
        // the death falls on the ninth swing.
        for (int i = 0; i < 9; i++)
        {
            WalkUp();
            if (i == 0) // footstep dust while walking; the dummy looks at the player
            {
                Assert.Contains(player.GetComponentsInChildren<ParticleScale>(), p => p.transform.parent == player.transform);
                Assert.InRange(dummy.GetComponent<LookAtIK>().solver.IKPositionWeight, 0.9f, 1f);
            }
            // After four hits health is 5.32, and after five it is 4.15; the Amplifier is first
            // enabled on the walk where i = 5.
            Assert.Equal(i > 4, injury.enabled); // the injury pose starts under 5 health

            UICamera.Notify(attack.gameObject, "OnClick", null);
            Assert.False(attack.isEnabled); // cooling down
            BattleScene.Run(2f);
            // Strength 8.3, weight 6, speed 5: (6.64 + 3.6 + 1.5) / 10 = 1.174, rounded to 1.17; once, although the
            // swing touched four times.
            Assert.Equal(10f - (i + 1) * 1.17f, dummy.param.health, 4);
            if (i == 0)
            {
                Assert.Equal(HashID.StateDamage, BattleScene.State(dummy));
                Assert.InRange(dummy.GetComponentInChildren<UISlider>().value, 0.884f, 0.99f); // easing toward 0.883
            }
            if (i == 5) { ik.enabled = false; ik.enabled = true; } // off and on again: the injury pose comes back
            BattleScene.Run(1.2f);
        }
        Assert.Equal(10f - 9 * 1.17f, dummy.param.health, 4);
        Assert.Same(dummy, died);
        Assert.True(dummy.body.State.isDying);
        Assert.Equal(HashID.StateDeath, BattleScene.State(dummy));
        Assert.False(proxy.enabled);
        Assert.InRange(dummy.GetComponent<LookAtIK>().solver.IKPositionWeight, 0f, 0.1f); // dead: no more looking

        // A swing at the dead dummy changes nothing, and health stays at its ninth-hit value.
        WalkUp();
        UICamera.Notify(attack.gameObject, "OnClick", null);
        BattleScene.Run(3f);
        Assert.Equal(10f - 9 * 1.17f, dummy.param.health, 4);

        dummy.param.canDie = false; // one that cannot die turns away from the player, wherever the camera looks
        Camera.main.transform.rotation = Quaternion.Euler(40f, -90f, 0f);
        // The player stands 3 to the dummy's left; a turn value above 0.3 means it turns right,
        // away from the player.
        player.transform.position = dummy.transform.position - dummy.transform.right * 3f;
        BattleScene.Run(0.5f);
        Assert.True(dummy.GetComponent<Animator>().GetFloat(HashID.FloatTurn) > 0.3f);
    }

    [Fact]
    public void DefenceBlocksAndAnAttackerCaughtMidSwingTakesTenPercentMore()
    {
        InputController input = null;
        TestBrain guard = null;
        Engine.Build(() =>
        {
            BattleScene.Prefab<CharacterBrain, Character>("TRex", 8f, 6f, 5f, true);
            GameObject prefab = BattleScene.Prefab<TestBrain, Character>("Guard", 5f, 5f, 5f, false);
            input = BattleScene.Battle();
            // Placed 1.3 ahead of the player at the origin, within reach of a swing; Face restores
            // this spacing.
            guard = BattleScene.Place<TestBrain>(prefab, new Vector3(0f, 0f, 1.3f));
        });
        guard.defend = true;
        BattleScene.Run(0.5f);
        CharacterBrain player = Player();
        Parameters mine = player.GetComponent<AbstractCharacter>().param, its = guard.GetComponent<AbstractCharacter>().param;
        void Face() // once the moves are over, stand 0.3 apart again
        {
            BattleScene.Run(3f);
            player.transform.position = Vector3.zero;
            guard.transform.position = new Vector3(0f, 0f, 1.3f);
        }
        Assert.Equal(HashID.StateDefendWait, BattleScene.State(guard));
        UICamera.Notify(input.buttons[0].gameObject, "OnClick", null);
        // 1.7 s covers the player's attack states: the guard ends in Block with health still 10,
        // and hit sparks are parented to it.
        BattleScene.Run(1.7f);
        Assert.Equal(HashID.StateBlock, BattleScene.State(guard));
        Assert.Equal(10f, its.health);
        Assert.Contains(guard.GetComponentsInChildren<InactiveAfter>(), fx => fx.name == "HitsFX(Clone)" && fx.transform.parent == guard.transform); // sparks

        // The guard swings while the player is winding up: 0.85 plus 10%.
        guard.defend = false;
        Face();
        guard.attack = true;
        BattleScene.Run(0.8f);
        UICamera.Notify(input.buttons[0].gameObject, "OnClick", null);
        BattleScene.Run(0.8f);
        Assert.Equal(HashID.StateDamage, BattleScene.State(player));
        // The guard's strength 5, weight 5 and speed 5 give (4 + 3 + 1.5) / 10 = 0.85 by the same
        // formula as the attack test, and 0.85 × 1.1 = 0.935.
        Assert.Equal(10f - 0.935f, mine.health, 4);

        // Held, the defend button keeps the guard up past its 0.2 s window; the swing is blocked.
        guard.attack = false;
        Face();
        // OnPress true holds the defend button until OnPress false below: the player waits in
        // DefendWait, the guard's swing ends in Block, and health stays at 10 − 0.935.
        UICamera.Notify(input.buttons[1].gameObject, "OnPress", true);
        BattleScene.Run(0.3f);
        Assert.Equal(HashID.StateDefendWait, BattleScene.State(player));
        guard.attack = true;
        BattleScene.Run(1.6f);
        Assert.Equal(HashID.StateBlock, BattleScene.State(player));
        Assert.Equal(10f - 0.935f, mine.health, 4);
        UICamera.Notify(input.buttons[1].gameObject, "OnPress", false);
        BattleScene.Run(1f);
        // Once released, the player is back in Grounded within 1 s.
        Assert.Equal(HashID.StateGrounded, BattleScene.State(player));

        guard.RFC_OnBlock(guard.transform.position + Vector3.up, Vector3.right * 3f); // sparks fly along the push
        Assert.Contains(guard.GetComponentsInChildren<InactiveAfter>(), fx => Vector3.Angle(fx.transform.forward, Vector3.right) < 1f);
    }

    [Fact]
    public void AIChasesItsTargetThenDefendsOrAttacksByTactic()
    {
        AIBrain raptor = null;
        AIBrainFollowTarget pet = null;
        TweenScale finish = null;
        Engine.Build(() =>
        {
            // A disabled tween at scale one, with a target scale of 2; reaching 2 shows the GUI
            // controller played it when the player died.
            finish = new GameObject("FinishPanel").AddComponent<TweenScale>();
            finish.enabled = false;
            finish.to = Vector3.one * 2f;
            new GameObject("GUI").AddComponent<GUIController>().tweenFinishPanel = finish;
            BattleScene.Prefab<CharacterBrain, Character>("TRex", 8f, 6f, 5f, true);
            GameObject ai = BattleScene.Prefab<AIBrain, Character>("Raptor", 6f, 4f, 8f, false);
            GameObject follower = BattleScene.Prefab<AIBrainFollowTarget, Character>("Pet", 2f, 2f, 6f, false);
            BattleScene.Battle();
            raptor = BattleScene.Place<AIBrain>(ai, new Vector3(0f, 0f, 8f));
            pet = BattleScene.Place<AIBrainFollowTarget>(follower, new Vector3(-4f, 0f, -12f), 0f);
        });
        BattleScene.Run(0.2f);
        AbstractCharacter player = Player().GetComponent<AbstractCharacter>();
        player.transform.position = new Vector3(0f, 0f, -2f); // a path is planned once the target is 1 from the last goal (at first the origin)
        pet.SetTarget(player); // the single-player start hands the player to the AIBrain alone
        Camera.main.transform.rotation = Quaternion.Euler(40f, -90f, 0f); // both head for the player wherever the camera looks
        // At 0 the raptor guards once close, and at 100 it attacks, as the checks below show.
        raptor.tacticPercentage = 0;
        BattleScene.Run(1f);
        // Starting at z 8 and heading for the player at z -2, the raptor reaches z 5 to 7 within 1
        // s, not turning.
        Assert.InRange(raptor.transform.position.z, 5f, 7f); // coming on
        Assert.InRange(raptor.GetComponent<Animator>().GetFloat(HashID.FloatTurn), -0.1f, 0.1f); // straight
        Animator follows = pet.GetComponent<Animator>();
        Assert.True(follows.GetFloat(HashID.FloatForward) > 1f);
        Assert.True(follows.GetFloat(HashID.FloatTurn) > 0f); // turning right, toward the player
        pet.SetTarget(null);

        BattleScene.Run(3f); // in sight and within attackDistance: a defensive AI guards
        Assert.InRange(follows.GetFloat(HashID.FloatForward), 0f, 0.01f); // no target, no move
        CharacterBehaviour body = raptor.GetComponent<CharacterBehaviour>();
        // Counts the frames out of 120 spent defending; at least 100 must be, and none may be
        // attacking.
        int guarding = 0;
        for (int i = 0; i < 120; i++)
        {
            BattleScene.Run(1f / 60f);
            if (body.State.isDefending) guarding++;
            Assert.False(body.State.isAttacking);
        }
        Assert.InRange(guarding, 100, 120);
        player.transform.position += Vector3.right * 3f; // moved while the AI waits between actions: it heads there
        BattleScene.Run(0.1f);
        // The agent's desired velocity now points to +x, above 1, toward the player's new place.
        Assert.True(raptor.agent.desiredVelocity.x > 1f);
        raptor.tacticPercentage = 100;
        BattleScene.Run(1.5f);
        Assert.True(body.State.isAttacking);

        player.transform.position = raptor.transform.position + raptor.transform.forward * 1.3f; // face to face
        player.param.health = 0.1f; // the next hit kills: the finish panel comes
        Assert.Equal(Vector3.one, finish.transform.localScale);
        // 4 s lets the raptor swing; the hit takes 0.1 health below zero, the player dies, and the
        // finish panel has scaled to 2.
        BattleScene.Run(4f);
        Assert.True(player.body.State.isDying);
        Assert.Equal(Vector3.one * 2f, finish.transform.localScale);
    }

    [Fact]
    public void CollisionAvoidanceSlidesTouchingBodiesApart()
    {
        Rigidbody a = null, b = null;
        // A gravity-free body with one box collider on the characters layer and a
        // CollisionAvoidance checking that layer.
        Rigidbody Body(float x, float z)
        {
            GameObject go = new GameObject("Body") { layer = BattleScene.Layer };
            go.transform.position = new Vector3(x, 0f, z);
            Rigidbody r = go.AddComponent<Rigidbody>();
            r.useGravity = false;
            CollisionAvoidance avoid = go.AddComponent<CollisionAvoidance>();
            avoid.bodyColliders = new Collider[] { go.AddComponent<BoxCollider>() };
            avoid.collisionLayer = BattleScene.Mask;
            return r;
        }
        Engine.Build(() => { a = Body(0.1f, 0f); b = Body(-0.1f, 1f); }); // face to face, 0.2 off
        Engine.Run(0.2f);
        // Default boxes are 1 wide, so overlap ends once the x gap reaches 1; the z gap stays 1,
        // so the push is sideways only.
        Assert.True(a.position.x - b.position.x >= 1f);
        Assert.Equal(1f, b.position.z - a.position.z, 3);
    }
}
