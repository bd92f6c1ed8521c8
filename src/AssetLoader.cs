/*
 * Thin static entry points that forward asset requests to AssetManager.GetAsset, which checks
 * loaded bundles before Resources, and cast the result to a Unity object.
 */
using UnityEngine;

//--------------------------------------------------
// Class AssetLoader<br>
//--------------------------------------------------
public class AssetLoader : MonoBehaviour
{
    private static string[] paths = 
    {
        "Assets/AssetBundles/Atlases_high/",
        "Assets/AssetBundles/Atlases_low/",
        "Assets/AssetBundles/Interface/",
        "Assets/AssetBundles/Match/",
        "Assets/AssetBundles/Club/",
        "Assets/AssetBundles/Characters/",
        "Assets/AssetBundles/Misc/",
        "Assets/AssetBundles/Sounds/"
    };
    
    public static Object Load(string path)
    {
        object asset = AssetManager.GetAsset(path);
        // Object resolves to UnityEngine.Object here; a null result stays null, and a non-Unity
        // object makes the cast throw.
        return (Object)asset;
    }
    
    public static Object Load(string path, System.Type type)
    {
        // The type filters both the bundle lookup and the Resources fallback.
        object asset = AssetManager.GetAsset(path, type);
        return (Object)asset;
    }
}
