using CallaRio;
using TNet;
using UnityEngine;
using Xunit;

// The network's part in the LAN match: a result sent with tno.Send is written with the game's
// BinaryExtensions, read back and delivered to GameController's [RFC(17)] method.
public class TNetTests : EngineTest
{
    // A fighter with no art: its body and animator are switched off; the body only lets
    // AbstractCharacter.Death raise onDeath.
    class Fighter : AbstractCharacter { }

    class StillBody : CharacterBehaviour
    {
        protected override void Awake() { }
        public override void Dying(bool canDie) { }
    }

    static Fighter MakeFighter(string name, int number)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Rigidbody>();
        go.AddComponent<StillBody>().enabled = false;
        go.GetComponent<Animator>().enabled = false;
        CharacterBrain brain = go.AddComponent<CharacterBrain>();
        Fighter fighter = go.AddComponent<Fighter>();
        fighter.brain = brain;
        fighter.param = new Parameters { characterName = name, health = 10, playerNumber = number };
        return fighter;
    }

    [Fact]
    public void DeathSendsTheResultAsRfc17AndEachPhoneStoresWinnerAndLoser()
    {
        GameController controller = null;
        Fighter trex = null, pony = null;
        Engine.Scene("3_Level", () =>
        {
            GameObject go = new GameObject("GameController");
            go.AddComponent<TNObject>();
            controller = go.AddComponent<GameController>();
            controller.popupClose = new GameObject("PopupClose");
            trex = MakeFighter("TRex", 1);
            pony = MakeFighter("Pony", 2);
        });

        // This phone hosts the match; the other phone joins it.
        TNServerInstance.Start(5127, 20000, 0, null, true);
        TNManager.Connect(Tools.localAddress.ToString());
        Engine.Frame();
        TNManager.JoinChannel(1, "3_Level");
        Engine.Run(0.1f);
        Assert.True(TNManager.isInChannel && TNManager.isHosting);
        TNManager.RemotePlayerJoin("Phone 2");

        trex.body = trex.GetComponent<StillBody>();
        controller.SetPlayer(trex);
        controller.SetPlayer(pony);
        trex.Death();

        Assert.False(controller.popupClose.activeSelf);
        Assert.Equal(pony.param.ToJSONObject().ToString(), PlayerPrefs.GetString("Winner"));
        Assert.Equal(trex.param.ToJSONObject().ToString(), PlayerPrefs.GetString("Loser"));
    }
}
