/*
 * Places marker flags on the track for the best distance, the last distance and the current
 * distance quest's target. Saved distances come from the active track's save in OnEnable. Each
 * frame, a flag is moved only while the run's distance is within 50 of its mark. Distances count
 * along z from the spawner, so each flag's z is the mark plus the spawner's z, dropped onto the
 * ground by a downward raycast. On game over, the flag is moved to the car's position and its
 * animation plays.
 */
using System.Linq;
using UnityEngine;

public class FlagBehaviour : MonoBehaviour
{
    [SerializeField]
    FlagType flagType;
    Animation animation;

    AbstractQuest quest;

    private int bestDistance;
    private int lastDistance;

    [System.Serializable]
    private enum FlagType
    {
        BestScore,
        LastScore,
        TargetDistance
    }

    void OnEnable() {
        if(GameManager.Instance != null) {
            GameManager.Instance.GameOverEvent += OnGameOver;
        }
        animation = GetComponent<Animation>();
        int trackId = 0;
        if(DataController.Instance != null) {
            // Without a DataController, the track stays 0 and both saved distances keep their
            // default of 0.
            trackId = DataController.Instance.ActiveTrack;

            bestDistance = DataController.Instance.GetTrackSave(trackId).maxDistance;
            lastDistance = DataController.Instance.GetTrackSave(trackId).lastDistance;
        }

        switch (flagType)
        {
            // A target flag with no ready distance quest is deactivated at once.
            case FlagType.TargetDistance:
                UpdateQuest();
                
                if (quest == null)
                {
                    gameObject.SetActive(false);
                }
                break;
        }
        
    }

    void OnDisable() {
        if (GameManager.Instance != null) {
            GameManager.Instance.GameOverEvent -= OnGameOver;
        }
    }

    void Update()
    {
        // Nothing is placed until a car exists.
        if(GameManager.Instance.Spawner.currentCar == null)
        {
            return;
        }

        var carPos = GameManager.Instance.Spawner.currentCar.transform.position;
        switch (flagType) {
            case FlagType.TargetDistance:
                // The 50-unit window keeps the flag from being repositioned on every frame of the
                // run.
                if (quest != null && Mathf.Abs(quest.Progress.Max - GameManager.Instance.distance) < 50)
                {
                    var pos = carPos;
                    pos.x -= 2;
                    pos.z = quest.Progress.Max + GameManager.Instance.Spawner.transform.position.z;
                    // The flag starts 100 units up, within the 200-unit raycast below, so it can
                    // land on ground higher than the car.
                    pos.y += 100;
                    RaycastAndSetPosition(pos);
                    // Once the car has passed the target, the next ready distance quest is taken.
                    // If none is left, quest becomes null and this flag stops moving.
                    if (quest.Progress.Max - GameManager.Instance.distance < 0)
                    {
                        UpdateQuest();
                    }
                }
                break;
            case FlagType.BestScore:
                if(Mathf.Abs(bestDistance - GameManager.Instance.distance) < 50)
                {
                    MoveFlag(bestDistance);
                }
                break;
            case FlagType.LastScore:
                if(Mathf.Abs(lastDistance - GameManager.Instance.distance) < 50)
                {
                    MoveFlag(lastDistance);
                }
                break;
        }
    }

    public void UpdateQuest()
    {
        var collection = QuestManager.Instance.GetQuestCollectionData();
        quest = collection.FirstOrDefault(q => q.GetType().Equals(typeof(AchieveDistanceQuest)) && q.State == TaskState.Ready);
    }

    void OnGameOver(GameOverCasesEnum gameOverCase)
    {
        MoveFlag(GameManager.Instance.Spawner.currentCar.transform.position);

        if(animation != null) {
            animation.Play();
        }
    }

    void MoveFlag(float posZ)
    {
        var pos = GameManager.Instance.Spawner.currentCar.transform.position;
        pos.z = posZ + GameManager.Instance.Spawner.transform.position.z;
        MoveFlag(pos);
    }

    void MoveFlag(Vector3 pos)
    {
        var newPos = pos;
        newPos.x -= 2;
        newPos.y += 10;
        var condition = false;
        switch (flagType) {
            // Requiring a nonzero best keeps the flag from being placed on a track that has no
            // saved best distance.
            case FlagType.BestScore: condition = bestDistance < newPos.z && bestDistance != 0; break;
            // TargetDistance has no case here, so this overload never moves that flag, including
            // on game over.
            case FlagType.LastScore: condition = bestDistance > newPos.z; break;
        }
        if (condition) {
            RaycastAndSetPosition(newPos);
        }
    }

    void RaycastAndSetPosition(Vector3 pos)
    {
        // If nothing is hit within 200 units, the flag stays at the raised point.
        if (Physics.Raycast(pos, Vector3.down, out RaycastHit hit, 200))
        {
            pos = hit.point;
        }

        transform.position = pos;
    }
}
