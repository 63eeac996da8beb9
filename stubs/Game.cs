// Stand-in for the game: the player and the managers that the patches read.
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    // The fields that the patches take by name, at the game's starting values.
    public Renderer render;
    public Rigidbody2D rb;
    public bool canTakeDamage = true;
    public float idleSpeed = 20f, boostSpeed = 85f, boostCooldown = 0.1f, minBoostTime = 0.07f, maxBoostTime = 0.18f;

    void Awake()
    {
        render = new GameObject().AddComponent<Renderer>();
        rb = gameObject.AddComponent<Rigidbody2D>();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}

public class EditorManager : MonoBehaviour
{
    // Set only while the editor is loaded.
    public static EditorManager inst;

    void Awake() => inst = this;
}

public class DataManager : MonoBehaviour
{
    public static DataManager inst;
    // The stored settings by name; the start and the tests store them here.
    public readonly Dictionary<string, object> Settings = new();

    void Awake() => inst = this;

    public int GetSettingEnum(string name, int defaultValue) => Settings.TryGetValue(name, out object value) ? (int)value : defaultValue;

    public bool GetSettingBool(string name) => Settings.TryGetValue(name, out object value) && (bool)value;
}
