using SoulProtocol;

public class CEffect : LSingleton<CEffect>
{

    public delegate void OnEvent(int todoID);

    public enum TYPE
    {
        SCREEN_LABEL = 0,
        STORY = 1,
    }

    public static void Play(TYPE t, object args, OnEvent cb = null)
    {
        switch (t)
        {
            case TYPE.SCREEN_LABEL:
                CYDATO.UISingleton<UIScreenLabel>.Instance.Show((ETodoScreenLabel)args, cb);
                break;

            case TYPE.STORY:
                // For STORY, args must be an ETodoStory. Otherwise e is null and e.id throws.
                ETodoStory e = args as ETodoStory;
                LSingleton<CStory>.Instance.StartStory(CStory.StoryType.Story, e.id, onStoryDone, new storyCallBack(cb, e.toDoId));
                break;
        }
    }

    /// <summary>
    /// Carries the callback through CStory's untyped arguments parameter.
    /// </summary>
    private class storyCallBack
    {
        public CEffect.OnEvent onEvent = null;
        public int eventId = 0;
        public storyCallBack(OnEvent e, int id)
        {
            onEvent = e;
            eventId = id;
        }
    }

    static private void onStoryDone(int storyId, object arguments)
    {
        storyCallBack call = arguments as storyCallBack;

        // cb is optional in Play, so a null callback is skipped.
        if (call.onEvent != null)
        {
            call.onEvent(call.eventId);
        }
    }
}
