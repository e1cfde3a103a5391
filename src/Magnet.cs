/*
 * Pulls nearby pickup items toward the object this sits on. GameManager reports each item the
 * camera sees. Items within 3 units of the offset centre, except jerrycans and nitro, join a list.
 * Each frame Update moves the listed items toward that centre until they are picked up or lose
 * their spawned object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Magnet : MonoBehaviour
{
    public Vector3 correction = new Vector3(0, 0.5f, 0);
    public List<SetItemType> magntesList;
    
    private Vector3 velocity;

    private void OnEnable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.ItemVisibleByCameraEvent += OnItemVisible;
        }
        // The list is rebuilt empty on every enable, so items gathered before a disable are
        // forgotten.
        magntesList = new List<SetItemType>();
    }

    private void Start()
    {
    }

    private void OnItemVisible(SetItemType item, Transform itemTransform)
    {
        // Distance is measured from position + correction, the same point that Update pulls
        // toward.
        if (Vector3.Distance(transform.position + correction, itemTransform.position) < 3)
        {
            if (item.ItemTypeEnum == ConsumableItemsEnum.Jerrycan || item.ItemTypeEnum == ConsumableItemsEnum.Nitro)
            {
                return;
            }
            if (item.SpawnedObjDetails.SpawnedObjLink != null)
            {
                // Each item is listed once; a repeat sighting while it is still listed is ignored.
                if (magntesList.FirstOrDefault(arg => arg == item) == null)
                {
                    magntesList.Add(item);
                }
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < magntesList.Count; i++)
        {
           
            // Entries that are already picked up or have lost their spawned object are dropped
            // from the list, and the index steps back to the entry that shifts into the slot.
            if (magntesList[i].SpawnedObjDetails.IsPickedUp == false && magntesList[i].SpawnedObjDetails.SpawnedObjLink != null)
            {
                var itemTransform = magntesList[i].SpawnedObjDetails.SpawnedObjLink.transform;
                // MoveTowards never overshoots. At 15 units per second and 60 frames per second,
                // an item moves 0.25 units per frame and stops on the target.
                itemTransform.position = Vector3.MoveTowards(
                    itemTransform.position, transform.position + correction, Time.deltaTime * 15);
            }
            else
            {
                magntesList.Remove(magntesList[i]);
                i--;
            }
        }
    }

    private void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.ItemVisibleByCameraEvent -= OnItemVisible;
        }
    }
}
