/// <summary>
/// Registers the handlers for local, client-side message ids with the shared MessageDispatcher. It
/// routes the two server-close events to CGateServer, the battle-UI destroy event to UIBattle, and
/// the landing-scene event to CScene's login-scene entry.
/// </summary>
public class CLocalMsgDispatcher : LSingleton<CLocalMsgDispatcher>
{
    public void LocalMsgRegister()
    {
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine_Local.MSG_TCP_SERVER_CLOSE, new MessageDispatcher.MessageDispatcherDelegate(LSingleton<CGateServer>.Instance.OnClose));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine_Local.MSG_HTTP_SERVER_CLOSE, new MessageDispatcher.MessageDispatcherDelegate(LSingleton<CGateServer>.Instance.OnHttpClose));
        // The payload is ignored; the event only closes the battle UI.
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine_Local.MSG_UI_BATTLE_DESTROY, new MessageDispatcher.MessageDispatcherDelegate(delegate(byte[] useless)
        {
            CYDATO.MainSingleton<UIBattle>.Instance.DestoryUI();
        }));
        LSingleton<MessageDispatcher>.Instance.Register(SMsgDefine_Local.MSG_UI_LANDING_SCENE_CREATE, new MessageDispatcher.MessageDispatcherDelegate(LSingleton<CScene>.Instance.EnterLoginScene));
    }
}
