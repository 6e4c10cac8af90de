using System.Linq;
using UnityEngine;
using Xunit;

// The battle's buttons rest on the input history: AbstractInputController keeps only the newest
// historyCountLimit commands, turns a command inactive once its window has passed and forgets it
// historyTimeLimit seconds later (pruned on each fixed step).
public class InputControllerTests : EngineTest
{
    [Fact]
    public void HistoryIsTrimmedToTheNewestAndExpires()
    {
        ProxyInputController input = null;
        Engine.Build(() => input = new GameObject("Input").AddComponent<ProxyInputController>());
        input.historyCountLimit = 3;
        input.historyTimeLimit = 0.5f;
        Engine.Frame(0.02f);

        for (int i = 0; i < 5; i++)
            input.history.Add(new InputCommand("Attack" + i, Time.time, 0.2f, false));
        Engine.Frame(0.02f);
        Assert.Equal(new[] { "Attack2", "Attack3", "Attack4" }, input.history.Select(c => c.buttonName));
        Assert.All(input.history, c => Assert.True(c.active));
        Assert.Equal(3, input.GetSequenceButtons(1f).Count); // a combo reads the last second's commands
        InputController pad = new GameObject("Pad").AddComponent<InputController>();
        pad.history.AddRange(input.history);
        Assert.Equal(3, pad.GetSequenceButtons(1f).Count);

        Engine.Run(0.3f, 0.02f);
        Assert.Equal(3, input.history.Count);
        Assert.All(input.history, c => Assert.False(c.active));
        Assert.Empty(input.GetSequenceButtons(0.05f));

        Engine.Run(0.5f, 0.02f);
        Assert.Empty(input.history);
    }
}
