/*
 * Base for the window's pages: _Create builds one container object and Show toggles it on or off,
 * while Enable and Refresh do nothing here and are overridden by pages that need them.
 */
using UnityEngine;
using CYDATO;

public abstract class UIPata_base
{
    protected GameObject mObj;

    /// <summary>
    /// _Create is virtual and runs from this constructor, so a subclass override runs before the
    /// subclass constructor body does.
    /// </summary>
    public UIPata_base(GameObject WindowParent)
    {
        _Create(WindowParent);
    }

    protected virtual bool CheckActive()
    {
        if (mObj == null || mObj.transform == null)
            return false;
        return true;
    }

    protected virtual void _Create(GameObject WindowParent)
    {
        mObj = FUITool.AddEmptyObject(WindowParent, "challenge");
    }

    public virtual bool IsActive()
    {
        return mObj.activeSelf;
    }

    public virtual void Enable(bool isEnable)
    {
    }

    public virtual void Show(bool isShow)
    {
        // Returns without error when the container is missing.
        if (mObj == null || mObj.transform == null)
            return;
        mObj.SetActive(isShow);
    }

    public virtual void Refresh()
    {
    }
}
