// Part of the plain stand-in of the Unity engine: the UI components that the game calls.
namespace UnityEngine.UI;

public class Text : Component
{
	public string text = string.Empty;
	public Color color;
}

public class InputField : Component
{
	public string text = string.Empty;
}
