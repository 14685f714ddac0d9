/*
 * Gives an NPC a floating name label and, in some scenes, an icon, built under UIHPBar.HpBarRoot.
 * The label and icon follow the NPC each frame. OnEnable builds a child object named ObjName whose
 * contents depend on the scene type. Update then calls Show, which places that object above the
 * NPC and updates the task icon and label text. OnDisable destroys the object, so each enable
 * rebuilds it. In the world scene, touching a building NPC's trigger enters its linked scene.
 */
using UnityEngine;
using CYDATO;

public class UINpcShow : MonoBehaviour
{
    public int NpcNameFontId = 11112313;
    public ENpcType type = ENpcType.None;
    public string ObjName = "";
    public ETaskState state = ETaskState.None;
    public int taskId = 0;
    public uint sceneID = 0;

    bool isLoaded = false;

    FUILabel lableName;
    public FUISprite title;

    GameObject showBase;
    Transform BaseTran, ThisTran, mainTran;
    Vector3 hightAddPos = Vector3.zero;

    public void HeightChange()
    {

        // Example: a collider 2 units tall on an object scaled 1.5 in y gives (2 + 0.2) × 1.5 =
        // 3.3 units of lift.
        float nowHight = (collider.bounds.size.y + 0.2f) * transform.localScale.y;

        hightAddPos = new Vector3(0, nowHight, 0);
    }

    void Awake()
    {
        mainTran = Main.Instance.transform;
        ThisTran = transform;
    }
    void OnEnable()
    {
        HeightChange();

        // Clears any display left from an earlier enable before a new one is built.
        OnDisable();
        if (UIHPBar.HpBarRoot == null)
        {
            LUtil.LogError("UINpcShow OnEnable, But UIHPBar.HpBarRoot == null");
            // isLoaded stays false here, so Update never calls Show without a display.
            return;
        }
        showBase = FUITool.AddEmptyObject(UIHPBar.HpBarRoot, ObjName);
        BaseTran = showBase.transform;

        if (LSingleton<MScene>.Instance.SceneType == ESceneType.World)
        {
            // World scenes show only a name and no icon, so title stays null there.
            UIHPBar.HpBarRoot.layer = 0;
            CreatWorldName();
        }
        else if(LSingleton<MScene>.Instance.SceneType == ESceneType.Guild)
        {
            UIHPBar.HpBarRoot.layer = 12;
            // Guild scenes get a fixed sprite with a collider; Show never changes it because it
            // skips Guild scenes.
            title = FUI.SpriteWithId(showBase, 14309, UIWidget.Pivot.TopRight, new FVector4(9f, 9f, 16f, 16f));
            FUITool.AddCollider(title.Sprite.gameObject);

            lableName = new FUILabel(showBase, ObjName, NpcNameFontId, null, UIWidget.Pivot.TopLeft);
            lableName.Pivot = UIWidget.Pivot.TopRight;
            lableName.transform.localScale = new Vector3(3f, 3f, 1);
            lableName.transform.localPosition = new Vector3(-2f, 8, 0f);
        }
        else
        {
            UIHPBar.HpBarRoot.layer = 0;
            lableName = new FUILabel(showBase, ObjName, NpcNameFontId, null, UIWidget.Pivot.Bottom);
            lableName.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
            lableName.transform.localPosition = Vector3.zero;

            title = FUI.SpriteWithId(showBase, 1111, UIWidget.Pivot.Bottom, null);               
            title.transform.localPosition = new Vector3(0, 0.35f, 0f);
            title.LocalScal = Vector3.one;
            // The icon starts hidden until Show picks one from the task state.
            title.Active = false;
        }
        isLoaded = true;
    }

    /// <summary>
    /// 创建世界地图NPC的名字
    /// </summary>
    void CreatWorldName()
    {
        lableName = FUI.Label(showBase, ObjName, 11111713, UIWidget.Pivot.TopLeft, null);
        lableName.transform.localScale = new Vector3(1f, 1f, 1);
        lableName.transform.localPosition = new Vector3(0f, 6.5f, -0.0001f);
    }
    void OnDisable()
    {
        isLoaded = false;
        if (showBase != null)
        {
            DestroyImmediate(showBase);
            lableName = null;
            title = null;
        }
    }

    void CreateFx(int id)
    {
        // Reveals the icon on first use, then swaps its sprite id.
        if(title.Active == false)
            title.Active = true;
        title.IconId = id;
    }
	
	void Show()
	{
        // The title null check also covers World scenes, where no icon is ever created.
        if (LSingleton<MScene>.Instance.SceneType != ESceneType.World
            && LSingleton<MScene>.Instance.SceneType != ESceneType.Guild
            && title != null)
        {
            // Finish and Story share one icon; None and any unlisted state hide it.
            switch (state)
            {
                case ETaskState.None:
                    title.Active = false;
                    break;
                case ETaskState.Accept:
                    CreateFx(1113);
                            break;
                case ETaskState.Finish:
                    CreateFx(1112);
                            break;
                case ETaskState.Progress:
                    CreateFx(1111);
                    break;
                case ETaskState.Story:
                    CreateFx(1112);
                    break;
                default:
                    title.Active = false;
                    break;
            }
        }
        

        BaseTran.position = ThisTran.position + hightAddPos;
        // Copies the rotation of Main's transform so the label keeps that orientation wherever the
        // NPC stands.
        BaseTran.rotation = mainTran.rotation;

        // Assigns only on change, so renaming ObjName at runtime updates the label without
        // resetting its text every frame.
        if (lableName.text != ObjName)
        {
            lableName.text = ObjName;
        }		
	}
	
	void Update()
	{
        if (showBase == null || isLoaded == false)
            return;
		Show();
	}

    void OnTriggerEnter(Collider other)
    {
        // Only world-building NPCs with a nonzero scene id act as scene entrances.
        if (type == ENpcType.WorldBuilding && sceneID != 0)
            LSingleton<CScene>.Instance.EnterSceneFromWorld(sceneID);
    }
}
