using UnityEngine;

/// <summary>
/// Struct to store data about credit element.
/// </summary>
[System.Serializable]
public struct CreditElement
{
	/// <summary>
	/// The title.
	/// </summary>
	public string title;

	/// <summary>
	/// The text.
	/// </summary>
	[TextAreaAttribute]
	public string text;

	/// <summary>
	/// If set to <c>true</c> it's image.
	/// </summary>
	public bool isImage;

	/// <summary>
	/// The image sprite.
	/// </summary>
	public Sprite sprite;
}
