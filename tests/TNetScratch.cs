using TNet;
using UnityEngine;
using Xunit;

public class TNetScratch : EngineTest
{
    [Fact]
    public void Menu()
    {
        LANARServerMenu menu = null;
        Engine.Scene("3_Level", () => { new GameObject("Level3"); });
        Engine.Build(() =>
        {
            GameObject go = new GameObject("Menu");
            go.AddComponent<TNLobbyClient>();
            menu = go.AddComponent<LANARServerMenu>();
            menu.serverPanel = new GameObject("Panel");
            menu.serverSeekingUI = new GameObject("Seeking");
            menu.serverGrid = new GameObject("Grid").AddComponent<UITable>();
            menu.startServerBtn = new GameObject("Start").AddComponent<UIButton>();
            menu.serverButtonPrefab = new GameObject("Btn");
            Object.DontDestroyOnLoad(go);
        });
        Engine.Frame();
        Engine.SetInternetReachability(NetworkReachability.NotReachable);
        menu.StartLocalServer();
        System.Console.WriteLine("list " + TNLobbyClient.knownServers.list.size + " trying " + TNManager.isTryingToConnect);
        Engine.Frame();
        System.Console.WriteLine("connected " + TNManager.isConnected + " joining " + TNManager.isJoiningChannel + " msg " + menu.mMessage);
        Engine.Run(0.2f);
        System.Console.WriteLine("inchannel " + TNManager.isInChannel + " level " + Application.loadedLevelName + " host " + TNManager.isHosting + " list " + TNLobbyClient.knownServers.list.size + " " + TNLobbyClient.knownServers.list[0].name + " pc " + TNLobbyClient.knownServers.list[0].playerCount);
        Player p = TNManager.RemotePlayerJoin("Phone 2");
        System.Console.WriteLine("players " + TNManager.players.Count);
        TNManager.RemotePlayerLeave(p);
        System.Console.WriteLine("players " + TNManager.players.Count);
        TNServerInstance.Stop();
        System.Console.WriteLine("connected " + TNManager.isConnected + " msg " + menu.mMessage);
        Engine.Run(2f);
        System.Console.WriteLine("list " + TNLobbyClient.knownServers.list.size + " btn " + menu.startServerBtn.isEnabled);
        foreach (string l in Engine.Logs) System.Console.WriteLine("LOG " + l);
    }

    [Fact]
    public void Fresh()
    {
        System.Console.WriteLine("fresh: active " + TNServerInstance.isActive + " connected " + TNManager.isConnected);
    }
}
