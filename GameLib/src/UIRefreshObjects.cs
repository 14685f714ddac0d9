/*
 * Pairs a page root object with a string-keyed dictionary of its child objects, both filled by
 * callers.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDATO;
using System;

public class UIRefreshObjects
{
    public GameObject parentObj;                        //页面根节点
    public Dictionary<string, System.Object> refreshObjs; //子节点

    public UIRefreshObjects()
    {
        parentObj = null;
        refreshObjs = new Dictionary<string, System.Object>();
    }
}
