using UnityEngine;

public static class DeviceScreen
{
	public const float FULL_SIZE_DIAGONAL_INCHES = 7f;

	/// <summary>
	/// True on screens of tablet size, from a diagonal of 7 inches up. A device that reports no
	/// dpi counts as full sized.
	/// </summary>
	public static bool IsFullSized
	{
		get
		{
			if(Screen.dpi <= 0f)
			{
				return true;
			}
			float width = Screen.width / Screen.dpi;
			float height = Screen.height / Screen.dpi;
			return Mathf.Sqrt(width * width + height * height) >= FULL_SIZE_DIAGONAL_INCHES;
		}
	}
}
