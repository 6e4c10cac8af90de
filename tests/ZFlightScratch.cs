using UnityEngine;
using Xunit;
public class ZFlightScratch : EngineTest
{
    [Fact]
    public void Dbg()
    {
        var m = typeof(FlightTests).GetMethod("Screen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        UIElementController ui = (UIElementController)m.Invoke(null, new object[] { true });
        UICamera.Notify(ui.flyButton.gameObject, "OnClick", null);
        Object.FindObjectOfType<NGUIJoystick>().position = new Vector2(0f, 1f);
        var a = ui.character.GetComponent<Animator>();
        for (int i = 0; i < 20; i++) { BattleScene.Run(0.1f); System.Console.WriteLine("S " + Time.time + " st " + (BattleScene.State(a)==HashID.StateGrounded) + " nt " + a.GetCurrentAnimatorStateInfo(0).normalizedTime + " f " + a.GetFloat(HashID.FloatForward) + " " + string.Join(",", System.Linq.Enumerable.Select(Object.FindObjectsOfType<AudioSource>(), s => s.clip?.name + s.isPlaying))); }
    }
}
