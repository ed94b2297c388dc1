// Stand-in for the NGUI widgets and tweens: they hold what the game sets, and tweens move their value.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
	public float value = 1.0f;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Pressed,
		Disabled
	}

	public State state = State.Normal;
}

public class UIButton : UIButtonColor
{
}

public class UISprite : MonoBehaviour
{
	public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	public string spriteName = "";
}

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";

	public int framesPerSecond = 30;

	public bool loop = true;
}

/// <summary>
/// Moves its value from the start to the end over duration seconds once enabled.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1.0f;

	float elapsed;

	protected float factor
	{
		get { return Mathf.Clamp(elapsed / duration, 0.0f, 1.0f); }
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		Sample();
	}

	protected abstract void Sample();
}

public class TweenAlpha : UITweener
{
	public float from = 1.0f;

	public float to = 1.0f;

	public float value = 1.0f;

	protected override void Sample()
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1.0f, 1.0f, 1.0f);

	public Vector3 to = new Vector3(1.0f, 1.0f, 1.0f);

	public Vector3 value = new Vector3(1.0f, 1.0f, 1.0f);

	protected override void Sample()
	{
		value = from + (to - from) * factor;
	}
}
