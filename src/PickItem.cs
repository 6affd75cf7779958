/*
 * A number entry inside a ScrollPicker that shows its value with separators. It colours and scales
 * its text from the picker's settings depending on whether it is active or disabled, and passes
 * clicks to the picker's ChooseItem. The serialized IsActive and IsDisabled fields mirror the
 * properties, and Update copies any Inspector change into the properties each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Pick item to choose.
/// </summary>
public class PickItem : MonoBehaviour, IPointerClickHandler
{
	private bool _isActive;
	
	[SerializeField]
	private bool IsActive;
	
	public bool isActive
	{
		set
		{
			if (_isActive != value)
			{
				_isActive = value;
				IsActive = value;
				UpdateState();
			}
		}
		
		get { return _isActive; }
	}
	
	
	public int value;
	
	private bool _isDisabled;
	
	[SerializeField]
	private bool IsDisabled;
	
	public bool isDisabled
	{
		set
		{
			if (_isDisabled != value)
			{
				IsDisabled = value;
				_isDisabled = value;
				UpdateState();
			}
		}
		
		get { return _isDisabled; }
	}
	
	
	Text textItem;
	ScrollPicker scrollObject;


	private void Start()
	{
		scrollObject = GetComponentInParent<ScrollPicker>();
		textItem = GetComponentInChildren<Text>();
	
		textItem.text = Utils.IntToStrWithSeparator(value);
	
		// The setters only call UpdateState when the value changes, so the explicit call below is
		// still needed when both flags stay false.
		isActive = IsActive;
		isDisabled = IsDisabled;
		
		UpdateState();
	}
	
	
	private void Update()
	{
		if (IsDisabled != isDisabled)
		{
			isDisabled = IsDisabled;
		}
	
		if (IsActive != isActive)
		{
			isActive = IsActive;
		}
	}
	
	
	private void UpdateState()
	{
		// The properties can be set before Start has found the picker and text, so styling waits
		// until both exist.
		if (scrollObject == null || textItem == null)
		{
			return;
		}
	
		textItem.color = (isActive) ? scrollObject.GetActiveColor() : scrollObject.GetNonActiveColor();
		// Disabled overrides whatever colour the active state chose.
		textItem.color = (isDisabled) ? scrollObject.GetDisableColor() : textItem.color;

		var rectTransform = textItem.rectTransform;
		if (rectTransform)
		{
			// An inactive item scales x and y by the picker's non-active scale and zeroes z.
			rectTransform.localScale = (isActive) ? Vector3.one : new Vector3(1.0f, 1.0f, 0.0f)*scrollObject.GetNonActiveScale();
		}
	}
	
	
	public void OnPointerClick(PointerEventData eventData)
	{
		if (scrollObject != null)
		{
			scrollObject.ChooseItem(this);
		}
	}
}
