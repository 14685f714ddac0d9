/*
 * Pause window shown during a battle. It lists stage targets for PVE stages and offers auto-skill
 * (or a soul-stage note) and mute check boxes that write straight to the role and audio settings.
 * Exit and continue buttons leave or resume the stage. Opening it enables the UI camera;
 * destroying it unpauses the game and sets the UI camera to match whether the fighter is active.
 */
using UnityEngine;

public class UIBattleStop : CYDATO.UISingleton<UIBattleStop> {
    private enum MainButton {
      stopBack        = 0,
      stopCon         = 1,
    }
    private const int stop_FontID = 12101612;
    
    /// <summary>
    /// Acts on release. Exit closes the window, stops the player's movement, asks the scene to end
    /// the stage and unpauses; continue closes the window and requests that the fight be unpaused.
    /// </summary>
    private void OnPress(System.Object obj, System.Object arg, System.Object isPress) {
      if (!(bool)isPress) {
        switch ((MainButton)arg) {
        case MainButton.stopBack:
          DestoryUI();
          MRole.Instance.eRole.ctrl.StopMove(true);
          CScene.Instance.ReqStageOver();
          Main.Instance.SetPause(false);
          break;
        case MainButton.stopCon:
          DestoryUI();

          CFight.Instance.ReqPause(false);
          break;
        }
      }
    }

    protected override uint OnActiveTween() {
        return 3;
    }

    protected override void OnCreateUI() {
        if (CYDATO.FUITool.UICamera != null) {
            CYDATO.FUITool.UICamera.enabled = true;
        }
      CYDATO.FUIPanel bbase;
        bbase = new CYDATO.FUIPanel(Center, "battleFailBase", 3070);
      bbase.LocalScal = new Vector3(506, 400);
      new CYDATO.FUILabel(bbase.GetAnchor(UIWidget.Pivot.TopRight), MCsv.Instance.Str("target"), 11101715, new CYDATO.FVector2(0, -61), UIWidget.Pivot.TopLeft);

      if (MScene.Instance.SceneType == ESceneType.PVE) {
        ECsvInstance instance = null;
        // Targets come from the instance record for the current stage id; with no record none are
        // listed. Each is an unchecked box with its collider off, stacked 35 units apart from y
        // 94.
        if (MCsv.Instance.TryGetValue(MBattleChoose.Instance.CurrentStageId, out instance)) {

          for (int i = 0; i < instance.target.Length; ++i) {
            CYDATO.FUICheckBox target = new CYDATO.FUICheckBox(bbase.GetAnchor(UIWidget.Pivot.TopLeft), 3069, 3068, instance.target[i], 10102316, 5f);
            target.CheckBoxCom.isChecked = false;
            target.SetVector2Pos(-198, 94 - i * 35);
            target.BoxCollider.enabled = false;
          }
        }

      }

      // Hero soul stages show a fixed text in place of the auto-skill box.
      if (MScene.Instance.SceneType == ESceneType.HeroSoulStage) {
        new CYDATO.FUILabel(bbase.GameObj, MCsv.Instance.Str("soul_stage32"), 10102316, new CYDATO.FVector2(-200, -43), UIWidget.Pivot.Center);
      } else {
        CYDATO.FUICheckBox target = new CYDATO.FUICheckBox(bbase.GetAnchor(UIWidget.Pivot.TopLeft), 3141, 3138, MCsv.Instance.Str("auto_skill"), 10102316, 5f);
        target.SetVector2Pos(-198, -42);
        target.CheckBoxCom.onStateChange = OnCheckSkill;
        target.CheckBoxCom.isChecked = MRole.Instance.isSmartFire;
      }
      {
        CYDATO.FUICheckBox target = new CYDATO.FUICheckBox(bbase.GetAnchor(UIWidget.Pivot.TopLeft), 3141, 3138, MCsv.Instance.Str("close_sound"), 10102316, 5f);
        target.SetVector2Pos(14, -42);
        target.CheckBoxCom.onStateChange = OnCheckSound;
        // Checked only when music and voice are both off.
        target.CheckBoxCom.isChecked = !CAudio.Instance.IsMusicOn() && !CAudio.Instance.IsVoiceOn();
      }

      {
        CYDATO.FUIButton stopButton = new CYDATO.FUIButton(bbase.GetAnchor(UIWidget.Pivot.TopRight), 3072, MCsv.Instance.Str("battle_exit"), stop_FontID);
        stopButton.LocalPosition = new Vector3(-110, -317, 0);
        stopButton.AddEvent(CYDATO.FEventType.OnPress, OnPress, MainButton.stopBack);

        stopButton = new CYDATO.FUIButton(bbase.GetAnchor(UIWidget.Pivot.TopRight), 3072, MCsv.Instance.Str("battle_continue"), stop_FontID);
        stopButton.LocalPosition = new Vector3(110, -317, 0);
        stopButton.AddEvent(CYDATO.FEventType.OnPress, OnPress, MainButton.stopCon);
      }
    }

    void OnCheckSkill(bool isCheck) {
      MRole.Instance.isSmartFire = isCheck;
    }

    /// <summary>
    /// One box drives both channels: checking turns music and voice off, unchecking turns both on.
    /// </summary>
    void OnCheckSound(bool isCheck) {
      CAudio.Instance.OpenMusic(!isCheck);
      CAudio.Instance.OpenVoice(!isCheck);
    }

    protected override void OnDestoryUI() {
        Main.Instance.SetPause(false);
        if (CYDATO.FUITool.UICamera != null) {
            // The UI camera stays on only while the fighter is active.
            CYDATO.FUITool.UICamera.enabled = Main.Instance.FighterActive;
        }
    }
}
