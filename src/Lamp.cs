/*
 * Turns a lamp's sprite on or off and recolors it, remembering its starting color from Start.
 * Setting or resetting the color also switches the lamp on. Without a SpriteRenderer every call
 * does nothing.
 */
using UnityEngine;

public class Lamp : MonoBehaviour
{
	public string Id;
	private Color defaultColor;
	private SpriteRenderer spriteRenderer;

	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer)
		{
			defaultColor = spriteRenderer.color;
		}
	}

	public void TurnOn()
	{
		if (spriteRenderer)
		{
			spriteRenderer.enabled = true;
		}
	}

	public void TurnOff()
	{
		if (spriteRenderer)
		{
			spriteRenderer.enabled = false;
		}
	}

	public void SetColor(Color color)
	{
		if (spriteRenderer)
		{
			spriteRenderer.color = color;
		}
		TurnOn();
	}

	public void ResetColor()
	{
		if (spriteRenderer)
		{
			spriteRenderer.color = defaultColor;
		}
		TurnOn();
	}
}
