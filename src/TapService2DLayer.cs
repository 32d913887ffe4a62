/*
 * Holds the subscribers of one sorting layer and decides which of them lies under a world point.
 * Two comparers sort in descending order: layers by their order field, and GameObjects by their
 * SpriteRenderer sortingOrder, so the front-most candidates are tried first. Before every test,
 * checkHit cleans and re-sorts the list, dropping destroyed objects and objects whose renderer is
 * gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class TapService2DSortLayers : IComparer<TapService2DLayer>
{
    public int Compare(TapService2DLayer layer1, TapService2DLayer layer2)
    {
        // Descending: order 5 against 2 gives d of 3 and returns -1, which puts 5 first.
        int d = layer1.order - layer2.order;
        if (d < 0)
        {
            return 1;
        }
        else if (d > 0)
        {
            return -1;
        }
        return 0;
    }
}
class TapService2DSortGameObjects : IComparer<GameObject>
{
    public int Compare(GameObject go1, GameObject go2)
    {
        SpriteRenderer sr1 = go1.GetComponent<SpriteRenderer>();
        if (sr1 == null)
            {
                // Objects without a renderer compare equal; clean removes them before sorting
                // anyway.
                return 0;
            }
        SpriteRenderer sr2 = go2.GetComponent<SpriteRenderer>();
        if (sr2 == null)
        {
            return 0;
        }
        float d = sr1.sortingOrder - sr2.sortingOrder;
        if (d < 0.0f)
        {
            return 1;
        }
        else if (d > 0.0f)
        {
            return -1;
        }
        return 0;
    }
}
public class TapService2DLayer
{
    public string name;
    public int order;
    
    public List<GameObject> subscribers = new List<GameObject>();
    TapService2DSortGameObjects sorter = new TapService2DSortGameObjects();

    public bool isNamed(string strLayerName)
    {
        if (string.IsNullOrEmpty(strLayerName))
        {
            return false;
        }
        // Matching ignores case because name is stored in lower case; a null or empty name never
        // matches.
        return (name == strLayerName.ToLower());
    }


    public bool contains(GameObject go)
    {
        for (int i = 0; i < subscribers.Count; i++)
        {
            if (subscribers[i] == go)
            {
                return true;
            }
        }
        return false;
    }

    public bool add(GameObject go)
    {
        if (this.contains(go))
        {
            return false;
        }
        subscribers.Add(go);
        sort();
        return true;
    }

    public bool remove(GameObject go)
    {
        for (int i = 0; i < subscribers.Count; i++)
        {
            if (subscribers[i] == go)
            {
                subscribers.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    void clean()
    {
        // Walks backwards so RemoveAt does not skip the next element; Unity's == null also catches
        // destroyed objects.
        for (int i = subscribers.Count - 1; i >= 0; i--)
        {
            if (subscribers[i] == null)
            {
                subscribers.RemoveAt(i);
            }
            else
            {
                SpriteRenderer sr = subscribers[i].GetComponent<SpriteRenderer>();
                if (sr == null)
                {
                    subscribers.RemoveAt(i);
                }
            }
        }        
    }

    void sort()
    {
        clean();
        subscribers.Sort(sorter);
    }

    public GameObject checkHit(Vector2 pos)
    {
        sort();
        for (int i = 0; i < subscribers.Count; i++)
        {
            GameObject go = subscribers[i];
            // Skips objects blocked by the allow list, disabled or invisible renderers, and
            // objects without a Collider2D; the first remaining object whose collider contains the
            // point wins.
            if (!TapService2D.IsAllowed(go))
            {
                continue;
            }
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (!sr.enabled)
            {
                continue;
            }
            if (!sr.isVisible)
            {
                continue;
            }
            Collider2D c = go.GetComponent<Collider2D>();
            if (c == null)
            {
                continue;
            }
            if (c.OverlapPoint(pos))
            {
                return go;
            }
        }
        return null;
    }

}
