/*
 * An editor-creatable asset holding name plate and window sprites, a mark position and select
 * sound names.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Example/Create AdvImageObject Instance")]
public class AdvImageObject : ScriptableObject
{
	public Sprite[] namePlate;
	public Sprite[] windowImage;
	public Vector2  markpos;
	public string[] selectSound;
}
