/*
 * Exposes a static Instance, set in Awake, so other code can play the timeline that takes the car
 * to the garage or to the street.
 */
using UnityEngine;
using Cinemachine;

public class CinemachineGarageManager : MonoBehaviour
{
    public SetMainCamToTimeLine TimeLineToGarage;
    public SetMainCamToTimeLine TimeLineToStreet;

    public static CinemachineGarageManager Instance;

    void Awake()
	{
        Instance = this;
	}
    public void CarToGaragePlay()
	{
        TimeLineToGarage.PlayTimeLine();
    }
    public void CarToStreetPlay()
    {
        TimeLineToStreet.PlayTimeLine();
    }
    void Start()
    {
        
    }

    void Update()
    {
    }
}
