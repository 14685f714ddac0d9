/*
 * Tracks one character model's seven equipment slots and the renderers, bones and effects found
 * under its root transform. InitXform scans the instantiated model: it sorts skinned meshes into
 * the Head and Body parts or the plain renderer list, indexes every child transform by name, and
 * fills the binds table that GetBind reads when placing effects. The renderers list is what
 * SetHighLight and the emission methods walk. Readiness runs ResetInit, then SetInit per part;
 * once IsInit sees every part ready it records each emission baseline that SetEmission later adds
 * to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EAvatar {
    public uint id;
    /// <summary>
    /// One Part per Type slot, indexed by the enum value; the constructor fills every slot, so Get
    /// returns a Part for any type below Max, while Type.Max itself is out of range.
    /// </summary>
    private Part[] parts = new Part[(int)Type.Max];

    public class Part {
        public uint id = 0;
        public bool isInit = false;
        public uint level = 0;
        public uint advance = 0;
        public Renderer render;
        public SkinnedMeshRenderer renderTo;    //换装时接收网格和骨骼的蒙皮
        public Transform xform;
        public AssetHandler hanlder;
        public Dictionary<Bind, AssetHandler[]> fxs = new Dictionary<Bind, AssetHandler[]>();

        /// <summary>
        /// Every array goes back to FxManager with zero delay before the dictionary is emptied, so
        /// the part holds no effect handles afterwards.
        /// </summary>
        public void ClearFx() {
            foreach (var fxList in fxs.Values) {
                AssetManager<FxManager>.Instance.ReqDespawnArray(fxList, 0f);
            }
            fxs.Clear();
        }

        /// <summary>
        /// Writes to sharedMaterial, so the new shader reaches every renderer sharing that
        /// material; a missing renderer, material or shader name makes this a silent no-op.
        /// </summary>
        public void ChangeShader(string shaderName) {
            if (render == null || render.sharedMaterial == null) return;
            var shader = Shader.Find(shaderName);
            if (shader == null) return;
            render.sharedMaterial.shader = shader;
        }
    }

    /// <summary>
    /// Max is the slot count used to size arrays, not a real slot.
    /// </summary>
    public enum Type {
        Main = 0,
        Body = 1,
        Head = 2,
        RWeapon = 3,
        LWeapon = 4,
        Pendant = 5,
        Mount = 6,
        Max = 7,
    }


    public AssetHandler[][] bornFx;
    public AssetHandler[] exSkillFx;
    public ActorManager.SpawnAvatarCallBack createCallBack;
    public object createParam;


    public int kind = 3; //3 英雄 4 怪物 
    public GameObject obj;
    public Transform xform;
    public Transform origin;
    public Vector3 offset = Vector3.zero;
    public List<Renderer> renders = new List<Renderer>();
    public float size = 1.0f;
    public float scale = 1.0f;
    public float uiScale = 0.4f;
    public float height = 1.8f;
    public float radius = 1.0f;
    public Transform[] binds;
    public List<uint> mHitFx = new List<uint>();
    public bool isShow = true;

    private Material highLight;

    public Dictionary<string, Transform> bones = new Dictionary<string, Transform>();

    /// <summary>
    /// Only the keys are read: shader names whose materials take part in emission snapshots and
    /// changes, shared by all avatars.
    /// </summary>
    public static Dictionary<string, int> EmissionLMShaderName = new Dictionary<string, int>();

    public EAvatar() {
        for (uint i = 0; i < (uint)Type.Max; ++ i) {
            parts[i] = new Part();
        }
    }

    public Part Main {
        get { return Get(Type.Main); }
    }

    public Part Head {
        get { return Get(Type.Head); }
    }

    public Part Body {
        get { return Get(Type.Body); }
    }

    public Part RWeapon {
        get { return Get(Type.RWeapon); }
    }

    public Part LWeapon {
        get { return Get(Type.LWeapon); }
    }

    public Part Pendant {
        get { return Get(Type.Pendant); }
    }

    public Part Mount {
        get { return Get(Type.Mount); }
    }

    /// <summary>
    /// Copies only ids and sizing values; level and advance are taken just for Body and the two
    /// weapons, while Mount and all renderers, transforms and effects stay untouched.
    /// </summary>
    public void Update(EAvatar other) {
        this.size = other.size;
        this.scale = other.scale;
        this.uiScale = other.uiScale;
        this.height = other.height;
        this.radius = other.radius;
        this.Main.id = other.Main.id;
        this.Head.id = other.Head.id;
        this.Body.id = other.Body.id;
        this.Body.level = other.Body.level;
        this.Body.advance = other.Body.advance;
        this.RWeapon.id = other.RWeapon.id;
        this.RWeapon.level = other.RWeapon.level;
        this.RWeapon.advance = other.RWeapon.advance;
        this.LWeapon.id = other.LWeapon.id;
        this.LWeapon.level = other.LWeapon.level;
        this.LWeapon.advance = other.LWeapon.advance;
        this.Pendant.id = other.Pendant.id;
    }

    /// <summary>
    /// Keeps renders in step with the slot: the old renderer leaves the list before the new one
    /// joins, so rebinding a slot never leaves duplicates. A null renderer logs an error and leaves
    /// the slot empty.
    /// </summary>
    public void Update(Type type, Renderer render) {
        Part part = Get(type);
        if (part == null) {
            return;
        }
        if (part.render != null) {
            this.renders.Remove(part.render);
            part.xform = null;
            part.render = null;
        }
        if (render != null) {
            part.xform = render.transform;
            part.render = render;
            this.renders.Add(render);
        } else {
            LUtil.LogError("Avatar Renderer Null:" + type);
        }
    }

    public bool IsSkinned(Type type) {
        return type == Type.Body || type == Type.Head;
    }

    public void InitXform(Transform inst) {
        xform = inst;
        obj = xform.gameObject;

        renders.Clear();
        // A skin whose name contains both tags counts as Head because that test runs first; skins
        // matching neither still join renders so highlight and emission reach them.
        SkinnedMeshRenderer[] skins = xform.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skin in skins) {
            if (skin.name.Contains("_Head")) {
                Update(Type.Head, skin);
            } else if (skin.name.Contains("_Body")) {
                Update(Type.Body, skin);
            } else {
                renders.Add(skin);
            }
        }

        bones.Clear();
        // Includes inactive children; with duplicate names the later transform in the search order
        // wins.
        Transform[] transforms = xform.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in transforms) {
            bones[child.name] = child;
        }
        // Slots whose bone is absent stay null, which GetBind answers with the root held in the
        // None slot.
        binds = new Transform[(int)Bind.Max];
        binds[(int)Bind.None] = xform;
        if (bones.ContainsKey("B_Foot")) {
            binds[(int)Bind.Origin] = bones["B_Foot"];
        }
        // Each point prefers the plain bone name and falls back to the B_ prefixed one, e.g. a rig
        // with only B_Hips still gets a Hips bind.
        if (bones.ContainsKey("Hips")) {
            binds[(int)Bind.Hips] = bones["Hips"];
        } else if (bones.ContainsKey("B_Hips")) {
            binds[(int)Bind.Hips] = bones["B_Hips"];
        }
        if (bones.ContainsKey("Chest")) {
            binds[(int)Bind.Chest] = bones["Chest"];
        } else if (bones.ContainsKey("B_Chest")) {
            binds[(int)Bind.Chest] = bones["B_Chest"];
        }
        if (bones.ContainsKey("Spine")) {
            binds[(int)Bind.Spine] = bones["Spine"];
        } else if (bones.ContainsKey("B_Spine")) {
            binds[(int)Bind.Spine] = bones["B_Spine"];
        }
        if (bones.ContainsKey("Head")) {
            binds[(int)Bind.Head] = bones["Head"];
        } else if (bones.ContainsKey("B_Head")) {
            binds[(int)Bind.Head] = bones["B_Head"];
        }
        if (bones.ContainsKey("R Upper Arm")) {
            binds[(int)Bind.RUpperArm] = bones["R Upper Arm"];
        } 
        if (bones.ContainsKey("L Upper Arm")) {
            binds[(int)Bind.LUpperArm] = bones["L Upper Arm"];
        } 
        if (bones.ContainsKey("R Lower Arm")) {
            binds[(int)Bind.RLowerArm] = bones["R Lower Arm"];
        }
        if (bones.ContainsKey("L Lower Arm")) {
            binds[(int)Bind.LLowerArm] = bones["L Lower Arm"];
        }
        if (bones.ContainsKey("R Lower Leg")) {
            binds[(int)Bind.RLowerLeg] = bones["R Lower Leg"];
        }
        if (bones.ContainsKey("L Lower Leg")) {
            binds[(int)Bind.LLowerLeg] = bones["L Lower Leg"];
        }
        if (bones.ContainsKey("B_R_Weapon01")) {
            binds[(int)Bind.RWeapon] = bones["B_R_Weapon01"];
        }
        if (bones.ContainsKey("B_L_Weapon01")) {
            binds[(int)Bind.LWeapon] = bones["B_L_Weapon01"];
        }
        if (bones.ContainsKey("Jaw")) {
            binds[(int)Bind.Jaw] = bones["Jaw"];
        }
    }

    public Transform GetBind(Bind id) {
        // Null comes back only before InitXform has run; a missing bone logs and returns the root
        // transform instead.
        if (binds == null || (int)id >= binds.Length) {
            LUtil.LogError("" + this.id + " no init bone " + id);
            return null;
        } else if (binds[(int)id] != null) {
            return binds[(int)id];
        } else {
            LUtil.LogError("" + this.id + " can't find bone " + id);
            return binds[(int)Bind.None];
        }
    }
    bool isHighLight = false;
    /// <summary>
    /// Idempotent through isHighLight: enabling appends the highlight instance as one extra
    /// material, e.g. 2 materials become 3 with it at index 2, and disabling drops the last entry.
    /// </summary>
    public void SetHighLight(bool b) {
        if (isHighLight == b) return;
        isHighLight = b;
        var material = MBattle.MaterialHL;
        if (isHighLight) {
            // The copy is made once and reused for every renderer and later toggles.
            if (highLight == null) {
                highLight = (Material)Material.Instantiate(material);
            }
            foreach (var render in renders) {
                if (render == null) continue;
                var materials = new Material[render.materials.Length + 1];
                for (int i = 0; i < render.materials.Length; i++) {
                    materials[i] = render.materials[i];
                }
                materials[render.materials.Length] = highLight;
                render.materials = materials;
            }
        } else {
            foreach (var render in renders) {
                if (render == null) continue;
                var materials = new Material[render.materials.Length -1];
                for (int i=0; i<render.materials.Length - 1; i++) {
                    materials[i] = render.materials[i];
                }
                render.materials = materials;
            }
        }
    }

    bool isEmission = false;
    /// <summary>
    /// Only state changes act: enabling applies the boost once, disabling writes the baseline back,
    /// and a second enable logs an error.
    /// </summary>
    public void SetEmission(bool b, float val = 0f) {
        if (isEmission == b) {
            if (isEmission) {
                LUtil.LogError("Can only SetEmission enable once, check the order!!!");
            }
            return;
        }
        isEmission = b;
        if (isEmission) {
            SetEmission(val);
        } else {
            SetEmission(0f);
        }
    }

    /// <summary>
    /// Baseline _EmissionLM per material instance ID, recorded by IsInit and cleared by ResetInit.
    /// </summary>
    Dictionary<int, float> materialEmissions = new Dictionary<int, float>();

    void SetEmission(float val) {
        foreach (var render in renders) {
            if (render == null) continue;
            foreach (var material in render.materials) {
                var value = 0f;
                // Only materials with a registered shader and a recorded baseline are touched; the
                // value is baseline plus boost, e.g. 0.5 with val 2 gives 2.5, and disabling
                // passes 0 to restore 0.5.
                if (!EAvatar.EmissionLMShaderName.ContainsKey(material.shader.name) || !materialEmissions.TryGetValue(material.GetInstanceID(), out value)) continue;
                material.SetFloat("_EmissionLM", value + val);
            }
        }
    }

    /// <summary>
    /// Returns false while any part is unflagged; when all seven are set it records each registered
    /// material's current _EmissionLM, overwriting earlier records, before returning true.
    /// </summary>
    public bool IsInit() {
        foreach (Part part in parts) {
            if (!part.isInit) {
                return false;
            }
        }

        foreach (var render in renders) {
            if (render == null) continue;
            foreach (var material in render.materials) {
                if (!EAvatar.EmissionLMShaderName.ContainsKey(material.shader.name)) continue;
                materialEmissions[material.GetInstanceID()] = material.GetFloat("_EmissionLM");
            }
        }

        return true;
    }

    public Part Get(Type type) {
        return parts[(int)type];
    }

    /// <summary>
    /// Main is flagged again at once, so only the other six parts need SetInit before IsInit can
    /// succeed.
    /// </summary>
    public void ResetInit() {
        materialEmissions.Clear();
        foreach (Part part in parts) {
            part.isInit = false;
        }
        SetInit(Type.Main);
    }

    public void SetInit(Type type) {
        Get(type).isInit = true;
    }

    /// <summary>
    /// The field is nulled after despawning so repeat calls do nothing; ClearExSkillFx follows the
    /// same pattern.
    /// </summary>
    public void ClearBornFx() {
        if (bornFx != null) {
            foreach (AssetHandler[] group in bornFx) {
                AssetManager<FxManager>.Instance.ReqDespawnArray(group, 0f);
            }
            bornFx = null;
        }
    }

    public void ClearExSkillFx() {
        if (exSkillFx != null) {
            AssetManager<FxManager>.Instance.ReqDespawnArray(exSkillFx, 0f);
            exSkillFx = null;
        }
    }
}
