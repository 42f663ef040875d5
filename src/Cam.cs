/*
 * Awake stores this object's Camera in the static cam field.
 */
using UnityEngine;

public class Cam : MonoBehaviour
{
    public static Cam g;
    public static Camera cam;

    private void Awake()
    {
        cam = gameObject.GetComponent<Camera>();
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
