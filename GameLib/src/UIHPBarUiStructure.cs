/*
 * Builds and drives the widgets behind each floating bar. Health bars are pooled: ensurePool
 * registers two factories whose pool ids equal the Type values BloodBar and BloodBarTeammate.
 * CreateBloodBarUI spawns one based on the actor's camp and restyles it, and Destory despawns it.
 * Name bars are built fresh under the shared HpBarRoot and destroyed outright. UpdateBar sets the
 * front fill to the HP fraction while a second fill eases toward it, and a lazily built word
 * bubble is sized from the text length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDATO;

public class UIHPBarUIStructure : MonoBehaviour
{
    /// <summary>
    /// BloodBar (0) and BloodBarTeammate (1) are cast to uint and used as pool prefab ids, so their
    /// order must match the ids registered in ensurePool.
    /// </summary>
    public enum Type
    {
        BloodBar,
        BloodBarTeammate,
        NameBar
    }
    public Type type = Type.BloodBar;
    /// <summary>
    /// Share of the full bar the trailing fill may move per second.
    /// </summary>
    private static readonly float updateStep_ = 0.6f;
    private static readonly bool wordFuncEnable_ = true;
    private static readonly int wordNumInLine_ = 4;
    private static readonly int maxRow_ = 5;
    private static readonly int originHeight_ = 3;
    private static readonly int barID_ = 2036;
    private static readonly int barIDTeamMate_ = 2039;
    private static readonly int greenBarID_ = 2070;
    /// <summary>
    /// Time of the last UpdateBar call. It starts at 0, so the first update sees a large elapsed
    /// time and the trailing fill snaps straight to the HP fraction.
    /// </summary>
    private uint lastHP_ = 0;
    private float lastUpdateTime_ = 0;
    private GameObject showBase_ = null;
    private FUISprite bloodBack_ = null;
    private FUISprite bloodBar_ = null;
    private FUISprite bloodGreenBar_ = null;
    private FUISprite iconbarPrivate_ = null;      
    private FUILabel namePrivate_ = null;
    private FUIPanel honorPanel = null;        
    private GameObject wordPanel_ = null;
    private FUISprite wordBack_ = null;
    private FUILabel wordContent_ = null;
    private int wordFontID_ = 0;

    public int WordFontID
    {
        get
        {
            return wordFontID_;
        }
        set
        {
            if (wordFontID_ != value)
            {
                Destroy(wordPanel_);
                wordPanel_ = null;
            }
            wordFontID_ = value;
        }
    }

    public GameObject bloodBase
    {
        get { return gameObject; }
    }

    public Transform BaseTrans
    {
        get
        {
            return gameObject.transform;
        }
    }
    /// <summary>
    /// Created on first access. Clear nulls it, so the next access builds a new root panel.
    /// </summary>
    public static GameObject HpBarRoot
    {
        get
        {
            if (HpBarRoot_ == null)
            {
                HpBarRoot_ = FUITool.GetAPanel(null, "HpBarRoot").gameObject;
            }

            return HpBarRoot_;
        }
    }

    private UIHPBarUIStructure()
    {
    }

    /// <summary>
    /// Actors in the main role's camp get the teammate bar sprite; a null actor gets the plain bar.
    /// </summary>
    static Type determineBloodBarType(EActor actor)
    {
        if (actor == null)
            return Type.BloodBar;
        if (actor.camp == MRole.Instance.eRole.camp)
            return Type.BloodBarTeammate;
        else
            return Type.BloodBar;
    }

    /// <summary>
    /// Pooled instances may come back with alpha 0, which UpdateBar sets when a bar empties, so all
    /// fills are made visible again. The icon and name label from the previous use are removed
    /// before new ones are made. An empty nickName leaves no label, and kulou of 0 or less leaves
    /// no icon. Any exception is logged and null is returned.
    /// </summary>
    public static UIHPBarUIStructure CreateBloodBarUI(EActor actor,int kulou,string nickName="",int fontId=10102315)
    {
        try
        {
            ensurePool(1);
            if (pool_ != null)
            {
                Transform obj = null;
                obj = pool_.Spawn((uint)determineBloodBarType(actor));
                UIHPBarUIStructure ui = obj.gameObject.GetComponent<UIHPBarUIStructure>();
                if (null == ui)
                {
                    LUtil.LogError("Can't create" + typeof(UIHPBarUIStructure).Name);
                }

                
                ui.bloodBack_.Alpha = 1;
                ui.bloodBar_.Alpha = 1;
                ui.bloodGreenBar_.Alpha = 1;

                //first destroy
                if (ui.iconbarPrivate_ != null)
                {
                    ui.iconbarPrivate_.Destroy();
                }
                //create	
                if (kulou > 0)
                {
                    // Icon sits at x -0.76 on ShowBase, to the left of the bar, at half scale.
                    ui.iconbarPrivate_ = FUI.SpriteWithId(ui.showBase_, kulou);
                    ui.iconbarPrivate_.transform.localPosition = new Vector3(-0.76f, 0.11f, 0);
                    ui.iconbarPrivate_.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                }

                //firstDestroy
                if (ui.namePrivate_ != null)
                    ui.namePrivate_.Destroy();


                //create
                if (nickName != "")
                {
                    ui.namePrivate_ = new FUILabel(ui.showBase_, nickName, fontId);
                    if (ui.namePrivate_ != null)
                    {
                        ui.namePrivate_.Pivot = UIWidget.Pivot.Bottom;
                        ui.namePrivate_.transform.localScale = new Vector3(0.3f,0.3f,1);
                        ui.namePrivate_.transform.localPosition = new Vector3(0.0f, 0.1f, 0);
                    }
                }

                return ui;
            }
            return null;
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
            return null;
        }

    }
    #region private

    static GameObject HpBarRoot_;
    static PoolSpawner pool_ = null;

    /// <summary>
    /// Pooled bars are cleared by the pool. Name bars are not pooled, so they are found under the
    /// root and destroyed directly. The static root reference is nulled before the root is
    /// destroyed, so later HpBarRoot reads recreate it instead of returning the destroyed object.
    /// </summary>
    public static void Clear(PoolSpawner.ClearCache cr)
    {
        cr = PoolSpawner.ClearCache.Yes;
        if (pool_ != null)
        {
            pool_.Clear(cr);
        }

        //全移除
        var bars = HpBarRoot.gameObject.GetComponentsInChildren<UIHPBarUIStructure>();

        foreach (var bar in bars)
        {
            if (bar.type == Type.NameBar)
            {
                DestroyImmediate(bar.gameObject);
            }
        }

        GameObject hpbarRoot = HpBarRoot_;

        HpBarRoot_ = null;

        DestroyImmediate(hpbarRoot);
    }

    static Transform createBloodBarUI(Transform parent, Vector3 pos, Quaternion qot)
    {
        return createBloodBarUICommon(parent, pos, qot, Type.BloodBar, barID_);
    }

    static Transform createBloodBarUITeammate(Transform parent, Vector3 pos, Quaternion qot)
    {
        return createBloodBarUICommon(parent, pos, qot, Type.BloodBarTeammate, barIDTeamMate_);
    }

    /// <summary>
    /// Creates an HpBar object with a ShowBase child holding a background sprite, a trailing green
    /// fill and the main fill. All three share pivot, position and scale so they overlap. Both
    /// fills are Filled/Horizontal, which makes FillAmount set the visible width. It returns null
    /// if construction throws.
    /// </summary>
    static Transform createBloodBarUICommon(Transform parent, Vector3 pos, Quaternion qot, Type bloodBarType, int barID)
    {
        UIHPBarUIStructure bloodbarUi = null;

        try
        {
            GameObject go = FUITool.AddEmptyObject(parent.gameObject, "HpBar");
            bloodbarUi = go.AddComponent<UIHPBarUIStructure>();
            bloodbarUi.type = bloodBarType;
            bloodbarUi.showBase_ = FUITool.AddEmptyObject(bloodbarUi.bloodBase, "ShowBase");

            //基类
            bloodbarUi.bloodBack_ = FUISprite.Create(bloodbarUi.showBase_, 2037);
            bloodbarUi.bloodBack_.Pivot = UIWidget.Pivot.Bottom;
            bloodbarUi.bloodBack_.transform.localPosition = Vector3.zero;
            bloodbarUi.bloodBack_.transform.localScale = new Vector3(1.3f, 0.15f, 1);

            bloodbarUi.bloodGreenBar_ = FUISprite.Create(bloodbarUi.showBase_, greenBarID_);
            bloodbarUi.bloodBar_ = FUISprite.Create(bloodbarUi.showBase_, barID);
            bloodbarUi.bloodGreenBar_.Pivot = bloodbarUi.bloodBar_.Pivot = UIWidget.Pivot.Bottom;
            bloodbarUi.bloodGreenBar_.transform.localPosition = bloodbarUi.bloodBar_.transform.localPosition = Vector3.zero;
            bloodbarUi.bloodGreenBar_.transform.localScale = bloodbarUi.bloodBar_.transform.localScale = new Vector3(1.3f, 0.15f, 1);

            bloodbarUi.bloodGreenBar_.Type = bloodbarUi.bloodBar_.Type = UISprite.Type.Filled;
            bloodbarUi.bloodGreenBar_.FillDirection = bloodbarUi.bloodBar_.FillDirection = UISprite.FillDirection.Horizontal;

        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
            return null;
        }
        return bloodbarUi.gameObject.transform;
    }

    /// <summary>
    /// The layout row holds, in order, the fame icon (if war_fame_sp &gt; 0), the VIP badge (if
    /// vipBadgeLv != 0, read from VIPBADGE at index level minus 1, so level 1 is index 0) and the
    /// name label. The guild line and honour icons then stack upward from offset 30.
    /// </summary>
    public static UIHPBarUIStructure CreateNameBarUI(string nickName, uint vipBadgeLv, int war_fame_sp, List<uint> honorID, string guildName, int fontId)
    {
        try
        {
            GameObject go = FUITool.AddEmptyObject(HpBarRoot, "HpBar");
            UIHPBarUIStructure NameBarUi = go.AddComponent<UIHPBarUIStructure>();
            NameBarUi.type = Type.NameBar;

            var nameShow = FUITool.AddEmptyObject(NameBarUi.bloodBase, nickName);
            nameShow.transform.localScale = new Vector3(0.011f, 0.011f, 0.011f);
            nameShow.transform.localPosition = new Vector3(0, 0, -0.1f);

            var layout = new FUILeftRowLayout(nameShow, nickName, Vector3.zero, new Vector2(2, 0), Direction.Up, false);

            if (war_fame_sp > 0)
            {
                layout.Add(FUI.SpriteWithId(layout.GameObj, war_fame_sp, UIWidget.Pivot.Center, new FVector4(36, 36, 0, 0)));
            }

            if (vipBadgeLv != 0)
            {
                layout.Add(FUI.SpriteWithId(layout.GameObj, UIBaseSystem.VIPBADGE[vipBadgeLv - 1], UIWidget.Pivot.Center, new FVector4(36, 36, 0, 0)));
            }

            layout.Add(FUI.Label(layout.GameObj, nickName, fontId, UIWidget.Pivot.Center));

            layout.Pivot = UIWidget.Pivot.Bottom;

            // Each element raises the offset for the next: the guild line adds 30 and each known
            // honour adds 50. With a guild and two honours, these sit at 30, 60 and 110. Honour
            // ids missing from MCsv are skipped without moving the offset.
            float honor_and_guild_povit = 30; //以nameShow为基准每个称号离nameShow的距离
            bool GuildValid = false;
            if (guildName != null && guildName != "")
            {
                GuildValid = true;
            }

            if (GuildValid)
            {
                FUI.Label(nameShow, string.Format(MCsv.Instance.Str("guild_title"), guildName), 11101115, UIWidget.Pivot.Bottom, new FVector2(0, honor_and_guild_povit));
                honor_and_guild_povit += 30;
            }

            ECsvFameHall honor_xml = null;
            // honorID must not be null; if it is, foreach throws, and the catch logs the error and
            // returns null.
            foreach (uint honor in honorID)
            {
                if (MCsv.Instance.TryGetValue(honor, out honor_xml))
                {
                    FUI.SpriteWithId(nameShow, honor_xml.honor_icon, UIWidget.Pivot.Bottom, new FVector4(0, 0, 0, honor_and_guild_povit));
                    honor_and_guild_povit += 50;
                }
            }

            return NameBarUi;
        }
        catch (Exception e)
        {
            LUtil.LogError(e.ToString());
            return null;
        }
    }
    /// <summary>
    /// Removes the icon first, then destroys a name bar or returns a health bar to the pool. It
    /// sets the caller's reference to null through ref, so the same field cannot be released twice.
    /// </summary>
    public static void Destory(ref UIHPBarUIStructure theUI)
    {
        if (theUI != null)
        {
            if (theUI.iconbarPrivate_!=null)
            {
                theUI.iconbarPrivate_.Destroy();
                theUI.iconbarPrivate_ = null;
            }
            if (theUI.type == Type.NameBar)
                Destroy(theUI.gameObject);
            else
                pool_.Despawn(theUI.gameObject.transform);
        }
        theUI = null;
    }
    #endregion

    /// <summary>
    /// fill = hp / hpmax, so hpmax must be nonzero; with 0, the float division gives Infinity or
    /// NaN.
    /// </summary>
    public void UpdateBar(EActor eActor)
    {
        if (showBase_ == null)
            return;

        if (lastHP_ != eActor.FinalAttr.hp)
            lastHP_ = eActor.FinalAttr.hp;

        float percent = (float)lastHP_ / (float)eActor.FinalAttr.hpmax;
        if (Mathf.Abs(bloodBar_.FillAmount - percent) > 0.00001f)
            bloodBar_.FillAmount = percent;

        // Bosses and actors flagged HasBloodBar also feed the battle UI's boss bar. At or below
        // 10% it is sent 0 and false.
        if (eActor.rank == ActorRank.Boss || eActor.HasBloodBar)
        {
            float bossPercent = (float)eActor.FinalAttr.hp / (float)eActor.FinalAttr.hpmax;
            if (bossPercent > 0.1f)
                MainSingleton<UIBattle>.Instance.RefreshBossBlood(bossPercent, true);
            else
                MainSingleton<UIBattle>.Instance.RefreshBossBlood(0, false);
        }

        // The trailing fill moves toward the fraction by elapsed × 0.6, capped at the remaining
        // gap. For example, HP falling from 1.0 to 0.4 with 0.5 s elapsed gives a step of 0.3, so
        // the green fill shows 0.7.
        float elapsed = Time.time - lastUpdateTime_;
        float diff = Mathf.Abs(percent - bloodGreenBar_.FillAmount);
        float step = elapsed * updateStep_;
        if (diff > 0.00001f)
        {
            if (bloodGreenBar_.FillAmount < percent)
                bloodGreenBar_.FillAmount += Mathf.Min(step, diff);
            else
                bloodGreenBar_.FillAmount -= Mathf.Min(step, diff);
        }
        lastUpdateTime_ = Time.time;

        // The bar hides only after both fills reach about zero, so the trailing fill finishes
        // shrinking before the bar disappears.
        if (percent < 0.00001f && bloodGreenBar_.FillAmount < 0.00001f)
        {
            bloodBack_.Alpha = 0;
            bloodBar_.Alpha = 0;
            bloodGreenBar_.Alpha = 0;
            if (iconbarPrivate_ != null)
                iconbarPrivate_.Alpha = 0;
        }
    }

    #region word-bubble
    /// <summary>
    /// Builds the bubble once, 0.9 above the bar, and leaves it inactive until
    /// DisplayWordFrameContent shows it.
    /// </summary>
    public void wordFrameCreate()
    {
        wordPanel_ = FUITool.AddEmptyObject(bloodBase, "wordPanel");
        wordPanel_.transform.localPosition = new Vector3(0.0f, 0.9f, 0);
        
        wordBack_ = FUISprite.Create(wordPanel_, 2063);
        wordBack_.Pivot = UIWidget.Pivot.TopLeft;
        wordBack_.transform.localPosition = Vector3.zero;
        wordBack_.transform.localScale = new Vector3(1.1f,1.1f,1);
        
        wordContent_ = new FUILabel(wordPanel_, "", WordFontID);
        wordContent_.Pivot = UIWidget.Pivot.TopLeft;
        wordContent_.MaxWidth = 1; 
        wordContent_.transform.localScale = new Vector3(0.2f,0.2f,1);
        wordContent_.transform.localPosition = new Vector3(0.0f, 0.15f, 0);

        
        wordPanel_.SetActive(false);

    }
    /// <summary>
    /// Width multiplier from the text length. First, rows = ceil(len / 5), then weight = rows / 5,
    /// plus 1 if weight × 4 &lt; rows. For example, 23 characters gives 5 rows and a weight of 2.
    /// Null or empty text gives 1.
    /// </summary>
    private int getWordWeight(string word)
    {
        
        if (word != null && word.Length != 0)
        {
            int len = word.Length;
            int row = len / maxRow_;
            if(row * maxRow_ <len)
            {
                row += 1;
            }
            int weight = row/maxRow_;
            if(weight * wordNumInLine_ < row)
            {
                weight += 1;
            }

            return weight;

        }
        return 1;
        
    }
    /// <summary>
    /// Line count for the given width: len / (width × 4) + 1, plus 1 more if that still holds fewer
    /// than len characters. For example, 23 characters at width 2 gives 23 / 8 + 1 = 3.
    /// </summary>
    private int getWordHeight(string word, int width)
    { 
        if(word != null && word.Length != 0)
        {

            int height = word.Length / (width * wordNumInLine_) + 1;
            if(height * wordNumInLine_ * width < word.Length)
            {
                height += 1;
            }
            return height;
        }
        return 1;


    }
    public void DisplayWordFrameContent(string content)
    {
        if (!wordFuncEnable_ ||  content == null || content.Length ==0)
        {
            return;
        }
        if (wordPanel_ == null)
            wordFrameCreate();
        try
        {

            wordPanel_.SetActive(true);
            int weight = getWordWeight(content);
            int height = getWordHeight(content, weight);

            // Scale relative to a 3-line bubble. The panel is lifted by half of the extra
            // background height so the bubble grows upward. For example, 3 lines gives scale 1 and
            // keeps y at 0.9, with the background at 1.1 × weight by 1.1.
            float height_scale = height/ (float)originHeight_;

            wordPanel_.transform.localPosition = new Vector3(0.0f, 0.9f + (1.1f * height_scale - 1.1f)/2.0f, 0);
            wordBack_.transform.localScale = new Vector3(1.1f*weight, 1.1f * height_scale, 1);

            wordContent_.MaxWidth = weight;
            wordContent_.text = content;
            wordContent_.transform.localPosition = new Vector3(0.0f, 0.15f * height_scale, 0);

            FUITool.UIAnimation(wordPanel_.transform, 36);

        }catch(Exception e)
        {
            LUtil.LogError(e.ToString());
        }
        

    }

    #endregion

    /// <summary>
    /// Runs only when no pool exists, so HpBarAmount matters only on the first call. Only prefab 0
    /// (the plain bar) gets a preload amount.
    /// </summary>
    public static void ensurePool(int HpBarAmount = 1)
    {
        if (pool_ == null)
        {
            pool_ = PoolManager.Create(PoolType.Bar, HpBarRoot);
            IPoolPrefab poolPre = pool_.CreateCommonPool(0, createBloodBarUI, "HpBar");
            poolPre.PreloadAmount = HpBarAmount;
            pool_.AddPoolPrefab(poolPre);

            IPoolPrefab poolPreTeammate = pool_.CreateCommonPool(1, createBloodBarUITeammate, "HpBar");
            pool_.AddPoolPrefab(poolPreTeammate);
        }
    }
}
