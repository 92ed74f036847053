/*
 * Tags an object as resettable and lists child transforms that a reset returns to local zero.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ActiveObject : MonoBehaviour
{
    public Enums.ActiveObjects ActiveObjectType;

    [SerializeField]
    public List<Transform> ResetChildren = new List<Transform>();
}
