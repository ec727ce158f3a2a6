// Stands in for 2D Toolkit (tk2d): the text, sprite and UI components the game calls. They keep
// what is set and answer what is read; buttons and UI items can be clicked by a host or test.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dUITextInput : MonoBehaviour
{
	public tk2dTextMesh inputLabel;
	string value = "";

	// The typed text; the label, when wired, shows it.
	public string Text
	{
		get { return value; }
		set
		{
			this.value = value ?? "";
			if (inputLabel != null)
				inputLabel.text = this.value;
		}
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	float value;

	// Fill fraction, kept in 0..1.
	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp(value, 0f, 1f); }
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	// Clicks the item as a touch would: when enabled and active, sends the click message to the target.
	public void SimulateClick()
	{
		if (enabled && gameObject.activeInHierarchy && sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName, SendMessageOptions.DontRequireReceiver);
	}
}

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);
	public event ButtonHandlerDelegate ButtonUpEvent;

	public GameObject targetObject;
	public string messageName = "";
	// True while the button is held down.
	public bool buttonDown;

	// Releases the button after a press: raises ButtonUpEvent and sends messageName to targetObject.
	public void SimulateClick()
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return;
		buttonDown = false;
		if (ButtonUpEvent != null)
			ButtonUpEvent(this);
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
			targetObject.SendMessage(messageName, SendMessageOptions.DontRequireReceiver);
	}
}

public class tk2dSpriteDefinition
{
	// [0] centre, [1] size of the sprite's bounds.
	public Vector3[] boundsData = { Vector3.zero, new Vector3(1f, 1f, 0f) };
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public int spriteId;
	// No sprite collection here: every id shows the same blank placeholder definition.
	tk2dSpriteDefinition definition = new tk2dSpriteDefinition();

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return definition; }
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}
