/*
 * Holds a circuit's editing data: waypoint and link objects, their prefabs, the enter and exit
 * objects, and the link records. The Links and WayPoints containers are found as child objects by
 * name, or created as new children on first access and then cached.
 */
using UnityEngine;

public class CircuitElectrick : MonoBehaviour 
{
    /// <summary>
    /// Hidden from the Inspector.
    /// </summary>
    [HideInInspector] public bool managed;
    [HideInInspector]
    public GameObject linksFather
    {
        get 
        {
            if (_linksFather == null) 
            {
                // Only direct children are searched, by name; if none is found, a new one is made
                // at the local origin.
                Transform linksTransform = transform.FindChild("Links");
                if(linksTransform == null)
                { 
                    _linksFather = new GameObject("Links");
                    _linksFather.transform.parent = transform;
                    _linksFather.transform.localPosition = Vector3.zero;
                }
                else 
                {
                    _linksFather = linksTransform.gameObject;
                }
            }
            return _linksFather; 
        }
    }


    [HideInInspector]
    public GameObject wayPointFather
    {
        get
        {
            if (_wayPointsFather == null)
            {
                Transform wayPointsTransform = transform.FindChild("WayPoints");
                if (wayPointsTransform == null)
                {
                    _wayPointsFather = new GameObject("WayPoints");
                    _wayPointsFather.transform.parent = transform;
                    _wayPointsFather.transform.localPosition = Vector3.zero;
                }
                else
                {
                    _wayPointsFather = wayPointsTransform.gameObject;
                }
            }
            return _wayPointsFather;
        }
    }

    private GameObject _linksFather, _wayPointsFather;
    /// <summary>
    /// Both arrays start empty rather than null.
    /// </summary>
    public GameObject[] wayPointTab = new GameObject[0];
    public wayPointLinked[] linkedWayPointTab = new wayPointLinked[0];

    public GameObject waypointPrefab, linkPrefab, enterPrefab, exitPrefab;
    public GameObject enter;
    public GameObject exit;

    /// <summary>
    /// A record of a link object between a begin and an end waypoint; Serializable so Unity saves
    /// arrays of it.
    /// </summary>
    [System.Serializable]
    public class wayPointLinked
    {
        public GameObject begin;
        public GameObject link;
        public GameObject end;

        /// <summary>
        /// A parameterless constructor that leaves all three fields null.
        /// </summary>
        public wayPointLinked() 
        {
        }

        public wayPointLinked(GameObject begin,GameObject link,GameObject end) 
        {
            this.begin = begin;
            this.link = link;
            this.end = end;
        }
    }
}
