/*
 * Shows the current battle's rewards in a popup. OnCreateUI builds the frame, title, arrow and
 * close buttons, and a horizontal scroll group holding a two-row reward grid from
 * UIBattleRefReward. The arrow buttons move that grid through OnRefItems between the two stored
 * limits, and the close button tears the window down.
 */
using UnityEngine;

public class UIBattleShowReward : CYDATO.UISingleton<UIBattleShowReward> {
    private enum MainButton {
        rewardBoxClose = 0,
        rewardBoxLeft = 1,
        rewardBoxRight = 2,
    }
    private const int titleFontID = 10102010;

    /// <summary>
    /// Reward grid root and its scroll limits: x 0 at the left end and minus (grid width - 390) at
    /// the right end.
    /// </summary>
    private GameObject rewardBase;
    private Vector3 rewardLeftPos;
    private Vector3 rewardRightPos;


    private CYDATO.FUIScrollGroup itemSG;

    /// <summary>
    /// Distance moved per arrow press.
    /// </summary>
    private float rewardPressStep = 100f;

    /// <summary>
    /// Drops the scroll group reference when the window is destroyed.
    /// </summary>
    protected override void OnDestoryUI() {
        itemSG = null;
    }

    /// <summary>
    /// Acts on release only; the enum value registered with each button selects the action. The
    /// left arrow passes a negative step, moving the grid left, and the right arrow a positive one.
    /// </summary>
    private void OnPress(System.Object obj, System.Object arg, System.Object isPress) {
        if (!(bool)isPress) {
            switch ((MainButton)arg) {
                case MainButton.rewardBoxClose:
                    DestoryUI();
                    break;
                case MainButton.rewardBoxLeft:
                    LSingleton<UIBattleRefReward>.Instance.OnRefItems(rewardBase, rewardLeftPos, rewardRightPos, -rewardPressStep);
                    break;
                case MainButton.rewardBoxRight:
                    LSingleton<UIBattleRefReward>.Instance.OnRefItems(rewardBase, rewardLeftPos, rewardRightPos, rewardPressStep);
                    break;
                default:
                    break;
            }

        }
    }

    protected override uint OnActiveTween() {
        return 3;
    }

    protected override void OnCreateUI() {
        CYDATO.FUIPanel boxBase = new CYDATO.FUIPanel(Center, "RewardBoxBase", 5003);
        boxBase.LocalScal = new Vector3(480, 446);
        boxBase.LocalPosition = new Vector3(0, -17);
        boxBase.AddCollider().size = CYDATO.FUITool.GetScreenScal();

        CYDATO.FUI.SpriteWithId(Center, 5004, UIWidget.Pivot.TopLeft, new CYDATO.FVector4(408, 340, 0, -26));
        CYDATO.FUI.SpriteWithId(Center, 5007, UIWidget.Pivot.Bottom, new CYDATO.FVector4(0, 0, 0, 85));

        CYDATO.FUISprite.Create(boxBase.GetAnchor(UIWidget.Pivot.TopRight), 2026, new CYDATO.FVector2(0, -39), UIWidget.Pivot.TopLeft);

        new CYDATO.FUILabel(boxBase.GetAnchor(UIWidget.Pivot.TopRight), MCsv.Instance.Str("show_reward_title"), titleFontID, new CYDATO.FVector2(0, -87), UIWidget.Pivot.TopLeft);

        CYDATO.FUIButton leftButton = new CYDATO.FUIButton(boxBase.GetAnchor(UIWidget.Pivot.Top), 3062, "");
        leftButton.LocalPosition = new Vector3(21, -243, 0);
        leftButton.AddEvent(CYDATO.FEventType.OnPress, OnPress, MainButton.rewardBoxLeft);

        CYDATO.FUIButton rightButton = new CYDATO.FUIButton(boxBase.GetAnchor(UIWidget.Pivot.Top), 3063, "");
        rightButton.LocalPosition = new Vector3(460, -243, 0);
        rightButton.AddEvent(CYDATO.FEventType.OnPress, OnPress, MainButton.rewardBoxRight);

        CYDATO.FUIButton closeButton = new CYDATO.FUIButton(boxBase.GetAnchor(UIWidget.Pivot.Left), 3056, "");
        closeButton.LocalPosition = new Vector3(-11, -11);
        closeButton.AddEvent(CYDATO.FEventType.OnPress, OnPress, MainButton.rewardBoxClose);

        itemSG = new CYDATO.FUIScrollGroup(boxBase.GetAnchor(UIWidget.Pivot.Center),
                                                          new Vector2(53, 40),
                                                          new Vector4(188, -80, 380, 300),
                                                          new Vector2(10, 0),
                                                          CYDATO.FUIScrollGroup.STYLE.HORIZONTAL);

        Vector3 basePos = new Vector3(0, 0, 0);
        float nextY = -129f;
        // Rewards come from MBattle's wards map; odd entries sit 129 units below even ones.
        rewardBase = LSingleton<UIBattleRefReward>.Instance.CreateReward2List(itemSG.GameObj, MBattle.Instance.wards, basePos, nextY, 10);
        rewardLeftPos = Vector3.zero;
        Vector3 scal = CYDATO.FUITool.GetObjScal(rewardBase);
        // Example: a grid 900 wide gives a right limit of -510; a grid 390 wide or less puts the
        // limit at or above 0, so neither arrow moves it.
        rewardRightPos = new Vector3(-(scal.x - 390), 0);
        itemSG.AddObject(rewardBase);
    }

}
