/*
 * Draws one purgatory row as a two-line title button at the row's scene position. A click reaches
 * the owner's callback only when IsCanEnterScene returns an empty string; otherwise the returned
 * error is shown for 1.5 seconds. Refresh colors the label by the same check and can be rerun when
 * entry state changes.
 */
using UnityEngine;
using CYDATO;
public class UIPurgatoryBuilding
{
    ECsvPurgatory mCsvPurgatory;
    FUIButton mBtnTitle;
    public delegate void OnClick(ECsvPurgatory csvPurgatory);
    OnClick mCallback;

    public UIPurgatoryBuilding(uint _iCsvId, ECsvPurgatory _csvPurgatory, GameObject _obj, OnClick _callback)
    {    
        mCsvPurgatory = _csvPurgatory;
        mCallback = _callback;
        mBtnTitle = new FUIButton(_obj, 5004, mCsvPurgatory.title + "\n" + mCsvPurgatory.limit_lv, 11101715);
        mBtnTitle.LocalPosition = new Vector3(mCsvPurgatory.scene_pos_x, mCsvPurgatory.scene_pos_y);
        mBtnTitle.LocalScal = new Vector3( 257, 97, 1);
        // Two lines fit the title and the limit_lv text joined by a newline.
        mBtnTitle.Label.MaxLineCount = 2;
        mBtnTitle.AddEvent(FEventType.OnClick,OnClickTitle,mCsvPurgatory.id);
        Refresh();
       
    }
    public void Show(bool isShow)
    {
        // Changes Active only when the button still exists and its state differs from the request.
        if (
             mBtnTitle != null &&
             mBtnTitle.GameObj != null && mBtnTitle.transform != null &&
             mBtnTitle.Active != isShow
             )
        {
            mBtnTitle.Active = isShow;
        }
    }
    public void Refresh()
    {
        bool isOk = false;
        if (LSingleton<CMakePurgatory>.Instance.IsCanEnterScene(mCsvPurgatory.id) == "")
            isOk = true;
        else
            isOk = false;

        mBtnTitle.Label.color = isOk ? LSingleton<MFont>.Instance.GetFont(11101715).color : LSingleton<MFont>.Instance.GetFont(11102015).color;
    }
    void OnClickTitle(object ReceiveObj, object Arguments, object backArg)
    {
        string errorString = LSingleton<CMakePurgatory>.Instance.IsCanEnterScene(mCsvPurgatory.id);
        if (errorString != "")
        {
            LSingleton<UIErrorTips>.Instance.CreateMessageWindow(errorString, true, 1.5f);
            return;
        }
        mCallback(mCsvPurgatory);
    }
}
