/*
 * Creates a ragdoll rider from manPrefab as a child of this object and ties it to the car. On
 * Awake the prefab is instantiated, the saved pose is applied by bone name, every fixed and spring
 * joint in the new instance is connected to the parent's Rigidbody, and leg parts can be hidden.
 * On game over, with detachFromCarAfterGameOver set, those joints are destroyed so the rider is no
 * longer held. SavePose and LoadPose, shown as inspector buttons, store and restore local
 * rotations keyed by transform name.
 */
using LevelScene;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class ManSpawner : SerializedMonoBehaviour
{
    [SerializeField] bool detachFromCarAfterGameOver;
    [SerializeField] bool hideLegs;
    [SerializeField] bool headGameOverCollider;
    [SerializeField] Transform manPrefab;

    /// <summary>
    /// Odin serializes the dictionary, which Unity's own serializer does not store.
    /// </summary>
    [OdinSerialize]
    public Dictionary<string, Quaternion> humanPose;

    void Awake()
    {
        InstantiateMan();
        // The trigger is enabled only when headGameOverCollider is set.
        GetComponentInChildren<GameOverManTrigger>().enabled = headGameOverCollider;
    }

    private void OnEnable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameOverEvent += OnGameOver;
        }
    }

    private void OnDisable()
    {
        if(GameManager.Instance!=null)
        {
            GameManager.Instance.GameOverEvent -= OnGameOver;
        }
    }

    void OnGameOver(GameOverCasesEnum gameOverCase)
    {
        if(detachFromCarAfterGameOver)
        {
            DisconnectMan();
        }
    }

    void DisconnectMan()
    {
        // The first child is taken as the rider; joints under other children are left in place.
        Transform manHolder = transform.GetChild(0);
        var fixedJoints = manHolder.GetComponentsInChildren<FixedJoint>();
        var springJoints = manHolder.GetComponentsInChildren<SpringJoint>();
        foreach (var joint in fixedJoints)
        {
            Destroy(joint);
        }
        foreach (var joint in springJoints)
        {
            Destroy(joint);
        }
    }

    [Button]
    void SavePose()
    {
        humanPose = new Dictionary<string, Quaternion>();
        var tr = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < tr.Length; i++)
        {
            // Names are keys, so two transforms with the same name make Add throw; this object's
            // own transform is included.
            humanPose.Add(tr[i].name, tr[i].localRotation);
        }
    }
    [Button]
    void LoadPose()
    {
        if (humanPose != null)
        {
            var tr = transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < tr.Length; i++)
            {
                Quaternion rot;
                // A bone missing from the saved pose keeps its rotation.
                if (humanPose.TryGetValue(tr[i].name, out rot))
                {
                    tr[i].localRotation = rot;
                }
            }
        }
    }


    [Button]
    void InstantiateMan()
    {
        // The car's Rigidbody must be on the direct parent, since every joint connects to it.
        Rigidbody carRigidbody = transform.parent.GetComponent<Rigidbody>();
        Transform manInstance = Instantiate(manPrefab, transform.position, transform.rotation, transform);
        FixedJoint[] fixedJoints = manInstance.GetComponentsInChildren<FixedJoint>();
        SpringJoint[] springJoints = manInstance.GetComponentsInChildren<SpringJoint>();
        // LoadPose walks all child transforms, so it must run after Instantiate for the new rider
        // to receive the saved rotations.
        LoadPose();
        foreach (var item in fixedJoints)
        {
            item.connectedBody = carRigidbody;
        }
        foreach (var item in springJoints)
        {
            item.connectedBody = carRigidbody;
        }

        if (hideLegs)
        {
            var ragDoll = transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < ragDoll.Length; i++)
            {
                string name = ragDoll[i].gameObject.name;
                // Case-sensitive substring match; the matching object is deactivated along with
                // its children.
                if (name.Contains("foot") || name.Contains("thigh") || name.Contains("shin") || name.Contains("down"))
                {
                    ragDoll[i].gameObject.SetActive(false);
                    continue;
                }

            }
        }
    }




}
