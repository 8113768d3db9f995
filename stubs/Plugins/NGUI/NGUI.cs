// Stand-in for the NGUI add-on: the widgets, the table, NGUITools.AddChild and TweenColor that the
// game's screens call. Nothing is drawn; the start prints the labels' text instead.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public float fillAmount = 1f;
}

/// <summary>
/// Lays out its child objects; children is a list of its own, filled by Reposition in name order.
/// </summary>
public class UITable : MonoBehaviour
{
    public List<Transform> children = new List<Transform>();

    public void Reposition()
    {
        children = transform.Cast<Transform>().OrderBy(t => t.name, StringComparer.Ordinal).ToList();
    }
}

public static class NGUITools
{
    /// <summary>Copies the prefab and puts the copy under parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var child = (GameObject)UnityEngine.Object.Instantiate(prefab);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        return child;
    }
}

public class TweenColor : MonoBehaviour
{
    public Color from = Color.white;
    public Color to = Color.white;
}
