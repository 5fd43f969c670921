// Stand-in for Unity Standard Assets image effects used by Popup: settings only, nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : UnityEngine.MonoBehaviour
	{
		public int blurIterations;
		public int downsample;
		public float blurSize;
	}

	public class ScreenOverlay : UnityEngine.MonoBehaviour
	{
		public float intensity;
	}
}
