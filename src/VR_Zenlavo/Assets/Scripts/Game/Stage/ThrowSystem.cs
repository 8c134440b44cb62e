using System;
using UnityEngine;

/// <summary>While enabled, a tap throws a ball from the throw point along its forward.</summary>
public class ThrowSystem : MonoBehaviour
{
    public bool isEnabled = true;
    public Action onShot;

    [SerializeField] private GameObject ballPrefab;
    [SerializeField] private Transform throwPoint;
    [SerializeField] private float throwSpeed = 10f;

    private void Update()
    {
        if (isEnabled && Input.GetMouseButtonDown(0))
            Throw();
    }

    private void Throw()
    {
        GameObject ball = Instantiate(ballPrefab, throwPoint.position, throwPoint.rotation);
        ball.tag = "ball";
        ball.SetActive(true);
        ball.GetComponent<Rigidbody>().velocity = throwPoint.forward * throwSpeed;

        if (onShot != null)
            onShot();
    }
}
