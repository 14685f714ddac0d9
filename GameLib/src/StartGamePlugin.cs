/*
 * Starts the game: attaches Main, asset loading, SDK callbacks and log capture to the main camera,
 * then calls Main.StartGame with the launch flag once those components exist.
 */
using CYDATO;
using UnityEngine;
using Utility;

public class StartGamePlugin : IGamePlugin
{
    public override void Start(int flag)
    {
        Debug.Log("StartGamePlugin");

        FUITool.Init(new CYDATOEx());

        GameObject go = Camera.main.gameObject;
        Main import = go.AddComponent<Main>();
        import.font_ = (Font)Resources.Load("MicrosoftYaHeiGB");
		go.AddComponent<AssetLoader>();
        Debug.Log("StartGamePlugin end");
        go.AddComponent<SdkCallBack>();
        LogCatch logC = go.AddComponent<LogCatch>();
        logC.IsSaveNormalLog = false;

        import.StartGame(flag);
    }

}
