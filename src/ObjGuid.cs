/*
 * Gives each instance a new random GUID string in Awake, replacing any serialized value.
 */
using UnityEngine;
using System;
public class ObjGuid : MonoBehaviour
{
    public string gameGuid;

    private void Awake()
    {
        gameGuid = System.Guid.NewGuid().ToString();
    }
}
