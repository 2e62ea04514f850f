// Small builders for the host's scenes and prefabs: objects, components, UI pieces and boxes, as an editor would lay them out.
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    /// <summary>A new object under parent, at a local position.</summary>
    public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A new object under parent holding a component of type T, which it returns.</summary>
    public static T Add<T>(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component, new()
    {
        return Obj(name, parent, x, y, z).AddComponent<T>();
    }

    public static Text Text(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A box with a collider (and a renderer), scaled to size.</summary>
    public static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 size)
    {
        GameObject go = Obj(name, parent, position.x, position.y, position.z);
        go.transform.localScale = size;
        go.AddComponent<Collider>();
        go.AddComponent<Renderer>();
        return go;
    }

    /// <summary>Builds a prefab with build and registers it under a Resources path.</summary>
    public static void Prefab(string path, System.Func<GameObject> build)
    {
        Engine.Build(() => Engine.Register(path, build()));
    }
}
