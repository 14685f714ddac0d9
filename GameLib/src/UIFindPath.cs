/*
 * Shows a find-path notice 200 units up under the shared UI cache root and tracks in isFindingPath
 * whether the notice is up.
 */
using UnityEngine;
using CYDATO;

/// 游戏内  路径寻找中提示UI
public class UIFindPath : LSingleton<UIFindPath> 
{
    private GameObject WindowParent = null;
    public bool isFindingPath = false;
    
    public void DestoryUI()
    {
        // Cleared even when no window exists, so a call always resets the flag.
        isFindingPath = false;
        if (WindowParent == null)
            return;
        // With a delay of 0, Unity removes the object at the end of the current frame.
        Object.Destroy(WindowParent, 0);
    }
    
    public void CreateUI()
    {
        // The flag is set after the rebuild's inner DestoryUI, which clears it.
        if (null != WindowParent)
            DestoryUI();
        isFindingPath = true;
        WindowParent = FUITool.AddEmptyObject(FUITool.CacheBase, "find path");
        WindowParent.transform.localPosition = new Vector3(0, 200, 0);
        OnCreateUI();
    }
    
    private void OnCreateUI()
    {
        if (null == WindowParent)
            return;
        FUI.SpriteWithId(WindowParent, 3059, UIWidget.Pivot.TopLeft, new FVector4(0, 0, 0, 0));
        // The label is added only when the find_path string exists; the sprite is added either
        // way.
        ECsvString cs = LSingleton<MCsv>.Instance.Get<ECsvString>("find_path");
        if (cs != null)
            FUI.Label(WindowParent, cs.value, 11102315);
    }
}
