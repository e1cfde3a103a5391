using Cinemachine;
using LevelScene;
using UnityEngine;

/// <summary>
/// Points this virtual camera at the car that exists at Start; a car spawned later is not tracked.
/// </summary>
public class CMSetTargets : MonoBehaviour
{
	CarSpawner spawner;

	private CinemachineVirtualCamera vcam;


	void Start()
    {
		spawner = GameManager.Instance.Spawner;
		vcam = GetComponent<CinemachineVirtualCamera>();
		vcam.m_Follow = spawner.currentCar.transform;
		vcam.m_LookAt = spawner.currentCar.transform;



	}

	void OnEnable()
	{
	}	
	void OnDisable()
	{

	}

	void Spawner_VehicleInstantiatedEvent(ActiveVehicleProperties obj)
	{
		vcam.m_Follow = spawner.currentCar.transform;
		vcam.m_LookAt = spawner.currentCar.transform;

	}
}
