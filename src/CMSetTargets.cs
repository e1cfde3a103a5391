using Cinemachine;
using LevelScene;
using UnityEngine;

/// <summary>
/// Points this virtual camera at the car that exists at Start, and at each car spawned while it is enabled.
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
		spawner = GameManager.Instance.Spawner;
		spawner.VehicleInstantiatedEvent += Spawner_VehicleInstantiatedEvent;
	}	
	void OnDisable()
	{
		spawner.VehicleInstantiatedEvent -= Spawner_VehicleInstantiatedEvent;
	}

	void Spawner_VehicleInstantiatedEvent(ActiveVehicleProperties obj)
	{
		vcam.m_Follow = spawner.currentCar.transform;
		vcam.m_LookAt = spawner.currentCar.transform;

	}
}
