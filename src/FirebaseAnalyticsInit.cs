 /*
  * Unity component: Start runs a one-frame coroutine; InitializeFirebase writes log messages only
  * when debug is set.
  */
 using System.Collections;
 using System.Collections.Generic;
 using UnityEngine;
  
 public class FirebaseAnalyticsInit : MonoBehaviour {
   public bool debug;

   private void Start() {
     StartCoroutine(Initialize());
   }
  
   private IEnumerator Initialize() {
     // Waits one frame, then the coroutine ends.
     yield return null;
   }

   private void InitializeFirebase() {
     if (debug) {
       Debug.Log("Enabling data collection.");
     }
 
     if (debug) {
       Debug.Log("Set user properties.");
     }
   }
 }
