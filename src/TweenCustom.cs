using UnityEngine;

public static class TweenCustom {

	/// <summary>
	/// Scales target to scale over time, then back to where it was over timeBack.
	/// </summary>
	public static void Zoom(GameObject target, float time, float scale, float timeBack){
		Vector3 original = target.transform.localScale;

		iTween.ScaleTo(target, iTween.Hash("scale", new Vector3(scale, scale, scale), "time", time, "easeType", iTween.EaseType.linear));

		LeanTween.delayedCall(time, () => {
			if(target != null)
				iTween.ScaleTo(target, iTween.Hash("scale", original, "time", timeBack, "easeType", iTween.EaseType.easeInCubic));
		});
	}
}
