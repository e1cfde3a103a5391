/*
 * At Start, binds every root track of Timeline to the main camera's CinemachineBrain, so
 * PlayTimeLine, which plays this object's PlayableDirector, drives that camera.
 */
using Cinemachine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class SetMainCamToTimeLine : MonoBehaviour
{
    PlayableDirector pDirector;
    CinemachineBrain brain;

    public TimelineAsset Timeline;

    void Start()
    {
        pDirector = GetComponent<PlayableDirector>();
        List<TrackAsset> TimelineTracks = Timeline.GetRootTracks().ToList();
        brain = Camera.main.GetComponent<CinemachineBrain>();

        for (int i = 0; i < TimelineTracks.Count; i++)
        {
            // Only root tracks are bound; tracks nested under groups are not visited.
            pDirector.SetGenericBinding(TimelineTracks[i], brain);
        }
    }

    public void PlayTimeLine()
    {
        pDirector.Play();

    }


}
