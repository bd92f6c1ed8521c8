using UnityEngine;
public static class Dbg {
  public static void Tree(Transform t, string ind) {
    string comps = "";
    foreach (Component c in t.GetComponents<Component>()) comps += " " + c.GetType().Name;
    System.Console.WriteLine(ind + t.name + ":" + comps);
    for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), ind + "  ");
  }
}
