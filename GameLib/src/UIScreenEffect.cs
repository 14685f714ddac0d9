/*
 * Grows the object's uniform scale from 1 at scaleSpeed per second and deactivates it once x
 * reaches scaleMax. Each enable resets scale and position.
 */
using UnityEngine;

public class UIScreenEffect : MonoBehaviour {
    Transform mytransform = null;

    float scaleMax = 1.5f;
    float scaleSpeed = 0.25f;

    void Awake()
    {
        mytransform = transform;
        mytransform.localScale = Vector3.one;
        mytransform.position = -Vector3.one; 
    }
    void OnEnable()
    {
        mytransform.position = new Vector3(0.5f, 0.5f, 0);
        mytransform.localScale = Vector3.one;
    }

    
    // Update is called once per frame
    void Update()
    {
        // With the defaults of 1.5 and 0.25, the effect lasts about (1.5 − 1) / 0.25 = 2 seconds.
        if (mytransform.localScale.x < scaleMax)
        {
            mytransform.localScale += Vector3.one * Time.deltaTime * scaleSpeed;
            
        }
        else
            gameObject.SetActive(false);
    }

    /// <summary>
    /// The new values apply from the next frame and persist across later enables.
    /// </summary>
    public void Init(float _max,float _speed)
    {
        scaleMax = _max;
        scaleSpeed = _speed;
    }
}
