using UnityEngine;
using UnityEngine.iOS;

public static class Common
{
	static float reviewStartTime;

	/// <summary>
	/// Runs on the first call, at launch: the play time carries on from the "reviewTime" that the
	/// last result saved.
	/// </summary>
	static Common()
	{
		reviewStartTime = Time.time - PlayerPrefs.GetFloat("reviewTime", 0);
	}

	public static void SetBanner(bool isShow)
	{
		if(isShow){
			AdBanner.Show();
		}else{
			AdBanner.Hide();
		}
	}
	public static void ShowReviewDialog()
	{
		Device.RequestStoreReview();
	}
	public static float GetReviewTime()
	{
		return Time.time - reviewStartTime;
	}
	public static void ResetReviewTime()
	{
		reviewStartTime = Time.time;
		PlayerPrefs.SetFloat("reviewTime", 0);
	}
}
