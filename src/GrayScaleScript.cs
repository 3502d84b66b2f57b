using UnityEngine;

/// <summary>
/// Camera grey-scale effect. effectAmount blends to grey (0..1), rampOffset shifts the ramp.
/// </summary>
public class GrayScaleScript : MonoBehaviour
{
    public float effectAmount = 1f;
    public float rampOffset;
}
