// Stand-in for the camera image-effect components (bloom, motion blur, fish-eye, vortex, ripple):
// inert MonoBehaviours that only hold the fields the game sets; nothing is rendered.
using UnityEngine;

public class MobileBloom : MonoBehaviour
{
	public Shader bloomShader;
}

public class MotionBlur : MonoBehaviour
{
	public Shader shader;
	public float blurAmount;
}

public class Fisheye : MonoBehaviour
{
	public Shader fishEyeShader;
}

public class VortexEffect : MonoBehaviour
{
	public bool direction;

	public void Reset()
	{
	}
}

public class Ripple : MonoBehaviour
{
	public Shader shader;
	public Texture bump;
	public Vector2 point;
	public float range;
	public float shade;

	public static void Play(Vector2 point, float range, float shade, object arg)
	{
	}
}
