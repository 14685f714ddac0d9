/*
 * Positions a darkening quad and gives its material a rectangle. The quad is scaled to 4096 units
 * and centred on the parent, and its opacity comes from DrakIconAlpha. Corners _A and _B are
 * shifted by the screen anchor for pivot and become 0 to 1 quad coordinates. Init applies all
 * values.
 */
using UnityEngine;
using CYDATO;

/// <summary>
/// 挡住区域 A点和B点是起始点,值在0~1间(0~~显示区域的宽高)
/// </summary>
public class DrakArea : MonoBehaviour
{
    private const float _Width = 4096f;
    public Material showMaterial;//材质
    //遮罩比例
    public float DrakIconAlpha = 0.6f;
    //居中方向
    public UIAnchor.Side pivot = UIAnchor.Side.BottomLeft;
    //区域范围.
    public Vector3 _A;
    public Vector3 _B;

    public void Init(float backAlpha, UIAnchor.Side side, Vector3 a, Vector3 b)
    {
        DrakIconAlpha = backAlpha;
        pivot = side;
        _A = a;
        _B = b;
        doUpdate();
    }

    private void doUpdate()
    {
        showMaterial.SetFloat("_Opaque", DrakIconAlpha);

        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = new Vector3(_Width, _Width, 1);
        Vector3 vOffset = new Vector3(_Width/2, _Width/2, 0);

        //矩形区域
        Vector3 anchorPos = FUITool.GetAnchorPos(pivot, FUITool.GetScreenScal());
        Vector3 _TA = anchorPos + _A;//ui上的坐标
        Vector3 _TB = anchorPos + _B;//ui上的坐标
        _TA+=vOffset;
        _TB+=vOffset;

        // Example: anchor (0,0) and _A (100,-200,0) give (2148,1848)/4096, about (0.524,0.451).
        _TA /= _Width;
        _TB /= _Width;
        //带了个z
        showMaterial.SetVector("_A", new Vector4(_TA.x, _TA.y, _TA.z, _TA.z*2));//前两位为左下角,后两位为右上角
        showMaterial.SetVector("_B", new Vector4(_TB.x, _TB.y, _TB.z, _TB.z*2));//前两位为左下角,后两位为右上角
    }
}
