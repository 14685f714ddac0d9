/*
 * Builds a modal tip panel over a dimmed full-screen backdrop that lists the partner's base
 * attribute values. The values are read from the partner's BaseAttr and shown in two labelled
 * two-column grids: five core stats above a divider line, and ten crit, parry and elemental stats
 * below it. Everything is built once in OnCreateUI, and OnDestoryUI only drops the panel
 * reference.
 */
using CYDATO;
using UnityEngine;
public class UIPartnerAttrTips : TipsSingleton<UIPartnerAttrTips> {
    private FUIPanel mTipsPanel = null;
    protected override void OnCreateUI() {

        Vector3 screenScal = FUITool.GetScreenScal();
        FUISprite back = FUI.SpriteWithId(Center, 5010, UIWidget.Pivot.Center, new FVector4(screenScal.x, screenScal.y, 0, 0));

        back.Alpha = 0.7f;

        mTipsPanel = new FUIPanel(Center, "tipsObj", 3070);
        mTipsPanel.LocalScal = new Vector3(600, 550);

        FUILabel label1 = new FUILabel(mTipsPanel.GameObj, LSingleton<MCsv>.Instance.Str("PartnerWeapon1"), 11101715, new FVector2(0, 212));

        FVector2 pos = new FVector2(-150, 160);
        // Each key does two jobs: its enum name, turned into a string, is the text-table key for
        // the label, and the key itself picks the value from BaseAttr.
        CsvKey[] keys = new CsvKey[]{
            CsvKey.patk,
            CsvKey.pdef,
            CsvKey.matk,
            CsvKey.mdef,
            CsvKey.hpmax,//角色属性tips界面显示的各个属性
        };

        for (int i = 0; i < keys.Length; ++i) {
            CsvKey key = keys[i];
            uint value = LSingleton<MRole>.Instance.ePartner.BaseAttr.Get(key);//获取对应属性值
            // The name is right-pivoted at pos and the value is left-pivoted 10 units to its
            // right, so the colons of every row line up on one vertical edge.
            FUILabel lab1 = new FUILabel(mTipsPanel.GameObj, LSingleton<MCsv>.Instance.Str(key.ToString()) + "：", 10101815, pos, UIWidget.Pivot.Right);//属性名称、冒号
            FUILabel lab2 = new FUILabel(mTipsPanel.GameObj, value.ToString(), 10102315, pos + new FVector2(10,0), UIWidget.Pivot.Left);//属性数值

            // Lays the cells out in two columns 245 apart, with rows 40 apart. For example, i=0
            // sits at (-150,160) and then moves to (95,160); i=1 then wraps to (-150,120). The
            // fifth key is left alone on the third row.
            if ((i + 1) % 2 == 0) pos = new FVector2(-150, 160 - 40 * ((i + 1) / 2));
            else pos += new FVector2(245, 0);
        }

        FUISprite fg = FUISprite.Create(mTipsPanel.GameObj, 5008, new FVector2(0, 32), UIWidget.Pivot.Center);
        fg.LocalScal = new Vector3(600, 7);

        FUILabel label2 = new FUILabel(mTipsPanel.GameObj, LSingleton<MCsv>.Instance.Str("PartnerWeapon2"), 11101715, new FVector2(0, -10));

        // The second grid uses the same stepping but starts lower and further right. With ten keys
        // it fills five full rows, from y=-64 down to y=-224.
        pos = new FVector2(-120, -64);
        keys = new CsvKey[]{
            CsvKey.crit,
            CsvKey.parry,
            CsvKey.weakatk,
            CsvKey.weakdef,
            CsvKey.natureatk,
            CsvKey.naturedef,
            CsvKey.holyatk,
            CsvKey.holydef,
            CsvKey.darkatk,
            CsvKey.darkdef
        };

        for (int i = 0; i < keys.Length; ++i) {
            CsvKey key = keys[i];
            uint value = LSingleton<MRole>.Instance.ePartner.BaseAttr.Get(key);
            FUILabel lab1 = new FUILabel(mTipsPanel.GameObj, LSingleton<MCsv>.Instance.Str(key.ToString()) + "：", 10101815, pos, UIWidget.Pivot.Right);
            FUILabel lab2 = new FUILabel(mTipsPanel.GameObj, value.ToString(), 10102315, pos + new FVector2(10,0), UIWidget.Pivot.Left);

            if ((i + 1) % 2 == 0) pos = new FVector2(-120, -64 - 40 * ((i + 1) / 2));
            else pos += new FVector2(245, 0);
        }

    }

    protected override void OnDestoryUI() {
        mTipsPanel = null;
    }




}
