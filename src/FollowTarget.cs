using UnityEngine;

/// <summary>
/// Has no behaviour, since both Unity callbacks are empty.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
