// Stand-in for the Unity engine's sound, drawing and editor parts: they hold their values and record what was drawn.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum Space
	{
		World,
		Self
	}

	/// <summary>
	/// Only Home is defined here; Unity's KeyCode names every key, so other key names fail
	/// Enum.Parse.
	/// </summary>
	public enum KeyCode
	{
		Home
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1.0f;
	}

	public static class AudioListener
	{
		public static float volume = 1.0f;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Material : Object
	{
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image)
		{
			Engine.drawn.Add("texture " + image.name + " " + position);
		}
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
		{
			Engine.drawn.Add("blit " + source.name + " to " + dest.name + " through " + mat.name);
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius)
		{
			Engine.drawn.Add("sphere " + center + " radius " + radius);
		}
	}
}
