/*
 * Switches Cinemachine virtual cameras for the player's car. When the spawner reports a car, its
 * rigidbody is stored and every camera is set to follow it. A coroutine started in Start then
 * polls every two seconds, hiding PrimaryCam while forward speed is above SpeedToBlend and showing
 * it again below. GameManager appear and disappear events separately toggle the big and normal
 * object cameras by category.
 */
using Cinemachine;
using LevelScene;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CMInGameController : MonoBehaviour
{
	public CinemachineVirtualCamera PrimaryCam;

	public CinemachineVirtualCamera NormalCam;
	public CinemachineVirtualCamera NormalObjCam;

	public CinemachineVirtualCamera BigObjCam;

	public float SpeedToBlend = 5;

	private Rigidbody rb;
	private CarSpawner spawner;

	List<CinemachineVirtualCamera> CMList = new List<CinemachineVirtualCamera>();

	private Transform tr;



	/// <summary>
	/// Until a car arrives rb is null and the loop only waits. Speed is the absolute world Z
	/// velocity, so with SpeedToBlend 5 a car moving at z velocity -7 hides PrimaryCam.
	/// </summary>
	IEnumerator Check()
	{
		while (true)
		{
			yield return new WaitForSeconds(2);
			if (rb == null)
			{
				yield return null;
			}else{ 
				float speed = Mathf.Abs(rb.velocity.z);

				if (speed > SpeedToBlend)
				{
					if (PrimaryCam.gameObject.activeInHierarchy)
					{
						PrimaryCam.gameObject.SetActive(false);
					}
				}
				else if (!PrimaryCam.gameObject.activeInHierarchy)
				{
					// At exactly SpeedToBlend neither branch acts, so PrimaryCam keeps its current
					// state.
					if (speed < SpeedToBlend)
					{
						PrimaryCam.gameObject.SetActive(true);
					}
				}
			}
		}
	}


	
	void Awake()
	{
		spawner = GameManager.Instance.Spawner;
		spawner.VehicleInstantiatedEvent += OnCarInstantiated;
	}

	void OnEnable()
	{
		GameManager.Instance.CMObjectAppearEvent += OnCMObjectAppearEvent;
		GameManager.Instance.CMObjectDisappearEvent += OnCMObjectDisappear;


	}	
	void OnDisable()
	{
		// GameManager can already be gone when this object is disabled during teardown, so
		// unsubscribing is guarded.
		if (GameManager.Instance != null) { 
			GameManager.Instance.CMObjectAppearEvent -= OnCMObjectAppearEvent;
			GameManager.Instance.CMObjectDisappearEvent -= OnCMObjectDisappear;
		}

	}

	void Start()
	{
		spawner = GameManager.Instance.Spawner;
		// Both object cameras start hidden and are shown only by an appear event.
		BigObjCam.gameObject.SetActive(false);
		NormalObjCam.gameObject.SetActive(false);
		StartCoroutine(Check());
	}

	void OnCMObjectDisappear(CMInteractibleCategoryEnum category)
	{
		switch (category)
		{
			case CMInteractibleCategoryEnum.BigInteractible:
				BigObjCam.gameObject.SetActive(false);
				break;
			case CMInteractibleCategoryEnum.NormalInteractible:
				NormalObjCam.gameObject.SetActive(false);
				break;
		
		}
	}

	void OnCMObjectAppearEvent(CMInteractibleCategoryEnum category)
	{
		switch (category)
		{
			case CMInteractibleCategoryEnum.BigInteractible:
				BigObjCam.gameObject.SetActive(true);
				break;
			case CMInteractibleCategoryEnum.NormalInteractible:
				NormalObjCam.gameObject.SetActive(true);
				break;

		}
	}



	void OnCarInstantiated(ActiveVehicleProperties properties)
	{
		rb = properties.ActiveVehicleController.vehicleRigidbody;
		tr = properties.CurrentCar.transform;

		// Each spawn appends all four cameras again, so the list can hold repeats; the loop then
		// sets m_Follow on every entry, repeats included.
		CMList.Add(PrimaryCam);
		CMList.Add(NormalCam);
		CMList.Add(BigObjCam);
		CMList.Add(NormalObjCam);



		for (int i = 0; i < CMList.Count; i++)
		{
			// Follows spawner.currentCar rather than the car passed in the event arguments.
			CMList[i].m_Follow = spawner.currentCar.transform;
		}
	}

}
