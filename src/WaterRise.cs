using UnityEngine;

public class WaterRise : MonoBehaviour
{
    public GameObject water;

    void Start()
    {
        // The string has to match the method name. RiseWater first runs after 5 seconds and then
        // every 5 seconds.
        InvokeRepeating("RiseWater", 5.0f, 5.0f);

    }

    // Update is called once per frame
    void Update()
    {

    }

    //Funktion Wasseranstieg
    void RiseWater()
    {
        // The loop runs about ten steps, j = 0, 0.1, … 0.9, so each call moves the water up by
        // about 4.5 × the current frame's deltaTime.
        for (float j = 0; j < 1f; j = j + 0.1f)
        {
            water.transform.Translate(0, j * Time.deltaTime, 0);
        }

    }

}
