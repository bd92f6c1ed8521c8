/*
 * Static helpers shared across the game: Transform extensions that spawn, build, search and clear
 * children, a copy of tagged children's placement from a prefab, short duration strings from
 * second counts, color and hex conversions, money text cleanup and parsing, and talent labels.
 * EnableNgui switches mouse and touch input on the UI camera for the "2D UI" layer. No method
 * keeps state between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Text.RegularExpressions;

public static class SolriMex
{
    public static void EnableNgui(bool enable)
    {
        // The chained lookup expects a camera that renders the "2D UI" layer and carries a
        // UICamera component.
        UICamera ncam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("2D UI")).GetComponent<UICamera>();
        ncam.useMouse = enable;
        ncam.useTouch = enable;
    }

    #region Transform
    public static GameObject InstantiateAsChild(this Transform tr, GameObject prefab)
    {
        // Places the copy at the parent's local origin with no rotation and unit scale.
        return tr.InstantiateAsChild(prefab, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    public static GameObject InstantiateAsChild(this Transform tr, GameObject prefab, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        // The clone starts in world space and reparenting keeps its world placement, so the local
        // values are assigned afterwards to put it where the caller asked.
        Transform t = ((GameObject)GameObject.Instantiate(prefab)).transform;
        t.parent = tr;
        t.localPosition = localPosition;
        t.localRotation = localRotation;
        t.localScale = localScale;
        return t.gameObject;
    }

    /// <summary>
    /// Creates an empty child at the local origin, adds one component and returns that component;
    /// the child starts at zero local scale, so it has no visible size until a scale is set.
    /// </summary>
    public static Component CreateChild(this Transform tr, string name, Type component)
    {
        Transform t = new GameObject(name).transform;
        t.parent = tr;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.zero;
        return t.gameObject.AddComponent(component);
    }

    /// <summary>
    /// Adds each given type in order and returns the Transform; an empty list yields a bare child.
    /// </summary>
    public static Transform CreateChild(this Transform tr, string name, params Type[] components)
    {
        Transform t = (new GameObject(name)).transform;
        t.parent = tr;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.zero;
        foreach (Type component in components)
        {
            t.gameObject.AddComponent(component);
        }

        return t;
    }

    public static Transform CreateChild(this Transform tr, string name)
    {
        Transform t = (new GameObject(name)).transform;
        t.parent = tr;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.zero;
        return t;
    }

    public static void DestroyAllChildren(this Transform tr, bool immediate = false)
    {
        // Walks from the last child down so that DestroyImmediate, which removes a child at once,
        // does not shift the indices still to be visited.
        for (int i = tr.childCount - 1; i >= 0; --i)
        {
            if (immediate)
            {
                GameObject.DestroyImmediate(tr.GetChild(i).gameObject);
            }
            else
            {
                GameObject.Destroy(tr.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Depth-first search of all descendants, not the root, collecting every exact, case-sensitive
    /// name match in pre-order.
    /// </summary>
    public static List<Transform> FindAllChilds(this Transform tr, string name)
    {
        List<Transform> transforms = new List<Transform>();
        FindAllChilds(tr, name, transforms);
        return transforms;
    }

    private static void FindAllChilds(Transform tr, string name, List<Transform> list)
    {
        for (int i = 0; i < tr.childCount; ++i)
        {
            if (tr.GetChild(i).name.Equals(name))
            {
                list.Add(tr.GetChild(i));
            }
            // Recurses into every child whether or not it matched, so matches nested under matches
            // are found too.
            FindAllChilds(tr.GetChild(i), name, list);
        }
    }

    /// <summary>
    /// Only direct children tagged "GlobalPosition" are touched; each takes world position,
    /// rotation and local scale from the prefab child with the same name.
    /// </summary>
    public static void SetGlobalObjects(Transform instantiated, GameObject prefab)
    {
        for (int i = 0; i < instantiated.childCount; i++)
        {
            Transform child = instantiated.GetChild(i);
            if (!child.CompareTag("GlobalPosition"))
            {
                continue;
            }
            Transform targetChild = prefab.transform.FindChild(child.name);
            child.position = targetChild.position;
            child.rotation = targetChild.rotation;
            child.localScale = targetChild.localScale;
        }
    }
    #endregion

    #region String

    public static string SecondsToString(int seconds, bool round, bool isCountDown = false)
    {
        StringBuilder sb = new StringBuilder();
        // Seconds past a day become Days, so the text shows only the largest unit that is
        // non-zero, with smaller parts either rounded up or listed.
        TimeSpan span = new TimeSpan(0, 0, seconds);
        if (span.Days > 0)
        {
            if (round)
            {
                // Rounding goes up on any remainder: 90000 seconds (1d 1h) gives "2d" and 86400
                // gives "1d".
                if (span.Hours > 0 || span.Minutes > 0 || span.Seconds > 0)
                {
                    sb.Append(span.Days + 1).Append("d");
                }
                else
                {
                    sb.Append(span.Days).Append("d");
                }
            }
            else
            {
                // Only the day part has a space after it: 90061 seconds gives "1d 1h1m1s".
                sb.Append(span.Days).Append("d ").Append(span.Hours).Append("h").Append(span.Minutes).Append("m").Append(span.Seconds).Append("s");
            }
        }
        else if (span.Hours > 0)
        {
            if (round)
            {
                if (span.Minutes > 0 || span.Seconds > 0)
                {
                    // 23h30m gives "24h" rather than "1d", and 59m30s likewise gives "60m".
                    sb.Append(span.Hours + 1).Append("h");
                }
                else
                {
                    sb.Append(span.Hours).Append("h");
                }
            }
            else
            {
                sb.Append(span.Hours).Append("h").Append(span.Minutes).Append("m").Append(span.Seconds).Append("s");
            }
        }
        else if (span.Minutes > 0)
        {
            if (round)
            {
                if (span.Seconds > 0)
                {
                    sb.Append(span.Minutes + 1).Append("m");
                }
                else if (isCountDown && span.Minutes == 1)
                {
                    // A countdown at exactly 60 seconds shows "60s" instead of "1m".
                    sb.Append(span.TotalSeconds).Append("s");
                }
                else
                {
                    sb.Append(span.Minutes).Append("m");
                }
            }
            else
            {
                sb.Append(span.Minutes).Append("m").Append(span.Seconds).Append("s");
            }
        }
        else
        {
            // Below one minute the seconds are shown whatever round says, and a negative input
            // such as -5 falls through here as "-5s".
            sb.Append(span.Seconds).Append("s");
        }
        return sb.ToString();
    }

    #endregion

    /// <summary>
    /// Alpha is left out and each channel is cut down rather than rounded, so r = 0.5 gives 127,
    /// "7F".
    /// </summary>
    public static string ToHex(this Color color)
    {
        string hex = string.Empty;
        hex += string.Format("{0:X2}", (int)(color.r * 255));
        hex += string.Format("{0:X2}", (int)(color.g * 255));
        hex += string.Format("{0:X2}", (int)(color.b * 255));
        return hex;
    }

    /// <summary>
    /// Reads the first six characters as RRGGBB and sets alpha to 1; a leading '#' is not skipped,
    /// and "FF8000" gives about (1, 0.502, 0, 1).
    /// </summary>
    public static Color HexToColor(this string hex)
    {
        Color c = new Color();
        c.r = int.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        c.g = int.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        c.b = int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255f;
        c.a = 1f;
        return c;
    }

    /// <summary>
    /// Drops everything up to and including the first '$', then removes the four listed characters
    /// anywhere, so "US$1,50²" becomes "1,50"; text without '$' is kept whole before that step.
    /// </summary>
    public static string RemoveSymbols(string entry)
    {
        string source = entry;
        for (int i = 0; i < entry.Length; i++)
        {
            if (entry[i] == '$')
            {
                source = source.Remove(0, i + 1);
                break;
            }
        }

        source = source.Replace("²", string.Empty);
        source = source.Replace("¹", string.Empty);
        source = source.Replace("¢", string.Empty);
        source = source.Replace("§", string.Empty);

        return source;
    }

    public static decimal MoneyToDecimal(this string money)
    {
        // Commas turn into dots, then every character other than a digit or dot is stripped, and
        // the invariant culture reads '.' as the decimal point, so "12,50" parses as 12.50 and "R$
        // 7" as 7.
        money = money.Replace(",", ".");
        return decimal.Parse(Regex.Replace(money, "[^\\d.]", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Gives the fixed English label or the localized key's text for each talent; a value outside
    /// the four cases yields an empty string.
    /// </summary>
    public static string TalentToString(Talent talent, bool localized = false)
    {
        string t = string.Empty;
        switch (talent)
        {
            case Talent.Attack:
                if (localized)
                {
                    t += Localization.Localize("TalentPower");
                }
                else
                {
                    t += "POWER";
                }
                break;
            case Talent.Defense:
                if (localized)
                {
                    t += Localization.Localize("TalentEndurance");
                }
                else
                {
                    t += "ENDURANCE";
                }
                break;
            case Talent.Technique:
                if (localized)
                {
                    t += Localization.Localize("TalentTechnique");
                }
                else
                {
                    t += "TECHNIQUE";
                }
                break;
            case Talent.Speed:
                if (localized)
                {
                    t += Localization.Localize("TalentSpeed");
                }
                else
                {
                    t += "SPEED";
                }
                break;
        }
        return t;
    }
}
