using System;
using UnityEngine;

namespace CYDATO
{
    /// <summary>
    /// What the UI framework asks of the game: icons, assets, fonts, animations, sounds and the
    /// window hooks. The game registers its implementation with FUITool.Init.
    /// </summary>
    public abstract class CYDATOBase
    {
        /// <summary>
        /// Runs after every UI event handler, with the event and its per-event value.
        /// </summary>
        public abstract void FEventCallBack(FEventType evenType, object backArg);

        /// <summary>
        /// Atlas and sprite (or, with no atlas, a loose texture) of an icon id; null when unknown.
        /// </summary>
        public abstract AtlasIcon GetAtlasIcon(int id);

        public abstract UnityEngine.Object LoadUI(string name, bool isLoadBack = false);

        /// <summary>
        /// An asset of the local Resources folder, of the given type.
        /// </summary>
        public virtual UnityEngine.Object LoadLocalUI(string path, Type type)
        {
            return Resources.Load(path, type);
        }

        public abstract void OnChangeScene();

        /// <summary>
        /// Fixed z of an atlas's sprites; a positive value lets the framework choose one.
        /// </summary>
        public abstract float GetAtlasZ(string name);

        public abstract Font GetFont();

        /// <summary>
        /// Plays the UI animation animaId on tran and returns which of its tweens carries onFinish
        /// (0 when none started).
        /// </summary>
        public abstract int UIAnimation(Transform tran, uint animaId, UITweener.OnFinished onFinish, object arg);

        /// <summary>
        /// Applies the font style id to the label and its transform.
        /// </summary>
        public abstract void SetLabel(ref UILabel label, Transform transform, int style);

        public abstract void UIPanelDestory();

        public abstract void PlayVoice(int voice_type);

        public abstract void UIPanelCreate();

        /// <summary>
        /// Start position of a UI animation, where a window with that opening animation is born.
        /// </summary>
        public abstract FVector2 UiAnimationFromPos(uint id);

        public abstract void OnCloseAnyUi();

        /// <summary>
        /// Changes on every restart of the game, which drops the window singletons.
        /// </summary>
        public abstract int GetVersion();
    }
}
