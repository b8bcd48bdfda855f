using UnityEngine;
using UnityStandardAssets;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Blurs the camera as it orbits near targetAngle around the world origin, measured in the XZ
/// plane.
/// </summary>
public class LastDayCameraManager : MonoBehaviour {
	public float targetAngle;
	public bool affectBothSides;
	public LastDayEffectMode effectMode;
	public BlurOptimized blurOpt;
	/// <summary>
	/// Half-width of the blur band in degrees; with 22.5, blur fades from full at the target to
	/// none 22.5 degrees away.
	/// </summary>
	public float width = 22.5f;

	private float blurSizeMultiplier = 8f;
	private float blurIterMultiplier = 5f;

	void Update(){
		float effectAmt = GetEffectAmount ();
		// Amounts up to 0.01 turn the blur off; below 0.2 it runs with a zero iteration count.
		if (effectAmt <= 0.01f) {
			// Disable the effect if effectAmt is less than a threshold
			if (blurOpt.enabled == true) {
				blurOpt.enabled = false;
			}
		} else {
			if (blurOpt.enabled == false) {
				blurOpt.enabled = true;
			}
			blurOpt.blurSize = effectAmt * blurSizeMultiplier;
			// Truncates, so for example an amount of 0.5 gives size 4 and 2 iterations.
			blurOpt.blurIterations = (int)(effectAmt * blurIterMultiplier);
		}
	}

	private float GetEffectAmount(){
		float angle = Vector3.Angle (new Vector3 (0f, 0f, -1f), new Vector3 (transform.position.x, 0f, transform.position.z));
		// Signed angle from the -Z axis: positive on the +X side, negative on the -X side, in the
		// range -180 to 180.
		float cameraAngle = transform.position.x >= 0 ? angle : -1f * angle;
		float angleDiff = Mathf.Abs (targetAngle - cameraAngle);
		// The short way round, so a camera just past 180 is a few degrees from a target near 180.
		if (angleDiff > 180f) angleDiff = 360f - angleDiff;
		float ret = 0f;
		if (effectMode == LastDayEffectMode.Linear) {
			ret = angleDiff < width ? (1 - (angleDiff / width)) : 0f;
		} else if (effectMode == LastDayEffectMode.Square) {
			ret = angleDiff < width ? Mathf.Pow ((1 - (angleDiff / width)), 2f) : 0f;
		} else if (effectMode == LastDayEffectMode.Cosine) {
			ret = angleDiff < width ? Mathf.Abs(Mathf.Cos (angleDiff / width * Mathf.PI / 2)) : 0f;
		}

		if (affectBothSides) {// Take the opposite angle into consideration as well
			// Here the -X side is mapped to 180 to 360 so that targetAngle + 180 can be compared;
			// for example a target of 30 peaks at 210.
			float cameraAngle1 = transform.position.x >= 0 ? angle : 360f - angle;
			float angleDiff1 = Mathf.Abs (targetAngle + 180f - cameraAngle1);
			if (angleDiff1 > 180f) angleDiff1 = 360f - angleDiff1;
			if (effectMode == LastDayEffectMode.Linear) {
				ret += angleDiff1 < width ? (1 - (angleDiff1 / width)) : 0f;
			} else if (effectMode == LastDayEffectMode.Square) {
				ret += angleDiff1 < width ? Mathf.Pow ((1 - (angleDiff1 / width)), 2f) : 0f;
			} else if (effectMode == LastDayEffectMode.Cosine) {
				ret += angleDiff1 < width ? Mathf.Abs(Mathf.Cos (angleDiff1 / width * Mathf.PI / 2)) : 0f;
			}
			// ret is between 0 and 1
			ret = Mathf.Min (1f, ret);
		}

		return ret;
	}
}
