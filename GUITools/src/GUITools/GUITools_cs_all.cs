/*
 * Plain value settings passed to the UI context's text and texture creation calls.
 * GUITextureParams carries both a resource path and a ready texture; the download screen fills the
 * path for its icons and bar parts, and for the logo it leaves the path empty and passes the
 * texture instead.
 */
using UnityEngine;

namespace GUITools {
    // 用来设置需要创建的GUIText的参数的结构体，主要是用来简化创建GUIText的接口所需的参数列表的长度
    internal struct GUITextParams {
        public string Name;
        public Transform Parent;
        public Font TextFont;
        public int FontSize;
        public string TextContent;
        public float DepthZ;
        public TextAnchor Anchor;
        public float X;
        public float Y;
    }

    // 用来设置需要创建的GUITexture的参数的结构体，主要是用来简化创建GUITexture的接口所需的参数列表的长度
    internal struct GUITextureParams {
        public string Name;
        public Transform Parent;
        public string ResourcePath;
        public Texture ResourceTexture;
        public float DepthZ;
        public float X;
        public float Y;
        public float Width;
        public float Height;
    }
}
