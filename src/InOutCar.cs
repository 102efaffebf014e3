using DG.Tweening;
using UnityEngine;

/// <summary>
/// Holds the enter point and exit points for one vehicle.
/// </summary>
public class InOutCar : MonoBehaviour
{
    public Transform inPos;
    public Transform[] outPosses;
    public AVC.ArcadeVehicleController controller;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
