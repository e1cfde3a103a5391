/*
 * Shows a preview model of the chosen consumable as a child while editing, and removes the
 * children when play begins. In the editor, Update trims children beyond the first, builds a child
 * from Resources when there is none, and rebuilds it when type changes. oldType remembers the type
 * the current child was built for, so nothing is rebuilt while type stays the same.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ConsumableEdit : MonoBehaviour {
    public ConsumableItemsEnum type;
    ConsumableItemsEnum oldType;
    GameObject child;
    void Start()
    {
        // In play mode the preview children are removed; in edit mode Start keeps them.
        if (Application.isPlaying)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// Instantiates the Resources prefab for the given type at this object's position; any type
    /// without a case, such as the default branch, returns null.
    /// </summary>
    GameObject GetPrefab(ConsumableItemsEnum type)
    {
        GameObject g = null;
        switch (type)
        {
            case ConsumableItemsEnum.CoinBronze:
                g = Instantiate(Resources.Load("coin_bronze"), transform.position, Quaternion.identity) as GameObject;
                break;
            case ConsumableItemsEnum.CoinSilver:
                g = Instantiate(Resources.Load("coin_silver"), transform.position, Quaternion.identity) as GameObject;
                break;
            case ConsumableItemsEnum.CoinGold:
                g = Instantiate(Resources.Load("coin_gold"), transform.position, Quaternion.identity) as GameObject;
                break;
            case ConsumableItemsEnum.Jerrycan:
                g = Instantiate(Resources.Load("jerrycan"), transform.position, Quaternion.identity) as GameObject;
                break;
            case ConsumableItemsEnum.Nitro:
                g = Instantiate(Resources.Load("nitro"), transform.position, Quaternion.identity) as GameObject;
                break;
            default:
                break;

        }
        return g;
    }
    void Update()
    {
        // ExecuteInEditMode also runs Update in the editor, and this check limits the work to that
        // case.
        if (!Application.isPlaying && Application.isEditor)
        {
            if (transform.childCount > 1)
            {
                for (int i = 1; i < transform.childCount; i++)
                {
                    DestroyImmediate(transform.GetChild(i).gameObject);
                }
            }
            if (transform.childCount == 0)
            {
                // oldType is recorded with the new child, so the next frame sees no change and
                // keeps it.
                oldType = type;
                child = GetPrefab(type);
                child.transform.parent = transform;
            }
            else
            {
                // Rebuilds only when type changed since the child was made, e.g. switching
                // CoinGold to Nitro destroys child 0 and instantiates nitro in its place.
                if (oldType != type)
                {
                    oldType = type;
                    DestroyImmediate(transform.GetChild(0).gameObject);
                    child = GetPrefab(type);
                    child.transform.parent = transform;
                }
            }
        }


    }
}
