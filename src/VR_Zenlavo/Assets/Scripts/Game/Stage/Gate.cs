using System;
using UnityEngine;

/// <summary>Counts a ball that goes through the gate once: it is retagged as dropped.</summary>
public class Gate : MonoBehaviour
{
    public Action onGate;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ball"))
        {
            other.tag = "ball DROPED";
            if (onGate != null)
                onGate();
        }
    }
}
