/*
 * Holds scene-wide references (camera, UI roots, effect prefabs, audio clips, layer masks,
 * materials) in one component reached through a static field. Awake publishes the instance and
 * keeps it and the UI root alive across scene loads, and a static helper turns a vector into a
 * unit direction.
 */
using UnityEngine;

/// <summary>
/// 核心单例类，管理游戏核心组件和全局配置
/// </summary>
public class theOne : MonoBehaviour
{
    /// <summary>
    /// 静态广播标记，用于在不同场景中保持组件不被销毁
    /// </summary>
    public static theOne oneThis;

    [Header("核心引用")]
    [Header("カメラ1つ目のやつ")]
    public Camera MainCamera;

    [Header("UIRootルートを記載する")]
    public UIRoot oneUIRoot;

    [Header("ShooterUIルートを記載する")]
    public shooterRoot oneShooterRoot;

    /// <summary>
    /// 敌人管理器
    /// </summary>
    internal MobsManager oneMobsManager;

    #region effects

    [Header("エフェクト")]
    [Header("ターゲッティング状態")]
    public GameObject effect_lockOn;

    [Header("敵にヒット")]
    public GameObject effect_simpleHit_original;

    [Header("小さな火花")]
    public GameObject effect_explosionSmall_original;

    [Header("大爆炸")]
    public GameObject effect_explosionBig_original;

    [Header("土地命中")]
    public GameObject effect_bulletHole_concrete;
    [Header("金属命中")]
    public GameObject effect_bulletHole_metal;
    [Header("土地命中")]
    public GameObject effect_bulletHole_softBody;

    #endregion

    /// <summary>
    /// GO代码名称，对应唯一标识码
    /// </summary>
    public enum GOCode
    {
        none,
        randomKeyA,
        keySign,
        explosionSimple,
        explosionSmall,
        effectSnipe,
        /// <summary>
        /// Explicit values 6 to 8 continue the implicit count, since none through effectSnipe
        /// already take 0 to 5.
        /// </summary>
        itemCaseC = 6,
        itemCaseD = 7,
        HealthKit = 8,
    }

    /// <summary>
    /// GO名字
    /// </summary>
    public GameObject[] effects;

    /// <summary>
    /// GO镜射登录
    /// </summary>
    public GameObject[] theSBPCs, gos;

    #region Audio
    [Space]
    public AudioClip audio_hitBarrel;
    public AudioClip audio_hitChainlink;
    #endregion


    [Space]
    /// <summary>
    /// Layer Mask
    /// </summary>
    public LayerMask[] layerMasks;

    /// <summary>
    /// 音核心
    /// </summary>
    public AudioClip[] audioClips;
    /// <summary>
    /// 材料システム
    /// </summary>
    public Material[] materials;

    void Awake()
    {
        // Each instance that wakes overwrites the static field, so other scripts reach whichever
        // instance woke last.
        oneThis = this;
        DontDestroyOnLoad(gameObject);
        // oneUIRoot must be assigned in the inspector before Awake, or this line throws.
        DontDestroyOnLoad(oneUIRoot.gameObject);


    }
    //------------------
    //通用静态函数
    //------------------
    public static Vector3 SetDirection(Vector3 vector3, bool isXZ)
    {
        {
            if (isXZ)
            {
                // With isXZ true, (3, 4, 4) becomes (3, 0, 4) and then normalizes to (0.6, 0,
                // 0.8).
                vector3.y = 0.0f;
            }

            // Unity's Normalize leaves a near-zero vector as zero, so a straight-up vector
            // flattened to XZ returns (0, 0, 0).
            vector3.Normalize();

            return vector3;
        }
    }
}
