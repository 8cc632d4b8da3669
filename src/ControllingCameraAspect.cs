using UnityEngine;

public class ControllingCameraAspect : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        float targetaspect = 1.5f;
        float windowaspect = (float)Screen.width / Screen.height;
        // For a 1920x1080 window this gives 1.78 / 1.5, about 1.19.
        float scaleheight = windowaspect / targetaspect;
        Camera camera = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
